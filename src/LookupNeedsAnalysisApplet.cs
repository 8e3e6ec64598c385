/*
 * Drives the needs analysis lookup screen: InitView opens the search control and the base
 * SearchApplet fills the gAnalysis grid. Deleting takes two steps: a confirmation box from
 * OnDeleteNeedsAnalysis, whose answer is passed to DeleteNeedsAnalysis.
 */
using System;
using Welririx.Core;
using Welririx.Core.Interface;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class LookupNeedsAnalysisApplet : SearchApplet
	{
		#region Protected Fields

        protected const string m_COMPONENT_NEEDSANALYSIS = "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysis";

		protected const string m_PAGE_LOOKUP = "/NeedsAnalysis/LookupNeedsAnalysis.ascx";

		#endregion

		public override Result InitView()
		{
			return InitView(false, PagePath + m_PAGE_LOOKUP);
		}

		#region Navigation Handlers
		public Result OnDeleteNeedsAnalysis()
		{
			Result result = Result.Success;

			GridState gsResult = (GridState)GetControlValueContaining("gAnalysis");

			if (gsResult != null)
			{
				// With no row selected, a message asks for one; a single row opens the OK/Cancel
				// confirmation; any other count does nothing.
				if (gsResult.SelectedRows.Count == 0)
				{
					OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectNeedsAnalysisToDelete",this));
				}
				else if (gsResult.SelectedRows.Count == 1)
				{
					string messageBoxMsg = ServerApplication.Strings.LoadLocalString("ConfirmNeedsAnalysisDelete",this);
					CmdShowMessageBox.MessageBoxType messageBoxType = CmdShowMessageBox.MessageBoxType.OkCancel;
					EventDelegate eventDelegate = new EventDelegate(DeleteNeedsAnalysis);
					CmdShowMessageBox.MessageBoxButton[] buttons = { CmdShowMessageBox.MessageBoxButton.Ok };
					OpenMessageBox(messageBoxMsg, messageBoxType, eventDelegate, buttons);
				}
			}
			return result;
		}

		#region Event Delegate Implementations


		public Result DeleteNeedsAnalysis(params object[] vals)
		{
			Result result = Result.Success;
			// vals[0] is the pressed button; anything other than Ok returns Success without
			// touching the record.
			if ((vals.Length > 0) && (vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.Ok.ToString()))
			{
				GridState gsResult = (GridState)GetControlValueContaining("gAnalysis");
				if (gsResult != null)
				{
					int needsAnalysisKey = Welririx.Core.Converter.CastToInt(gsResult.SelectedKey);
					INeedsAnalysis analysis = (INeedsAnalysis)NewComponent(m_COMPONENT_NEEDSANALYSIS);
					if(analysis != null)
					{
						analysis.NeedsAnalysisKey = needsAnalysisKey;
						result = analysis.LoadByKey();
            
						// A failed load or a missing record is returned without deleting anything.
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							result = analysis.Delete();
							// On success, a message box confirms the delete and the search reruns
							// so the grid drops the row; the search result is merged in.
							if(result.IsSuccess)
							{
								OpenMessageBox(ServerApplication.Strings.LoadLocalString("NeedsAnalysisDeletedSuccessfully",this));
								result += PerformSearch();
							}
						}
					}
				}
			}
			return result;
		}

		#endregion
		#endregion
	}
}
