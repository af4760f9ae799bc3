namespace com.melmedex.ingress.commons.serializable
{
	/// <summary>
	/// An enum of ReferenceDataBasicType.
	/// </summary>
	[System.SerializableAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.melmedex.com/ingress/commons/serializable")]
	public enum ReferenceDataBasicType
	{
		CONTAINER,
		FILE,
		MODEL
	}
}
