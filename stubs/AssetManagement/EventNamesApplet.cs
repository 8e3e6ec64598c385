// Stand-in for the Welririx platform: the formula picker, a popup listing the event handlers of one event of a component.
using System.Data;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement
{
	/// <summary>Lists the handlers of the event (component moniker, event name); OK hands the grid (internal column "gridHandlerKey") to the caller.</summary>
	public class EventNamesApplet : ChildVisualApplet
	{
		private IWelririxEvent m_event;
		private string m_moniker, m_eventName;

		public Result InitView(string moniker, string eventName)
		{
			m_moniker = moniker; m_eventName = eventName;
			int i = moniker.LastIndexOf('.');
			m_event = NewComponent<IWelririxEvent>();
			m_event.ProductFamilyName = moniker.Substring(0, i).Replace("Welririx.", "");
			m_event.BusinessObjectName = moniker.Substring(i + 1);
			m_event.Name = eventName;
			m_event.Load();
			return OpenModalWindow(PagePath + "/AssetManagement/EventNames.aspx", 400, 300, "Select a Formula");
		}

		protected override Result InitialLoad()
		{
			var t = new DataTable();
			t.Columns.Add("gridHandlerKey");
			t.Columns.Add("HandlerDisplayName");
			m_event.AssociatedEvents.Load();
			foreach (IEventHandler h in m_event.AssociatedEvents) t.Rows.Add(h.HandlerKey.ToString(), h.HandlerDisplayName);
			return GetGridState("gHandlers").AddData(t);
		}

		/// <summary>Writes a new formula for the event in the formula editor; the list shows it on return.</summary>
		public Result OnNewFormula() { return CallChildApplet("Welririx.EventMaintenance.CodeEventApplet", null, m_moniker, m_eventName, "component"); }

		public Result OnSelect()
		{
			GridState gs = GetGridState("gHandlers");
			return gs.SelectedRows.Count == 0 ? CloseView() : CloseModalView(gs);
		}
	}
}
