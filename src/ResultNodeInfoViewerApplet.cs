/*
 * Shows and edits a single decision model node, here a result node, in an info viewer window,
 * together with the grid of result activities attached to it. SetDefaultValues puts an empty node
 * component into CompList under the "DecisionModelNode" id, and every later handler fetches that
 * same instance with GetByID, so the node must be registered before any InitView or event handler
 * runs. InitView loads the node by key, saves the parent name and error text to state, and opens
 * the viewer page; InitialLoad then copies those state values into the edit boxes. The add and
 * edit handlers hand the node to child applets and refresh the grid in their callbacks. Delete
 * keeps the chosen key in state between the confirm box and its callback, and OnSaveResultNode
 * writes the node and closes the applet.
 */
namespace Welririx.AssetManagement.AssetAnalysis
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Data.SqlClient;

    using Welririx.Core;
    using Welririx.Core.Announcements;
    using Welririx.Core.Business;
    using Welririx.Core.Collections;
    using Welririx.Core.Database;
    using Welririx.Core.Error;
    using Welririx.Core.Object;
    using Welririx.Core.Security;
    using static Welririx.Core.ServerApplication;
    using Welririx.Core.Statistics;
    using Welririx.Core.System;

    using Welririx.AssetManagement;
    using Welririx.AssetManagement.Projects.PrimaryCategories;
    using Welririx.AssetManagement.Locations;
    using Welririx.AssetManagement.Locations.PrimaryCategories;
    using Welririx.AssetManagement.Assets;
    using Welririx.AssetManagement.Assets.PrimaryCategories;
    using Welririx.AssetManagement.RecordKeyConfig;
    using Welririx.AssetManagement.RecordKeyConfig.PrimaryCategories;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Query;
    using Welririx.UI.Web.Reports;
    using Welririx.GeoData;

    using BatchProcessing;

    using AssetManagementApplet;

    public class ResultNodeInfoViewerApplet : InfoViewerApplet
    {
        #region Constants

        // Table names
        protected const string m_COMPLIST_NODE = "DecisionModelNode";
        /// <summary>
        /// CompList id for the decision model; in this class InitView loads its model into a local
        /// variable, not into CompList.
        /// </summary>
        protected const string m_COMPLIST_MODEL = "DecisionModel";

        // Component Constants
        protected const string m_COMPONENT_RESULTACTIVITY     = "Welririx.AssetManagement.AssetAnalysis.ResultActivity";
        /// <summary>
        /// Component type names passed to NewComponent to create the model and node business
        /// objects.
        /// </summary>
        protected const string m_COMPONENT_MODEL              = "Welririx.AssetManagement.AssetAnalysis.DecisionModel";
        protected const string m_COMPONENT_MODELNODE          = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNode";

        /// <summary>
        /// Child applets started through CallChildApplet when a result activity is created or
        /// opened for editing.
        /// </summary>
        protected const string m_APPLET_RESULT_ACTIVITY_CREATE  = "Welririx.AssetManagement.AssetAnalysis.CreateResultActivityApplet";
        protected const string m_APPLET_RESULT_ACTIVITY_EDIT    = "Welririx.AssetManagement.AssetAnalysis.ResultActivityInfoViewerApplet";

        /// <summary>
        /// Appended to PagePath when the viewer window is opened.
        /// </summary>
        protected const string m_PAGE_DECISION_NODE_INFO_VIEWER  = "/DecisionModel/ResultNodeInfoViewer.aspx";

        // Controls
        private const string m_CONTROL_EDITBOX_PARENTNODE        = "ebParentNode";
        /// <summary>
        /// Control ids looked up with FindControl or GetControlValueContaining on the viewer page.
        /// </summary>
        private const string m_CONTROL_EDITBOX_NODE_ERRORS       = "ebNodeErrors";
        private const string m_CONTROL_RESULTACTIVITIES_GRID     = "gResultActivities";

        // State variables
        private const string m_STATE_VARIABLE_SESSION_POPUP = "PopupSession";
        /// <summary>
        /// State keys for values that must survive between requests; CleanUpStateSettings clears
        /// most of them, but not the pending delete key.
        /// </summary>
        private const string m_STATE_VARIABLE_CONFIG = "Config";
        private const string m_STATE_PARENT_NAME = "ParentNodeName";
        private const string m_STATE_RESULTACTIVITYID = "ResultActivityId";
        private const string m_STATE_NODE_ERRORS = "NodeErrors";

        #endregion

        #region Applet Overrides

        /// <summary>
        /// Calls the base cleanup first, then drops this applet's own state, including the two
        /// formula selection keys written by SavePopupSelectionToState.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue( m_STATE_PARENT_NAME );
            ClearStateValue( m_STATE_NODE_ERRORS );
            ClearStateValue( m_STATE_VARIABLE_CONFIG );
            ClearStateValue( m_STATE_VARIABLE_SESSION_POPUP );
            ClearStateValue("SelectedFormulaKeyStateID");
            ClearStateValue("SelectedFormulaNameStateID");
        }

        /// <summary>
        /// Registers a fresh, empty node under m_COMPLIST_NODE. InitView and every handler below
        /// find the node through this entry and do nothing when it is missing.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result theResult = base.SetDefaultValues();

            if ( CompList != null )
            {
                IDecisionModelNode theResultNode = (IDecisionModelNode)NewComponent( m_COMPONENT_MODELNODE );
                if ( theResultNode != null )
                {
                    CompList.Add(theResultNode, m_COMPLIST_NODE);
                }
            }

            return theResult;
        }

        /// <summary>
        /// Opens the viewer page with no size arguments, and only when base initialisation
        /// succeeded.
        /// </summary>
        public override Result InitView()
        {
            Result theResult = Result.Success;

            theResult = base.InitView();

            if ( theResult.IsSuccess )
            {
                theResult += OpenWindow(PagePath + m_PAGE_DECISION_NODE_INFO_VIEWER);
            }

            return theResult;
        }


        /// <summary>
        /// Passes an empty error string, so InitialLoad hides the error box and lets the grid
        /// follow the bottom edge.
        /// </summary>
        public Result InitView( int iDecisionModelKey, int iNodeKey, string sParentName )
        {
            Result theResult = Result.Success;

            theResult = InitView( iDecisionModelKey, iNodeKey, sParentName, "");
 
           return theResult;
        }

        /// <summary>
        /// Loads the node and opens the viewer window sized 700 by 556. Each step runs only when
        /// the one before it succeeded: the model must load by key, the node must be found in
        /// CompList, and the node must load by iNodeKey. The parent name and error text are saved
        /// to state before any of these checks, so InitialLoad can show them even when a later step
        /// fails.
        /// </summary>
        public Result InitView( int iDecisionModelKey, int iNodeKey, string sParentName, string sNodeErrors )
        {
            Result theResult = Result.Success;

            theResult = InitInfoViewer(iNodeKey, m_COMPLIST_NODE);

            SaveStateValue( m_STATE_PARENT_NAME, sParentName );
            SaveStateValue( m_STATE_NODE_ERRORS, sNodeErrors );

            // The model is held only in this local variable. Its load result decides whether the
            // node is loaded at all.
            IDecisionModel theDecisionModel = (IDecisionModel)NewComponent( m_COMPONENT_MODEL );

            if ( theDecisionModel != null )
            {
                theDecisionModel.DecisionModelKey = iDecisionModelKey;
                theResult += theDecisionModel.LoadByKey();

                if ( theResult.IsSuccess )
                {
                    IDecisionModelNode theResultNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
                    if ( theResultNode != null )
                    {

                        theResultNode.DecisionModelNodeKey = iNodeKey;
                        theResult += theResultNode.LoadByKey();

                        if ( theResult.IsSuccess )
                        {
                            theResult += OpenWindow( PagePath + m_PAGE_DECISION_NODE_INFO_VIEWER, 700, 556);
                        }
                    }
                }
            }

           return theResult;
        }

        /// <summary>
        /// Fills the parent node box from state and sets up the error area. When the saved error
        /// text is not empty, the error box is shown and the result activities grid stops following
        /// the bottom edge. When it is empty, the box is hidden and the grid stretches to the
        /// bottom again.
        /// </summary>
        protected override
        Result InitialLoad()
        {
            Result theResult = Result.Success;

            theResult += base.InitialLoad();

            if ( theResult.IsSuccess )
            {
                EditBox  ebParentNode = (EditBox)FindControl( m_CONTROL_EDITBOX_PARENTNODE );
                if ( ebParentNode != null )
                {
                    ebParentNode.Text = (string)GetStateValue( m_STATE_PARENT_NAME );
                }

                EditBox  ebNodeErrors = (EditBox)FindControl( m_CONTROL_EDITBOX_NODE_ERRORS );
                if ( ebNodeErrors != null )
                {
                    ebNodeErrors.Text = (string)GetStateValue( m_STATE_NODE_ERRORS );
                    if ( ebNodeErrors.Text != "")
                    {
                        ebNodeErrors.Visible = true;
                        Grid gridResultActivities = (Grid)FindControl(m_CONTROL_RESULTACTIVITIES_GRID );
                        if ( gridResultActivities != null )
                        {
                            gridResultActivities.FollowsBottomEdge = false;
                        }
                    }
                    else
                    {
                        ebNodeErrors.Visible = false;
                        Grid gridResultActivities = (Grid)FindControl(m_CONTROL_RESULTACTIVITIES_GRID );
                        if ( gridResultActivities != null )
                        {
                            gridResultActivities.FollowsBottomEdge = true;
                        }
                    }
                }
            }

            return theResult;
        }

        #endregion

        #region Result Activity Event Handlers

		/// <summary>
		/// Creates a new, unsaved result activity and opens the create applet with the node and
		/// that activity. ResultActivityAdd is registered as the callback that runs when the child
		/// applet returns. An exception is turned into an error Result instead of being thrown.
		/// </summary>
		public Result OnResultActivityAdd()
		{
			Result theResult = Result.Success;


			try
			{
				IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);

				if (oNode != null)
				{
					IResultActivity oResultActivity = (IResultActivity)NewComponent( m_COMPONENT_RESULTACTIVITY );
					if (oResultActivity != null )
					{
						theResult += CallChildApplet( m_APPLET_RESULT_ACTIVITY_CREATE, new EventDelegate(ResultActivityAdd), oNode, oResultActivity );
					}
				}
			}
			catch ( Exception ex)
			{
				return new Result(0L, ResultSeverity.Error, ex.Message, ex );
			}

			return theResult;
		}


		/// <summary>
		/// Turns the grid state received from a popup into a formula selection. It sets the node's
		/// DecisionFormula.HandlerKey only when the stored key is not 0, so an empty selection
		/// keeps the current formula.
		/// </summary>
		public Result ResultActivitiesRefresh( params object[] val)
		{
			Result result = Result.Success;
			try
			{

				if (val.Length > 0)
				{
					IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);


					GridState grid = (GridState)val[0];
					SavePopupSelectionToState(grid);

					int iSelectedFormulaKey = (int)GetStateValue("SelectedFormulaKeyStateID");
					if (iSelectedFormulaKey != 0)
					{
                        oNode.DecisionFormula.HandlerKey = iSelectedFormulaKey;
					}

					string sSelectedFormulaName = (string)GetStateValue("SelectedFormulaNameStateID");

				}
				
			}
			catch ( Exception  ex)
			{
				result += new Result(0L, ResultSeverity.Error, ex.Message, ex );
			}

				return result;
		}


		/// <summary>
		/// Callback from the create applet, where val[0] holds the new activity's key; it is read
		/// with ToString and int.Parse, so either an int or a numeric string is accepted. The
		/// activity is added to the node's collection only when its load succeeds and finds a row.
		/// The grid is refreshed either way. The assignment from LoadByKey replaces the earlier
		/// Result rather than adding to it.
		/// </summary>
		public Result ResultActivityAdd( params object[] val)
		{
			Result result = Result.Success;
			try
			{

				if (val.Length > 0)
				{
					IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);


					if (oNode != null)
					{
                    
						IResultActivity oActivity = NewComponent<IResultActivity>();

						oActivity.PrimaryKey = int.Parse(val[0].ToString());

						result = oActivity.LoadByKey();

						if (result.IsSuccess && !result.IsNoDataFound)
						{
							result = oNode.ResultActivities.Add(oActivity);
						}

						GridState oResultActivitiesGridState =  (GridState)GetControlValueContaining( m_CONTROL_RESULTACTIVITIES_GRID );
						result += oResultActivitiesGridState.Refresh(true);
					}
				}
				
			}
			catch ( Exception  ex)
			{
				result += new Result(0L, ResultSeverity.Error, ex.Message, ex );
			}

				return result;
		}


		/// <summary>
		/// Loads the chosen activity by key before opening the edit applet, so the child applet
		/// receives a filled object. A failed load skips the applet and returns that failed Result.
		/// </summary>
		public Result OnResultActivityEdit( int iResultActivityKey)
		{
			Result theResult = Result.Success;


			try
			{
				IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);

				if (oNode != null)
				{
					IResultActivity oResultActivity = (IResultActivity)NewComponent( m_COMPONENT_RESULTACTIVITY );
					if (oResultActivity != null )
					{
                        oResultActivity.ResultActivityKey = iResultActivityKey;
						theResult = oResultActivity.LoadByKey();
						if (theResult.IsSuccess)
						{
							theResult += CallChildApplet( m_APPLET_RESULT_ACTIVITY_EDIT, new EventDelegate(ResultActivityEdit), oNode, oResultActivity );
						}
					}
				}
			}
			catch ( Exception ex)
			{
				return new Result(0L, ResultSeverity.Error, ex.Message, ex );
			}

			return theResult;
		}


		/// <summary>
		/// After an edit, the node's whole activity collection is reloaded from storage rather than
		/// updated one item at a time, and the grid is then refreshed to show the reloaded data.
		/// </summary>
		public Result ResultActivityEdit( params object[] val)
		{
			Result result = Result.Success;
			try
			{

				if (val.Length > 0)
				{
					IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);


					if (oNode != null)
					{
                        result += oNode.ResultActivities.Load();

                        GridState oResultActivitiesGridState =  (GridState)GetControlValueContaining( m_CONTROL_RESULTACTIVITIES_GRID );
                        result += oResultActivitiesGridState.Refresh(true);

					}
				}
				
			}
			catch ( Exception  ex)
			{
				result += new Result(0L, ResultSeverity.Error, ex.Message, ex );
			}

				return result;
		}


		/// <summary>
		/// Reads the grid's SelectedKey, which may arrive as a numeric string or an int. Any other
		/// type, or an empty string, leaves the id at 0. The id is saved to state before the YES/NO
		/// box opens, because ResultActivityDelete runs on a later request and reads it from there.
		/// </summary>
		public Result OnResultActivityDelete(  )
		{
			Result theResult = Result.Success;

			int iResultActivityID = 0;
            GridState oResultGridState =  (GridState)GetControlValueContaining( m_CONTROL_RESULTACTIVITIES_GRID );

            if ( oResultGridState != null )
            {

                object oResultActivityID = oResultGridState.SelectedKey;

                if ( oResultActivityID is string )
                {
                    string sResultActivityID = (string)oResultActivityID;
                    if ( sResultActivityID != null && sResultActivityID.Length > 0 )
                    {
                    iResultActivityID = Int32.Parse(sResultActivityID);
                }
                }
                else if ( oResultActivityID is int )
                {
                    iResultActivityID = (int)oResultActivityID;
                }

                this.SaveStateValue(m_STATE_RESULTACTIVITYID, iResultActivityID);

			    OpenMessageBox( Strings.LoadLocalString("ConfirmDeleteNode", this),
				    CmdShowMessageBox.MessageBoxType.YESNO,
				    new EventDelegate(ResultActivityDelete),
				    CmdShowMessageBox.MessageBoxButton.YES );
            }


			return theResult;
		}


		/// <summary>
		/// Runs only when vals[0] names the YES button. It looks up the id saved by
		/// OnResultActivityDelete and searches the node's activities for a matching key. On a match
		/// it deletes the record, removes it from the collection, and leaves the loop at once, so
		/// the loop does not go on over the changed collection. An id with no match deletes
		/// nothing, but the grid is still refreshed.
		/// </summary>
		public Result ResultActivityDelete(params object[] vals)
		{
			Result result = Result.Success;
			int iResultActivityID = 0;

			if (vals.Length > 0 && vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.YES.ToString())
			{
				iResultActivityID = (int)GetStateValue( m_STATE_RESULTACTIVITYID);

				IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);

				if (oNode != null)
				{
					foreach (IResultActivity activity in oNode.ResultActivities)
					{
						if (activity.ResultActivityKey == iResultActivityID)
						{
							result += activity.Delete();
							result += oNode.ResultActivities.RemoveByKey(iResultActivityID);
							break;
						}
					}
                    GridState oResultActivitiesGridState =  (GridState)GetControlValueContaining( m_CONTROL_RESULTACTIVITIES_GRID );
				    result += oResultActivitiesGridState.Refresh(true);
				}
			}
			return result;
		}

		#endregion

        /// <summary>
        /// Writes the node with Update. Only on success does it close the modal view and then the
        /// applet, passing the node's primary key to both.
        /// </summary>
        public Result OnSaveResultNode()
        {
            Result theResult = Result.Success;

            bool bSaveData = true;

            IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);
            
            if ( oNode != null )
            {
                if ( bSaveData )
                {
                    theResult	+= oNode.Update();
                    if ( theResult.IsSuccess)
                    {
                        CloseModalView(oNode.PrimaryKey);
                        CloseApplet(true, oNode.PrimaryKey);
                    }
               }
            }


            return theResult;
        }


         /// <summary>
         /// Callback for the formula picker popup, where val[0] is the popup's GridState. The
         /// selection is stored in state and, when the key is not 0, applied to the node's
         /// DecisionFormula.HandlerKey. An exception, for example from a missing argument type,
         /// becomes an error Result.
         /// </summary>
         public Result DecisionFormulaPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            try
            {

                if (val.Length > 0)
                {
                    IDecisionModelNode oNode = (IDecisionModelNode)CompList.GetByID(m_COMPLIST_NODE);

                    GridState grid = (GridState)val[0];
                    SavePopupSelectionToState(grid);

                    int iSelectedFormulaKey = (int)GetStateValue("SelectedFormulaKeyStateID");
                    if (iSelectedFormulaKey != 0)
                    {
                        oNode.DecisionFormula.HandlerKey = iSelectedFormulaKey;
                    }

                    string sSelectedFormulaName = (string)GetStateValue("SelectedFormulaNameStateID");
                }

            }
            catch (Exception ex)
            {
                result += new Result(0L, ResultSeverity.Error, ex.Message, ex);
            }

            return result;
        }


        
        /// <summary>
        /// Stores the selected row's key and its "dispName" cell under the two formula state keys.
        /// The key is parsed as an int from SelectedKey's text, for example "42" becomes 42. The
        /// name comes from the first selected row. A null grid or no selection leaves the state
        /// unchanged.
        /// </summary>
        public void SavePopupSelectionToState(GridState oGridState)
        {
            string sDisplayOption = "";

            if (oGridState != null)
            {
                if (oGridState.SelectedKey != null)
                {
                    if (sDisplayOption != null)
                    {
                        int iSelectedFormulaKey = Int32.Parse( oGridState.SelectedKey.ToString() );
                        string sSelectedFormulaName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();


                        this.SaveStateValue("SelectedFormulaKeyStateID", iSelectedFormulaKey);
                        this.SaveStateValue("SelectedFormulaNameStateID", sSelectedFormulaName);

                    }
                    else
                    {
                        this.SaveStateValue("SelectedFormulaKeyStateID", 0);
                        this.SaveStateValue("SelectedFormulaNameStateID", "");
                    }
                }
            }
        }

        /// <summary>
        /// Loads an event handler component by key and returns its display name, or "" when the
        /// load fails.
        /// </summary>
        private string GetEventHandlerNameByKey(int EventKey)
        {
            IEventHandler theHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
            theHandler.PrimaryKey = EventKey;
            Result theResult = theHandler.LoadByKey();
            if (theResult.IsSuccess)
            {
                return theHandler.HandlerDisplayName;
            }
            else
            {
                return "";
            }
        }

    }
}
