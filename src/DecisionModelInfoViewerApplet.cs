/*
 * Runs the web viewer and editor for one decision model. The model lives in CompList under the
 * "DecisionModel" key and every handler fetches it from there. InitView loads the model by key,
 * drops nodes with duplicate NodeIDs and opens the viewer page. InitialLoad then draws the node
 * tree or fills the validation-options checkboxes, depending on the current-page state value. The
 * add, edit, copy, move and delete handlers change the in-memory model and its sibling order
 * numbers, then send page commands so the browser tree follows. Child applets and message boxes
 * call back into methods here, so values needed by a callback (insert index, node id) are kept in
 * session state between the request and the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.DecisionModel;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Batch;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Builds on InitViewerApplet's inherited CompList, session state helpers, child-applet calls
	/// and info-viewer paging, which the overrides below hook into.
	/// </summary>
	public class DecisionModelInfoViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		#region members
		/// <summary>
		/// CompList ids; the model is stored and fetched under m_COMPLIST_MODEL.
		/// </summary>
		protected const string	m_COMPLIST_MODEL							= "DecisionModel";
		protected const string  m_COMPLIST_NODE                             = "DecisionModelNode";
		protected const string  m_COMPLIST_VALIDATION_OPTIONS               = "ValidationOptions";
		
		/// <summary>
		/// The tree root is NodeID 1; nodes whose ParentNode is 1 are top-level. Delete requests
		/// for it are ignored, and when no node matches a parent id, "Root" is used as the parent's
		/// name.
		/// </summary>
		protected const string  m_ROOT_NAME                                 = "Root";
		protected const int     m_ROOT_ID                                   = 1;
		
        protected const string	m_FAMILY_ASSET_ANALYSIS						= "AssetManagement.AssetAnalysis";
		/// <summary>
		/// Component type names passed to NewComponent to create a model, a single node or a node
		/// collection.
		/// </summary>
		protected const string	m_COMPONENT_MODEL							= "Welririx.AssetManagement.AssetAnalysis.DecisionModel";
		protected const string	m_COMPONENT_MODELNODE						= "Welririx.AssetManagement.AssetAnalysis.DecisionModelNode";
        protected const string  m_COMPONENT_MODELNODES                      = "Welririx.AssetManagement.AssetAnalysis.DecisionModelNodeCollection";
		protected const string	m_COMPONENT_VALIDATION_OPTIONS				= "Welririx.AssetManagement.AssetAnalysis.ValidationOptions";

		/// <summary>
		/// Child applet names passed to CallChildApplet; each one reports back through the
		/// EventDelegate given with it.
		/// </summary>
		protected const string	m_APPLET_INFOVIEWER							= "Welririx.AssetManagement.AssetAnalysis.DecisionModelInfoViewerApplet";
        protected const string  m_APPLET_CREATE_RESULT_NODE                 = "Welririx.AssetManagement.AssetAnalysis.CreateResultNodeApplet";
		protected const string  m_APPLET_CREATE_DECISION_NODE               = "Welririx.AssetManagement.AssetAnalysis.CreateDecisionNodeApplet";
		protected const string  m_APPLET_RESULT_NODE_INFO_VIEWER            = "Welririx.AssetManagement.AssetAnalysis.ResultNodeInfoViewerApplet";
		protected const string  m_APPLET_DECISION_NODE_INFO_VIEWER          = "Welririx.AssetManagement.AssetAnalysis.DecisionNodeInfoViewerApplet";
		protected const string  m_APPLET_UPDATE_DECISION_MODEL              = "Welririx.AssetManagement.AssetAnalysis.UpdateDecisionModelApplet";
		
		/// <summary>
		/// Ids of the search form controls read by OnSearchClick.
		/// </summary>
		protected const string  m_CONTROL_SEARCH_TYPE                       = "lstSearchBy";
		protected const string  m_CONTROL_SEARCH_TEXT                       = "EBSearchText";

		/// <summary>
		/// Checkbox ids on the validation-options page; InitialLoad copies ValidationOptions into
		/// them and OnOptionsSave copies them back.
		/// </summary>
		protected const string  m_CONTROL_OPTION_TEST_DECISION_NODES        = "chkTestDecisionNodes";
		protected const string  m_CONTROL_OPTION_TEST_DECISION_NODE_FORMULA = "chkTestDecisionNodeFormula";
		protected const string  m_CONTROL_OPTION_TEST_RESULT_NODES          = "chkTestResultNodes";
		protected const string  m_CONTROL_OPTION_TEST_BENEFIT_FORMULA		= "chkTestBenefitFormula";
		protected const string  m_CONTROL_OPTION_TEST_COST_FORMULA			= "chkTestCostFormula";
		protected const string  m_CONTROL_OPTION_TEST_TARGET_YEAR_FORMULA	= "chkTestTargetYearFormula";
		protected const string  m_CONTROL_OPTION_TEST_MISSING_RESULT_NODES	= "chkTestMissingResultNodes";

		/// <summary>
		/// Session state keys. The InfoViewer* values are read and written around the base
		/// info-viewer calls, the DM* values hold a copy taken in InitView so InitialLoad can
		/// restore them, and CurrentPage holds one of the page paths below.
		/// </summary>
		protected const string	m_STATE_NODEID	                            = "NodeID";
        protected const string  m_STATE_CURRENT_PAGE                        = "CurrentPage";
        protected const string  m_STATE_NODE_INDEX                          = "NodeIndex";
		protected const string	m_STATE_INFOVIEWER_INITVAL					= "InfoViewerInitVal";
		protected const string	m_STATE_INFOVIEWER_GRIDNAME					= "InfoViewerGridName";
		protected const string	m_STATE_INFOVIEWER_LASTZOOMCOLUMN			= "LastZoomColumn";
		protected const string	m_STATE_DM_INFOVIEWER_INITVAL				= "DMInfoViewerInitVal";
		protected const string	m_STATE_DM_INFOVIEWER_GRIDNAME				= "DMInfoViewerGridName";
		protected const string	m_STATE_DM_INFOVIEWER_LASTZOOMCOLUMN		= "DMLastZoomColumn";
		/// <summary>
		/// Page paths relative to PagePath; the value stored under m_STATE_CURRENT_PAGE must match
		/// one of these exactly for InitialLoad to fill that page.
		/// </summary>
		protected const string  m_PAGE_INFO_VIEWER                          = "/DecisionModel/DecisionModelInfoViewer.aspx";
		protected const string  m_PAGE_VALIDATION_OPTIONS                   = "/DecisionModel/DecisionModelValidationOptions.aspx";

		#endregion

        /// <summary>
        /// Override the default values for our local components.
        /// </summary>
        protected override Result SetDefaultValues()
        {
           // Base defaults run first, then an empty model component is added to CompList so later
           // handlers have an entry to load into by key.
           Result lResult = base.SetDefaultValues();
           if( CompList != null )
           {
		        IDecisionModel lcModel = (IDecisionModel) NewComponent( m_COMPONENT_MODEL );
		        if( lcModel != null )
		        {
			        CompList.Add(lcModel, m_COMPLIST_MODEL);
		        }
		    }
		    return lResult;
        }
        #region Methods

		#region Initialize
		
		/// <summary>
		/// Call order matters: the info viewer is set up, its state is copied, the model is loaded
		/// and cleaned, and the window opens only if every earlier step succeeded.
		/// </summary>
		public Result InitView( int iDecisionModelKey )
		{
			Result lResult = Result.Success;
			// Replaces the initial Success so a failed info-viewer setup stops the rest of the
			// method.
			lResult = InitInfoViewer( iDecisionModelKey, m_COMPLIST_MODEL );
			
			if( lResult.IsSuccess )
			{
				// Save the info viewer state off to use again.
				this.SaveStateValue( m_STATE_DM_INFOVIEWER_INITVAL, GetStateValue( m_STATE_INFOVIEWER_INITVAL ) );
				// InitialLoad copies these back into the live info-viewer keys when LastZoomColumn
				// state is empty.
				this.SaveStateValue( m_STATE_DM_INFOVIEWER_GRIDNAME, GetStateValue( m_STATE_INFOVIEWER_GRIDNAME ) );
				this.SaveStateValue( m_STATE_DM_INFOVIEWER_LASTZOOMCOLUMN, GetStateValue( m_STATE_INFOVIEWER_LASTZOOMCOLUMN ) );
				
				// Load the decision model nodes
				lResult += LoadDecisionModelObject( iDecisionModelKey );
				
				if( lResult.IsSuccess )
				{
					// The window is opened last, after LoadDecisionModelObject has set CurrentPage
					// to the viewer page, so the page load that follows builds the tree.
					lResult += OpenWindow(PagePath + m_PAGE_INFO_VIEWER, 900, 700);
				}
			}
			return lResult;
		}

        /// <summary>
        /// Easier to override InitialLoad than Page_Load so we know our components are loaded and
        /// the states are set up.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            // Runs on the page's first load. It fills only the page named in CurrentPage state and
            // does nothing when the model is missing from CompList.
            Result lResult = Result.Success;

            IDecisionModel lcModel = (IDecisionModel) CompList.GetByID( m_COMPLIST_MODEL );
            if( lcModel != null )
            {
                // String comparison against the stored page path; any other value, or no value,
                // skips the tree build.
                if( GetStateValue<string>( m_STATE_CURRENT_PAGE ) == m_PAGE_INFO_VIEWER )
                {
                    Welririx.UI.Web.Controls.DecisionModel oDecisionModel = (Welririx.UI.Web.Controls.DecisionModel) FindControl( "DecisionModelViewer" );
                    if (oDecisionModel != null)
                    {
                        oDecisionModel.RootNodeDisplayText = m_ROOT_NAME;
			            oDecisionModel.RootNodeDisplayText = lcModel.Name;
			            // With root id 1, LoadViewerNodeBranch puts the top-level nodes
			            // (ParentNode 1) into the viewer's RootChildren.
			            oDecisionModel.RootNodeId = m_ROOT_ID;
			            lResult += LoadViewerNodeBranch(oDecisionModel, null, lcModel, m_ROOT_ID, true);
                    }

                    // Restores the info-viewer state saved in InitView, using the model's key as
                    // the init value, so the base load below pages the model's own record.
                    if ( GetStateValue( m_STATE_INFOVIEWER_LASTZOOMCOLUMN ) == null )
			        {
				        // Set the info viewer state back to reload the decision model info viewer.
				        SaveStateValue( m_STATE_INFOVIEWER_INITVAL, lcModel.DecisionModelKey );
				        SaveStateValue( m_STATE_INFOVIEWER_GRIDNAME, GetStateValue( m_STATE_DM_INFOVIEWER_GRIDNAME ) );
				        SaveStateValue( m_STATE_INFOVIEWER_LASTZOOMCOLUMN, GetStateValue( m_STATE_DM_INFOVIEWER_LASTZOOMCOLUMN ) );
			        }
                    // Base load runs after the state restore so that it reads the restored values.
                    lResult += base.InitialLoad();
                }
                // The validation-options page is reached through OnValidationOptionsClick, which
                // sets this page only when ValidationOptions is not null. A checkbox that is not
                // on the page is skipped.
                if( GetStateValue<string>( m_STATE_CURRENT_PAGE ) == m_PAGE_VALIDATION_OPTIONS)
                {
                    IValidationOptions loValidationOptions = lcModel.ValidationOptions;
                    CheckBox oCheckBox = (CheckBox)FindControl(m_CONTROL_OPTION_TEST_DECISION_NODES);
                    if (oCheckBox != null)
                    {
                        oCheckBox.Checked = loValidationOptions.TestDecisionNode;
                    }
                    oCheckBox = (CheckBox)FindControl(m_CONTROL_OPTION_TEST_DECISION_NODE_FORMULA);
                    if (oCheckBox != null)
                    {
                        oCheckBox.Checked = loValidationOptions.TestDecisionNodeFormula;
                    }
                    oCheckBox = (CheckBox)FindControl(m_CONTROL_OPTION_TEST_RESULT_NODES);
                    if (oCheckBox != null)
                    {
                        oCheckBox.Checked = loValidationOptions.TestResultNode;
                    }
                    oCheckBox = (CheckBox)FindControl(m_CONTROL_OPTION_TEST_BENEFIT_FORMULA);
                    if (oCheckBox != null)
                    {
                        oCheckBox.Checked = loValidationOptions.TestBenefitFormula;
                    }
                    oCheckBox = (CheckBox)FindControl(m_CONTROL_OPTION_TEST_COST_FORMULA);
                    if (oCheckBox != null)
                    {
                        oCheckBox.Checked = loValidationOptions.TestCostFormula;
                    }
                    oCheckBox = (CheckBox)FindControl(m_CONTROL_OPTION_TEST_TARGET_YEAR_FORMULA);
                    if (oCheckBox != null)
                    {
                        oCheckBox.Checked = loValidationOptions.TestTargetYearFormula;
                    }
                    oCheckBox = (CheckBox)FindControl(m_CONTROL_OPTION_TEST_MISSING_RESULT_NODES);
                    if (oCheckBox != null)
                    {
                        oCheckBox.Checked = loValidationOptions.TestMissingResults;
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Cleans up any session state values that don't need to be carried from page to page.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
			// Clears every state key this class writes, after the base cleanup, so no node id,
			// insert index or page marker carries over to the next use.
			base.CleanUpStateSettings();
			ClearStateValue( m_STATE_NODEID );
            ClearStateValue( m_STATE_NODE_INDEX );
            ClearStateValue( m_STATE_CURRENT_PAGE );
			ClearStateValue( m_STATE_INFOVIEWER_INITVAL );
			ClearStateValue( m_STATE_INFOVIEWER_GRIDNAME );
			ClearStateValue( m_STATE_INFOVIEWER_LASTZOOMCOLUMN );
			ClearStateValue( m_STATE_DM_INFOVIEWER_INITVAL );
			ClearStateValue( m_STATE_DM_INFOVIEWER_GRIDNAME );
			ClearStateValue( m_STATE_DM_INFOVIEWER_LASTZOOMCOLUMN );
        }

        #endregion

		#region Internal Methods

		/// <summary>
		/// Load the decision model and it's nodes.
		/// </summary>
		/// <param name="iDecisionModelKey"></param>
		/// <returns></returns>
		private Result LoadDecisionModelObject( int iDecisionModelKey )
		{
			// Sets the key, loads the model, and then makes NodeIDs unique by keeping the node
			// with the lowest DecisionModelNodeKey for each NodeID. Example: NodeID 5 appears with
			// keys 40, 12 and 31 in that order; 40 goes into the table, then 12 replaces it and 40
			// is queued for removal, then 31 is queued. Only key 12 remains. When two keys are
			// equal, the later node is removed.
			Result lResult = Result.Success;
			
			Hashtable lDuplicateList = new Hashtable();
			System.Collections.Generic.List<IDecisionModelNode> lRemoveList = new System.Collections.Generic.List<IDecisionModelNode>();
			IDecisionModel lcModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if (lcModel != null)
			{
				lcModel.DecisionModelKey = iDecisionModelKey;
				lResult += lcModel.LoadByKey();
				
				if (lResult.IsSuccess)
				{
					foreach( IDecisionModelNode oNode in lcModel.DecisionModelNodes )
					{
						// The Hashtable maps NodeID to the node currently kept for that id.
						if( lDuplicateList.ContainsKey( oNode.NodeID ) )
						{
							IDecisionModelNode oExistingNode = (IDecisionModelNode) lDuplicateList[oNode.NodeID];
							if( oExistingNode.DecisionModelNodeKey > oNode.DecisionModelNodeKey )
							{
								// The ID has been reassigned one or more times. Remove the record with the higher key
								lRemoveList.Add( oExistingNode );
								
								// Add the current record to the hash table
								lDuplicateList.Remove( oExistingNode.NodeID );
								// The existing node was removed from the table first, because
								// Hashtable.Add throws on a key that is already present.
								lDuplicateList.Add( oNode.NodeID, oNode );
							}
							else
							{
								// The current record has the higher or the same key as the one already in the collection.
								lRemoveList.Add( oNode );
							}
						}
						else
						{
							// The first occurrence of each NodeID is kept until a node with a
							// lower key turns up.
							lDuplicateList.Add( oNode.NodeID, oNode );
						}
					}
					
					// Removal waits until the loop above has finished, so the node collection is
					// not changed while it is being enumerated.
					foreach( IDecisionModelNode oNode in lRemoveList )
					{
						lcModel.DecisionModelNodes.Remove( oNode );
					}
					
					// Marks the viewer page as current so the next InitialLoad draws the tree.
					// This happens only after a successful load.
					SaveStateValue( m_STATE_CURRENT_PAGE, m_PAGE_INFO_VIEWER );
				}
			}
			return lResult;
		}
		
		/// <summary>
		/// Populate the decision model control.
		/// </summary>
		private Result LoadDecisionModelControl()
		{
			// Draws the tree the same way InitialLoad does, but looks the control up by its
			// decorated name, and only when CurrentPage is the viewer page.
			Result lResult = Result.Success;
			IDecisionModel lcModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if (lcModel != null)
			{
                if( GetStateValue<string>( m_STATE_CURRENT_PAGE ) == m_PAGE_INFO_VIEWER )
                {
                    Welririx.UI.Web.Controls.DecisionModel oDecisionModel = (Welririx.UI.Web.Controls.DecisionModel) FindControl( GetDecoratedName("DecisionModelViewer") );
                    if( oDecisionModel != null )
                    {
                        oDecisionModel.RootNodeDisplayText = m_ROOT_NAME;
		                oDecisionModel.RootNodeDisplayText = lcModel.Name;
		                oDecisionModel.RootNodeId = m_ROOT_ID;
		                // Starts the recursive tree build from root id 1 with no parent tree node.
		                lResult += LoadViewerNodeBranch(oDecisionModel, null, lcModel, m_ROOT_ID, true);
                    }
                }
            }
			return lResult;
		}
	
		#endregion
		
		#region Event Handlers
		
		#region Info viewer navigation
		/// <summary>
		/// CurrentPage is set before the base paging call, so the reloaded view page rebuilds the
		/// tree. SetViewPage runs only if paging succeeded.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result lResult = Result.Success;
			SaveStateValue( m_STATE_CURRENT_PAGE, m_PAGE_INFO_VIEWER );

			// The base result replaces the initial Success, so a paging failure skips SetViewPage.
			lResult = base.InfoNextButtonClicked(val, windowClosed);
			
			if( lResult.IsSuccess )
			{
				lResult += SetViewPage( PagePath + m_PAGE_INFO_VIEWER );
			}
			
			return lResult;
		}

		/// <summary>
		/// Mirror of InfoNextButtonClicked for the previous record.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result lResult = Result.Success;
			SaveStateValue( m_STATE_CURRENT_PAGE, m_PAGE_INFO_VIEWER );

			lResult = base.InfoPreviousButtonClicked(val, windowClosed);
			
			if( lResult.IsSuccess )
			{
				lResult += SetViewPage( PagePath + m_PAGE_INFO_VIEWER );
			}
			
			return lResult;
		}
        #endregion

		#region Button Menu

		#region Edit Decision Model

		/// <summary>
		/// Edit the decision model selected
		/// </summary>
		public Result OnEditDecisionModel()
		{
			// Opens the model update applet with the model's key; EditModel receives its callback.
			Result lResult = Result.Success;
		    
			IDecisionModel lcModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if (lcModel != null)
			{
				lResult += CallChildApplet(m_APPLET_UPDATE_DECISION_MODEL, new EventDelegate(this.EditModel),
					lcModel.DecisionModelKey);
			}
			
			return lResult;
		}

		/// <summary>
		/// Callback from the update applet. When the first value is true, the model is reloaded
		/// from the database by its key. Any other value, or no value, leaves the in-memory model
		/// as it is. The cast assumes vals[0] is a bool.
		/// </summary>
		public Result EditModel(params object[] vals)
		{
			Result lResult = Result.Success;

			if (vals.Length > 0)
			{
				bool lbCancel = (bool)vals[0];
				
				if (lbCancel)
				{
					IDecisionModel lcModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
					
					if (lcModel != null)
					{
						lResult = lcModel.LoadByKey();
					}
				}
			}

			return lResult;
		}

		#endregion


		#region Validate Decision Model

		/// <summary>
		/// Handle the click of the validate button
		/// </summary>
		public Result OnValidateClick()
		{
			// Same work as ValidateModel; the button handler only forwards to it.
			Result lResult = Welririx.Core.Result.Success;
			lResult = ValidateModel();
			return lResult;
		}

		/// <summary>
		/// Kick off the validator for the  Search Results control
		/// </summary>
		public Result ValidateModel()
		{
			// Validates the model, collects the NodeIDs of nodes with non-null NodeErrors, and
			// sends them to the viewer as search results. Two passes are used: the first counts
			// the flagged nodes so the second can fill an array of exactly that size. Example:
			// errors on NodeIDs 3 and 7 produce [3, 7]. With no errors an empty array is sent.
			Result lResult = Welririx.Core.Result.Success;

			int liNodeCount = 0;  
			int[] liNodeIds = new int[0];

			IDecisionModel lcModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if (lcModel != null)
			{
				// The validation result replaces Success. Node errors are read from NodeErrors
				// whether validation succeeded or not.
				lResult = lcModel.ValidateModel();
				foreach( IDecisionModelNode oNode in lcModel.DecisionModelNodes )
				{
					if ( oNode.NodeErrors != null )
					{
						liNodeCount = liNodeCount + 1;
					}
				}
				if ( liNodeCount > 0 )
				{
					int liIndex = 0;
					liNodeIds = new int[liNodeCount];
					foreach( IDecisionModelNode oNode in lcModel.DecisionModelNodes )
					{
						if ( oNode.NodeErrors != null )   
						{
							liNodeIds[liIndex] = oNode.NodeID;
							liIndex = liIndex + 1;
						}
					}
				}

			}

			if( liNodeCount == 0 )
			{
					// The viewer control "DecisionModelViewer" receives the id list as a page
					// command.
					CmdDecisionModelSearchResults loInvalidNodesList = new CmdDecisionModelSearchResults("DecisionModelViewer", liNodeIds);
					lResult += this.Page.AddCommand(loInvalidNodesList);
			}
			else
			{
					CmdDecisionModelSearchResults loInvalidNodesList = new CmdDecisionModelSearchResults("DecisionModelViewer", liNodeIds);
					lResult += this.Page.AddCommand(loInvalidNodesList);
			}
		
			return lResult;

		}

		#endregion
		
		#region Set Validation Preferences
		
		/// <summary>
		/// Sets the options page as current so InitialLoad fills the checkboxes in the modal
		/// window. Nothing opens when the model or its ValidationOptions is missing.
		/// </summary>
		public Result OnValidationOptionsClick()
		{
			Result lResult = Result.Success;
		    
			IDecisionModel loModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if(loModel != null && loModel.ValidationOptions != null)
			{
				SaveStateValue(m_STATE_CURRENT_PAGE, m_PAGE_VALIDATION_OPTIONS);
				lResult += OpenModalWindow(PagePath + m_PAGE_VALIDATION_OPTIONS, 600, 400, "Decision Model Validation Options");
			}
			
			return lResult;
		}

		#endregion

		#region Search Returned Nodes

		/// <summary>
		/// Handle the click of the search button
		/// </summary>
		public Result OnSearchClick()
		{
			// Searches the current model's nodes in the database by name, id or description and
			// highlights the matches in the viewer. The checks run in order and lbValid gates each
			// later one, so only the first problem produces a warning box.
			Result lResult = Welririx.Core.Result.Success;
			int liNodeCount = 0;  
			int[] liNodeIds = new int[0];
			bool lbValid = true;

			ComparisonOperator lComparisonOperator = ComparisonOperator.IsEqual;
			
			IDecisionModel lcModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			IDecisionModelNodeCollection lcNodes = (IDecisionModelNodeCollection)NewComponent(m_COMPONENT_MODELNODES);
			string lstrSearch = (string)GetControlValue(m_CONTROL_SEARCH_TEXT);
			string lstrSearchType = (string)GetControlValue(m_CONTROL_SEARCH_TYPE);

			// A null or empty search type fails with the same message.
			if (lstrSearchType == null)
			{
				OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectSearchType",this), CmdShowMessageBox.MessageBoxType.Warning);
				lbValid = false;
			}

			if (lbValid && lstrSearchType == "")
			{
				OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectSearchType",this), CmdShowMessageBox.MessageBoxType.Warning);
				lbValid = false;
			}

			// Only null text is rejected here; empty text passes and is used as the filter value.
			if (lbValid && lstrSearch == null)
			{
				OpenMessageBox(ServerApplication.Strings.LoadLocalString("EmptySearchText",this), CmdShowMessageBox.MessageBoxType.Warning);
				lbValid = false;
			}

			// An ID search also needs text that int.Parse accepts.
			if(lbValid && lstrSearchType == "ID" && !IsNumeric(lstrSearch))
			{
				OpenMessageBox(ServerApplication.Strings.LoadLocalString("SearchNotNumeric",this), CmdShowMessageBox.MessageBoxType.Warning);
				lbValid = false;
			}

			// Every search is limited to nodes whose DecisionModelKey matches the current model.
			if (lbValid && lcModel != null && lcNodes != null && lstrSearchType != null && lstrSearch != null)
			{
				DBOperativeCollection lColl = new DBOperativeCollection();
				lColl.Add(new IDOperativeByCommonID(m_FAMILY_ASSET_ANALYSIS,
					"DecisionModelNode.DecisionModel.DecisionModelKey",
					ComparisonOperator.IsEqual,
					lcModel.DecisionModelKey));

				// A "%" or "?" sends the text unchanged as a Like pattern. Only when neither is
				// present does "*" count: every "*" is removed and the rest becomes a StartsWith
				// prefix. Examples: "%pump" uses Like; "pump*" and "pu*mp*" both become
				// StartsWith, with "pump" and "pump" respectively. Text with no wildcard uses
				// IsEqual.
				if (lstrSearch.Contains("%") || lstrSearch.Contains("?"))
				{
					lComparisonOperator = ComparisonOperator.Like;
				}
				else if (lstrSearch.Contains("*"))
				{
					lstrSearch = lstrSearch.Replace("*", "");
					lComparisonOperator = ComparisonOperator.StartsWith;
				}

				// A search type other than NAME, ID or DESCRIPTION adds no field filter, so every
				// node of the model is returned.
				switch(lstrSearchType)
				{
					case "NAME":
						lColl.Add(new IDOperativeByCommonID(m_FAMILY_ASSET_ANALYSIS,
							"DecisionModelNode.NodeName",
							lComparisonOperator,
							lstrSearch));
						break;
					
					case "ID":
						lColl.Add(new IDOperativeByCommonID(m_FAMILY_ASSET_ANALYSIS,
							"DecisionModelNode.NodeId",
							lComparisonOperator,
							lstrSearch));
						break;

					case "DESCRIPTION":
						lColl.Add(new IDOperativeByCommonID(m_FAMILY_ASSET_ANALYSIS,
							"DecisionModelNode.Description",
							lComparisonOperator,
							lstrSearch));
						break;
				}
				
				// The collection loads from the database with all filters ANDed through the
				// operative collection.
				lResult += lcNodes.Load(lColl);
				
				if (lResult.IsSuccess)
				{
					// The array is sized from Count and filled with NodeIDs in load order.
					liNodeCount = lcNodes.Count;
					liNodeIds = new int[liNodeCount];
					int liIndex = 0;
					
					foreach (IDecisionModelNode lcNode in lcNodes)
					{
						liNodeIds[liIndex] = lcNode.NodeID;
						liIndex++;
					}
					CmdDecisionModelSearchResults loNodesList = new CmdDecisionModelSearchResults("DecisionModelViewer",
						liNodeIds);
					lResult += this.Page.AddCommand(loNodesList);
				}
			}

			return lResult;
		}
		/// <summary>
		/// Accepts what int.Parse accepts with default styles: surrounding spaces and a leading
		/// sign are fine, so " -7 " is true, while "4.2", "abc" and "99999999999" are false.
		/// OnSearchClick calls it only after its null check.
		/// </summary>
		private bool IsNumeric(string sValue) 
		{ 
			try
			{
				int.Parse(sValue); 
				return true;
			} 
			catch(FormatException) 
			{ 
				return false; 
			}
			catch(OverflowException)
			{
				return false;
			}
		}

		#endregion

		#endregion

		#region Tree Node Events

		/// <summary>
		/// Adds the children of iParentNodeId to the tree in OrderNumber order, recursing
		/// depth-first so each child's subtree is built before its next sibling. First it gathers
		/// the children into lColl and records their lowest and highest OrderNumber. Then it steps
		/// through order numbers: each pass over lColl adds every child at the current number and
		/// finds the smallest number above it. Children sharing a number are all added in the same
		/// pass.
		/// </summary>
		private Result LoadViewerNodeBranch( Welririx.UI.Web.Controls.DecisionModel oViewer, Welririx.Core.DecisionModel.DecisionModelNode oViewerBaseNode,
			IDecisionModel oModel, int iParentNodeId, bool bIsRootNode)
		{
			Result lResult = Result.Success;
		    
			IDecisionModelNodeCollection lColl = (IDecisionModelNodeCollection) NewComponent( m_COMPONENT_MODELNODES );
            
			// Sentinels: iHighOrderNum stays -1 when no child has an OrderNumber above -1, and
			// then the ordering loop is skipped entirely.
			int iLowOrderNum = 99999999;
			int iHighOrderNum = -1;
			int iNextOrderNum = 0;
			int iNumAdded = 0;
			int iNextSiblingOrderNum = 0;
			int iSaveCollKey = -1;
			
			foreach( IDecisionModelNode oNode in oModel.DecisionModelNodes )
			{
				// Children are matched on ParentNode equal to the parent's NodeID, not its
				// database key.
				if( oNode.ParentNode == iParentNodeId )
				{
					lResult = lColl.Add(oNode);
					if ( oNode.OrderNumber < iLowOrderNum )
					{
						iLowOrderNum = oNode.OrderNumber;
					}
					if ( oNode.OrderNumber > iHighOrderNum )
					{
						iHighOrderNum = oNode.OrderNumber;
					}
				}
			}
			
			if ( iHighOrderNum > -1 )
			{
				iNextOrderNum = iLowOrderNum;
				while ( iNextOrderNum <= iHighOrderNum )
				{
					// The next-number candidate restarts at the highest number each pass and can
					// only shrink toward the smallest number above the current one.
					iNextSiblingOrderNum = iHighOrderNum;
					// The loop stops once every gathered child has been placed, even if order
					// numbers remain untried.
					if ( iNumAdded == lColl.Count )
					{
						break;
					}
					foreach ( IDecisionModelNode oCollNode in lColl ) 
					{
						// Example: children with orders 3, 1 and 5 give low 1 and high 5. On the
						// pass for 1, the candidate drops from 5 to 3. On the pass for 3, it stays
						// at 5. On the pass for 5, no larger number exists, so the branch below
						// moves to 6 and the loop ends.
						if ( iNextSiblingOrderNum > oCollNode.OrderNumber && 
							iNextSiblingOrderNum > iNextOrderNum && 
							oCollNode.OrderNumber > iNextOrderNum )
						{
							iNextSiblingOrderNum = oCollNode.OrderNumber;
						}
						if ( oCollNode.OrderNumber == iNextOrderNum )
						{
							bool lbIsResultNode = false;
							if ( oCollNode.NodeType == DecisionNodeType.ResultNode )
							{
								lbIsResultNode = true;
							}
							Welririx.Core.DecisionModel.DecisionModelNode loTreeNode = new Welririx.Core.DecisionModel.DecisionModelNode( oCollNode.NodeID, oCollNode.DisplayName, lbIsResultNode );
						    
							if ( loTreeNode != null )
							{
								iNumAdded = iNumAdded + 1;
								iSaveCollKey = oCollNode.NodeID;
								// Every branch starts expanded in the viewer.
								loTreeNode.IsInitiallyOpen = true;
								// Top-level children go straight into the viewer's RootChildren;
								// deeper ones go under the tree node created by the caller.
								if ( bIsRootNode == true )
								{
									oViewer.RootChildren.Add(loTreeNode);
								}
								else
								{
									oViewerBaseNode.Children.Add(loTreeNode);
								}
								// Recurses with the new tree node's NodeId, which is the model
								// NodeID, as the next parent id.
								lResult += LoadViewerNodeBranch(oViewer, loTreeNode, oModel, loTreeNode.NodeId, false);
							}
						}
					}
					
					// When a larger order number was found, the walk continues at it.
					if ( iNextSiblingOrderNum != iNextOrderNum )
					{
						iNextOrderNum = iNextSiblingOrderNum;
					}
					else 
					{
						// When none was found, the walk either steps past the highest number
						// (ending the loop) or jumps straight to the highest one.
						if ( iNextOrderNum == iHighOrderNum )
						{
							iNextOrderNum = iHighOrderNum + 1;
						}
						else
						{
							iNextOrderNum = iHighOrderNum;
						}
					}
				}
			}
			return lResult;
		}

        /// <summary>
        /// Picks a new NodeID one above the larger of 2 and the highest existing NodeID, so nodes
        /// 1, 2 and 5 give 6 and an empty model gives 3. It also finds the parent's NodeName,
        /// defaulting to "Root". Then it opens the result-node or decision-node create applet with
        /// the model key, parent id, new id and parent name. AddNode finishes the work when the
        /// applet calls back.
        /// </summary>
        public Result OnAddNodeRequested(int iParentNodeId, int iInsertIndex, bool bIsResultNodeType)
        {
			Result lResult = Result.Success;
            String lstrParentNodeName = m_ROOT_NAME;
		    
			IDecisionModel oModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if ( oModel != null )
			{
				int iHighNodeId = 2;
				foreach( IDecisionModelNode oNode in oModel.DecisionModelNodes )
				{
					if ( oNode.NodeID > iHighNodeId )
					{
						iHighNodeId = oNode.NodeID;
					}
					if ( oNode.NodeID == iParentNodeId )
					{
						lstrParentNodeName = oNode.NodeName;
					}
				}
                int iNewNodeID;
                iHighNodeId = iNewNodeID = iHighNodeId + 1;
                // The insert index is kept in state because the AddNode callback receives only the
                // applet's values.
                SaveStateValue(m_STATE_NODE_INDEX, iInsertIndex);
				if ( bIsResultNodeType )
				{
					lResult += CallChildApplet(m_APPLET_CREATE_RESULT_NODE,
						new EventDelegate(this.AddNode), oModel.DecisionModelKey, iParentNodeId, iNewNodeID, lstrParentNodeName);
				}
				else
				{
					lResult += CallChildApplet(m_APPLET_CREATE_DECISION_NODE, 
						new EventDelegate(this.AddNode), oModel.DecisionModelKey, iParentNodeId, iNewNodeID, lstrParentNodeName);
				}
			}
			return lResult;
		}
		
		/// <summary>
		/// Callback from a create applet. args[0] is the database key of the new node, which is
		/// loaded fresh. A result node gets OrderNumber 1. A decision node is placed one after the
		/// zero-based insert index, with NodeOrderNumberInsert making room first. The node is then
		/// added to the model, the parent's order numbers are updated, and the viewer gets an add
		/// command.
		/// </summary>
		public Result AddNode(params object[] args)
		{
			Result lResult = Result.Success;

			if (args.GetUpperBound(0) >= 0)
			{
				int iInsertNewNode = 0;
				IDecisionModel oModel = (IDecisionModel) CompList.GetByID(m_COMPLIST_MODEL);
				if (oModel != null)
				{
					IDecisionModelNode oNode = ServerApplication.NewComponent<IDecisionModelNode>();
					oNode.PrimaryKey = int.Parse(args[0].ToString());
					oNode.LoadByKey();
					// Defaults to inserting at index 0 when no index was saved.
					if (GetStateValue( m_STATE_NODE_INDEX ) != null)
					{
						iInsertNewNode = (int)GetStateValue( m_STATE_NODE_INDEX );
					}
					else
					{
						iInsertNewNode = 0;
					}
					if ( oNode.NodeType == DecisionNodeType.ResultNode )
					{
						oNode.OrderNumber = 1;
						// Get the parent node and load the result activities for it so the business logic will be in effect.
						IDecisionModelNode oParentNode = FindNode( oModel, oNode.ParentNode );
						if ( oParentNode != null )
						{
							oParentNode.Load();
							oParentNode.ResultActivities.Load();
						}
					}
					else
					{
						// Zero-based index to one-based order: insert index 2 gives OrderNumber 3.
						oNode.OrderNumber = iInsertNewNode + 1;
						oModel.NodeOrderNumberInsert(oNode.ParentNode, oNode.OrderNumber );
						
					}
					lResult += oModel.DecisionModelNodes.Add(oNode);
					lResult += oModel.NodeOrderNumberUpdate(oNode.ParentNode);
					
					if (lResult.IsSuccess)
					{
						// The viewer command takes the zero-based index, not the order number.
						Welririx.Core.DecisionModel.DecisionModelNode oTreeNode = new Welririx.Core.DecisionModel.DecisionModelNode(oNode.NodeID, oNode.DisplayName, oNode.IsResultNode);
						CmdDecisionModelAddNode oAddNode = new CmdDecisionModelAddNode("DecisionModelViewer",
							oNode.ParentNode, oTreeNode, iInsertNewNode);
						lResult += this.Page.AddCommand(oAddNode);
					}
				}
			}
			return lResult;
		}
		
		/// <summary>
		/// Detail node
		/// </summary>
		public Result OnEditNodeRequested(int iNodeId)
		{
			// Finds the node, its parent's NodeName (default "Root" when no node has the parent's
			// id) and its NodeErrors text (empty when null), then opens the result-node or
			// decision-node viewer applet. The applet is given the model key, the node's database
			// key, the parent name and the error text.
			Result lResult = Result.Success;
			IDecisionModelNode oTargetNode = null;
			String lstrParentNodeName = m_ROOT_NAME;
			String lstrErrorMsg = "";
		    
			IDecisionModel oModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if ( oModel != null )
			{
				oTargetNode = FindNode(oModel, iNodeId);
				if ( oTargetNode != null )
				{
					foreach (IDecisionModelNode oNode in oModel.DecisionModelNodes )
					{
						if (oNode.NodeID == oTargetNode.ParentNode)
						{
							lstrParentNodeName = oNode.NodeName;
							break;
						}
					}
					if ( oTargetNode.NodeErrors != null) 
					{
						lstrErrorMsg = oTargetNode.NodeErrors;

					}
					if ( oTargetNode.NodeType == DecisionNodeType.ResultNode )
					{
						lResult += CallChildApplet(m_APPLET_RESULT_NODE_INFO_VIEWER,
							new EventDelegate(this.EditNode), oModel.DecisionModelKey, oTargetNode.DecisionModelNodeKey,
							lstrParentNodeName, lstrErrorMsg);
					}
					else
					{
						lResult += CallChildApplet(m_APPLET_DECISION_NODE_INFO_VIEWER,
							new EventDelegate(this.EditNode), oModel.DecisionModelKey, oTargetNode.DecisionModelNodeKey,
							lstrParentNodeName, lstrErrorMsg);
					}

				}


			}
			return lResult;
		}

		
		/// <summary>
		/// Callback from the node viewer applets. args[0] is the node's database key. The result
		/// must succeed and also differ from NoDataFound before the in-memory copy is reloaded and
		/// the viewer's label is updated to the new DisplayName.
		/// </summary>
		public Result EditNode(params object[] args)
		{
			Result lResult = Result.Success;

			if (args.GetUpperBound(0) >= 0)
			{
				IDecisionModel oModel = (IDecisionModel) CompList.GetByID(m_COMPLIST_MODEL);
				if (oModel != null)
				{
					IDecisionModelNode oNode = ServerApplication.NewComponent<IDecisionModelNode>();
					oNode.PrimaryKey = int.Parse(args[0].ToString());
					lResult = oNode.LoadByKey();
					if (lResult.IsSuccess)
					{
						if (lResult != Result.NoDataFound)
						{
							// Reload the matching node in the object model so its values are saved correctly.
							foreach( IDecisionModelNode oLocalNode in oModel.DecisionModelNodes )
							{
								if( oLocalNode.NodeID == oNode.NodeID )
								{
									oLocalNode.Load();
									break;
								}
							}
							
							CmdDecisionModelEditNode oEditNode = new CmdDecisionModelEditNode("DecisionModelViewer",
								oNode.NodeID, oNode.DisplayName);
							lResult += this.Page.AddCommand(oEditNode);
						}
					}
				}
			}
			return lResult;
		}

		#endregion

		#region Delete Node

		/// <summary>
		/// Delete button clicked
		/// </summary>
		public Result OnDeleteNodeRequested(int iNodeId)
		{
			// Opens a Yes/No confirmation; DeleteNode runs as its callback.
			Result lResult = Result.Success;

			// Silently handle the case where the root node's delete button is pressed.
			if( iNodeId == m_ROOT_ID )
			{
				return lResult;
			}
            // The node id goes into state because the message-box callback receives only the
            // pressed button.
            SaveStateValue(m_STATE_NODEID, iNodeId);
			OpenMessageBox(Welririx.Core.ServerApplication.Strings.LoadLocalString("ConfirmDeleteNode", this), CmdShowMessageBox.MessageBoxType.Question,
                    new EventDelegate(this.DeleteNode), CmdShowMessageBox.MessageBoxButton.Yes, CmdShowMessageBox.MessageBoxButton.No);
		

			return lResult;
		}
		/// <summary>
		/// Runs only when the pressed button is Yes. It deletes the node through the model, removes
		/// it from the viewer, then renumbers and saves the former siblings' order numbers and
		/// reloads the parent node. Each later step runs only if the earlier ones succeeded.
		/// </summary>
		public Result DeleteNode(params object[] vals)
		{
			Result lResult = Result.Success;
			int iNodeId;
			IDecisionModelNode oTargetNode = null;
			if (vals.Length > 0)
			{
				if (vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.Yes.ToString())
				{
					// Use this to find the node when the delete is done.
					iNodeId = (int)GetStateValue(m_STATE_NODEID);
					IDecisionModel oModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
					if ( oModel != null )
					{
						oTargetNode = FindNode(oModel, iNodeId);
						if ( oTargetNode != null )
						{
							// Deletion goes through the model rather than the node, so the model's
							// own rules and collection apply.
							lResult += oModel.DeleteNode(oTargetNode);

							if (lResult.IsSuccess)
							{
								CmdDecisionModelDeleteNode oDeleteNode = new CmdDecisionModelDeleteNode("DecisionModelViewer",
									iNodeId);
								lResult += this.Page.AddCommand(oDeleteNode);
								if ( lResult.IsSuccess ) 
								{
									lResult += oModel.NodeOrderNumberReorder(oTargetNode.ParentNode);
									if ( lResult.IsSuccess )
									{
										lResult += oModel.NodeOrderNumberUpdate(oTargetNode.ParentNode);
									}
									// The root id has no node to reload, so the parent reload is
									// skipped for top-level nodes.
									if ( lResult.IsSuccess && oTargetNode.ParentNode != m_ROOT_ID )
									{
										IDecisionModelNode oParentNode = NewComponent<IDecisionModelNode>();
										oParentNode = FindNode(oModel, oTargetNode.ParentNode);
										lResult += oParentNode.LoadByKey();


									}
								}
							}
						}
					}
				}
			}
			return lResult;
		}
		#endregion

		#region Copy Node

		/// <summary>
		/// Copies a node, or its whole subtree, under a new parent at a zero-based index. Sibling
		/// order numbers are normalized and a gap is opened at index + 1 before CopyChildNodes
		/// saves each copy and collects it in oAddNodes. The copies join the model's collection
		/// only afterwards, stopping at the first failure. On success the parent's order numbers
		/// are saved; on failure they are renumbered again.
		/// </summary>
		public Result OnCopyNodeRequested(int iCopiedNodeId, int iNewParentNodeId, int iInsertIndex,
						bool bSingleNode, bool bStructureOnly)
        {
			Result lResult = Result.Success;
			IDecisionModelNode oTargetNode = null;
			
			IDecisionModel oModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			IDecisionModelNodeCollection oAddNodes = (IDecisionModelNodeCollection) NewComponent( m_COMPONENT_MODELNODES );    
			if ( oModel != null )
			{
				oTargetNode = FindNode(oModel, iCopiedNodeId);
				if ( oTargetNode != null )
				{
					// Parent id 0 from the viewer means a drop onto the root.
					if ( iNewParentNodeId == 0 )
					{
						iNewParentNodeId = m_ROOT_ID;
					}
					lResult += oModel.NodeOrderNumberReorder(iNewParentNodeId);
					lResult += oModel.NodeOrderNumberInsert(iNewParentNodeId, iInsertIndex + 1);
					// Only the top copy receives the requested index; the final true sets
					// bOverrideIndex for that call alone.
					lResult += CopyChildNodes(oModel, oAddNodes, oTargetNode, iNewParentNodeId, iInsertIndex,
						bSingleNode, true);
					foreach ( IDecisionModelNode oNode in oAddNodes )
					{
						lResult += oModel.DecisionModelNodes.Add(oNode);
						if ( ! lResult.IsSuccess )
						{
							break;
						}
					}
					if ( lResult.IsSuccess )
					{
						lResult += oModel.NodeOrderNumberUpdate(iNewParentNodeId);
					}
					else
					{
						lResult += oModel.NodeOrderNumberReorder(iNewParentNodeId);
					}
					if ( lResult.IsSuccess && iNewParentNodeId != m_ROOT_ID )
					{
						IDecisionModelNode oParentNode = NewComponent<IDecisionModelNode>();
						oParentNode = FindNode(oModel, iNewParentNodeId);
						lResult += oParentNode.LoadByKey();
					}
				}
			}

			return lResult;
		}

		/// <summary>
		/// Saves a copy of oNode under iNewParentNodeId, records it in oAddNodes, adds it to the
		/// viewer, and then, unless bCopySingleNodeOnly is set, recurses for each child of oNode
		/// using the copy's id as the new parent. Copies keep their source's OrderNumber except the
		/// top one. The copies are not in the model's collection yet, so the child loop never meets
		/// them, even when a subtree is copied into itself.
		/// </summary>
		public Result CopyChildNodes( IDecisionModel oModel, IDecisionModelNodeCollection oAddNodes, IDecisionModelNode oNode,
			int iNewParentNodeId, int iInsertIndex, bool bCopySingleNodeOnly, bool bOverrideIndex )
		{
			Result lResult = Result.Success;

			int iNewNodeId;
			// Ids are taken from the model and the pending copies together, so copies made in one
			// operation never share a NodeID. A result of 0 means nothing is copied.
			iNewNodeId = GetNextNodeId(oModel, oAddNodes);
			if ( iNewNodeId != 0 )
			{
				IDecisionModelNode oNewNode = (IDecisionModelNode) NewComponent( m_COMPONENT_MODELNODE );
				lResult += oNewNode.CopyFromNode( oNode );
				oNewNode.NodeID = iNewNodeId;
				oNewNode.ParentNode = iNewParentNodeId;
				if ( bOverrideIndex )
				{
					oNewNode.OrderNumber = iInsertIndex + 1;
				}
				// The copy is written to the database before it goes into the pending collection.
				lResult += oNewNode.Add();
				if( lResult.IsSuccess ) 
				{
					lResult += oAddNodes.Add(oNewNode);
					if (lResult.IsSuccess)
					{
						Welririx.Core.DecisionModel.DecisionModelNode oTreeNode = new Welririx.Core.DecisionModel.DecisionModelNode(oNewNode.NodeID, oNewNode.DisplayName, oNewNode.IsResultNode);
						CmdDecisionModelAddNode oAddNode = new CmdDecisionModelAddNode("DecisionModelViewer",
							oNewNode.ParentNode, oTreeNode, oNewNode.OrderNumber - 1);
						lResult += this.Page.AddCommand(oAddNode);
						if( lResult.IsSuccess ) 
						{
							if ( ! bCopySingleNodeOnly )
							{
								foreach( IDecisionModelNode oCopyNode in oModel.DecisionModelNodes )
								{
									if ( oCopyNode.ParentNode == oNode.NodeID )
									{
										lResult += CopyChildNodes(oModel, oAddNodes, oCopyNode, iNewNodeId,
											iInsertIndex, false, false);
										
										if ( ! lResult.IsSuccess )
										{
											break;
										}
		
									}
								}
							}
						}
						else
						{
							// When the viewer command fails, the copy is taken out of the pending
							// list and deleted from the database again.
							lResult += oAddNodes.Remove(oNewNode);
							lResult += oNewNode.Delete();
						}
					}
					else
					{
						// When the copy cannot join the pending list, its saved database row is
						// deleted.
						lResult += oNewNode.Delete();
					}
				}
			}
			return( lResult );
		}

		#endregion

		#region Move Node

		/// <summary>
		/// Moves a node under a new parent at a zero-based index. It opens a gap at index + 1,
		/// updates and saves the node's parent and order, tells the viewer, then renumbers the old
		/// parent's children and saves order numbers for the new parent (and the old one when they
		/// differ). Both parent nodes are reloaded afterwards when the parents differ. Example:
		/// index 0 gives OrderNumber 1.
		/// </summary>
		public Result OnMoveNodeRequested(int iMoveNodeId, int iNewParentNodeId, int iInsertIndex)
		{
			Result lResult = Result.Success;
			IDecisionModelNode oTargetNode = null;
			int iOldParentNodeId = 0;
			
			IDecisionModel oModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if ( oModel != null )
			{
				oTargetNode = FindNode(oModel, iMoveNodeId);
				if ( oTargetNode != null )
				{
					lResult += oModel.NodeOrderNumberReorder(iNewParentNodeId);
					lResult += oModel.NodeOrderNumberInsert(iNewParentNodeId, iInsertIndex + 1);
					if ( lResult.IsSuccess )
					{
						// The old parent is captured before ParentNode is overwritten, because the
						// old siblings still need renumbering.
						iOldParentNodeId = oTargetNode.ParentNode;
						oTargetNode.ParentNode = iNewParentNodeId;
						oTargetNode.OrderNumber = iInsertIndex + 1;
						lResult += oTargetNode.Update();
						if( lResult.IsSuccess ) 
						{
							CmdDecisionModelMoveNode oMoveNode = new CmdDecisionModelMoveNode("DecisionModelViewer", iMoveNodeId, iNewParentNodeId,
								iInsertIndex);
							lResult += this.Page.AddCommand(oMoveNode);
							if ( lResult.IsSuccess )
							{
								lResult += oModel.NodeOrderNumberReorder(iOldParentNodeId);
								lResult += oModel.NodeOrderNumberUpdate(iNewParentNodeId);
								if ( lResult.IsSuccess && iOldParentNodeId != iNewParentNodeId)
								{
									lResult += oModel.NodeOrderNumberUpdate(iOldParentNodeId);
								}

							}
						}
					}

				}
				// FindNode returns null for the root id or any missing node, so only real parent
				// nodes are reloaded.
				if (iNewParentNodeId != iOldParentNodeId )
				{
					oTargetNode = FindNode(oModel, iNewParentNodeId);
					if ( oTargetNode != null )
					{
						oTargetNode.Load();
					}
					oTargetNode = FindNode(oModel, iOldParentNodeId);
					if ( oTargetNode != null )
					{
						oTargetNode.Load();
					}


				}
			}

			return lResult;
		}

		#endregion
	
		/// <summary>
		/// Save the decision model
		/// </summary>
		public Result OnSaveDecisionModel()
		{
			// Looks up a model by the current name. If one exists with a different
			// DecisionModelKey, a validation message is set on the EBName control and nothing is
			// saved. A match on the same key is the model itself. Otherwise the model is updated
			// with ProcessCollectionsRecursively set, and a success command is sent only when the
			// update succeeds.
			Result lResult = Result.Success;
			bool lbPassedValidation = true;
			
			IDecisionModel oModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if ( oModel != null )
			{
				IDecisionModel oTempModel = (IDecisionModel)NewComponent(m_COMPONENT_MODEL);
				if ( oTempModel != null )
				{
					oTempModel.Name = oModel.Name;
					lResult = oTempModel.LoadByID();
					// Any result other than NoDataFound counts as a name hit, including a result
					// from a failed load.
					if ( ! lResult.IsNoDataFound )  // There is an existing model, must be a duplicate  
					{
						if ( oTempModel.DecisionModelKey != oModel.DecisionModelKey )  
						{
							SetValidationMessage( "EBName", ServerApplication.Strings.LoadLocalString("DuplicateModelName",this) );  
							lbPassedValidation = false;
						}
					}
				}
				if( lbPassedValidation )
				{
					oModel.ProcessCollectionsRecursively = true;
					lResult = oModel.Update();
					if( lResult.IsSuccess)
					{
						lResult = this.Page.AddCommand(new CmdUpdateRecordSuccess());
					}
				}
			}

			return lResult;
		}
		#endregion

		#region Menu Support

		/// <summary>
		/// Finds the next available node ID
		/// </summary>
		private int GetNextNodeId(IDecisionModel oModel, IDecisionModelNodeCollection oNodes)
		{
			// Starts at 2 and takes the highest NodeID in the model and in the pending collection,
			// then returns that plus one. Example: model ids 1, 4 and 9 with a pending 10 give 11.
			// If the highest id is below the model's node count, it returns 0 instead, and
			// CopyChildNodes then copies nothing.
			int iNewNodeId = 2;
			foreach( IDecisionModelNode oNode in oModel.DecisionModelNodes )
			{
				if ( oNode.NodeID > iNewNodeId )
				{
					iNewNodeId = oNode.NodeID;
				}
			}
			if ( oNodes != null )
			{
				foreach( IDecisionModelNode oNode in oNodes )
				{
					if ( oNode.NodeID > iNewNodeId )
					{
						iNewNodeId = oNode.NodeID;
					}
				}
			}
			if ( iNewNodeId < oModel.DecisionModelNodes.Count )
			{
				return 0;
			}
			
			return ++iNewNodeId;
		}
		
		/// <summary>
		/// Find a node.
		/// </summary>
		private IDecisionModelNode FindNode(IDecisionModel oModel, int iNodeId)
		{
			// Returns the first node with a matching NodeID, or null when there is none or the
			// model is null. LoadDecisionModelObject leaves at most one node per NodeID.
			IDecisionModelNode oTargetNode = null;
			
			if ( oModel != null )
			{
				foreach( IDecisionModelNode oNode in oModel.DecisionModelNodes )
				{
					if ( oNode.NodeID == iNodeId )
					{
						oTargetNode = oNode;
						break;
					}
				}
			}
			return oTargetNode;
		}
		#endregion

		#region Validation Options SUB Applet Menu

		/// <summary>
		/// Reads the checkbox and returns Success; options are stored only by OnOptionsSave. The
		/// cast needs the control to return a bool.
		/// </summary>
		public Result OnValidateDecisionNodesChanged()
		{
			Result lResult = Result.Success;

			bool lbTestNodes = (bool)GetControlValue(m_CONTROL_OPTION_TEST_DECISION_NODES);

			return lResult;
		}

		public Result OnValidateResultNodesChanged()
		{
			Result lResult = Result.Success;

			bool lbTestNodes = (bool)GetControlValue(m_CONTROL_OPTION_TEST_RESULT_NODES);

			return lResult;
		}

		/// <summary>
		/// Copies every checkbox into the in-memory model's ValidationOptions and writes nothing to
		/// the database. It then closes the modal and sets CurrentPage back to the viewer page so
		/// the next load draws the tree again.
		/// </summary>
		public Result OnOptionsSave()
		{
			Result lResult = Result.Success;
			IDecisionModel lcModel = (IDecisionModel)CompList.GetByID(m_COMPLIST_MODEL);
			if (lcModel != null)
			{
				bool lbTestNodes = (bool)GetControlValue(m_CONTROL_OPTION_TEST_DECISION_NODES);
				lcModel.ValidationOptions.TestDecisionNode = lbTestNodes;

				bool lbTestFormu = (bool)GetControlValue(m_CONTROL_OPTION_TEST_DECISION_NODE_FORMULA);
				lcModel.ValidationOptions.TestDecisionNodeFormula = lbTestFormu;

				bool lbResults = (bool)GetControlValue(m_CONTROL_OPTION_TEST_RESULT_NODES);
				lcModel.ValidationOptions.TestResultNode = lbResults;

				bool lbBenefit = (bool)GetControlValue(m_CONTROL_OPTION_TEST_BENEFIT_FORMULA);
				lcModel.ValidationOptions.TestBenefitFormula = lbBenefit;

				bool lbCost = (bool)GetControlValue(m_CONTROL_OPTION_TEST_COST_FORMULA);
				lcModel.ValidationOptions.TestCostFormula = lbCost;

				bool lbTarget = (bool)GetControlValue(m_CONTROL_OPTION_TEST_TARGET_YEAR_FORMULA);
				lcModel.ValidationOptions.TestTargetYearFormula = lbTarget;

				bool lbMissing = (bool)GetControlValue(m_CONTROL_OPTION_TEST_MISSING_RESULT_NODES);
				lcModel.ValidationOptions.TestMissingResults = lbMissing;

				lResult = CloseWindow();
				SaveStateValue(m_STATE_CURRENT_PAGE, m_PAGE_INFO_VIEWER);
			}

			return lResult;
		}

		/// <summary>
		/// Closes the options window without copying any checkbox, then makes the viewer page
		/// current again.
		/// </summary>
		public Result OnOptionsClose()
		{
			Result lResult = Result.Success;
			lResult = CloseWindow();
			SaveStateValue(m_STATE_CURRENT_PAGE, m_PAGE_INFO_VIEWER);
			return lResult;
		}
		#endregion
	#endregion
	}
}
