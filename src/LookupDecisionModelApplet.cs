/*
 * Runs the decision model lookup screen: InitView opens the search control and the base
 * SearchApplet fills the gModels grid. Deleting takes two steps: OnDeleteDecisionModel asks for
 * confirmation, and the message box then calls DeleteDecisionModel with the button that was
 * pressed. Cloning stores the selected key in state under "modelKey" and opens a modal popup.
 * OnReturnFromCloneDecisionModel then clones the stored model, and closing the popup hands control
 * to OnRefreshDecisionModel or DisablePageValidation.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Interface;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Search;
using Converter = Welririx.UI.Web.Converter;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class LookupDecisionModelApplet : SearchApplet
	{
		#region Protected Fields

		protected const string m_COMPLIST_MODEL = "DecisionModel";
		protected const string m_COMPLIST_NODE  = "DecisionModelNode";

		protected const string m_COMPONENT_MODEL     = "Welririx.AssetManagement.AssetAnalysis.DecisionModel";
		protected const string m_COMPONENT_MODELNODE = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNode";

		protected const string m_APPLET_INFOVIEWER = "Welririx.AssetManagement.AssetAnalysis.DecisionModelInfoViewerApplet";
        protected const string m_APPLET_UPDATE_DECISION_MODEL = "Welririx.AssetManagement.AssetAnalysis.UpdateDecisionModelApplet";

        protected const string m_PAGE_INFO_VIEWER         = "/DecisionModel/DecisionModelInfoViewer.aspx";
		protected const string m_PAGE_LOOKUP = "/DecisionModel/LookupDecisionModel.ascx";
        /// <summary>
        /// State key for the decision model chosen for cloning. OnCloneDecisionModel sets it,
        /// InitialLoad and OnReturnFromCloneDecisionModel read it, and a refresh after a clone or
        /// state cleanup clears it.
        /// </summary>
        protected const string m_ModelKey = "modelKey";
		#endregion

        protected override void CleanUpStateSettings()
        {
            // Clears the stored clone source before the base cleanup runs.
            ClearStateValue(m_ModelKey);
            base.CleanUpStateSettings();
        }

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			// The model component is registered only if the base defaults succeeded; a failed
			// result is returned unchanged.
			if (result.IsSuccess)
			{
				CompList.Add(m_COMPONENT_MODEL, m_COMPLIST_MODEL);
			}

			return result;
		}

		public override Result InitView()
		{
			return InitView(false, PagePath + m_PAGE_LOOKUP);
		}

		protected override Result InitialLoad(string id)
		{
			Result result = Result.Success;
			IDecisionModel model = NewComponent<IDecisionModel>();
            // A key is present only between OnCloneDecisionModel saving it and its being cleared.
            // Without one, the model is created but never loaded and ebDescription is left
            // untouched.
            object decisionModelKey = GetStateValue(m_ModelKey);
            if (decisionModelKey != null)
            {
                model.DecisionModelKey = Welririx.Core.Converter.CastToInt(decisionModelKey);
                result += model.LoadByKey();

                // ebDescription is looked up by ID and may not be found, hence the null check;
                // when found, it is prefilled with the stored model's description.
                EditBox ebDescription = FindControl<EditBox>("ebDescription");
                if (ebDescription != null)
                {
                    ebDescription.Text = model.Description;
                }
            }
            result += base.InitialLoad(id);
			return result;
		}
		#region Navigation Handlers

		public Result OnDeleteDecisionModel()
		{
			Result result = Result.Success;
			// When the grid state is null, no message is shown and Success is returned.
			GridState gsResult = (GridState)GetControlValueContaining("gModels");
			if (gsResult != null)
			{
				if (gsResult.SelectedRows.Count == 0)
				{
					OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectDeleteModel", this));
				}
				else if (gsResult.SelectedRows.Count == 1)
				{
					string messageBoxMsg = ServerApplication.Strings.LoadLocalString("ConfirmDeleteModel", this);
					CmdShowMessageBox.MessageBoxType messageBoxType = CmdShowMessageBox.MessageBoxType.OkCancel;
					// DeleteDecisionModel is not called here; the message box invokes it later,
					// passing the pressed button as its first argument.
					EventDelegate eventDelegate = new EventDelegate(DeleteDecisionModel);
					CmdShowMessageBox.MessageBoxButton[] buttons = { CmdShowMessageBox.MessageBoxButton.Ok };
					OpenMessageBox(messageBoxMsg, messageBoxType, eventDelegate, buttons);
				}
			}
			return result;
		}

        public Result OnCloneDecisionModel()
        {
            Result result = Result.Success;
            GridState gsResult = (GridState)GetControlValueContaining("gModels");
            if (gsResult != null)
            {
                if (gsResult.SelectedRows.Count == 1)
                {
                    SaveStateValue(m_ModelKey, gsResult.SelectedKey);
                    string title = LoadLocalString("CloneDecisionModelTitle");
                    result += OpenModalWindow(PagePath + "/DecisionModel/CloneDecisionModelPopup.aspx", 550, 340, title);
                    // Page-level validation is turned on while the clone popup is open;
                    // DisablePageValidation turns it off again on close or refresh.
                    PageValidationMode = PageValidationMode.Page;
                }
                else
                {
                    string msg = LoadLocalString("SelectDecisionModel");
                    // Both zero and several selected rows end here, with a page-level message
                    // asking for one model.
                    result += Page.AddCommand(new CmdSetPageLevelMsg("", msg, true));
                }
            }
            return result;
        }

        public Result OnReturnFromCloneDecisionModel(params object[] parameters)
        {
            Result result = Result.Success;

            // The new name and description are read as strings from the popup's EBName and
            // ebDescription fields.
            string newDecisionModelName = GetControlValueContaining<string>("EBName");
            string newDecisionModelDescription = GetControlValueContaining<string>("ebDescription");

            int decisionModelkey = Welririx.Core.Converter.CastToInt(GetStateValue(m_ModelKey));
            IDecisionModel model = (IDecisionModel)NewComponent(m_COMPONENT_MODEL);
            if (model != null)
            {
                model.DecisionModelKey = decisionModelkey;
                result = model.LoadByKey();

                // A failed load or a missing model returns that result as it is, without closing
                // the popup.
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    result = model.CloneDecisionModel(newDecisionModelName,newDecisionModelDescription);
                    if (result.IsSuccess)
                    {
                        // Closing the modal names OnRefreshDecisionModel as the callback and
                        // passes the new name, which arrives there as parameters[0].
                        result += CloseModalView("OnRefreshDecisionModel", newDecisionModelName);
                    }
                    else
                    {
                        // A duplicate name becomes a validation message on EBName and replaces the
                        // error result; any other failure code is returned unchanged.
                        if (result.Code == SystemErrors.ERR_DUPLICATE_RECORD)
                        {
                            string msg = LoadLocalString("DuplicateName");
                            result = SetValidationMessage("EBName", msg);
                        }
                    }
                }
            }

            return result;
        }

        public Result OnCloseCloneDecisionModel()
        {
            Result result = Result.Success;
            // Closing without cloning names DisablePageValidation as the callback, so validation
            // is reset but no search is rerun and the stored key stays.
            result += CloseModalView("DisablePageValidation");
            return result;
        }

        public Result DisablePageValidation()
        {
            Result result = Result.Success;
            PageValidationMode = PageValidationMode.None;
            return result;
        }

        public Result OnRefreshDecisionModel(params object[] parameters)
        {
            Result result = Result.Success;
            // The message and the key reset happen only when the first parameter is a string, as
            // OnReturnFromCloneDecisionModel passes it. The validation reset and the new search
            // always run.
            if (parameters != null && parameters.Length > 0 && parameters[0] is String)
            {
                string msg = LoadLocalString("ModelCloned",parameters[0].ToString());
                Page.AddCommand(new CmdSetPageLevelMsg("", msg, true));

                ClearStateValue(m_ModelKey);

            }
            result += DisablePageValidation();
            result += PerformSearch();
            return result;
        }

        public Result DeleteDecisionModel(params object[] vals)
        {
            Result result = Result.Success;
            // vals[0] is the button pressed in the confirmation box; only Ok continues, so Cancel
            // or an empty array returns Success with nothing deleted.
            if ((vals.Length > 0) && (vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.Ok.ToString()))
            {
                GridState gsResult = (GridState)GetControlValueContaining("gModels");
                if (gsResult != null)
                {
                    int modelKey = Welririx.Core.Converter.CastToInt(gsResult.SelectedKey);
                    IDecisionModel model = (IDecisionModel)NewComponent(m_COMPONENT_MODEL);
                    if (model != null)
                    {
                        model.DecisionModelKey = modelKey;
                        result = model.LoadByKey();

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            result = model.Delete();
                            // A constraint-violation failure is replaced by a page-level message
                            // and the result of adding it, so its error code is not returned;
                            // other failures pass through unchanged.
                            if (!result.IsSuccess && result.Code == SystemErrors.ERR_CONSTRAINT_VIOLATION)
                            {
                                // A constraint violation error has occured
                                string msg = LoadLocalString("ConstraintViolation");
								result = Page.AddCommand(new CmdSetPageLevelMsg("", msg, true));
                            }
                            else if (result.IsSuccess)
                            {
                                Page.AddCommand(new CmdSetPageLevelMsg("", ServerApplication.Strings.LoadLocalString("ModelDeleted",this), true));
                                // The result of the refreshing search is not merged, so the
                                // delete's result is what gets returned.
                                PerformSearch();
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion
	}
}
