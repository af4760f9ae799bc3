namespace com.melmedex.ingress.commons.serializable {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("childSpecData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class ChildSpecData {
        
        private string nameField;
        
        private string occursField;
        
        private string typeField;
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string occurs {
            get {
                return this.occursField;
            }
            set {
                this.occursField = value;
            }
        }
        
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("customActionData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class CustomActionData {
        
        private string iconField;
        
        private string macroField;
        
        private string nameField;
        
        private string[] parentsField;
        
        private string[] permissionsField;
        
        public string icon {
            get {
                return this.iconField;
            }
            set {
                this.iconField = value;
            }
        }
        
        public string macro {
            get {
                return this.macroField;
            }
            set {
                this.macroField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("parents")]
        public string[] parents {
            get {
                return this.parentsField;
            }
            set {
                this.parentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("permissions")]
        public string[] permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("lifecycleDefinitionData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class LifecycleDefinitionData {
        
        private string ekmVersionField;
        
        private bool literalField;
        
        private ScriptData scriptField;
        
        private LifecycleTypeDataMapEntry[] typesMapField;
        
        private WorkflowDefinitionDataMapEntry[] signoffWorkflowsMapField;
        
        private LifecycleStageDataMapEntry[] stagesMapField;
        
        private LifecycleStageData startStageField;
        
        private LifecycleTransitionData[] transitionsField;
        
        private LocationData[] layoutField;
        
        public string ekmVersion {
            get {
                return this.ekmVersionField;
            }
            set {
                this.ekmVersionField = value;
            }
        }
        
        public bool literal {
            get {
                return this.literalField;
            }
            set {
                this.literalField = value;
            }
        }
        
        public ScriptData script {
            get {
                return this.scriptField;
            }
            set {
                this.scriptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("entries", IsNullable=false)]
        public LifecycleTypeDataMapEntry[] typesMap {
            get {
                return this.typesMapField;
            }
            set {
                this.typesMapField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("entries", IsNullable=false)]
        public WorkflowDefinitionDataMapEntry[] signoffWorkflowsMap {
            get {
                return this.signoffWorkflowsMapField;
            }
            set {
                this.signoffWorkflowsMapField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("entries", IsNullable=false)]
        public LifecycleStageDataMapEntry[] stagesMap {
            get {
                return this.stagesMapField;
            }
            set {
                this.stagesMapField = value;
            }
        }
        
        public LifecycleStageData startStage {
            get {
                return this.startStageField;
            }
            set {
                this.startStageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("transitions")]
        public LifecycleTransitionData[] transitions {
            get {
                return this.transitionsField;
            }
            set {
                this.transitionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("locations", IsNullable=false)]
        public LocationData[] layout {
            get {
                return this.layoutField;
            }
            set {
                this.layoutField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class LifecycleTypeDataMapEntry {
        
        private LifecycleTypeData valueField;
        
        private string keyField;
        
        public LifecycleTypeData value {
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
    [XmlRoot("lifecycleTypeData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class LifecycleTypeData {
        
        private string nameField;
        
        private bool enabledByDefaultField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enabledByDefault {
            get {
                return this.enabledByDefaultField;
            }
            set {
                this.enabledByDefaultField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("workflowDefinitionDataMapEntry", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class WorkflowDefinitionDataMapEntry {
        
        private WorkflowDefinitionData valueField;
        
        private string keyField;
        
        public WorkflowDefinitionData value {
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
    public partial class WorkflowDefinitionData {
        
        private string ekmVersionField;
        
        private string nameField;
        
        private string descriptionField;
        
        public string ekmVersion {
            get {
                return this.ekmVersionField;
            }
            set {
                this.ekmVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class LifecycleStageDataMapEntry {
        
        private LifecycleStageData valueField;
        
        private string keyField;
        
        public LifecycleStageData value {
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
    [XmlRoot("lifecycleStageData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class LifecycleStageData {
        
        private PermissionData[] permissionsField;
        
        private LifecycleTransitionData[] inTransitionsField;
        
        private LifecycleTransitionData[] outTransitionsField;
        
        private string nameField;
        
        private string descriptionField;
        
        private bool demoteAllowedField;
        
        private bool demoteAllowedFieldSpecified;
        
        private int expirationDaysField;
        
        private bool expirationDaysFieldSpecified;
        
        private int xField;
        
        private bool xFieldSpecified;
        
        private int yField;
        
        private bool yFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("permissions")]
        public PermissionData[] permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("inTransitions")]
        public LifecycleTransitionData[] inTransitions {
            get {
                return this.inTransitionsField;
            }
            set {
                this.inTransitionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("outTransitions")]
        public LifecycleTransitionData[] outTransitions {
            get {
                return this.outTransitionsField;
            }
            set {
                this.outTransitionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool demoteAllowed {
            get {
                return this.demoteAllowedField;
            }
            set {
                this.demoteAllowedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool demoteAllowedSpecified {
            get {
                return this.demoteAllowedFieldSpecified;
            }
            set {
                this.demoteAllowedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int expirationDays {
            get {
                return this.expirationDaysField;
            }
            set {
                this.expirationDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool expirationDaysSpecified {
            get {
                return this.expirationDaysFieldSpecified;
            }
            set {
                this.expirationDaysFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int x {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool xSpecified {
            get {
                return this.xFieldSpecified;
            }
            set {
                this.xFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ySpecified {
            get {
                return this.yFieldSpecified;
            }
            set {
                this.yFieldSpecified = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("permissionData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class PermissionData {
        
        private PermissionDataType typeField;
        
        private string[] membersField;
        
        public PermissionDataType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("members")]
        public string[] members {
            get {
                return this.membersField;
            }
            set {
                this.membersField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("lifecycleTransitionData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class LifecycleTransitionData {
        
        private SignoffData[] promoteSignoffsField;
        
        private SignoffData[] demoteSignoffsField;
        
        private string sourceField;
        
        private string destinationField;
        
        private string promoteValidationClassNameField;
        
        private string promoteValidationMacroField;
        
        private string promoteActionClassNameField;
        
        private string promoteActionMacroField;
        
        private string demoteValidationClassNameField;
        
        private string demoteValidationMacroField;
        
        private string demoteActionClassNameField;
        
        private string demoteActionMacroField;
        
        [System.Xml.Serialization.XmlElementAttribute("promoteSignoffs")]
        public SignoffData[] promoteSignoffs {
            get {
                return this.promoteSignoffsField;
            }
            set {
                this.promoteSignoffsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("demoteSignoffs")]
        public SignoffData[] demoteSignoffs {
            get {
                return this.demoteSignoffsField;
            }
            set {
                this.demoteSignoffsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string destination {
            get {
                return this.destinationField;
            }
            set {
                this.destinationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string promoteValidationClassName {
            get {
                return this.promoteValidationClassNameField;
            }
            set {
                this.promoteValidationClassNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string promoteValidationMacro {
            get {
                return this.promoteValidationMacroField;
            }
            set {
                this.promoteValidationMacroField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string promoteActionClassName {
            get {
                return this.promoteActionClassNameField;
            }
            set {
                this.promoteActionClassNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string promoteActionMacro {
            get {
                return this.promoteActionMacroField;
            }
            set {
                this.promoteActionMacroField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string demoteValidationClassName {
            get {
                return this.demoteValidationClassNameField;
            }
            set {
                this.demoteValidationClassNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string demoteValidationMacro {
            get {
                return this.demoteValidationMacroField;
            }
            set {
                this.demoteValidationMacroField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string demoteActionClassName {
            get {
                return this.demoteActionClassNameField;
            }
            set {
                this.demoteActionClassNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string demoteActionMacro {
            get {
                return this.demoteActionMacroField;
            }
            set {
                this.demoteActionMacroField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("signoff", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class SignoffData {
        
        private string[] membersField;
        
        private string levelField;

        private bool inclusiveField = true;
        
        private int dueDaysField = 7;
        
        [System.Xml.Serialization.XmlElementAttribute("members")]
        public string[] members {
            get {
                return this.membersField;
            }
            set {
                this.membersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool inclusive {
            get {
                return this.inclusiveField;
            }
            set {
                this.inclusiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(7)]
        public int dueDays {
            get {
                return this.dueDaysField;
            }
            set {
                this.dueDaysField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("locationData", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class LocationData {
        
        private string nameField;
        
        private int xField;
        
        private bool xFieldSpecified;
        
        private int yField;
        
        private bool yFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int x {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool xSpecified {
            get {
                return this.xFieldSpecified;
            }
            set {
                this.xFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ySpecified {
            get {
                return this.yFieldSpecified;
            }
            set {
                this.yFieldSpecified = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlRoot("propertySpecDataMapEntry", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    public partial class PropertySpecDataMapEntry {
        
        private PropertySpecData valueField;
        
        private string keyField;
        
        public PropertySpecData value {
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
}
