// Stand-in for the Welririx platform: the grid control and its state (rows, selection, added rows, deleted keys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	public class GridColumnInfo
	{
		public string ID { get; set; }
		public string Bind { get; set; }
		public string HeaderText { get; set; }
		public string DataType { get; set; }
		public string Items { get; set; }
		public string LookupHandler { get; set; }
	}

	public class GridCellCollection : IEnumerable<GridState.GridCell>
	{
		private readonly List<GridState.GridCell> m_cells = new List<GridState.GridCell>();
		public void Add(GridState.GridCell c) { m_cells.Add(c); }
		/// <summary>By column id, else by bound (internal) name.</summary>
		public GridState.GridCell this[string id] { get { return m_cells.FirstOrDefault(c => c.Column.ID == id) ?? GetByInternalColumnID(id); } }
		public GridState.GridCell this[int i] { get { return m_cells[i]; } }
		public GridState.GridCell GetByInternalColumnID(string name) { return m_cells.FirstOrDefault(c => c.Column.Bind == name) ?? m_cells.FirstOrDefault(c => c.Column.ID == name); }
		public int Count { get { return m_cells.Count; } }
		public IEnumerator<GridState.GridCell> GetEnumerator() { return m_cells.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_cells.GetEnumerator(); }
	}

	public class GridRowCollection : List<GridState.GridRow> { }

	/// <summary>The grid's data as the applet sees it (GetControlValue of a grid).</summary>
	public partial class GridState
	{
		public class GridCell
		{
			public GridColumnInfo Column { get; set; }
			public object Value { get; set; }
		}
		public class GridRow
		{
			public string RowID { get; set; }
			public object Key { get; set; }
			public object Item { get; set; }
			public bool Selected { get; set; }
			public GridCellCollection Cells { get; private set; }
			public GridRow() { Cells = new GridCellCollection(); }
		}

		private readonly VisualApplet m_applet;
		public string ID { get; private set; }
		/// <summary>The CompList id of the collection the rows come from, if bound.</summary>
		public string Bind { get; set; }
		public string KeyColumn { get; set; }
		public bool MultiSelect { get; set; }
		/// <summary>The property a rearranged grid's order is written to; its rows are shown in that order.</summary>
		public string OrderProperty { get; set; }
		public List<GridColumnInfo> Columns { get; private set; }
		public GridRowCollection Rows { get; private set; }
		public GridRowCollection AddedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		private DataTable m_data;

		internal GridState(VisualApplet applet, Grid grid)
		{
			m_applet = applet;
			ID = grid.ID; Bind = grid.Bind; KeyColumn = grid.KeyColumn; MultiSelect = grid.MultiSelect; OrderProperty = grid.OrderProperty;
			Columns = new List<GridColumnInfo>();
			Rows = new GridRowCollection(); AddedRows = new GridRowCollection(); DeletedKeys = new ArrayList();
			AdoptColumns(grid);
		}
		internal void AdoptColumns(Grid grid)
		{
			Columns.Clear();
			Columns.AddRange(grid.Controls.OfType<GridColumn>().Select(c => new GridColumnInfo { ID = c.ID, Bind = c.Bind ?? c.ID, HeaderText = c.HeaderText, DataType = c.DataType, Items = c.Items, LookupHandler = c.LookupHandler }));
		}

		public GridRowCollection SelectedRows { get { var r = new GridRowCollection(); r.AddRange(Rows.Where(x => x.Selected)); return r; } }
		public object SelectedKey { get { var r = Rows.FirstOrDefault(x => x.Selected); return r == null ? null : r.Key; } }

		/// <summary>The bound collection: a CompList id, or a path such as "PredictiveCurve.PredictiveCurvePoints".</summary>
		public IEnumerable Source { get { return Bind == null ? null : (m_applet.CompList.GetByID(Bind) ?? Binder.Get(m_applet.CompList, Bind)) as IEnumerable; } }

		/// <summary>Rebuilds the rows from the bound collection (or keeps the added data), keeping the selection.</summary>
		public Result Refresh(bool b)
		{
			var selected = new HashSet<string>(Rows.Where(r => r.Selected).Select(r => Welririx.Core.Converter.CastToString(r.Key)));
			var src = Source;
			if (src != null)
			{
				Rows.Clear();
				foreach (var item in OrderProperty == null ? src.Cast<object>() : src.Cast<object>().OrderBy(i => Binder.GetPath(i, OrderProperty)))
				{
					var row = NewRow(item);
					foreach (var c in Columns) row.Cells.Add(new GridCell { Column = c, Value = Binder.GetPath(item, c.Bind) });
					row.Key = KeyColumn != null ? Binder.GetPath(item, KeyColumn) : item is IComponent ? (object)((IComponent)item).PrimaryKey : row.RowID;
					Rows.Add(row);
				}
			}
			else if (m_data != null) Fill(m_data);
			foreach (var r in Rows) r.Selected = r.Selected || selected.Contains(Welririx.Core.Converter.CastToString(r.Key));
			return Result.Success;
		}

		private GridRow NewRow(object item) { return new GridRow { RowID = "r" + (Rows.Count + 1), Item = item }; }

		private void Fill(DataTable t)
		{
			Rows.Clear();
			foreach (DataRow dr in t.Rows)
			{
				var row = NewRow(dr);
				foreach (var c in Columns) row.Cells.Add(new GridCell { Column = c, Value = t.Columns.Contains(c.Bind) ? dr[c.Bind] : t.Columns.Contains(c.ID) ? dr[c.ID] : null });
				row.Key = KeyColumn != null && t.Columns.Contains(KeyColumn) ? dr[KeyColumn] : row.RowID;
				Rows.Add(row);
			}
		}

		public Result AddData(DataTable table) { return AddData(table, true); }
		public Result AddData(DataTable table, bool b) { m_data = table; Bind = null; Fill(table); return Result.Success; }
		public Result ClearData() { m_data = null; Bind = null; Rows.Clear(); return Result.Success; }
		/// <summary>Rows made by AddRow go when the page is built again: its InitialLoad makes them anew.</summary>
		internal void ClearAddedRows() { if (Bind == null && m_data == null) Rows.Clear(); }

		/// <summary>Adds an empty row; cells are filled by SetCellData. The row's key is the gc*Key cell once set, else its id.</summary>
		public string AddRow() { return AddRow(null); }
		public string AddRow(object key)
		{
			Bind = null; m_data = null;
			var row = NewRow(null);
			foreach (var c in Columns) row.Cells.Add(new GridCell { Column = c });
			row.Key = key ?? row.RowID;
			Rows.Add(row);
			return row.RowID;
		}
		public Result SetCellData(string rowId, string columnId, object value)
		{
			var row = Rows.FirstOrDefault(r => r.RowID == rowId);
			if (row == null) return Result.NoDataFound;
			var cell = row.Cells.FirstOrDefault(c => c.Column.ID == columnId);
			if (cell == null) return Result.NoDataFound;
			cell.Value = value;
			if (KeyColumn != null && (cell.Column.ID == KeyColumn || cell.Column.Bind == KeyColumn)) row.Key = value;
			return Result.Success;
		}
		public Result SelectRowByKey(object key, bool selected)
		{
			foreach (var r in Rows.Where(r => Welririx.Core.Converter.CastToString(r.Key) == Welririx.Core.Converter.CastToString(key))) r.Selected = selected;
			return Result.Success;
		}
		public void SelectRows(IEnumerable<string> keys)
		{
			var set = new HashSet<string>(keys);
			foreach (var r in Rows) r.Selected = set.Contains(Welririx.Core.Converter.CastToString(r.Key));
		}
		/// <summary>A row the user deleted: it leaves the rows, its key is the deleted key.</summary>
		public void DeleteRow(string key)
		{
			DeletedKeys.Clear(); DeletedKeys.Add(key);
			Rows.RemoveAll(r => Welririx.Core.Converter.CastToString(r.Key) == key);
		}
		/// <summary>"Up" on a row of a rearranged grid: the row moves up one place and each row's OrderProperty is its new place.</summary>
		public void MoveUp(string key)
		{
			int i = Rows.FindIndex(r => Welririx.Core.Converter.CastToString(r.Key) == key);
			if (i > 0) { var r = Rows[i]; Rows.RemoveAt(i); Rows.Insert(i - 1, r); }
			for (int n = 0; n < Rows.Count; n++) Binder.SetPath(Rows[n].Item, OrderProperty, n + 1);
		}
		public Result AcceptEdits() { AddedRows.Clear(); DeletedKeys.Clear(); return Result.Success; }
		internal object AddRowValue(string columnId) { return m_applet.VContext.ControlValues[ID + "$new$" + columnId]; }

		/// <summary>An add row as a user fills it: values by column id.</summary>
		public GridRow NewAddedRow(IDictionary<string, object> values)
		{
			var row = new GridRow { RowID = "new" };
			foreach (var c in Columns) { object v; values.TryGetValue(c.ID, out v); row.Cells.Add(new GridCell { Column = c, Value = v }); }
			row.Key = 0;
			AddedRows.Clear(); AddedRows.Add(row);
			return row;
		}
	}

	/// <summary>A grid: rows from a bound CompList collection, AddData or AddRow; columns are GridColumn children.</summary>
	[ParseChildren(false)]
	public class Grid : global::System.Web.UI.WebControls.WebControl, IWxControl
	{
		public string Bind { get; set; }
		public bool Required { get; set; }
		public string KeyColumn { get; set; }
		private bool m_multiSelect;
		/// <summary>Set by an applet after the page was joined to it, it changes the grid's state too.</summary>
		public bool MultiSelect { get { return m_multiSelect; } set { m_multiSelect = value; if (State != null) State.MultiSelect = value; } }
		public bool Selectable { get; set; }
		public bool Editable { get; set; }
		public bool Rearrange { get; set; }
		/// <summary>The property the rearranged order is written to.</summary>
		public string OrderProperty { get; set; }
		/// <summary>An applet opened with the row's key when a row is opened.</summary>
		public string ZoomApplet { get; set; }
		/// <summary>Handlers fired by the add row, a row's delete, a row's link and a changed cell.</summary>
		public string AddHandler { get; set; }
		public string DeleteHandler { get; set; }
		public string RowHandler { get; set; }
		public string ChangeHandler { get; set; }
		public int AddAccessID { get; set; }
		public int EditAccessID { get; set; }
		public int DeleteAccessID { get; set; }
		public bool FollowsBottomEdge { get; set; }
		public GridState State { get; set; }

		public object GetValue() { return State; }
		public void SetValue(object value) { }
		public Result AddData(DataTable t) { return State.AddData(t); }
		public string AddRow() { return State.AddRow(); }
		public string AddRow(object key) { return State.AddRow(key); }
		public Result SetCellData(string row, string col, object value) { return State.SetCellData(row, col, value); }

		protected override void Render(HtmlTextWriter w)
		{
			if (State == null) return;
			if (State.Source != null) State.Refresh(true);
			w.Write("<table class=\"grid\" id=\"" + ClientID + "\"><tr>");
			if (Selectable || MultiSelect) w.Write("<th></th>");
			foreach (var c in State.Columns) w.Write("<th>" + Wx.Enc(c.HeaderText ?? c.ID) + "</th>");
			w.Write("<th></th></tr>");
			foreach (var r in State.Rows)
			{
				string key = Wx.Enc(r.Key);
				w.Write("<tr>");
				if (Selectable || MultiSelect)
					w.Write("<td><input type=\"" + (State.MultiSelect ? "checkbox" : "radio") + "\" name=\"" + ID + "$sel\" value=\"" + key + "\"" + (r.Selected ? " checked" : "") + "/></td>");
				foreach (var cell in r.Cells)
				{
					if (Editable && cell.Column.ID != KeyColumn)
						w.Write("<td><input name=\"" + ID + "$" + key + "$" + cell.Column.ID + "\" value=\"" + Wx.Enc(cell.Value) + "\"" + (ChangeHandler != null ? " onchange=\"" + Wx.Fire(ChangeHandler, null) + "\"" : "") + "/></td>");
					else w.Write("<td>" + Wx.Enc(cell.Value is double ? ((double)cell.Value).ToString("0.####") : cell.Value) + "</td>");
				}
				w.Write("<td>");
				if (ZoomApplet != null) w.Write("<button type=\"submit\" name=\"__handler\" value=\"ZoomRow|" + ID + "|" + key + "\">Open</button>");
				if (RowHandler != null) w.Write("<button type=\"submit\" name=\"__handler\" value=\"" + Wx.Enc(RowHandler) + "|" + key + "\">Edit</button>");
				if (DeleteHandler != null) w.Write("<button type=\"submit\" name=\"" + ID + "$del\" value=\"" + key + "\">Delete</button>");
				if (Rearrange) w.Write("<button type=\"submit\" name=\"" + ID + "$up\" value=\"" + key + "\">Up</button>");
				w.Write("</td></tr>");
			}
			if (AddHandler != null)
			{
				w.Write("<tr class=\"add\">" + (Selectable || MultiSelect ? "<td></td>" : ""));
				foreach (var c in State.Columns)
				{
					w.Write("<td>");
					// The add row's cells as last posted or set by the applet (a lookup fills a cell).
					object value = State.AddRowValue(c.ID);
					if (c.Items != null)
					{
						w.Write("<select name=\"" + ID + "$new$" + c.ID + "\">");
						foreach (var it in c.Items.Split(';')) { var kv = it.Split('='); w.Write("<option value=\"" + Wx.Enc(kv.Last()) + "\"" + (kv.Last() == Wx.Enc(value) ? " selected" : "") + ">" + Wx.Enc(kv[0]) + "</option>"); }
						w.Write("</select>");
					}
					else w.Write("<input name=\"" + ID + "$new$" + c.ID + "\" value=\"" + Wx.Enc(value) + "\"/>");
					if (c.LookupHandler != null) w.Write("<button type=\"submit\" name=\"__handler\" value=\"" + Wx.Enc(c.LookupHandler) + "\">…</button>");
					w.Write("</td>");
				}
				w.Write("<td><button type=\"submit\" name=\"__handler\" value=\"" + Wx.Enc(AddHandler) + "\">Add</button></td></tr>");
			}
			w.Write("</table>");
			Wx.Validation(w, this);
		}
	}
}
