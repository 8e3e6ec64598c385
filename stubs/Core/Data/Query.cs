// Stand-in for the Welririx platform: query operatives by common-ID paths ("Table.Property.Property").
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equal, EqualTo, IsEqual, NotEqual, Like, StartsWith, In, GreaterThan, LessThan }
	public enum OrderByDirection { Ascending, Descending, Asc = Ascending, Desc = Descending }

	public abstract class DBOperative { }

	/// <summary>A filter or sort on a path such as "DecisionModelNode.DecisionModel.DecisionModelKey".</summary>
	public class IDOperativeByCommonID : DBOperative
	{
		public string Family { get; private set; }
		public string CommonID { get; private set; }
		public ComparisonOperator Operator { get; private set; }
		public object Value { get; private set; }
		public OrderByDirection? Direction { get; private set; }

		public IDOperativeByCommonID(string family, string commonId, ComparisonOperator op, object value)
		{
			Family = family; CommonID = commonId; Operator = op; Value = value;
		}
		public IDOperativeByCommonID(string family, string commonId, OrderByDirection direction)
		{
			Family = family; CommonID = commonId; Direction = direction;
		}
	}

	public class DBOperativeCollection : IEnumerable<DBOperative>
	{
		private readonly List<DBOperative> m_items = new List<DBOperative>();
		public void Add(DBOperative op) { m_items.Add(op); }
		public int Count { get { return m_items.Count; } }
		public IEnumerator<DBOperative> GetEnumerator() { return m_items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }
	}
}

namespace Welririx.Core.Data.Mapping
{
	public enum MappingScope { All, Fields }
}

namespace Welririx.Core.Data.Paging
{
	/// <summary>A page of rows from a report query.</summary>
	public class DataSetPager : global::System.Data.DataSet
	{
		public DataSetPager() { }
		public DataSetPager(global::System.Data.DataTable table) { Tables.Add(table); }
	}
}
