// Stand-in for the Welririx platform: the applet base classes that drive the module's views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public enum PageValidationMode { None, Page, IfNotNull }

	public class VContext
	{
		public string SourceID { get; set; }
		public IDictionary ControlValues { get; private set; }
		public object CurrentUser { get; set; }
		public VContext() { ControlValues = new Hashtable(StringComparer.OrdinalIgnoreCase); }
	}

	/// <summary>The components an applet works on, by id.</summary>
	[Serializable]
	public class ComponentList : IEnumerable
	{
		private readonly Dictionary<string, object> m_items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		public void Add(object component, string id) { m_items[id] = component; }
		public void Add(string moniker, string id) { m_items[id] = ServerApplication.NewComponent(moniker); }
		public object GetByID(string id) { object o; return id != null && m_items.TryGetValue(id, out o) ? o : null; }
		public T GetById<T>(string id) { return (T)GetByID(id); }
		public void Remove(string id) { m_items.Remove(id); }
		public void Clear() { m_items.Clear(); }
		public IEnumerable<string> IDs { get { return m_items.Keys; } }
		public IEnumerator GetEnumerator() { return m_items.Values.GetEnumerator(); }
	}

	public class VisualApplet
	{
		public const string m_SELECTED_FORMULA_KEY = "SelectedFormulaKeyStateID";
		public const string m_SELECTED_FORMULA_NAME = "SelectedFormulaNameStateID";

		#region Runtime wiring (set by the AppletHost)
		public AppletHost Host { get; internal set; }
		public VisualApplet ParentApplet { get; internal set; }
		internal EventDelegate Callback;
		/// <summary>The views under the open modal windows, with their titles and control values.</summary>
		internal readonly Stack<Tuple<string, string, Hashtable>> m_viewStack = new Stack<Tuple<string, string, Hashtable>>();
		internal readonly Dictionary<string, GridState> m_grids = new Dictionary<string, GridState>(StringComparer.OrdinalIgnoreCase);
		internal readonly Dictionary<string, string> Tabs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public string ViewUrl { get; internal set; }
		public string WindowTitle { get; internal set; }
		public bool IsClosed { get; internal set; }
		#endregion

		public ComponentList CompList { get; private set; }
		public VContext VContext { get; private set; }
		public bool IsClean { get; set; }
		public PageValidationMode PageValidationMode { get; set; }
		public Welririx.Core.Security.User CurrentUser { get { return Welririx.Core.Security.User.Current; } }
		public VContext Context { get { return VContext; } }
		public Welririx.UI.Web.Controls.Page Page { get { return Host == null ? null : Host.CurrentPage; } }
		public string PagePath { get { return Host == null ? "" : Host.PagePath; } }
		protected virtual string PageUrl { get { return ViewUrl; } }

		public VisualApplet()
		{
			CompList = new ComponentList();
			VContext = new VContext();
			PageValidationMode = PageValidationMode.Page;
		}

		#region Life cycle
		protected virtual Result SetDefaultValues() { return Result.Success; }
		internal Result RunSetDefaultValues() { return SetDefaultValues(); }
		public virtual Result InitView() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual Result InitialLoad(string id) { return Result.Success; }
		internal void RunInitialLoad(IEnumerable<string> tabs) { foreach (var gs in m_grids.Values) gs.ClearAddedRows(); InitialLoad(); foreach (var tab in tabs.Concat(Page.WxControls().OfType<TabPane>().Select(p => p.ID))) InitialLoad(tab); }
		protected virtual void CleanUpStateSettings() { }
		internal void RunCleanUp() { CleanUpStateSettings(); }
		protected virtual Result RetrieveStateSettings() { return Result.Success; }
		protected virtual void SaveStateSettings() { }
		protected virtual void SaveStateSettings(bool final) { }
		#endregion

		#region Components
		public object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker); }
		public object NewComponent(string moniker, object user) { return ServerApplication.NewComponent(moniker); }
		public T NewComponent<T>() { return ServerApplication.NewComponent<T>(); }
		#endregion

		#region State (shared by the applets of a session)
		public void SaveStateValue(string key, object value) { Host.State[key] = value; Host.StateOwners[key] = this; }
		public object GetStateValue(string key) { return Host.State[key]; }
		public T GetStateValue<T>(string key) { object o = Host.State[key]; return o == null ? default(T) : (T)o; }
		/// <summary>Clears a value this applet saved; another applet's value stays.</summary>
		public void ClearStateValue(string key) { if (Host.StateOwners[key] == null || Host.StateOwners[key] == this) Host.State.Remove(key); }
		#endregion

		#region Views and windows
		public Result SetViewPage(string url) { ViewUrl = url; Host.ViewChanged = true; return Result.Success; }
		public Result OpenWindow(string url) { return OpenModalWindow(url, 0, 0, null); }
		public Result OpenWindow(string url, int width, int height) { return OpenModalWindow(url, width, height, null); }
		public Result OpenModalWindow(string url) { return OpenModalWindow(url, 0, 0, null); }
		public Result OpenModalWindow(string url, int width, int height, string title)
		{
			if (ViewUrl != null && ViewUrl != url) m_viewStack.Push(Tuple.Create(ViewUrl, WindowTitle, new Hashtable(VContext.ControlValues, StringComparer.OrdinalIgnoreCase)));
			WindowTitle = title;
			return SetViewPage(url);
		}

		/// <summary>Closes a window the applet opened over its own view, else the applet.</summary>
		public Result CloseWindow()
		{
			if (m_viewStack.Count > 0) return PopView();
			return CloseView();
		}
		private Result PopView()
		{
			var v = m_viewStack.Pop();
			WindowTitle = v.Item2;
			VContext.ControlValues.Clear();
			foreach (DictionaryEntry e in v.Item3) VContext.ControlValues[e.Key] = e.Value;
			return SetViewPage(v.Item1);
		}
		public Result CloseView() { return Host.Close(this, null); }

		/// <summary>Closes the modal window: back to the applet's view (calling the named method on it),
		/// or, for the applet's own window, closes it and hands the values to the caller.</summary>
		public Result CloseModalView(params object[] values)
		{
			if (m_viewStack.Count > 0)
			{
				PopView();
				if (values != null && values.Length > 0 && values[0] is string && GetType().GetMethod((string)values[0]) != null)
					return Host.Invoke(this, (string)values[0], values.Skip(1).ToArray());
				return Result.Success;
			}
			return Host.Close(this, values ?? new object[0]);
		}
		public Result CloseApplet(bool b, object value) { return IsClosed ? Result.Success : Host.Close(this, new[] { value }); }
		#endregion

		#region Other applets
		public Result CallChildApplet(string applet, EventDelegate callback, params object[] args) { return Host.CallChild(this, applet, callback, args ?? new object[0]); }
		public Result OpenApplet(string applet, params object[] args) { return Host.CallChild(this, applet, null, args ?? new object[0]); }
		#endregion

		#region Controls
		public object FindControl(string id) { return Page == null ? null : Page.FindWxControl(id); }
		public T FindControl<T>(string id) where T : class { return FindControl(id) as T; }
		public string GetDecoratedName(string id) { return id; }

		public object GetControlValue(string id)
		{
			GridState gs = GetGridState(id);
			if (gs != null) return gs;
			if (VContext.ControlValues.Contains(id)) return VContext.ControlValues[id];
			var c = FindControl(id) as IWxControl;
			return c == null ? null : c.GetValue();
		}
		public object GetControlValueContaining(string part)
		{
			string id = FindIdContaining(part);
			return id == null ? null : GetControlValue(id);
		}
		public T GetControlValueContaining<T>(string part) { return (T)GetControlValueContaining(part); }
		private string FindIdContaining(string part)
		{
			string id = m_grids.Keys.FirstOrDefault(k => k.Contains(part));
			if (id != null) return id;
			id = VContext.ControlValues.Keys.Cast<string>().FirstOrDefault(k => k.Contains(part));
			if (id == null && Page != null) id = Page.WxControls().Select(c => c.ID).FirstOrDefault(k => k != null && k.Contains(part));
			return id;
		}

		public Result SetControlValue(string id, object value)
		{
			VContext.ControlValues[id] = value;
			var c = FindControl(id) as IWxControl;
			if (c != null) c.SetValue(value);
			return Result.Success;
		}
		public Result SetControlValueContaining(string part, object value)
		{
			string id = FindIdContaining(part);
			return id == null ? Result.NoDataFound : SetControlValue(id, value);
		}
		public Result SetControlAttribute(string id, string attribute, object value)
		{
			var c = FindControl(id) as global::System.Web.UI.Control;
			if (c == null) return Result.NoDataFound;
			var p = c.GetType().GetProperty(attribute);
			if (p != null) p.SetValue(c, Core.Business.BusinessComponent.Convert(value, p.PropertyType), null);
			return Result.Success;
		}

		public Result SetValidationMessage(string controlId, string message)
		{
			Host.ValidationMessages[controlId] = message;
			return Result.Success;
		}

		/// <summary>Checks the controls marked Required; false after setting their messages.</summary>
		public bool ValidatePageControls()
		{
			if (PageValidationMode == PageValidationMode.None || Page == null) return true;
			bool ok = true;
			foreach (var c in Page.WxControls().OfType<IWxControl>().Where(c => c.Required))
			{
				object v = GetControlValue(((global::System.Web.UI.Control)c).ID);
				if (v == null || v.ToString().Trim().Length == 0 || (c is DropDownBox && v.ToString() == "0"))
				{
					Host.ValidationMessages[((global::System.Web.UI.Control)c).ID] = ServerApplication.Strings.LoadLocalString("Required", this);
					ok = false;
				}
			}
			return ok;
		}

		public GridState GetGridState(string id) { GridState gs; return m_grids.TryGetValue(id, out gs) ? gs : m_grids.Values.FirstOrDefault(g => g.ID == id); }
		/// <summary>A control in a tab is named after the tab too ("tpgX_gY"): tabs may hold controls of the same id.</summary>
		private static string DecoratedID(global::System.Web.UI.Control c)
		{
			for (var p = c.Parent; p != null; p = p.Parent) if (p is TabPage) return p.ID + "_" + c.ID;
			return c.ID;
		}
		internal GridState GridStateFor(Grid grid)
		{
			GridState gs;
			string id = DecoratedID(grid);
			if (!m_grids.TryGetValue(id, out gs)) { gs = new GridState(this, grid); m_grids[id] = gs; gs.Refresh(true); }
			else gs.AdoptColumns(grid);
			return gs;
		}
		/// <summary>Reloads every grid bound to a component collection.</summary>
		public Result UpdateGridStates()
		{
			foreach (var gs in m_grids.Values) gs.Refresh(true);
			return Result.Success;
		}
		public virtual Result DefaultClearRule()
		{
			VContext.ControlValues.Clear();
			if (Page != null) foreach (var c in Page.WxControls().OfType<IWxControl>()) c.SetValue(null);
			return Result.Success;
		}

		/// <summary>A grid row link: opens the grid's zoom applet for the row's key; an info viewer gets the keys of the grid's rows to step through.</summary>
		public Result ZoomRow(string gridId, string key)
		{
			var g = FindControl(gridId) as Grid;
			if (g == null || string.IsNullOrEmpty(g.ZoomApplet)) return Result.NoDataFound;
			Result r = CallChildApplet(g.ZoomApplet, null, Welririx.Core.Converter.CastToInt(key));
			var viewer = Host.Top as InfoViewerApplet;
			if (viewer != null && viewer != this) viewer.m_recordKeys = g.State.Rows.Select(x => Welririx.Core.Converter.CastToInt(x.Key)).ToList();
			return r;
		}
		#endregion

		#region Message boxes and strings
		public Result OpenMessageBox(string message) { return OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.OK, null); }
		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type) { return OpenMessageBox(message, type, null); }
		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, params CmdShowMessageBox.MessageBoxButton[] defaults)
		{
			Host.MessageBox = new CmdShowMessageBox(message, type, callback);
			return Result.Success;
		}
		public Result OpenErrorBox(Exception e) { return OpenMessageBox(e.Message, CmdShowMessageBox.MessageBoxType.Error); }
		public Result OpenErrorBox(Result r) { return OpenMessageBox(r == null ? "" : r.Message, CmdShowMessageBox.MessageBoxType.Error); }

		public string LoadLocalString(string key) { return ServerApplication.Strings.LoadLocalString(key, this); }
		public string LoadLocalString(string key, params string[] args) { return ServerApplication.Strings.LoadLocalString(key, this, args); }
		#endregion
	}

	public class ChildVisualApplet : VisualApplet
	{
		public virtual Result InitView(string url) { return SetViewPage(url); }
	}

	public class ContainedVisualApplet : VisualApplet
	{
		public virtual Result InitViewEx(object key, UserControlContainer container) { return Result.Success; }
		public virtual Result InitViewEx(object key, UserControlContainer container, string inspectionSource) { return InitViewEx(key, container); }
		public virtual Result InitViewEx(object key, string id) { return SetViewPage(PageUrl); }
		public virtual Result OnValidate() { return Result.Success; }
	}

	public class UserControlContainer { }

	/// <summary>An applet showing one record; tabs load user controls.</summary>
	public class InfoViewerApplet : VisualApplet
	{
		public const string InfoViewerInitVal = "InfoViewerInitVal";
		public const string InfoViewerGridName = "InfoViewerGridName";
		public const string LastZoomColumn = "LastZoomColumn";

		/// <summary>The keys of the search rows the viewer was opened from, in their order, and the component InitInfoViewer named.</summary>
		internal List<int> m_recordKeys;
		private string m_infoComponentId;

		public Result InitInfoViewer(int key, string componentId)
		{
			SaveStateValue(InfoViewerInitVal, key);
			SaveStateValue(InfoViewerGridName, componentId);
			m_infoComponentId = componentId;
			var c = CompList.GetByID(componentId) as Core.Business.IComponent;
			if (c != null) c.PrimaryKey = key;
			return Result.Success;
		}
		public virtual Result InfoNextButtonClicked(object sender, bool windowClosed) { return StepRecord(1); }
		public virtual Result InfoPreviousButtonClicked(object sender, bool windowClosed) { return StepRecord(-1); }
		/// <summary>Loads the next or previous search row's record into the viewer's component and shows the view again; at either end it stays.</summary>
		private Result StepRecord(int step)
		{
			var c = CompList.GetByID(m_infoComponentId) as Core.Business.IComponent;
			int i = m_recordKeys == null || c == null ? -1 : m_recordKeys.IndexOf(c.PrimaryKey);
			if (i < 0 || i + step < 0 || i + step >= m_recordKeys.Count) return Result.Success;
			c.PrimaryKey = m_recordKeys[i + step];
			SaveStateValue(InfoViewerInitVal, c.PrimaryKey);
			Result r = c.LoadByKey();
			return r.IsSuccess ? r + SetViewPage(ViewUrl) : r;
		}
		public virtual Result InfoEditButtonClicked(string editID) { return Result.Success; }
		/// <summary>The add row of a grid bound to a child collection of the viewer's component: Handler="InfoAddGridRows|gridId".</summary>
		public Result InfoAddGridRows(string gridId) { return AddGridRows(GetGridState(gridId)); }
		protected virtual Result AddGridRows(GridState gs)
		{
			var coll = gs.Source as Core.Business.IComponentCollection;
			if (coll == null) return Result.NoDataFound;
			foreach (var row in gs.AddedRows)
			{
				object item = coll.NewChild();
				foreach (var cell in row.Cells) Binder.SetPath(item, cell.Column.Bind, cell.Value);
			}
			return SaveGridRows(gs);
		}
		/// <summary>A row's delete in such a grid: Handler="InfoDeleteGridRows|gridId".</summary>
		public Result InfoDeleteGridRows(string gridId) { return DeleteGridRows(GetGridState(gridId)); }
		protected virtual Result DeleteGridRows(GridState gs)
		{
			var coll = gs.Source as Core.Business.IComponentCollection;
			if (coll == null) return Result.NoDataFound;
			foreach (object key in gs.DeletedKeys) coll.RemoveByKey(Welririx.Core.Converter.CastToInt(key));
			return SaveGridRows(gs);
		}
		protected virtual Result UpdateGridRows(GridState gs) { return SaveGridRows(gs); }

		/// <summary>Stores the grid's rows at once (the child collection named by its Bind "CompId.Property"), then reloads it.</summary>
		private Result SaveGridRows(GridState gs)
		{
			int i = gs.Bind == null ? -1 : gs.Bind.LastIndexOf('.');
			object owner = i < 0 ? null : CompList.GetByID(gs.Bind.Substring(0, i));
			var p = owner == null ? null : owner.GetType().GetProperty(gs.Bind.Substring(i + 1));
			var a = p == null ? null : (Core.Business.DBChildrenAttribute)Attribute.GetCustomAttribute(p, typeof(Core.Business.DBChildrenAttribute));
			if (a == null) return Result.Success;
			Result r = ((Core.Business.IChildCollection)p.GetValue(owner, null)).SaveChildren(a.ForeignKey, owner);
			gs.AcceptEdits();
			gs.Refresh(true);
			return r;
		}
		internal Result RunGridHook(string hook, GridState gs)
		{
			switch (hook) { case "add": return AddGridRows(gs); case "delete": return DeleteGridRows(gs); default: return UpdateGridRows(gs); }
		}
		public virtual Result GridRearrangeClosed(params object[] args) { return Result.Success; }

		/// <summary>Shows a user control in a tab.</summary>
		public Result FillTab(string sourceId, string tabId, string url)
		{
			Tabs[tabId] = url;
			Host.ViewChanged = true;
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}
