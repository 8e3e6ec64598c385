/*
 * Drives the needs-analysis applets end to end through the test host. A two-level decision model
 * is written straight into the database, the creation wizard is filled page by page, and the batch
 * run is awaited. The stored segments, results and logs are then checked with SQL and through the
 * viewer, log viewer, lookup, priority report and target-year chart. Analyse is the shared path
 * most tests start from: it calls Model first, so every run has the Pavement model, and it returns
 * the newest analysis key, which Results and Distances then query. Tests in the class share one
 * database, so rows from earlier tests can still be present.
 */
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Charts;
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	public class NeedsAnalysisTests : AppletTest
	{
		public NeedsAnalysisTests(FreshDatabase db) : base(db) { }

		/// <summary>
		/// Every logging check box on the wizard's last page. Analyse sets all of them to the same
		/// value, and the viewer tests rely on that to show or hide the rejected tab and the logs.
		/// </summary>
		private static readonly string[] LogFlags = { "cbLogNoActivity", "cbLogIndexes", "cbLogPaths", "cbLogAllActivities", "cbLogErrors" };

		#region Helpers
		/// <summary>The two-level model "Pavement": poor pavement (PCI below 50) is rebuilt, fair pavement (below 80) overlaid.</summary>
		private static void Model()
		{
			// The class shares one database across its tests, so the model is written only once
			// and later calls return here.
			if (Count("SELECT COUNT(*) FROM DecisionModel WHERE Name = 'Pavement'") > 0) return;
			var m = new DecisionModel { Name = "Pavement" };
			m.Add();
			// Both decisions hang under node 1 and are tried by order number. A PCI of 48 meets
			// Poor first, 71 fails Poor and meets Fair, and 90 meets neither, which the log test
			// reads back as Poor=False Fair=False.
			Node(m, 2, 1, 1, "Poor", "PCI < 50");
			// The result arguments are the activity code, then the cost, benefit and target-year
			// formulas. Rebuild costs 10 per foot, and its benefit at PCI 48 is 100 - 48 = 52.
			Node(m, 3, 2, 1, "Rebuild", null, "RECON", "Length * 10", "100 - PCI", "2026");
			Node(m, 4, 1, 2, "Fair", "PCI < 80");
			// Overlay costs 2 per foot, and its benefit at PCI 71 is (100 - 71) / 2 = 14.5.
			Node(m, 5, 4, 1, "Overlay", null, "OVERLAY", "Length * 2", "(100 - PCI) / 2", "2028");
		}

		/// <summary>
		/// Adds one node of model m. Passing any activity arguments makes it a result node with one
		/// ResultActivity, which needs four entries in the order code, cost, benefit, target year;
		/// otherwise it is a decision node.
		/// </summary>
		private static void Node(DecisionModel m, int id, int parent, int order, string name, string formula, params string[] activity)
		{
			var n = new DecisionModelNode { DecisionModel = m, NodeID = id, ParentNode = parent, OrderNumber = order, NodeName = name,
				NodeType = activity.Length > 0 ? DecisionNodeType.ResultNode : DecisionNodeType.Decision };
			// Result nodes pass a null formula, so their DecisionFormula is left untouched.
			if (formula != null) n.DecisionFormula.HandlerKey = Formula(formula);
			if (activity.Length > 0)
			{
				var a = new ResultActivity();
				a.ActivityKey.ActivityCode = activity[0];
				a.CostFormula.HandlerKey = Formula(activity[1]);
				a.BenefitFormula.HandlerKey = Formula(activity[2]);
				a.TargetYearFormula.HandlerKey = Formula(activity[3]);
				n.ResultActivities.Add(a);
			}
			n.Add();
		}

		/// <summary>
		/// Stores the expression as an event handler row and returns its key. Every node and
		/// activity formula refers to its expression by this key.
		/// </summary>
		private static int Formula(string expression)
		{
			var h = new Welririx.Core.EventHandler { HandlerDisplayName = expression, Expression = expression };
			h.Add();
			return h.HandlerKey;
		}

		/// <summary>
		/// Reads grid state from the applet on top of the host's stack, so it follows whichever
		/// page the last fired handler left open.
		/// </summary>
		private GridState Grid(string id) { return (GridState)Host.Top.GetControlValue(id); }

		/// <summary>
		/// Selects the row with this key as the single selection, then fires the handler that acts
		/// on the selection.
		/// </summary>
		private void Pick(string grid, object key, string handler)
		{
			Grid(grid).SelectRowByKey(key, true);
			Host.Fire(handler);
		}

		/// <summary>Runs the wizard over one asset group (roadways cut at asphalt and every 2000 ft), Begin, and waits for the batch run.</summary>
		private int Analyse(int group, bool log, string model = "Pavement")
		{
			Model();
			Host.Launch(M + "CreateNeedsAnalysisApplet");
			Host.Set("ebDescription", "Run " + group);
			Host.Set("ebDecisionModel", model);
			Host.Fire("NewItemOnGrid");
			Pick("gPick", group, "OnPick");
			Host.Fire("OnNextFromCreate");
			Grid("gFeature").NewAddedRow(new Dictionary<string, object> { { "gcFeatureType", "RWATTRIBUTE" }, { "gcFeatureCode", "ASPH" } });
			Host.Fire("OnAddNewFeature");
			Host.Set("EBLength", "2000");
			Host.Fire("OnNextFromFeature");
			foreach (var cb in LogFlags) Host.Set(cb, log);
			Host.Fire("OnBeginAnalysis");
			// The analysis runs as a batch task, so its results exist only after the batch manager
			// goes idle. The wait is bounded at 30 seconds and fails the test otherwise.
			Assert.True(BatchManagerProxy.WaitForIdle(30000));
			// Keys grow with each run, so the largest key is the analysis just begun.
			return (int)Count("SELECT MAX(NeedsAnalysisKey) FROM NeedsAnalysis");
		}

		private static long Results(int analysis, string failed)
		{
			// Counts an analysis's results through their segments. failed is "N" for selected
			// results and "Y" for rejected ones, which matches the row counts of the viewer's tabs
			// in the refresh test.
			return Count("SELECT COUNT(*) FROM NeedsAnalysisResult r JOIN NeedsAnalysisSegment s ON s.NeedsAnalysisSegmentKey = r.NeedsAnalysisSegment"
				+ " WHERE s.NeedsAnalysis = @p0 AND r.Failed = @p1", analysis, failed);
		}
		#endregion

		[Fact]
		public void TheWizardChecksEachPageSavesTheAnalysisQueuesItsTaskAndShowsTheViewer()
		{
			// "Bridges" names no model, so Next must stop on the first page with a message.
			Model();
			Host.Launch(M + "CreateNeedsAnalysisApplet");
			Host.Set("ebDescription", "Downtown");
			Host.Set("ebDecisionModel", "Bridges");
			Host.Fire("OnNextFromCreate");
			Assert.Equal("Enter the name of an existing decision model.", Host.MessageBox.Text);
			Host.Answer("OK");
			Host.Set("ebDecisionModel", "Pavement");
			Host.Fire("NewItemOnGrid");
			Pick("gPick", 2, "OnPick");
			Assert.Equal("DOWNTOWN", Grid("gAssetGroups").Rows.Single().Cells["gcName"].Value);
			Host.Fire("OnNextFromCreate");
			Assert.Equal("CreateNeedsAnalysisFeature.aspx", View);

			// Fills the new-row cells directly, with a blank code and key, so the code popup has a
			// feature type to search under. The pick then writes 4L into the code cell.
			foreach (var cell in new[] { "gcFeatureType|RWLANE", "gcFeatureCode|", "gcFeatureKey|" })
				Host.Top.VContext.ControlValues["gFeature$new$" + cell.Split('|')[0]] = cell.Split('|')[1];
			Host.Fire("OnFeatureCodePop");
			Pick("gPick", 3, "OnPick");
			Assert.Equal("4L", Host.Top.VContext.ControlValues["gFeature$new$gcFeatureCode"]);
			// Adding the same type and code twice leaves a single row and puts a validation
			// message on the code cell.
			for (int i = 0; i < 2; i++)
			{
				Grid("gFeature").NewAddedRow(new Dictionary<string, object> { { "gcFeatureType", "RWLANE" }, { "gcFeatureCode", "4L" } });
				Host.Fire("OnAddNewFeature");
			}
			Assert.Single(Grid("gFeature").Rows);
			Assert.Equal("This feature type and code are already listed.", Host.ValidationMessages["gFeature!gcFeatureCode"]);
			// Two rows deleted before the delete handler runs: both leave.
			foreach (var code in new[] { "ASPH", "CONC" })
			{
				Grid("gFeature").NewAddedRow(new Dictionary<string, object> { { "gcFeatureType", "RWATTRIBUTE" }, { "gcFeatureCode", code } });
				Host.Fire("OnAddNewFeature");
			}
			// Marks every row but the first, which are the two attribute rows, as deleted.
			Grid("gFeature").DeletedKeys.AddRange(Grid("gFeature").Rows.Skip(1).Select(r => r.Key).ToList());
			Host.Fire("OnDeleteFeature");
			Assert.Equal(new object[] { "4L" }, Grid("gFeature").Rows.Select(r => r.Cells["gcFeatureCode"].Value));
			// One length unit at a factor of 5280 converts to 5280 ft, which the saved analysis
			// shows as MaxLengthFt.
			Host.Set("EBLength", "1");
			Host.Set("ddbUOM", "5280");
			Host.Fire("ConvertUnit");
			Host.Fire("OnNextFromFeature");
			Assert.Equal("CreateNeedsAnalysisLogging.aspx", View);

			Host.Set("cbLogPaths", true);
			Host.Fire("OnBeginAnalysis");
			Assert.True(BatchManagerProxy.WaitForIdle(30000));
			Assert.Equal(5280L, Count("SELECT MaxLengthFt FROM NeedsAnalysis WHERE Description = 'Downtown'"));
			Assert.Equal(2L, Scalar("SELECT s.ScheduleStatus FROM BatchTask t JOIN BatchSchedule s ON s.Task = t.TaskKey WHERE t.TaskName = 'NeedsAnalysis - Downtown'"));
			// Beginning opens the batch status applet over the wizard, and the finished run opens
			// the viewer above both.
			Assert.Equal(new[] { "CreateNeedsAnalysisApplet", "BatchManagerStatusApplet", "NeedsAnalysisViewerApplet" }, Host.Stack.Select(a => a.GetType().Name));
			Assert.Equal("NeedsAnalysisViewer.aspx", View);
		}

		[Fact]
		public void TheRunCutsRoadwaysAndWalksTheModelToSelectedAndRejectedResults()
		{
			int key = Analyse(2, true);
			// Main Street (PCI 71) at asphalt's end (3000 ft) and every 2000 ft; Oak Avenue (PCI 48) every 2000 ft; the other assets whole.
			Assert.Equal("0 2000 3000 5000", Distances(key, 2));
			Assert.Equal("0 2000", Distances(key, 3));
			// Six selected results: Oak Avenue's two segments rebuilt and Main Street's four
			// segments overlaid. The other three segments are rejected.
			Assert.Equal(6L, Results(key, "N"));
			Assert.Equal(3L, Results(key, "Y"));
			// The first Main Street segment is 2000 ft long and overlaid, so its cost is 2000 × 2
			// = 4000.
			Assert.Equal(4000L, Count("SELECT r.Cost FROM NeedsAnalysisResult r JOIN NeedsAnalysisSegment s ON s.NeedsAnalysisSegmentKey = r.NeedsAnalysisSegment"
				+ " WHERE s.CompKey = 2 AND s.DistFromFt = 0 AND s.NeedsAnalysis = @p0", key));
			// Cost-benefit is benefit over cost: 14.5 / 4000 = 0.003625.
			Assert.Equal("OVERLAY|2028|0.003625", Scalar("SELECT r.ActCode || '|' || r.TargetYear || '|' || r.CostBenefit FROM NeedsAnalysisResult r JOIN NeedsAnalysisSegment s"
				+ " ON s.NeedsAnalysisSegmentKey = r.NeedsAnalysisSegment WHERE s.CompKey = 2 AND s.DistFromFt = 0 AND s.NeedsAnalysis = @p0", key));
			// For asset 7 a decision formula fails, and its rejected result keeps the failure in
			// its error log.
			Assert.StartsWith("A decision formula failed:", (string)Scalar("SELECT r.ErrorLog FROM NeedsAnalysisResult r JOIN NeedsAnalysisSegment s"
				+ " ON s.NeedsAnalysisSegmentKey = r.NeedsAnalysisSegment WHERE s.CompKey = 7 AND s.NeedsAnalysis = @p0", key));
		}

		[Fact]
		public void AnIndexValueDecidesAFormulaOnItsBoundaryAsStored()
		{
			// A one-decision model used only here, so the run does not involve Pavement.
			var m = new DecisionModel { Name = "Ruts" };
			m.Add();
			Node(m, 2, 1, 1, "Rutted", "RUT > 0.8");
			Node(m, 3, 2, 1, "Mill and fill", null, "MILLFILL", "Length", "1", "2027");
			// RW-003's RUT is stored as 0.8: no decision holds for it, RW-004 has no RUT.
			int key = Analyse(3, false, "Ruts");
			// With RUT at exactly 0.8, the test RUT > 0.8 is false, so no result is selected at
			// all.
			Assert.Equal(0L, Results(key, "N"));
			Assert.Equal("No decision led to a result node.", Scalar("SELECT r.ErrorLog FROM NeedsAnalysisResult r JOIN NeedsAnalysisSegment s"
				+ " ON s.NeedsAnalysisSegmentKey = r.NeedsAnalysisSegment WHERE s.CompKey = 4 AND s.NeedsAnalysis = @p0", key));
		}

		[Fact]
		public void ReRunReplacesTheOldSegmentsResultsAndLogs()
		{
			int key = Analyse(2, true);
			Host.Launch(M + "NeedsAnalysisViewerApplet", key);
			// Re-run reopens the wizard on the same analysis, with the fields filled from its
			// stored settings.
			Host.Fire("OnReRunAnalysis");
			Assert.Equal("CreateNeedsAnalysis.aspx", View);
			Host.Fire("OnNextFromCreate");
			// The earlier run's 2000 ft cut length comes back as a number.
			Assert.Equal(2000.0, Host.Top.GetControlValue("EBLength"));
			// At 3000 ft, Main Street is cut only at 3000 ft, which is also where its asphalt
			// ends, and Oak Avenue is not cut.
			Host.Set("EBLength", "3000");
			Host.Fire("OnNextFromFeature");
			Host.Fire("OnBeginAnalysis");
			Assert.True(BatchManagerProxy.WaitForIdle(30000));
			Assert.Equal("0 3000", Distances(key, 2));
			Assert.Equal("0", Distances(key, 3));
			// One selected result per remaining segment: Main Street's two and Oak Avenue's one.
			// The three rejected results are unchanged.
			Assert.Equal(3L, Results(key, "N"));
			Assert.Equal(3L, Results(key, "Y"));
			// No log row may point at a result that the re-run removed.
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NeedsAnalysisLog WHERE NeedsAnalysisResult NOT IN (SELECT NeedsAnalysisResultKey FROM NeedsAnalysisResult)"));
		}

		[Fact]
		public void TheViewerShowsTheGroupsTheSelectedResultsInOrderAndHidesTheRejectedTabAndLogsWhenNotLogged()
		{
			int key = Analyse(2, false);
			Host.Launch(M + "NeedsAnalysisViewerApplet", key);
			// Without logging, the rejected tab is never created.
			Assert.Null(Host.Top.FindControl("tpgRejected"));
			Host.Fire("SwapInformationTabPane", "tpgInformation");
			Assert.Equal("DOWNTOWN", Grid("gAssetGroups").Rows.Single().Cells["gcName"].Value);
			Host.Fire("SwapSelectedTabPane", "tpgSelected");
			var rows = Grid("gResult").Rows;
			// Rows come in target-year order, with the 2026 rebuilds before the 2028 overlays.
			Assert.Equal("2026 2026 2028 2028 2028 2028", string.Join(" ", rows.Select(r => r.Cells["gcTargetYear"].Value)));
			// Within a year, the higher cost-benefit comes first. Oak Avenue's 640 ft end scores
			// 52 / 6400 = 0.008125, which beats its 2000 ft start at 52 / 20000 = 0.0026.
			Assert.Equal("RW-002 (2000 - 2640 ft)", rows[0].Cells["gcAsset"].Value);
			Assert.True((double)rows[2].Cells["gcCostBenefit"].Value >= (double)rows[3].Cells["gcCostBenefit"].Value);
			// Zooming a row opens its log viewer. With logging off, only two tabs remain and the
			// error log box is hidden.
			Host.Fire("ZoomRow", "gResult", rows[0].Key.ToString());
			Assert.Equal("NeedsAnalysisLogViewer.aspx", View);
			Assert.Equal(new[] { "tpgResults", "tpgOther" }, Host.CurrentPage.WxControls().OfType<TabPage>().Select(t => t.ID));
			Assert.False(((EditBox)Host.Top.FindControl("ebErrorLog")).Visible);
		}

		[Fact]
		public void RefreshReloadsTheSelectedAndTheRejectedTab()
		{
			int key = Analyse(2, true);
			Host.Launch(M + "NeedsAnalysisViewerApplet", key);
			Host.Fire("SwapSelectedTabPane", "tpgSelected");
			Host.Fire("SwapRejectedTabPane", "tpgRejected");
			Assert.Equal(3, Grid("tpgRejected_gResult").Rows.Count);
			// Removes Oak Avenue's two selected segments and asset 7's rejected one behind the
			// viewer's back. RefreshData must then requery both tabs, going from 6 to 4 selected
			// rows and from 3 to 2 rejected rows.
			Scalar("DELETE FROM NeedsAnalysisSegment WHERE NeedsAnalysis = @p0 AND CompKey IN (3, 7)", key);
			Host.Fire("RefreshData");
			Assert.Equal(4, Grid("tpgSelected_gResult").Rows.Count);
			Assert.Equal(2, Grid("tpgRejected_gResult").Rows.Count);
		}

		[Fact]
		public void AResultsLogShowsTheLoggedValuesPathAndActivitiesAndItsAsset()
		{
			int key = Analyse(3, true);
			Host.Launch(M + "NeedsAnalysisViewerApplet", key);
			Host.Fire("SwapRejectedTabPane", "tpgRejected");
			// RW-004's PCI of 90 is neither below 50 nor below 80, so it reaches no result node
			// and is rejected.
			var rejected = Grid("gResult").Rows.Single(r => (string)r.Cells["gcAsset"].Value == "RW-004 (0 - 2000 ft)");
			Assert.Equal("No decision led to a result node.", rejected.Cells["gcErrorLog"].Value);
			Host.Fire("ZoomRow", "gResult", rejected.Key.ToString());
			Assert.True(((EditBox)Host.Top.FindControl("ebErrorLog")).Visible);
			// The index tab lists the logged input values, and the path tab lists each decision
			// tried with its outcome, in model order.
			Host.Fire("SwapTabPaneRule", "tpgIndex");
			Assert.Equal("90", Grid("gIndexLog").Rows.Single(r => (string)r.Cells["gcName"].Value == "PCI").Cells["gcValue"].Value);
			Host.Fire("SwapTabPaneRule", "tpgPath");
			Assert.Equal("Poor=False Fair=False", string.Join(" ", Grid("gPathLog").Rows.Select(r => r.Cells["gcName"].Value + "=" + r.Cells["gcValue"].Value)));
			// OnShowAsset opens the asset's own viewer, titled like the result row.
			Host.Fire("OnShowAsset");
			Assert.Equal("RoadwayInfoViewerApplet", Host.Top.GetType().Name);
			Assert.Equal("RW-004 (0 - 2000 ft)", Host.Top.WindowTitle);
		}

		[Fact]
		public void FindAndDeleteAnAnalysisWithItsSegmentsResultsAndLogsWhileItsDecisionModelCannotBeDeleted()
		{
			int key = Analyse(3, true);
			Host.Launch(M + "LookupDecisionModelApplet");
			// Count reads the model's key as a number here, and Pick fires the delete on that row.
			Pick("gModels", Count("SELECT DecisionModelKey FROM DecisionModel WHERE Name = 'Pavement'"), "OnDeleteDecisionModel");
			Host.Answer("Ok");
			// The analysis uses Pavement, so deleting the model is refused.
			Assert.Contains("The decision model is in use and cannot be deleted.", Host.Commands.OfType<PageCommand>().Select(c => c.Message));
			Host.Launch(M + "LookupNeedsAnalysisApplet");
			// Deleting with nothing selected asks for a selection first.
			Host.Fire("OnDeleteNeedsAnalysis");
			Assert.Equal("Select the needs analysis to delete.", Host.MessageBox.Text);
			Host.Answer("OK");
			Pick("gAnalysis", key, "OnDeleteNeedsAnalysis");
			Assert.Equal("Delete the selected needs analysis with its results and logs?", Host.MessageBox.Text);
			Host.Answer("Ok");
			Assert.Equal("The needs analysis was deleted.", Host.MessageBox.Text);
			Assert.DoesNotContain(Grid("gAnalysis").Rows, r => (int)r.Key == key);
			// The delete cascades: no segments of the analysis and no orphaned logs remain.
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NeedsAnalysisSegment WHERE NeedsAnalysis = @p0", key));
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NeedsAnalysisLog WHERE NeedsAnalysisResult NOT IN (SELECT NeedsAnalysisResultKey FROM NeedsAnalysisResult)"));
		}

		[Fact]
		public void ThePriorityReportTakesAPickedAnalysisAndListsItsResultsByTargetYearWithSubtotals()
		{
			int key = Analyse(2, false);
			Host.Launch(M + "NeedsAnalysisPriorityApplet");
			Host.Set("ebNeedsAnalysisID", "999");
			Host.Fire("OnNextClick");
			Assert.Equal("There is no needs analysis with this key.", Host.ValidationMessages["ebNeedsAnalysisID"]);
			Host.Fire("OnSelectNeedsAnalysis");
			// The analysis popup allows only a single selection.
			Assert.False(((Grid)Host.Top.FindControl("gAnalysis")).MultiSelect);
			Pick("gAnalysis", key, "OnPopupSelect");
			Assert.Equal(key, Host.Top.GetControlValue("ebNeedsAnalysisID"));
			Host.Fire("OnNextClick");
			Assert.Equal("NextFromNeedsAnalysisPriority.aspx", View);
			var rows = Grid("gReport").Rows;
			// The first line is Oak Avenue's 640 ft end: RECON at 10 per foot costs 6400.
			Assert.Equal("2026 RECON RW-002 (2000 - 2640 ft) 6400", string.Join(" ", new[] { "gcTargetYear", "gcActivity", "gcAsset", "gcCost" }.Select(c => rows[0].Cells[c].Value)));
			// Subtotals are per target year: the 2026 rebuilds give 2640 ft × 10 = 26400, and the
			// 2028 overlays give Main Street's 5280 ft × 2 = 10560.
			Assert.Equal(new object[] { 26400.0, 10560.0 }, rows.Select(r => r.Cells["gcSubTotal"].Value).Where(v => v != null));
			Assert.Equal(8, rows.Count);
		}

		[Fact]
		public void TheTargetYearDistributionWantsOneAssetTypeForLengthsAndChartsTheCostPerYear()
		{
			int key = Analyse(2, false);
			Host.Launch(M + "TargetYearDistributionApplet");
			Host.Fire("OnNextClick");
			Assert.Equal("TargetYearDistribution.aspx", View);
			Host.Set("ebNeedsAnalysisID", key.ToString());
			Host.Set("ddbScaleValues", "Length");
			Host.Fire("OnSelectScaleValue");
			Host.Fire("OnNextClick");
			// The unit-of-measure message is checked in the rendered group box, so the box is
			// rendered to a string first.
			var html = new System.IO.StringWriter();
			Host.CurrentPage.EnableEventValidation = false;
			Host.CurrentPage.FindWxControl("GroupBox1").RenderControl(new System.Web.UI.HtmlTextWriter(html));
			Assert.Contains("Select a unit of measure.", html.ToString());
			Host.Set("ddbUnitOfMeasure", "1");
			Host.Fire("OnNextClick");
			// Summing lengths needs assets of a single type. This analysis mixes types, so Length
			// is refused.
			Assert.StartsWith("The analysis covers assets of several types", Host.MessageBox.Text);
			Host.Answer("OK");
			Host.Set("ddbScaleValues", "Cost");
			Host.Fire("OnNextClick");
			var chart = (BarChart)((ChartControl)Host.CurrentPage.FindWxControl("TargetYearDistributionChart")).Chart;
			Assert.Equal(new[] { "2026", "2028" }, chart.XLabels);
			// Charting cost per year gives the same totals as the priority report's subtotals.
			Assert.Equal(new[] { 26400.0, 10560.0 }, chart.Items[0].Values);
		}

		/// <summary>
		/// Returns an asset's segment start distances within the analysis as whole feet, in
		/// ascending order and joined by spaces, for example "0 2000 3000 5000".
		/// </summary>
		private static string Distances(int analysis, int asset)
		{
			return (string)Scalar("SELECT GROUP_CONCAT(DistFromFt, ' ') FROM (SELECT CAST(DistFromFt AS INTEGER) AS DistFromFt FROM NeedsAnalysisSegment"
				+ " WHERE NeedsAnalysis = @p0 AND CompKey = @p1 ORDER BY DistFromFt)", analysis, asset);
		}
	}
}
