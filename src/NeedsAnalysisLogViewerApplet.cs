/*
 * Shows the log of one needs analysis result in a tabbed info viewer. SetDefaultValues registers
 * the result component, and InitView loads it by key and opens the viewer page. InitialLoad then
 * removes tabs or hides fields that the parent analysis did not log, based on its LogIndexes,
 * LogPaths, LogAllActivities and LogErrors flags. SwapTabPaneRule fills each tab when it is shown,
 * and OnShowAsset opens the viewer for the analysed asset.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// NeedsAnalysisLog applet
	/// </summary>
	public class NeedsAnalysisLogViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		#region Private Data Members

		/// <summary>
		/// CompList ID that every method here uses to fetch the result component.
		/// </summary>
		protected const string m_NARESULT       = "NeedsAnalysisResult";
		protected const string m_COMPONENT_RESULT  = "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisResult";
		protected const string m_APPLET_INFOVIEWER = "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisLogViewerApplet";
		protected const string m_PAGE_INFOVIEWER   = "/NeedsAnalysis/NeedsAnalysisLogViewer.aspx";

		#endregion

		#region Init
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (CompList != null)
			{
				// The component is created for CurrentUser and added only when both the list and
				// the component exist; otherwise the later GetByID calls can return null.
				INeedsAnalysisResult iNAResult = (INeedsAnalysisResult)NewComponent(m_COMPONENT_RESULT, CurrentUser);
				if (iNAResult != null)
				{
					CompList.Add(iNAResult, m_NARESULT);
				}
			}
			return result;
		}

		/// <summary>
		/// Init the applet with event Keys.
		/// </summary>
		public Result InitView(int NeedsAnalysisResultKey)
		{
			Result result = Result.Success;
			result = base.InitInfoViewer(NeedsAnalysisResultKey, m_NARESULT);

			INeedsAnalysisResult iNAResult = (INeedsAnalysisResult)CompList.GetByID(m_NARESULT);
			if (iNAResult != null)
			{
				iNAResult.NeedsAnalysisResultKey = NeedsAnalysisResultKey;
				result += iNAResult.LoadByKey();
				// The window opens only when both the info viewer setup and the load succeeded;
				// OpenWindow's result then replaces the combined one.
				if (result.IsSuccess)
				{			
					result = OpenWindow(PagePath + m_PAGE_INFOVIEWER);
				}
			}
			return result;
		}


		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result += base.InitialLoad();

				INeedsAnalysisResult iNAResult = (INeedsAnalysisResult)CompList.GetByID(m_NARESULT);

				// Tabs are removed only when the current view page is NeedsAnalysisLogViewer.aspx.
				if (iNAResult != null
					&& Page.ViewPage.Equals("NeedsAnalysisLogViewer.aspx"))
				{
					TabPane tpnActivityInfo = (TabPane)FindControl("tpnActivityInfo");

					// Each optional tab page is removed from tpnActivityInfo when its flag on the
					// parent analysis is false; for example, LogPaths false drops tpgPath.
					if(!iNAResult.NeedsAnalysisSegment.NeedsAnalysis.LogIndexes
                       && tpnActivityInfo != null)
					{
						TabPage tpgIndex = (TabPage)FindControl("tpgIndex");
						if (tpgIndex != null)
						{
							tpnActivityInfo.Controls.Remove(tpgIndex);
						}
					}

					if(!iNAResult.NeedsAnalysisSegment.NeedsAnalysis.LogPaths
                       && tpnActivityInfo != null)
					{
						TabPage tpgPath = (TabPage)FindControl("tpgPath");
						if (tpgPath != null)
						{
							tpnActivityInfo.Controls.Remove(tpgPath);
						}
					}

					if(!iNAResult.NeedsAnalysisSegment.NeedsAnalysis.LogAllActivities
                       && tpnActivityInfo != null)
					{
						TabPage tpgActivity = (TabPage)FindControl("tpgActivity");
						if (tpgActivity != null)
						{
							tpnActivityInfo.Controls.Remove(tpgActivity);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// Any exception is shown in an error box, and the result gathered so far is still
				// returned.
				OpenErrorBox(ex);
			}
			return result;
		}


		protected override Result InitialLoad(string id)
		{
			Result result = Result.Success;
			result = base.InitialLoad(id);

			INeedsAnalysisResult iNAResult = (INeedsAnalysisResult)CompList.GetByID(m_NARESULT);

			// ebErrorLog is hidden only during the tpnActivityInfo load, and only when the
			// analysis did not log errors.
			if (iNAResult != null
                && id != null && id == "tpnActivityInfo"
				&& !iNAResult.NeedsAnalysisSegment.NeedsAnalysis.LogErrors)
			{
				EditBox ebErrorLog = (EditBox)FindControl("ebErrorLog");
				if (ebErrorLog != null)
				{
					ebErrorLog.Visible = false;
				}
			}

			return result;
		}

		#endregion

		#region Event Handlers

		public Result OnShowAsset()
		{

			Result result = Result.Success;

			INeedsAnalysisResult iNAResult = (INeedsAnalysisResult)CompList.GetByID(m_NARESULT);
			int assetKey = iNAResult.NeedsAnalysisSegment.Asset.AssetKey;

			// Asset keys of 1 or less open nothing and return Success.
			if (assetKey <= 1)
				return result;
			// Type code 100 opens the roadway viewer with the segment's linear from and to feet;
			// every other type opens the general asset viewer.
			if (iNAResult.NeedsAnalysisSegment.Asset.AssetType.AssetType != 100)
			{
				result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, assetKey, true);
			}
			else
			{
				result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, assetKey, iNAResult.NeedsAnalysisSegment.Asset.LinearFromFeet,
					iNAResult.NeedsAnalysisSegment.Asset.LinearToFeet, true, true);
			}

			return result;
		}

		public Result SwapTabPaneRule(params object[] keys)
		{
			// Starts as NoDataFound, so an unknown tab ID, which leaves the URL empty, returns
			// that result.
			Result result = Result.NoDataFound;

			string sourcePageURL = "";
			string tabPageID = (string)keys[0];
			switch (tabPageID)
			{
				case "tpgResults":
					sourcePageURL = "/NeedsAnalysis/NeedsAnalysisLogResultViewer.ascx";
					break;
				case "tpgIndex":
					sourcePageURL = "/NeedsAnalysis/NeedsAnalysisLogIndexViewer.ascx";
					break;
				case "tpgPath":
					sourcePageURL = "/NeedsAnalysis/NeedsAnalysisLogPathViewer.ascx";
					break;
				case "tpgActivity":
					sourcePageURL = "/NeedsAnalysis/NeedsAnalysisLogActivityViewer.ascx";
					break;
				case "tpgOther":
					sourcePageURL = "/NeedsAnalysis/NeedsAnalysisLogOtherViewer.ascx";
					// For the Other tab, the extra results are loaded into the component before
					// the tab is filled.
					INeedsAnalysisResult iNAResult = (INeedsAnalysisResult)CompList.GetByID(m_NARESULT);
					if (iNAResult != null)
						iNAResult.OtherResults_Load();
					break;
			}

			if (sourcePageURL.Length>0 && sourcePageURL != null)
			{
				// The chosen control fills the tab named by keys[0] inside the source given by
				// VContext.SourceID.
				result = FillTab(VContext.SourceID, tabPageID, PagePath + sourcePageURL);
			}

			return result;

		}
		#endregion
	}
}
