/*
 * Drives the budget analysis applets through Host against a seeded database and checks the rows,
 * pages, grids and charts they produce. The constructor seeds a three-year budget definition and
 * one needs analysis with four results, but only when no budget definition exists yet. Run
 * launches the initiate applet, picks needs analysis 2, begins the analysis, waits for the batch
 * manager to go idle and returns the newest analysis key. Most tests start from Run and then open
 * a viewer, lookup, report or chart applet over that analysis.
 */
using System;
using System.Linq;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Charts;
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	/// <summary>A 3-year definition (Paving 1000 in years 1 and 2, Small 5000 in year 3 funding only costs under 500) over one needs analysis:
	/// A (800, this year) is funded on time, B (600, this year) late next year, C (900, next year) not at all; D failed.</summary>
	public class BudgetAnalysisTests : AppletTest
	{
		/// <summary>
		/// Read once, when the type is initialized; every seeded target year and every expected
		/// year or message below is relative to it.
		/// </summary>
		private static readonly int Y0 = DateTime.Today.Year;

		public BudgetAnalysisTests(FreshDatabase db) : base(db)
		{
			// Any existing definition row means the seed is already there, so the inserts with
			// fixed keys 2 to 5 are not repeated.
			if (Count("SELECT COUNT(*) FROM AssetBudgetDefinition") > 0) return;
			// @p0 is Y0, so results 2 and 3 target this year and result 4 targets next year; the
			// last column of category 4 points at the event handler with key 2.
			SqlDatabase.Execute("INSERT INTO AssetBudgetDefinition VALUES (2, 'Roads', 'Road plan', 3);"
				+ "INSERT INTO EventHandler (HandlerKey, HandlerDisplayName, Expression, WelririxEvent) VALUES (2, 'Small jobs', 'Cost < 500', 6);"
				+ "INSERT INTO AssetBudgetCategory VALUES (2, 2, 'Paving', 1, '', 1000, 1, NULL), (3, 2, 'Paving', 2, '', 1000, 1, NULL), (4, 2, 'Small', 3, '', 5000, 1, 2);"
				+ "INSERT INTO NeedsAnalysis (NeedsAnalysisKey, Description) VALUES (2, 'Streets');"
				+ "INSERT INTO NeedsAnalysisSegment (NeedsAnalysisSegmentKey, NeedsAnalysis, CompKey, DistFromFt, DistToFt) VALUES (2, 2, 2, 0, 2640), (3, 2, 7, 0, 5200);"
				+ "INSERT INTO NeedsAnalysisResult (NeedsAnalysisResultKey, NeedsAnalysisSegment, ActCode, TargetYear, Cost, Benefit, CostBenefit, Failed) VALUES"
				+ " (2, 2, 'OVERLAY', @p0, 800, 1600, 2, 'N'), (3, 3, 'RELINE', @p0, 600, 600, 1, 'N'), (4, 2, 'SEAL', @p0 + 1, 900, 900, 1, 'N'), (5, 3, 'NONE', @p0, 0, 0, 0, 'Y');", Y0);
		}

		/// <summary>
		/// Follows the same steps a user takes, and the order matters: OnPopupSelect reads the row
		/// chosen in the gAnalysis grid that OnAddNeedsAnalysis opened, and OnBeginAnalysis queues
		/// the batch run.
		/// </summary>
		private int Run(int year)
		{
			Host.Launch(M + "InitiateBudgetAnalysisApplet");
			Host.Set("ebYear", year.ToString());
			Host.Set("ddbBudget", "2");
			Host.Fire("OnAddNeedsAnalysis");
			Grid("gAnalysis").SelectRowByKey(2, true);
			Host.Fire("OnPopupSelect");
			Host.Fire("OnBeginAnalysis");
			// WaitForIdle returns false when the queue is still busy after 20000, which fails the
			// test before any result row is read.
			Assert.True(BatchManagerProxy.WaitForIdle(20000));
			// The largest BudgetAnalysisKey is taken as the analysis this call created.
			return Convert.ToInt32(Scalar("SELECT MAX(BudgetAnalysisKey) FROM BudgetAnalysis"));
		}

		/// <summary>
		/// Reads the grid state from the top applet, so it follows whichever applet or popup is
		/// currently on top.
		/// </summary>
		private GridState Grid(string id) { return (GridState)Host.Top.GetControlValue(id); }
		/// <summary>
		/// The direct cast throws if the control found is not an EditBox.
		/// </summary>
		private string Text(string id) { return ((EditBox)Host.CurrentPage.FindWxControl(id)).Text; }

		[Fact]
		public void BeginRefusesAPastYearAndNoNeedsAnalysis()
		{
			Host.Launch(M + "InitiateBudgetAnalysisApplet");
			Host.Set("ebYear", (Y0 - 1).ToString());
			Host.Set("ddbBudget", "2");
			// Taken before firing, so the asserts below can show that a refused begin adds no
			// BudgetAnalysis row.
			long before = Count("SELECT COUNT(*) FROM BudgetAnalysis");
			Host.Fire("OnBeginAnalysis");
			// Both validation messages come from a single OnBeginAnalysis, so the applet checks
			// the year and the needs list in the same pass.
			Assert.Equal("The beginning year can't be before this year.", Host.ValidationMessages["ebYear"]);
			Assert.Equal("Add at least one needs analysis.", Host.ValidationMessages["gNeeds"]);
			Assert.Equal(before, Count("SELECT COUNT(*) FROM BudgetAnalysis"));

			// A needs analysis removed after it was picked: the analysis is not saved, and no run is queued for it.
			SqlDatabase.Execute("INSERT INTO NeedsAnalysis (NeedsAnalysisKey, Description) VALUES (60, 'Removed')");
			// The year goes back to Y0, so only the vanished needs analysis can make the next
			// begin fail.
			Host.Set("ebYear", Y0.ToString());
			Host.Fire("OnAddNeedsAnalysis");
			Grid("gAnalysis").SelectRowByKey(60, true);
			Host.Fire("OnPopupSelect");
			// Deleted after it was selected, so the applet's list still holds key 60 when the
			// analysis begins.
			SqlDatabase.Execute("DELETE FROM NeedsAnalysis WHERE NeedsAnalysisKey = 60");
			long tasks = Count("SELECT COUNT(*) FROM BatchTask");
			// The begin fails, and neither an analysis row nor a batch task is added.
			Assert.False(Host.Fire("OnBeginAnalysis").IsSuccess);
			Assert.Equal(before, Count("SELECT COUNT(*) FROM BudgetAnalysis"));
			Assert.Equal(tasks, Count("SELECT COUNT(*) FROM BatchTask"));
		}

		[Fact]
		public void TheRunFundsOnTimeLateOrNotAndLogsWhy()
		{
			// Paving has 1000 in Y0: A (800) fits and leaves 200, so B (600) waits for Y0+1 in
			// category 3. That leaves 400 there, too little for C (900), and in Y0+2 the Small
			// formula refuses 900.
			int key = Run(Y0);
			Assert.Equal("BudgetAnalysisViewer.aspx", View);
			var rows = SqlDatabase.Query("SELECT NeedsAnalysisResult, IsFunded, FundingYear, AssetBudgetCategory FROM BudgetAnalysisResult WHERE BudgetAnalysis = @p0 ORDER BY NeedsAnalysisResult", key).Rows;
			// Each row is formatted as key, IsFunded, FundingYear and category; a null year prints
			// as 0 and a null category as empty, so C reads "4 N 0 ".
			Assert.Equal(new[] { "2 Y " + Y0 + " 2", "3 Y " + (Y0 + 1) + " 3", "4 N 0 " }, rows.Cast<System.Data.DataRow>().Select(r => r[0] + " " + r[1] + " " + (r[2] is DBNull ? 0 : r[2]) + " " + r[3]));
			// ORDER BY 1 sorts by Message, which starts with the year, so the earliest log line
			// for B, the one from Y0, is picked.
			Assert.Equal(Y0 + ": the category Paving has only 200 left.", Scalar("SELECT Message FROM BudgetAnalysisResultLog WHERE NeedsAnalysisResult = 3 AND BudgetAnalysis = @p0 ORDER BY 1 LIMIT 1", key));
			Assert.Equal((Y0 + 2) + ": the funding formula of the category Small does not fund it.", Scalar("SELECT Message FROM BudgetAnalysisResultLog WHERE NeedsAnalysisResult = 4 AND BudgetAnalysis = @p0 AND Message LIKE '%formula%'", key));
		}

		[Fact]
		public void TheViewerShowsStatusResultsAndLogsAndReRunsACopy()
		{
			// Analysis 90 is linked to the needs analysis but has no results yet, which the viewer
			// shows as Processing.
			SqlDatabase.Execute("INSERT INTO BudgetAnalysis VALUES (90, 2, @p0); INSERT INTO BudgetAnalysisNeedsLink VALUES (90, 90, 2);", Y0);
			Host.Launch(M + "BudgetAnalysisViewerApplet", 90);
			Host.Fire("SwapTabPaneRule", "tpgInformation");
			Assert.Equal("Processing", Text("ebStatus"));
			// Run leaves the viewer of the new analysis on top, so the tab swaps below act on that
			// analysis and no longer on 90.
			int key = Run(Y0);
			Host.Fire("SwapTabPaneRule", "tpgInformation");
			Assert.Equal("Completed", Text("ebStatus"));
			// A three-year definition starting in Y0 ends in Y0+2.
			Assert.Equal((Y0 + 2).ToString(), Text("ebEndYear"));
			Host.Fire("SwapTabPaneRule", "tpgResults");
			// Only A and B are funded, so the funded grid has two rows.
			Assert.Equal(2, Grid("gFunded").Rows.Count);
			int late = Convert.ToInt32(Scalar("SELECT BudgetAnalysisResultKey FROM BudgetAnalysisResult WHERE BudgetAnalysis = @p0 AND NeedsAnalysisResult = 3", key));
			// Opens the log viewer for B, the result that was funded a year late.
			Host.Fire("OnOpenLogViewer", late.ToString());
			Assert.Equal("BudgetAnalysisLogViewer.aspx", View);
			Assert.Equal("WM-001", Text("ebAsset"));
			Assert.Equal("Funded", Text("ebStatus"));
			Assert.Equal(2, Grid("gLog").Rows.Count);
			Host.Fire("OnShowAsset");
			Assert.Equal("AssetInfoViewerApplet", Host.Top.GetType().Name);
			Host.Launch(M + "BudgetAnalysisViewerApplet", key);
			// The re-run goes back to the initiate page with the old analysis's settings filled
			// in.
			Host.Fire("OnReRunAnalysis");
			Assert.Equal("InitiateBudgetAnalysis.aspx", View);
			Host.Fire("OnBeginAnalysis");
			Assert.True(BatchManagerProxy.WaitForIdle(20000));
			// Counts funded results only in analyses with a key above the first one; the copy
			// funds the same two results.
			Assert.Equal(2L, Count("SELECT COUNT(*) FROM BudgetAnalysisResult r JOIN BudgetAnalysis b ON b.BudgetAnalysisKey = r.BudgetAnalysis WHERE r.IsFunded = 'Y' AND b.BudgetAnalysisKey > @p0", key));
		}

		[Fact]
		public void TheBatchTaskListOpensATasksStatusWithItsTaskPage()
		{
			int key = Run(Y0);
			// The batch task is found by the analysis key, stored as text in Condition, together
			// with the task moniker.
			int task = Convert.ToInt32(Scalar("SELECT TaskKey FROM BatchTask WHERE Condition = @p0 AND Moniker = @p1", key.ToString(), M + "BudgetAnalysis"));
			Host.Launch("Welririx.Core.BatchProcessing.BatchTasksApplet");
			Assert.Equal(BatchScheduleStatus.Completed, Grid("gTasks").Rows.Single(r => (int)r.Key == task).Cells["gcStatus"].Value);
			// Zooming a row opens that task's status with the budget analysis task page in its
			// tab.
			Host.Fire("ZoomRow", "gTasks", task.ToString());
			Assert.Equal("Completed", Host.Top.GetControlValue("lbStatus"));
			Assert.Equal("/TaskManagerBudgetAnalysis.ascx", Host.Tabs["tpgTask"]);
		}

		[Fact]
		public void FindAndDeleteBudgetAnalyses()
		{
			int key = Run(Y0);
			Host.Launch(M + "LookupBudgetAnalysisResultsApplet");
			// With no row selected, delete only shows a message.
			Host.Fire("OnDeleteBudget");
			Assert.Equal("Select the budget analyses to delete.", Host.MessageBox.Text);
			Grid("gBudgets").SelectRowByKey(key, true);
			Host.Fire("OnDeleteBudget");
			Host.Answer("Yes");
			Assert.Equal("The budget analyses were deleted.", Host.MessageBox.Text);
			// Adding the two counts checks in one assert that both the log rows and the analysis
			// row are gone.
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM BudgetAnalysisResultLog WHERE BudgetAnalysis = @p0", key) + Count("SELECT COUNT(*) FROM BudgetAnalysis WHERE BudgetAnalysisKey = @p0", key));
			Assert.DoesNotContain(Grid("gBudgets").Rows, r => Convert.ToInt32(r.Key) == key);
		}

		[Fact]
		public void AnnualRehabilitationPicksAnAnalysisAndListsWhatItFundsByYear()
		{
			int key = Run(Y0);
			Host.Launch(M + "AnnualRehabilitationApplet");
			Host.Fire("OnSelectBudgetAnalysisResult");
			// The picker allows a single analysis only.
			Assert.False(Grid("gBudgetAnalysis").MultiSelect);
			Grid("gBudgetAnalysis").SelectRowByKey(key, true);
			Host.Fire("OnPopupSelect");
			Host.Fire("OnNextClick");
			Assert.Equal("AnnualWithoutSummarizedAct.aspx", View);
			// Each year has a detail row and a subtotal row; the subtotal row has only gcSubTotal
			// set, so joining five cells gives four spaces and then, for example, 800.
			Assert.Equal(new[] { Y0 + " OVERLAY RW-001 800 ", "    " + 800.0, (Y0 + 1) + " RELINE WM-001 600 ", "    " + 600.0 },
				Grid("gReport").Rows.Select(r => string.Join(" ", new[] { "gcBudgetYear", "gcActivity", "gcAsset", "gcCost", "gcSubTotal" }.Select(c => r.Cells[c].Value))));
			Host.Fire("OnPreviousClick");
			Host.Set("cbSummarized", true);
			Host.Fire("OnNextClick");
			Assert.Equal("AnnualWithSummarizedAct.aspx", View);
			// The summarized report also has four rows for these two funded results.
			Assert.Equal(4, Grid("gReport").Rows.Count);
			Host.Fire("OnPreviousClick");
			// An ID with no analysis behind it is refused at the ID field instead of opening the
			// report.
			Host.Set("ebBudgetAnalysisResultID", "999");
			Host.Fire("OnNextClick");
			Assert.Equal("There is no budget analysis with this ID.", Host.ValidationMessages["ebBudgetAnalysisResultID"]);
		}

		[Fact]
		public void BudgetYearDistributionChartsFundedOnTimeAndLate()
		{
			int key = Run(Y0);
			Host.Launch(M + "BudgetAnalysisViewerApplet", key);
			Host.Fire("BudgetYearDistribution");
			Assert.Equal(key.ToString(), Text("ebBudgetAnalysisID"));
			Host.Set("ddbScaleValues", "Length");
			Host.Fire("OnSelectScaleValue");
			Host.Set("ddbUnitOfMeasure", "2");
			Host.Fire("OnNextClick");
			// A Length scale is refused with this message for these results; switching to Cost
			// below lets the chart build.
			Assert.Equal("Length and area need results of one asset type.", Host.MessageBox.Text);
			Host.Set("ddbScaleValues", "Cost");
			Host.Fire("OnNextClick");
			var chart = (BarChart)((ChartControl)Host.CurrentPage.FindWxControl("BudgetYearDistributionChart")).Chart;
			// One value per year of the three-year definition: the first series holds what was
			// funded on time, 800 in Y0 for A.
			Assert.Equal(new[] { 800.0, 0, 0 }, chart.Items[0].Values);
			// The second series holds late funding, 600 in Y0+1 for B.
			Assert.Equal(new[] { 0, 600.0, 0 }, chart.Items[1].Values);
		}

		[Fact]
		public void BudgetComparisonChartsNeedsAgainstWhatEachAnalysisFunds()
		{
			// The second run begins a year later, so its funding is shifted by one year.
			int first = Run(Y0), second = Run(Y0 + 1);
			Host.Launch(M + "BudgetAnalysisViewerApplet", first);
			Host.Fire("BudgetComparison");
			Host.Fire("OnSelectBudgetAnalysis");
			Grid("gBudgetAnalysis").SelectRowByKey(second, true);
			Host.Fire("OnPopupSelect");
			Host.Set("ddbAssetType", "100");
			Host.Set("ebIndex", "PCI");
			Host.Set("ebYears", "1");
			Host.Fire("OnNextClick");
			// A single year is refused; the chart needs more than one.
			Assert.Equal("The number of years must be more than 1.", Host.ValidationMessages["ebYears"]);
			Host.Set("ebYears", "3");
			Host.Fire("OnNextClick");
			var chart = (LineChart)((ChartControl)Host.CurrentPage.FindWxControl("BudgetComparisionChart")).Chart;
			// The no-funding line comes first, then one line for each analysis, labelled with the
			// budget description.
			Assert.Equal(new[] { "No Funding Case", "Road plan", "Road plan" }, chart.Items.Select(i => i.Label));
			// For asset type 100, the no-funding line has 800 in the first year and 900 in the
			// second.
			Assert.Equal(new[] { 800.0, 900, 0 }, chart.Items[0].Points.Select(p => p[1]));
			Assert.Equal(new[] { 800.0, 0, 0 }, chart.Items[1].Points.Select(p => p[1]));
			// The later analysis shows its 800 at the second point.
			Assert.Equal(new[] { 0, 800.0, 0 }, chart.Items[2].Points.Select(p => p[1]));
			Host.Fire("OnPreviousClick");
			// Deleting a grid row and then firing OnRemoveBudgetAnalysis removes the first
			// analysis; cancelling the popup adds none, so only the second remains.
			Grid("gBudgetAnalysis").DeleteRow(first.ToString());
			Host.Fire("OnRemoveBudgetAnalysis");
			Host.Fire("OnSelectBudgetAnalysis");
			Host.Fire("OnPopupCancel");
			Assert.Equal(new object[] { second }, Grid("gBudgetAnalysis").Rows.Select(r => r.Key));
		}
	}
}
