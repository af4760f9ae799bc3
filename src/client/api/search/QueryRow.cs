using System;

using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.connector.utils;

// 
//  [EKMGenericFile file="com/melmedex/ingress/client/api/search/QueryRow.cs"]
//  ==================================================================
//  Description:
//    A QueryRow encapsulates information about an Attribute, its Type, the Condition to use and the user entered
//    Attribute Value. This class is used by the {@link Query} and {@link QueryOperator} classes
// 
//  [/EKMGenericFile]
namespace com.melmedex.ingress.client.api.search
{
	/// <summary>
	/// Holds the raw values for one comparison; Query converts the condition and value into their
	/// serialized form.
	/// </summary>
	public class QueryRow
	{
		private string attribute;
		private Condition condition;
		/// <summary>
		/// Query.CreateRow dereferences this value, so a serialized row needs it set.
		/// </summary>
		private Variant value;
		/// <summary>
		/// Query fills this from its own object type when it creates the row.
		/// </summary>
		private string typename;

		/// <summary>
		/// Gets the name of the attribute which will be evaluated in the Find Query.
		/// </summary>
		public string GetAttribute()
		{
			return this.attribute;
		}
		
		/// <summary>
		/// Gets the comparison condition which will be evaluated in the Find Query.
		/// </summary>
		public Condition GetCondition()
		{
			return this.condition;
		}
		
		public string GetTypename()
		{
			return this.typename;
		}

		/// <summary>
		/// Gets the object which holds the value of the attribute that will be evaluated in the Find Query
		/// </summary>
		public Variant GetValue()
		{
			return this.value;
		}
		
		public void SetAttribute(string attribute)
		{
			this.attribute = attribute;
		}

		/// <summary>
		/// Sets the comparison condition which will be evaluated in the Find Query
		/// </summary>
		public void SetCondition(Condition condition)
		{
			this.condition = condition;
		}
		
		public void SetTypename(string typename)
		{
			this.typename = typename;
		}

		/// <summary>
		/// Sets the user provided value for the attribute that will be evaluated in the Find Query.
		/// </summary>
		public void SetValue(Variant value)
		{
			this.value = value;
		}
	}
}
