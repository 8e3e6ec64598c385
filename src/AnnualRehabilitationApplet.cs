/*
 * Runs an annual rehabilitation report for one budget analysis across three pages: a selection
 * page and two report pages that fill the gReport grid. The key is entered in
 * ebBudgetAnalysisResultID, either typed or chosen in the popup, whose return handlers copy its
 * BudgetAnalysisKey cell there. OnNextClick checks the key by loading the BudgetAnalysis
 * component, then switches to the page that matches cbSummarized. BUDGET_ANALYSIS_KEY carries the
 * key between pages and must be saved before a report page loads, because both display methods
 * cast it straight to int. InitialLoad runs on each page and picks its work from the current view
 * page name.
 */
using System;
using System.Data;
using System.Collections;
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
    /// <summary>ApplicationServices applet for viewing Annual Rehabilitation Report.</summary>
   public class AnnualRehabilitationApplet :VisualApplet
   {
        
      #region Member Variables
      /// <summary>Declares Page where Applet is located.</summary>
      private const string m_Page = "Reports/AnnualRehabilitation.aspx";
      /// <summary>Declares Page where Annual Rehab.Report for Summarized Act is located.</summary>
      private const string m_ViewPageWithSummarized = "Reports/AnnualWithSummarizedAct.aspx";
      /// <summary>Declares Page where Annual Rehab.Report for Not Summarized Act is located.</summary>
      private const string m_ViewPageWithoutSummarized = "Reports/AnnualWithoutSummarizedAct.aspx";
     /// <summary>Declare BudgetAnalysisResults component name.</summary>
      private const string m_BudgetAnalysisResults = "BudgetAnalysisResults";
     /// <summary>Declare BudgetAnalysisResults component moniker name.</summary>
      private const string m_BudgetAnalysisResults_Moniker = "Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResultCollection";
      #endregion
      
      //----------------------------------------------------------------------------------------
      #region ***** Applet methods *****

     /// <summary>Sets default values and BudgetAnalysisResults.</summary>
      /// <returns>Welririx.Core.Result object representing success or failure.</returns>   
      protected override Result SetDefaultValues()
      {
         Result myResult = base.SetDefaultValues();

         //Cache the Budget Analysis Result component.
         IBudgetAnalysisResultCollection bars = (IBudgetAnalysisResultCollection)NewComponent(m_BudgetAnalysisResults_Moniker);
         // The component is registered in CompList under m_BudgetAnalysisResults, the name
         // CompList.GetByID looks components up by. When NewComponent returns null nothing is
         // registered and the base result is still returned.
         if (bars != null)
         {
            CompList.Add(bars, m_BudgetAnalysisResults);
         }

         return myResult;
      }


      /// <summary>First called during applet load, loads some initial values</summary>
      /// <returns>Welririx.Core.Result object representing success or failure</returns>
      protected override Result InitialLoad()
      {
          Result myResult;

          myResult = Result.Success;

          try
          {
              myResult = base.InitialLoad();
              if (myResult.IsSuccess)
              {
                  // Page-specific work runs only after a successful base load. One applet serves
                  // all three pages, so the view page name decides between restoring the key on
                  // the selection page and filling the grid on a report page.
                  if (this.Page.ViewPage == "AnnualRehabilitation.aspx")
                  {
                      // BUDGET_ANALYSIS_KEY is saved by InitView(int) or by an earlier
                      // OnNextClick. When it is present it pre-fills the key box, so coming back
                      // through OnPreviousClick shows the key last submitted.
                      if (this.GetStateValue("BUDGET_ANALYSIS_KEY") != null)
                      {
                          this.SetControlValue("ebBudgetAnalysisResultID", (int)this.GetStateValue("BUDGET_ANALYSIS_KEY"));
                      }
                  }
                  else if (this.Page.ViewPage == "AnnualWithSummarizedAct.aspx")
                  {
                      // The display methods' Results are not assigned to myResult, so InitialLoad
                      // returns the base load's result whether or not report rows were found.
                      DisplayAnnualRehabilitationWithSummarizedAct();
                  }
                  else if (this.Page.ViewPage == "AnnualWithoutSummarizedAct.aspx")
                  {
                      DisplayAnnualRehabilitationWOSummarizedAct();
                  }
              }  
          }
          catch(Exception e)
          {
              // An exception from the base load or from either display method is shown in an error
              // box instead of propagating. myResult keeps the last value assigned to it.
              this.OpenErrorBox(e);
          }  
          return myResult;
      }

      /// <summary>Shows the Applet</summary>
      /// <returns>Welririx.Core.Result object representing success or failure</returns>	
      public override Result InitView()
      {
          Result myResult = Result.Success;
          // This overload reports success whatever SetViewPage returns, unlike OnNextClick and
          // OnPreviousClick, which pass its Result back.
          this.SetViewPage(this.PagePath + "/" + m_Page);
          return myResult;
      }

      /// <summary>Initialize View with a key</summary>
      /// <param name="intKey"> BudgetAnalysisKey key</param>
      /// <returns>Welririx.Core.Result object representing success or failure</returns>
      public Result InitView(int intKey)
      {
          Result myResult = Result.Success;

          // Only keys above 1 are saved. InitView(1) or InitView(0) leaves any earlier
          // BUDGET_ANALYSIS_KEY in state and just shows the selection page.
          if (intKey > 1)
          {
              this.SaveStateValue("BUDGET_ANALYSIS_KEY", intKey);
          }
          myResult = InitView();
          return myResult;
      }

      /// <summary>Clean up all session variables</summary>
      protected override void CleanUpStateSettings()
      {            
          // Removes each state value this applet keeps before the base cleanup runs.
          this.ClearStateValue("BUDGET_ANALYSIS_KEY");
          this.ClearStateValue("SUMMARIZED_BY_ACT");
          this.ClearStateValue("DATASET");
          base.CleanUpStateSettings();
      }
      #endregion
      
      //----------------------------------------------------------------------------------------
      #region ***** Public Methods *****
      /// <summary>Method to pop up Budget Analysis Popup Applet to display list of BudgetAnalysisResults</summary>
      /// <returns>Welririx.Core.Result object representing success or failure</returns>
      public Result OnSelectBudgetAnalysisResult()
      {
          Result myResult = Result.Success;
          // The single false argument matches the popup's InitView(bool bMultiSelect) overload,
          // which stores it as MULTI_SELECT and applies it to the gBudgetAnalysis grid.
          // ReturnFromBudgetAnalysisPopup is registered as the delegate for the popup's return.
          myResult += this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisPopupApplet", new EventDelegate(ReturnFromBudgetAnalysisPopup), new object[] {false});
          return myResult;

      }

      /// <summary>Method that is going to be called from the Budget Analysis Popup upon selecting row</summary> 
      /// <param name="objs">parameters coming from the Budget Analysis Popup</param>
      /// <returns>Welririx.Core.Result object representing success or failure</returns>
      public Result ReturnFromBudgetAnalysisPopup(params object[] objs)
      {
          Result myResult = Result.Success;

          // Only a GridState in the first argument is handled. Null, an empty array or any other
          // object leaves the key box unchanged and still returns success.
          if (objs != null && objs.Length > 0 && objs[0] is GridState)
          {
              GridState state = (GridState)objs[0];
              foreach (GridState.GridRow row in state.SelectedRows)
              {
                  foreach (GridState.GridCell cell in row.Cells)
                  {
                      // The key cell is found by its Bind text. The break leaves only the cell
                      // loop, so when several rows are selected each one overwrites the box and
                      // the last selected row wins.
                      if (cell.Column.Bind != null && cell.Column.Bind.ToString().Length > 0 && cell.Column.Bind.ToString() == "BudgetAnalysisKey")
                      {
                          int budgetAnalysisKey = Converter.CastToInt(cell.Value);
                          this.SetControlValue("ebBudgetAnalysisResultID", budgetAnalysisKey);
                          break;
                      }
                  }
              }
          }

          return myResult;
      }

      /// <summary>Method to go to Next Screen</summary>
      /// <returns>Result object indicating success or failure</returns>
      public Result OnNextClick()
      {
          Result myResult = Result.Success;

          //Get BudgetAnalysisResultKey
          int intReportBudgetAnalysisID = Converter.CastToInt(this.GetControlValue("ebBudgetAnalysisResultID"));
          // The key and the checkbox state are saved before the key is validated. An unknown key
          // therefore still replaces BUDGET_ANALYSIS_KEY while the page stays on the selection
          // view.
          this.SaveStateValue("BUDGET_ANALYSIS_KEY", intReportBudgetAnalysisID);
          // Convert.ToBoolean turns a null control value into false, which selects the report page
          // without summarized activities.
          bool bSummarizedByAct = Convert.ToBoolean(this.GetControlValue("cbSummarized"));
          this.SaveStateValue("SUMMARIZED_BY_ACT", bSummarizedByAct);

          // If NewComponent returns null the method returns success and the view page does not
          // change.
          IBudgetAnalysis compBudgetAnalysis = (IBudgetAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
          if (compBudgetAnalysis != null)
          {
              compBudgetAnalysis.BudgetAnalysisKey = intReportBudgetAnalysisID;
              myResult = compBudgetAnalysis.LoadByKey();
              // A successful load with no data means no budget analysis has this key, so the
              // InvalidBudgetAnalysisKey message is shown under the box. A failed load matches
              // neither branch, and its Result is returned without changing the page.
              if (myResult.IsSuccess && myResult.IsNoDataFound)
              {
                  string name = "InvalidBudgetAnalysisKey";
                  this.SetValidationMessage("ebBudgetAnalysisResultID", this.LoadLocalString(name, new string[] { name }));
              }
              else if (myResult.IsSuccess && !myResult.IsNoDataFound)
              {
                  // cbSummarized decides which report page follows. That page's InitialLoad then
                  // builds the grid from the key saved above.
                  if (bSummarizedByAct)
                  {
                      myResult = this.SetViewPage(this.PagePath + "/" + m_ViewPageWithSummarized);     
                  }
                  else
                  {
                      myResult = this.SetViewPage(this.PagePath + "/" + m_ViewPageWithoutSummarized);                    
                  }
              }
          }

          return myResult;
      }
      
      /// <summary>Display Annual Rehabilitation Report WithOut Summarized Act</summary>
      /// <returns>Result object indicating success or failure</returns>
      private Result DisplayAnnualRehabilitationWOSummarizedAct()
      {
          Result myResult = Result.Success;
          DataSetPager dsp = null;
         
          //Get BudgetAnalysIsKey
          int intReportBudgetAnalysisID = (int)this.GetStateValue("BUDGET_ANALYSIS_KEY");
          // The key saved in state selects the BudgetAnalysis component. After loading it by key,
          // the component returns the report rows in dsp.
          IBudgetAnalysis compBudgetAnalysis = (IBudgetAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
          compBudgetAnalysis.BudgetAnalysisKey = intReportBudgetAnalysisID;
          compBudgetAnalysis.LoadByKey();
          myResult = compBudgetAnalysis.GetAnnualRehabReportDataWOSummarizedAct(ref dsp);
          // Only a successful call that found data reaches the grid. Otherwise its Result is
          // returned and the grid is left empty.
          if (myResult.IsSuccess && !myResult.IsNoDataFound)
          {
              Grid grid = (Grid)this.FindControl("gReport");
              
              if (grid != null && dsp.Tables[0].Rows.Count > 0)
              {
                  string rowID = "";
                  double subTotal = 0;
                 
                  // Rows are grouped by comparing each FUNDINGYEAR with the previous one, so a
                  // year split into two separate runs gets two subtotals. Starting iChangedYear at
                  // the first row's year keeps a subtotal row from appearing before the first
                  // group.
                  int iChangedYear = Converter.CastToInt(dsp.Tables[0].Rows[0]["FUNDINGYEAR"]);

                  foreach (DataRow row in dsp.Tables[0].Rows)
                  {
                      int fundingYear = Converter.CastToInt(row["FUNDINGYEAR"]);
                      int targetYear = Converter.CastToInt(row["TARGETYEAR"]);
                      double cost = Converter.CastToDouble(row["COST"]);
                      string activity = Converter.CastToString(row["ACTCODE"]);
                      string assetID = Converter.CastToString(row["UNITID"]);
                      string assetTypeDesc = "";
                      int assetKey = Converter.CastToInt(row["COMPKEY"]);
                      // Each row loads its asset by COMPKEY. When that load fails or finds
                      // nothing, the raw UNITID is shown and the asset type stays empty.
                      IAsset compAsset = this.NewComponent<IAsset>();
                      compAsset.AssetKey = assetKey;
                      Result assetResult = compAsset.LoadByKey();
                      if (assetResult.IsSuccess && !assetResult.IsNoDataFound)
                      {
                          assetID = compAsset.GetFormattedAssetID();
                          assetTypeDesc = compAsset.AssetType.Description;
                      }                     
                      
                      // The finished year's subtotal row is added before the first row of the new
                      // year. For example, costs 10 and 5 in 2020 then 7 in 2021 give rows 10, 5,
                      // subtotal 15, then 7, and a final subtotal of 7 after the loop.
                      if (iChangedYear != fundingYear)
                      {                        
                          rowID = grid.AddRow();
                          grid.SetCellData(rowID, "gcSubTotal", subTotal);
                          subTotal = 0;
                          iChangedYear = fundingYear;
                      }


                      rowID = grid.AddRow();
                      grid.SetCellData(rowID, "gcBudgetYear", fundingYear);
                      grid.SetCellData(rowID, "gcTargetYear", targetYear);
                      grid.SetCellData(rowID, "gcActivity", activity);
                      grid.SetCellData(rowID, "gcAsset", assetID);
                      grid.SetCellData(rowID, "gcAssetType", assetTypeDesc);      
                      grid.SetCellData(rowID, "gcCost", cost);

                      // subTotal holds only the current year's costs, because it was reset at the
                      // last year change.
                      subTotal += cost;                       
                  }
             
                  // The last year's subtotal has to be written after the loop, since no later row
                  // triggers it.
                  rowID = grid.AddRow();
                  grid.SetCellData(rowID, "gcSubTotal", subTotal);
              }        
          }

          return myResult;
      
      }

      /// <summary>Add/move each data rows in the DataSet for Annual Rehabilitation Act Activities to the Grid</summary>
      /// <param name="grid">Grid Control</param>
      /// <param name="currentRow">First Row in the Dataset</param>      
      /// <param name="nextRow">Next Row in the Dataset</param>
      /// <param name="subTotal">subTotal so far for grouping</param>
      private void AddRehabilitationWithSummarizedActToGrid(Grid grid, DataRow currentRow, DataRow nextRow, ref double subTotal, ref double activityTotal)
      {
          string rowID = "";
          SummarizedActivityRecord currentRecord = new SummarizedActivityRecord(currentRow);
          SummarizedActivityRecord nextRecord = null;

          // Each call handles one row and uses the next row to find where a run of equal funding
          // year and activity ends, writing at most one record per run. subTotal sums the current
          // year and activityTotal the current activity within it. Both include this row's cost
          // before any check.
          subTotal += currentRecord.cost;
          activityTotal += currentRecord.cost;

          if (nextRow != null)
          {
              nextRecord = new SummarizedActivityRecord(nextRow);
              // Example with rows (2020,A,10), (2020,A,5), (2020,B,3), (2021,A,7). The first row
              // writes nothing. The second ends A and writes it with 15. The third ends 2020,
              // writing B with 3 and a subtotal row of 18 labeled 2020. The last writes A with 7
              // and a final subtotal of 7.
              if (currentRecord.fundingYear != nextRecord.fundingYear)
              {
                  // The record written carries the fields of the run's last row, with its subTotal
                  // replaced by the activity total. Both totals then restart for the new year.
                  currentRecord.subTotal = activityTotal;
                  currentRecord.AddToGrid(grid);
                  rowID = grid.AddRow();
                  grid.SetCellData(rowID, "gcSubTotal", subTotal);
                  grid.SetCellData(rowID, "gcBudgetYear", currentRecord.fundingYear.ToString());
                  subTotal = 0;
                  activityTotal = 0;
              }
              else if (currentRecord.activity != nextRecord.activity)
              {
                  // Same year but a new activity: only the activity total is written and reset,
                  // while subTotal keeps growing for the year.
                  currentRecord.subTotal = activityTotal;
                  currentRecord.AddToGrid(grid);
                  activityTotal = 0;
              }
          }
          else
          {
              // With no next row this is the last record, so the final activity and a closing
              // subtotal row are written. Unlike a year change, this subtotal row gets no
              // gcBudgetYear.
              currentRecord.subTotal = activityTotal;
              currentRecord.AddToGrid(grid);                
              rowID = grid.AddRow();
              grid.SetCellData(rowID, "gcSubTotal", subTotal);
          }
      }

      /// <summary>Add Data Rows in the DataSet for Annual Rehabilitation Act Activities to the Grid</summary>
      /// <param name="grid">Grid Control</param>
      /// <param name="table">Temporary DataTable</param>
      /// <param name="data">IEnumerator for DataSet</param>
      /// <param name="currentRow">Current DataRow</param>
      /// <param name="subTotal">subTotal so far for grouping</param>
      private DataRow AddRehabilitationWithSummarizedAct(Grid grid, DataTable table, IEnumerator data, DataRow currentRow, ref double subTotal, ref double activityTotal)
      {
          DataRow nextRow = null;

          // Each call advances the shared enumerator by one row and returns a copy of the row now
          // under it, which the caller passes back as currentRow. Null is returned once the last
          // row has been handled.
          bool moveNext = data.MoveNext();

          // Only the first call arrives with currentRow null. It copies the first row and advances
          // again so that nextRow can be the second. With a single row the second MoveNext is
          // false, nextRow stays null, and that row is written as the final record.
          if (moveNext && currentRow == null)
          {
              currentRow = table.NewRow();
              // NewRow builds a row with table's columns without adding it to table, and assigning
              // ItemArray copies the values into it.
              currentRow.ItemArray = ((DataRow)data.Current).ItemArray;
              moveNext = data.MoveNext();
          }

          if (moveNext)
          {
              // Here nextRow is the enumerated row itself and is used only to compare years and
              // activities.
              nextRow = data.Current as DataRow;
          }

          AddRehabilitationWithSummarizedActToGrid(grid, currentRow, nextRow, ref subTotal, ref activityTotal);
          // After the grid call, the row under the enumerator is copied to become the next call's
          // currentRow. When the enumerator is exhausted, null is returned and the caller's loop
          // stops.
          if (moveNext)
          {
              nextRow = table.NewRow();
              nextRow.ItemArray = ((DataRow)data.Current).ItemArray;
          }

          return nextRow;
      }

      /// <summary>Display Annual Rehabilitation Report With Summarized Act</summary>
      /// <returns>Result object indicating success or failure</returns>
      private Result DisplayAnnualRehabilitationWithSummarizedAct()
      {
          Result myResult = Result.Success;
          DataSetPager dsp = null;

          //Get BudgetAnalysIsKey
          int intReportBudgetAnalysisID = (int)this.GetStateValue("BUDGET_ANALYSIS_KEY");
          // The key and component steps match the other report page, but the rows come from
          // GetAnnualRehabReportDataWithSummarizedAct.
          IBudgetAnalysis compBudgetAnalysis = (IBudgetAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
          compBudgetAnalysis.BudgetAnalysisKey = intReportBudgetAnalysisID;
          compBudgetAnalysis.LoadByKey();
          myResult = compBudgetAnalysis.GetAnnualRehabReportDataWithSummarizedAct(ref dsp);
          if (myResult.IsSuccess && !myResult.IsNoDataFound)
          {
              Grid grid = (Grid)this.FindControl("gReport");
              if (grid != null && dsp.Tables[0].Rows.Count > 0)
              {                  
                  double subTotal = 0;
                  double activityTotal = 0;
              
                  IEnumerator data = dsp.Tables[0].Rows.GetEnumerator();

                  DataRow currentRow = null;
                  // tmpTable copies the result table's column names and types, so copied rows can
                  // be read by the same column names.
                  DataTable tmpTable = new DataTable();

                  foreach (DataColumn column in dsp.Tables[0].Columns)
                  {
                      tmpTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
                  }

                  // The do-while ensures the first call, with currentRow null, always runs. Each
                  // call handles one row, so a table of N rows takes N calls.
                  do
                  {
                      currentRow = AddRehabilitationWithSummarizedAct(grid, tmpTable, data, currentRow, ref subTotal, ref activityTotal);
                  } while (currentRow != null);
              }
          }
         
          return myResult;
      }

      /// <summary>Method to go to Previous Screen</summary>
      /// <returns>Result object indicating success or failure</returns>
      public Result OnPreviousClick()
      {
          Result myResult = Result.Success;
          // Returns to the selection page, whose InitialLoad refills the key box from
          // BUDGET_ANALYSIS_KEY.
          myResult = this.SetViewPage(this.PagePath + "/" + m_Page);
         
          return myResult;
      }

      /// <summary>Method to pop up Budget Analysis Popup Applet to display list of Budget Analysis</summary>
      /// <returns>Welririx.Core.Result object representing success or failure</returns>
      public Result OnSelectBudgetAnalysis()
      {
          Result myResult = Result.Success;
          // Call to Budget Analysis applet.
          myResult += this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisPopupApplet", new EventDelegate(ReturnFromBudgetAnalysis), new object[0]);
          return myResult;

      }

      /// <summary>Method that is going to be called from the Budget Analysis Popup upon selecting row</summary> 
      /// <param name="objs">parameters coming from the Budget Analysis Popup</param>
      /// <returns>Welririx.Core.Result object representing success or failure</returns>
      public Result ReturnFromBudgetAnalysis(params object[] objs)
      {
          Result myResult = Result.Success;
          // Same handling as ReturnFromBudgetAnalysisPopup: the BudgetAnalysisKey cell of each
          // selected row is written to ebBudgetAnalysisResultID, and the last selected row wins.
          if (objs != null && objs.Length > 0 && objs[0] is GridState)
          {
              GridState state = (GridState)objs[0];
              foreach (GridState.GridRow row in state.SelectedRows)
              {
                  foreach (GridState.GridCell cell in row.Cells)
                  {
                      if (cell.Column.Bind != null && cell.Column.Bind.ToString().Length > 0 && cell.Column.Bind.ToString() == "BudgetAnalysisKey")
                      {
                          int budgetAnalysisKey = Converter.CastToInt(cell.Value);
                          this.SetControlValue("ebBudgetAnalysisResultID", budgetAnalysisKey);
                          break;
                      }
                  }
              }
          }
          return myResult;
      }
      #endregion
   }
}
