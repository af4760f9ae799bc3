using System.Collections.Generic;


// 
//  [EKMGenericFile file="com/melmedex/ingress/client/api/search/QueryOperation.cs"]
//  ==================================================================
//  Description:
//    A QueryOperation or a Conditional Clause helps organize the conditions to be evaluated in a query. A QueryOperation
//    contains one or more {@link QueryRow}s and/or sub {@link QueryOperation}s.
//    The QueryOperator class contains the list of {@link QueryRow}s and/or sub QueryOperations along with a {@link QueryMatch} for
//    a clause. 
// 
//  [/EKMGenericFile]
namespace com.melmedex.ingress.client.api.search
{
	public class QueryOperation
	{
		private bool allowChildBasedSearch;
		/// <summary>
		/// Must be set before AddSubExpression or GetSubExpressions is used, or those see a null
		/// list.
		/// </summary>
		private bool allowSubExpressionSearch;
		private List<QueryOperation> subExpressions;
		
		private List<QueryRow> rows;
		
		/// <summary>
		/// Defaults to the first QueryMatch value when SetMatch is never called.
		/// </summary>
		private QueryMatch match;
		
		public QueryOperation()
		{
		}
		
		public void AddRow(QueryRow row)
		{
			GetRows().Add(row);
		}
		
		public void AddSubExpression(QueryOperation subExpression)
		{
			// Throws if sub-expression search was not enabled and no list was set, since
			// GetSubExpressions returns null then.
			GetSubExpressions().Add(subExpression);
		}
		
		public bool AllowsChildBasedSearch()
		{
			return this.allowChildBasedSearch;
		}
		
		public bool AllowsSubExpressionSearch()
		{
			return this.allowSubExpressionSearch;
		}
		
		public QueryMatch GetMatch()
		{
			return this.match;
		}
		/// <summary>
		/// Returns the information about the attributes, conditions and user values.
		/// </summary>
		public List<QueryRow> GetRows()
		{
			if (rows == null)
			{
				rows = new List<QueryRow>();
			}
			return rows;
		}
		/// <summary>
		/// Returns the list of QueryOperations within this QueryOperation (sub expressions).
		/// </summary>
		public List<QueryOperation> GetSubExpressions()
		{
			// The sub-expression list is created lazily only when sub-expression search is
			// enabled; otherwise null is returned.
			if (subExpressions == null && allowSubExpressionSearch)
			{
				subExpressions = new List<QueryOperation>();
			}
			return subExpressions;
		}
		
		public void SetAllowChildBasedSearch(bool allowChildBasedSearch)
		{
			this.allowChildBasedSearch = allowChildBasedSearch;
		}
		
		public void SetAllowSubExpressionSearch(bool allowSubExpressionSearch)
		{
			this.allowSubExpressionSearch = allowSubExpressionSearch;
		}
		/// <summary>
		/// Sets the match to be applied. {@link QueryMatch#All {@link QueryMatch#Any}, use the fornmer if this clause
		/// does not contain sub expressions.
		/// </summary>
		public void SetMatch(QueryMatch match)
		{
			this.match = match;
		}
		
		/// <summary>
		/// Setting null is allowed; GetRows replaces it with an empty list on the next call.
		/// </summary>
		public void SetRows(List<QueryRow> rows)
		{
			this.rows = rows;
		}
		
		public void SetSubExpressions(List<QueryOperation> subExpressions)
		{
			this.subExpressions = subExpressions;
		}
	}
}
