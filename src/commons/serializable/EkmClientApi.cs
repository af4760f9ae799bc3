namespace com.melmedex.ingress.commons.serializable {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    public enum SearchOperation {
        
        all,
        
        any,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("searchable", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
    public enum Searchable {
        
        ALL,
        
        ROOT,
        
        NONE,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    public enum VariantDataType {
        
        LIST,
        
        BOOLEAN,
        
        DATE,
        
        LONG,
        
        DOUBLE,
        
        STRING,
        
        HARD_REFERENCE,
        
        SOFT_REFERENCE,
        
        MAP,
        
        UNDEFINED,
    }
}

namespace com.melmedex.ingress.connector {
    public enum TokenUserType {
        
        CACHE_USER,
        
        DATALINK_USER,
    }
}

namespace com.melmedex.ingress.connector.model {
    public enum CheckinStatus {
        
        CHECKIN_DISABLED,
        
        CHECKED_IN,
        
        CHECKED_OUT_BY_ANOTHER_USER,
        
        CHECKED_OUT_BY_CURRENT_USER,
        
        LOCKED_BY_ANOTHER_USER,
        
        LOCKED_BY_CURRENT_USER,
    }
}

namespace com.melmedex.ingress.connector.schema {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.melmedex.com/ingress/client/api/schema")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum ConnectorEventReason {
        STARTED,
        COMPLETED,
        ERROR,
        PROGRESS,
        CACHED,
        TERMINATED,
        ARCHIVE_STARTED,
        ARCHIVE_PROGRESS,
        ARCHIVE_COMPLETED,
        ARCHIVE_ERROR,
        CONNECTION_CLOSED,
        METADATA_EXTRACTION_STARTED,
        METADATA_EXTRACTION_ENDED,
        FILE_DOWNLOADED,
    }
}
