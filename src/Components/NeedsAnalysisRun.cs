/*
 * Runs a needs analysis as a batch task. It loads the analysis and its decision model and caches
 * the model's nodes in m_nodes. Then it cuts each asset row from Assets() into segments, gives
 * each segment the formula values of its asset, and walks the tree from the root to a result node.
 * Each segment is written with its results and logs. All writes share one transaction, which is
 * committed only if the accumulated Result succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>The run of a needs analysis: the batch task the wizard queues with the analysis' key as its condition.</summary>
	public partial class NeedsAnalysis : IBatchProcess
	{
		/// <summary>
		/// Set by RunBatchTask before any segment runs; RunSegment reads only this list, not the
		/// model's collection.
		/// </summary>
		private List<IDecisionModelNode> m_nodes;

		/// <summary>Cuts the groups' assets into segments and walks the decision model for each, writing its results and logs.</summary>
		public Result RunBatchTask(string condition)
		{
			NeedsAnalysisKey = Converter.CastToInt(condition);
			Result r = LoadByKey();
			// Only a missing analysis ends the run here; other load failures stay in r and cause a
			// rollback at the end.
			if (r.IsNoDataFound) return r;
			r += DecisionModel.LoadByKey();
			m_nodes = DecisionModel.DecisionModelNodes.Cast<IDecisionModelNode>().ToList();
			// Activities are loaded once per run, so RunSegment reads node.ResultActivities
			// without loading per segment.
			foreach (var n in m_nodes.Where(n => n.IsResultNode)) n.ResultActivities.Load();
			BeginTransaction();
			try
			{
				foreach (DataRow row in Assets().Rows)
				{
					var asset = ServerApplication.NewComponent<IAsset>();
					asset.AssetKey = Converter.CastToInt(row["AssetKey"]);
					r += asset.LoadByKey();
					foreach (var piece in Pieces(asset)) r += RunSegment(asset, piece[0], piece[1]);
				}
			}
			catch (Exception e) { r = new Result(e); }
			// An exception replaces r with a failure, so an error in any segment rolls back the
			// whole run.
			if (r.IsSuccess) CommitTransaction(); else RollBackTransaction();
			return r;
		}

		#region Segments
		/// <summary>A roadway from its start to its end, cut where a chosen feature along it begins or ends and at the maximum length;
		/// any other asset whole.</summary>
		private List<double[]> Pieces(IAsset asset)
		{
			// Type 100 is a roadway; any other asset is one piece from 0 to its Length.
			if (asset.AssetType.AssetType != 100) return new List<double[]> { new[] { 0, asset.Length } };
			double from = asset.LinearFromFeet, to = asset.LinearToFeet;
			// The sorted set orders the cut points and drops duplicates; feature ends outside
			// (from, to) are ignored, so pieces stay inside the asset.
			var cuts = new SortedSet<double> { from, to };
			foreach (DataRow f in SqlDatabase.Query("SELECT FeatureType, FeatureCode, FromFeet, ToFeet FROM RoadwayFeature WHERE AssetKey = @p0", asset.AssetKey).Rows)
				if (m_features.Any(c => c.FeatureType.ToString() == (string)f["FeatureType"] && c.FeatureCode == (string)f["FeatureCode"]))
					foreach (double d in new[] { Converter.CastToDouble(f["FromFeet"]), Converter.CastToDouble(f["ToFeet"]) })
						if (d > from && d < to) cuts.Add(d);
			var pieces = new List<double[]>();
			double[] at = cuts.ToArray();
			// Example: from 0 to 1000 with a feature starting at 300 and a maximum of 250 gives
			// cuts 0, 300, 1000 and pieces 0-250, 250-300, 300-550, 550-800, 800-1000. A maximum
			// of 0 or less keeps each stretch between cuts whole.
			for (int i = 1; i < at.Length; i++)
				for (double x = at[i - 1], y; at[i] - x > 1e-6; x = y)
				{
					y = MaximumLengthInFeet > 0 ? Math.Min(at[i], Math.Round(x + MaximumLengthInFeet, 4)) : at[i];
					pieces.Add(new[] { x, y });
				}
			return pieces;
		}

		/// <summary>The values the formulas see: the segment's length and area, the asset's age and usage, its index values by index name.</summary>
		private static Dictionary<string, object> Values(IAsset asset, double from, double to)
		{
			// Keys ignore case. Area is prorated by length: a 1000 ft asset of 20000 sq ft gives
			// 5000 for a 250 ft segment; a zero length keeps the whole area.
			var v = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
			{
				{ "Length", to - from },
				{ "Area", asset.Length > 0 ? asset.Area * (to - from) / asset.Length : asset.Area },
				{ "Age", Math.Round(asset.Age, 2) },
				{ "Usage", asset.Usage }
			};
			// An index with the name of a fixed key replaces that key's value.
			foreach (DataRow row in SqlDatabase.Query("SELECT i.InspectionIndex, v.CurrentValue FROM AssetIndexValue v JOIN AssetInspectionIndex i"
				+ " ON i.AssetInspectionIndexKey = v.AssetInspectionIndexKey WHERE v.AssetKey = @p0 AND v.CurrentValue IS NOT NULL", asset.AssetKey).Rows)
				v[(string)row[0]] = Converter.CastToDouble(row[1]);
			return v;
		}
		#endregion

		#region Decision walk
		/// <summary>Walks the model for one segment and writes its results: one per activity of the result node reached,
		/// or a failed one with the reason.</summary>
		private Result RunSegment(IAsset asset, double from, double to)
		{
			// The segment is saved before the walk, so a failed walk still leaves a segment
			// holding its failed result.
			var segment = new NeedsAnalysisSegment { NeedsAnalysis = this, DistFromFt = from, DistToFt = to };
			segment.Asset.AssetKey = asset.AssetKey;
			Result r = segment.Add();
			var values = Values(asset, from, to);
			var logs = new List<NeedsAnalysisLog>();
			if (LogIndexes) logs.AddRange(values.Select(v => Log("INDEX", v.Key, v.Value)));
			string reason = null;
			IDecisionModelNode node = null;
			try
			{
				// Each pass takes the first child, by OrderNumber, that is a result node or whose
				// formula is true. A result child is always taken, so it wins over any sibling
				// ordered after it.
				for (int id = 1; node == null || !node.IsResultNode; id = node.NodeID)
				{
					IDecisionModelNode next = null;
					foreach (var child in m_nodes.Where(n => n.ParentNode == id).OrderBy(n => n.OrderNumber))
					{
						bool taken = child.IsResultNode || Converter.CastToBool(child.DecisionFormula.Evaluate(values));
						if (LogPaths) logs.Add(Log("PATH", child.NodeName, taken));
						if (taken) { next = child; break; }
					}
					if (next == null) { reason = Text("NoResultNodeReached"); break; }
					node = next;
				}
			}
			catch (Exception e) { reason = Text("DecisionFormulaFailed") + " " + e.Message; }
			// A failed walk writes one result marked "Y" with zero year, cost and benefit.
			if (reason != null) return r + AddResult(NewResult(segment, null, "Y", reason, 0, 0, 0), logs);

			// Results are gathered before any is saved, so each one gets the full log list,
			// including activity logs written after it was built.
			var results = new List<NeedsAnalysisResult>();
			foreach (IResultActivity a in node.ResultActivities)
			{
				string code = a.ActivityKey.ActivityCode;
				try
				{
					double benefit = Converter.CastToDouble(a.BenefitFormula.Evaluate(values)), cost = Converter.CastToDouble(a.CostFormula.Evaluate(values));
					int year = Converter.CastToInt(a.TargetYearFormula.Evaluate(values));
					if (LogAllActivities) logs.Add(Log("ACTIVITY", code, string.Format(CultureInfo.InvariantCulture, "Target year {0}, cost {1:0.##}, benefit {2:0.##}", year, cost, benefit)));
					results.Add(NewResult(segment, code, "N", null, year, cost, benefit));
				}
				catch (Exception e)
				{
					if (LogAllActivities) logs.Add(Log("ACTIVITY", code, e.Message));
					results.Add(NewResult(segment, code, "Y", Text("ActivityFormulaFailed") + " " + e.Message, 0, 0, 0));
				}
			}
			foreach (var res in results) r += AddResult(res, logs);
			return r;
		}

		private static NeedsAnalysisResult NewResult(NeedsAnalysisSegment segment, string code, string failed, string error, int year, double cost, double benefit)
		{
			// A zero cost gives CostBenefit 0 instead of a division by zero; benefit 300 and cost
			// 150 give 2.
			return new NeedsAnalysisResult { NeedsAnalysisSegment = segment, ActCode = code, Failed = failed, ErrorLog = error, TargetYear = year,
				Cost = cost, Benefit = benefit, CostBenefit = cost == 0 ? 0 : benefit / cost };
		}

		private static Result AddResult(NeedsAnalysisResult result, List<NeedsAnalysisLog> logs)
		{
			// Each result gets fresh log objects, because logs are saved as children of a single
			// result.
			foreach (var l in logs) result.Logs.Add(new NeedsAnalysisLog { LogType = l.LogType, Name = l.Name, Value = l.Value });
			// This makes Add save the result's Logs along with it.
			result.ProcessCollectionsRecursively = true;
			return result.Add();
		}

		private static NeedsAnalysisLog Log(string type, string name, object value)
		{
			return new NeedsAnalysisLog { LogType = type, Name = name, Value = Converter.CastToString(value) };
		}
		#endregion
	}
}
