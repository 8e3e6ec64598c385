// Stand-in for the Welririx platform: the page base that joins a view to its applet, and the start page.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public class Page : global::System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		/// <summary>The bare file name of the current view.</summary>
		public string ViewPage { get; set; }
		public AppletHost Host { get; internal set; }
		public VisualApplet Applet { get { return Host == null ? null : Host.Top; } }

		public Result AddCommand(PageCommand command)
		{
			if (Host != null) Host.Commands.Add(command);
			command.Apply(this);
			return Result.Success;
		}

		/// <summary>All controls of the page, in document order.</summary>
		public IEnumerable<Control> WxControls() { return Walk(this); }
		private static IEnumerable<Control> Walk(Control c)
		{
			foreach (Control child in c.Controls)
			{
				yield return child;
				foreach (var d in Walk(child)) yield return d;
			}
		}
		public Control FindWxControl(string id) { return WxControls().FirstOrDefault(c => c.ID == id); }

		#region Web request cycle
		private LiteralControl m_messages;

		/// <summary>The messages sit first in the form from the start, so each request has the same control tree (view state is kept by position).</summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			var form = WxControls().OfType<HtmlForm>().FirstOrDefault();
			if (form != null) form.Controls.AddAt(0, m_messages = new LiteralControl());
			if (Context != null && Context.Session != null) WebApplication.LoadTabs(this, WebApplication.HostOf(Context));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Host = WebApplication.HostOf(Context);
			if (Host.Top == null) { Response.Redirect("~/Default.aspx", true); return; }
			string handler = Request.Form["__handler"];
			if (string.IsNullOrEmpty(handler)) handler = Request.Form["__event"];
			string box = Request.Form["__msgbox"];
			if (IsPostBack && (handler != null || box != null || PostedGridEvent()))
			{
				Host.AttachPage(this, false);
				if (!string.IsNullOrEmpty(box)) { Host.Answer(box); Redirect(); return; }
				ApplyGridPost(ref handler);
				if (!string.IsNullOrEmpty(handler))
				{
					var parts = handler.Split('|');
					Host.Fire(parts[0], parts.Skip(1).Cast<object>().ToArray());
				}
				if (Host.ViewChanged) { Redirect(); return; }
			}
			else
			{
				if (!IsCurrentView()) { Redirect(); return; }
				Host.AttachPage(this, true);
				if (Host.ViewChanged) Redirect();
			}
		}

		protected virtual bool IsCurrentView()
		{
			return string.Equals(VirtualPathUtility.ToAppRelative(Request.Path).TrimStart('~'), Host.Top.ViewUrl, StringComparison.OrdinalIgnoreCase);
		}

		private bool m_redirected;
		private void Redirect() { m_redirected = true; Response.Redirect(WebApplication.UrlOf(Host), false); Context.ApplicationInstance.CompleteRequest(); }

		private bool PostedGridEvent()
		{
			foreach (var g in WxControls().OfType<Grid>())
				if (Request.Form[g.ID + "$del"] != null || Request.Form[g.ID + "$up"] != null) return true;
			return false;
		}

		/// <summary>Selection, added row, deleted row, edited cells and rearranging of each grid.</summary>
		private void ApplyGridPost(ref string handler)
		{
			var applet = Host.Top;
			foreach (var g in WxControls().OfType<Grid>())
			{
				var gs = g.State;
				if (gs == null) continue;
				if (g.Selectable || g.MultiSelect) gs.SelectRows(Request.Form.GetValues(g.ID + "$sel") ?? new string[0]);
				bool edited = false;
				foreach (var row in gs.Rows)
					foreach (var cell in row.Cells)
					{
						string v = Request.Form[g.ID + "$" + Welririx.Core.Converter.CastToString(row.Key) + "$" + cell.Column.ID];
						if (v == null || v == Welririx.Core.Converter.CastToString(cell.Value)) continue;
						cell.Value = v; edited = true;
						if (row.Item != null && !(row.Item is global::System.Data.DataRow)) Binder.SetPath(row.Item, cell.Column.Bind, v);
					}
				if (edited && applet is InfoViewerApplet) ((InfoViewerApplet)applet).RunGridHook("update", gs);
				// The pressed row action comes after the edits are stored: their save accepts the grid's added rows and deleted keys.
				if (g.AddHandler != null)
					foreach (var c in gs.Columns.Where(c => Request.Form[g.ID + "$new$" + c.ID] != null)) applet.VContext.ControlValues[g.ID + "$new$" + c.ID] = Request.Form[g.ID + "$new$" + c.ID];
				if (handler == g.AddHandler && g.AddHandler != null)
					gs.NewAddedRow(gs.Columns.ToDictionary(c => c.ID, c => (object)Request.Form[g.ID + "$new$" + c.ID]));
				string del = Request.Form[g.ID + "$del"];
				if (del != null) { gs.DeleteRow(del); handler = g.DeleteHandler; }
				string up = Request.Form[g.ID + "$up"];
				if (up != null && g.OrderProperty != null) { gs.MoveUp(up); handler = "GridRearrangeClosed"; }
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (m_messages == null || Host == null) return;
			var sb = new StringBuilder("<input type=\"hidden\" name=\"__event\" id=\"__event\"/>");
			var known = new HashSet<string>(WxControls().Select(c => c.ID).Where(i => i != null));
			foreach (string m in Host.PageMessages.Concat(Host.Commands.OfType<PageCommand>().Select(c => c.Message)).Where(m => m != null))
				sb.Append("<p class=\"msg\">" + HttpUtility.HtmlEncode(m) + "</p>");
			foreach (var v in Host.ValidationMessages.Where(v => !known.Contains(v.Key)))
				sb.Append("<p class=\"err\">" + HttpUtility.HtmlEncode(v.Value) + "</p>");
			if (Host.MessageBox != null)
			{
				sb.Append("<div class=\"msgbox\"><p>" + HttpUtility.HtmlEncode(Host.MessageBox.Text) + "</p>");
				// A box without a callback closes in the browser (a reload would run InitialLoad, which may open it again).
				bool local = Host.MessageBox.Callback == null;
				foreach (var b in Host.MessageBox.Buttons) sb.Append(local ? "<button type=\"button\" onclick=\"this.parentNode.style.display='none'\">" + b + "</button> " : "<button type=\"submit\" name=\"__msgbox\" value=\"" + b + "\">" + b + "</button> ");
				sb.Append("</div>");
				if (local && !m_redirected) Host.MessageBox = null;
			}
			m_messages.Text = sb.ToString();
		}

		protected override void Render(HtmlTextWriter w)
		{
			string title = HttpUtility.HtmlEncode(HeaderTitle ?? (Applet == null ? "" : Applet.WindowTitle));
			w.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"/><title>" + title + "</title>" + WebApplication.Head + "</head><body>");
			w.Write("<div class=\"top\"><a href=\"" + ResolveUrl("~/Default.aspx") + "\">Asset Analysis</a></div><h1>" + title + "</h1>");
			base.Render(w);
			w.Write("</body></html>");
		}
		#endregion
	}

	public class InfoViewerPage : Page { }

	/// <summary>Shows a user-control view (.ascx) of the current applet.</summary>
	public class UserControlViewPage : Page
	{
		protected override void OnInit(EventArgs e)
		{
			var host = WebApplication.HostOf(Context);
			var form = WxControls().OfType<HtmlForm>().FirstOrDefault();
			if (host.Top != null && form != null && host.Top.ViewUrl != null && host.Top.ViewUrl.EndsWith(".ascx"))
			{
				var uc = LoadControl("~" + host.Top.ViewUrl);
				uc.ID = "view";
				form.Controls.Add(uc);
				HeaderTitle = host.Top.WindowTitle ?? global::System.Text.RegularExpressions.Regex.Replace(global::System.IO.Path.GetFileNameWithoutExtension(host.Top.ViewUrl), "(?<=[a-z])(?=[A-Z])", " ");
			}
			base.OnInit(e);
		}
		protected override bool IsCurrentView() { return Host.Top.ViewUrl != null && Host.Top.ViewUrl.EndsWith(".ascx"); }
	}

	/// <summary>The start page: the module's applets started from the platform's menu (appSettings "menu:Title" = moniker).</summary>
	public class StartPage : global::System.Web.UI.Page
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string applet = Request.QueryString["applet"];
			if (!string.IsNullOrEmpty(applet))
			{
				var host = WebApplication.HostOf(Context);
				host.Launch(applet);
				Response.Redirect(WebApplication.UrlOf(host), false);
				Context.ApplicationInstance.CompleteRequest();
			}
		}
		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"/><title>Asset Analysis</title>" + WebApplication.Head + "</head><body><h1>Asset Analysis</h1><ul class=\"menu\">");
			foreach (string key in ConfigurationManager.AppSettings.AllKeys.Where(k => k.StartsWith("menu:")))
				w.Write("<li><a href=\"" + ResolveUrl("~/Default.aspx") + "?applet=" + HttpUtility.UrlEncode(ConfigurationManager.AppSettings[key]) + "\">" + HttpUtility.HtmlEncode(key.Substring(5)) + "</a></li>");
			w.Write("</ul></body></html>");
		}
	}

	/// <summary>Start-up of the web application: database, paths, the session's applet host.</summary>
	public static class WebApplication
	{
		private static readonly object s_lock = new object();
		private static bool s_started;
		public const string Head = "<style>body{font-family:sans-serif;margin:1em 2em}.field{margin:.3em 0}label{display:inline-block;min-width:12em}.err{color:#b00;margin-left:.5em}.msg{background:#efe;padding:.3em}.msgbox{border:2px solid #888;padding:.5em;margin:.5em 0;background:#ffd}table.grid{border-collapse:collapse}table.grid td,table.grid th{border:1px solid #ccc;padding:2px 6px}fieldset{margin:.5em 0}</style>"
			+ "<script>function wxFire(h){var e=document.getElementById('__event');e.value=h;e.form.submit();}</script>";

		public static void Start(HttpContext ctx)
		{
			lock (s_lock)
			{
				if (s_started) return;
				ServerApplication.Path = ctx.Server.MapPath("~/bin");
				Core.Data.SqlDatabase.Configure(ctx.Server.MapPath("~/App_Data/welririx.db"), ctx.Server.MapPath("~/bin/Schema"));
				s_started = true;
			}
		}

		public static AppletHost HostOf(HttpContext ctx)
		{
			Start(ctx);
			var host = ctx.Session["Welririx.AppletHost"] as AppletHost;
			if (host == null)
			{
				host = new AppletHost { PagePath = "" };
				ctx.Session["Welririx.AppletHost"] = host;
			}
			return host;
		}

		/// <summary>Where the current view is shown: a page, or the user-control host page.</summary>
		public static string UrlOf(AppletHost host)
		{
			string root = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/');
			if (host.Top == null || host.Top.ViewUrl == null) return root + "/Default.aspx";
			return root + (host.Top.ViewUrl.EndsWith(".ascx") ? "/View.aspx" : host.Top.ViewUrl);
		}

		/// <summary>Loads the user controls the applet put into tabs.</summary>
		public static void LoadTabs(global::System.Web.UI.Page page, AppletHost host)
		{
			foreach (var t in host.Tabs)
			{
				var tab = FindDeep(page, t.Key) as TabPage;
				if (tab != null) { tab.Controls.Clear(); tab.Controls.Add(page.LoadControl("~" + t.Value)); }
			}
		}
		private static Control FindDeep(Control c, string id)
		{
			if (c.ID == id) return c;
			foreach (Control ch in c.Controls) { var f = FindDeep(ch, id); if (f != null) return f; }
			return null;
		}
	}
}
