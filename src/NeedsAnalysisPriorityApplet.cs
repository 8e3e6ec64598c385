/*
 * Runs a needs analysis priority report over two pages: a selection page where ebNeedsAnalysisID
 * is typed or filled from the needs analysis popup, and a report page that fills the gReport grid.
 * OnNextClick loads the NeedsAnalysis component by that key and shows a validation message when
 * nothing is found. Otherwise it saves the key as NEEDS_ANALYSIS_ID and moves to the report page.
 * InitialLoad runs on both pages and uses the view page name to either restore the key box or
 * build the report, listing rows under target-year subtotals.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Services;
using Welririx.UI.Web.Controls;
using Welririx.Core.Communication;
using Welririx.Core.Communication.Message;
using Welririx.UI.Web.Events;
using Welririx.Collections;
using LayoutConstants=Welririx.UI.Web.Util.LayoutConstants;
using Welririx.Utility;
using Welririx.Utility.Schema;
using Welririx.Common.Components;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Interface;
using Welririx.Search.Interface;

namespace Welririx.AssetManagement.AssetAnalysis
{
    /// <summary>ApplicationServices applet for viewing Needs Analysis Priority Report</summary>
    public class NeedsAnalysisPriorityApplet : VisualApplet
    {

        #region Member Variables
        /// <summary>Declares Page where Applet is located.</summary>
        private const string m_Page = "Reports/NeedsAnalysisPriority.aspx";
        /// <summary>Declares Page where BudgetAnalysisPriority data is viewed.</summary>
        private const string m_ViewReport = "Reports/NextFromNeedsAnalysisPriority.aspx";
        /// <summary>Declares the needs analysis component name.</summary>
        protected const string m_NEEDSANALYSIS = "NeedsAnalysis";
        /// <summary>Declares moniker name for NeedsAnalysis component.</summary>
        protected const string m_COMPONENT_ANALYSIS = "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysis";
        #endregion
        
        //----------------------------------------------------------------------------------------
        #region ***** Applet methods *****
        /// <summary>Calls base class SetDefaultValues to persist widgets properties</summary>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>
        protected override Result SetDefaultValues()
        {
            // Adds nothing to the base defaults, and no component is registered in CompList here.
            return base.SetDefaultValues();
        }

        /// <summary>First called during applet load, loads some initial values</summary>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>
        protected override Result InitialLoad()
        {
            Result myResult = Result.Success;
      
            INeedsAnalysis nal = (INeedsAnalysis)this.CompList.GetByID(m_NEEDSANALYSIS);

            try
            {
                myResult = base.InitialLoad();
                if (myResult.IsSuccess)
                {
                    // On the selection page a saved NEEDS_ANALYSIS_ID pre-fills the key box. It is
                    // saved by InitView(int) or by a successful OnNextClick, so OnPreviousClick
                    // shows the last accepted key.
                    if (this.Page.ViewPage == "NeedsAnalysisPriority.aspx" && this.GetStateValue("NEEDS_ANALYSIS_ID") != null)
                    {
                        this.SetControlValue("ebNeedsAnalysisID", (int)this.GetStateValue("NEEDS_ANALYSIS_ID"));
                    }
                    if (this.Page.ViewPage == "NextFromNeedsAnalysisPriority.aspx")
                    {
                        // On the report page the grid build's Result becomes InitialLoad's result.
                        // Any exception from the load or the build is shown in an error box by the
                        // catch below.
                        myResult = GetReportData();
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }
            return myResult;
        }

        /// <summary>Shows the Applet</summary>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>	
        public override Result InitView()
        {
            Result myResult = Result.Success;
            // Reports success whatever SetViewPage returns.
            this.SetViewPage(this.PagePath + "/" + m_Page);
            return myResult;
        }

        /// <summary>Initialize View with a key</summary>
        /// <param name="intKey"> NeedAnalysisID key</param>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>
        public Result InitView(int intKey)
        {
            Result myResult = Result.Success;
            // Only keys above 1 are saved. A smaller key leaves any earlier NEEDS_ANALYSIS_ID in
            // place and just shows the selection page.
            if (intKey > 1)
            {
                this.SaveStateValue("NEEDS_ANALYSIS_ID", intKey);
            }
            myResult = InitView();
            return myResult;
        }

        /// <summary>Clean up all session variables</summary>
        protected override void CleanUpStateSettings()
        {          
            this.ClearStateValue("NEEDS_ANALYSIS_ID");                  
            base.CleanUpStateSettings();
        }
        #endregion
      
        //----------------------------------------------------------------------------------------
        #region ***** Public Methods *****

        /// <summary>Method to go to Next Screen</summary>
        /// <returns>Result object indicating success or failure</returns>
        public Result OnNextClick()
        {
            Result myResult = Result.Success;

            //Get NeedsAnalysisKey
            int intReportNeedsAnalysisID = Converter.CastToInt(this.GetControlValue("ebNeedsAnalysisID"));

            INeedsAnalysis compNeedsAnalysis = (INeedsAnalysis)NewComponent(m_COMPONENT_ANALYSIS);
            if (compNeedsAnalysis != null)
            {
                compNeedsAnalysis.NeedsAnalysisKey = intReportNeedsAnalysisID;
                myResult = compNeedsAnalysis.LoadByKey();
                // A successful load with no data means no needs analysis has this key, so the page
                // stays put with the InvalidNeedsAnalysisKey message. A failed load matches
                // neither branch, and its Result is returned unchanged.
                if (myResult.IsSuccess && myResult.IsNoDataFound)
                {
                    string name = "InvalidNeedsAnalysisKey";
                    this.SetValidationMessage("ebNeedsAnalysisID", this.LoadLocalString(name, new string[] { name }));
                }
                else if (myResult.IsSuccess && !myResult.IsNoDataFound)
                {
                    
                    // The key is saved only after it has been found, so an unknown entry never
                    // replaces the key that GetReportData reads.
                    this.SaveStateValue("NEEDS_ANALYSIS_ID", intReportNeedsAnalysisID);
                    myResult = this.SetViewPage(this.PagePath + "/" + m_ViewReport);
                }
            }
            return myResult;
        }

        /// <summary>Method to go to Previous Screen</summary>
        /// <returns>Result object indicating success or failure</returns>
        public Result OnPreviousClick()
        {
            Result myResult = Result.Success;
            myResult = this.SetViewPage(this.PagePath + "/" + m_Page);

            return myResult;
        }
        
        /// <summary>Method to get Needs Analysis Priority Report data</summary>
        /// <returns>Result object indicating success or failure</returns>
        private Result GetReportData()
        {
            Result myResult = Result.Success;
            DataSetPager dsp = null;

            //Get NeedsAnalysisKey
            int iNeedsAnalysisKey = (int)this.GetStateValue("NEEDS_ANALYSIS_ID");

            // NEEDS_ANALYSIS_ID is cast straight to int above, so it must have been saved by
            // OnNextClick or InitView(int). Without a gReport control nothing is loaded and
            // success is returned.
            Grid grid = (Grid)this.FindControl("gReport");
            if (grid != null)
            {
                //Add new Report Data
                INeedsAnalysis compAnalysis = (INeedsAnalysis)NewComponent(m_COMPONENT_ANALYSIS);
                compAnalysis.NeedsAnalysisKey = iNeedsAnalysisKey;
                compAnalysis.LoadByKey();
                myResult = compAnalysis.GetNeedsAnalysisPriorityReportData(ref dsp);     
                // A successful call with a null dsp or no rows leaves the grid empty. A failed
                // call is reported as Result.NoDataFound instead of its own Result.
                if (myResult.IsSuccess)
                {
                    if (dsp != null && dsp.Tables[0].Rows.Count > 0)
                    {
                        string rowID = "";                        
                        double subTotal = 0;

                        // Groups are detected by comparing each TARGETYEAR with the previous one.
                        // Starting iChangedYear at the first row's year means no subtotal row
                        // comes before the first group.
                        int iChangedYear = Converter.CastToInt(dsp.Tables[0].Rows[0]["TARGETYEAR"]);

                        foreach (DataRow row in dsp.Tables[0].Rows)
                        {
                            int targetYear = Converter.CastToInt(row["TARGETYEAR"]);
                            double benefitCost = Converter.CastToDouble(row["COSTBENEFIT"]);
                            double cost = Converter.CastToDouble(row["COST"]);
                            string activity = Converter.CastToString(row["ACTCODE"]);
                            int assetKey = Converter.CastToInt(row["COMPKEY"]);

                            IAsset compAsset = (IAsset)NewComponent("Welririx.AssetManagement.Asset");
                            compAsset.AssetKey = assetKey;
                            // Each row loads its asset by COMPKEY, and that load's Result is
                            // combined into myResult with +=.
                            myResult += compAsset.LoadByKey();

                            string assetID;
                            // Assets whose AssetType code is 100 get an ID formatted with the
                            // row's DISTFROMFT and DISTTOFT values. All others use
                            // FormattedAssetId.
                            if (compAsset.AssetType.AssetType == 100)
                            {
                                double fromMeasurement = Converter.CastToDouble(row["DISTFROMFT"]);
                                double toMeasurement = Converter.CastToDouble(row["DISTTOFT"]);
                                assetID = compAsset.GetFormattedAssetID(fromMeasurement, toMeasurement);
                            }
                            else
                            {
                                assetID = compAsset.FormattedAssetId;
                            }                          

                            // A change of target year writes the previous year's subtotal before
                            // the new year's first row. For example, years 2025, 2025, 2026 with
                            // costs 4, 6 and 3 give rows 4, 6, subtotal 10, then 3, and subtotal 3
                            // after the loop.
                            if (iChangedYear != targetYear)
                            {
                                rowID = grid.AddRow();
                                grid.SetCellData(rowID, "gcSubTotal", subTotal);                               
                                subTotal = 0;
                                iChangedYear = targetYear;
                            }

                            rowID = grid.AddRow();                            
                            grid.SetCellData(rowID, "gcTargetYear", targetYear);
                            grid.SetCellData(rowID, "gcBenefitCost", benefitCost);
                            grid.SetCellData(rowID, "gcActivity", activity);
                            grid.SetCellData(rowID, "gcAsset", assetID);
                            grid.SetCellData(rowID, "gcCost", cost);

                            subTotal += cost;
                        }

                        // The last group's subtotal is written after the loop, since no later row
                        // triggers it.
                        rowID = grid.AddRow();
                        grid.SetCellData(rowID, "gcSubTotal", subTotal);                       
                    }
                }
                else
                {
                    myResult = Result.NoDataFound;
                }
            }

            return myResult;
        }
      
        /// <summary>Method to pop up Needs Analysis Popup Applet to display list of Needs Analysis</summary>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>
        public Result OnSelectNeedsAnalysis()
        {
            Result myResult = Result.Success;
            // A single false argument is passed to NeedsAnalysisPopupApplet, and
            // ReturnFromNeedsAnalysis is registered as the delegate for its return.
            myResult += this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisPopupApplet", new EventDelegate(ReturnFromNeedsAnalysis), new object[] {false});
            
            return myResult;
        }

        /// <summary>Method that is going to be called from the Needs Analysis Popup upon selecting row</summary> 
        /// <param name="objs">parameters coming from the Needs Analysis Popup</param>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>
        public Result ReturnFromNeedsAnalysis(params object[] objs)
        {
            Result myResult = Result.Success;
            
            if (objs != null && objs.Length > 0 && objs[0] is GridState)
            {
                GridState state = (GridState)objs[0];
                foreach (GridState.GridRow row in state.SelectedRows)
                {
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        // There is no break here, so every BudgetAnalysisKey-style match, meaning
                        // each NeedsAnalysisKey cell of each selected row, is written in turn and
                        // the last one wins. A first argument that is not a GridState leaves the
                        // box unchanged.
                        if (cell.Column.Bind != null && cell.Column.Bind.ToString() == "NeedsAnalysisKey")
                        {
                            this.SetControlValue("ebNeedsAnalysisID", Converter.CastToInt(cell.Value));
                        }
                    }
                }
            }
            return myResult;
        }
        #endregion
    }
}
