/*
 * Drives the page where a new budget analysis is set up and started. SetDefaultValues registers
 * one budget analysis component, and every method works on it through the same CompList id. The
 * parameterless InitView shows the create page for that component, while InitView(int) first
 * copies an existing analysis and its needs analysis links into it. ReturnFromNeedsPopup adds
 * links picked in a pop-up and skips keys already linked; OnBeginAnalysis validates, saves, starts
 * the analysis process and hands over to the viewer applet.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class InitiateBudgetAnalysisApplet : VisualApplet
	{
		#region Object Lists

		protected const string m_ANALYSIS = "BudgetAnalysis";

		#endregion

		#region File Variables

		protected const string m_PAGE_CREATE = "/BudgetAnalysis/InitiateBudgetAnalysis.aspx";

		#endregion

		protected override Result SetDefaultValues()
		{
			Result myResult = base.SetDefaultValues();
			if(CompList != null)
			{
				IBudgetAnalysis budgetAnalysis = (IBudgetAnalysis) NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
				if(budgetAnalysis != null)
				{
					CompList.Add(budgetAnalysis, m_ANALYSIS);
				}
 			}

			return myResult;
		}

		public override Result InitView()
		{
			Result myResult = Result.Success;
			#region Initiate Viewer

			myResult += base.InitView();

			#endregion

			#region Open Add Page
			if(myResult.IsSuccess)
			{
				// The create page is shown only if the base initialization succeeded.
				myResult += base.SetViewPage(PagePath + m_PAGE_CREATE);
			}			

			#endregion

			return myResult;
		}

		public Result InitView(int BudgetAnalysisKey)
		{
			Result myResult = Result.Success;
			#region Initiate Viewer

			myResult += base.InitView();

			#endregion

			#region Open Copy Page
			if(myResult.IsSuccess)
			{
				IBudgetAnalysis curComp = (IBudgetAnalysis)CompList.GetByID(m_ANALYSIS);
				// A separate component is loaded as the copy source, so the registered component
				// stays the one the page edits and simply receives the copied values.
				IBudgetAnalysis copyComp = (IBudgetAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
				
				if(curComp !=null && copyComp != null)
				{
					copyComp.BudgetAnalysisKey = BudgetAnalysisKey;
					myResult += copyComp.LoadByKey();

					// Values are copied only when the load succeeded and found a record; otherwise
					// the page still opens with the component's defaults.
					if(myResult.IsSuccess && !myResult.IsNoDataFound)
					{
						curComp.CopyFrom(copyComp,false);
					}

					IBudgetAnalysisNeedsLink copyLink;

					// Each link is rebuilt as a new link component that carries only the needs
					// analysis key and reloads that analysis, so links whose analysis no longer
					// loads are left out.
					foreach(IBudgetAnalysisNeedsLink link in copyComp.BudgetAnalysisNeedsLinks)
					{
						copyLink = (IBudgetAnalysisNeedsLink)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisNeedsLink");
						copyLink.NeedsAnalysis.NeedsAnalysisKey = link.NeedsAnalysis.NeedsAnalysisKey;
						myResult += copyLink.NeedsAnalysis.LoadByKey();
						if(myResult.IsSuccess && !myResult.IsNoDataFound)
						{
							curComp.BudgetAnalysisNeedsLinks.Add(copyLink);
						}
					}
				}
				// The page is set whatever the outcome of the copy.
				myResult += base.SetViewPage(PagePath + m_PAGE_CREATE);
			}			

			#endregion

			return myResult;
		}
			
		
		public Result OnBeginAnalysis()
		{
			Result myResult = Result.Success;
			bool bSaveOK = true;

			IBudgetAnalysis myComponent = (IBudgetAnalysis) CompList.GetByID(m_ANALYSIS);

			if(myComponent !=null )
			{
				// Both checks below run once the page controls pass, so both messages can appear
				// together.
				if(ValidatePageControls())
				{
					//validate BeginningAnalysisYear
					if(myComponent.BeginningAnalysisYear < ServerApplication.GetDateToday().Year)
					{
						// A beginning year below the server's current year fails; for example, one
						// year less than the current year is rejected, while the current year
						// itself is accepted.
						bSaveOK = false;
						string sMsg = "InvalidAnalysisYear";
						SetValidationMessage("ebYear", LoadLocalString(sMsg,sMsg));
					}
					//validate at least 1 NA
					if (myComponent.BudgetAnalysisNeedsLinks.Count < 1)
					{
						bSaveOK = false;
						string sMsg = "NeedsAnalysisRequired";
						SetValidationMessage("gNeeds", LoadLocalString(sMsg,sMsg));
					}


					if(bSaveOK)
					{
						// CreateProcess runs only if the add succeeded, and the view closes and
						// the viewer applet opens only if both succeeded, using the component's
						// BudgetAnalysisKey.
						myResult += myComponent.Add();

						// Kick off Budget Analysis process
						if (myResult.IsSuccess)
						{
							myResult += myComponent.CreateProcess();
						}

						if (myResult.IsSuccess)
						{
							CloseView();
							#region open BudgetViewerApplet

							OpenApplet("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisViewerApplet", myComponent.BudgetAnalysisKey);
							#endregion						
						}
					}
				}

			}

			return myResult;
		}

		#region Asset Needs Popup Functions

		public Result OnAddNeedsAnalysis()
		{
			Result myResult = Result.Success;
			// ReturnFromNeedsPopup is passed as the callback that receives the pop-up's selection.
			myResult += base.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisPopupApplet", new EventDelegate(ReturnFromNeedsPopup));

			return myResult;
		}

		public Result ReturnFromNeedsPopup(params object[] objs)
		{
			Result myResult = Result.Success;

			// Anything other than a GridState as the first argument skips straight to
			// UpdateGridStates.
			if(objs != null && objs.Length > 0 && objs[0] is GridState)
			{
				GridState gsPopupNeedsList = (GridState)(objs[0]);
				IBudgetAnalysis myComponent = (IBudgetAnalysis) CompList.GetByID(m_ANALYSIS);
				
				if(myComponent != null)
				{
					foreach(GridState.GridRow gsPopupNeedsListRow in gsPopupNeedsList.SelectedRows)
					{
						foreach (GridState.GridCell gsPopupNeedCell in gsPopupNeedsListRow.Cells)
						{
							// Only the cell bound to "NeedsAnalysisKey" is used; the break below
							// stops scanning the row's other cells once it has been handled.
							if(gsPopupNeedCell.Column.Bind != null && gsPopupNeedCell.Column.Bind.ToString().Length > 0 && 
								gsPopupNeedCell.Column.Bind.ToString()=="NeedsAnalysisKey")
							{
								IBudgetAnalysisNeedsLink budgetAnalysisNeedsLink;
								bool bAddLink = true;


								foreach(IBudgetAnalysisNeedsLink link in myComponent.BudgetAnalysisNeedsLinks)
								{
									// Duplicate check: if key 7 is selected and a link to analysis
									// 7 already exists, no second link is added.
									if(link.NeedsAnalysis.NeedsAnalysisKey == Converter.CastToInt(gsPopupNeedCell.Value))
									{
										bAddLink = false;
										break;
									}
								}
								if(bAddLink)
								{
									budgetAnalysisNeedsLink = (IBudgetAnalysisNeedsLink) NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisNeedsLink");
									if(budgetAnalysisNeedsLink != null)
									{
										budgetAnalysisNeedsLink.NeedsAnalysis.NeedsAnalysisKey = Converter.CastToInt(gsPopupNeedCell.Value);
										// The result is assigned rather than combined, so the
										// returned result reflects the last load attempted.
										myResult = budgetAnalysisNeedsLink.NeedsAnalysis.LoadByKey();
										if(myResult.IsSuccess && !myResult.IsNoDataFound)
										{
											myComponent.BudgetAnalysisNeedsLinks.Add(budgetAnalysisNeedsLink);
										}
									}
								}
								break;
							}
						}
					}
				}			
			}
			// Runs in every case, including when the pop-up returned nothing usable.
			UpdateGridStates();
			return myResult;
		}
		
		#endregion
	}
}
