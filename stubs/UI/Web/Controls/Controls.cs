// Stand-in for the Welririx platform: the web controls the module's views use, with minimal HTML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control whose value the applet reads and writes, optionally bound to a component property.</summary>
	public interface IWxControl
	{
		string Bind { get; set; }
		bool Required { get; set; }
		object GetValue();
		void SetValue(object value);
	}

	internal static class Wx
	{
		public static string Enc(object o) { return HttpUtility.HtmlEncode(Welririx.Core.Converter.CastToString(o)); }
		public static void Validation(HtmlTextWriter w, Control c)
		{
			var page = c.Page as Page;
			string msg;
			if (page != null && page.Host != null && c.ID != null && page.Host.ValidationMessages.TryGetValue(c.ID, out msg))
				w.Write("<span class=\"err\">" + Enc(msg) + "</span>");
		}
		public static void Label(HtmlTextWriter w, string label, Control c)
		{
			if (!string.IsNullOrEmpty(label)) w.Write("<label for=\"" + c.ClientID + "\">" + Enc(label) + "</label> ");
		}
		/// <summary>The script call that fires a handler from a control event.</summary>
		public static string Fire(string handler, string args)
		{
			return "wxFire('" + HttpUtility.JavaScriptStringEncode(handler + (args == null ? "" : "|" + args)) + "')";
		}
	}

	/// <summary>A text box; DataType "Number" makes its value a double.</summary>
	public class EditBox : TextBox, IWxControl
	{
		public string Bind { get; set; }
		public bool Required { get; set; }
		public string Label { get; set; }
		public string DataType { get; set; }
		/// <summary>A lookup button beside the box that fires this handler.</summary>
		public string LookupHandler { get; set; }
		public string OnChange { get; set; }
		/// <summary>For search views: the property path this box filters on.</summary>
		public string Criteria { get; set; }

		public object GetValue()
		{
			if (string.Equals(DataType, "Number", StringComparison.OrdinalIgnoreCase)) return Welririx.Core.Converter.CastToDouble(Text);
			return Text;
		}
		public void SetValue(object value)
		{
			Text = value is double ? ((double)value).ToString(CultureInfo.InvariantCulture) : value is decimal ? ((decimal)value).ToString(CultureInfo.InvariantCulture) : Welririx.Core.Converter.CastToString(value);
		}
		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div class=\"field\">");
			Wx.Label(w, Label, this);
			if (OnChange != null) Attributes["onchange"] = Wx.Fire(OnChange, null);
			base.Render(w);
			if (LookupHandler != null) w.Write(" <button type=\"submit\" name=\"__handler\" value=\"" + Wx.Enc(LookupHandler) + "\">…</button>");
			Wx.Validation(w, this);
			w.Write("</div>");
		}
	}

	public class DropDownItem
	{
		public string Text { get; set; }
		public string Value { get; set; }
		public DropDownItem() { }
		public DropDownItem(string text, string value) { Text = text; Value = value; }
		public DropDownItem(string text, string value, object tag) : this(text, value) { }
		public static implicit operator ListItem(DropDownItem d) { return new ListItem(d.Text, d.Value); }
	}

	/// <summary>A drop-down; its value is the selected value string.</summary>
	public class DropDownBox : DropDownList, IWxControl
	{
		public string Bind { get; set; }
		public bool Required { get; set; }
		public string Label { get; set; }
		public string OnChange { get; set; }
		public string DefaultValue { get; set; }
		public Result AddItem(ListItem item) { Items.Add(item); return Result.Success; }
		public Result AddItem(DropDownItem item) { Items.Add(item); return Result.Success; }
		public object GetValue() { SelectDefault(); return SelectedItem == null ? (Items.Count == 0 ? null : "") : SelectedValue; }
		/// <summary>With nothing chosen, the DefaultValue item is the selected one.</summary>
		private void SelectDefault()
		{
			var item = DefaultValue == null || Items.Cast<ListItem>().Any(i => i.Selected) ? null : Items.FindByValue(DefaultValue);
			if (item != null) item.Selected = true;
		}
		public void SetValue(object value)
		{
			string v = Welririx.Core.Converter.CastToString(value);
			var item = Items.FindByValue(v);
			ClearSelection();
			if (item != null) item.Selected = true;
		}
		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div class=\"field\">");
			Wx.Label(w, Label, this);
			if (OnChange != null) Attributes["onchange"] = Wx.Fire(OnChange, null);
			SelectDefault();
			base.Render(w);
			Wx.Validation(w, this);
			w.Write("</div>");
		}
	}

	public class CheckBox : global::System.Web.UI.WebControls.CheckBox, IWxControl
	{
		public string Bind { get; set; }
		public bool Required { get; set; }
		public string OnChange { get; set; }
		public object GetValue() { return Checked; }
		public void SetValue(object value) { Checked = Welririx.Core.Converter.CastToBool(value); }
		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div class=\"field\">");
			if (OnChange != null) InputAttributes["onchange"] = Wx.Fire(OnChange, null);
			base.Render(w);
			Wx.Validation(w, this);
			w.Write("</div>");
		}
	}

	/// <summary>A submit button that fires the named handler ("Name" or "Name|arg|arg").</summary>
	public class Button : WebControl
	{
		public string Text { get; set; }
		public string Handler { get; set; }
		public Button() : base(HtmlTextWriterTag.Button) { }
		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<button type=\"submit\" id=\"" + ClientID + "\" name=\"__handler\" value=\"" + Wx.Enc(Handler) + "\">" + Wx.Enc(Text ?? Handler) + "</button> ");
		}
	}

	public class Label : global::System.Web.UI.WebControls.Label, IWxControl
	{
		public string Bind { get; set; }
		public bool Required { get; set; }
		public object GetValue() { return Text; }
		public void SetValue(object value) { Text = Welririx.Core.Converter.CastToString(value); }
	}

	/// <summary>Plain containers.</summary>
	public class GroupArea : Panel { public string Title { get; set; } protected override void Render(HtmlTextWriter w) { w.Write("<fieldset id=\"" + ClientID + "\">" + (Title == null ? "" : "<legend>" + Wx.Enc(Title) + "</legend>")); Wx.Validation(w, this); RenderChildren(w); w.Write("</fieldset>"); } }
	public class GroupBox : GroupArea { }
	public class SubProcessBox : GroupArea { }
	public class NavigationBar : Panel { protected override void Render(HtmlTextWriter w) { w.Write("<div class=\"nav\">"); RenderChildren(w); w.Write("</div>"); } }
	public class TextTemplate : Literal { }
	public class SearchGridLayout : Panel { }
	public class RadioButtonArray : RadioButtonList { }

	public class GridColumn : Control
	{
		public string Bind { get; set; }
		public string HeaderText { get; set; }
		/// <summary>Text, Number or DropDown (a drop-down column takes its items from Items, "text=value;...").</summary>
		public string DataType { get; set; }
		public string Items { get; set; }
		/// <summary>A lookup button in the add row that fires this handler.</summary>
		public string LookupHandler { get; set; }
		protected override void Render(HtmlTextWriter w) { }
	}

	/// <summary>Tabs: each tab's content is a user control the applet's FillTab names.</summary>
	public class TabPane : Panel
	{
		/// <summary>The handler a tab click fires with the tab's id.</summary>
		public string SwapHandler { get; set; }
		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div class=\"tabs\" id=\"" + ClientID + "\">");
			foreach (var t in Controls.OfType<TabPage>())
				w.Write("<button type=\"submit\" name=\"__handler\" value=\"" + Wx.Enc((t.SwapHandler ?? SwapHandler) + "|" + t.ID) + "\">" + Wx.Enc(t.Title ?? t.ID) + "</button> ");
			RenderChildren(w);
			w.Write("</div>");
		}
	}
	public class TabPage : Panel
	{
		public string Title { get; set; }
		public string SwapHandler { get; set; }
		protected override void Render(HtmlTextWriter w) { if (Controls.Count == 0) return; w.Write("<div class=\"tab\" id=\"" + ClientID + "\">"); RenderChildren(w); w.Write("</div>"); }
	}
}
