/*
 * Edits an existing decision model in a modal window opened as a child applet. SetDefaultValues
 * registers an empty model in CompList, and InitView(key) loads that same instance and opens the
 * 700 by 516 modal page. OnSaveDecisionModel first looks up any model with the same name, and
 * rejects the save with a validation message when that name belongs to a different model key.
 * Otherwise it updates the model and closes the view. Close and OnClose both close the modal view,
 * with false and true passed respectively.
 */
namespace Welririx.AssetManagement.AssetAnalysis
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using static Welririx.Core.ServerApplication;

    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    public class UpdateDecisionModelApplet : ChildVisualApplet
    {
		#region Static Constants

		protected const string m_COMPLIST_MODEL = "DecisionModel";

		protected const string m_COMPONENT_MODEL = "Welririx.AssetManagement.AssetAnalysis.DecisionModel";

		protected const string m_PAGE_UPDATE = "/DecisionModel/UpdateDecisionModel.aspx";

		// State variables
		protected const string m_STATE_CURRENT_PAGE     = "CurrentPage";

		#endregion

		#region Applet Overrides

		protected override Result SetDefaultValues()
		{
			Result theResult = base.SetDefaultValues();

			if (CompList != null)
			{
				IDecisionModel theDecisionModel = (IDecisionModel)NewComponent( m_COMPONENT_MODEL );
				if ( theDecisionModel != null )
				{
					CompList.Add(theDecisionModel, m_COMPLIST_MODEL);
				}
			}

			return theResult;
		}

		public override Result InitView()
		{
			Result theResult = Result.Success;

			// The view page is set only after base initialisation succeeds with the same page
			// path.
			theResult = base.InitView(PagePath + m_PAGE_UPDATE);

			if ( theResult.IsSuccess )
			{
				theResult = SetViewPage(PagePath + m_PAGE_UPDATE);
			}

			return theResult;
		}

		public Result InitView( int iDecisionModelKey )
		{
			Result theResult = Result.Success;

			// Relies on SetDefaultValues having already registered the model under
			// m_COMPLIST_MODEL. The window opens only when the load by iDecisionModelKey succeeds.
			theResult = InitView();

			IDecisionModel theDecisionModel = (IDecisionModel)CompList.GetByID( m_COMPLIST_MODEL );

			if ( theDecisionModel != null )
			{
				theDecisionModel.DecisionModelKey = iDecisionModelKey;
				theResult += theDecisionModel.LoadByKey();

				if ( theResult.IsSuccess )
				{
					theResult += OpenModalWindow(PagePath + m_PAGE_UPDATE, 700, 516, "Update Decision Model");
				}
			}

			return theResult;
		}

		/// <summary>
		/// Clears this applet's own state before the base cleanup runs.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue( m_STATE_CURRENT_PAGE );
			base.CleanUpStateSettings();
		}
		#endregion

		public Result Close()
		{
			Result theResult = Result.Success;

			// Marks the applet clean before closing the view with false.
			IsClean = true;

			theResult += CloseModalView( false );

			return theResult;
		}

		public Result OnClose()
		{
			return CloseModalView(true);
		}

		public Result OnSaveDecisionModel()
		{
			Result theResult = Result.Success;

			bool bSaveData = true;

			IDecisionModel oDecisionModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);

			if ( oDecisionModel != null )
			{
				// A separate component is used for the name lookup so the model being edited is
				// not overwritten. For example, when editing key 5 named "Main", a match on key 7
				// blocks the save, while a match on key 5 itself or no match lets it go ahead.
				IDecisionModel oCheckModel = (IDecisionModel)NewComponent(m_COMPONENT_MODEL);

				if ( oCheckModel != null )
				{
					oCheckModel.Name = oDecisionModel.Name;

					theResult = oCheckModel.LoadByID();

					if ( !theResult.IsNoDataFound && oCheckModel.DecisionModelKey != oDecisionModel.DecisionModelKey )
					{
						theResult += SetValidationMessage("EBName", Strings.LoadLocalString("DuplicateModelName", this));
						bSaveData = false;
					}
				}

				if ( bSaveData )
				{
					// Set before Update so the model's collections are processed recursively as
					// well. The modal view closes only when the update succeeds.
					oDecisionModel.ProcessCollectionsRecursively = true;
					theResult	+= oDecisionModel.Update();
					if ( theResult.IsSuccess)
					{
						theResult += CloseModalView(true, true);
					}
				}
			}

			return theResult;
		}


    }
}
