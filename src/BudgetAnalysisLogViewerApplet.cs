/*
 * Opens a pop-up window that shows the log entries for one budget analysis result.
 * SetDefaultValues registers a result component and a log collection in CompList under two ids,
 * and every other method fetches them back by those ids. InitView loads the result by key, uses
 * its budget analysis and needs analysis result keys to load the matching logs, and opens the
 * viewer page only after both loads succeed. InitialLoad then fills the asset and funding status
 * boxes from the loaded result, and OnShowAsset opens that asset in its own viewer as a child
 * applet.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class BudgetAnalysisLogViewerApplet : InfoViewerApplet
	{
		#region Object Lists

		/// <summary>
		/// Ids under which the two components are added to CompList; the result id is also handed
		/// to InitInfoViewer along with the key.
		/// </summary>
		protected const string m_BARESULT = "BudgetAnalysisResult";
		protected const string m_RESULTLOGS = "BudgetAnalysisResultLogs";

		#endregion

		#region File Variables

		protected const string m_PAGE_INFOVIEWER = "/BudgetAnalysis/BudgetAnalysisLogViewer.aspx";

		#endregion


		protected override Result SetDefaultValues()
		{
			Result myResult = base.SetDefaultValues();
			if(CompList != null)
			{
				// A component that NewComponent does not return is not registered, so the later
				// methods guard against a null lookup.
				IBudgetAnalysisResult budgetAnalysisResult = (IBudgetAnalysisResult) NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResult");
				if(budgetAnalysisResult != null)
				{
					CompList.Add(budgetAnalysisResult, m_BARESULT);
				}
				IBudgetAnalysisResultLogCollection budgetAnalysisResultLogCollection = (IBudgetAnalysisResultLogCollection) NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResultLogCollection");
				if(budgetAnalysisResultLogCollection != null)
				{
					CompList.Add(budgetAnalysisResultLogCollection, m_RESULTLOGS);
				}
			}

			return myResult;
		}
		
		public Result InitView(int BudgetAnalysisResultKey)
		{
			Result myResult = Result.Success;
			
			#region Initiate Viewer

			myResult = InitInfoViewer(BudgetAnalysisResultKey, m_BARESULT);

			IBudgetAnalysisResult componentResult = (IBudgetAnalysisResult) CompList.GetByID(m_BARESULT);
			IBudgetAnalysisResultLogCollection componentResultLog = (IBudgetAnalysisResultLogCollection) CompList.GetByID(m_RESULTLOGS);

			#endregion

			#region if components found - load the result log
			if(componentResult != null && componentResultLog != null)
			{
				// LoadByKey reads the key from this property, so it must be set first.
				componentResult.BudgetAnalysisResultKey = BudgetAnalysisResultKey;
				myResult += componentResult.LoadByKey();
				if(myResult.IsSuccess)
				{
					// The log collection is filtered by two keys taken from the loaded result, so
					// it can only be loaded after the result itself has loaded successfully.
					componentResultLog.BudgetAnalysis = componentResult.BudgetAnalysis.BudgetAnalysisKey;
					componentResultLog.NeedsAnalysisResult = componentResult.NeedsAnalysisResult.NeedsAnalysisResultKey;
					myResult += componentResultLog.Load();
					if(myResult.IsSuccess)
					{
						// The window is 800 by 556, and its outcome replaces the combined load
						// result.
						myResult = OpenWindow(PagePath + m_PAGE_INFOVIEWER, 800, 556);
					}
				}
			}
			#endregion
			return myResult;
		}

		protected override Result InitialLoad()
		{
			Result myResult = Result.Success;

			IBudgetAnalysisResult componentResult = (IBudgetAnalysisResult) CompList.GetByID(m_BARESULT);
			if(componentResult != null)
			{
				#region Init Asset

				// Each box is looked up by id and skipped if the page has no such control.
				EditBox ebAssetID = (EditBox) FindControl("ebAsset");
				if(ebAssetID != null)
				{
					string sAssetID = componentResult.NeedsAnalysisResult.NeedsAnalysisSegment.Asset.GetFormattedAssetID();
					ebAssetID.Text = sAssetID;
				}
				#endregion

				#region init status

				EditBox ebStatus = (EditBox) FindControl("ebStatus");
				if(ebStatus != null)
				{
					string sStatus;
					// IsFunded picks which of the two localized string keys is shown.
					if(componentResult.IsFunded)
					{
						sStatus = "Funded";
						ebStatus.Text =  LoadLocalString(sStatus,sStatus); 
					}
					else
					{
						sStatus = "NotFunded";
						ebStatus.Text =  LoadLocalString(sStatus,sStatus); 
					}
				}

				#endregion
			}

			// The method's outcome is that of base.InitialLoad, which runs after the boxes are
			// filled.
			return base.InitialLoad ();
		}
		
		public Result OnShowAsset()
		{
			Result myResult = Result.Success;

			IBudgetAnalysisResult myComponent = (IBudgetAnalysisResult) CompList.GetByID(m_BARESULT);
			int assetKey = myComponent.NeedsAnalysisResult.NeedsAnalysisSegment.Asset.AssetKey;
			// An asset key of 1 or less, for example 0, returns success without opening any
			// applet.
			if(assetKey <=1)
			{
				return myResult;
			}

			#region open asset or roadway info viewer applet
			// Assets whose type code is not 100 open the general asset viewer by key; type 100
			// opens the roadway viewer, which also receives the asset's linear from and to feet.
			if (myComponent.NeedsAnalysisResult.NeedsAnalysisSegment.Asset.AssetType.AssetType != 100)
			{
				myResult = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, assetKey, true);
			}
			else
			{
				myResult = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, assetKey, myComponent.NeedsAnalysisResult.NeedsAnalysisSegment.Asset.LinearFromFeet, myComponent.NeedsAnalysisResult.NeedsAnalysisSegment.Asset.LinearToFeet,true,true);
			}

			#endregion
			return myResult;
		}
	}
}
