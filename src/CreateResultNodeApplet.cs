/*
 * The applet drives a popup that creates a result node inside a decision model. SetDefaultValues
 * puts a new decision model node into CompList under the node id. InitView with a model key, a
 * parent id and a new node id then loads the model and that node, fills in the node's id, model
 * and parent, and opens the create page in a 700 by 556 window. The parent name travels through
 * applet state until InitialLoad shows it in the parent edit box and clears it. Result activities
 * are added or edited through child applets whose callbacks reload the activity and refresh the
 * gResultActivities grid. OnSaveResultNode adds the node as a result node and closes the popup
 * with its primary key.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business; 
using Welririx.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.AssetAnalysis
{
	#region CreateResultPopupApplet
	/// <summary>
    /// This is the Applet Client side participant in the CreateResult Popup UC	
	/// </summary>
    public class CreateResultNodeApplet : ChildVisualApplet	
	{
        #region Constants
        // Business Component Identifiers		
        protected const string m_COMPLIST_NODE                  = "DecisionModelNode";
        protected const string m_COMPLIST_MODEL                 = "DecisionModel";
        protected const string m_COMPONENT_MODEL		        = "Welririx.AssetManagement.AssetAnalysis.DecisionModel";
        protected const string m_COMPONENT_MODELNODE            = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNode";
        protected const string m_COMPONENT_RESULTACTIVITY       = "Welririx.AssetManagement.AssetAnalysis.ResultActivity";
        // Applet Reference
		protected const string m_APPLET_RESULT_ACTIVITY_CREATE 		= "Welririx.AssetManagement.AssetAnalysis.CreateResultActivityApplet";
        /// <summary>
        /// Child applet opened by OnResultActivityEdit; the create applet above serves
        /// OnResultActivityAdd.
        /// </summary>
        protected const string m_APPLET_RESULT_ACTIVITY_EDIT        = "Welririx.AssetManagement.AssetAnalysis.ResultActivityInfoViewerApplet";
		// Page Reference
		protected const string m_PAGE_CREATE_RESULT_NODE		= @"/DecisionModel/CreateResultNode.aspx";
        
        // Controls Identifiers
		private const string m_CONTROL_EDITBOX_PARENTNODE	    = "ebParentNode";

        // Identifiers
        private const string m_STATE_VARIABLE_SESSION_POPUP     = @"PopupSession";
        private const string m_STATE_VARIABLE_CONFIG            = "Config";
        /// <summary>
        /// State key that carries the parent node name from InitView(int, int, int, string) to
        /// InitialLoad, which clears it once shown.
        /// </summary>
        private const string m_STATE_PARENT_NAME                = "ParentNodeName";
        #endregion // End of Constants
 
         /// <summary>
         /// On top of the base cleanup, clears the config, popup session and selected-formula
         /// values; the parent name is not cleared here because InitialLoad clears it itself.
         /// </summary>
         protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_STATE_VARIABLE_CONFIG);
            ClearStateValue(m_STATE_VARIABLE_SESSION_POPUP);
            ClearStateValue(m_SELECTED_FORMULA_KEY);
            ClearStateValue(m_SELECTED_FORMULA_NAME);
        }


        /// <summary>
        /// After the base defaults, registers a new, empty decision model node in CompList under
        /// m_COMPLIST_NODE; every handler below fetches the node by that id and skips its work when
        /// it is absent.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = base.SetDefaultValues();

            if (CompList != null)
            {
                IDecisionModelNode oNode = (IDecisionModelNode)this.NewComponent(m_COMPONENT_MODELNODE);
                if (oNode != null)
                {
                    CompList.Add(oNode, m_COMPLIST_NODE);
                }
            }
            return oResult;
        }


        /// <summary>
        /// Entry without arguments: initializes the base view against the create page and opens
        /// that page at default size only when the initialization succeeds; += combines both
        /// results.
        /// </summary>
        public override Result InitView()
		{
            Result oResult = Result.Success;

            oResult = base.InitView(PagePath + m_PAGE_CREATE_RESULT_NODE);

            // Open create result node UC (Popup)
            if (oResult.IsSuccess)
            {
                oResult+= OpenWindow(PagePath + m_PAGE_CREATE_RESULT_NODE);
            }

            return oResult;
		}

        /// <summary>
        /// sParentName is stored first, so it is kept even if a load fails. The model is then
        /// loaded by iDecisionModelKey, and the CompList node is loaded by whatever key it already
        /// holds before being given iNewNodeId, the model and iParentNodeId. The window opens only
        /// if every load succeeded. Example: key 5, parent 12, new id 13 gives a node with NodeID
        /// 13 and ParentNode 12, shown in a 700 by 556 popup.
        /// </summary>
        public Result InitView(int iDecisionModelKey, int iParentNodeId, int iNewNodeId, string sParentName)
        {
            Result oResult = Result.Success;

            SaveStateValue(m_STATE_PARENT_NAME, sParentName);
 
            // Get the Decision Model & set the primary key
            IDecisionModel oModel = (IDecisionModel)this.NewComponent(m_COMPONENT_MODEL);
            if (oModel != null)
            {
                oModel.DecisionModelKey = iDecisionModelKey;
                oResult = oModel.LoadByKey();

                // Get the Decision Model Node 
                if (oResult.IsSuccess)
                {
                    IDecisionModelNode oDecisionModelNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                    if (oDecisionModelNode !=null)
                    {
                        oResult += oDecisionModelNode.LoadByKey();

                        //Initialize the Decision Model Node with new values
                        if (oResult.IsSuccess) 
                        {
                            oDecisionModelNode.NodeID = iNewNodeId;
                            if (oModel != null)
                                oDecisionModelNode.DecisionModel = oModel;
                            oDecisionModelNode.ParentNode = iParentNodeId;
                            oResult += OpenWindow(PagePath + m_PAGE_CREATE_RESULT_NODE, 700, 556);
                        }
                    }
                }   
            }

            return oResult;
        }

        /// <summary>
        /// After the base initial load succeeds, copies the parent name saved by InitView into the
        /// ebParentNode box. The state value is then cleared even when the box is not found, so a
        /// later load cannot show a stale name.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            oResult += base.InitialLoad();
            if (oResult.IsSuccess)
            {
                EditBox oParentNodeName = (EditBox)(this.FindControl(m_CONTROL_EDITBOX_PARENTNODE));
                if (oParentNodeName != null)
                {
                    oParentNodeName.Text = (string)GetStateValue(m_STATE_PARENT_NAME);
                }
                ClearStateValue(m_STATE_PARENT_NAME);
            }
            return oResult;
        }

        /// <summary>
        /// Marks the CompList node as a result node with order number 1 and inserts it with Add. On
        /// success the modal view and the applet are both closed and given the node's primary key.
        /// On failure the popup stays open and the failing Result is returned.
        /// </summary>
        public Result OnSaveResultNode()
        {
            Result oResult = Result.Success;
            bool bIsValid = true;
	   
            IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
            if (oComponent != null)
            {
                if (bIsValid == true)
                {
                    oComponent.NodeType = DecisionNodeType.ResultNode;
                    oComponent.OrderNumber = 1;     // Add new Result as the 1st of the result activities
                    oResult = oComponent.Add();
                    if (oResult.IsSuccess)
                    {
                        CloseModalView(oComponent.PrimaryKey);
                        CloseApplet(true, oComponent.PrimaryKey);
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Creates a new result activity component and opens the create-activity child applet with
        /// the node and that activity, with ResultActivityAdd as the callback; an exception becomes
        /// an error Result instead of propagating.
        /// </summary>
        public Result OnResultActivityAdd()
        {
            Result oResult = Result.Success;
            try
            {
                IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                if (oComponent != null)
                {
                    IResultActivity oResultActivity = (IResultActivity)this.NewComponent(m_COMPONENT_RESULTACTIVITY);
                    oResult += CallChildApplet(m_APPLET_RESULT_ACTIVITY_CREATE, new EventDelegate(ResultActivityAdd), oComponent, oResultActivity);
                }
            }
            catch (Exception ex)
            {
                return new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return oResult;
        }

        /// <summary>
        /// Callback from the create-activity applet. val[0] holds the new activity's key: it is
        /// parsed from its string form, the activity is loaded and appended to the node's
        /// ResultActivities, and the grid is refreshed so the list shows it. An empty val does
        /// nothing and returns Success. Any exception, including a non-numeric key, is folded into
        /// the returned Result.
        /// </summary>
        public Result ResultActivityAdd(params object[] val)
        {
            Result oResult = Result.Success;
            try
            {
                if (val.Length > 0)
                {
                    IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                    if (oComponent != null)
                    {
                        IResultActivity oNewActivity = Welririx.Core.ServerApplication.NewComponent<IResultActivity>();
                        oNewActivity.PrimaryKey = Int32.Parse(val[0].ToString());

                        oNewActivity.Load();

                        oResult = oComponent.ResultActivities.Add(oNewActivity);

                        // The grid state is found by a control id containing gResultActivities and
                        // refreshed with true; an exception from this step is reported through the
                        // catch below.
                        GridState oState = (GridState)GetControlValueContaining("gResultActivities");
                        oResult += oState.Refresh(true);
                    }
                }
            }
            catch (Exception ex)
            {
                oResult += new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return oResult;
        }

        /// <summary>
        /// Copies the grid's selected key and the dispName cell of the first selected row into the
        /// selected-formula state values; nothing is saved when the grid or its selected key is
        /// null.
        /// </summary>
        public void SavePopupSelectionToState(GridState oGridState)
        {
            string sName = "";

            // Filter
            if ((oGridState != null) && (oGridState.SelectedKey != null))
            {
                if (sName == null)
                {
                    SaveStateValue(m_SELECTED_FORMULA_KEY, 0);
                    SaveStateValue(m_SELECTED_FORMULA_NAME, "");
                }
                else
                {
                    int iKey = int.Parse(oGridState.SelectedKey.ToString());
                    string sText = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
                    SaveStateValue(m_SELECTED_FORMULA_KEY, iKey);
                    SaveStateValue(m_SELECTED_FORMULA_NAME, sText);
                }
            }

        }

        /// <summary>
        /// Loads the chosen activity by iResultActivityKey and, only if that load succeeds, opens
        /// the activity viewer applet with the node and the activity, with ResultActivityEdit as
        /// the callback.
        /// </summary>
        public Result OnResultActivityEdit(int iResultActivityKey)
        {
            Result oResult = Result.Success;
            try
            {
                IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                if (oComponent != null)
                {
                    IResultActivity oResultActivity = (IResultActivity)this.NewComponent(m_COMPONENT_RESULTACTIVITY);
                    if (oResultActivity != null)
                    {
                        oResultActivity.ResultActivityKey = iResultActivityKey;
                        oResult = oResultActivity.LoadByKey();
                        if (oResult.IsSuccess)
                        {
                            oResult += CallChildApplet(m_APPLET_RESULT_ACTIVITY_EDIT, new EventDelegate(ResultActivityEdit), oComponent, oResultActivity);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return oResult;
        }

        /// <summary>
        /// Callback from the viewer applet. val[0] is cast straight to int, the matching activity
        /// in the node's ResultActivities is reloaded so edits show, and the grid is refreshed. A
        /// value that is not a boxed int ends in the catch and becomes an error Result.
        /// </summary>
        public Result ResultActivityEdit(params object[] val)
        {
            Result oResult = Result.Success;
            try
            {
                if (val.Length > 0)
                {
                    IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                    if (oComponent != null)
                    {
                        oComponent.ResultActivities.FindByKey((int)val[0]).Load();

                        GridState oState = (GridState)GetControlValueContaining("gResultActivities");
                        oResult += oState.Refresh(true);
                    }
                }
            }
            catch (Exception ex)
            {
                oResult += new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return oResult;
        }

        /// <summary>
        /// Loads an event handler by primary key and returns its display name, or an empty string
        /// when the load fails.
        /// </summary>
        private string GetEventHandlerNameByKey(int EventKey)
        {
            IEventHandler oEventHandler = (IEventHandler)this.NewComponent("Welririx.Core.EventHandler");
            oEventHandler.PrimaryKey = EventKey;
            Result oResult = oEventHandler.LoadByKey();
            if (oResult.IsSuccess)
            {
                return oEventHandler.HandlerDisplayName;
            }
            else return "";
        }
    }

    #endregion // End of CreateResultNodetApplet
}
