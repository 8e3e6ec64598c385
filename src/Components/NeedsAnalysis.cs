/*
 * Defines needs analyses: a decision model applied to the assets of chosen asset groups,
 * optionally cut at roadway features, with switches for what gets logged. Validation checks the
 * wizard pages in order and asks for a maximum length only when an asset of type 100 is among the
 * groups' assets. Segments hold asset ranges, results hold cost, benefit and target year per
 * segment, and logs hold typed lines per result. ReCreateProcess clears an analysis's segments,
 * and the report methods read only non-failed results through one shared SQL fragment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>The kinds of roadway features a needs analysis cuts its roadways at.</summary>
	public enum FeatureType { RWATTRIBUTE, RWASSET, RWELEMENT, RWLANE, RWMARKING }

	#region Interfaces
	public interface INeedsAnalysis : IComponent
	{
		int NeedsAnalysisKey { get; set; }
		string Description { get; set; }
		DateTime RunDateTime { get; set; }
		double MaximumLengthInFeet { get; set; }
		double MaximumLengthInMeters { get; set; }
		bool LogNoActivity { get; set; }
		bool LogIndexes { get; set; }
		bool LogPaths { get; set; }
		bool LogAllActivities { get; set; }
		bool LogErrors { get; set; }
		IDecisionModel DecisionModel { get; }
		INeedsAnalysisGroupCollection NeedsAnalysisGroup { get; }
		INeedsAnalysisFeatCollection NeedsAnalysisFeature { get; }
		string ValidateData();
		string ValidateData(string page);
		bool LinearAssetsExists();
		Result ReCreateProcess();
		Result GetNeedsAnalysisPriorityReportData(ref DataSetPager dsp);
		Result GetTargetYearDistributionReportData(Hashtable htArea, Hashtable htLength, string uom, string scale, ref double[,] values, ref string[] labels);
	}

	public interface INeedsAnalysisGroup : IComponent
	{
		int NeedsAnalysisGroupKey { get; set; }
		IAssetGroup AssetGroup { get; }
	}

	public interface INeedsAnalysisGroupCollection : IComponentCollection { }

	public interface INeedsAnalysisFeat : IComponent
	{
		int NeedsAnalysisFeatKey { get; set; }
		FeatureType FeatureType { get; set; }
		string FeatureCode { get; set; }
	}

	public interface INeedsAnalysisFeatCollection : IComponentCollection
	{
		Result Add(INeedsAnalysisFeat feature);
		Result Remove(INeedsAnalysisFeat feature);
	}

	public interface INeedsAnalysisSegment : IComponent
	{
		int NeedsAnalysisSegmentKey { get; set; }
		INeedsAnalysis NeedsAnalysis { get; }
		IAsset Asset { get; }
		double DistFromFt { get; set; }
		double DistToFt { get; set; }
	}

	public interface INeedsAnalysisSegmentCollection : IComponentCollection
	{
		int NeedsAnalysis { get; set; }
		INeedsAnalysisSegment this[int index] { get; }
	}

	public interface INeedsAnalysisResult : IComponent
	{
		int NeedsAnalysisResultKey { get; set; }
		INeedsAnalysisSegment NeedsAnalysisSegment { get; }
		string ActCode { get; set; }
		int TargetYear { get; set; }
		double Cost { get; set; }
		double Benefit { get; set; }
		double CostBenefit { get; set; }
		string Failed { get; set; }
		string ErrorLog { get; set; }
		Result OtherResults_Load();
	}

	public interface INeedsAnalysisResultCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection where);
		Result Load(object context, DBOperativeCollection filters, DBOperativeCollection sorts, bool b1, bool b2, Welririx.Core.Data.Mapping.MappingScope scope);
	}
	#endregion

	/// <summary>A decision model applied to the assets of some groups; its run (a batch task) writes segments, results and logs.</summary>
	[DBTable("NeedsAnalysis")]
	public partial class NeedsAnalysis : BusinessComponent, INeedsAnalysis
	{
		/// <summary>
		/// Groups and features are child collections saved with the analysis, because the
		/// constructor turns on ProcessCollectionsRecursively.
		/// </summary>
		private readonly NeedsAnalysisGroupCollection m_groups = new NeedsAnalysisGroupCollection();
		private readonly NeedsAnalysisFeatCollection m_features = new NeedsAnalysisFeatCollection();

		public NeedsAnalysis() { ProcessCollectionsRecursively = true; }

		#region Fields
		[DBKey] public int NeedsAnalysisKey { get; set; }
		[DBField] public string Description { get; set; }
		[DBField] public DateTime RunDateTime { get; set; }
		/// <summary>
		/// The maximum segment length is stored in feet and in meters in separate columns;
		/// ValidateData checks only the feet value.
		/// </summary>
		[DBField("MaxLengthFt")] public double MaximumLengthInFeet { get; set; }
		[DBField("MaxLengthM")] public double MaximumLengthInMeters { get; set; }
		[DBField] public bool LogNoActivity { get; set; }
		[DBField] public bool LogIndexes { get; set; }
		[DBField] public bool LogPaths { get; set; }
		[DBField] public bool LogAllActivities { get; set; }
		[DBField] public bool LogErrors { get; set; }
		[DBField] public IDecisionModel DecisionModel { get; set; }
		[DBChildren("NeedsAnalysis")] public INeedsAnalysisGroupCollection NeedsAnalysisGroup { get { return m_groups; } }
		[DBChildren("NeedsAnalysis")] public INeedsAnalysisFeatCollection NeedsAnalysisFeature { get { return m_features; } }
		#endregion

		#region Validation
		/// <summary>The message for what is missing on a wizard page ("CREATE", "FEATURE"), or null.</summary>
		public string ValidateData(string page)
		{
			if (page == "FEATURE")
				return m_features.Any(f => string.IsNullOrEmpty(f.FeatureCode)) ? Text("FeatureCodeRequired") : null;
			if (string.IsNullOrEmpty(Description)) return Text("NeedsAnalysisDescriptionRequired");
			// The primary key is cleared before LoadByID. A NoDataFound outcome reports the model
			// as missing, and any other outcome passes.
			DecisionModel.PrimaryKey = 0;
			if (DecisionModel.LoadByID().IsNoDataFound) return Text("DecisionModelNotFound");
			// Checks run description, then model, then groups, so only the first problem's message
			// is returned.
			return m_groups.Count == 0 ? Text("AssetGroupRequired") : null;
		}

		/// <summary>All pages, and a maximum segment length when roadways are analysed.</summary>
		public string ValidateData()
		{
			// ?? returns the first non-null message: the create page, then the feature page, then
			// the length rule. The length rule calls LinearAssetsExists only when the feet value
			// is 0 or less.
			return ValidateData("CREATE") ?? ValidateData("FEATURE")
				?? (MaximumLengthInFeet <= 0 && LinearAssetsExists() ? Text("MaximumLengthRequired") : null);
		}

		private string Text(string key) { return ServerApplication.Strings.LoadLocalString(key, this); }
		#endregion

		#region Assets of the groups
		/// <summary>The assets of the analysis' groups: AssetKey and AssetType.</summary>
		private DataTable Assets()
		{
			// Each group key becomes one SQL parameter. Example: three groups build IN
			// (@p0,@p1,@p2), with the keys passed in that order. DISTINCT keeps an asset that
			// belongs to several groups to one row.
			var keys = m_groups.Select(g => (object)g.AssetGroup.GroupKey).ToArray();
			return SqlDatabase.Query("SELECT DISTINCT a.AssetKey, a.AssetType FROM AssetGroupMember m JOIN Asset a ON a.AssetKey = m.AssetKey WHERE m.GroupKey IN ("
				+ string.Join(",", keys.Select((k, i) => "@p" + i)) + ") ORDER BY a.AssetKey", keys);
		}

		public bool LinearAssetsExists()
		{
			// Queries the group assets again on each call and stops at the first asset of type
			// 100.
			return Assets().Rows.Cast<DataRow>().Any(r => Converter.CastToInt(r["AssetType"]) == 100);
		}
		#endregion

		/// <summary>Saves the edited analysis and discards the segments, results and logs of the last run.</summary>
		public Result ReCreateProcess()
		{
			Result r = Update();
			// Segments are deleted only after the update succeeds, and the delete's own outcome is
			// not added to the returned result.
			if (r.IsSuccess) SqlDatabase.Execute("DELETE FROM NeedsAnalysisSegment WHERE NeedsAnalysis = @p0", NeedsAnalysisKey);
			return r;
		}

		#region Reports
		private const string SelectedResults = " FROM NeedsAnalysisResult r JOIN NeedsAnalysisSegment s ON s.NeedsAnalysisSegmentKey = r.NeedsAnalysisSegment"
			+ " JOIN Asset a ON a.AssetKey = s.CompKey WHERE s.NeedsAnalysis = @p0 AND r.Failed = 'N'";

		/// <summary>The selected results by target year, best cost-benefit first.</summary>
		public Result GetNeedsAnalysisPriorityReportData(ref DataSetPager dsp)
		{
			// Rows come out by target year and, within a year, highest cost-benefit first, each
			// with its asset key and segment range.
			dsp = new DataSetPager(SqlDatabase.Query("SELECT r.TargetYear AS TARGETYEAR, r.CostBenefit AS COSTBENEFIT, r.Cost AS COST, r.ActCode AS ACTCODE,"
				+ " s.CompKey AS COMPKEY, s.DistFromFt AS DISTFROMFT, s.DistToFt AS DISTTOFT" + SelectedResults + " ORDER BY r.TargetYear, r.CostBenefit DESC", NeedsAnalysisKey));
			return Result.Success;
		}

		/// <summary>Per target year of the selected results: their count, cost, or their segments' length or area in a unit (a config value).</summary>
		public Result GetTargetYearDistributionReportData(Hashtable htArea, Hashtable htLength, string uom, string scale, ref double[,] values, ref string[] labels)
		{
			// Any scale other than Count, Cost or Length falls through to area, each segment's
			// share of its asset's area by length. Example: area 1000, asset length 500 and a 100
			// ft segment give 200.
			string measure = scale == "Count" ? "COUNT(*)" : scale == "Cost" ? "SUM(r.Cost)" : scale == "Length" ? "SUM(s.DistToFt - s.DistFromFt)"
				: "SUM(a.Area * (s.DistToFt - s.DistFromFt) / a.Length)";
			// Length and area sums are divided by FeetPer for the requested unit; count and cost
			// use 1, so they pass unchanged.
			double unit = scale == "Length" || scale == "Area" ? AssetUnitsOfMeasure.FeetPer(scale.ToUpperInvariant(), uom) : 1;
			DataTable t = SqlDatabase.Query("SELECT r.TargetYear, " + measure + SelectedResults + " GROUP BY r.TargetYear ORDER BY r.TargetYear", NeedsAnalysisKey);
			// There is one row per target year that has selected results, so years without results
			// are absent rather than 0.
			values = new double[t.Rows.Count, 1];
			labels = new string[t.Rows.Count];
			for (int i = 0; i < t.Rows.Count; i++)
			{
				labels[i] = Converter.CastToString(t.Rows[i][0]);
				values[i, 0] = Converter.CastToDouble(t.Rows[i][1]) / unit;
			}
			return Result.Success;
		}
		#endregion
	}

	public class NeedsAnalysisCollection : BusinessCollection<INeedsAnalysis> { }

	[DBTable("NeedsAnalysisGroup")]
	public class NeedsAnalysisGroup : BusinessComponent, INeedsAnalysisGroup
	{
		private IAssetGroup m_group;
		[DBKey] public int NeedsAnalysisGroupKey { get; set; }
		/// <summary>
		/// Key of the owning needs analysis, matched by the DBChildren link on the analysis's
		/// groups.
		/// </summary>
		[DBField] public int NeedsAnalysis { get; set; }
		/// <summary>The group, loaded when first read after its key was set.</summary>
		[DBField("GroupKey")]
		public IAssetGroup AssetGroup
		{
			// Loads the group lazily, only when a group object is set, not yet loaded and its key
			// is above 1; otherwise the object is returned as it is.
			get { if (m_group != null && !m_group.IsLoaded && m_group.GroupKey > 1) m_group.LoadByKey(); return m_group; }
			set { m_group = value; }
		}
	}

	public class NeedsAnalysisGroupCollection : BusinessCollection<INeedsAnalysisGroup>, INeedsAnalysisGroupCollection { }

	[DBTable("NeedsAnalysisFeat")]
	public class NeedsAnalysisFeat : BusinessComponent, INeedsAnalysisFeat
	{
		[DBKey] public int NeedsAnalysisFeatKey { get; set; }
		[DBField] public int NeedsAnalysis { get; set; }
		[DBField] public FeatureType FeatureType { get; set; }
		[DBField] public string FeatureCode { get; set; }

		/// <summary>The key the wizard numbered the new feature with is only a row number: the database gives the key.</summary>
		public override Result Add() { NeedsAnalysisFeatKey = 0; return base.Add(); }
	}

	public class NeedsAnalysisFeatCollection : BusinessCollection<INeedsAnalysisFeat>, INeedsAnalysisFeatCollection { }

	[DBTable("NeedsAnalysisSegment")]
	public class NeedsAnalysisSegment : BusinessComponent, INeedsAnalysisSegment
	{
		private IAsset m_asset;
		[DBKey] public int NeedsAnalysisSegmentKey { get; set; }
		[DBField] public INeedsAnalysis NeedsAnalysis { get; set; }
		[DBField] public double DistFromFt { get; set; }
		[DBField] public double DistToFt { get; set; }
		/// <summary>The asset; a roadway's linear range is the segment's own.</summary>
		[DBField("CompKey")]
		public IAsset Asset
		{
			// For an asset of type 100, each read writes the segment's from and to distances onto
			// the asset's linear range; other types are returned untouched.
			get { if (m_asset != null && m_asset.AssetType.AssetType == 100) { m_asset.LinearFromFeet = DistFromFt; m_asset.LinearToFeet = DistToFt; } return m_asset; }
			set { m_asset = value; }
		}
		/// <summary>
		/// Type 100 assets are formatted with the segment's range, and other assets with their
		/// plain ID.
		/// </summary>
		public string AssetID { get { return Asset.AssetType.AssetType == 100 ? Asset.GetFormattedAssetID(DistFromFt, DistToFt) : Asset.GetFormattedAssetID(); } }
	}

	public class NeedsAnalysisSegmentCollection : BusinessCollection<INeedsAnalysisSegment>, INeedsAnalysisSegmentCollection
	{
		/// <summary>
		/// Filter that loads the segments of one needs analysis.
		/// </summary>
		[DBFilter] public int NeedsAnalysis { get; set; }
	}

	[DBTable("NeedsAnalysisResult")]
	public class NeedsAnalysisResult : BusinessComponent, INeedsAnalysisResult
	{
		private readonly NeedsAnalysisLogCollection m_logs = new NeedsAnalysisLogCollection();
		/// <summary>
		/// Null until OtherResults_Load runs.
		/// </summary>
		private NeedsAnalysisResultCollection m_others;

		#region Fields
		[DBKey] public int NeedsAnalysisResultKey { get; set; }
		[DBField] public INeedsAnalysisSegment NeedsAnalysisSegment { get; set; }
		[DBField] public string ActCode { get; set; }
		[DBField] public int TargetYear { get; set; }
		[DBField] public double Cost { get; set; }
		[DBField] public double Benefit { get; set; }
		[DBField] public double CostBenefit { get; set; }
		[DBField] public string Failed { get; set; }
		[DBField] public string ErrorLog { get; set; }
		[DBChildren("NeedsAnalysisResult")] public NeedsAnalysisLogCollection Logs { get { return m_logs; } }
		#endregion

		#region Logs
		/// <summary>
		/// Each log view filters the loaded logs by LogType on every enumeration: INDEX, PATH or
		/// ACTIVITY.
		/// </summary>
		public IEnumerable<NeedsAnalysisLog> IndexLog { get { return m_logs.Where(l => l.LogType == "INDEX"); } }
		public IEnumerable<NeedsAnalysisLog> PathLog { get { return m_logs.Where(l => l.LogType == "PATH"); } }
		public IEnumerable<NeedsAnalysisLog> ActivityLog { get { return m_logs.Where(l => l.LogType == "ACTIVITY"); } }

		/// <summary>The other results of the same segment.</summary>
		public NeedsAnalysisResultCollection OtherResults { get { return m_others; } }
		public Result OtherResults_Load()
		{
			// Loads every result of this result's segment, then removes this result by its key,
			// leaving only the others. The load's outcome is returned even after the removal.
			m_others = new NeedsAnalysisResultCollection { NeedsAnalysisSegment = NeedsAnalysisSegment.NeedsAnalysisSegmentKey };
			Result r = m_others.Load();
			m_others.RemoveByKey(NeedsAnalysisResultKey);
			return r;
		}
		#endregion
	}

	public class NeedsAnalysisResultCollection : BusinessCollection<INeedsAnalysisResult>, INeedsAnalysisResultCollection
	{
		/// <summary>
		/// Filter that OtherResults_Load sets to load the results of one segment.
		/// </summary>
		[DBFilter] public int NeedsAnalysisSegment { get; set; }
	}

	[DBTable("NeedsAnalysisLog")]
	public class NeedsAnalysisLog : BusinessComponent
	{
		[DBKey] public int NeedsAnalysisLogKey { get; set; }
		[DBField] public int NeedsAnalysisResult { get; set; }
		/// <summary>
		/// INDEX, PATH and ACTIVITY are the values the result's log views split on.
		/// </summary>
		[DBField] public string LogType { get; set; }
		[DBField] public string Name { get; set; }
		[DBField] public string Value { get; set; }
	}

	public class NeedsAnalysisLogCollection : BusinessCollection<NeedsAnalysisLog> { }
}
