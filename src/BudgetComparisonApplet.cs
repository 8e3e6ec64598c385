using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Charts;

using Welririx.AssetManagement;
namespace Welririx.AssetManagement.AssetAnalysis
{   
	/// <summary>
	/// Compares the budget analyses the user has chosen on one line chart. The selection page
	/// gathers the asset type, inspection index, years and up to 5 analyses. The chart page then
	/// plots them.
	/// </summary>
	public class BudgetComparisonApplet : VisualApplet
	{	
		#region Declarations
		private const string m_BudgetAnalysisCollection = "BudgetAnalysisCollection";
        private const string m_BudgetAnalysisCollection_Moniker = "Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisCollection";
		#endregion
  
		#region Constants
		private const string m_Page = "Reports/BudgetComparison.aspx";
		private const string m_ViewChart = "Reports/NextFromBudgetComparison.aspx";
        
		#endregion

        #region Result SetDefaultValues()
        /// <summary>
        /// Set defaults for the applet's stateID variables.
        /// The StateManager will deal will calls to this applet after the first visit
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            // Add the list of CompareAnalysisBA Key to the state.            
            ArrayList alBAKeys = new ArrayList();
            // Other methods cast this state value to ArrayList and call Contains on it without a
            // null check. It must be in state before any analysis is added or removed.
            SaveStateValue("BUDGET_ANALYSIS_KEYS", alBAKeys);

            // Add a new BudgetAnalysisCollection
            IBudgetAnalysisCollection oBAColl =
                (IBudgetAnalysisCollection)NewComponent(m_BudgetAnalysisCollection_Moniker);
            // This single collection supplies the grid, the validation in OnNextClick and the
            // chart series.
            CompList.Add(oBAColl, m_BudgetAnalysisCollection);
            return result;
        }
        #endregion

        #region Result InitialLoad()
        /// <summary>
		/// Entry point into applet, initial params passed, do not use constructors or new to create
		/// applets or components
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
            try
            {
                // The view page name decides the work. The selection page fills the asset types
                // and takes any analysis chained from the viewer. The chart page builds the chart.
                result = base.InitialLoad();

                // Procede if no error in base method.
                if (result.IsSuccess)
                {
                    // If a view stated.
                    if (this.Page.ViewPage == "BudgetComparison.aspx")
                    {
                        // Load the asset type only when view is 1.
                        if (result.IsSuccess)
                        {
                            result = LoadAssetTypes();
                        }

                        // If chaining, add budget anlaysis to the list.
                        if (result.IsSuccess && GetStateValue("BUDGET_ANALYSIS") != null)
                        {
                            int iBAKey = (int)GetStateValue("BUDGET_ANALYSIS");
                            // The chained key is cleared once added. A later load of the selection
                            // page then does not add back an analysis the user has since removed.
                            result = AddBudgetAnalysisFromInfoViewer(iBAKey);
                            ClearStateValue("BUDGET_ANALYSIS");
                        }
                    }
                    else if (this.Page.ViewPage == "NextFromBudgetComparison.aspx")
                    {
                        // Load the chart.
                        result = LoadChart();
                    }
                }

            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
			
			return result;
		}
		#endregion
  
