/*
 * Deletes the predictive curve selected in the "gPredictiveCurves" grid of a search view built
 * from the lookup control. OnDeletePredictiveCurve checks the selection and opens a yes/no box
 * whose answer is passed to DeletePredictiveCurve. That method reads the grid's selected key
 * again, loads the curve by it, deletes it and reruns the search so the grid is refreshed.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;
using System;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for Lookup Predictive Curve Applet.
	/// </summary>
	public class LookupPredictiveCurveApplet : SearchApplet
	{
		//================================================================================
		//	Constants
		//================================================================================

		#region "Constants"

		protected const string m_COMPONENT_CURVE = "Welririx.AssetManagement.AssetAnalysis.PredictiveCurve";
		protected const string m_PAGE_LOOKUP = "/PredictiveCurve/LookupPredictiveCurve.ascx";

		#endregion

		//================================================================================
		//	Framework Methods
		//================================================================================

		#region "Framework Methods"

		/// <summary>
		/// Initialization    
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public override Result InitView()
		{
			return base.InitView(false, base.PagePath + m_PAGE_LOOKUP);
		}

		#endregion
		
		//================================================================================
		//	Events
		//================================================================================

		#region "Events"

		/// <summary>
		/// Delete a selected Predictive Curve  
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Welririx.Core.Result OnDeletePredictiveCurve()
		{
			Result result = Result.Success;
			GridState gs = (GridState)GetControlValueContaining("gPredictiveCurves");

			if (gs != null)
			{
				// No selection gives a prompt and exactly one gives a confirmation; with two or
				// more rows selected nothing is shown and Success is returned.
				if (gs.SelectedRows.Count == 0)
				{
					OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectCurveToDelete",this));
				}
				else if (gs.SelectedRows.Count == 1)
				{
					OpenMessageBox(ServerApplication.Strings.LoadLocalString("ConfirmCurveDelete",this), 
						CmdShowMessageBox.MessageBoxType.YES_NO, 
						new EventDelegate(this.DeletePredictiveCurve), 
						CmdShowMessageBox.MessageBoxButton.NO);
				}
			}

			return result;
		}
	
		public Result DeletePredictiveCurve(params object[] vals)
		{
			Result result = Result.Success;

			// The answer's string form must equal the YES button's name, so a NO answer or an
			// empty vals array deletes nothing and returns Success.
			if (vals.Length > 0 && vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.YES.ToString())
			{
				GridState gs = (GridState) GetControlValueContaining("gPredictiveCurves");
				if (gs != null)
				{
					int curKey = Converter.CastToInt(gs.SelectedKey);
					IPredictiveCurve curve = (IPredictiveCurve) NewComponent(m_COMPONENT_CURVE);

					if (curve != null)
					{
						curve.PredictiveCurveKey = curKey;
						result = curve.LoadByKey();

						// A successful load that reports no data leaves the curve undeleted and
						// returns that load result.
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							result = curve.Delete();
							if (result.IsSuccess)
							{
								OpenMessageBox(ServerApplication.Strings.LoadLocalString("CurveDeletedSuccessfully",this));
								// The search result is combined with the delete result, so a
								// failed refresh still shows up in the returned Result.
								result += PerformSearch();
							}
						}
					}
				}
			}

			return result;
		}

		#endregion
	}
}
