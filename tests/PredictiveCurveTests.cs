/*
 * Exercises the predictive curve applets: creating a curve with its points, the viewer's chart and
 * point editing, stepping through search results, and lookup with deletion. StartCurve opens the
 * create applet with a minimum of 0 and the given maximum, then adds points through AddPoint.
 * ChartPoints reads the viewer's single line back as "x,y" strings for comparison with the points.
 * Curves saved by earlier tests stay in the class's shared database, and each test uses names of
 * its own.
 */
using System.Collections.Generic;
using System.Linq;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Charts;
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	public class PredictiveCurveTests : AppletTest
	{
		public PredictiveCurveTests(FreshDatabase db) : base(db) { }

		private GridState Grid(string id) { return (GridState)Host.Top.GetControlValue(id); }

		/// <summary>
		/// With no handler argument, the row goes through the create page's OnRowAdd. Otherwise
		/// InfoAddGridRows fires with those arguments, and the viewer takes them as the grid id.
		/// </summary>
		private void AddPoint(int x, int y, params object[] handler)
		{
			Grid("gPredictiveCurvePoints").NewAddedRow(new Dictionary<string, object> { { "gcXValue", x.ToString() }, { "gcYValue", y.ToString() } });
			Host.Fire(handler.Length == 0 ? "OnRowAdd" : "InfoAddGridRows", handler);
		}

		/// <summary>
		/// xy holds flat x, y pairs, which are read two at a time.
		/// </summary>
		private void StartCurve(string name, string max, params int[] xy)
		{
			Host.Launch(M + "CreatePredictiveCurveApplet");
			Host.Set("EBName", name);
			Host.Set("ebMinYValue", "0");
			Host.Set("ebMaxYValue", max);
			for (int i = 0; i < xy.Length; i += 2) AddPoint(xy[i], xy[i + 1]);
		}

		private List<string> ChartPoints()
		{
			var chart = (LineChart)((ChartControl)Host.CurrentPage.FindWxControl("chCurve")).Chart;
			return chart.Items.Single().Points.Select(p => p[0] + "," + p[1]).ToList();
		}

		[Fact]
		public void CreateRefusesAnOutOfRangePointAndATakenNameAndSavesTheCurveWithItsPoints()
		{
			StartCurve("Pavement", "100", 0, 100, 10, 150);
			// 150 is above the maximum of 100, so the points grid reports the value.
			Assert.Contains("150", Host.ValidationMessages["gPredictiveCurvePoints"]);
			((IPredictiveCurvePoint)Grid("gPredictiveCurvePoints").Source.Cast<object>().First()).YValue = 120;
			Host.Fire("OnRowChange");
			Assert.Contains("120", Host.ValidationMessages["gPredictiveCurvePoints"]);
			// Saving while a point is invalid stays on the create page and writes nothing.
			Host.Fire("OnSavePredictiveCurve");
			Assert.Equal("CreatePredictiveCurve.aspx", View);
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM PredictiveCurve WHERE Name = 'Pavement'"));

			// Raising the maximum to 200 makes both points valid, so the save stores the curve
			// with two point rows linked to it.
			Host.Set("ebMaxYValue", "200");
			Host.Fire("OnSavePredictiveCurve");
			Assert.Equal("PredictiveCurveCreated.aspx", View);
			Assert.Equal(2L, Count("SELECT COUNT(*) FROM PredictiveCurvePoint p JOIN PredictiveCurve c ON c.PredictiveCurveKey = p.PredictiveCurve WHERE c.Name = 'Pavement' AND c.MaxYValue = 200"));
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM PredictiveCurvePoint WHERE PredictiveCurve IS NULL"));

			// A second curve with the same name is refused, and the first stays the only one.
			StartCurve("Pavement", "10");
			Host.Fire("OnSavePredictiveCurve");
			Assert.Equal("A predictive curve with this name already exists.", Host.ValidationMessages["EBName"]);
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PredictiveCurve WHERE Name = 'Pavement'"));
		}

		[Fact]
		public void TheViewerDrawsThePointsRedrawsOnAddAndSavesUnderAFreeName()
		{
			StartCurve("Culverts", "10");
			Host.Fire("OnSavePredictiveCurve");
			StartCurve("Decks", "100", 0, 90, 20, 40);
			Host.Fire("OnSavePredictiveCurve");
			Host.Fire("OpenInfoviewer");
			Assert.Equal("PredictiveCurveViewer.aspx", View);
			var chart = (LineChart)((ChartControl)Host.CurrentPage.FindWxControl("chCurve")).Chart;
			Assert.Equal("Age (years)", chart.XLabel);
			Assert.Equal(new[] { 0d, 0d, 100d }, chart.Zones.Select(z => z.From));
			Assert.Equal(new[] { "0,90", "20,40" }, ChartPoints());

			// In the viewer, a point is added through InfoAddGridRows with the grid id. The chart
			// is redrawn in x order, so 10,60 lands between the others.
			AddPoint(10, 60, "gPredictiveCurvePoints");
			Assert.Equal(new[] { "0,90", "10,60", "20,40" }, ChartPoints());
			Grid("gPredictiveCurvePoints").DeleteRow(Grid("gPredictiveCurvePoints").Rows.Single(r => r.Cells["gcXValue"].Value.Equals(10)).Key.ToString());
			Host.Fire("InfoDeleteGridRows", "gPredictiveCurvePoints");
			Assert.Equal(new[] { "0,90", "20,40" }, ChartPoints());

			Host.Set("EBName", "Culverts");
			Host.Fire("OnSavePredictiveCurve");
			// The viewer's name check has its own wording, which differs from the create page's.
			Assert.Equal("A record with this name already exists.", Host.ValidationMessages["EBName"]);
			Host.Set("EBName", "Bridge decks");
			Host.Fire("OnSavePredictiveCurve");
			Assert.Contains(Host.Commands, c => c is CmdUpdateRecordSuccess);
			// Only the two kept points are saved under the new name.
			Assert.Equal("0,90 20,40", Scalar("SELECT GROUP_CONCAT(XValue || ',' || YValue, ' ') FROM (SELECT p.XValue, p.YValue FROM PredictiveCurvePoint p JOIN PredictiveCurve c ON c.PredictiveCurveKey = p.PredictiveCurve WHERE c.Name = 'Bridge decks' ORDER BY p.XValue)"));
		}

		[Fact]
		public void NextAndPreviousStepThroughTheFoundCurvesAndStayAtTheEnds()
		{
			StartCurve("Step A", "100", 0, 100);
			Host.Fire("OnSavePredictiveCurve");
			StartCurve("Step B", "100", 0, 50, 10, 40);
			Host.Fire("OnSavePredictiveCurve");
			Host.Launch(M + "LookupPredictiveCurveApplet");
			Host.Set("ebCurveID", "Step");
			Host.Fire("PerformSearch");
			// The first found row is Step A.
			Host.Fire("ZoomRow", "gPredictiveCurves", Grid("gPredictiveCurves").Rows[0].Key.ToString());
			// As the viewer's buttons fire them: "InfoNextButtonClicked||false".
			foreach (var step in new[] { "Previous:Step A:0,100", "Next:Step B:0,50 10,40", "Next:Step B:0,50 10,40", "Previous:Step A:0,100" })
			{
				var parts = step.Split(':');
				Host.Fire("Info" + parts[0] + "ButtonClicked", "", "false");
				Assert.Equal(parts[1], ((EditBox)Host.CurrentPage.FindWxControl("EBName")).Text);
				Assert.Equal(parts[2], string.Join(" ", ChartPoints()));
			}
		}

		[Fact]
		public void FindOpensARowAndDeletesTheSelectedCurveAfterTheQuestion()
		{
			StartCurve("Sewer A", "10", 1, 5);
			Host.Fire("OnSavePredictiveCurve");
			StartCurve("Sewer B", "10", 1, 5);
			Host.Fire("OnSavePredictiveCurve");
			int key = (int)(long)Scalar("SELECT PredictiveCurveKey FROM PredictiveCurve WHERE Name = 'Sewer B'");

			Host.Launch(M + "LookupPredictiveCurveApplet");
			Host.Set("ebCurveID", "Sewer B");
			Host.Fire("PerformSearch");
			// The exact name finds one curve, keyed by its PredictiveCurveKey.
			Assert.Equal(key, Grid("gPredictiveCurves").Rows.Single().Key);
			Host.Fire("ZoomRow", "gPredictiveCurves", key.ToString());
			Assert.Equal("PredictiveCurveViewer.aspx", View);
			Host.Fire("CloseView");
			Assert.Equal("LookupPredictiveCurve.ascx", View);

			// Deleting with no selection only asks for one.
			Host.Fire("OnDeletePredictiveCurve");
			Assert.Equal("Select the predictive curve to delete.", Host.MessageBox.Text);
			Grid("gPredictiveCurves").SelectRowByKey(key, true);
			Host.Fire("OnDeletePredictiveCurve");
			Assert.Equal(CmdShowMessageBox.MessageBoxType.YES_NO, Host.MessageBox.Type);
			// After YES the curve leaves the grid and its points go with it, while Sewer A stays.
			Host.Answer("YES");
			Assert.Equal("The predictive curve was deleted.", Host.MessageBox.Text);
			Assert.Empty(Grid("gPredictiveCurves").Rows);
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM PredictiveCurvePoint WHERE PredictiveCurve = @p0", key));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PredictiveCurve WHERE Name = 'Sewer A'"));
		}
	}
}
