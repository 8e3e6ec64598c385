/*
 * The applet backs a modal popup that views and edits an existing decision model node. InitView
 * with model and node keys first primes the info viewer, stores the parent name and node error
 * text in state, loads the model and then the node by key, and opens the viewer page at 700 by
 * 516. InitialLoad moves those state values into the ebParentNode and ebNodeErrors boxes and shows
 * the errors box only when it has text. The decision formula is set either by a child popup whose
 * grid selection passes through state, or by typing a name that is resolved to an event handler
 * key. OnSaveDecisionNode writes the node back with Update.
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
    #region DecisionModelNodeInfoViewerApplet
    /// <summary>
    /// This is the Applet Client side participant in the DecisionModelNode InfoViewer UC	
    /// </summary>
    public class DecisionNodeInfoViewerApplet : InfoViewerApplet
    {
        #region Constants
        // Business Component Identifiers		
        protected const string m_COMPLIST_NODE                  = "DecisionModelNode";
        protected const string m_COMPLIST_MODEL                 = "DecisionModel";
        protected const string m_COMPONENT_MODEL                = "Welririx.AssetManagement.AssetAnalysis.DecisionModel";
        protected const string m_COMPONENT_MODELNODE            = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNode";
        // Applet Reference
        protected const string m_APPLET_NODE_FORMULA_POPUP      = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNodeFormulaPopupApplet";
        // Page Reference
        protected const string m_PAGE_DECISION_NODE_INFO_VIEWER = @"/DecisionModel/DecisionNodeInfoViewer.aspx";

        // Controls Identifiers
        private const string m_CONTROL_EDITBOX_DECISIONFORMULA  = "ebDecisionFormula";
        private const string m_CONTROL_EDITBOX_PARENTNODE	    = "ebParentNode";
        private const string m_CONTROL_EDITBOX_NODEERRORS       = "ebNodeErrors";

        // Identifiers
        private const string m_STATE_VARIABLE_SESSION_POPUP     = @"PopupSession";
        private const string m_STATE_VARIABLE_CONFIG            = "Config";
        private const string m_STATE_PARENT_NAME                = "ParentNodeName";
        /// <summary>
        /// State key for the node error text passed to InitView; InitialLoad puts it into
        /// ebNodeErrors.
        /// </summary>
        private const string m_STATE_NODE_ERRORS                = "NodeErrors";
        #endregion // End of Constants

        /// <summary>
        /// InitialLoad reads the parent name and node errors but does not clear them, so they are
        /// removed here together with the popup session, config and selected-formula values.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_STATE_PARENT_NAME);
            ClearStateValue(m_STATE_NODE_ERRORS);
            ClearStateValue(m_STATE_VARIABLE_CONFIG);
            ClearStateValue(m_STATE_VARIABLE_SESSION_POPUP);
            ClearStateValue(m_SELECTED_FORMULA_KEY);
            ClearStateValue(m_SELECTED_FORMULA_NAME);
        }

        /// <summary>
        /// Places an empty decision model node in CompList under m_COMPLIST_NODE; InitView later
        /// loads it by key, and every handler below fetches it by that id.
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
        /// Opens the viewer page modally at default size, and only after the base view has
        /// initialized successfully.
        /// </summary>
        public override Result InitView()
        {
            Result oResult = Result.Success;

            oResult = base.InitView();

            // Open UC (Popup)
            if (oResult.IsSuccess)
            {
                oResult += OpenModalWindow(PagePath + m_PAGE_DECISION_NODE_INFO_VIEWER);
            }

            return oResult;
        }

        /// <summary>
        /// InitInfoViewer receives the node key first and its Result is kept. The parent name and
        /// error text are then saved whatever it returned. Because the model load is accumulated
        /// with +=, a failed InitInfoViewer also stops the node load and the window from opening.
        /// Example: model 5 and node 40 set DecisionModelNodeKey to 40, load that node, and open a
        /// 700 by 516 modal titled Decision Node InfoViewer.
        /// </summary>
        public Result InitView(int iDecisionModelKey, int iNodeKey, string sParentName, string sNodeErrors)
        {
            Result oResult = Result.Success;

            // Initialize the Decision Model Node
            oResult = InitInfoViewer(iNodeKey, m_COMPLIST_NODE);

            SaveStateValue(m_STATE_PARENT_NAME, sParentName);
            SaveStateValue(m_STATE_NODE_ERRORS, sNodeErrors);
 
            // Get the Decision Model & set the primary key
            IDecisionModel oModel = (IDecisionModel)this.NewComponent(m_COMPONENT_MODEL);
            if (oModel != null)
            {
                oModel.DecisionModelKey = iDecisionModelKey;
                oResult += oModel.LoadByKey();

                // Get the Decision Model Node 
                if (oResult.IsSuccess)
                {
                    IDecisionModelNode oDecisionModelNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                    if (oDecisionModelNode != null)
                    {
                        oDecisionModelNode.DecisionModelNodeKey = iNodeKey;
                        oResult += oDecisionModelNode.LoadByKey();

                        // Open Decision Model Node (Popup)
                        if (oResult.IsSuccess)
                        {
                            oResult += OpenModalWindow(PagePath + m_PAGE_DECISION_NODE_INFO_VIEWER, 700, 516, "Decision Node InfoViewer");
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// After the base load succeeds, copies the saved state into the parent and error edit
        /// boxes. The errors box is made visible when its text is not empty; otherwise its
        /// visibility is left as the page set it.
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

                EditBox oNodeErrors = (EditBox)(this.FindControl(m_CONTROL_EDITBOX_NODEERRORS));
                if (oNodeErrors != null)
                {
                    oNodeErrors.Text = (string)GetStateValue(m_STATE_NODE_ERRORS);

                    // If result node has error msgs then show on the infoviewer page
                    if (oNodeErrors.Text != "")
                    {
                        oNodeErrors.Visible = true;
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Writes the CompList node back with Update. Only on success does it close the modal view
        /// with the node's primary key; on failure the popup stays open and the error Result is
        /// returned.
        /// </summary>
        public Result OnSaveDecisionNode()
        {
            Result oResult = Result.Success;
            bool bIsValid = true;

            IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
            if (oComponent != null)
            {
                if (bIsValid == true)
                {
                    oResult = oComponent.Update();

                    if (oResult.IsSuccess)
                    {
                        CloseModalView(oComponent.PrimaryKey);
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Starts the formula selection popup for the DecisionNodeFormula signature on the node
        /// component, with DecisionFormulaPopupClosed receiving the outcome; an exception becomes
        /// an error Result.
        /// </summary>
        public Result OnDecisionFormulaSelect()
        {
            Result oResult = Result.Success;
            try
            {
                oResult += this.SelectEventKey(m_COMPONENT_MODELNODE, "DecisionNodeFormula", "Set Decision Node Formula", new EventDelegate(DecisionFormulaPopupClosed));
            }
            catch (Exception ex)
            {
                return new Result(0, ResultSeverity.Error, ex.Message, ex);
            }

            return oResult;
        }
        /// <summary>
        /// Saves VContext.SourceID under the popup session key before opening the child applet, so
        /// the caller's context is held in applet state while the popup runs. The positional
        /// arguments pass the moniker, the signature, -1, the title, three zeros, and the two state
        /// key names under which the selection is stored.
        /// </summary>
        public Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
        {
            Result oResult = Result.Success;

            /*** Save client context to the applet space ***/
            SaveStateValue(m_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID);


            /*** Call the Child Applet ***/
            oResult += CallChildApplet(m_APPLET_NODE_FORMULA_POPUP,
                                        oDelegate,
                                        true, BusinessObjectMoniker, MethodSignature, -1, ScreenTitle, 0, 0, 0, m_SELECTED_FORMULA_KEY, m_SELECTED_FORMULA_NAME);

            return oResult;
        }

        /// <summary>
        /// Callback from the formula popup: val[0] is the popup's GridState, which
        /// SavePopupSelectionToState turns into key and name state. A key of 0, meaning nothing was
        /// selected, leaves the node's formula handler unchanged, and the stored name is then
        /// written to ebDecisionFormula. Example: picking row 42 sets HandlerKey to 42 and shows
        /// that row's dispName.
        /// </summary>
        public Result DecisionFormulaPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;
            try
            {
                if (val.Length > 0)
                {
                    IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                    SavePopupSelectionToState((GridState)val[0]);

                    int iFormulaKey = (int)GetStateValue(m_SELECTED_FORMULA_KEY);
                    if (iFormulaKey != 0)
                        oComponent.DecisionFormula.HandlerKey = iFormulaKey;
                    string sFormulaName = (string)GetStateValue(m_SELECTED_FORMULA_NAME);
                    SetControlValue(m_CONTROL_EDITBOX_DECISIONFORMULA, sFormulaName);
                }
            }
            catch (Exception ex)
            {
                oResult += new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return oResult;
        }

        /// <summary>
        /// Turns the popup's grid selection into state. With a selected key, it stores the parsed
        /// key and the dispName cell of the first selected row. With no selected key, it stores 0
        /// and an empty name, which DecisionFormulaPopupClosed treats as no change. A null grid
        /// saves nothing.
        /// </summary>
        public void SavePopupSelectionToState(GridState oGridState)
        {
            string sName = "";

            // Filter
            if (oGridState != null)
            {
                if (oGridState.SelectedKey != null)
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
                else
                {
                    SaveStateValue(m_SELECTED_FORMULA_KEY, 0);
                    SaveStateValue(m_SELECTED_FORMULA_NAME, "");
                }
            }
        }

        /// <summary>
        /// Handles a typed formula name: the text in ebDecisionFormula is resolved to an event
        /// handler key by display name. When no handler matches, the key is 0 and a localized
        /// FormulaNameNotFound validation message is set on the box. The node's HandlerKey is then
        /// set to the looked-up key, 0 included.
        /// </summary>
        public void OnDecisionFormulaChanged()
        {
            Result oResult = Result.Success;
            IDecisionModelNode oComponent = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
            string sFormulaName = (string)GetControlValueContaining(m_CONTROL_EDITBOX_DECISIONFORMULA);
            int iFormulaKey = GetEventHandlerKeyByName(sFormulaName);

            if (iFormulaKey == 0)
            {
                oResult += (SetValidationMessage(m_CONTROL_EDITBOX_DECISIONFORMULA, ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this)));
            }
            oComponent.DecisionFormula.HandlerKey = iFormulaKey;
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

        /// <summary>
        /// Reverse lookup: sets HandlerDisplayName, loads by ID, and returns HandlerKey on success
        /// or 0 when the load fails; OnDecisionFormulaChanged treats 0 as not found.
        /// </summary>
        private int GetEventHandlerKeyByName(string EventName)
        {
            IEventHandler oEventHandler = (IEventHandler)this.NewComponent("Welririx.Core.EventHandler");
            oEventHandler.HandlerDisplayName = EventName;
            Result oResult = oEventHandler.LoadByID();
            if (oResult.IsSuccess)
            {
                return oEventHandler.HandlerKey;
            }
            else return 0;
        }
    }
    #endregion // End of DecisionModelNodeInfoViewerApplet
}
