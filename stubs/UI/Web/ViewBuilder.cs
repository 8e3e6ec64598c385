// Stand-in for the Welririx platform: builds a view's page from its markup without HTTP, so tests drive the same controls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public static class ViewBuilder
	{
		private static readonly Regex s_tag = new Regex(@"<(/?)(wx|asp):(\w+)((?:\s+[\w:.-]+\s*=\s*""[^""]*"")*)\s*(/?)>", RegexOptions.Singleline);
		private static readonly Regex s_attr = new Regex(@"([\w:.-]+)\s*=\s*""([^""]*)""");
		private static readonly Regex s_inherits = new Regex(@"<%@\s*(Page|Control)[^%]*Inherits\s*=\s*""([^""]+)""");

		public static Welririx.UI.Web.Controls.Page Build(string webRoot, string url, IDictionary<string, string> tabs)
		{
			string file = Path.Combine(webRoot, url.TrimStart('/'));
			string text = File.ReadAllText(file);
			var m = s_inherits.Match(text);
			Type t = m.Success ? ServerApplication.FindType(m.Groups[2].Value) : null;
			Welririx.UI.Web.Controls.Page page;
			Control root;
			if (t != null && typeof(Welririx.UI.Web.Controls.Page).IsAssignableFrom(t)) { page = (Welririx.UI.Web.Controls.Page)Activator.CreateInstance(t); root = page; }
			else
			{
				page = new Welririx.UI.Web.Controls.Page();
				root = t != null && typeof(Control).IsAssignableFrom(t) ? (Control)Activator.CreateInstance(t) : new UserControl();
				page.Controls.Add(root);
			}
			AddControls(root, text);
			foreach (var tab in tabs)
			{
				var tp = page.WxControls().FirstOrDefault(c => c.ID == tab.Key) as TabPage;
				if (tp == null) continue;
				string tabText = File.ReadAllText(Path.Combine(webRoot, tab.Value.TrimStart('/')));
				var tabMatch = s_inherits.Match(tabText);
				Type tabType = tabMatch.Success ? ServerApplication.FindType(tabMatch.Groups[2].Value) : null;
				Control uc = tabType != null && !tabType.IsAbstract && typeof(Control).IsAssignableFrom(tabType) ? (Control)Activator.CreateInstance(tabType) : new UserControl();
				tp.Controls.Add(uc);
				AddControls(uc, tabText);
			}
			return page;
		}

		/// <summary>Creates the wx:/asp: controls of the markup under the root and fills the code-behind fields of the same ids.</summary>
		private static void AddControls(Control root, string text)
		{
			var stack = new Stack<Control>();
			stack.Push(root);
			foreach (Match tag in s_tag.Matches(text))
			{
				string name = tag.Groups[3].Value;
				if (tag.Groups[1].Value == "/") { if (stack.Count > 1 && stack.Peek().GetType().Name == name) stack.Pop(); continue; }
				var attrs = s_attr.Matches(tag.Groups[4].Value).Cast<Match>().ToDictionary(a => a.Groups[1].Value, a => a.Groups[2].Value, StringComparer.OrdinalIgnoreCase);
				if (name == "ListItem")
				{
					var list = stack.Peek() as ListControl;
					string val; attrs.TryGetValue("Value", out val);
					string txt; attrs.TryGetValue("Text", out txt);
					if (list != null) list.Items.Add(new ListItem(txt ?? val ?? "", val ?? txt ?? ""));
					continue;
				}
				Type ct = tag.Groups[2].Value == "wx" ? typeof(Grid).Assembly.GetType("Welririx.UI.Web.Controls." + name) ?? typeof(Grid).Assembly.GetType("Welririx.UI.Web.Controls.Charts." + name)
					: typeof(Control).Assembly.GetType("System.Web.UI.WebControls." + name);
				if (ct == null) continue;
				var c = (Control)Activator.CreateInstance(ct);
				foreach (var a in attrs)
				{
					if (a.Key.Equals("runat", StringComparison.OrdinalIgnoreCase)) continue;
					var p = ct.GetProperty(a.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (p != null && p.CanWrite) p.SetValue(c, Core.Business.BusinessComponent.Convert(a.Value, p.PropertyType), null);
				}
				stack.Peek().Controls.Add(c);
				SetField(root, c);
				if (tag.Groups[5].Value != "/") stack.Push(c);
			}
		}

		private static void SetField(Control root, Control c)
		{
			if (c.ID == null) return;
			for (Type t = root.GetType(); t != null && t != typeof(Control); t = t.BaseType)
			{
				var f = t.GetField(c.ID, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null && f.FieldType.IsInstanceOfType(c)) { f.SetValue(root, c); return; }
			}
		}
	}
}
