// Stand-in for the Welririx platform: the generic persisted collection (filters, common-ID queries, order, child lists).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.Data;
using Welririx.Core.Data.Mapping;

namespace Welririx.Core.Business
{
	[Serializable]
	public class BusinessCollection<T> : IComponentCollection, IChildCollection, IEnumerable<T> where T : class, IComponent
	{
		protected readonly List<T> m_items = new List<T>();
		private readonly List<T> m_removed = new List<T>();
		private readonly List<string> m_orderBy = new List<string>();
		public bool ProcessCollectionsRecursively { get; set; }
		public object CurrentUser { get; set; }

		protected static Type ItemType { get { return ServerApplication.ImplementationOf(typeof(T)); } }
		protected static ComponentMap ItemMap { get { return ComponentMap.Of(ItemType); } }

		#region List members
		public int Count { get { return m_items.Count; } }
		public T this[int index] { get { return m_items[index]; } }
		public IEnumerator<T> GetEnumerator() { return m_items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_items.GetEnumerator(); }

		public virtual Result Add(T item) { if (item != null && !m_items.Contains(item)) m_items.Add(item); return Result.Success; }
		public virtual Result Remove(T item) { if (m_items.Remove(item) && item.IsLoaded) m_removed.Add(item); return Result.Success; }
		public virtual Result RemoveByKey(int key)
		{
			foreach (var i in m_items.Where(x => x.PrimaryKey == key).ToList()) Remove(i);
			return Result.Success;
		}
		public virtual void Clear() { m_items.Clear(); m_removed.Clear(); }
		void IChildCollection.ClearItems() { Clear(); }

		public object NewChild()
		{
			var item = (T)ServerApplication.NewComponent(typeof(T));
			m_items.Add(item);
			return item;
		}

		public Result FindByKey(object key, ref IComponent comp)
		{
			int k = Converter.CastToInt(key);
			comp = m_items.FirstOrDefault(i => i.PrimaryKey == k);
			return comp == null ? Result.NoDataFound : Result.Success;
		}
		public T FindByKey(int key) { return m_items.FirstOrDefault(i => i.PrimaryKey == key); }

		public Result AcceptEdits() { return Result.Success; }
		#endregion

		#region Loading
		public void SetOrderBy(string column, OrderByDirection direction)
		{
			m_orderBy.Add(column + (direction == OrderByDirection.Descending ? " DESC" : " ASC"));
		}

		/// <summary>Loads with the non-default values of the [DBFilter] properties.</summary>
		public virtual Result Load()
		{
			var where = new List<string>(); var args = new List<object>();
			foreach (var p in GetType().GetProperties().Where(p => p.IsDefined(typeof(DBFilterAttribute), true)))
			{
				object v = BusinessComponent.ToDb(p.GetValue(this, null));
				if (v == null || (v is int && (int)v == 0) || (v is double && (double)v == 0)) continue;
				var a = (DBFilterAttribute)p.GetCustomAttributes(typeof(DBFilterAttribute), true)[0];
				where.Add("t." + (a.Column ?? p.Name) + " = @p" + args.Count); args.Add(v);
			}
			return Query(where, args, m_orderBy, 1, null);
		}

		public virtual Result Load(DBOperativeCollection operatives) { return Load(null, operatives, null, true, true, MappingScope.All); }

		public virtual Result Load(object context, DBOperativeCollection filters, DBOperativeCollection sorts, bool b1, bool b2, MappingScope scope)
		{
			var where = new List<string>(); var args = new List<object>(); var order = new List<string>(m_orderBy);
			foreach (var op in (filters ?? new DBOperativeCollection()).Concat(sorts ?? new DBOperativeCollection()).OfType<IDOperativeByCommonID>())
			{
				var path = op.CommonID.Split('.').ToList();
				if (path.Count > 1 && string.Equals(path[0], ItemMap.Table, StringComparison.OrdinalIgnoreCase)) path.RemoveAt(0);
				if (op.Direction.HasValue) order.Add(Condition(ItemType, "t", path, null, null, args) + (op.Direction == OrderByDirection.Descending ? " DESC" : " ASC"));
				else where.Add(Condition(ItemType, "t", path, op.Operator, op.Value, args));
			}
			return Query(where, args, order, 1, null);
		}

