// Stand-in for the Welririx platform: event maintenance, where a formula (an event handler of a component's event) is written.
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.EventMaintenance
{
	/// <summary>Creates a formula for an event (owner moniker, event name) or edits one (by its key); hands its key back.</summary>
	public class CodeEventApplet : VisualApplet
	{
		private const string m_PAGE = "/EventMaintenance/CodeEvent.aspx";
		private IEventHandler Handler { get { return (IEventHandler)CompList.GetByID("EventHandler"); } }

		protected override Result SetDefaultValues()
		{
			CompList.Add("Welririx.Core.EventHandler", "EventHandler");
			return Result.Success;
		}

		public Result InitView(string owner, string eventName, string kind)
		{
			var evt = new WelririxEvent { ProductFamilyName = Moniker.GetFamilyName(owner), BusinessObjectName = Moniker.GetCompName(owner), Name = eventName };
			Handler.WelririxEvent = evt;
			return evt.Load() + OpenModalWindow(m_PAGE, 600, 400, "New Formula");
		}

		public Result InitView(string owner, string eventName, string kind, string code, string handlerKey)
		{
			Handler.HandlerKey = Converter.CastToInt(handlerKey);
			return Handler.LoadByKey() + OpenModalWindow(m_PAGE, 600, 400, "Edit Formula");
		}

		public Result OnSave()
		{
			Result r = Handler.Update();
			return r.IsSuccess ? CloseModalView(Handler.HandlerKey) : r;
		}

		public Result OnCancel() { return CloseView(); }
	}
}
