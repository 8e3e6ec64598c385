using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.SecurityManagement;
using Welririx.Util;
using Welririx.AssetManagement;
using System.Drawing;
using Welririx.UI.Web.Controls.Charts;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for PredictiveCurveViewerApplet.
	/// </summary>
	public class PredictiveCurveViewerApplet : InfoViewerApplet
	{
		//================================================================================
		//	Constants
		//================================================================================

		#region "Constants"

	    protected const string m_CURVE = "PredictiveCurve";

		protected const string m_COMPONENT_CURVE = "Welririx.AssetManagement.AssetAnalysis.PredictiveCurve";
        protected const string m_COMPONENT_CURVEPOINT = "Welririx.AssetManagement.AssetAnalysis.PredictiveCurvePoint";

        protected const string m_APPLET_INFOVIEWER = "Welririx.AssetManagement.AssetAnalysis.PredictiveCurveViewerApplet";
		protected const string m_PAGE_INFOVIEWER = "/PredictiveCurve/PredictiveCurveViewer.aspx";
		
		#endregion

		//================================================================================
		//	Framework Methods
		//================================================================================

		#region "Framework Methods"

		/// <summary>
		/// SetDefaultValues    
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (CompList != null)
            {
                // Registering the curve under m_CURVE lets InitView, CreateGraph and
                // OnSavePredictiveCurve find it with GetByID.
                IPredictiveCurve curve = (IPredictiveCurve)NewComponent(m_COMPONENT_CURVE);
				if (curve != null)
				{
					CompList.Add(curve, m_CURVE);
				}
			}
			return result;
		}

		/// <summary>
		/// Initialize view based on passied keys from the applet
		/// </summary>    
		/// <param name="PredictiveCurveKey">The Predictive Curve Key</param>
		/// <returns>Welririx.Core.Result</returns>
		public Result InitView(int PredictiveCurveKey)
		{
			Result result = Result.Success;

			// The viewer is set up before the key is applied and loaded. If m_CURVE is not in
			// CompList, the InitInfoViewer result is returned and no window opens.
			result = InitInfoViewer(PredictiveCurveKey, m_CURVE);
			IPredictiveCurve curve = (IPredictiveCurve) CompList.GetByID(m_CURVE);

			if (curve != null)
			{
				curve.PredictiveCurveKey = PredictiveCurveKey;
				result += curve.LoadByKey();

				if (result.IsSuccess)
				{
					// The window opens only when both InitInfoViewer and LoadByKey succeeded. 830
					// by 556 is the window size.
					result = OpenWindow(PagePath + m_PAGE_INFOVIEWER, 830, 556);
				}
			}
			return result;
		}

		/// <summary>
		/// Initialize screen controls for new business object
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			// The graph is built before the base load, and both results are combined.
			result = CreateGraph();
			result += base.InitialLoad();
			return result;
		}
		
		/// <summary>
		/// Refreshes the Graph on the Point Tab when a point has been added 
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result Rule_AddPoint()
		{
			Result result = Result.Success;
			result += CreateGraph();
			return result;
		}

		/// <summary>
		/// Refreshes the Graph on the Point Tab when a point has been changed 
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result Rule_ChangePoint()
		{
			Result result = Result.Success;
			result += CreateGraph();
			return result;
		}

		/// <summary>
		/// Displays the next curve and refreshes the graph.
        /// </summary>
        /// <param name="val">Optional value</param>
        /// <param name="windowClosed">Flag to indicate whether or not the whole Applet is closing</param>
		/// <returns>Welririx.Core.Result</returns>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			// The base call moves to the other curve first, so CreateGraph then reads the curve
			// that is now current.
			result += base.InfoNextButtonClicked(val, windowClosed);
			result += CreateGraph();
			return result;
		}

		/// <summary>
		/// Displays the previous curve and refreshes the graph.
        /// </summary>
        /// <param name="val">Optional value</param>
        /// <param name="windowClosed">Flag to indicate whether or not the whole Applet is closing</param>
		/// <returns>Welririx.Core.Result</returns>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			// The base call moves to the other curve first, so CreateGraph then reads the curve
			// that is now current.
			result += base.InfoPreviousButtonClicked(val, windowClosed);
			result += CreateGraph();
			return result;
		}	

		/// <summary>
		/// Add a row to the grid and reload the Grid Chart control 
		/// </summary>
		/// <param name="grid">The GridState created from the grid</param>
		/// <returns>Welririx.Core.Result</returns>
		protected override Result AddGridRows(GridState grid)
		{
			Result result = Result.Success;
			// The graph is redrawn only when the base grid operation succeeded.
			result = base.AddGridRows(grid);
			if (result.IsSuccess)
			{
				result += CreateGraph();
			}
			return result;
		}

		/// <summary>
		/// Delete selected row in grid 
		/// </summary>
		/// <param name="gs">GridState created from the grid</param>
		/// <returns>Welririx.Core.Result</returns>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result result = Result.Success;
			// The graph is redrawn only when the base grid operation succeeded.
			result = base.DeleteGridRows(gs);
			if (result.IsSuccess)
			{
				result += CreateGraph();
			}
			return result;
		}

		/// <summary>
		/// Add changes to selected rows in the gird 
		/// </summary>
		/// <param name="gs">GridState created from the grid</param>
		/// <returns>Welririx.Core.Result</returns>
		protected override Result UpdateGridRows(GridState gs)
		{
			Result result = Result.Success;
			// The graph is redrawn only when the base grid operation succeeded.
			result = base.UpdateGridRows(gs);
			if (result.IsSuccess)
			{
				result += CreateGraph();
			}
			return result;
		}

		/// <summary>
		/// Event handler for the Graph grid to reload the graph when the grid 
		/// changes in value.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result OnGridPointsChange()
		{
			Result result = Result.Success;
            GridState gs = (GridState)GetControlValue("gPredictiveCurvePoints");			
			// Nothing happens if the grid has no state. The graph is rebuilt only after a
			// successful refresh.
			if (gs != null)
			{
				result += gs.Refresh(true);
				if (result.IsSuccess)
				{
					result += CreateGraph();
				}
			}
			return result;			
		}
		
		/// <summary>
		/// Create an instance of the Charts.LineChart control and add it to the page 
		/// for display. The method adds the necessary data to the Line Chart.   
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result CreateGraph()
		{
			Result result = Result.Success;
            IPredictiveCurve curve = (IPredictiveCurve)CompList.GetByID(m_CURVE);
			if (curve != null)
			{
                // Points are read through a new collection keyed by the curve's key on every call,
                // not taken from the grid control.
                IPredictiveCurvePointCollection points = (IPredictiveCurvePointCollection)NewComponent("Welririx.AssetManagement.AssetAnalysis.PredictiveCurvePointCollection");
                points.PredictiveCurve = curve.PredictiveCurveKey;
                points.Load();
                LineChart chart = new LineChart();
				chart.XLabel = curve.CurveType.XAxisLabel;
				chart.YLabel = curve.CurveType.YAxisLabel;
				// The zones sit at 0, MinYValue and MaxYValue. Only the min zone uses Color.Empty,
				// so the span starting at MinYValue is drawn differently from the grey spans at 0
				// and MaxYValue.
				chart.Zones.Add(new Welririx.UI.Web.Controls.Charts.Chart.Zone("", 0, Color.DarkGray));
				chart.Zones.Add(new Welririx.UI.Web.Controls.Charts.Chart.Zone("min", curve.MinYValue, Color.Empty));
				chart.Zones.Add(new Welririx.UI.Web.Controls.Charts.Chart.Zone("max", curve.MaxYValue, Color.DarkGray));
				chart.XLabelFormat = LineChart.XLabelFormatType.Number;
                // The chart's top matches the curve's MaxYValue, so the max zone lines up with the
                // upper edge of the chart.
                chart.MaxValue = curve.MaxYValue;
                LineChart.LineChartItem grChart = new LineChart.LineChartItem();
				chart.Items.Add(grChart);
                foreach (IPredictiveCurvePoint point in points)
				{
                    grChart.Points.Add(new double[] { point.XValue, point.YValue });
				}
			    // If the chart control exists on this page, it is set directly. Otherwise an
			    // update command for "chCurve" carries the chart to the page.
			    ChartControl chartControl = (ChartControl)FindControl("chCurve");
				if (chartControl != null)
				{
					chartControl.Chart = chart;
				}
				else
				{
					result += Page.AddCommand(new CmdChartUpdate("chCurve", chart));
				}
			}
			return result;
		}

        /// <summary>
        /// Save the Predictive Curve data to the database after checking that its name is unique.
        /// </summary>
        /// <returns>Welririx.Core.Result</returns>
        public Result OnSavePredictiveCurve()
        {
			// Retrieve a handle of the Predictive Curve on screen
			Result result = Result.Success;
			bool valid = true;
			IPredictiveCurve curve = (IPredictiveCurve) CompList.GetByID(m_CURVE);

			if (curve != null)
			{
				// Server side validation
				if (!ValidatePageControls())
				{
					valid = false;
				}

				// Check for a duplicate name by creating a new one in load
				IPredictiveCurve nameCurve = (IPredictiveCurve)NewComponent(m_COMPONENT_CURVE);
				if (nameCurve != null)
				{
					nameCurve.Name = curve.Name;
					result = nameCurve.LoadByID();
					// NoDataFound means no other curve uses the name.
					if (!result.IsNoDataFound)
					{
						// A record found under the same name with the same key is this curve
						// itself, so saving without a rename passes. Only a different key counts
						// as a duplicate.
						if (nameCurve.PredictiveCurveKey != curve.PredictiveCurveKey)
						{
							SetValidationMessage("EBName", ServerApplication.Strings.LoadLocalString("DuplicateName",this));
							valid = false;
						}
					}
				}

				if (valid)
				{
					// Must be set before Update is called.
					curve.ProcessCollectionsRecursively = true;
					result = curve.Update();
					if (result.IsSuccess)
					{
						// The success command is sent only after a successful update.
						result = Page.AddCommand(new CmdUpdateRecordSuccess());
					}
				}                
			}
            return result;
        }
        #endregion
    }
}
