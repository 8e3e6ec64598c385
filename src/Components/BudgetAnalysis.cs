/*
 * Runs a budget analysis as a one-time batch task and builds its reports. CreateProcess queues a
 * schedule whose condition is the analysis key, and RunBatchTask parses that key back. It loads
 * the non-failed needs of the linked needs analyses and lets the definition's categories fund them
 * year by year, within each category's remaining amount. It then saves one result per need, plus
 * log lines, in one transaction. The report methods and the collection's comparison read those
 * saved results back through shared SQL fragments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.BatchManager;
using Welririx.Core.Data;
using Welririx.Core.Data.Mapping;
using Welririx.Core.Data.Paging;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public interface IBudgetAnalysis : IComponent
	{
		int BudgetAnalysisKey { get; set; }
		IAssetBudgetDefinition AssetBudgetDefinition { get; set; }
		int BeginningAnalysisYear { get; set; }
		BudgetAnalysisNeedsLinkCollection BudgetAnalysisNeedsLinks { get; }
		Result CreateProcess();
		Result GetBudgetYearDistributionReportData(Hashtable htArea, Hashtable htLength, string uom, string scale, ref double[,] data, ref string[] labels);
		Result GetAnnualRehabReportDataWOSummarizedAct(ref DataSetPager dsp);
		Result GetAnnualRehabReportDataWithSummarizedAct(ref DataSetPager dsp);
	}

	/// <summary>A budget analysis: from its beginning year, over its definition's budget period, the definition's categories
	/// fund the needs of the linked needs analyses. It runs as a one-time batch task.</summary>
	[DBTable("BudgetAnalysis")]
	public class BudgetAnalysis : BusinessComponent, IBudgetAnalysis, IBatchProcess
	{
		/// <summary>
		/// Family name passed with each common ID when RunBatchTask builds the needs query's
		/// filters and sorts.
		/// </summary>
		private const string m_FAMILY = "AssetManagement.AssetAnalysis";
		/// <summary>
		/// Child links to the needs analyses. They are saved with the analysis because the
		/// constructor sets ProcessCollectionsRecursively, and RunBatchTask reads them to pick
		/// whose needs are candidates.
		/// </summary>
		private readonly BudgetAnalysisNeedsLinkCollection m_links = new BudgetAnalysisNeedsLinkCollection();

		public BudgetAnalysis() { ProcessCollectionsRecursively = true; }

		#region Fields
		[DBKey] public int BudgetAnalysisKey { get; set; }
		[DBField] public IAssetBudgetDefinition AssetBudgetDefinition { get; set; }
		[DBField] public int BeginningAnalysisYear { get; set; }
		[DBChildren("BudgetAnalysis")] public BudgetAnalysisNeedsLinkCollection BudgetAnalysisNeedsLinks { get { return m_links; } }
		#endregion

		#region The run
		/// <summary>Queues the run: a one-time batch task naming this component, for this analysis's key.</summary>
		public Result CreateProcess()
		{
			var schedule = (ISchedule)ServerApplication.NewComponent("Welririx.Core.BatchProcessing.Schedule");
			schedule.ScheduleStatus = BatchScheduleStatus.Queued;
			schedule.Task.TaskName = "BudgetAnalysis - " + BudgetAnalysisKey;
			schedule.Task.TaskType = "1";
			schedule.Task.Moniker = GetType().FullName;
			// The analysis key travels as the task condition, and RunBatchTask receives it back
			// and converts it to an int.
			schedule.Task.Condition = BudgetAnalysisKey.ToString();
			schedule.Task.UccappletName = "TaskManagerBudgetAnalysisApplet";
			// The task and the time schedule are added before the schedule itself. Each Result is
			// summed into r, so one failure stops the enqueue below.
			Result r = schedule.Task.Add();
			schedule.TimeSchedule.StartingDate = DateTime.Now;
			schedule.TimeSchedule.ScheduleType = TimeScheduleType.OneTime;
			r += schedule.TimeSchedule.Add();
			schedule.Server = BatchManagerConfig.GetDefaultServer(CurrentUser);
			r += schedule.Add();
			// Only a fully successful save is handed to the batch manager; otherwise the combined
			// failure is returned.
			return r.IsSuccess ? BatchManagerProxy.EnqueueWelririxBatchTask(schedule) : r;
		}

		/// <summary>Year by year, each category of that budget year (in CategoryOrder) funds the needs whose target year has come
		/// and whose cost fits what is left of it, when its funding formula (if any) holds; needs come by target year, then cost-benefit.</summary>
		public Result RunBatchTask(string condition)
		{
			// The analysis is reloaded from the condition key, so the links and definition used
			// below come from the database.
			BudgetAnalysisKey = Converter.CastToInt(condition);
			Result r = LoadByKey();
			var needs = ServerApplication.NewComponent<INeedsAnalysisResultCollection>();
			var filters = new DBOperativeCollection();
			// Only results of the linked needs analyses, and only those with Failed = 'N', become
			// candidates.
			filters.Add(new IDOperativeByCommonID(m_FAMILY, "NeedsAnalysisResult.NeedsAnalysisSegment.NeedsAnalysis", ComparisonOperator.In, new ArrayList(m_links.Select(l => l.NeedsAnalysis.NeedsAnalysisKey).ToList())));
			filters.Add(new IDOperativeByCommonID(m_FAMILY, "NeedsAnalysisResult.Failed", ComparisonOperator.Equal, "N"));
			var sorts = new DBOperativeCollection();
			// Sorting by target year, then by descending cost-benefit, decides which need gets
			// money first when a category cannot fund them all.
			sorts.Add(new IDOperativeByCommonID(m_FAMILY, "NeedsAnalysisResult.TargetYear", OrderByDirection.Ascending));
			sorts.Add(new IDOperativeByCommonID(m_FAMILY, "NeedsAnalysisResult.CostBenefit", OrderByDirection.Descending));
			r += needs.Load(null, filters, sorts, true, true, MappingScope.All);
			var categories = new AssetBudgetCategoryCollection { AssetBudgetDefinition = AssetBudgetDefinition.AssetBudgetDefinitionKey };
			r += categories.Load();
			// Remaining amount per category. It starts at the category's budget amount and is
			// converted to double to compare with need costs.
			var left = categories.ToDictionary(c => c, c => (double)c.BudgetAmount);
			// Every candidate starts unfunded, so needs that nothing funds are still saved, with
			// 'N'.
			var results = needs.Cast<INeedsAnalysisResult>().Select(n => new BudgetAnalysisResult { BudgetAnalysis = this, NeedsAnalysisResult = n, Funded = "N" }).ToList();
			var logs = new List<BudgetAnalysisResultLog>();
			// Example: a beginning year of 2024 and a period of 3 give the years 2024 to 2026.
			int endYear = BeginningAnalysisYear + AssetBudgetDefinition.BudgetPeriod - 1;
			// A category's BudgetYear is relative to the beginning year: year 2025 with beginning
			// year 2024 selects categories with BudgetYear 2. Within a year, categories are taken
			// in CategoryOrder and needs in the sort order above. A need already funded is
			// skipped, and a need whose target year is later than the current year waits.
			for (int year = BeginningAnalysisYear; year <= endYear; year++)
				foreach (var category in categories.Where(c => c.BudgetYear == year - BeginningAnalysisYear + 1))
					foreach (var result in results.Where(x => !x.IsFunded && x.NeedsAnalysisResult.TargetYear <= year))
					{
						var need = result.NeedsAnalysisResult;
						// The cost test comes first, so the formula only runs for needs that fit.
						// Example: with 400 left, a cost of 500 logs over-budget; a cost of 300
						// with a true formula is funded and leaves 100.
						string log = need.Cost > left[category] ? "BudgetLogOverBudget" : Funds(category, need, year) ? "BudgetLogFunded" : "BudgetLogFormulaFalse";
						if (log == "BudgetLogFunded")
						{
							result.Funded = "Y";
							result.FundingYear = year;
							result.AssetBudgetCategory = category;
							left[category] -= need.Cost;
						}
						// A log line is written for every category-and-need pair tried, funded or
						// not. It records the year, the category name and what is left after this
						// step.
						logs.Add(Log(need, log, year, category.Name, left[category]));
					}
			// Needs still unfunded after the last year each get one more log line naming the whole
			// period.
			foreach (var result in results.Where(x => !x.IsFunded)) logs.Add(Log(result.NeedsAnalysisResult, "BudgetLogNotFunded", BeginningAnalysisYear, endYear));
			r += BeginTransaction();
			foreach (var result in results) r += result.Add();
			foreach (var log in logs) r += log.Add();
			// Results and logs are saved together. On any failure the transaction is rolled back,
			// and the rollback result is combined with the failure.
			return r.IsSuccess ? CommitTransaction() : RollBackTransaction() + r;
		}

		private BudgetAnalysisResultLog Log(INeedsAnalysisResult need, string key, params object[] args)
		{
			// The message is the localized text for the key, formatted with the given arguments.
			return new BudgetAnalysisResultLog { BudgetAnalysis = BudgetAnalysisKey, NeedsAnalysisResult = need.NeedsAnalysisResultKey, Message = ServerApplication.Strings.LoadLocalString(key, null, args) };
		}

		/// <summary>A category's funding formula, over the need's values and the year; no formula funds every need.</summary>
		private static bool Funds(IAssetBudgetCategory category, INeedsAnalysisResult need, int year)
		{
			// A handler key of 1 or less counts as no formula, so the need is funded.
			if (category.FundingFormula.HandlerKey <= 1) return true;
			// These are the names the formula can read; Year is the year being funded, not the
			// need's target year.
			var values = new Dictionary<string, object> { { "Year", year }, { "TargetYear", need.TargetYear }, { "Cost", need.Cost }, { "Benefit", need.Benefit }, { "CostBenefit", need.CostBenefit }, { "Activity", need.ActCode } };
			// A formula that throws counts as false, so the caller logs the need as formula-false.
			try { return Converter.CastToBool(category.FundingFormula.Evaluate(values)); }
			catch (Exception) { return false; }
		}
		#endregion

		#region Reports
		/// <summary>The funded results per funding year of the budget period: [year, 0] on time (funding year not after the target year), [year, 1] late.</summary>
		public Result GetBudgetYearDistributionReportData(Hashtable htArea, Hashtable htLength, string uom, string scale, ref double[,] data, ref string[] labels)
		{
			int period = AssetBudgetDefinition.BudgetPeriod;
			data = new double[period, 2];
			labels = Enumerable.Range(BeginningAnalysisYear, period).Select(y => y.ToString()).ToArray();
			foreach (DataRow row in Funded().Rows)
			{
				int year = Converter.CastToInt(row["FUNDINGYEAR"]);
				// Count adds 1 per result. Any other scale reads the column of that name in upper
				// case, such as COST, LENGTH or AREA from the funded query.
				double value = scale == "Count" ? 1 : Converter.CastToDouble(row[scale.ToUpperInvariant()]);
				// Length and area values are divided by FeetPer for the requested unit.
				if (scale == "Length" || scale == "Area") value /= AssetUnitsOfMeasure.FeetPer(scale.ToUpperInvariant(), uom);
				// Example: beginning year 2024, funding year 2025 and target year 2024 add to
				// data[1, 1], the late column.
				data[year - BeginningAnalysisYear, year <= Converter.CastToInt(row["TARGETYEAR"]) ? 0 : 1] += value;
			}
			return Result.Success;
		}

		public Result GetAnnualRehabReportDataWOSummarizedAct(ref DataSetPager dsp)
		{
			dsp = new DataSetPager(Funded());
			return Result.Success;
		}

		public Result GetAnnualRehabReportDataWithSummarizedAct(ref DataSetPager dsp)
		{
			// FundedSql becomes a derived table, so costs are summed per funding year and activity
			// code; @p0 is the analysis key.
			dsp = new DataSetPager(SqlDatabase.Query("SELECT FUNDINGYEAR, ACTCODE, SUM(COST) AS COST FROM (" + FundedSql + ") GROUP BY FUNDINGYEAR, ACTCODE ORDER BY FUNDINGYEAR, ACTCODE", BudgetAnalysisKey));
			return Result.Success;
		}

		/// <summary>A budget analysis's results with their needs, segments and assets.</summary>
		internal const string ResultsSql = " FROM BudgetAnalysisResult r JOIN NeedsAnalysisResult n ON n.NeedsAnalysisResultKey = r.NeedsAnalysisResult"
			+ " JOIN NeedsAnalysisSegment s ON s.NeedsAnalysisSegmentKey = n.NeedsAnalysisSegment JOIN Asset a ON a.AssetKey = s.CompKey WHERE r.BudgetAnalysis = @p0";
		/// <summary>
		/// AREA gives the segment its share of the asset's area by length. Example: area 1000,
		/// asset length 500 and a 100 ft segment give 200. An asset with no positive length keeps
		/// its whole area.
		/// </summary>
		private const string FundedSql = "SELECT r.FundingYear AS FUNDINGYEAR, n.TargetYear AS TARGETYEAR, n.Cost AS COST, n.ActCode AS ACTCODE, a.AssetID AS UNITID, a.AssetKey AS COMPKEY, s.DistToFt - s.DistFromFt AS LENGTH,"
			+ " CASE WHEN a.Length > 0 THEN a.Area * (s.DistToFt - s.DistFromFt) / a.Length ELSE a.Area END AS AREA" + ResultsSql + " AND r.IsFunded = 'Y'";

		private DataTable Funded()
		{
			return SqlDatabase.Query(FundedSql + " ORDER BY FUNDINGYEAR, TARGETYEAR, ACTCODE", BudgetAnalysisKey);
		}
		#endregion
	}

	public interface IBudgetAnalysisCollection : IComponentCollection, IEnumerable<IBudgetAnalysis>
	{
		Result Add(IBudgetAnalysis analysis);
		void Clear();
		Result GetBudgetComparisionData(int assetType, string index, int years, ref double[][,] data);
	}

	public class BudgetAnalysisCollection : BusinessCollection<IBudgetAnalysis>, IBudgetAnalysisCollection
	{
		/// <summary>Costs by year from the first analysis's beginning year, for the assets of the type: [0] the compared needs by target year
		/// (no funding), [i] what analysis i funds by funding year.</summary>
		public Result GetBudgetComparisionData(int assetType, string index, int years, ref double[][,] data)
		{
			// The first analysis sets the year axis, so the collection must hold at least one
			// analysis.
			int firstYear = this[0].BeginningAnalysisYear;
			data = new double[Count + 1][,];
			for (int i = 0; i <= Count; i++)
			{
				data[i] = new double[years, 2];
				// Column 0 of each row holds the year and column 1 the summed cost; years with no
				// cost stay 0.
				for (int j = 0; j < years; j++) data[i][j, 0] = firstYear + j;
				string sql = (i == 0 ? "SELECT n.TargetYear, SUM(n.Cost)" : "SELECT r.FundingYear, SUM(n.Cost)") + BudgetAnalysis.ResultsSql
					+ " AND a.AssetType = @p1" + (i == 0 ? " GROUP BY n.TargetYear" : " AND r.IsFunded = 'Y' GROUP BY r.FundingYear");
				// Math.Max makes series 0 and series 1 both query the first analysis. Series 0
				// sums all its results by target year; series 1 sums its funded results by funding
				// year.
				foreach (DataRow row in SqlDatabase.Query(sql, this[Math.Max(i - 1, 0)].BudgetAnalysisKey, assetType).Rows)
				{
					int j = Converter.CastToInt(row[0]) - firstYear;
					// Years outside the window are dropped. Example: first year 2024 and 5 years
					// keep 2024 to 2028, so a 2030 row gives j = 6 and is ignored.
					if (j >= 0 && j < years) data[i][j, 1] = Converter.CastToDouble(row[1]);
				}
			}
			return Result.Success;
		}
	}

	public interface IBudgetAnalysisNeedsLink : IComponent
	{
		INeedsAnalysis NeedsAnalysis { get; set; }
	}

	/// <summary>A needs analysis whose needs a budget analysis funds.</summary>
	[DBTable("BudgetAnalysisNeedsLink")]
	public class BudgetAnalysisNeedsLink : BusinessComponent, IBudgetAnalysisNeedsLink
	{
		[DBKey] public int BudgetAnalysisNeedsLinkKey { get; set; }
		[DBField] public int BudgetAnalysis { get; set; }
		[DBField] public INeedsAnalysis NeedsAnalysis { get; set; }
	}

	public class BudgetAnalysisNeedsLinkCollection : BusinessCollection<IBudgetAnalysisNeedsLink> { }

	public interface IBudgetAnalysisResult : IComponent
	{
		int BudgetAnalysisResultKey { get; set; }
		IBudgetAnalysis BudgetAnalysis { get; set; }
		INeedsAnalysisResult NeedsAnalysisResult { get; set; }
		bool IsFunded { get; }
	}

	/// <summary>A need of a budget analysis: funded ('Y', in its funding year by its category) or not ('N').</summary>
	[DBTable("BudgetAnalysisResult")]
	public class BudgetAnalysisResult : BusinessComponent, IBudgetAnalysisResult
	{
		#region Fields
		[DBKey] public int BudgetAnalysisResultKey { get; set; }
		[DBField] public IBudgetAnalysis BudgetAnalysis { get; set; }
		[DBField] public INeedsAnalysisResult NeedsAnalysisResult { get; set; }
		/// <summary>
		/// Stored in the IsFunded column as 'Y' or 'N', and RunBatchTask writes both values.
		/// </summary>
		[DBField("IsFunded")] public string Funded { get; set; }
		[DBField] public int FundingYear { get; set; }
		[DBField] public IAssetBudgetCategory AssetBudgetCategory { get; set; }
		#endregion

		public bool IsFunded { get { return Funded == "Y"; } }
	}

	public interface IBudgetAnalysisResultCollection : IComponentCollection, IEnumerable<IBudgetAnalysisResult>
	{
		int BudgetAnalysis { get; set; }
		string IsFunded { get; set; }
		IBudgetAnalysisResult this[int index] { get; }
		void SetOrderBy(string column, OrderByDirection direction);
	}

	public class BudgetAnalysisResultCollection : BusinessCollection<IBudgetAnalysisResult>, IBudgetAnalysisResultCollection
	{
		[DBFilter] public int BudgetAnalysis { get; set; }
		[DBFilter] public string IsFunded { get; set; }
	}

	/// <summary>A line of a result's log: why the need was or was not funded.</summary>
	[DBTable("BudgetAnalysisResultLog")]
	public class BudgetAnalysisResultLog : BusinessComponent
	{
		[DBKey] public int BudgetAnalysisResultLogKey { get; set; }
		[DBField] public int BudgetAnalysis { get; set; }
		[DBField] public int NeedsAnalysisResult { get; set; }
		[DBField] public string Message { get; set; }
	}

	public interface IBudgetAnalysisResultLogCollection : IComponentCollection
	{
		int BudgetAnalysis { get; set; }
		int NeedsAnalysisResult { get; set; }
	}

	public class BudgetAnalysisResultLogCollection : BusinessCollection<BudgetAnalysisResultLog>, IBudgetAnalysisResultLogCollection
	{
		[DBFilter] public int BudgetAnalysis { get; set; }
		[DBFilter] public int NeedsAnalysisResult { get; set; }
	}
}
