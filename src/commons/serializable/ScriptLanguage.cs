using System.Xml.Serialization;

namespace com.melmedex.ingress.commons.serializable
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.melmedex.com/ingress/commons/serializable")]
	public enum ScriptLanguage
	{

		/// <remarks/>
		bsh,

		/// <remarks/>
		py,
	}
}