        #region OVERRIDE InitView()
        /// <summary>
        /// Override the InitView so that it shows the selection page
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            Result result = Result.Success;
            SetViewPage(this.PagePath + "/" + m_Page);
            return result;
        }
        #endregion
        
        #region Result InitView(int intBudgetAnalysis)
        /// <summary>
        /// For chaining
        /// </summary>
        /// <param name="intBudgetAnalysis"></param>
        /// <returns></returns>
        public Result InitView(int intBudgetAnalysis)
        {            
            Result result = Result.Success;
            // Only keys above 1 are stored for chaining. Any other value opens the selection page
            // with nothing preselected.
            if (intBudgetAnalysis > 1)
            {
                SaveStateValue("BUDGET_ANALYSIS", intBudgetAnalysis);                
            }            
            result = InitView();
            return result;
        }
        #endregion

		#region Result CleanUpStateSettings()
		/// <summary>
		/// Cleanup all of the applets state variables.
		/// </summary>
		protected override void CleanUpStateSettings()
		{			
            // Clean all of the variables that have been stored in the state.
            ClearStateValue("BUDGET_ANALYSIS");
			ClearStateValue("ASSET_TYPE");
            ClearStateValue("INDEX");
			ClearStateValue("BUDGET_ANALYSIS_LIST");
			ClearStateValue("YEARS");
            ClearStateValue("BUDGET_ANALYSIS_KEYS");

			base.CleanUpStateSettings();
		}
		#endregion		

        #region Result LoadAssetTypes()
        /// <summary>
        /// Load all of the applicable Asset Types in the asset type dropdown
        /// </summary>
        /// <returns></returns>
        private Result LoadAssetTypes()
        {
            Result result = Result.Success;
            DropDownBox ddb = (DropDownBox)this.FindControl("ddbAssetType");
            if (ddb != null)
            {
                IAssetTypeCollection oATColl = 
                    ServerApplication.NewComponent<IAssetTypeCollection>();                                
                result += oATColl.Load();                
                if (result.IsSuccess)
                {
                    IEnumerable<IAssetType> itr = oATColl.PurchasedAssetTypes;                    
                    // The blank first item leaves the dropdown value "" when nothing is chosen.
                    // OnSelectIndex and OnNextClick both test for that. Every other item's value
                    // is the asset type number as text, ready for Convert.ToInt32.
                    ddb.AddItem(new DropDownItem("", ""));
                    foreach (IAssetType oAT in itr)
                    {
                        DropDownItem item = new DropDownItem(oAT.FullDisplayName,
                            oAT.AssetType.ToString());
                        ddb.AddItem(item);
                    }


                }
            }

            return result;
        }
        #endregion

        #region Result OnSelectIndex()
        /// <summary>
        /// Callstep to invoke the popup applet - AssetConditionIndexInfoApplet
        /// </summary>
        /// <returns></returns>
        public Result OnSelectIndex()
        {
            Result result = Result.Success;

            string strAssetType = (string)GetControlValue("ddbAssetType");
            if (strAssetType != "")
            {
                int iAssetType = Convert.ToInt32(strAssetType);
                result = CallChildApplet("Welririx.AssetManagement.AssetConditionIndexInfoApplet",
                        new EventDelegate(OnIndexPopupClosed), 
                        iAssetType, false);
            }
            else
            {
                this.OpenMessageBox("Select an asset type.");
            }

            return result;
        }
        #endregion

        #region Result OnIndexPopupClosed()
        /// <summary>
        /// Invokes when the Index Popup applet closes
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public Result OnIndexPopupClosed(params object[] vals)
		{
			Result result = Result.Success;

			// Nothing happens unless the popup returns a GridState first. When several rows are
			// selected each one overwrites ebIndex, so the last row wins.
			if (vals != null && vals.Length > 0 && vals[0] is GridState)
			{
				GridState gridState = (GridState)vals[0];
				if (gridState.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow row in gridState.SelectedRows)
					{
						string idx = (string)row.Cells.GetByInternalColumnID("InspectionIndex").Value;
						base.SetControlValue("ebIndex", idx);
					}
				}
				else
				{
					base.OpenMessageBox("Select a record.", CmdShowMessageBox.MessageBoxType.Information);
				}
			}
			return result;
		}
		#endregion

        #region Result LoadChart()
        /// <summary>
        /// Load the Chart with all the budget options
        /// </summary>
        /// <returns></returns>
		private Result LoadChart()
		{
			Result result = Result.Success;

			// Find the Chart Control
			ChartControl chartControl =	(ChartControl)this.FindControl("BudgetComparisionChart");
			if (chartControl != null)
			{
				// Chart Array
				double[][,] data = new double[][,] { };
                
                // LineChart object
				LineChart lineChart = new LineChart();
				chartControl.Chart = lineChart;
				IBudgetAnalysisCollection oBAColl = 
                    (IBudgetAnalysisCollection)CompList.GetByID(m_BudgetAnalysisCollection);
				if (oBAColl != null && oBAColl.Count > 0)
				{	
					// Add all of the line chart items.
					for (int i = 0; i <= oBAColl.Count; i++)
					{
						lineChart.Items.Add(new LineChart.LineChartItem());
					}
					// OnNextClick saves these state values before it switches to this page. The
					// casts need all three to be present.
					int iAssetType = (int)GetStateValue("ASSET_TYPE");
					string strIndex = (string)GetStateValue("INDEX");
					int iYears = (int)GetStateValue("YEARS");

					// Set the chart.
					SetupChart(oBAColl, lineChart);

					// Get the Budget Comparisions data.
					result = oBAColl.GetBudgetComparisionData(iAssetType, strIndex, iYears, ref data);

					// Add the cost points of each of the budget analysis.
					if (result.IsSuccess)
					{
						for (int i = 0; i < data.Length; i++)
						{
							// AGGREGATE COST BY YEAR
							double[,] dTemp = data[i];							
							for (int j = 0; j < dTemp.GetLength(0); j++)
							{
								// Each series row is an (x, y) pair, column 0 on the x axis and
								// column 1 on the y axis. The x labels are formatted as integers.
								lineChart.Items[i].Points.Add(new double[] { dTemp[j, 0], dTemp[j, 1] });															
							}
						}
                    }
                    lineChart.XLabelFormat = LineChart.XLabelFormatType.Integer;
                }				
			}
			return result;
		}
		#endregion
  
        #region Result OnNextClick()
        /// <summary>
        /// Validate all the input that user selected and get the Comparison Data.
        /// </summary>
        /// <returns></returns>
		public Result OnNextClick()
		{
			Result result = Result.Success;

			// Validation flags
			bool bReturn = true;
			int iAssetType = 0;

			// The checks run in a chain, and each runs only if the ones before it passed. So only
			// the first failing field gets a message. ASSET_TYPE and INDEX are saved to state even
			// when a later check fails.
			if (!ValidatePageControls()) return result;
			// >> VALIDATE ASSET TYPE
			if ((string)GetControlValue("ddbAssetType") == "")
			{
				bReturn = false;
				string strMessageKey = "AssetTypeRequired";
                SetValidationMessage("ddbAssetType", LoadLocalString(strMessageKey, strMessageKey));
			}
			else
			{
				iAssetType = Converter.CastToInt(GetControlValue("ddbAssetType"));
				SaveStateValue("ASSET_TYPE", iAssetType);
			}

			// >> VALIDATE INDEX
			if (bReturn)
			{
				string strIndex = Converter.CastToString(GetControlValue("ebIndex"));
				this.SaveStateValue("INDEX", strIndex);
				IAssetInspectionIndex oAII = (IAssetInspectionIndex)this.NewComponent("Welririx.AssetManagement.AssetInspectionIndex");
				if (oAII != null)
				{
					oAII.InspectionIndex = strIndex;                    
					oAII.AssetType.AssetType = iAssetType;
					result = oAII.LoadByID();
					// The index must exist for the chosen asset type. A lookup that succeeds but
					// finds no row rejects it. The LoadByID result becomes the method's result.
					if (result.IsSuccess && result.IsNoDataFound)
					{
						bReturn = false;
						string strMessageKey = "InvalidIndex";
                        SetValidationMessage("ebIndex", LoadLocalString(strMessageKey, strMessageKey));
					}
				}
			}

			// >> VALIDATE YEARS
			if (bReturn)
			{
				int iYears = Converter.CastToInt(GetControlValue("ebYears"));
				// At least 2 years are required.
				if (iYears <= 1)
				{
					bReturn = false;
					string strMessageKey = "InvalidNumberOfYears";
                    SetValidationMessage("ebYears", LoadLocalString(strMessageKey, strMessageKey));
				}
				else
				{
					this.SaveStateValue("YEARS", iYears);
				}
			}

            if (bReturn)
            {
                // >> VALIDATE ANALYSIS (ANALYSIS COUNT)
                IBudgetAnalysisCollection oBAColl = (IBudgetAnalysisCollection)CompList.GetByID(m_BudgetAnalysisCollection);
                if (oBAColl != null)
                {
                    // NO Analysis Selected?
                    if (oBAColl.Count <= 0)
                    {
                        bReturn = false;
                        string strMessageKey = "BudgetAnalysisRequired";                        
                        this.OpenMessageBox(this.LoadLocalString(strMessageKey, strMessageKey));
                    }
                    else if (oBAColl.Count < 1 || oBAColl.Count > 5)
                    {
                        bReturn = false;
                        string strMessageKey = "BudgetAnalysisNumExceeded";                        
                        this.OpenMessageBox(this.LoadLocalString(strMessageKey, strMessageKey));
                    }
                    // More than one Analysis Selected?
                    else if (oBAColl.Count > 1)
                    {
                        IBudgetAnalysisResultCollection oBARColl =
                            (IBudgetAnalysisResultCollection)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResultCollection");
                        if (oBARColl != null)
                        {
                            ArrayList alNAKeys = new ArrayList();
                            ArrayList alBARKeys = new ArrayList();

                            // Iterate through each of the NA and BARs to compare if they're same
                            // This is just the number of N/As in each of the BA.
                            int iField = 0;
                            foreach (IBudgetAnalysis oBA in oBAColl)
                            {
                                // SET ONE BA AT A TIME AND LOAD TO CHECK THE RESULTS ARE IDENTICAL OR NOT
                                int iCurrBAKey = oBA.BudgetAnalysisKey;
                                oBARColl.BudgetAnalysis = iCurrBAKey;
                                // Ordering by needs analysis result lets the key lists be compared
                                // position by position. For example, [4, 7, 9] against [4, 7, 9]
                                // passes. [4, 9] against [4, 7, 9] fails.
                                oBARColl.SetOrderBy("NeedsAnalysisResult", OrderByDirection.Asc);
                                result = oBARColl.Load();
                                if (result.IsSuccess == true && result.IsNoDataFound == false)
                                {
                                    // If it's the first BA in the collection, save it in a arraylist
                                    if (iField == 0)
                                    {
                                        foreach (IBudgetAnalysisResult bar in oBARColl)
                                        {
                                            alNAKeys.Add(bar.NeedsAnalysisResult.NeedsAnalysisResultKey);
                                        }
                                    }

                                    // For every following BA, obtain the NA keys
                                    // and compare them with the first BA's keys.
                                    if (iField > 0)
                                    {
                                        alBARKeys.Clear();
                                        foreach (IBudgetAnalysisResult bar in oBARColl)
                                        {
                                            alBARKeys.Add(bar.NeedsAnalysisResult.NeedsAnalysisResultKey);
                                        }
                                        if (alNAKeys.Count == alBARKeys.Count)
                                        {
                                            for (int i = 0; i < alNAKeys.Count; i++)
                                            {
                                                if ((int)alNAKeys[i] != (int)alBARKeys[i])
                                                {
                                                    bReturn = false;
                                                    // This ends only the inner comparison, and the outer
                                                    // loop goes on to the next analysis. A count
                                                    // mismatch, by contrast, stops the outer loop at
                                                    // once.
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            bReturn = false;
                                            break;
                                        }
                                    }
                                    iField += 1;
                                }
                            }
                            // The selected BAs have different results.
                            if (bReturn == false)
                            {
                                string strMessageKey = "NoIdenticalList";                      
                                this.OpenMessageBox(LoadLocalString(strMessageKey, strMessageKey));
                            }
                            else
                            {
                                this.SaveStateValue("BUDGET_ANALYSIS_LIST", alNAKeys);
                            }
                        }
                    }
                }
            }

			// >> READY TO GO!
			if (bReturn)
			{
                SetViewPage(this.PagePath + "/" + m_ViewChart);
			}
			return result;
		}
		#endregion
        
        #region Result OnSelectBudgetAnalysis()
        /// <summary>
        /// Invokes BudgetAnalysisPopupApplet to let user add a new budget analysis 
        /// to the chart.
        /// </summary>
        /// <returns></returns>
		public Result OnSelectBudgetAnalysis()
		{
			Result result = Result.Success;		
			// The popup returns its grid selection to ReturnFromBudgetAnalysis.
			result += CallChildApplet("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisPopupApplet", 
                new EventDelegate(ReturnFromBudgetAnalysis), true);
			return result;
		}
        #endregion

        #region Result ReturnFromBudgetAnalysis(params object[] objs)
        /// <summary>
        /// Obtains the returning value from BudgetAnalysisPopupApplet and rebuild 
        /// the BudgetAnalysisCollection.
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        public Result ReturnFromBudgetAnalysis(params object[] objs)
		{
			Result result = Result.Success;

            ArrayList alBAKeys =
                    (ArrayList)GetStateValue("BUDGET_ANALYSIS_KEYS");
			// Only the BudgetAnalysisKey cell of each selected row is used, and keys already in
			// the list are skipped. The collection is rebuilt from the stored keys even when no
			// GridState comes back.
			if (objs != null && objs.Length > 0 && objs[0] is GridState)
			{
				GridState gridState = (GridState)objs[0];
				foreach (GridState.GridRow row in gridState.SelectedRows)
				{
					foreach (GridState.GridCell cell in row.Cells)
					{
						if (cell.Column.Bind != null && cell.Column.Bind.ToString().Length > 0 &&
							cell.Column.Bind.ToString() == "BudgetAnalysisKey")
						{
							int iKey = Converter.CastToInt(cell.Value);
                            if (!alBAKeys.Contains(iKey))
                            {
                                alBAKeys.Add(iKey);
                                // Once a row's key is added, the rest of that row's cells are not
                                // examined.
                                break;
                            }							
						}
					}
				}
			}

            // Reload the BA Coll to the chart applet.
            ReloadBudgetAnalysisColl(alBAKeys);

			return result;
		}
        #endregion

        #region SetupChart(IBudgetAnalysisCollection oBAColl, LineChart lineChart)
        /// <summary>
        /// Setup the Chart Control for the budget comparison page
        /// </summary>
        /// <param name="oBAColl"></param>
        /// <param name="lineChart"></param>
        private void SetupChart(IBudgetAnalysisCollection oBAColl, LineChart lineChart)
		{
			// Index 0 is the no-funding baseline, so analysis labels start at index 1. The items
			// must already exist, which LoadChart ensures by creating Count + 1 of them.
			int i = 0;
			lineChart.Items[i++].Label = "No Funding Case";
			foreach (IBudgetAnalysis oBA in oBAColl)
			{
				lineChart.Items[i].Label = 
                    oBA.AssetBudgetDefinition.Description;
				i++;
			}
		}
        #endregion

        #region Result AddBudgetAnalysisFromInfoViewer(int intBudgetAnalysisKey)
        /// <summary>
        /// Add's the selected Budget Analysis to this applet's budget analysis collection
        /// </summary>
        /// <param name="intBudgetAnalysisKey"></param>
        /// <returns></returns>
        private Result AddBudgetAnalysisFromInfoViewer(int intBudgetAnalysisKey)
		{
			// This is accessed from the info Viewer for Budget Analysis so only
			// one key should be selected there
			Result result = Result.Success;

            ArrayList alBAKeys =
                    (ArrayList)GetStateValue("BUDGET_ANALYSIS_KEYS");
            // Add Selected Budget Analysis to List
            if (!alBAKeys.Contains(intBudgetAnalysisKey))
            {
                alBAKeys.Add(intBudgetAnalysisKey);
            }
            // Reload the BA Coll to the chart applet.
            ReloadBudgetAnalysisColl(alBAKeys);
			return result;
		}
        #endregion
        
		#region Result OnPreviousClick()
		/// <summary>
		/// Return to the budget comparison selection page
		/// </summary>
		/// <returns></returns>
		public Result OnPreviousClick()
		{			
			Result result = Result.Success;
            result = SetViewPage(this.PagePath + "/" + m_Page);
			return result;
		}		
		#endregion

        #region Result OnRemoveBudgetAnalysis(params object[] val)
        /// <summary>
        /// Remove the selected budget analysis from the grid and reload
        /// a new chart without the budget analysis.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
		public Result OnRemoveBudgetAnalysis(params object[] val)
		{			
			Result result = Result.Success;

			GridState oGrid = (GridState)GetControlValue("gBudgetAnalysis");
			if (oGrid != null)
			{
                // Get the deleted budget analysis key
				int iBAKey = Converter.CastToInt(oGrid.DeletedKeys[0]);

                // Remove from budgetanalysis colleciton.
                ArrayList alBAKeys =
                    (ArrayList)GetStateValue("BUDGET_ANALYSIS_KEYS");
                if (alBAKeys.Contains(iBAKey))
                {
                    alBAKeys.Remove(iBAKey);
                }

                // Reload the BA Coll to the chart applet.
                result = ReloadBudgetAnalysisColl(alBAKeys);

                // Refresh grid.
                RefreshGrid();
			}
            
            return result;
        }
        #endregion

        #region Result ReloadBudgetAnalysisColl(ArrayList alBAKeys)
        /// <summary>
        /// Reload the stored BA Keys from the given ArrayList to the BudgetAnalysisCollection.
        /// </summary>
        /// <param name="alBAKeys"></param>
        /// <returns></returns>
        private Result ReloadBudgetAnalysisColl(ArrayList alBAKeys)
        {
            Result result = Result.Success;

            // Reload the Budget Analysis Coll to the chart applet.
            IBudgetAnalysisCollection oBAColl =
                (IBudgetAnalysisCollection)CompList.GetByID(m_BudgetAnalysisCollection);
            if (oBAColl != null)
            {
                // Clear old collection.
                oBAColl.Clear();
                                
                foreach (int iBAKey in alBAKeys)
                {
                    // Create new BA and populate.
                    IBudgetAnalysis oNewBA = 
                        (IBudgetAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
                    if (oNewBA != null)
                    {
                        oNewBA.BudgetAnalysisKey = iBAKey;
                        Result loadResult = oNewBA.LoadByKey();
                        if (loadResult.IsSuccess && !loadResult.IsNoDataFound)
                        {
                            result += oBAColl.Add(oNewBA);
                        }
                    }                    
                }

                RefreshGrid();
            }

            return result;
        }
        #endregion

        #region RefreshGrid()
        /// <summary>
        /// Refresh the gBudgetAnalysis grid.
        /// </summary>
        private void RefreshGrid()
        {
            GridState oGrid = (GridState)GetControlValue("gBudgetAnalysis");
            if (oGrid != null)
            {
                // Refreshes the gBudgetAnalysis grid so it shows the rebuilt collection.
                oGrid.Refresh(true);
            }
        }        
        #endregion
    }
}
