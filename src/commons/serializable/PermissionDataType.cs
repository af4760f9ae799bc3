namespace com.melmedex.ingress.commons.serializable
{
	/// <summary>
	/// According to the new permission model expresses the type of permission to be evaluated
	/// </summary>
	[System.SerializableAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.melmedex.com/ingress/commons/serializable")]
	public enum PermissionDataType
	{
		access,
		create,
		delete,
		modify,
		download,
		lifecycle,
		fullControl
	}
}
