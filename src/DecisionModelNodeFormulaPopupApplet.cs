/*
 * Modal picker that lists the event handlers attached to one event of one business object and
 * returns the user's choice to the calling applet. InitView opens the window and stores its
 * arguments in state. InitialLoad and RefreshGrid read them back to fill a two-column table from
 * the handlers associated with that event: dispName holds the display name and intName holds the
 * handler key. The new and edit actions open the code event applet with RefreshGrid as the
 * callback, the delete action removes one handler inside a transaction, and OnNavSelect closes the
 * window with the grid state and the two state key names that the caller supplied.
 */
using System;
using System.Web.UI;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
    public class DecisionModelNodeFormulaPopupApplet : ChildVisualApplet
    {

        #region Fields and Definitions
        
        /// <summary>
        /// CreateDecisionNodeApplet uses these public names as its own state keys for the chosen
        /// handler key and display name, and it passes them back in through InitView.
        /// </summary>
        public const string STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID = "SelectedFormulaKeyStateID";
        public const string STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID = "SelectedFormulaNameStateID";

        /// <summary>
        /// Owner moniker, event name, selected identity and the three access IDs, all saved by
        /// InitView and read by the load and action methods.
        /// </summary>
        protected const string m_STATE_OWNER = "owner";
        protected const string m_STATE_EVENT = "event";
        protected const string m_STATE_SELECT_IDENTITY = "selIdent";
        protected const string m_STATE_ADD_ACCESS = "AddAccess";
        protected const string m_STATE_UPDATE_ACCESS = "UpdAccess";
        protected const string m_STATE_DELETE_ACCESS = "DelAccess";
    

        #endregion

        #region Constructor

        public DecisionModelNodeFormulaPopupApplet()
        {
        }
        #endregion

        #region Properties

        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/DecisionModel/DecisionModelNodeFormulaPopup.aspx";
            }
        }

        #endregion

        #region Applet Members

        protected override Result RetrieveStateSettings()
        {
            return base.RetrieveStateSettings();
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
           
        }


        /// <summary>
        /// Clears all eight state entries that InitView writes.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue(m_STATE_OWNER);
            this.ClearStateValue(m_STATE_EVENT);
            this.ClearStateValue(m_STATE_SELECT_IDENTITY);
            this.ClearStateValue(m_STATE_ADD_ACCESS);
            this.ClearStateValue(m_STATE_UPDATE_ACCESS);
            this.ClearStateValue(m_STATE_DELETE_ACCESS);
            this.ClearStateValue(STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID);
            this.ClearStateValue(STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID);
        }


        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result = base.SetDefaultValues();

            return result;
        }

        /// <summary>
        /// The window is always 600 by 486. It shows sPopupTitle only when bUseTitle is true, and
        /// otherwise an empty title.
        /// </summary>
        public Result InitView(bool bUseTitle, string owner, string evtName, int selectedIdent, string sPopupTitle, int nAddAccess, int nUpdAccess, int nDelAccess, string SelectedEventKeyStateID, string SelectedEventNameStateID)
        {
            Result result = Result.Success;
            
            try
            {
                if (bUseTitle)
                {
                    result = this.OpenModalWindow(PageUrl, 600, 486, sPopupTitle);
                }
                else
                {
                    result = this.OpenModalWindow(PageUrl, 600, 486, "");
                }

                // InitialLoad, RefreshGrid and the action handlers read these entries, so InitView
                // has to run before any of them.
                this.SaveStateValue(m_STATE_OWNER, owner);
                this.SaveStateValue(m_STATE_EVENT, evtName);
                this.SaveStateValue(m_STATE_SELECT_IDENTITY, selectedIdent);
                this.SaveStateValue(m_STATE_ADD_ACCESS, nAddAccess);
                this.SaveStateValue(m_STATE_UPDATE_ACCESS, nUpdAccess);
                this.SaveStateValue(m_STATE_DELETE_ACCESS, nDelAccess);
                // The values stored here are the key names the caller passed. With
                // CreateDecisionNodeApplet those are these two constants, so each entry holds its
                // own key name, and OnNavSelect later returns those names.
                this.SaveStateValue(STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID, SelectedEventKeyStateID);
                this.SaveStateValue(STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID, SelectedEventNameStateID);
            }
            catch (Exception ex)
            {
                // An exception from opening the window or saving state becomes a Severe result
                // that carries its message.
                return new Result(0, Welririx.Core.ResultSeverity.Severe, ex.Message, ex);
            }

            return result;
        }


        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            string owner = (string)this.GetStateValue(m_STATE_OWNER);
            string evtName = (string)this.GetStateValue(m_STATE_EVENT);
            int selectedIdent = (int)this.GetStateValue(m_STATE_SELECT_IDENTITY);
            int nAddAccess = (int)this.GetStateValue(m_STATE_ADD_ACCESS);
            int nUpdAccess = (int)this.GetStateValue(m_STATE_UPDATE_ACCESS);
            int nDelAccess = (int)this.GetStateValue(m_STATE_DELETE_ACCESS);
            DecisionModelNodeFormulaPopup page = this.Page as DecisionModelNodeFormulaPopup;
            DataTable oDataTable = new DataTable();
            oDataTable.Columns.Add("dispName");
            oDataTable.Columns.Add("intName");

            IWelririxEvent methodAssocations = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, this.CurrentUser);

            // The owner moniker is split into a product family name and a business object name,
            // which together with the event name identify the event whose handlers are listed.
            methodAssocations.ProductFamilyName = Moniker.GetFamilyName(owner);
            methodAssocations.BusinessObjectName = Moniker.GetCompName(owner);
            methodAssocations.Name = evtName;
            result = methodAssocations.Load();

            // If the event fails to load, the grid is left unfilled and the failing result is
            // returned.
            if (result.IsSuccess)
            {
                result = methodAssocations.AssociatedEvents.Load();
                foreach (IEventHandler evtHndlr in methodAssocations.AssociatedEvents)
                {
                    DataRow newRow;
                    newRow = oDataTable.NewRow();

                    // Each associated handler gives one row, with its key in intName and its
                    // display name in dispName.
                    newRow["intName"] = evtHndlr.HandlerKey;
                    newRow["dispName"] = evtHndlr.HandlerDisplayName;
                    oDataTable.Rows.Add(newRow);
                }
                page.SelectionGrid.AddData(oDataTable);
                // With intName as the key column, the grid's SelectedKey is the handler key, which
                // the calling applet parses as an int.
                page.SelectionGrid.KeyColumn = "intName";
                // The add, edit and delete access IDs come from InitView. CreateDecisionNodeApplet
                // passes 0 for all three.
                page.SelectionGrid.AddAccessID = nAddAccess;
                page.SelectionGrid.EditAccessID = nUpdAccess;
                page.SelectionGrid.DeleteAccessID = nDelAccess;
            }

            return result;
        }

        public Result OnEditCalculation(string methodName)
        {
            Result result = Result.Success;
            
            string owner = (string)this.GetStateValue(m_STATE_OWNER);
            string evtName = (string)this.GetStateValue(m_STATE_EVENT);
            GridState oGridState = (GridState)this.GetControlValue("CalcGrid");
            string targetApplet = @"Welririx.EventMaintenance.CodeEventApplet";
            EventDelegate onChildDone = new EventDelegate(RefreshGrid);

            // Opens the code event editor for the named method of this owner's event. When the
            // editor finishes, RefreshGrid reloads the list.
            result = this.CallChildApplet(targetApplet, onChildDone, owner, evtName, "component", "", methodName);

            return result;
        }

        public Result OnNewCalculation()
        {

            Result result = Result.Success;
            
            string owner = (string)this.GetStateValue(m_STATE_OWNER);
            string evtName = (string)this.GetStateValue(m_STATE_EVENT);

            string targetApplet = @"Welririx.EventMaintenance.CodeEventApplet";
            EventDelegate onChildDone = new EventDelegate(RefreshGrid);

            // Same editor call as OnEditCalculation but without a method name, so it is used to
            // create a new handler.
            result = result + this.CallChildApplet(targetApplet, onChildDone, owner, evtName, "component");

            return result;
        }

        public Result OnNavSelect()
        {
            Result result = Result.Success;
            GridState oGridState = (GridState)this.GetControlValue("CalcGrid");

            // If no row is selected, nothing happens and the window stays open.
            if (oGridState.SelectedKey != null)
            {
                string sSelectedFormulaKeyStateID = (string)GetStateValue(STATE_VARIABLE_SELECTED_FORMULA_KEY_STATE_ID);
                string sSelectedFormulaNameStateID = (string)GetStateValue(STATE_VARIABLE_SELECTED_FORMULA_NAME_STATE_ID);
                // The grid state and the two stored key names go back through CloseModalView.
                // CreateDecisionNodeApplet.DecisionFormulaPopupClosed receives the grid state as
                // its first value.
                result = this.CloseModalView(oGridState, sSelectedFormulaKeyStateID, sSelectedFormulaNameStateID);
            }

            return result;
        }

        public Result OnDeleteCalculation()
        {
            Result result;
            string owner = (string)this.GetStateValue(m_STATE_OWNER);
            string evtName = (string)this.GetStateValue(m_STATE_EVENT);

            GridState oGridState = (GridState)this.GetControlValue("CalcGrid");
            // Only the first deleted key is used. It is parsed from text to the handler's int key.
            int delKey = int.Parse(oGridState.DeletedKeys[0].ToString());
            
            IEventHandler oEventHandler = (IEventHandler)ServerApplication.NewComponent("Welririx.Core.EventHandler", null, this.CurrentUser);
            oEventHandler.HandlerKey = delKey;
            result = oEventHandler.Load();

            if (result.IsSuccess)
            {
                // The two results are combined, so the delete is committed only if both the
                // transaction start and the delete succeed, and it is rolled back otherwise.
                result = result + oEventHandler.BeginTransaction();
                result = result + oEventHandler.Delete();
                
                if (result.IsSuccess)
                {
                    oEventHandler.CommitTransaction();
                }
                else
                {
                    oEventHandler.RollBackTransaction();
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the same two-column list as InitialLoad and ignores its parameters. It is used
        /// as the callback for the code event applet.
        /// </summary>
        public Result RefreshGrid(params Object[] parms)
        {
            Result result = Result.Success;
            
            string owner = (string)this.GetStateValue(m_STATE_OWNER);
            string evtName = (string)this.GetStateValue(m_STATE_EVENT);
            int selectedIdent = (int)this.GetStateValue(m_STATE_SELECT_IDENTITY);
            GridState oGridState = (GridState)this.GetControlValue("CalcGrid");
            DataTable oDataTable = new DataTable();
            oDataTable.Columns.Add("dispName");
            oDataTable.Columns.Add("intName");

            IWelririxEvent methodAssocations = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, this.CurrentUser);

            methodAssocations.ProductFamilyName = Moniker.GetFamilyName(owner);
            methodAssocations.BusinessObjectName = Moniker.GetCompName(owner);
            methodAssocations.Name = evtName;
            result = methodAssocations.Load();

            // If the event fails to load, the table stays empty.
            if (result.IsSuccess)
            {
                result += methodAssocations.AssociatedEvents.Load();
                foreach (IEventHandler evtHndlr in methodAssocations.AssociatedEvents)
                {
                    DataRow newRow;
                    newRow = oDataTable.NewRow();

                    newRow["intName"] = evtHndlr.HandlerKey;
                    newRow["dispName"] = evtHndlr.HandlerDisplayName;
                    oDataTable.Rows.Add(newRow);
                }
            }

            // The table is passed to the grid even when it is empty, for instance when the event
            // failed to load.
            oGridState.AddData(oDataTable,false);

            return result;
        }

        #endregion
    }

}
