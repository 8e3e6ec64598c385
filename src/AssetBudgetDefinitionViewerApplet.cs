using System;

using Welririx.AssetManagement;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using System.Web;


namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// AssetBudgetDefinitionViewerApplet provides support to browse Budget
    /// Definitions between each the list of Budget Definition, can be expanded or rearranged,
    /// Update, View Years.
	/// </summary>
	public class AssetBudgetDefinitionViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		/// <summary>
        /// Component ID for the Budget definition component.
        /// </summary>
        protected const string m_BUDGETDEFN = 
            "AssetBudgetDefinition";

		/// <summary>
        /// Component ID for the Budget Category component collection.
        /// </summary>
        protected const string m_CATEGORIES =
            "AssetBudgetCategories";

		/// <summary>
        /// Path/FileName for the view
        /// </summary>
        protected const string m_PAGE_INFOVIEWER =
            "/BudgetAnalysis/AssetBudgetDefinitionViewer.aspx";
		
		/// <summary>
        /// Overrides the default function that provides default values presented 
        /// during the creation of a page.
        /// </summary>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        protected override Result SetDefaultValues()
		{		
            // Base method should be invoked first.

            this.PageValidationMode = Welririx.UI.Web.PageValidationMode.IfNotNull;
			// The validation mode is set before the base defaults run.
			Result objResult = base.SetDefaultValues();
			if (this.CompList!= null)
			{
                // Create an instance of the budget definition.
                IAssetBudgetDefinition budgetDefDetails = (IAssetBudgetDefinition)NewComponent(
                    "Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinition");

                // if the component was created, add it to this component's
                // component list
                if (budgetDefDetails != null)
                    CompList.Add(budgetDefDetails, m_BUDGETDEFN);

                // Create an instance of the BudgetCategories
                IAssetBudgetCategoryCollection categories = (IAssetBudgetCategoryCollection)NewComponent(
                    "Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategoryCollection");

                // if the collection was created, add it to this component's
                // component list
                if (categories != null)
                    CompList.Add(categories, m_CATEGORIES);

                // Edit mode is kept in state, so this reset to display mode lasts across requests
                // until the edit button sets it again.
                IsEditMode = false;
			} // if ( this.CompList != null )

			// Return the result.
			return objResult;

		} // protected override Result SetDefaultValues( )     

		/// <summary>
        /// Called to Initialize the Budget Analysis Viewer screen
        /// </summary>
        /// <param name='BudgetDefnKey'>Budget Definition key to display</param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public Result InitView(int BudgetDefnKey)
        {
			// InitInfoViewer's result is combined with the key load. The window only opens when
			// both succeed, and the window's result then replaces them.
			Result objResult = Result.Success;

            // Initialize the InfoViewer, obtaining the main component.
            objResult = InitInfoViewer(BudgetDefnKey, m_BUDGETDEFN);

            // Fill the Properties specific to this page.
            IAssetBudgetDefinition objBudget = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);


            // Proceed only if objBudget is not null
            if (objBudget != null)
            {
                // set budget definition key.
                objBudget.AssetBudgetDefinitionKey = BudgetDefnKey;

                // load the budget definition.
                objResult += objBudget.LoadByKey();

                // Proceed further only if the above operation was successful
                if (objResult.IsSuccess)
                {
                    // Open the information viewer, passing along an additional
                    // argument to indicate the Key value that it should display
                    objResult = OpenWindow(PagePath + m_PAGE_INFOVIEWER, 690, 556);
                } // if ( objResult == Result.Success )

            }  // if ( objBudget != null )

            // Return the result
            return objResult;

        } // public Result InitView( BudgetDefnKey )

		#region Initializations 

		/// <summary>
		/// Called when the page is initially loaded into the applet..
		/// </summary>
		/// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        protected override Result InitialLoad()
		{
			// Initialize to Success.
			Result objResult = Result.Success;

			// Perform the base initial load.
			objResult += base.InitialLoad();
			
            // This runs even if the base load failed, because results are accumulated rather than
            // checked.
            objResult += LoadViewYear();
			
			// Return the result.
			return objResult;

		} // protected override Result InitLoad()


		/// <summary>
		/// Overrides public base function to clean up the state settings
		/// stored for the lifetime of the applet.
		/// </summary>
        protected override void CleanUpStateSettings()
        {
            // Clear the Mode.
            ClearStateValue("IsEditMode");
            
            // Call base class function.
            base.CleanUpStateSettings();

        }  // protected override void CleanUpStateSettings()


		#endregion

		#region Properties

        /// <summary>
        /// Determines if the current Mode is Edit or Display.
        /// </summary>
        protected bool IsEditMode
        {
            // Backed by applet state rather than a field, so the value survives postbacks.
            get
            {
                // Made a property to persist the value using the
                // base ChildVisual Applet Get & Save methods.
                return GetStateValue<bool>("IsEditMode");
            }
            set
            {
                // Save the type.
                SaveStateValue("IsEditMode", value);
            }

        }  // protected bool IsEditMode


		#endregion

		#region Buttons and Controls

        /// <summary>
        /// Loads the gird based on the View year.
        /// </summary>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        private Result LoadViewYear()
        {
            // initialize the result.
            Result objResult = Result.Success;

            IAssetBudgetDefinition objBudget = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);

            // If the drop-down or the definition is missing, no years are listed and no grid is
            // loaded.
            DropDownBox viewyearDDB = this.FindControl("ddbViewYear") as DropDownBox;

            if (viewyearDDB != null && objBudget != null)
            {
                string sLocalString = "ViewYear";
                int budgetPeriod = objBudget.BudgetPeriod;
                // Item values are year indexes from 1 to BudgetPeriod as strings. With a period of
                // 3, the values are "1", "2", "3".
                for (int iIndx = 1; iIndx <= budgetPeriod; iIndx++)
                {
                    string sValue = LoadLocalString(sLocalString, iIndx.ToString());
                    DropDownItem ddItem = new DropDownItem(sValue, iIndx.ToString());
                    viewyearDDB.Items.Add(ddItem);
                }
                // A period of zero or less leaves the list empty and skips the grid load.
                if (budgetPeriod > 0)
                {
                    objResult += LoadGridBasedOnViewYear(1);
                    viewyearDDB.DefaultValue = "1";
                }
            }

            return objResult;

        } // private Result LoadViewYear()

        /// <summary>
        /// Reloads the all the View years combo values.
        /// </summary>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        private Result ReloadViewYear()
        {
            // initialize the result.
            Result objResult = Result.Success;

            IAssetBudgetDefinition objBudget = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);

            if (objBudget != null)
            {
                string sLocalString = "ViewYear";

                // This reload fills the list through a page command instead of adding server-side
                // items as LoadViewYear does.
                CmdSetDropDownBoxSelections cmdselect =
                    new CmdSetDropDownBoxSelections("ddbViewYear");


                int budgetPeriod = objBudget.BudgetPeriod;
                for (int iIndx = 1; iIndx <= budgetPeriod; iIndx++)
                {
                    string sValue = LoadLocalString(sLocalString, iIndx.ToString());
                    sValue = String.Format(sValue, iIndx.ToString()); 
                    cmdselect.AddSelection(sValue, iIndx.ToString());
                }		
               	// The command is sent even when BudgetPeriod is zero. In that case it carries no
               	// selections.
               	Page.AddCommand(cmdselect);
                if (budgetPeriod > 0)
                {
                    objResult += LoadGridBasedOnViewYear(1);
                    SetControlValueContaining("ddbViewYear", "1");
                }
            }

            return objResult;

        } // private Result ReloadViewYear()


        /// <summary>
        /// Called When the edit button clicked.
        /// </summary>
        /// <param name="editID">
        /// A string object containing the href value of the button.
        /// </param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public override Result InfoEditButtonClicked(string editID)
        {
            // Flag to indicate the Edit Mode.
            IsEditMode = true;

            // Call the page layoutgrid button clicked.
            return base.InfoEditButtonClicked(editID);

        }  // public override Result EditButtonClicked(string editID)


        /// <summary>
        /// Called when the next button is clicked.
        /// </summary>
        /// <param name="val">Value.</param>
        /// <param name="windowClosed">Whether the window is being closed.</param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            // initialize the result.
            Result objResult = Result.Success;

            // After the base handles moving between records, the year list is rebuilt from the
            // current definition's BudgetPeriod and the grid goes back to year 1.
            objResult = objResult + base.InfoNextButtonClicked(val, windowClosed);

            // The reload result is combined with the navigation result, so a failure in either is
            // reported.
            objResult += ReloadViewYear();

            return objResult;

        }  // public Result InfoNextButtonClicked( object val )

        /// <summary>
        /// Called when the previous button is clicked.
        /// </summary>
        /// <param name="val">Value.</param>
        /// <param name="windowClosed">Whether the window is being closed.</param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            // initialize the result.
            Result objResult = Result.Success;

            objResult = objResult + base.InfoPreviousButtonClicked(val, windowClosed);

            objResult += ReloadViewYear();

            return objResult;

        }  // public Result InfoPreviousButtonClicked( object val )


        /// <summary>
        /// Called when the Save Budget Definition is hit.
        /// </summary>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public Result OnSaveBudgetDefinition()
        {
            // initialize the result.
            Result objResult = Result.Success;

            // Boolean flag whether duplicate exists.
            bool IsOKToSave = true;

            // get the Budget Defn.
            IAssetBudgetDefinition objBudgetDefn = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);


            // proceed only if objBudgetDefn is not null and validation of the page
            // controls is successful.
            if (objBudgetDefn != null && ValidatePageControls())
            {
                // Create the new BudgetDefn.
                IAssetBudgetDefinition objBudgetDefinition =
                    (IAssetBudgetDefinition)this.NewComponent(
                    "Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinition");

                // command may not work.
                if (objBudgetDefinition != null)
                {

                    // Try to find out whether another definition has the same name, so load
                    // it with certain predetermined parameters.
                    objBudgetDefinition.Name = objBudgetDefn.Name;
                    // A separate instance is used for the name lookup so the definition being
                    // edited is not overwritten. It finds another record with the same name.
                    objResult = objBudgetDefinition.LoadByID();

                    // if any other record was retrieved other than the current
                    if (!objResult.IsNoDataFound &&
                        objBudgetDefinition.AssetBudgetDefinitionKey !=
                        objBudgetDefn.AssetBudgetDefinitionKey)
                    {
                        // duplicate budget found.
                        SetValidationMessage("EBName",
                            Welririx.Core.ServerApplication.Strings.LoadLocalString("DuplicateName", this));
                        // A duplicate is a found record whose key differs from the one being
                        // saved. Renaming to the same record's own name still saves. If the lookup
                        // instance cannot be created, the check is skipped and the save goes
                        // ahead. If page validation fails, nothing is saved and Success is
                        // returned.
                        IsOKToSave = false;

                    } // if ( !objResult.IsNoDataFound ...

                } // if (objBudgetDefinition != null)


                // Proceed only if it is OK to save.
                if (IsOKToSave)
                {
                     
                    // Enable processing the collection recursively.
                    objBudgetDefn.ProcessCollectionsRecursively = true;

                    // Save wth recursion enabled.
                    objResult = objBudgetDefn.Update();


                    // only if the update was successful...
                    if (objResult.IsSuccess)
                    {
                        // Check if the current mode is edit
                        // Then reset back to view mode.
                        if (IsEditMode == true)
                        {
                            // Reset back to view mode.
                            IsEditMode = false;
                        }

                        // Update the state of the page.
                        objResult = this.Page.AddCommand(new CmdUpdateRecordSuccess());

                    } // if ( objResult.IsSuccess )

                } // if (IsOKToSave == true).
        
            } // if ( objBudgetDefn != null && ValidatePageControls() )

            // return the result.
            return objResult;

        } // public Result OnSaveBudgetDefinition( )


		/// <summary>
        /// Called when the View Year is Changed.
        /// </summary>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public Result OnChangeViewYear()
        {
            // initialize the result.
            Result objResult = Result.Success;

			// An empty or unparsable selection converts to 0 here.
			int iViewYear = Welririx.Core.Converter.CastToInt(this.GetControlValue("ddbViewYear"));

			// Year 0 (nothing selected) leaves the grid as it was.
			if (iViewYear > 0)
			{
                // Outside edit mode the freshly loaded grid is marked clean. In edit mode IsClean
                // is left as it was.
                objResult += LoadGridBasedOnViewYear(iViewYear);

                // Set the grid as clean since the initial load
                if ( !IsEditMode )
                    this.IsClean = true; 
			}

			return objResult;

		} // int OnChangeViewYear()

	
		/// <summary>
        /// Loads the grid based on the View Year
        /// </summary>
        /// <param name="ViewYear">View Year to be specified.</param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        private Result LoadGridBasedOnViewYear(int ViewYear)
		{
			// initialize the result.
			Result objResult = Result.Success;

			// Get the Component under the ID Asset Budget Definition.
            IAssetBudgetDefinition objBudget = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);

            // Get the Component under the ID Asset Budget Categories.
            IAssetBudgetCategoryCollection budgetCategories = (IAssetBudgetCategoryCollection)
                this.CompList.GetByID(m_CATEGORIES);


            // On the initial load to avoid unnecessary query();
            if (budgetCategories != null && objBudget != null)
            {
                // The definition key and year are set before Load, because they act as the
                // collection's filter.
                budgetCategories.AssetBudgetDefinition = objBudget.AssetBudgetDefinitionKey;
                budgetCategories.BudgetYear = ViewYear;
                objResult += budgetCategories.Load();

                // update the grid states.
				UpdateGridStates();

			}  // if ( budgetCategories != null && objBudget != null )

			// Return the result.
			return objResult;

		} // private Result LoadGridBasedOnViewYear(int ViewYear)


        /// <summary>
        /// Called when the Category is to be added
        /// </summary>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public Result OnAddCategory()
		{
			// initialize the result.
			Result objResult = Result.Success;

            // Get the Component under the ID Asset Budget Definition.
            IAssetBudgetDefinition objBudget = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);

            if (objBudget != null)
            {
                // Get the selected View Year.           
                int ViewYear = Welririx.Core.Converter.CastToInt(this.GetControlValue("ddbViewYear"));

                // This opens the same applet as OnUpdCategory, with a fixed 1 in place of a
                // selected key. The year may be 0 if nothing is selected.
                objResult = objResult + CallChildApplet(
                    "Welririx.AssetManagement.AssetAnalysis.EditAssetBudgetCategoryApplet",
                    new EventDelegate(ReturnFromCategory),
                    objBudget.AssetBudgetDefinitionKey, ViewYear, 1);


            }  // if ( objBudget != null )

			// return the result
			return objResult;         

		} // public Result OnAddCategory()


		/// <summary>
        /// Called when the Category is to be edited
        /// </summary>
        /// <param name="SelectedKey">Selected row.</param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public Result OnUpdCategory(int SelectedKey)
        {
            // initialize the result.
            Result objResult = Result.Success;

            // Get the Component under the ID Asset Budget Definition.
            IAssetBudgetDefinition objBudget = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);

            if (objBudget != null)
            {
                // Get the selected View Year.           
                int ViewYear = Welririx.Core.Converter.CastToInt(this.GetControlValue("ddbViewYear"));

                // The selected grid key is passed through as is. On return, the grid is reloaded
                // for the selected year.
                objResult = objResult + CallChildApplet(
                    "Welririx.AssetManagement.AssetAnalysis.EditAssetBudgetCategoryApplet",
                    new EventDelegate(ReturnFromCategory),
                    objBudget.AssetBudgetDefinitionKey, ViewYear, SelectedKey);

            }  // if ( objBudget != null )

            // return the result
            return objResult;         

        } // public Result OnUpdCategory()


        /// <summary>
        /// This method is called on return from Category Applet. 
        /// </summary>
        /// <param name="keys">
        /// Keys object that holds the arguement values.
        /// </param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public Result ReturnFromCategory(params object[] keys)
        {
            // initialize the result.
			Result objResult = Result.Success;

			// Load the grid.
			objResult = OnChangeViewYear();

			// Return the result.
			return objResult;

        } // public Result ReturnFromCategory(params object[] keys)


        /// <summary>
        /// Method invoked when the Categories Grid is re-arranged
        /// </summary>
        /// <param name="args">
        /// Argument objects.
        /// </param>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public override Result GridRearrangeClosed(params object[] args)
        {
		    // initialize the result.
			Result objResult = Result.Success;

            // The the Budget Categories Component and update.
            IAssetBudgetCategoryCollection budgetCategories = (IAssetBudgetCategoryCollection)
                this.CompList.GetByID(m_CATEGORIES);

            // When the collection is missing, no save is attempted, but the base handler still
            // runs.
            if (budgetCategories != null)
            {
                // The begin result is overwritten by UpdateAll. Commit and rollback must use the
                // same transaction name as the begin call.
                objResult = budgetCategories.BeginTransaction("SaveOrders");
                objResult = budgetCategories.UpdateAll(null);
                // New orders are committed only if every update succeeded. Otherwise the whole
                // transaction is rolled back.
                if (objResult.IsSuccess)
                    objResult += budgetCategories.CommitTransaction("SaveOrders");
                else
                    objResult += budgetCategories.RollBackTransaction("SaveOrders");
            }

			// This always runs, whether the order save succeeded or not.
			objResult += base.GridRearrangeClosed(args);

            return objResult;

        }  // public Result GridRearrangeClosed(params object [] args)



        /// <summary>
        /// Called when the Category is to be copied.
        /// </summary>
        /// <returns>
        /// A Result object containing the results of the action.
        /// </returns>
        public Result OnCopyCategories()
		{
			// initialize the result.
			Result objResult = Result.Success;

            // Get the Component under the ID Budget Definition.
            IAssetBudgetDefinition objBudget = (IAssetBudgetDefinition)
                this.CompList.GetByID(m_BUDGETDEFN);

            if (objBudget != null)
            {
                // Get the selected View Year.           
                int ViewYear = Welririx.Core.Converter.CastToInt(this.GetControlValue("ddbViewYear"));

                // This returns through ReturnFromCategory, so the grid is reloaded for the
                // selected year after the copy.
                objResult = objResult + CallChildApplet(
                    "Welririx.AssetManagement.AssetAnalysis.CopyBudgetCategoriesApplet",
                    new EventDelegate(ReturnFromCategory),
                    objBudget.AssetBudgetDefinitionKey, ViewYear);


            }  // if ( objBudget != null )

			// return the result
			return objResult;         

		} // public Result OnCopyCategories()

		#endregion

	} // public class AssetBudgetDefinitionViewerApplet
}
