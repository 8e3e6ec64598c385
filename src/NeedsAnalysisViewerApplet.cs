using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Mapping;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
  /// <summary>
  /// Info viewer for one needs analysis, with its selected results (Failed = "N") and rejected
  /// results (Failed = "Y") shown on separate tabs.
  /// </summary>
  public class NeedsAnalysisViewerApplet : Welririx.UI.Web.InfoViewerApplet
  {
    #region Component Constants
    protected const string m_NEEDSANALYSIS = "NeedsAnalysis";
    protected const string m_COMPONENT_ANALYSIS = "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysis";
    #endregion 

    #region Applet Definition
    protected const string m_APPLET_INFOVIEWER = "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisViewerApplet";
    protected const string m_PAGE_INFOVIEWER = "/NeedsAnalysis/NeedsAnalysisViewer.aspx";
    #endregion

    /// <summary> 
    /// Initialize all component classes to be used by the 
    /// Applet. This includes ComponentList generation and the 
    /// addition of keys 
    /// </summary> 
    /// <returns> Result.Success if all is OK </returns> 
    protected override Result SetDefaultValues()
    {
      Result l_result = base.SetDefaultValues();
      if(this.CompList != null)
      {
        INeedsAnalysis l_na = (INeedsAnalysis)NewComponent(m_COMPONENT_ANALYSIS);
        
        if(l_na != null)
          this.CompList.Add(l_na, m_NEEDSANALYSIS);
        // These CompList IDs are what LoadSelectedActivities and LoadRejectedActivities look up.
        // The collections are added without a null check.
        INeedsAnalysisResultCollection l_resCollSel = NewComponent<INeedsAnalysisResultCollection>();
        this.CompList.Add(l_resCollSel, "SelectedResults");
        INeedsAnalysisResultCollection l_resCollRej = NewComponent<INeedsAnalysisResultCollection>();
        this.CompList.Add(l_resCollRej, "RejectedResults");
      }
      return l_result;      
    }

    
      /// <summary>
      /// Initialize the view after an open call from the Handheld
      /// </summary>
      /// <returns>
      /// Result.Success if all goes well
      /// </returns>
    public Result InitView(int NeedsAnalysisKey)
    {
        Result l_result = Result.Success;

        //- Initialize the view
        l_result = InitInfoViewer(NeedsAnalysisKey, m_NEEDSANALYSIS);

        // The load result is added to the InitInfoViewer result.
        INeedsAnalysis l_need = (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
        if (l_need != null)
        {
            l_need.NeedsAnalysisKey = NeedsAnalysisKey;
          l_result += l_need.LoadByKey();

         if (l_result.IsSuccess)
          {
         // Cleared again in CleanUpStateSettings.
         SaveStateValue("Status", "Processing");

         INeedsAnalysisGroupCollection l_groupCol = l_need.NeedsAnalysisGroup;
         if(l_groupCol != null)
          {
            foreach(INeedsAnalysisGroup l_group in l_groupCol)
            {
              int l_groupKey = l_group.NeedsAnalysisGroupKey;
            }
          }
         
          INeedsAnalysisFeatCollection l_featCol = l_need.NeedsAnalysisFeature;
         if(l_featCol != null)
         {
           foreach(INeedsAnalysisFeat l_feat in l_featCol)
           {
             int l_featKey = l_feat.NeedsAnalysisFeatKey;
           }
         }

         // Opens at 790 by 656 only after a successful load. OpenWindow's result replaces the
         // earlier one.
         l_result = OpenWindow(PagePath + m_PAGE_INFOVIEWER, 790, 656);
         }
        }

        return l_result;
    }

    #region Information Interface

    /// <summary>
    /// Initialize the information tab
    /// </summary>
    /// <returns></returns>
    protected override Result InitialLoad()
    {
        Result l_result = Result.Success;

        try
        {
            // Exceptions in this block are shown in an error box, and the last assigned result is
            // returned.
            l_result = base.InitialLoad();

            INeedsAnalysis l_na = (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
            if (l_na != null && !l_na.LogNoActivity && this.Page.ViewPage.Equals("NeedsAnalysisViewer.aspx"))
            {
                //- hide the rejected tab page when no-activity logging is off
                TabPane tpnActivityInfo = (TabPane)FindControl("tpnActivityInfo");
                if (tpnActivityInfo != null)
                {
                    TabPage tpgRejected = (TabPage)FindControl("tpgRejected");
                    if (tpgRejected != null)
                    {
                        tpnActivityInfo.Controls.Remove(tpgRejected);
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            OpenErrorBox(e);
        }
        return l_result;
    }

      /// <summary>
      /// Instantiate the InformationUserControl as a TabPage 
      /// added to the TabPane 
      /// </summary>
      /// <param name="keys"> 
      /// The first key is the id of the tab to fill </param>
      /// <returns> Result.Success if true</returns>
      public Result SwapInformationTabPane(params object[] keys)
    {
      Result l_result = Result.Success;
     
        // keys[0] must be the string ID of the tab to fill.
        l_result = base.FillTab(VContext.SourceID, (string) keys[0], 
                PagePath + "/NeedsAnalysis/NeedsAnalysisInfoViewer.ascx");

      return l_result;
    }

    /// <summary>
    /// Load the associated Selected Activities
    /// for the selected Needs Analysis Record
    /// </summary>
    /// <returns></returns>
    public Result LoadSelectedActivities()
    {
      Result l_result = Result.Success;

      INeedsAnalysis l_na = CompList.GetById<INeedsAnalysis>(m_NEEDSANALYSIS);
      INeedsAnalysisResultCollection l_results = CompList.GetById<INeedsAnalysisResultCollection>("SelectedResults");

      DBOperativeCollection l_filters = new DBOperativeCollection();
      DBOperativeCollection l_sorts = new DBOperativeCollection();
      // Target year ascending, then cost-benefit descending. For example, all 2025 rows come
      // before 2026 rows, and within one year a cost-benefit of 3.2 comes before 1.5.
      l_sorts.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.TargetYear", OrderByDirection.Ascending));
      l_sorts.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.CostBenefit", OrderByDirection.Descending));

      l_filters.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.NeedsAnalysisSegment.NeedsAnalysis",
        ComparisonOperator.Equal, l_na.NeedsAnalysisKey));
      // "N" keeps only results that did not fail. LoadRejectedActivities differs only in using
      // "Y".
      l_filters.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.Failed", ComparisonOperator.Equal, "N"));
      l_result += l_results.Load(null, l_filters, l_sorts, true, true, MappingScope.All);

      return l_result;
    }

    /// <summary>
    /// Instantiate the InformationUserControl as a TabPage 
    /// added to the TabPane 
    /// </summary>
    /// <param name="keys"> 
    /// The first key is the id of the tab to fill </param>
    /// <returns> Result.Success if true</returns>
    public Result SwapSelectedTabPane(params object[] keys)
    {
      Result l_result = Result.Success;
      // The tab is filled only after the collection loads, so its grid binds to current data.
      l_result += LoadSelectedActivities();
      if(l_result.IsSuccess)
      {
          l_result += base.FillTab(VContext.SourceID, (string)keys[0],
                  PagePath + "/NeedsAnalysis/NeedsAnalysisResultViewer.ascx");
      }
      return l_result;
    }

    /// <summary>
    /// Load the associated Rejected Activities
    /// for the selected Needs Analysis Record
    /// </summary>
    /// <returns></returns>
    public Result LoadRejectedActivities()
    {
      Result l_result = Result.Success;

      INeedsAnalysis l_na = CompList.GetById<INeedsAnalysis>(m_NEEDSANALYSIS);
      INeedsAnalysisResultCollection l_results = CompList.GetById<INeedsAnalysisResultCollection>("RejectedResults");

      DBOperativeCollection l_filters = new DBOperativeCollection();
      DBOperativeCollection l_sorts = new DBOperativeCollection();
      l_sorts.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.TargetYear", OrderByDirection.Ascending));
      l_sorts.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.CostBenefit", OrderByDirection.Descending));

      l_filters.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.NeedsAnalysisSegment.NeedsAnalysis",
        ComparisonOperator.Equal, l_na.NeedsAnalysisKey));
      // Same analysis filter and sort as the selected list, so the two tabs split one result set
      // by the Failed flag.
      l_filters.Add(new IDOperativeByCommonID("AssetManagement.AssetAnalysis", "NeedsAnalysisResult.Failed", ComparisonOperator.Equal, "Y"));
      l_result += l_results.Load(null, l_filters, l_sorts, true, true, MappingScope.All);

      return l_result;
    }

    /// <summary>
    /// Instantiate the InformationUserControl as a TabPage 
    /// added to the TabPane 
    /// </summary>
    /// <param name="keys"> 
    /// The first key is the id of the tab to fill </param>
    /// <returns> Result.Success if true</returns>
    public Result SwapRejectedTabPane(params object[] keys)
    {
      Result l_result = Result.Success;
      l_result += LoadRejectedActivities();
      if(l_result.IsSuccess)
      {
          l_result += base.FillTab(VContext.SourceID, (string)keys[0],
                  PagePath + "/NeedsAnalysis/NeedsAnalysisRejectedViewer.ascx");
      }
      return l_result;
    }
    #endregion

    /// <summary>
    ///	Refresh the current page's data
    /// by reloading all tabs and controls.
    /// </summary>
    /// <returns></returns>
    public Result RefreshData()
    {
      Result l_result = Result.Success;

      INeedsAnalysis l_need = (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

      //- RE-load activity
      l_result += l_need.LoadByKey();

      //- Re-load the embedded child generating the list of selected activities
      l_result += LoadSelectedActivities();

      //- Re-load the embedded child generating the list of rejected activities
      l_result += LoadRejectedActivities();

      // Grids are refreshed after both collections are reloaded so they show the new rows. A grid
      // missing from the page is skipped.
      GridState grid = (GridState)GetControlValueContaining("gResult");
      if (grid != null)
      {
        l_result += grid.Refresh(true);
      }

      grid = (GridState)GetControlValueContaining("gRejected");
      if (grid != null)
      {
        l_result += grid.Refresh(true);
      }

      return l_result;
    }

    /// <summary>
    /// Reload an analyses based on the feature and 
    /// group lists
    /// </summary>
    /// <returns></returns>
    public Result OnReRunAnalysis()
    {
      Result l_result = Result.Success;

      try
      {
        INeedsAnalysis l_na = (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
        // Passes the analysis key to the create applet to run it again. Exceptions go to an error
        // box and the result stays as it was.
        l_result += this.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.CreateNeedsAnalysisApplet", 
            null, l_na.NeedsAnalysisKey);          
      }
      catch (System.Exception e)
      {
        OpenErrorBox(e);
      }
      return l_result;
    }

    /// <summary>
    /// Close the application
    /// </summary>
    /// <returns></returns>
    public Result OnClosePage()
    {
      Result l_result = Result.Success;

      try
      {
        // Always returns success. Cleanup failures are reported by CleanUpStateSettings itself.
        CleanUpStateSettings();
      }
      catch (System.Exception e)
      {
        OpenErrorBox(e);
      }
      return l_result;
    }

    /// <summary>
    /// Clean up all the state settings when the application exits
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      // Base cleanup is inside the same try, so an exception while clearing "Status" skips it.
      try
      {
        //- Remove all the state setting variables and release memory
        ClearStateValue("Status");

        //- Clean-up the inherited itmes
        base.CleanUpStateSettings();
      }
      catch (System.Exception e)
      {
        // Failures are shown with the exception text rather than rethrown.
        string l_sMsg = Welririx.Core.ServerApplication.Strings.LoadLocalString("PageCleanupFail", this );
        OpenMessageBox(l_sMsg + " " + e.ToString());
      }
    }

    /// <summary>
    /// Generate the target year disribution report for the displayed result Needs Analysis record
    /// </summary>
    /// <returns></returns>
    public Result TargetYearDistributionReport()
    {
      Result l_result = Result.Success;
      INeedsAnalysis l_na = (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

      if(l_na != null)
      {
          // Without a loaded analysis no report opens and success is returned. The same holds for
          // the priority report.
          l_result = CallChildApplet("Welririx.AssetManagement.AssetAnalysis.TargetYearDistributionApplet", 
              null, l_na.NeedsAnalysisKey);
      }
      return l_result;      
    }

    /// <summary>
    /// Generate the priority report for the given result Needs Analysis record
    /// </summary>
    /// <returns></returns>
    public Result NeedsAnalysisPriorityReport()
    {
      Result l_result = Result.Success;
      INeedsAnalysis l_na = (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

      if(l_na != null)
      {
          l_result = CallChildApplet("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisPriorityApplet", 
              null, l_na.NeedsAnalysisKey);
      }
      return l_result;      
    }
  }
}
