/*
 * Runs the modal window that adds a decision node under a parent node of an existing decision
 * model. SetDefaultValues puts a fresh node component into CompList under "DecisionModelNode". The
 * four-argument InitView loads the model, fills in the node's IDs and opens the page, and
 * InitialLoad shows the parent name that was kept in state. Choosing a formula goes through
 * SelectEventKey to DecisionModelNodeFormulaPopupApplet. When that popup closes, it returns a grid
 * state to DecisionFormulaPopupClosed, which copies the chosen handler key onto the node and the
 * handler's name into the formula edit box. OnSaveDecisionNode then adds the node and closes the
 * window, returning the new primary key.
 */
using System;
using System.Data.SqlTypes;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Board;
using Welririx.Core.Collections;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using ImageDataProvider = Welririx.Core.Images.ImageDataProvider;


namespace Welririx.AssetManagement.AssetAnalysis
{
    public class CreateDecisionNodeApplet : ChildVisualApplet
    {
        #region Fields & Constants

        // COMPLIST key
        protected const string m_COMPLIST_NODE = "DecisionModelNode";
        protected const string m_COMPLIST_MODEL = "DecisionModel";

        // Components
        protected const string m_COMPONENT_MODEL = "Welririx.AssetManagement.AssetAnalysis.DecisionModel";
        protected const string m_COMPONENT_MODELNODE = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNode";
        protected const string m_APPLET_NODE_FORMULA_POPUP = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNodeFormulaPopupApplet";

        // Pages
        protected const string m_PAGE_CREATE_DECISION_NODE = "/DecisionModel/CreateDecisionNode.aspx";

        // Control identifiers
        private const string	m_CONTROL_EDITBOX_DECISIONFORMULA   = "ebDecisionFormula";
        private const string	m_CONTROL_EDITBOX_PARENTNODE        = "ebParentNode";

        // State variables
        private const string  m_STATE_VARIABLE_SESSION_POPUP      = "PopupSession";
        private const string  m_STATE_VARIABLE_CONFIG             = "Config";
        /// <summary>
        /// Written by InitView and read once by InitialLoad, which clears it right after.
        /// </summary>
        private const string m_STATE_PARENT_NAME = "ParentNodeName";
        #endregion

        #region Applet Member Functions

