namespace com.melmedex.ingress.commons.serializable {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("scriptData", Namespace = "http://www.melmedex.com/ingress/commons/serializable", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class ScriptData {
        private ScriptLanguage langField;

        private string valueField;

        public ScriptData() {
            this.langField = ScriptLanguage.bsh;
        }

        [System.ComponentModel.DefaultValueAttribute(ScriptLanguage.bsh)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ScriptLanguage lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
