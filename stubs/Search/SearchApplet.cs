// Stand-in for the Welririx platform: search (lookup) applets and their popups.
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	/// <summary>A lookup: the view's Criteria edit boxes filter the collection its result grid binds to (Bind = moniker).</summary>
	public class SearchApplet : VisualApplet
	{
		public bool IsPopup { get; private set; }

		public Result InitView(bool popup, string url) { IsPopup = popup; return SetViewPage(url); }
		public Result InitView(bool popup, bool multiSelect, string url) { IsPopup = popup; SaveStateValue("SearchMultiSelect", multiSelect); return SetViewPage(url); }

		protected override Result InitialLoad() { InitialLoad(null); return PerformSearch(); }

		private Grid ResultGrid { get { return Page == null ? null : Page.WxControls().OfType<Grid>().FirstOrDefault(g => g.Bind != null && g.Bind.Contains(".")); } }

		/// <summary>Loads the result grid's collection, filtered by the criteria boxes.</summary>
		public virtual Result PerformSearch()
		{
			var grid = ResultGrid;
			if (grid == null) return Result.NoDataFound;
			var coll = CompList.GetByID(grid.Bind) as IComponentCollection;
			if (coll == null) { coll = (IComponentCollection)ServerApplication.NewComponent(grid.Bind); CompList.Add(coll, grid.Bind); }
			var ops = new DBOperativeCollection();
			foreach (var eb in Page.WxControls().OfType<EditBox>().Where(e => e.Criteria != null))
			{
				string v = Welririx.Core.Converter.CastToString(GetControlValue(eb.ID)).Trim();
				if (v.Length == 0) continue;
				ops.Add(new IDOperativeByCommonID("", eb.Criteria, ComparisonOperator.Like, "%" + v + "%"));
			}
			var load = coll.GetType().GetMethod("Load", new[] { typeof(DBOperativeCollection) });
			Result r = (Result)load.Invoke(coll, new object[] { ops });
			GridState gs = GetGridState(grid.ID);
			if (gs != null) { gs.Bind = grid.Bind; gs.Refresh(true); }
			return r;
		}

		/// <summary>Popup OK: hands the selected rows to the caller.</summary>
		public Result OnPopupSelect()
		{
			var grid = ResultGrid;
			return CloseModalView(grid == null ? null : GetGridState(grid.ID));
		}
		public Result OnPopupCancel() { return CloseView(); }
	}
}
