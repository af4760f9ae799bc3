namespace com.melmedex.ingress.client.api.search
{
	/// <summary>
	/// Specifies paramters of a specified search operation
	/// </summary>
	public enum Condition
	{
		/// <summary>
		/// Numeric values follow declaration order, so append new conditions rather than inserting
		/// them.
		/// </summary>
		EQUAL,
		NOT_EQUAL,
		GREATER_THAN,
		LESS_THAN,
		GREATER_OR_EQUAL,
		LESS_OR_EQUAL,
		CONTAINS,
		LIKE,
		LIST_CONTAINS,
		LIST_DOESNT_CONTAIN
	}
}
