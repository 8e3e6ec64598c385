/*
 * Drives a viewer for a single budget analysis record. SetDefaultValues registers three components
 * in CompList under the constant IDs: the analysis, a funded result collection and a non-funded
 * result collection. Every other method fetches them back by those IDs. InitView loads the
 * analysis by key, stores a "Processing" status and opens the viewer page; InitialLoad then fills
 * the end-year and status fields. SwapTabPaneRule chooses the user control for each tab and loads
 * both result collections for the results tab, while the remaining handlers open child applets
 * keyed by the analysis key and OnClosePage clears the saved state.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.BatchProcessing;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Represents the BudgetAnalysisViewerApplet ...
	/// </summary>
	public class BudgetAnalysisViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		/// <summary>
		/// Applet control constants
		/// </summary>
		protected const string m_ANALYSIS = "BudgetAnalysis";
		/// <summary>
		/// These two IDs hold separate result collections; LoadFundedGrids filters the first with
		/// IsFunded "Y" and the second with "N".
		/// </summary>
		protected const string m_FUNDED = "FundedActivities";
		protected const string m_NONFUNDED = "NonFundedActivities";

		/// <summary>
		/// The path for the Viewer page
		/// </summary>
		protected const string m_PAGE_INFOVIEWER = "/BudgetAnalysis/BudgetAnalysisViewer.aspx";

		#region Business Methods
		/// <summary>
		/// Sets the default values for the object.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			// When CompList is null nothing is registered, so the later GetByID lookups find no
			// components; most callers check the returned component for null.
			if(CompList != null)
			{
				IBudgetAnalysis oBudgetAnalysis = (IBudgetAnalysis)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
				if(oBudgetAnalysis != null) CompList.Add(oBudgetAnalysis, m_ANALYSIS);

				IBudgetAnalysisResultCollection oFundedResults = (IBudgetAnalysisResultCollection)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResultCollection");
				if(oFundedResults != null) CompList.Add(oFundedResults, m_FUNDED);

				// A second instance of the same collection type, so funded and non-funded results
				// are loaded and held independently.
				IBudgetAnalysisResultCollection oNonFundedResults = (IBudgetAnalysisResultCollection)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResultCollection");
				if(oNonFundedResults != null) CompList.Add(oNonFundedResults, m_NONFUNDED);
			}

			return result;
		}

		/// <summary>
		/// Initializes the viewer page with the object that is defined by the ID
		/// attribute
		/// </summary>
		/// <param name="AnalysisKey">ID attribute</param>
		/// <returns>A Result object</returns>
		public Welririx.Core.Result InitView(int AnalysisKey)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			//initialize infoviewer
			result      = this.InitInfoViewer(AnalysisKey, m_ANALYSIS);
			// If no analysis component is registered, the method returns the InitInfoViewer result
			// and no window opens.
			IBudgetAnalysis oAnalyzer = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
			if(oAnalyzer != null)
			{
				//load data
				oAnalyzer.BudgetAnalysisKey = AnalysisKey;
				// The load result is added to the init result, so the window opens only when both
				// succeeded.
				result      += oAnalyzer.LoadByKey();
				if(result.IsSuccess)
				{
                    // This "Status" value is removed again by CleanUpStateSettings when the page
                    // closes.
                    this.SaveStateValue("Status", "Processing");
                    result = this.OpenWindow(this.PagePath + m_PAGE_INFOVIEWER, 850, 686);
				}
			}

			return result;
		}

		protected override Result InitialLoad(string ID)
		{
			Result result = Result.Success;

			try
			{
				result = base.InitialLoad(ID);

				IBudgetAnalysis oAnalysis = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
				if(oAnalysis != null)
				{
					// set end year text field
					EditBox ebEndYear = (EditBox)this.FindControl("ebEndYear");
					if(ebEndYear != null)
					{
						// The end year is inclusive: a beginning year of 2020 and a budget period
						// of 5 give 2020 + 5 - 1 = 2024, covering 2020 to 2024.
						int endYear = oAnalysis.BeginningAnalysisYear + oAnalysis.AssetBudgetDefinition.BudgetPeriod -1;
						ebEndYear.Text = endYear.ToString();
					}

					// set status text box
					result += SetStatusField(oAnalysis);
				}
			}
			catch(Exception e)
			{
				// Exceptions are shown in an error box and not rethrown, so the caller gets
				// whatever result was assigned before the throw.
				this.OpenErrorBox(e);
			}

			return result;
		}

		/// <summary>
		/// Sets the status box by comparing how many non-failed needs analysis results exist for
		/// the linked needs analyses with how many budget analysis results exist for this analysis.
		/// </summary>
		private Result SetStatusField(IBudgetAnalysis oAnalysis)
		{
			Result result = Result.Success;

			EditBox ebStatus = (EditBox)this.FindControl("ebStatus");
			if(ebStatus != null)
			{
				int nNeedsCount = 0;
				int nResultCount = 0;

				// Collects the key of every linked needs analysis so they can be matched with a
				// single In comparison below.
				System.Collections.ArrayList needsKeys = new System.Collections.ArrayList();

				foreach(IBudgetAnalysisNeedsLink link in oAnalysis.BudgetAnalysisNeedsLinks)
				{
					needsKeys.Add(link.NeedsAnalysis.NeedsAnalysisKey);
				}

				// With no links both counts stay 0, and the check further down (0 >= 0) shows
				// "Completed".
				if(needsKeys.Count>0)
				{
					INeedsAnalysisResultCollection oNeeds = (INeedsAnalysisResultCollection)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisResultCollection");
					if(oNeeds !=null)
					{
						Welririx.Core.Data.DBOperativeCollection where = new Welririx.Core.Data.DBOperativeCollection();
						where.Add(new Welririx.Core.Data.IDOperativeByCommonID("AssetManagement.AssetAnalysis","NeedsAnalysisResult.NeedsAnalysisSegment.NeedsAnalysis", Welririx.Core.Data.ComparisonOperator.In, needsKeys));
                        where.Add(new Welririx.Core.Data.IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.Failed", Welririx.Core.Data.ComparisonOperator.EqualTo, "N"));

						// Loads only results whose needs analysis key is in the list and whose
						// Failed flag is "N"; the loop below counts them by enumeration.
						result += oNeeds.Load(where);

						foreach(INeedsAnalysisResult oNeed in oNeeds)
						{
							nNeedsCount ++;
						}
					}

					IBudgetAnalysisResultCollection oResults = (IBudgetAnalysisResultCollection)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResultCollection");
					if(oResults != null)
					{
						// No IsFunded filter is set here, so funded and non-funded results for
						// this analysis are both counted.
						oResults.BudgetAnalysis = oAnalysis.BudgetAnalysisKey;

						result += oResults.Load();
						
						foreach(IBudgetAnalysisResult oResult in oResults)
						{
							nResultCount ++;
						}
					}
				}

				// For example, 10 needs results and 8 budget results show "Processing", while 10
				// and 10 show "Completed".
				if(nResultCount >= nNeedsCount)
				{
					string status = "Completed";

					ebStatus.Text = this.LoadLocalString(status, status);
				}
				else
				{
					string status = "Processing";

					ebStatus.Text = this.LoadLocalString(status, status);
				}
			}

			return result;
		}

		/// <summary>
		/// keys[0] must be the tab pane ID; an unknown ID leaves the layout empty, skips FillTab
		/// and returns NoDataFound.
		/// </summary>
		public Result SwapTabPaneRule(params object[] keys)
		{
			Welririx.Core.Result result  = Welririx.Core.Result.NoDataFound;

			try
			{
				string sLayout = "";
				IBudgetAnalysis oAnalysis = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
			
				//The tab pane id is the 1st element of the keys
				string sTabPaneID = (string)(keys[0]);
				switch(sTabPaneID)
				{
					case "tpgInformation":
						sLayout = "/BudgetAnalysis/BudgetAnalysisViewerInfo.ascx";
						break;
					case "tpgResults":
						sLayout = "/BudgetAnalysis/BudgetAnalysisViewerResults.ascx";
						//load grids contents
						if(oAnalysis != null)
						{
							// The results tab loads both result collections before the tab is
							// filled, so its grids have data to show.
							result += this.LoadFundedGrids(oAnalysis);
						}
						break;
					default:
						break;
				}
			
				//fill the tab
				if(sLayout.Length > 0 && sLayout != null)
				{
					// FillTab's result replaces the result accumulated so far.
					result = this.FillTab(this.VContext.SourceID, sTabPaneID, this.PagePath + sLayout);
				}
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}
			return result;
		}

		public Result RefreshProcessingDetails()
		{
			Result result = Result.Success;

			return result;
		}

		public Result OnReRunAnalysis()
		{
			Result result = Result.Success;

			try
			{
				IBudgetAnalysis oAnalysis = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
				
				// Passes the analysis key so the initiate applet works on this same analysis.
				result = result + this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.InitiateBudgetAnalysisApplet", null, oAnalysis.BudgetAnalysisKey);
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}

		public Result OnClosePage()
		{
			Result result = Result.Success;

			try
			{
				//close this applet
				this.CleanUpStateSettings();
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}

		public Result OpenBudgetIDViewer()
		{
			Result result = Result.Success;

			IBudgetAnalysis oAnalysis = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
			if(oAnalysis != null)
			{
				// Opens the definition viewer with the key of the budget definition attached to
				// this analysis.
				this.OpenApplet("Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinitionViewerApplet", oAnalysis.AssetBudgetDefinition.AssetBudgetDefinitionKey);
			}

			return result;
		}

		public Result OnOpenLogViewer(int ResultKey)
		{
			Result result = Result.Success;

			result = this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisLogViewerApplet", null, ResultKey);

			return result;
		}
		#endregion

		#region Utility Methods
		protected override void CleanUpStateSettings()
		{
			// Base cleanup runs first, then the "Status" value stored by InitView is cleared.
			base.CleanUpStateSettings();

			this.ClearStateValue("Status");
		}

		/// <summary>
		/// Points both registered result collections at this analysis, splits them by IsFunded "Y"
		/// and "N", and adds each load result to the returned result.
		/// </summary>
		private Result LoadFundedGrids(IBudgetAnalysis oAnalysis)
		{
			Result result = Result.Success;

			IBudgetAnalysisResultCollection oFunded = (IBudgetAnalysisResultCollection)this.CompList.GetByID(m_FUNDED);
			if(oFunded != null)
			{
				oFunded.BudgetAnalysis = oAnalysis.BudgetAnalysisKey;
				oFunded.IsFunded = "Y";

				result += oFunded.Load();
			}

			IBudgetAnalysisResultCollection oNonFunded = (IBudgetAnalysisResultCollection)this.CompList.GetByID(m_NONFUNDED);
			if(oNonFunded != null)
			{
				oNonFunded.BudgetAnalysis = oAnalysis.BudgetAnalysisKey;
				oNonFunded.IsFunded = "N";

				result += oNonFunded.Load();
			}

			return result;
		}
		#endregion

		#region Utility Functions		
        /// <summary>
        /// This method and the two after it share one pattern: the child applet is called with the
        /// analysis key only when the analysis component exists; otherwise Success is returned.
        /// </summary>
        public Result BudgetYearDistribution()
        {
            Result result = Result.Success;

            IBudgetAnalysis oAnalysis = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
            if (oAnalysis != null)
            {
                result = this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.BudgetYearDistributionApplet", null, oAnalysis.BudgetAnalysisKey);
            }

            return result;
        }

        public Result AnnualRehabilitation()
        {
            Result result = Result.Success;

            IBudgetAnalysis oAnalysis = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
            if (oAnalysis != null)
            {
                result = this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.AnnualRehabilitationApplet", null, oAnalysis.BudgetAnalysisKey);
            }

            return result;
        }

        public Result BudgetComparison()
        {
            Result result = Result.Success;

            IBudgetAnalysis oAnalysis = (IBudgetAnalysis)this.CompList.GetByID(m_ANALYSIS);
            if (oAnalysis != null)
            {
                result = this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.BudgetComparisonApplet", null, oAnalysis.BudgetAnalysisKey);
            }

            return result;
        }
		#endregion
	}
}
