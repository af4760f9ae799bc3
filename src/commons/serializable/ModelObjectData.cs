namespace com.melmedex.ingress.commons.serializable {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("modelObjectData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class ModelObjectData : ReferenceData {
        
        private ReferenceData parentRefField;
        
        private ReferenceDataMapEntry[] childDataMapField;
        
        private MapDataEntry[] dynamicPropertiesMapField;
        
        private VariantDataMapEntry[] propertiesMapField;
        
        private ModelSpecData specDataField;
        
        public ReferenceData parentRef {
            get {
                return this.parentRefField;
            }
            set {
                this.parentRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("entries", IsNullable=false)]
        public ReferenceDataMapEntry[] childDataMap {
            get {
                return this.childDataMapField;
            }
            set {
                this.childDataMapField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("entries", IsNullable=false)]
        public MapDataEntry[] dynamicPropertiesMap {
            get {
                return this.dynamicPropertiesMapField;
            }
            set {
                this.dynamicPropertiesMapField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("entries", IsNullable=false)]
        public VariantDataMapEntry[] propertiesMap {
            get {
                return this.propertiesMapField;
            }
            set {
                this.propertiesMapField = value;
            }
        }
        
        public ModelSpecData specData {
            get {
                return this.specDataField;
            }
            set {
                this.specDataField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class ReferenceData {
        
        private string archiveIdField;
        
        private ReferenceDataBasicType basicTypeField;
        
        private string refNameField;
        
        private string pathField;
        
        private string typenameField;
        
        public string archiveId {
            get {
                return this.archiveIdField;
            }
            set {
                this.archiveIdField = value;
            }
        }
        
        public ReferenceDataBasicType basicType {
            get {
                return this.basicTypeField;
            }
            set {
                this.basicTypeField = value;
            }
        }
        
        public string refName {
            get {
                return this.refNameField;
            }
            set {
                this.refNameField = value;
            }
        }
        
        public string path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        public string typename {
            get {
                return this.typenameField;
            }
            set {
                this.typenameField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class ReferenceDataMapEntry {
        
        private ReferenceData valueField;
        
        private string keyField;
        
        public ReferenceData value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class MapDataEntry {
        
        private string valueField;
        
        private string keyField;
        
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class VariantData {
        
        private VariantDataType typeField;
        
        private string valueField;
        
        private VariantData[] listField;
        
        private ReferenceData referenceField;
        
        private VariantDataMapEntry[] mapField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VariantDataType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("list")]
        public VariantData[] list {
            get {
                return this.listField;
            }
            set {
                this.listField = value;
            }
        }
        
        public ReferenceData reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("entries", IsNullable=false)]
        public VariantDataMapEntry[] map {
            get {
                return this.mapField;
            }
            set {
                this.mapField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class VariantDataMapEntry {
        
        private VariantData valueField;
        
        private string keyField;
        
        public VariantData value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("modelSpecData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class ModelSpecData {
        
        private string typeNameField;
        
        private string baseTypeNameField;
        
        private string modelObjectClassnameField;
        
        private string specTypeField;
        
        private string labelField;
        
        public string typeName {
            get {
                return this.typeNameField;
            }
            set {
                this.typeNameField = value;
            }
        }
        
        public string baseTypeName {
            get {
                return this.baseTypeNameField;
            }
            set {
                this.baseTypeNameField = value;
            }
        }
        
        public string modelObjectClassname {
            get {
                return this.modelObjectClassnameField;
            }
            set {
                this.modelObjectClassnameField = value;
            }
        }
        
        public string specType {
            get {
                return this.specTypeField;
            }
            set {
                this.specTypeField = value;
            }
        }
        
        public string label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class PropertySpecData {
    }
}
