// Stand-in for the Welririx platform: the Asset Management module's pickers (inspection index, asset groups) and its asset info viewer.
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement
{
	/// <summary>A popup list of a query's rows (grid gPick); OK hands the caller the keys of the chosen rows.</summary>
	public class PickListApplet : VisualApplet
	{
		protected const string PickList = "/AssetManagement/PickList.aspx";
		private string m_sql;
		private object[] m_args;
		private bool m_multiSelect;

		protected Result Open(string url, string title, bool multiSelect, string sql, params object[] args)
		{
			m_sql = sql; m_args = args; m_multiSelect = multiSelect;
			return OpenModalWindow(PagePath + url, 0, 0, title);
		}

		protected override Result InitialLoad()
		{
			GridState gs = GetGridState("gPick");
			gs.MultiSelect = m_multiSelect;
			return gs.AddData(SqlDatabase.Query(m_sql, m_args));
		}

		public Result OnPick() { return CloseModalView(Picked(GetGridState("gPick"))); }
		protected virtual object[] Picked(GridState gs) { return gs.SelectedRows.Select(r => r.Key).ToArray(); }
		public Result OnCancel() { return CloseView(); }
	}

	/// <summary>Picks an inspection index of an asset type; the caller gets the grid state (column "InspectionIndex").</summary>
	public class AssetConditionIndexInfoApplet : PickListApplet
	{
		public Result InitView(int assetType, bool multiSelect)
		{
			return Open("/AssetManagement/AssetConditionIndexInfo.aspx", "Inspection Indexes", multiSelect,
				"SELECT InspectionIndex, Description, LowRange, HighRange FROM AssetInspectionIndex WHERE AssetType = @p0 ORDER BY InspectionIndex", assetType);
		}
		protected override object[] Picked(GridState gs) { return new object[] { gs }; }
	}

	/// <summary>Picks asset groups; the caller gets their keys.</summary>
	public class AssetGroupLookupApplet : PickListApplet
	{
		public Result InitView(bool popup, bool multiSelect)
		{
			return Open(PickList, "Asset Groups", multiSelect, "SELECT GroupKey AS Key, AssetGroupID AS Code, Description FROM AssetGroup ORDER BY AssetGroupID");
		}
	}

	/// <summary>Shows one asset: its data, its index values and the roadway features along the shown stretch.</summary>
	public class AssetInfoViewerApplet : VisualApplet
	{
		private double m_fromFeet, m_toFeet;
		private IAsset Asset { get { return (IAsset)CompList.GetByID("Asset"); } }

		protected override Result SetDefaultValues()
		{
			CompList.Add(NewComponent<IAsset>(), "Asset");
			return Result.Success;
		}

		public Result InitView(int assetKey, bool popup) { return Show(assetKey, null, null); }

		protected Result Show(int assetKey, double? fromFeet, double? toFeet)
		{
			Asset.AssetKey = assetKey;
			Result r = Asset.LoadByKey();
			m_fromFeet = fromFeet ?? Asset.LinearFromFeet;
			m_toFeet = toFeet ?? Asset.LinearToFeet;
			return r + OpenModalWindow(PagePath + "/AssetManagement/AssetInfoViewer.aspx", 0, 0, fromFeet == null ? Asset.FormattedAssetId : Asset.GetFormattedAssetID(m_fromFeet, m_toFeet));
		}

		protected override Result InitialLoad()
		{
			GetGridState("gValues").AddData(SqlDatabase.Query("SELECT i.InspectionIndex, i.Description, v.MeasuredValue, v.CurrentValue FROM AssetIndexValue v"
				+ " JOIN AssetInspectionIndex i ON i.AssetInspectionIndexKey = v.AssetInspectionIndexKey WHERE v.AssetKey = @p0 ORDER BY i.InspectionIndex", Asset.AssetKey));
			return GetGridState("gFeatures").AddData(SqlDatabase.Query("SELECT FeatureType, FeatureCode, FromFeet, ToFeet FROM RoadwayFeature"
				+ " WHERE AssetKey = @p0 AND ToFeet > @p1 AND FromFeet < @p2 ORDER BY FeatureType, FromFeet", Asset.AssetKey, m_fromFeet, m_toFeet));
		}

		public Result OnClose() { return CloseView(); }
	}
}