        /// <summary>
        /// The two selected-formula entries are cleared under the key names that the popup applet
        /// defines, because those same names are used for them here.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            
            this.ClearStateValue(m_STATE_VARIABLE_CONFIG);
            this.ClearStateValue(m_STATE_VARIABLE_SESSION_POPUP);
            this.ClearStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID);
            this.ClearStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID);
        }


        /// <summary>
        /// Every method below that reads the node from CompList relies on the component added here.
        /// If NewComponent returns null, nothing is added.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            if (this.CompList != null)
            {

                IDecisionModelNode oNodeComp = (IDecisionModelNode)this.NewComponent(m_COMPONENT_MODELNODE);

                if (oNodeComp != null)
                {
                    this.CompList.Add(oNodeComp, m_COMPLIST_NODE);
                }
                
            }
            
            return result;
        }

        /// <summary>
        /// Opens the create page in a modal window without a size or title, and without preparing a
        /// model or parent node.
        /// </summary>
        public override Result InitView()
        {
            Result result = Result.Success;

            result = base.InitView();
            if (result.IsSuccess)
            {
                result = result + this.OpenModalWindow(this.PagePath + m_PAGE_CREATE_DECISION_NODE);
            }
            return result;
        }

        /// <summary>
        /// Each step runs only if the one before it succeeded. If the model or the node fails to
        /// load, the window is not opened and the failing result is returned.
        /// </summary>
        public Result InitView(int iDecisionModelKey, int iParentNodeId, int iNewNodeId, string sParentName)
        {
            Result result = Result.Success;
            result = base.InitView();
            
            if (result.IsSuccess)
            {
                // The name is kept in state because the edit box is filled later, in InitialLoad,
                // once the page exists.
                this.SaveStateValue(m_STATE_PARENT_NAME, sParentName);
                IDecisionModel oModelComp = (IDecisionModel)this.NewComponent(m_COMPONENT_MODEL);

                if (oModelComp != null)
                {
                    oModelComp.DecisionModelKey = iDecisionModelKey;
                    result = oModelComp.LoadByKey();
                    if (result.IsSuccess)
                    {
                        IDecisionModelNode oDecisionModelNodeComp = (IDecisionModelNode)this.CompList.GetByID(m_COMPLIST_NODE);

                        if (oDecisionModelNodeComp != null)
                        {
                            // The node being loaded is the fresh component from SetDefaultValues.
                            // Its IDs are set only after this load succeeds, so the values from
                            // the caller are not replaced by the load.
                            result = result + oDecisionModelNodeComp.LoadByKey();
                            if (result.IsSuccess)
                            {

                                oDecisionModelNodeComp.NodeID = iNewNodeId;
                                if (oModelComp != null)
                                {
                                    oDecisionModelNodeComp.DecisionModel = oModelComp;
                                }
                                // For example, a call with model key 5, parent 3 and new node 7
                                // leaves a node with NodeID 7 and ParentNode 3, attached to model
                                // 5.
                                oDecisionModelNodeComp.ParentNode = iParentNodeId;
                                result = result + this.OpenModalWindow(this.PagePath + m_PAGE_CREATE_DECISION_NODE, 700, 516, "Create Decision Node");
                            }
                        }

                    }
                }

            }

            return result;

        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result = result + base.InitialLoad();


            if (result.IsSuccess)
            {
                // If the page has no control with this ID, nothing is written, but the state entry
                // is still cleared.
                EditBox oEditBoxComp = (EditBox)this.FindControl(m_CONTROL_EDITBOX_PARENTNODE);
                if(oEditBoxComp!=null)
                    oEditBoxComp.Text = (string)GetStateValue(m_STATE_PARENT_NAME);

                // Because the entry is cleared here, the parent name is shown only on the first
                // load after InitView.
                ClearStateValue(m_STATE_PARENT_NAME);
            }
            




            return result;
        }

        

        public Result OnSaveDecisionNode()
        {
            Result result = Result.Success;

            bool bValidationPassed = true;
            IDecisionModelNode oDecisionModelNodeComp = (IDecisionModelNode)this.CompList.GetByID(m_COMPLIST_NODE);

            if (oDecisionModelNodeComp != null)
            {
                // Every new node is saved with NodeType Decision and OrderNumber 1.
                if (bValidationPassed)
                {
                    oDecisionModelNodeComp.NodeType = DecisionNodeType.Decision;

                    oDecisionModelNodeComp.OrderNumber = 1;
                    result = oDecisionModelNodeComp.Add();
                    if (result.IsSuccess)
                    {
                        // The new node's PrimaryKey is passed back to the caller as the window
                        // closes. This happens only if Add succeeded.
                        result = result + this.CloseModalView(oDecisionModelNodeComp.PrimaryKey);
                    }
                }


            }
            return result;
        }

        public Result OnDecisionFormulaSelect()
        {
            Result result = Result.Success;
            try
            {
                // The popup lists the handlers for the "DecisionNodeFormula" event of the node
                // component, and DecisionFormulaPopupClosed is called when it closes.
                result = result + this.SelectEventKey(m_COMPONENT_MODELNODE, "DecisionNodeFormula", "Set Decision Node Formula", new EventDelegate(this.DecisionFormulaPopupClosed));
            }
            catch (Exception ex)
            {
                // Any exception is turned into a Severe result that carries the exception's
                // message.
                return new Result(0, Welririx.Core.ResultSeverity.Severe, ex.Message, ex);
            }

            return result;
        }
        public Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
        {
            Result result = Result.Success;

            // The current VContext.SourceID is kept under PopupSession before the child popup
            // opens.
            this.SaveStateValue(m_STATE_VARIABLE_SESSION_POPUP, this.VContext.SourceID);

            // In order, the arguments after the delegate line up with the parameters of
            // DecisionModelNodeFormulaPopupApplet.InitView. These are: use the title, the owner
            // moniker, the event name, selected identity -1, the title, access IDs 0, 0 and 0, and
            // the two state key names.
            result = result + this.CallChildApplet(m_APPLET_NODE_FORMULA_POPUP, oDelegate, true, BusinessObjectMoniker, MethodSignature, -1, ScreenTitle, 0, 0, 0, DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID, DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID);

            return result;

        }

        /// <summary>
        /// val[0] is expected to be the GridState that the popup's OnNavSelect passes to
        /// CloseModalView. If no values arrive, nothing changes.
        /// </summary>
        public Result DecisionFormulaPopupClosed(params object[] val)
        {
            Result result = Result.Success;

            try
            {
                if (val.Length > 0)
                {
                    
                    IDecisionModelNode oDecisionModelNodeComp = (IDecisionModelNode)this.CompList.GetByID(m_COMPLIST_NODE);
                    // The selection is written to state first, and the key and name are then read
                    // back from there.
                    SavePopupSelectionToState((GridState)val[0]);
                    int nSelectedEvnt = (int)GetStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID);
                    // A key of zero leaves the node's existing handler key as it is, while the
                    // edit box below is still set to the stored name.
                    if(nSelectedEvnt != 0) 
                        oDecisionModelNodeComp.DecisionFormula.HandlerKey = nSelectedEvnt;
                    string sSelectedEvntName = (string)GetStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID);
                    this.SetControlValue(m_CONTROL_EDITBOX_DECISIONFORMULA, sSelectedEvntName);

                }
            }
            catch (Exception ex)
            {
                // Any exception in this method, such as a failed cast of val[0] or of a state
                // value, is added to the result as Severe.
                result = result + new Result(0, Welririx.Core.ResultSeverity.Severe, ex.Message, ex);
            }
            return result;
        }

        /// <summary>
        /// Fires when the formula text is edited by hand. It looks up the handler by the display
        /// name that was typed.
        /// </summary>
        public void OnDecisionFormulaChanged()
        {

            Result result = Result.Success;


            IDecisionModelNode oDecisionModelNodeComp = (IDecisionModelNode)this.CompList.GetByID(m_COMPLIST_NODE);

            string evtName = (string)this.GetControlValueContaining(m_CONTROL_EDITBOX_DECISIONFORMULA);
            int evtKey = this.GetEventHandlerKeyByName(evtName);
            // A key of zero means no handler has that display name. This sets the
            // FormulaNameNotFound validation message on the edit box.
            if (evtKey == 0)
            {
                result += this.SetValidationMessage(m_CONTROL_EDITBOX_DECISIONFORMULA, Welririx.Core.ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));
            }
            // The key is assigned even when it is zero, which clears any handler chosen earlier.
            oDecisionModelNodeComp.DecisionFormula.HandlerKey = evtKey;
        }

        /// <summary>
        /// Does nothing if the grid state or its SelectedKey is null.
        /// </summary>
        public void SavePopupSelectionToState(GridState oGridState)
        {
            string child = "";

            if (oGridState != null && oGridState.SelectedKey != null)
            {
                if (child != null)
                {
                    // SelectedKey comes from the popup grid's intName key column, so it is the
                    // handler key as text and is parsed back to an int.
                    int iSelectedFormulaKey = int.Parse(oGridState.SelectedKey.ToString());
                    // The name is taken from the dispName cell of the first selected row, which is
                    // the column the popup fills with HandlerDisplayName.
                    string sSelectedFormulaName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();

                    this.SaveStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID, iSelectedFormulaKey);
                    this.SaveStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID, sSelectedFormulaName);
                }
                else
                {
                    this.SaveStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID, 0);
                    this.SaveStateValue(DecisionModelNodeFormulaPopupApplet.STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID, "");
                }
            }
        }



        /// <summary>
        /// Loads the handler by its primary key. If the load fails, an empty string is returned.
        /// </summary>
        private string GetEventHandlerNameByKey(int EventKey)
        {
            Result result = Result.Success;

            IEventHandler eventHandler = (IEventHandler)this.NewComponent("Welririx.Core.EventHandler");
            eventHandler.PrimaryKey = EventKey;
            result = eventHandler.LoadByKey();
            if (result.IsSuccess)
            {
                return eventHandler.HandlerDisplayName;
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Loads the handler by HandlerDisplayName through LoadByID. If the load fails, 0 is
        /// returned, and OnDecisionFormulaChanged treats 0 as not found.
        /// </summary>
        private int GetEventHandlerKeyByName(string EventName)
        {
            Result result = Result.Success;

            IEventHandler eventHandler = (IEventHandler)this.NewComponent("Welririx.Core.EventHandler");
            eventHandler.HandlerDisplayName = EventName;
            result = eventHandler.LoadByID();
            if (result.IsSuccess)
            {
                return eventHandler.HandlerKey;
            }
            else
            {
                return 0;
            }
        }


        #endregion

    }
}
