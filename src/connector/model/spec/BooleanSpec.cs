using com.melmedex.ingress.commons.serializable;

namespace com.melmedex.ingress.connector.model.spec
{
	using System;

	/// <summary>
	/// Holds the <link>PropertySpec</link> for a <link>Boolean</link> type property.
	/// </summary>
	public class BooleanSpec: PropertySpec
	{
		public BooleanSpec() : base() 
		{
			
		}

		public BooleanSpec(bool defaultValue) : base()
		{
			// Stores the default as a BOOLEAN variant, matching the type GetSpecType reports.
			DefaultValue = new Variant(VariantDataType.BOOLEAN, defaultValue);
		}

		protected override VariantDataType GetSpecType()
		{
			return VariantDataType.BOOLEAN;
		}
		
	}
}
