// Stand-in for the Welririx platform: formulas. An event (owner component + event name) lists its event handlers;
// a handler holds a display name and an expression over named values, evaluated with System.Data expressions.
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core.Business;

namespace Welririx.Core
{
	public interface IEventHandler : IComponent
	{
		int HandlerKey { get; set; }
		string HandlerDisplayName { get; set; }
		string Expression { get; set; }
		IWelririxEvent WelririxEvent { get; set; }
		object Evaluate(IDictionary<string, object> values);
	}

	[DBTable("EventHandler")]
	public class EventHandler : BusinessComponent, IEventHandler
	{
		[DBKey] public int HandlerKey { get; set; }
		[DBNaturalKey] public string HandlerDisplayName { get; set; }
		[DBField] public string Expression { get; set; }
		[DBField] public IWelririxEvent WelririxEvent { get; set; }

		/// <summary>Evaluates the expression; [Name] or Name refers to a value. Throws on a bad expression.</summary>
		public object Evaluate(IDictionary<string, object> values)
		{
			var t = new DataTable { Locale = CultureInfo.InvariantCulture };
			foreach (var v in values)
				t.Columns.Add(v.Key, v.Value == null ? typeof(string) : v.Value.GetType());
			t.Columns.Add("__result", typeof(object), Expression ?? "");
			var row = t.NewRow();
			foreach (var v in values) row[v.Key] = v.Value ?? global::System.DBNull.Value;
			t.Rows.Add(row);
			return row["__result"];
		}
	}

	public class EventHandlerCollection : BusinessCollection<IEventHandler>
	{
		[DBFilter] public int WelririxEvent { get; set; }
	}

	public interface IWelririxEvent : IComponent
	{
		int WelririxEventKey { get; set; }
		string ProductFamilyName { get; set; }
		string BusinessObjectName { get; set; }
		string Name { get; set; }
		EventHandlerCollection AssociatedEvents { get; }
	}

	/// <summary>An event of a component ("AssetManagement.AssetAnalysis", "DecisionModelNode", "DecisionNodeFormula"); Load finds it by those names.</summary>
	[DBTable("WelririxEvent")]
	public class WelririxEvent : BusinessComponent, IWelririxEvent
	{
		private readonly EventHandlerCollection m_handlers = new EventHandlerCollection();
		[DBKey] public int WelririxEventKey { get; set; }
		[DBNaturalKey] public string ProductFamilyName { get; set; }
		[DBNaturalKey] public string BusinessObjectName { get; set; }
		[DBNaturalKey] public string Name { get; set; }
		[DBChildren("WelririxEvent")] public EventHandlerCollection AssociatedEvents { get { m_handlers.WelririxEvent = WelririxEventKey; return m_handlers; } }
		public override Result Load() { return WelririxEventKey > 1 ? LoadByKey() : LoadByID(); }
	}
}
