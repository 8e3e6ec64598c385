// Stand-in for the Welririx platform: the launcher and dispatcher that run applets for one user session.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>The applets of one session: launches them by moniker, keeps the stack of open applets
	/// and the shared state, binds posted values into components and dispatches handlers by name.</summary>
	public class AppletHost
	{
		public string PagePath = "";
		public readonly Hashtable State = new Hashtable();
		public readonly Hashtable StateOwners = new Hashtable();
		public readonly List<VisualApplet> Stack = new List<VisualApplet>();
		public readonly Dictionary<string, string> ValidationMessages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public readonly List<object> Commands = new List<object>();
		public readonly List<string> PageMessages = new List<string>();
		/// <summary>The user controls the top applet put into tabs, by tab id.</summary>
		public Dictionary<string, string> Tabs { get { return Top == null ? new Dictionary<string, string>() : Top.Tabs; } }
		public CmdShowMessageBox MessageBox;
		public bool ViewChanged;
		public Welririx.UI.Web.Controls.Page CurrentPage;
		/// <summary>Where the views live on disk, for pages built without HTTP (tests).</summary>
		public string WebRoot;

		public VisualApplet Top { get { return Stack.Count == 0 ? null : Stack[Stack.Count - 1]; } }

		#region Launching and closing
		/// <summary>Starts an applet from the menu: a new stack with that applet on it.</summary>
		public Result Launch(string moniker, params object[] args)
		{
			if (Top != null) Close(Stack[0], null);
			Stack.Clear(); MessageBox = null; m_returned = null; ValidationMessages.Clear(); Commands.Clear(); PageMessages.Clear();
			Result r = Start(null, moniker, null, args ?? new object[0]);
			if (WebRoot != null) ShowVirtual();
			return r;
		}

		internal Result CallChild(VisualApplet parent, string moniker, EventDelegate callback, object[] args)
		{
			return Start(parent, moniker, callback, args);
		}

		private Result Start(VisualApplet parent, string moniker, EventDelegate callback, object[] args)
		{
			Type t = ServerApplication.FindType(moniker);
			if (t == null) return new Result(0, 404, ResultSeverity.Error, "No applet " + moniker);
			var applet = (VisualApplet)Activator.CreateInstance(t);
			applet.Host = this; applet.ParentApplet = parent; applet.Callback = callback;
			Stack.Add(applet);
			Result r = applet.RunSetDefaultValues();
			r = r + Invoke(applet, "InitView", args);
			ViewChanged = true;
			return r;
		}

		/// <summary>Closes an applet: its children go with it, the caller's delegate gets the values
		/// (once the caller's page is shown again as it stood, when the caller is the applet on top).</summary>
		internal Result Close(VisualApplet applet, object[] values)
		{
			int i = Stack.IndexOf(applet);
			if (i < 0 || applet.IsClosed) return Result.Success;
			foreach (var a in Stack.Skip(i).Reverse().ToList()) { a.IsClosed = true; a.RunCleanUp(); }
			Stack.RemoveRange(i, Stack.Count - i);
			ViewChanged = true;
			if (applet.Callback == null || values == null) return Result.Success;
			if (applet.Callback.Target != Top) return applet.Callback(values);
			m_returned = () => Invoke(applet.Callback.Target, applet.Callback.Method.Name, values);
			return Result.Success;
		}
		private Func<Result> m_returned;
		#endregion

		#region Dispatch
		/// <summary>Calls a public method by name, choosing the overload whose parameters take the arguments.</summary>
		public Result Invoke(object target, string method, object[] args)
		{
			args = args ?? new object[0];
			foreach (var m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(x => x.Name == method).OrderByDescending(x => x.DeclaringType == target.GetType()))
			{
				object[] call;
				if (!Fit(m.GetParameters(), args, out call)) continue;
				try
				{
					object o = m.Invoke(target, call);
					return o as Result ?? Result.Success;
				}
				catch (TargetInvocationException e) { return new Result(e.InnerException); }
			}
			return new Result(0, 404, ResultSeverity.Error, "No handler " + method);
		}

		private static bool Fit(ParameterInfo[] ps, object[] args, out object[] call)
		{
			call = null;
			if (ps.Length == 1 && ps[0].IsDefined(typeof(ParamArrayAttribute), false)) { call = new object[] { args }; return true; }
			if (ps.Length != args.Length) return false;
			call = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type t = ps[i].ParameterType;
				object a = args[i];
				if (a == null) { if (t.IsValueType) return false; continue; }
				if (t.IsInstanceOfType(a)) { call[i] = a; continue; }
				if (!(a is string)) return false;
				string s = (string)a;
				double d;
				if (t == typeof(int)) { int n; if (!int.TryParse(s, out n)) return false; call[i] = n; }
				else if (t == typeof(bool)) { bool b; if (!bool.TryParse(s, out b)) return false; call[i] = b; }
				else if (t == typeof(double)) { if (!double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return false; call[i] = d; }
				else if (t == typeof(object)) call[i] = s;
				else return false;
			}
			return true;
		}

		/// <summary>Copies the page's control values into VContext.ControlValues and the bound component properties.</summary>
		public void Collect()
		{
			var applet = Top;
			if (applet == null || CurrentPage == null) return;
			foreach (var c in CurrentPage.WxControls().OfType<IWxControl>())
			{
				var ctl = (global::System.Web.UI.Control)c;
				if (c is Grid || ctl.ID == null) continue;
				object v = c.GetValue();
				// A bound control's value lives in its component, so a reloaded component shows on the next page.
				if (string.IsNullOrEmpty(c.Bind)) applet.VContext.ControlValues[ctl.ID] = v;
				else { applet.VContext.ControlValues.Remove(ctl.ID); Binder.Set(applet.CompList, c.Bind, v); }
			}
		}

		/// <summary>Fires a handler the way a pressed button or control event does.</summary>
		public Result Fire(string handler, params object[] args)
		{
			var applet = Top;
			if (applet == null) return Result.NoDataFound;
			Collect();
			ValidationMessages.Clear(); Commands.Clear(); PageMessages.Clear();
			ViewChanged = false;
			// A lookup button's source control is its edit box.
			var box = CurrentPage == null ? null : CurrentPage.WxControls().OfType<EditBox>().FirstOrDefault(e => e.LookupHandler == handler);
			applet.VContext.SourceID = box == null ? handler : box.ID;
			Result r = Invoke(applet, handler, args);
			if (!r.IsSuccess && r.Code != 404 && r.Exception != null) PageMessages.Add(r.Message);
			if (!r.IsSuccess && r.Property != null && CurrentPage != null) ShowAtBoundControl(r.Property, r.Message);
			if (WebRoot != null && ViewChanged) ShowVirtual();
			return r;
		}

		private void ShowAtBoundControl(string property, string message)
		{
			foreach (var c in CurrentPage.WxControls().OfType<IWxControl>())
			{
				var g = c as Grid;
				if (g != null ? g.State != null && g.State.Columns.Any(col => col.Bind == property) : c.Bind != null && (c.Bind == property || c.Bind.EndsWith("." + property)))
				{
					string id = ((global::System.Web.UI.Control)c).ID;
					if (!ValidationMessages.ContainsKey(id)) ValidationMessages[id] = message;
					return;
				}
			}
		}

		/// <summary>A message-box button: the box's delegate gets the button's name.</summary>
		public Result Answer(string button)
		{
			var box = MessageBox;
			MessageBox = null;
			ValidationMessages.Clear();
			Result r = box != null && box.Callback != null ? box.Callback(button) : Result.Success;
			ViewChanged = true;
			if (WebRoot != null) ShowVirtual();
			return r;
		}
		#endregion

		#region Pages
		/// <summary>Joins a page to the top applet: grids get their states, controls their values (a bound one its component's, which handlers may have changed), then InitialLoad runs and a closed child's values reach the caller.</summary>
		public void AttachPage(Welririx.UI.Web.Controls.Page page, bool initial)
		{
			CurrentPage = page;
			page.Host = this;
			var applet = Top;
			if (applet == null) return;
			page.ViewPage = global::System.IO.Path.GetFileName(applet.ViewUrl ?? "");
			foreach (var g in page.WxControls().OfType<Grid>()) g.State = applet.GridStateFor(g);
			if (initial)
			{
				ShowValues(applet);
				applet.RunInitialLoad(Tabs.Keys.ToList());
				// A drop-down that InitialLoad filled gets back the value it had (e.g. when a popup returns).
				foreach (var d in page.WxControls().OfType<DropDownBox>().Where(d => d.ID != null && d.SelectedIndex <= 0 && applet.VContext.ControlValues.Contains(d.ID)))
					d.SetValue(applet.VContext.ControlValues[d.ID]);
			}
			ViewChanged = false;
			if (!initial || m_returned == null) return;
			var returned = m_returned;
			m_returned = null;
			Result r = returned();
			if (!r.IsSuccess && r.Exception != null) PageMessages.Add(r.Message);
			if (!ViewChanged) ShowValues(applet);
		}

		private void ShowValues(VisualApplet applet)
		{
			foreach (var c in CurrentPage.WxControls().OfType<IWxControl>())
			{
				string id = ((global::System.Web.UI.Control)c).ID;
				if (c is Grid || id == null) continue;
				// A value the applet set wins; a bound control otherwise shows its component (posted values of bound controls go only there).
				if (applet.VContext.ControlValues.Contains(id)) c.SetValue(applet.VContext.ControlValues[id]);
				else if (c.Bind != null && c.Bind.Contains(".") && applet.CompList.GetByID(c.Bind.Split('.')[0]) != null) c.SetValue(Binder.Get(applet.CompList, c.Bind));
			}
		}

		/// <summary>Builds the top applet's view from its markup without HTTP (again while the view changes).</summary>
		public void ShowVirtual()
		{
			do
			{
				if (Top == null || Top.ViewUrl == null) { CurrentPage = null; return; }
				AttachPage(ViewBuilder.Build(WebRoot, Top.ViewUrl, Tabs), true);
			} while (ViewChanged);
		}

		/// <summary>Sets a control's value the way a user types or picks it.</summary>
		public void Set(string id, object value)
		{
			var c = CurrentPage == null ? null : CurrentPage.FindWxControl(id) as IWxControl;
			if (c == null) throw new ArgumentException("No control " + id + " on " + (Top == null ? "" : Top.ViewUrl));
			c.SetValue(value);
		}
		#endregion
	}

	/// <summary>Reads and writes component properties by a path such as "DecisionModel.Name".</summary>
	public static class Binder
	{
		/// <summary>The value at "CompListId.Property...", or null for a bare id.</summary>
		public static object Get(ComponentList list, string path)
		{
			int i = path.IndexOf('.');
			return i < 0 ? null : GetPath(list.GetByID(path.Substring(0, i)), path.Substring(i + 1));
		}

		public static object GetPath(object o, string path)
		{
			if (path == null) return null;
			var dr = o as global::System.Data.DataRow;
			if (dr != null) return dr.Table.Columns.Contains(path) ? dr[path] : null;
			foreach (var part in path.Split('.'))
			{
				if (o == null) return null;
				var p = o.GetType().GetProperty(part);
				o = p == null ? null : p.GetValue(o, null);
			}
			return o;
		}

		public static void SetPath(object o, string path, object value) { SetPath(o, path, value, false); }

		/// <summary>Sets "CompListId.Property..." from a posted value: a blank one clears a property that is not a string.</summary>
		public static void Set(ComponentList list, string path, object value)
		{
			int i = path.IndexOf('.');
			if (i > 0) SetPath(list.GetByID(path.Substring(0, i)), path.Substring(i + 1), value, true);
		}

		private static void SetPath(object o, string path, object value, bool blankIsNull)
		{
			if (o == null || path == null) return;
			var parts = path.Split('.');
			for (int i = 0; i < parts.Length - 1 && o != null; i++) { var p = o.GetType().GetProperty(parts[i]); o = p == null ? null : p.GetValue(o, null); }
			var prop = o == null ? null : o.GetType().GetProperty(parts[parts.Length - 1]);
			if (prop == null || !prop.CanWrite) return;
			if (blankIsNull && value is string && ((string)value).Length == 0 && prop.PropertyType != typeof(string)) value = null;
			prop.SetValue(o, Core.Business.BusinessComponent.Convert(value, prop.PropertyType), null);
		}
	}
}
