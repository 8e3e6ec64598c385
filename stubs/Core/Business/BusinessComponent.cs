// Stand-in for the Welririx platform: the generic persistence base that maps component properties to columns over SQLite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	#region Mapping attributes
	[AttributeUsage(AttributeTargets.Class)]
	public class DBTableAttribute : Attribute { public string Name; public DBTableAttribute(string name) { Name = name; } }
	/// <summary>The key property; its column has the property's name.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DBKeyAttribute : Attribute { }
	/// <summary>A persisted property. A component-typed property stores the referenced key.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DBFieldAttribute : Attribute { public string Column; public DBFieldAttribute() { } public DBFieldAttribute(string column) { Column = column; } }
	/// <summary>A persisted property that is part of the natural key LoadByID looks up.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DBNaturalKeyAttribute : DBFieldAttribute { public DBNaturalKeyAttribute() { } public DBNaturalKeyAttribute(string column) : base(column) { } }
	/// <summary>A child collection whose items point back through the named property.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DBChildrenAttribute : Attribute { public string ForeignKey; public DBChildrenAttribute(string fk) { ForeignKey = fk; } }
	/// <summary>A filter property of a collection: non-default values restrict Load().</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DBFilterAttribute : Attribute { public string Column; public DBFilterAttribute() { } public DBFilterAttribute(string column) { Column = column; } }
	#endregion

	public interface IComponent
	{
		int PrimaryKey { get; set; }
		bool ProcessCollectionsRecursively { get; set; }
		bool IsLoaded { get; }
		Result Load();
		Result LoadByKey();
		Result LoadByID();
		Result Add();
		Result Update();
		Result Delete();
		Result Clear();
		Result CopyFrom(IComponent source, bool copyKey);
		Result BeginTransaction();
		Result BeginTransaction(string name);
		Result CommitTransaction();
		Result RollBackTransaction();
	}

	public interface IComponentCollection : IEnumerable
	{
		int Count { get; }
		object NewChild();
		Result RemoveByKey(int key);
		Result Load();
	}

	/// <summary>Internal hook for collections owned by a component.</summary>
	public interface IChildCollection
	{
		Result LoadChildren(string fkColumn, int parentKey, object parent, int depth);
		Result SaveChildren(string fkProperty, object parent);
		void ClearItems();
	}

	/// <summary>Table metadata of a component class.</summary>
	public class ComponentMap
	{
		private static readonly Dictionary<Type, ComponentMap> s_maps = new Dictionary<Type, ComponentMap>();
		public string Table;
		public PropertyInfo Key;
		public List<PropertyInfo> Fields = new List<PropertyInfo>();
		public List<PropertyInfo> NaturalKey = new List<PropertyInfo>();
		public List<PropertyInfo> Children = new List<PropertyInfo>();

		public static ComponentMap Of(Type t)
		{
			lock (s_maps)
			{
				ComponentMap m;
				if (s_maps.TryGetValue(t, out m)) return m;
				m = new ComponentMap();
				var ta = (DBTableAttribute)t.GetCustomAttributes(typeof(DBTableAttribute), true).FirstOrDefault();
				m.Table = ta != null ? ta.Name : t.Name;
				foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (p.IsDefined(typeof(DBKeyAttribute), true)) m.Key = p;
					else if (p.IsDefined(typeof(DBFieldAttribute), true)) { m.Fields.Add(p); if (p.IsDefined(typeof(DBNaturalKeyAttribute), true)) m.NaturalKey.Add(p); }
					else if (p.IsDefined(typeof(DBChildrenAttribute), true)) m.Children.Add(p);
				}
				s_maps[t] = m;
				return m;
			}
		}

		public static string ColumnOf(PropertyInfo p)
		{
			var a = (DBFieldAttribute)p.GetCustomAttributes(typeof(DBFieldAttribute), true).FirstOrDefault();
			return a != null && a.Column != null ? a.Column : p.Name;
		}

		public static bool IsReference(Type t) { return typeof(IComponent).IsAssignableFrom(t); }

		public PropertyInfo Property(string name)
		{
			if (Key != null && string.Equals(Key.Name, name, StringComparison.OrdinalIgnoreCase)) return Key;
			return Fields.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(ColumnOf(p), name, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>Ambient transaction of the current thread.</summary>
	public static class Transaction
	{
		[ThreadStatic] private static SqliteConnection t_cn;
		[ThreadStatic] private static SqliteTransaction t_tx;
		[ThreadStatic] private static int t_depth;

		public static Result Begin()
		{
			if (t_depth++ == 0) { t_cn = SqlDatabase.Open(); t_tx = t_cn.BeginTransaction(); }
			return Result.Success;
		}
		public static Result Commit()
		{
			if (t_depth == 0) return Result.Success;
			if (--t_depth == 0) { t_tx.Commit(); Close(); }
			return Result.Success;
		}
		public static Result Rollback()
		{
			if (t_depth == 0) return Result.Success;
			t_depth = 0; t_tx.Rollback(); Close();
			return Result.Success;
		}
		private static void Close() { t_tx.Dispose(); t_cn.Dispose(); t_tx = null; t_cn = null; }

		/// <summary>Runs work on the ambient connection, or on a connection of its own.</summary>
		public static T Run<T>(Func<SqliteConnection, T> work)
		{
			if (t_cn != null) return work(t_cn);
			using (var cn = SqlDatabase.Open()) return work(cn);
		}
	}

	/// <summary>Base of every persisted component: Load/LoadByKey/LoadByID/Add/Update/Delete by mapped properties.</summary>
	[Serializable]
	public abstract class BusinessComponent : IComponent
	{
		[ThreadStatic] private static int t_creating;
		internal const int MaxDepth = 5;

		protected BusinessComponent()
		{
			// References are never null: callers set their keys directly (e.g. FundingFormula.HandlerKey).
			if (t_creating > 3) return;
			t_creating++;
			try
			{
				foreach (var p in Map.Fields.Where(f => ComponentMap.IsReference(f.PropertyType) && f.CanWrite))
					if (p.GetValue(this, null) == null) p.SetValue(this, ServerApplication.NewComponent(p.PropertyType), null);
			}
			finally { t_creating--; }
		}

		protected ComponentMap Map { get { return ComponentMap.Of(GetType()); } }
		public virtual bool ProcessCollectionsRecursively { get; set; }
		public bool IsLoaded { get; protected set; }
		public object CurrentUser { get; set; }

		public virtual int PrimaryKey
		{
			get { return Converter.CastToInt(Map.Key.GetValue(this, null)); }
			set { Map.Key.SetValue(this, value, null); }
		}

		#region Loading
		public virtual Result Load() { return LoadByKey(); }
		public virtual Result LoadByKey() { return LoadWhere(Map.Key.Name + " = @p0", new object[] { PrimaryKey }, 0); }

		public virtual Result LoadByID()
		{
			var m = Map;
			var where = new List<string>(); var args = new List<object>();
			foreach (var p in m.NaturalKey)
			{
				object v = ToDb(p.GetValue(this, null));
				if (v == null) where.Add(ComponentMap.ColumnOf(p) + " IS NULL");
				else { where.Add(ComponentMap.ColumnOf(p) + " = @p" + args.Count); args.Add(v); }
			}
			return LoadWhere(string.Join(" AND ", where), args.ToArray(), 0);
		}

		internal Result LoadWhere(string where, object[] args, int depth)
		{
			try
			{
				var row = Transaction.Run(cn =>
				{
					using (var cmd = SqlDatabase.Command(cn, "SELECT * FROM " + Map.Table + " WHERE " + where + " LIMIT 1", args))
					using (var rd = cmd.ExecuteReader())
					{
						if (!rd.Read()) return null;
						var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
						for (int i = 0; i < rd.FieldCount; i++) d[rd.GetName(i)] = rd.IsDBNull(i) ? null : rd.GetValue(i);
						return d;
					}
				});
				if (row == null) return Result.NoDataFound;
				return Fill(row, depth);
			}
			catch (Exception e) { return SqlDatabase.ToResult(e); }
		}

		/// <summary>Sets the properties from a row; references are loaded a few levels deep, child collections only at the top.</summary>
		internal Result Fill(IDictionary<string, object> row, int depth)
		{
			var m = Map;
			Result r = Result.Success;
			m.Key.SetValue(this, Convert(row[m.Key.Name], m.Key.PropertyType), null);
			foreach (var p in m.Fields)
			{
				object v;
				if (!row.TryGetValue(ComponentMap.ColumnOf(p), out v)) continue;
				if (ComponentMap.IsReference(p.PropertyType))
				{
					var current = p.GetValue(this, null) as BusinessComponent;
					var refComp = current != null && current.PrimaryKey == Converter.CastToInt(v) && current.IsLoaded ? current
						: (BusinessComponent)ServerApplication.NewComponent(p.PropertyType);
					if (refComp == null) continue;
					if (v != null && refComp != current)
					{
						refComp.PrimaryKey = Converter.CastToInt(v);
						if (depth < MaxDepth) refComp.LoadWhere(refComp.Map.Key.Name + " = @p0", new object[] { refComp.PrimaryKey }, depth + 1);
					}
					if (p.CanWrite) p.SetValue(this, refComp, null);
				}
				else if (p.CanWrite) p.SetValue(this, Convert(v, p.PropertyType), null);
			}
			IsLoaded = true;
			if (depth == 0)
				foreach (var c in m.Children)
				{
					var coll = c.GetValue(this, null) as IChildCollection;
					var fk = ((DBChildrenAttribute)c.GetCustomAttributes(typeof(DBChildrenAttribute), true)[0]).ForeignKey;
					if (coll != null) r = r + coll.LoadChildren(fk, PrimaryKey, this, depth + 1);
				}
			return r.IsNoDataFound ? Result.Success : r;
		}
		#endregion

		#region Saving
		public virtual Result Add()
		{
			try
			{
				var m = Map;
				Transaction.Begin();
				Transaction.Run(cn =>
				{
					if (PrimaryKey <= 1)
						using (var cmd = SqlDatabase.Command(cn, "SELECT COALESCE(MAX(" + m.Key.Name + "),1)+1 FROM " + m.Table, null))
							PrimaryKey = Converter.CastToInt(cmd.ExecuteScalar());
					var cols = new List<string> { m.Key.Name }; var args = new List<object> { PrimaryKey };
					foreach (var p in m.Fields) { cols.Add(ComponentMap.ColumnOf(p)); args.Add(ToDb(p.GetValue(this, null))); }
					string sql = "INSERT INTO " + m.Table + " (" + string.Join(",", cols) + ") VALUES (" + string.Join(",", cols.Select((c, i) => "@p" + i)) + ")";
					using (var cmd = SqlDatabase.Command(cn, sql, args)) cmd.ExecuteNonQuery();
					return 0;
				});
				Result r = SaveChildren();
				if (!r.IsSuccess) { Transaction.Rollback(); return r; }
				Transaction.Commit();
				IsLoaded = true;
				return Result.Success;
			}
			catch (Exception e) { Transaction.Rollback(); return SqlDatabase.ToResult(e); }
		}

		public virtual Result Update()
		{
			if (!IsLoaded && PrimaryKey <= 1) return Add();
			try
			{
				var m = Map;
				Transaction.Begin();
				Transaction.Run(cn =>
				{
					var args = new List<object>();
					var sets = m.Fields.Select(p => { args.Add(ToDb(p.GetValue(this, null))); return ComponentMap.ColumnOf(p) + " = @p" + (args.Count - 1); }).ToList();
					args.Add(PrimaryKey);
					if (sets.Count > 0)
						using (var cmd = SqlDatabase.Command(cn, "UPDATE " + m.Table + " SET " + string.Join(",", sets) + " WHERE " + m.Key.Name + " = @p" + (args.Count - 1), args))
							cmd.ExecuteNonQuery();
					return 0;
				});
				Result r = SaveChildren();
				if (!r.IsSuccess) { Transaction.Rollback(); return r; }
				Transaction.Commit();
				return Result.Success;
			}
			catch (Exception e) { Transaction.Rollback(); return SqlDatabase.ToResult(e); }
		}

		private Result SaveChildren()
		{
			Result r = Result.Success;
			if (!ProcessCollectionsRecursively) return r;
			foreach (var c in Map.Children)
			{
				var coll = c.GetValue(this, null) as IChildCollection;
				var fk = ((DBChildrenAttribute)c.GetCustomAttributes(typeof(DBChildrenAttribute), true)[0]).ForeignKey;
				if (coll != null) r = r + coll.SaveChildren(fk, this);
			}
			return r;
		}

		public virtual Result Delete()
		{
			try
			{
				var m = Map;
				int n = Transaction.Run(cn =>
				{
					using (var cmd = SqlDatabase.Command(cn, "DELETE FROM " + m.Table + " WHERE " + m.Key.Name + " = @p0", new object[] { PrimaryKey }))
						return cmd.ExecuteNonQuery();
				});
				IsLoaded = false;
				return n == 0 ? Result.NoDataFound : Result.Success;
			}
			catch (Exception e) { return SqlDatabase.ToResult(e); }
		}
		#endregion

		public virtual Result Clear()
		{
			var m = Map;
			m.Key.SetValue(this, Convert(null, m.Key.PropertyType), null);
			foreach (var p in m.Fields.Where(f => f.CanWrite))
				p.SetValue(this, ComponentMap.IsReference(p.PropertyType) ? ServerApplication.NewComponent(p.PropertyType) : Convert(null, p.PropertyType), null);
			foreach (var c in m.Children) { var coll = c.GetValue(this, null) as IChildCollection; if (coll != null) coll.ClearItems(); }
			IsLoaded = false;
			return Result.Success;
		}

		public virtual Result CopyFrom(IComponent source, bool copyKey)
		{
			var m = Map;
			if (copyKey) PrimaryKey = source.PrimaryKey;
			foreach (var p in m.Fields.Where(f => f.CanWrite))
			{
				var sp = source.GetType().GetProperty(p.Name);
				if (sp == null) continue;
				object v = sp.GetValue(source, null);
				if (ComponentMap.IsReference(p.PropertyType))
				{
					var target = (IComponent)ServerApplication.NewComponent(p.PropertyType);
					if (v != null && target != null) { target.PrimaryKey = ((IComponent)v).PrimaryKey; if (target.PrimaryKey > 1) target.LoadByKey(); }
					p.SetValue(this, target, null);
				}
				else p.SetValue(this, v, null);
			}
			return Result.Success;
		}

		#region Transactions
		public Result BeginTransaction() { return Transaction.Begin(); }
		public Result BeginTransaction(string name) { return Transaction.Begin(); }
		public Result CommitTransaction() { return Transaction.Commit(); }
		public Result RollBackTransaction() { return Transaction.Rollback(); }
		#endregion

		#region Value conversion
		internal static object ToDb(object v)
		{
			if (v == null) return null;
			var c = v as IComponent;
			if (c != null) return c.PrimaryKey > 1 ? (object)c.PrimaryKey : null;
			if (v is bool) return (bool)v ? 1 : 0;
			if (v is Enum) return global::System.Convert.ToInt32(v);
			if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			if (v is decimal) return global::System.Convert.ToDouble(v);
			return v;
		}

		public static object Convert(object v, Type t)
		{
			Type u = Nullable.GetUnderlyingType(t);
			if (v == null || v is DBNull)
				return u != null || !t.IsValueType ? null : Activator.CreateInstance(t);
			t = u ?? t;
			if (t.IsInstanceOfType(v)) return v;
			if (t == typeof(string)) return Converter.CastToString(v);
			if (t == typeof(int)) return Converter.CastToInt(v);
			if (t == typeof(bool)) return Converter.CastToBool(v);
			if (t == typeof(double)) return Converter.CastToDouble(v);
			if (t == typeof(decimal)) return Converter.CastToDecimal(v);
			if (t == typeof(DateTime)) return v is DateTime ? v : DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
			if (t.IsEnum) return v is string && !char.IsDigit(((string)v)[0]) ? Enum.Parse(t, (string)v) : Enum.ToObject(t, Converter.CastToInt(v));
			return global::System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