		/// <summary>Turns a property path into SQL: the column, or a sub-select through the referenced tables.</summary>
		private static string Condition(Type type, string alias, List<string> path, ComparisonOperator? op, object value, List<object> args)
		{
			var map = ComponentMap.Of(type);
			var p = map.Property(path[0]);
			if (p == null) throw new ArgumentException("No property " + path[0] + " on " + type.Name);
			string col = alias + "." + (p == map.Key ? p.Name : ComponentMap.ColumnOf(p));
			bool direct = path.Count == 1;
			Type refType = ComponentMap.IsReference(p.PropertyType) ? ServerApplication.ImplementationOf(p.PropertyType) : null;
			if (!direct && refType != null && path.Count == 2 && string.Equals(ComponentMap.Of(refType).Key.Name, path[1], StringComparison.OrdinalIgnoreCase)) direct = true;
			if (op == null)
				return direct ? col : "(SELECT " + Condition(refType, alias + "x", path.Skip(1).ToList(), null, null, args) + " FROM " + ComponentMap.Of(refType).Table + " " + alias + "x WHERE " + alias + "x." + ComponentMap.Of(refType).Key.Name + " = " + col + ")";
			if (!direct)
			{
				var rm = ComponentMap.Of(refType);
				return col + " IN (SELECT " + alias + "x." + rm.Key.Name + " FROM " + rm.Table + " " + alias + "x WHERE " + Condition(refType, alias + "x", path.Skip(1).ToList(), op, value, args) + ")";
			}
			return Compare(col, op.Value, value, args);
		}

		private static string Compare(string col, ComparisonOperator op, object value, List<object> args)
		{
			if (value is IComponent) value = ((IComponent)value).PrimaryKey;
			switch (op)
			{
				case ComparisonOperator.In:
					var list = ((IEnumerable)value).Cast<object>().ToList();
					if (list.Count == 0) return "0 = 1";
					return col + " IN (" + string.Join(",", list.Select(v => { args.Add(BusinessComponent.ToDb(v)); return "@p" + (args.Count - 1); })) + ")";
				case ComparisonOperator.Like:
					args.Add(Converter.CastToString(value).Replace('*', '%').Replace('?', '_'));
					return col + " LIKE @p" + (args.Count - 1);
				case ComparisonOperator.StartsWith:
					args.Add(Converter.CastToString(value) + "%");
					return col + " LIKE @p" + (args.Count - 1);
				case ComparisonOperator.NotEqual: args.Add(BusinessComponent.ToDb(value)); return col + " <> @p" + (args.Count - 1);
				case ComparisonOperator.GreaterThan: args.Add(BusinessComponent.ToDb(value)); return col + " > @p" + (args.Count - 1);
				case ComparisonOperator.LessThan: args.Add(BusinessComponent.ToDb(value)); return col + " < @p" + (args.Count - 1);
				default: args.Add(BusinessComponent.ToDb(value)); return col + " = @p" + (args.Count - 1);
			}
		}

		protected Result Query(List<string> where, List<object> args, List<string> order, int depth, Action<T> prepare)
		{
			try
			{
				var map = ItemMap;
				string sql = "SELECT t.* FROM " + map.Table + " t" + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "")
					+ " ORDER BY " + (order.Count > 0 ? string.Join(",", order.Select(o => o.Contains(".") || o.Contains("(") ? o : "t." + o)) + "," : "") + "t." + map.Key.Name;
				var rows = SqlDatabase.Query(sql, args.ToArray());
				Clear();
				foreach (global::System.Data.DataRow row in rows.Rows)
				{
					var item = (T)ServerApplication.NewComponent(typeof(T));
					var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
					foreach (global::System.Data.DataColumn c in rows.Columns) d[c.ColumnName] = row[c] is DBNull ? null : row[c];
					if (prepare != null) prepare(item);
					((BusinessComponent)(object)item).Fill(d, depth);
					m_items.Add(item);
				}
				return m_items.Count == 0 ? Result.NoDataFound : Result.Success;
			}
			catch (Exception e) { return SqlDatabase.ToResult(e); }
		}
		#endregion

		#region Saving
		public Result UpdateAll(object context)
		{
			Result r = Result.Success;
			foreach (var i in m_items) r = r + i.Update();
			return r;
		}
		public Result BeginTransaction() { return Transaction.Begin(); }
		public Result BeginTransaction(string name) { return Transaction.Begin(); }
		public Result CommitTransaction() { return Transaction.Commit(); }
		public Result RollBackTransaction() { return Transaction.Rollback(); }

		Result IChildCollection.LoadChildren(string fkProperty, int parentKey, object parent, int depth)
		{
			var fk = ItemMap.Property(fkProperty);
			string col = ComponentMap.ColumnOf(fk);
			var order = new List<string>(m_orderBy);
			return Query(new List<string> { "t." + col + " = @p0" }, new List<object> { parentKey }, order, depth,
				item => { if (ComponentMap.IsReference(fk.PropertyType)) fk.SetValue(item, parent, null); });
		}

		Result IChildCollection.SaveChildren(string fkProperty, object parent)
		{
			Result r = Result.Success;
			var fk = ItemMap.Property(fkProperty);
			foreach (var i in m_removed) r = r + i.Delete();
			m_removed.Clear();
			foreach (var i in m_items)
			{
				fk.SetValue(i, ComponentMap.IsReference(fk.PropertyType) ? parent : (object)((IComponent)parent).PrimaryKey, null);
				i.ProcessCollectionsRecursively = true;
				r = r + (i.IsLoaded ? i.Update() : i.Add());
			}
			return r;
		}
		#endregion
	}
}
