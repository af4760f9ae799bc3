namespace com.melmedex.ingress.connector.schema {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/client/api/schema")]
    [System.Xml.Serialization.XmlRootAttribute("event", Namespace="http://www.melmedex.com/ingress/client/api/schema", IsNullable=false)]
    public class ConnectorEvent {
        
        private string sourceField;
        
        private ConnectorEventReason reasonField;
        
        private System.Nullable<int> progressField;
        
        private ConnectorEventError errorField;
        
        private string cacheidField;
        
        private string localPathField;
        
        private string remotePathField;
        
        private System.Nullable<System.DateTime> lastModifiedField;
        
        /// <remarks/>
        public string source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        public ConnectorEventReason reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> progress {
            get {
                return this.progressField;
            }
            set {
                this.progressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ConnectorEventError error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string cacheid {
            get {
                return this.cacheidField;
            }
            set {
                this.cacheidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string localPath {
            get {
                return this.localPathField;
            }
            set {
                this.localPathField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string remotePath {
            get {
                return this.remotePathField;
            }
            set {
                this.remotePathField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> lastModified {
            get {
                return this.lastModifiedField;
            }
            set {
                this.lastModifiedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/client/api/schema")]
    public class ConnectorEventError {
        
        private string exceptionField;
        
        private string causeField;
        
        private string messageField;
        
        private string stacktraceField;
        
        private string[] failuresField;
        
        /// <remarks/>
        public string exception {
            get {
                return this.exceptionField;
            }
            set {
                this.exceptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string cause {
            get {
                return this.causeField;
            }
            set {
                this.causeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string stacktrace {
            get {
                return this.stacktraceField;
            }
            set {
                this.stacktraceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("failures", IsNullable=true)]
        public string[] failures {
            get {
                return this.failuresField;
            }
            set {
                this.failuresField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/client/api/schema")]
    public class ConnectorExceptionData {
        
        private string messageField;
        
        private string exceptionClassField;
        
        private string exceptionMessageField;
        
        private string rootCauseClassField;
        
        private string rootCauseMessageField;
        
        private string stackTraceField;
        
        private bool serverErrorField;
        
        private bool noLicenseField;
        
        private bool tooManyConnectionsField;
        
        /// <remarks/>
        public ConnectorExceptionData() {
            this.serverErrorField = false;
            this.noLicenseField = false;
            this.tooManyConnectionsField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string exceptionClass {
            get {
                return this.exceptionClassField;
            }
            set {
                this.exceptionClassField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string exceptionMessage {
            get {
                return this.exceptionMessageField;
            }
            set {
                this.exceptionMessageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rootCauseClass {
            get {
                return this.rootCauseClassField;
            }
            set {
                this.rootCauseClassField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rootCauseMessage {
            get {
                return this.rootCauseMessageField;
            }
            set {
                this.rootCauseMessageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string stackTrace {
            get {
                return this.stackTraceField;
            }
            set {
                this.stackTraceField = value;
            }
        }
        
        /// <remarks/>
        public bool serverError {
            get {
                return this.serverErrorField;
            }
            set {
                this.serverErrorField = value;
            }
        }
        
        /// <remarks/>
        public bool noLicense {
            get {
                return this.noLicenseField;
            }
            set {
                this.noLicenseField = value;
            }
        }
        
        /// <remarks/>
        public bool tooManyConnections {
            get {
                return this.tooManyConnectionsField;
            }
            set {
                this.tooManyConnectionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/client/api/schema")]
    [System.Xml.Serialization.XmlRootAttribute("request", Namespace="http://www.melmedex.com/ingress/client/api/schema", IsNullable=false)]
    public class ConnectorRequest {
        
        private string controllerField;
        
        private string operationField;
        
        private string parametersField;
        
        /// <remarks/>
        public string controller {
            get {
                return this.controllerField;
            }
            set {
                this.controllerField = value;
            }
        }
        
        /// <remarks/>
        public string operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string parameters {
            get {
                return this.parametersField;
            }
            set {
                this.parametersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/client/api/schema")]
    [System.Xml.Serialization.XmlRootAttribute("response", Namespace="http://www.melmedex.com/ingress/client/api/schema", IsNullable=false)]
    public class ConnectorResponse {
        
        private string valueField;
        
        private ConnectorExceptionData exceptionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        public ConnectorExceptionData exception {
            get {
                return this.exceptionField;
            }
            set {
                this.exceptionField = value;
            }
        }
    }
}
