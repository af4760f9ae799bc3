using System;
using System.Collections.Generic;

using System.IO;
using System.Xml.Serialization;
using com.melmedex.ingress.connector.model;
using com.melmedex.ingress.connector.utils;
using Variant = com.melmedex.ingress.connector.model.Variant;
using com.melmedex.ingress.commons.serializable;


// 
//  [EKMGenericFile file="com/melmedex/ingress/client/api/search/Query.cs"]
//  ==================================================================
//  Description:
//    Represents an advanced Find Query that allows searching for specific {@link DocObject}s and their property values within the EKM database.
//    The Query allows creating queries with attributes that are searched, a condition against which the attribute
//    value will be compared against and a user entered attribute value. The attribute name should always start with
//    "adv:", a prefix that indicates the attribute is part of the Advanced Search Profile attributes. The Class also
//    allows querying any application specific property.
//    <p>
//    Conditions that are used to compare the attribute values against the user entered attribute value such as
//    =,!=,>,<,>=,<= and LIKE.
//    <p>
//    The Query allows applying a {@link QueryMatch} during the search against sub {@link QueryOperation}s within a
//    query. By default a {@link QueryOperation} has a QueryMatch of ALL. Other modes to be applied include ANY match.
//    The QueryMatch determines how the sub QueryOperations are evaluated, for AND,OR evaluation . This applies only for
//    searching of Effective Properties.
//    <p>
//    E.g.
//    <p>
//    {@code  Query query = new Query(); }<br>
//    {@code  QueryOperation op = new QueryOperation(); }<br>
//    {@code  query.SetOp(op); }<br>
//    {@code  op.AddRow(query.CreateQueryRow("$name",Condition.LIKE,"ABC*"));}<br>
//    {@code  op.AddRow(query.CreateQueryRow("$number",Condition.LIKE,"X01*"));}<br>
//    {@code  // Use an "or" condition, the default is "and"} <br>
//    {@code  op.SetMatch(QueryMatch.ANY); }<br>
//    {@code  //Search }<br>
//    {@code  QueryResult result = session.GetQueryService().Search(query);}<br>
// 
//  [/EKMGenericFile]
namespace com.melmedex.ingress.client.api.search
{
	/// <summary>
	/// Builds the row tree in memory and turns it into search XML on Serialize; rows carry this
	/// query's object type.
	/// </summary>
	public class Query
	{
		public const string PROPERTY_SEARCH = "advancedSearch.property";
		
		private QueryOperation op;
		private string objectType;
		private string path;
		private string queryType;
		
		/// <summary>
		/// Defaults the object type stamped on each created row to "Model".
		/// </summary>
		public Query()
			: this("Model")
		{
		}
		
		public Query(string objectType)
		{
			this.objectType = objectType;
		}
		
		public QueryRow CreateQueryRow(string attribute, Condition condition, bool value)
		{
			return CreateRow(attribute, condition, VariantFactory.CreateVariant(value));
		}
		
		public QueryRow CreateQueryRow(string attribute, Condition condition, DateTime value)
		{
			return CreateRow(attribute, condition, VariantFactory.CreateVariant(value));
		}
		
		public QueryRow CreateQueryRow(string attribute, Condition condition, double value)
		{
			return CreateRow(attribute, condition, VariantFactory.CreateVariant(value));
		}
		
		public QueryRow CreateQueryRow(string attribute, Condition condition, long value)
		{
			return CreateRow(attribute, condition, VariantFactory.CreateVariant(value));
		}
		
		public QueryRow CreateQueryRow(string attribute, Condition condition, string value)
		{
			return CreateRow(attribute, condition, VariantFactory.CreateVariant(value));
		}
		
		public QueryRow CreateQueryRow(string attribute, Condition condition, List<string> value)
		{
			return CreateRow(attribute, condition, VariantFactory.CreateVariant(value));
		}
		
		/// <summary>
		/// Gets the root <link>QueryOperation</link> for the query. Use this object to build a full expression.
		/// </summary>
		/// <returns>The Exp QueryOperatorExpression.</returns>
		public QueryOperation GetOp()
		{
			return this.op;
		}
		
		/// <summary>
		/// Returns the Search From path. Result search is performed recursively from property of that path and its
		/// descendants.
		/// </summary>
		/// <returns>The path used for searching.</returns>
		public string GetPath()
		{
			return this.path;
		}
		
		public string GetQueryType()
		{
			return queryType;
		}
		
		/// <summary>
		/// Serialize this query.
		/// </summary>
		public string Serialize()
		{
			Search search = new Search();
			// The root operation must be set with SetOp before serializing; CreateOperation reads
			// its members directly.
			search.@operator = CreateOperation(this.op);
			search.parentPath = this.path;
			// A null query type falls back to PROPERTY_SEARCH, so an unset type still serializes
			// with a type attribute.
			search.type = this.queryType == null ? PROPERTY_SEARCH : this.queryType;
			
			XmlSerializer serializer = new XmlSerializer(typeof(Search));
			return Utils.SerializeObjectToString(search, serializer);
		}
		
