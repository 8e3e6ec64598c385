/*
 * Drives a modal page that builds a new result activity for a decision model node and adds it.
 * SetDefaultValues puts an empty result activity component into the component list. The InitView
 * overloads store the node in applet state and open the create page, and InitialLoad shows that
 * node's name. Each select handler records which edit box asked, then opens a picker child applet;
 * the picker's close callback writes the choice onto the listed activity and into that edit box.
 * OnSaveResultActivity links the activity to the stored node, calls Add and closes the window with
 * the new primary key, and CleanUpStateSettings clears every state key used.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement.AssetAnalysis;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Applet used to create a result activity.
	/// </summary>
	public class CreateResultActivityApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Constants
		protected const string m_COMPLIST_RESULTACTIVITY = "ResultActivity";
		/// <summary>
		/// NewComponent uses this moniker to build the activity, and each picker popup receives it
		/// as its business object moniker.
		/// </summary>
		protected const string m_COMPONENT_RESULTACTIVITY = "Welririx.AssetManagement.AssetAnalysis.ResultActivity";
		protected const string m_COMPONENT_ACTIVITYDEFN = "Welririx.WorkManagement.ActivityDefinition";
		protected const string m_APPLET_INFOVIEWER = "Welririx.AssetManagement.AssetAnalysis.ResultActivityInfoViewerApplet";
		protected const string m_APPLET_FORMULA_POPUP = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNodeFormulaPopupApplet";
		protected const string m_APPLET_ACTIVITY_TYPE_POPUP = "Welririx.WorkManagement.ActivityDefnPopupApplet";
		protected const string m_PAGE_CREATE = "/DecisionModel/CreateResultActivity.aspx";
		protected const string m_PAGE_CREATED = "/DecisionModel/ResultActivityCreated.aspx";
		#endregion

		#region State Variables
		/// <summary>
		/// State key for the VContext.SourceID of the control that opened a picker.
		/// </summary>
		private const string m_STATE_VARIABLE_SESSION_POPUP = "PopupSession";
		private const string m_STATE_VARIABLE_CONFIG = "Config";
		/// <summary>
		/// State key naming the edit box that a picker's close callback fills. It is overwritten
		/// each time a popup opens, so only the most recent picker's target is remembered.
		/// </summary>
		private const string m_STATE_CONTROLNAME = "FormulaControl";
		private const string m_STATE_NODE = "Node";
		/// <summary>
		/// The same string keys two things: an applet state value written by InitView and the
		/// component list entry added in SetDefaultValues. The save method and the popup callbacks
		/// read the component list entry, not the state value.
		/// </summary>
		private const string m_STATE_RESULTACTIVITY = "ResultActivity";
		private const string m_STATE_CURRENT_PAGE = "CurrentPage";
		#endregion

		#region Controls
		/// <summary>
		/// IDs of edit boxes. FormulaPopupClosed compares the three formula IDs with the stored
		/// control name to decide which formula receives the picked key.
		/// </summary>
		private const string m_CONTROL_ACTIVITYTYPE = "ebActivityType";
		private const string m_CONTROL_BENEFITFORMULA = "ebBenefitFormula";
		private const string m_CONTROL_COSTFORMULA = "ebCostFormula";
		private const string m_CONTROL_TARGETYEARFORMULA = "ebTargetYearFormula";
		private const string m_CONTROL_NODENAME = "ebName";
		#endregion

		//////////////////////////////////////////////////
		// SetDefaultValues
		//
		protected override Result SetDefaultValues()
		{
			// The base result is returned unchanged. A null component list or a null NewComponent
			// result therefore adds nothing and is not reported as a failure.
			Result result = base.SetDefaultValues();
			if (CompList != null)
			{
				IResultActivity oResultActivity = (IResultActivity)NewComponent(m_COMPONENT_RESULTACTIVITY);
				if (oResultActivity != null)
				{
					// Registering under this ID is what lets OnSaveResultActivity, the popup
					// callbacks and OpenInfoviewer find this instance through GetByID.
					CompList.Add(oResultActivity, m_STATE_RESULTACTIVITY);
				}
			}
			return result;
		}
		//////////////////////////////////////////////////
		// InitView
		//
		public override Result InitView()
		{
			Result rslt = Result.Success;
			// The base result replaces the Success seed. The modal window opens only when base
			// InitView succeeded, and its result is combined with +=.
			rslt = base.InitView();
			if (rslt.IsSuccess)
			{
				rslt += this.OpenModalWindow((this.PagePath + m_PAGE_CREATE), 700, 516, "Create Result Activity");
			}
			return rslt;
		}
		//////////////////////////////////////////////////
		// OverLoaded: InitView()
		//
		public Result InitView(
			IDecisionModelNode oNode,
			IResultActivity oResultActivity)
		{
			Result rslt = Result.Success;

			rslt = base.InitView();
			if (rslt.IsSuccess)
			{
				if (oNode != null)
				{
					// Null arguments are not stored. Without a node, InitialLoad leaves the name
					// box untouched, and OnSaveResultActivity adds nothing but still returns
					// Success.
					SaveStateValue(m_STATE_NODE, oNode);
				}
				if (oResultActivity != null)
				{
					// The passed activity only goes into applet state. This method copies none of
					// its values into the component-list instance that is later added.
					SaveStateValue(m_STATE_RESULTACTIVITY, oResultActivity);
				}

				rslt += this.OpenModalWindow((this.PagePath + m_PAGE_CREATE), 700, 516, "Create Result Activity");
			}
			return rslt;
		}
		//////////////////////////////////////////////////
		// InitialLoad
		//
		protected override Result InitialLoad()
		{
			Result rslt = Result.Success;

			rslt = base.InitialLoad();
			if (rslt.IsSuccess)
			{
				// display the node name
				EditBox eb = (EditBox)this.FindControl(m_CONTROL_NODENAME);
				if (eb != null)
				{
					// Reads the node stored by the two-argument InitView. The parameterless
					// InitView stores none, so in that case the box keeps whatever the page gave
					// it.
					IDecisionModelNode oNode = (IDecisionModelNode)this.GetStateValue(m_STATE_NODE);
					if (oNode != null)
					{
						eb.Text = oNode.NodeName;
					}
				}
			}
			return rslt;
		}
		//////////////////////////////////////////////////
		// CleanUpStateSettings
		//
		protected override void CleanUpStateSettings()
		{
			// We didn't save the config - let the UI Framework do it, and fall back to this method
			// to tidy-up after ourselves.
			// Here we remove all uneccessary objects from the state cache
			// Programming note - it is essential all objects here be checked against null
			//
			base.CleanUpStateSettings();
			// Removes each key this applet may have written, including the two selected-formula
			// keys handed to the pickers. A later open therefore does not see an earlier node,
			// target control or selection.
			this.ClearStateValue(CreateResultActivityApplet.m_STATE_CURRENT_PAGE);
			this.ClearStateValue(CreateResultActivityApplet.m_STATE_NODE);
			this.ClearStateValue(CreateResultActivityApplet.m_STATE_RESULTACTIVITY);
			this.ClearStateValue(CreateResultActivityApplet.m_STATE_VARIABLE_SESSION_POPUP);
			this.ClearStateValue(CreateResultActivityApplet.m_STATE_VARIABLE_CONFIG);
			this.ClearStateValue(CreateResultActivityApplet.m_STATE_CONTROLNAME);
			this.ClearStateValue("SelectedFormulaKeyStateID");
			this.ClearStateValue("SelectedFormulaNameStateID");
		}
		#region Applet Event Handlers
		//////////////////////////////////////////////////
		// Close
		//
		public Result Close()
		{
			Result rslt = Result.Success;
			// The applet is flagged clean before CloseView, and the listed activity is closed
			// without being added.
			this.IsClean = true;

			rslt = base.CloseView();
			return rslt;
		}
		//////////////////////////////////////////////////
		// OnSaveResultActivity
		//
		public Result OnSaveResultActivity()
		{
			Result rslt = Result.Success;
			bool bResult = true;
			// Validation gates the whole save. If validation fails, or the activity or node is
			// missing, the method returns Success without calling Add or closing the window.
			bool blnValid = base.ValidatePageControls();
			// first ensure that the fields are valid
			if (blnValid)
			{
				// get the result activity
				IResultActivity oResultActivity = (IResultActivity)CompList.GetByID(m_STATE_RESULTACTIVITY);
				if (oResultActivity != null)
				{
					IDecisionModelNode oNode = (IDecisionModelNode)this.GetStateValue(m_STATE_NODE);
					if (oNode != null)
					{
						// NodeKey is assigned the node object itself, linking the new activity to
						// the node stored by InitView.
						oResultActivity.NodeKey = oNode;
						if (bResult)
						{
							// The same flag is set before Update in
							// ResultActivityInfoViewerApplet.OnSaveResultActivity.
							oResultActivity.ProcessCollectionsRecursively = true;
							rslt += oResultActivity.Add();

							// close and return to the main page
							if (rslt.IsSuccess)
							{
								// The window closes only after a successful Add, and the
								// activity's PrimaryKey is passed to CloseModalView.
								rslt += this.CloseModalView(oResultActivity.PrimaryKey);
							}
						}
					}
				}
			}
			return rslt;
		}
		//////////////////////////////////////////////////
		// OnActivityTypeSelect Event Handler
		//
		public Result OnActivityTypeSelect()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			try
			{
				// An exception thrown while opening the picker becomes an error Result with code 0
				// instead of propagating to the caller.
				result += this.SelectActivityType(
					CreateResultActivityApplet.m_COMPONENT_RESULTACTIVITY,
					"ResultActivityActivityType",
					"Select Activity Type",
					new Welririx.UI.Web.Events.EventDelegate(this.ActivityTypePopupClosed),
					CreateResultActivityApplet.m_CONTROL_ACTIVITYTYPE);
			}
			catch (System.Exception e)
			{
				return new Result(0, Welririx.Core.ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
		//////////////////////////////////////////////////
		// SelectActivityType Event Handler
		//
		public Result SelectActivityType(
			System.String BusinessObjectMoniker,
			System.String MethodSignature,
			System.String ScreenTitle,
			Welririx.UI.Web.Events.EventDelegate oDelegate,
			System.String sControlName)
		{
			Result rslt = Result.Success;

			if (rslt.IsSuccess)
			{
				// ActivityTypePopupClosed runs in a later call. It finds its target box only
				// through this saved control name, so both values must be stored before the child
				// applet opens.
				this.SaveStateValue(CreateResultActivityApplet.m_STATE_VARIABLE_SESSION_POPUP, this.VContext.SourceID);
				this.SaveStateValue(CreateResultActivityApplet.m_STATE_CONTROLNAME, sControlName);

				System.String oRows = null;

				// The clicked control's current value is passed to the popup as text. If
				// GetControlValue returns null, ToString throws, and OnActivityTypeSelect's catch
				// turns that into an error Result.
				oRows = this.GetControlValue(this.VContext.SourceID).ToString();

				// After the delegate come the row text, moniker, signature, -1, title and three
				// zeros. The last two arguments are the state key names under which the picker's
				// selection is exchanged.
				rslt += CallChildApplet(
					CreateResultActivityApplet.m_APPLET_ACTIVITY_TYPE_POPUP,
					oDelegate,
					oRows,
					BusinessObjectMoniker,
					MethodSignature,
					-1,
					ScreenTitle,
					0,
					0,
					0,
					"SelectedFormulaKeyStateID",
					"SelectedFormulaNameStateID");
			}
			return rslt;
		}

		//////////////////////////////////////////////////
		// SelectActivityType -  Popup Closed Event Handler
		//
		public Result ActivityTypePopupClosed(params System.Object[] val)
		{
			Result result = Result.Success;
			try
			{
				// we should get at least 1 parameter back - the Activity Type
				if (val.Length > 0)
				{
					// get the control to update
					string sControlName = (string)GetStateValue(CreateResultActivityApplet.m_STATE_CONTROLNAME);

					// If GetByID finds nothing, the ActivityKey access below throws, and the catch
					// returns an error Result.
					IResultActivity oResultActivity = (IResultActivity)CompList.GetByID(m_STATE_RESULTACTIVITY);

					// NOTE: We pass back the Activity Type as the first value only
					// And disregard any other parameters passed back
					string sActivityType = ((System.String)val[0]).ToString();
					// Only val[0] is used, cast to string; a non-string value throws
					// InvalidCastException, which is caught. The code sets the activity code on
					// the listed activity first, then shows the same text in the stored edit box.
					oResultActivity.ActivityKey.ActivityCode = sActivityType;

					// update the screen
					this.SetControlValue(sControlName, sActivityType);
				}
			}
			catch (System.Exception e)
			{
				result += new Result(0, Core.ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
		//////////////////////////////////////////////////
		// OnBenefitFormulaSelect Event Handler
		//
		public Result OnBenefitFormulaSelect()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			try
			{
				// The benefit, cost and target year handlers differ only in signature string,
				// title and target edit box. All three share FormulaPopupClosed, which tells them
				// apart by the control name saved in SelectEventKey.
				result += this.SelectEventKey(
					CreateResultActivityApplet.m_COMPONENT_RESULTACTIVITY,
					"BenefitFormula",
					"Select Benefit Formula",
					new Welririx.UI.Web.Events.EventDelegate(this.FormulaPopupClosed),
					CreateResultActivityApplet.m_CONTROL_BENEFITFORMULA);
			}
			catch (System.Exception e)
			{
				return new Result(0, Core.ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
		//////////////////////////////////////////////////
		// OnCostFormulaSelect Event Handler
		//
		public Result OnCostFormulaSelect()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			try
			{
				result += this.SelectEventKey(
					CreateResultActivityApplet.m_COMPONENT_RESULTACTIVITY,
					"CostFormula",
					"Select Cost Formula",
					new Welririx.UI.Web.Events.EventDelegate(this.FormulaPopupClosed),
					CreateResultActivityApplet.m_CONTROL_COSTFORMULA);
			}
			catch (System.Exception e)
			{
				return new Result(0, Core.ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
		//////////////////////////////////////////////////
		// OnTargetYearFormulaSelect Event Handler
		//
		public Result OnTargetYearFormulaSelect()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			try
			{
				result += this.SelectEventKey(
					CreateResultActivityApplet.m_COMPONENT_RESULTACTIVITY,
					"TargetYearFormula",
					"Select Target Year Formula",
					new Welririx.UI.Web.Events.EventDelegate(this.FormulaPopupClosed),
					CreateResultActivityApplet.m_CONTROL_TARGETYEARFORMULA);
			}
			catch (System.Exception e)
			{
				return new Result(0, Core.ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
		//////////////////////////////////////////////////
		// SelectEventKey Event Handler
		//
		public Result SelectEventKey(
			System.String BusinessObjectMoniker,
			System.String MethodSignature,
			System.String ScreenTitle,
			Welririx.UI.Web.Events.EventDelegate oDelegate,
			System.String sControlName)
		{
			Result rslt = Result.Success;
			// Same setup as SelectActivityType, but it opens the formula popup and passes true
			// where that method passes the control's text.
			this.SaveStateValue(CreateResultActivityApplet.m_STATE_VARIABLE_SESSION_POPUP, this.VContext.SourceID);
			this.SaveStateValue(CreateResultActivityApplet.m_STATE_CONTROLNAME, sControlName);

			rslt += CallChildApplet(
				CreateResultActivityApplet.m_APPLET_FORMULA_POPUP,
				oDelegate,
				true,
				BusinessObjectMoniker,
				MethodSignature,
				-1,
				ScreenTitle,
				0,
				0,
				0,
				"SelectedFormulaKeyStateID",
				"SelectedFormulaNameStateID");
			return rslt;
		}
		//////////////////////////////////////////////////
		// SelectEventKey -  Popup Closed Event Handler
		//
		public Result FormulaPopupClosed(params System.Object[] val)
		{
			Result result = Result.Success;
			try
			{
				// we should get 1 parameter back - an GridState
				if (val.Length > 0)
				{
					// get the control to update
					string sControlName = (string)GetStateValue(CreateResultActivityApplet.m_STATE_CONTROLNAME);

					IResultActivity oResultActivity = (IResultActivity)CompList.GetByID(m_STATE_RESULTACTIVITY);

					// Deal with the Grid State in the popup
					SavePopupSelectionToState((GridState)val[0]);

					// The cast unboxes an int. If the key holds no int, for example when no
					// selection has been saved yet, the cast throws and the catch returns an error
					// Result.
					int nSelectedFormulaKey = (int)GetStateValue("SelectedFormulaKeyStateID");
					// A key of 0 leaves every formula unchanged, yet the stored name below is
					// still written to the edit box.
					if (nSelectedFormulaKey != 0)
					{
						// Example: after the benefit picker, the stored control name is
						// "ebBenefitFormula", so only BenefitFormula.HandlerKey is set, say to 42
						// if 42 was picked.
						if (sControlName == CreateResultActivityApplet.m_CONTROL_BENEFITFORMULA)
						{
							oResultActivity.BenefitFormula.HandlerKey = nSelectedFormulaKey;
						}
						if (sControlName == CreateResultActivityApplet.m_CONTROL_COSTFORMULA)
						{
							oResultActivity.CostFormula.HandlerKey = nSelectedFormulaKey;
						}
						if (sControlName == CreateResultActivityApplet.m_CONTROL_TARGETYEARFORMULA)
						{
							oResultActivity.TargetYearFormula.HandlerKey = nSelectedFormulaKey;
						}
					}

					string sSelectedFormulaName = (string)GetStateValue("SelectedFormulaNameStateID");

					// update the screen
					this.SetControlValue(sControlName, sSelectedFormulaName);
				}
			}
			catch (System.Exception e)
			{
				result += new Result(0, Core.ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
		//////////////////////////////////////////////////
		// SavePopupSelectionToState
		//
		public void SavePopupSelectionToState(GridState oGridState)
		{
			// When the grid state or its SelectedKey is null, nothing is written. Values from an
			// earlier pick stay in state and FormulaPopupClosed applies them again.
			System.String unitKey = "";
			if (oGridState != null)
			{
				if (oGridState.SelectedKey != null)
				{
					if (unitKey != null)
					{
						// SelectedKey's text is parsed as an int, and a non-numeric key throws
						// FormatException into FormulaPopupClosed's catch. The display name comes
						// from the "dispName" cell of the first selected row.
						int nEventHandlerKey = int.Parse(oGridState.SelectedKey.ToString());
						System.String sName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
						SaveStateValue("SelectedFormulaKeyStateID", nEventHandlerKey);
						SaveStateValue("SelectedFormulaNameStateID", sName);
					}
					else
					{
						SaveStateValue("SelectedFormulaKeyStateID", 0);
						SaveStateValue("SelectedFormulaNameStateID", "");
					}
				}
			}
		}

		//////////////////////////////////////////////////
		// OpenInfoviewer Event Handler
		//
		public Result OpenInfoviewer()
		{
			Result result = Result.Success;

			// Returns Success without doing anything when no activity is listed. Otherwise it
			// opens the info viewer applet with the activity's ResultActivityKey as its only
			// argument and no close callback.
			IResultActivity oResultActivity = (IResultActivity)CompList.GetByID(m_STATE_RESULTACTIVITY);
			if (oResultActivity == null)
			{
				return result;
			}

			IResultActivity objIResultActivity = (IResultActivity)NewComponent(m_COMPONENT_RESULTACTIVITY);

			object[] arguments = new object[]{oResultActivity.ResultActivityKey};
			result = CallChildApplet(
				m_APPLET_INFOVIEWER,
				null,
				arguments);
			return result;
		}

		#endregion
		/// <summary>
		/// Builds an event handler component, sets its display name and calls LoadByID. It returns
		/// the loaded HandlerKey on success and 0 otherwise, the same value FormulaPopupClosed
		/// treats as no selection.
		/// </summary>
		private int GetEventHandlerKeyByName(string EventName)
		{
			Welririx.Core.Result result;

			Welririx.Core.IEventHandler objEventHandler;
			// create an empty event handler
			objEventHandler = (Welririx.Core.IEventHandler)NewComponent("Welririx.Core.EventHandler");
			objEventHandler.HandlerDisplayName = EventName;

			result = objEventHandler.LoadByID();
			if (result.IsSuccess)
			{
				return objEventHandler.HandlerKey;
			}

			return 0;
		}
	}
}
