// Stand-in for the Welririx platform: commands an applet queues for its page.
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A command applied to the page's controls when queued, and kept for the response.</summary>
	public abstract class PageCommand
	{
		public virtual void Apply(Page page) { }
		/// <summary>Text shown at the top of the page, if any.</summary>
		public virtual string Message { get { return null; } }
	}

	public class CmdShowMessageBox : PageCommand
	{
		public enum MessageBoxType { OK, Ok, OkCancel, OKCancel, YesNo, YESNO, YES_NO, Question, Warning, Information, Error }
		public enum MessageBoxButton { OK, Ok, Cancel, Yes, No, YES, NO }

		public string Text { get; private set; }
		public MessageBoxType Type { get; private set; }
		public EventDelegate Callback { get; private set; }

		public CmdShowMessageBox(string text, MessageBoxType type, EventDelegate callback) { Text = text; Type = type; Callback = callback; }

		/// <summary>The buttons, named as the box type spells them; the delegate gets the pressed name.</summary>
		public string[] Buttons
		{
			get
			{
				switch (Type)
				{
					case MessageBoxType.OkCancel: return new[] { "Ok", "Cancel" };
					case MessageBoxType.OKCancel: return new[] { "OK", "Cancel" };
					case MessageBoxType.YesNo: case MessageBoxType.Question: return new[] { "Yes", "No" };
					case MessageBoxType.YESNO: case MessageBoxType.YES_NO: return new[] { "YES", "NO" };
					case MessageBoxType.Ok: return new[] { "Ok" };
					default: return new[] { "OK" };
				}
			}
		}
	}

	public class CmdSetPageLevelMsg : PageCommand
	{
		private readonly string m_text;
		public CmdSetPageLevelMsg(string id, string text, bool b) { m_text = text; }
		public CmdSetPageLevelMsg(string text) { m_text = text; }
		public override string Message { get { return m_text; } }
	}

	public class CmdUpdateRecordSuccess : PageCommand
	{
		public override string Message { get { return "Record saved."; } }
	}

	public class CmdSetControlValue : PageCommand
	{
		private readonly string m_id; private readonly object m_value;
		public CmdSetControlValue(string id, object value) { m_id = id; m_value = value; }
		public override void Apply(Page page) { page.Applet.SetControlValue(m_id, m_value); }
	}

	public class CmdSetDropDownBoxSelectedValue : PageCommand
	{
		private readonly string m_id; private readonly object m_value;
		public CmdSetDropDownBoxSelectedValue(string id, object value) { m_id = id; m_value = value; }
		public override void Apply(Page page) { page.Applet.SetControlValue(m_id, m_value); }
	}

	public class CmdClearDropDownBox : PageCommand
	{
		private readonly string m_id;
		public CmdClearDropDownBox(string id) { m_id = id; }
		public override void Apply(Page page) { var d = page.FindWxControl(m_id) as DropDownBox; if (d != null) d.Items.Clear(); }
	}

	public class CmdAddDropDownSelection : PageCommand
	{
		private readonly string m_id, m_text, m_value;
		public CmdAddDropDownSelection(string id, string text, string value) { m_id = id; m_text = text; m_value = value; }
		public override void Apply(Page page) { var d = page.FindWxControl(m_id) as DropDownBox; if (d != null) d.Items.Add(new DropDownItem(m_text, m_value)); }
	}

	/// <summary>Replaces a drop-down's items.</summary>
	public class CmdSetDropDownBoxSelections : PageCommand
	{
		private readonly string m_id;
		private readonly List<DropDownItem> m_items = new List<DropDownItem>();
		public CmdSetDropDownBoxSelections(string id) { m_id = id; }
		public void AddSelection(string text, string value) { m_items.Add(new DropDownItem(text, value)); }
		public void AddSelection(string text, object value) { m_items.Add(new DropDownItem(text, Welririx.Core.Converter.CastToString(value))); }
		public override void Apply(Page page)
		{
			var d = page.FindWxControl(m_id) as DropDownBox;
			if (d == null) return;
			d.Items.Clear();
			foreach (var i in m_items) d.Items.Add(i);
		}
	}
}