		/// <summary>
		/// Sets the root <link>QueryOperation</link> for the query. This can be used if a user would like to
		/// programmatically construct a QueryOperation. The Exp QueryOperatorExpression.
		/// </summary>
		/// <param name="op"></param>
		public void SetOp(QueryOperation op)
		{
			this.op = op;
		}
		
		/// <summary>
		/// Set the Search Path, search is performed recursively from property of that path and its descendants. <p/>
		/// Note: Performing search with custom search path is only supported for properties with Melmedex Type "Search".
		/// </summary>
		/// <param name="path"> path</param>
		public void SetPath(string path)
		{
			this.path = path;
		}
		
		public void SetQueryType(string type)
		{
			queryType = type;
		}
		
		private SearchOperator CreateOperation(QueryOperation queryOperation)
		{
			SearchOperator op = new SearchOperator();
			op.allowChildBasedSearch = queryOperation.AllowsChildBasedSearch();
			op.allowSubExpressionBasedSearch = queryOperation.AllowsSubExpressionSearch();
			// The switch has only the two match values; the default enum value leaves the
			// operation as the enum's default.
			switch (queryOperation.GetMatch())
			{
				case QueryMatch.ALL:
					op.operation = SearchOperation.all;
					break;
				case QueryMatch.ANY:
					op.operation = SearchOperation.any;
					break;
			}
			
			// Sub-expressions are read only when the flag is set, because GetSubExpressions
			// returns null while the flag is false and no list was set.
			if (queryOperation.AllowsSubExpressionSearch())
			{
				// Each nested operation becomes its own SearchOperator, recursing to any depth in
				// list order.
				SearchOperator[] subOps = new SearchOperator[queryOperation.GetSubExpressions().Count];
				for (int i = 0; i < subOps.Length; i++)
				{
					subOps[i] = CreateOperation(queryOperation.GetSubExpressions()[i]);
				}
				op.@operator = subOps;
			}
			
			// Rows are always emitted, possibly as an empty array, since GetRows creates its list
			// on first use.
			SearchRow[] rows = new SearchRow[queryOperation.GetRows().Count];
			for (int i = 0; i < queryOperation.GetRows().Count; i++)
			{
				rows[i] = CreateRow(queryOperation.GetRows()[i]);
			}
			op.row = rows;
			return op;
		}
		
		private SearchRow CreateRow(QueryRow queryRow)
		{
			SearchRow sr = new SearchRow();
			sr.attribute = queryRow.GetAttribute();
			switch (queryRow.GetCondition())
			{
					
				case Condition.CONTAINS:
					sr.condition = "jcr:contains";
					break;
				case Condition.EQUAL:
					sr.condition = "=";
					break;
				case Condition.GREATER_OR_EQUAL:
					sr.condition = ">=";
					break;
				case Condition.GREATER_THAN:
					sr.condition = ">";
					break;
				case Condition.LESS_OR_EQUAL:
					sr.condition = "<=";
					break;
				case Condition.LESS_THAN:
					sr.condition = "<";
					break;
				case Condition.LIKE:
					sr.condition = "jcr:like";
					break;
				// LIST_CONTAINS and EQUAL both serialize as "=", so the server sees them the same
				// way.
				case Condition.LIST_CONTAINS:
					sr.condition = "=";
					break;
				// LIST_DOESNT_CONTAIN uses "ne", unlike NOT_EQUAL, which uses "!=".
				case Condition.LIST_DOESNT_CONTAIN:
					sr.condition = "ne";
					break;
				case Condition.NOT_EQUAL:
					sr.condition = "!=";
					break;
			}
			sr.typeName = queryRow.GetTypename();
			Variant value = queryRow.GetValue();
			
			string convertedValue = null;
			// Dates use a round-trip form with offset, for example
			// 2020-01-02T03:04:05.0000000+01:00; other values use ToString of the wrapped object.
			if (value.Type == VariantDataType.DATE)
			{
				string DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";
				convertedValue = value.GetDate().ToString(DATE_FORMAT);
			}
			else if (value.IsMultivalued())
			{
				convertedValue = string.Join(",", value.GetStringList());
			}
			else {
				// The row value must not be null here, and neither may the object it wraps.
				convertedValue = value.GetObject().ToString();
			}
			sr.value = convertedValue;
			return sr;
		}
		
		private QueryRow CreateRow(string attr, Condition cond, Variant val)
		{
			QueryRow qb = new QueryRow();
			qb.SetAttribute(attr);
			qb.SetCondition(cond);
			// Every row built through this query takes the query's object type, which is "Model"
			// for the parameterless constructor.
			qb.SetTypename(objectType);
			qb.SetValue(val);
			return qb;
		}
	}
}
