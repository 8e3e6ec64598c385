/*
 * Search applet for budget analyses that can delete the selected rows. InitView shows the lookup
 * control. OnDeleteBudget either asks the user to select rows or asks for confirmation, and the
 * message box calls DeleteBudgetAnalysis back with the button that was pressed. That callback
 * deletes each selected analysis and then reruns the search.
 */
using System;
using Welririx.Search;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class LookupBudgetAnalysisResultsApplet : SearchApplet
	{
		protected const string m_PAGE_LOOKUP = "/BudgetAnalysis/LookupBudgetAnalysisResults.ascx";

		public override Result InitView()
		{
			return base.InitView (false,PagePath + m_PAGE_LOOKUP);
		}

		#region Delete

		public Result OnDeleteBudget()
		{
			Result myResult = Result.Success;

			GridState gSearchResults = (GridState) GetControlValueContaining("gBudgets");
			if (gSearchResults != null)
			{
				// With no rows selected, only a prompt to select budgets is shown.
				if (gSearchResults.SelectedRows.Count == 0)
				{
					OpenMessageBox ( ServerApplication.Strings.LoadLocalString("SelectBudgetsToDelete",this));
				}
				else if (gSearchResults.SelectedRows.Count > 0)
				{
					OpenMessageBox ( ServerApplication.Strings.LoadLocalString("ConfirmBudgetDelete",this),
						CmdShowMessageBox.MessageBoxType.YesNo, new EventDelegate(DeleteBudgetAnalysis), CmdShowMessageBox.MessageBoxButton.Yes);
				}
			}
			return myResult;
		}

		public Result DeleteBudgetAnalysis(params object[] vals)
		{
			Result myResult = Result.Success;

			// Deletion proceeds only if the first value matches the Yes button's string.
			if (vals.Length > 0 && vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.Yes.ToString())
			{
				GridState gSearchResults = (GridState) GetControlValueContaining("gBudgets");
				if (gSearchResults != null)
				{
					foreach(GridState.GridRow row in  gSearchResults.SelectedRows)
					{
						// The key comes from the cell whose internal column id is
						// "BudgetAnalysisKey"; each record is loaded first, so keys that find no
						// record are skipped.
						int key = Converter.CastToInt(row.Cells.GetByInternalColumnID("BudgetAnalysisKey").Value);
						IBudgetAnalysis delComp = (IBudgetAnalysis) NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
						if(delComp !=null)
						{
							delComp.BudgetAnalysisKey = key;
							myResult += delComp.LoadByKey();
							if(myResult.IsSuccess && !myResult.IsNoDataFound)
							{
								myResult += delComp.Delete();
							}
						}
					}
					// The success message and the refreshed search appear only if the combined
					// result is a success.
					if(myResult.IsSuccess)
					{
						OpenMessageBox ( ServerApplication.Strings.LoadLocalString("BudgetDeletedSuccessfully",this));
						myResult += this.PerformSearch();
					}
				}	
			}

			return myResult;
		}
		#endregion
	}
}
