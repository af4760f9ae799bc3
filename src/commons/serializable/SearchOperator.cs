namespace com.melmedex.ingress.commons.serializable
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.melmedex.com/ingress/commons/serializable")]
	public partial class SearchOperator
	{
		
		private SearchRow[] rowField;
		
		private SearchOperator[] operatorField;
		
		private SearchOperation operationField;
		
		private bool allowChildBasedSearchField;
		
		private bool allowSubExpressionBasedSearchField;

		public SearchOperator()
		{
			this.allowChildBasedSearchField = false;
			this.allowSubExpressionBasedSearchField = false;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("row")]
		public SearchRow[] row
		{
			get
			{
				return this.rowField;
			}
			set
			{
				this.rowField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("operator")]
		public SearchOperator[] @operator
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
		public SearchOperation operation
		{
			get
			{
				return this.operationField;
			}
			set
			{
				this.operationField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool allowChildBasedSearch
		{
			get
			{
				return this.allowChildBasedSearchField;
			}
			set
			{
				this.allowChildBasedSearchField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool allowSubExpressionBasedSearch
		{
			get
			{
				return this.allowSubExpressionBasedSearchField;
			}
			set
			{
				this.allowSubExpressionBasedSearchField = value;
			}
		}
	}
}
