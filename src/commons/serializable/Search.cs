namespace com.melmedex.ingress.commons.serializable
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
	[System.Xml.Serialization.XmlRootAttribute("search", Namespace="http://www.melmedex.com/ingress/commons/serializable", IsNullable=false)]
	public partial class Search
	{
		
		private SearchOperator operatorField;
		
		private string parentPathField;
		
		private string typeField;
		
		/// <remarks/>
		public SearchOperator @operator
		{
			get
			{
				return this.operatorField;
			}
			set
			{
				this.operatorField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string parentPath
		{
			get
			{
				return this.parentPathField;
			}
			set
			{
				this.parentPathField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string type
		{
			get
			{
				return this.typeField;
			}
			set
			{
				this.typeField = value;
			}
		}
	}
}
