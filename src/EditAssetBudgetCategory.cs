using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Events;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for EditAssetBudgetCategory.
	/// </summary>
	public class EditAssetBudgetCategory : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// gAssocAssets class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gAssocAssets;
		/// <summary>
		/// button1 class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button button1;
		/// <summary>
		/// button2 class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button button2;
		/// <summary>
		/// ebIndicator class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox	ebIndicator;
		/// <summary>
		/// ebLowValue class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox	ebLowValue;
		/// <summary>
		/// ebHighValue class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox	ebHighValue;
		/// <summary>
		/// ebUOM class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox	ebUOM;
		/// <summary>
		/// gbPerfInds class.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbPerfInds;
		/// <summary>
		/// rbaCreateWO class.
		/// </summary>
		protected Welririx.UI.Web.Controls.RadioButtonArray rbaCreateWO;
		/// <summary>
		/// Label1 class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label Label1;
		/// <summary>
		/// ebActivity class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebActivity;
		/// <summary>
		/// NavigationBar1 class.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

	
		/// <summary>
		/// Attached to Load by InitializeComponent; it has no work of its own.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the header title and the Load handler
		/// are in place before the base page initializes.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
            		base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            base.HeaderTitle = "Edit Category";
                    
		    this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}

    /// <summary>
    /// EditAssetBudgetCategory Applet used by the Asset Budget Definition Viewer Applet
    /// </summary>
    public class EditAssetBudgetCategoryApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// Component Name Mapping for AssetBudgetCategory.
        /// </summary>
        protected const string m_CATEGORY = "AssetBudgetCategory";

        /// <summary>
        /// Initializes the component when the Applet is used for the
        /// first time.
        /// </summary>
        /// <returns>
        /// A <see cref="Welririx.Core.Result"/> object.
        /// </returns>
        protected override Result SetDefaultValues()
        {
            // initialize the result.
            Result objResult = Result.Success;

            // An exception leaves objResult unchanged, so the caller receives whatever was
            // assigned before the throw, and the error goes to OpenErrorBox instead.
            try
            {
                // Base method should be invoked first.
                objResult = base.SetDefaultValues();

                // Remove all previous components.
                if (this.CompList != null)
                    this.CompList.Clear();

                // Add the default component AssetBudgetCategory.
                this.CompList.Add(this.NewComponent(
                    "Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory"
                    , this.Context.CurrentUser)
                    , m_CATEGORY);

            } // try
            catch (Exception e)
            {
                // The exception is reported in the error box and not rethrown.
                OpenErrorBox(e);
            } // catch

            // Return the result.
            return objResult;


        }  // protected override Result SetDefaultValues()


        /// <summary>
        /// Save the current values in the collection.
        /// </summary>
        /// <param name="final">
        /// If <b>true</b> message correspond to a page redirect.
        /// </param>
        protected override void SaveStateSettings(bool final)
        {
            // Save the Flag whether IsAdd.
            SaveStateValue("_IsAdd", m_IsAdd);

            // Save the View year.
            SaveStateValue("_ViewYear", m_ViewYear);

            // Save the BudgetKey.
            SaveStateValue("_BudgetKey", m_BudgetKey);

            // Save the CategoryKey.
            SaveStateValue("_CategoryKey", m_CategoryKey);

            // Call base ChildVisualApplet SaveStateSettings
            base.SaveStateSettings(final);

        }  // protected override void SaveStateSettings(bool final)



        /// <summary>
        /// Retrieve the current values from the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="Welririx.Core.Result"/> object.
        /// </returns>
        protected override Result RetrieveStateSettings()
        {
            // Get the Flag whether IsAdd.
            this.m_IsAdd = (bool)GetStateValue("_IsAdd");

            // Get the View year.
            this.m_ViewYear = (int)GetStateValue("_ViewYear");

            // Get the current BudgetKey.
            this.m_BudgetKey = (int)GetStateValue("_BudgetKey");

            // Get the current CategoryKey.
            this.m_CategoryKey = (int)GetStateValue("_CategoryKey");

            // Call base ChildVisualApplet.
            return base.RetrieveStateSettings();

        }  // protected override Result RetrieveStateSettings()


        /// <summary>
        /// Clean up the State Settings saved.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Call base ChildVisualApplet.
            base.CleanUpStateSettings();
            // These keys must match the ones written in SaveStateSettings and read in
            // RetrieveStateSettings; the base cleanup runs first.
            this.ClearStateValue("_IsAdd");
            this.ClearStateValue("_ViewYear");
            this.ClearStateValue("_BudgetKey");
            this.ClearStateValue("_CategoryKey");

        }  // protected override void CleanUpStateSettings()



        /// <summary>
        /// Called to Initialize the Edit Asset Budget Category screen
        /// </summary>
        /// <param name='BudgetKey'>Given Budget Definition</param>
        /// <param name='ViewYear'>Given View Year</param>
        /// <param name='CatKey'>Given Category Key</param>
        /// <returns>
        /// A <see cref="Welririx.Core.Result"/> object.
        /// </returns>
        public Result InitView(int BudgetKey, int ViewYear, int CatKey)
	    {
            // Get the Component under the ID AssetBudgetCategory..
            IAssetBudgetCategory objCategory =
                (IAssetBudgetCategory)this.CompList.GetByID(m_CATEGORY);


            // initialize the result.
            Result objResult = Result.Success;

            // Proceed only when the objCategory is not null.
            if (objCategory != null)
            {
                // New Category Key value defaults to 1.
                if (CatKey > 1)
                {
                    // Add Flag set to false
                    m_IsAdd = false;

                    // Seach by the Catagory key and load.
                    objCategory.AssetBudgetCategoryKey = CatKey;
                    // The load result is kept, and the OpenModalWindow result is added to it
                    // below; the window opens whatever the load returned.
                    objResult = objCategory.LoadByKey();
                }
                else
                {
                    // Add the new Category.
                    objCategory.BudgetYear = ViewYear;

                    // Add Flag set to True
                    m_IsAdd = true;

                } // else of if ( CatKey > 1 )


                // Save the settings in the local variable.
                m_BudgetKey = BudgetKey;
                // These fields are what SaveStateSettings stores and RetrieveStateSettings
                // restores, and OnSaveCategory reads m_IsAdd and m_BudgetKey from them.
                m_ViewYear = ViewYear;
                // In add mode CatKey is stored as passed, so it is 1 or less here.
                m_CategoryKey = CatKey;

                // Modal view on the EditAssetBudgetCategory.aspx
                objResult += OpenModalWindow(this.PagePath + "/BudgetAnalysis/EditAssetBudgetCategory.aspx"
                    , 650, 386
		            , LoadLocalString("BudgetCategory", "BudgetCategory"));

            } // if ( objCategory != null )

            // Return the result
            return objResult;

        } // public Result InitView( int BudgetKey, int ViewYear, int CatKey )


        /// <summary>
        /// Called when the OK button clicked
        /// </summary>
        /// <returns>
        /// A <see cref="Welririx.Core.Result"/> object.
        /// </returns>
        public Result OnSaveCategory()
        {
            // initialize the result.
            Result objResult = Result.Success;

            // Initially the Category record is OK!.
            bool IsOKToSave = true;


            // Get the Component under the ID Category.
            IAssetBudgetCategory objCategory =
                (IAssetBudgetCategory)this.CompList.GetByID(m_CATEGORY);



            // Proceed Only when the objCategory is not null.
            if (objCategory != null)
            {
                // If the Event Handler name is not spaces, then
                // try to query the data base
                if (objCategory.FundingFormula.HandlerDisplayName.Trim() == "")
                {
                    // Event Handler name is Spaces, Empty the Funding Formula
                    objCategory.FundingFormula.Clear();
                }
                else
                {
                    // Event Handle name is not blank, Query the DB
                    objCategory.FundingFormula.LoadByID();
                }


                // Validate all the controls before saving.
                if (this.ValidatePageControls() == true)
                {
                    // Add the new category record.
                    if (m_IsAdd)
                    {
                        // Create a new Budget Category component.
                        IAssetBudgetCategory objCategoryLoad =
                            (IAssetBudgetCategory)this.NewComponent(
                            "Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory");

                        // Proceed only when the Budget component is not null.
                        if (objCategoryLoad != null)
                        {
                            // Check for duplicate name 
                            objCategoryLoad.Name = objCategory.Name;

                            // Set the Asset Budget Definition and Year.
                            objCategoryLoad.AssetBudgetDefinition.AssetBudgetDefinitionKey = m_BudgetKey;
                            // The name lookup is scoped to this budget definition and year. In add
                            // mode any match counts as a duplicate, because the new record has no
                            // key to compare against.
                            objCategoryLoad.BudgetYear = objCategory.BudgetYear;

                            // Attempt to load the Budget Category.
                            objResult = objCategoryLoad.LoadByID();

                            // If any other record was retrieved other than the current 
                            if (objResult.IsSuccess && !objResult.IsNoDataFound)
                            {
                                // duplicate Budget Category Found
                                IsOKToSave = false;

                                // Set the validation error stating the category already exists.
                                string errorMessage = "DuplicateName";
                                // The message is attached to the EBName control, and the resource
                                // key doubles as the fallback text.
                                SetValidationMessage("EBName",
                                    LoadLocalString(errorMessage, errorMessage));

                            } // end of if ( objResult.IsSuccess && !objResult.IsNoDataFound )
                        }  // if ( objCategoryLoad != null ).


                        // objResult still holds the LoadByID result, or Success if no lookup
                        // component was created, and the Add result is combined with it.
                        if (IsOKToSave)
                        {
                            // Set the Asset Budget Definition and Year.
                            objCategory.AssetBudgetDefinition.AssetBudgetDefinitionKey = m_BudgetKey;

                            // Now Create a new Category record.
                            objResult = objResult + objCategory.Add();

                        }  // IsOKToSave

                    }
                    // Edit Mode.
                    else
                    {
                        // Create a new Category component and load.
                        IAssetBudgetCategory objCategoryLoad =
                            (IAssetBudgetCategory)this.NewComponent(
                            "Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory");

                        // Proceed only when the Budget component is not null.
                        if (objCategoryLoad != null)
                        {
                            // Check for duplicate name 
                            objCategoryLoad.Name = objCategory.Name;

                            // Set the Asset Budget Definition and Year.
                            objCategoryLoad.AssetBudgetDefinition.AssetBudgetDefinitionKey =
                                objCategory.AssetBudgetDefinition.AssetBudgetDefinitionKey;
                            // Edit mode takes the definition key already loaded on the category,
                            // not m_BudgetKey. A match counts as a duplicate only when its key
                            // differs from the record being edited, so keeping the same name
                            // passes.
                            objCategoryLoad.BudgetYear = objCategory.BudgetYear;

                            // Attempt to load the Budget.
                            objResult = objCategoryLoad.LoadByID();

                            // If any other record was retrieved other than the current 
                            if (objResult.IsSuccess && !objResult.IsNoDataFound
                                && objCategoryLoad.AssetBudgetCategoryKey !=
                                            objCategory.AssetBudgetCategoryKey)
                            {
                                // duplicate Budget Category Found
                                IsOKToSave = false;

                                // Set the validation error stating the category already exists.
                                string errorMessage = "DuplicateName";
                                // Same message as add mode, attached to EBName, so the modal stays
                                // open because IsOKToSave is false.
                                SetValidationMessage("EBName",
                                    LoadLocalString(errorMessage, errorMessage));

                            } // end of if ( objResult.IsSuccess && !objResult.IsNoDataFound )
                        }  // if ( objCategoryLoad != null ).


                        // Update is combined with the LoadByID result in the same way as Add.
                        if (IsOKToSave)
                        {
                            // Update the budget category component.
                            objResult += objCategory.Update();

                        }  // if ( IsOKToSave )


                    } // else of if ( m_IsAdd)	

                   

                    // if there has been no failure, close the open window.
                    if (IsOKToSave && objResult.IsSuccess)
                    {
                        // Close the window.
                        objResult += CloseModalView();

                    }  // if ( objResult.IsSuccess )

                } // if ( ValidatePageControls == true )

            }  // if objCategory != null ).



            // Finally return the result.
            return objResult;

        }  // public Result OnSaveCategory()


        /// <summary>
        /// Called to Retrieve the Event Handler name.
        /// </summary>
        /// <returns>
        /// A <see cref="Welririx.Core.Result"/> object.
        /// </returns>
        public Result GetEventHandler()
        {
            // initialize the result.
            Result objResult = Result.Success;

            // attempt to get the event handler key.
            string eventHandlerKey = "";
			// The key is fixed, so the check below always passes. It is also the value handed to
			// the child applet, whose selection comes back through AddEventHandler.
			eventHandlerKey = "FundingFormula";

            // if the event handler key is not null or empty, get the corresponding
            // data
            if ((eventHandlerKey != null) && (eventHandlerKey.Trim() != ""))
            {
                // EventDelegate to handle the event
                Welririx.UI.Web.Events.EventDelegate myEvent
                    = new EventDelegate(AddEventHandler);

                // Call the Event Names Child Applet.
                objResult = CallChildApplet(
                    "Welririx.AssetManagement.EventNamesApplet"
                    , myEvent
                    , "Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory", eventHandlerKey
                    );
            }

            // Return the result.
            return objResult;

        }  // public Result GetEventHandler()



        /// <summary>
        /// Event Handler for the child applet.
        /// </summary>
        /// <param name="vals">
        /// Object containing arguements.
        /// </param>
        /// <returns>
        /// A <see cref="Welririx.Core.Result"/> object.
        /// </returns>
        public Result AddEventHandler(params object[] vals)
        {
            // initialize the result.
            Result objResult = Result.Success;

            // proceed only when the number of argument is at least one.
            if (vals.Length > 0)
            {
                // came back from Event Handler selection, check if states are single
                Welririx.UI.Web.Controls.GridState objGridState = (Welririx.UI.Web.Controls.GridState)vals[0];

                // Get the Component under the ID AssetBudgetCategory..
                IAssetBudgetCategory objCategory =
                    (IAssetBudgetCategory)this.CompList.GetByID(m_CATEGORY);


                // Proceed only when the objCategory is not null.
                if (objCategory != null)
                {
                    // set the Event Handler key.
                    objCategory.FundingFormula.HandlerKey =
                        int.Parse((string)objGridState.SelectedRows[0].Cells.GetByInternalColumnID(
                        "gridHandlerKey").Value);

                    // Get the event handler name.
                    objResult =
                        objCategory.FundingFormula.Load();

                } // if ( objCategory != null )

            } // if ( vals.Length > 0 )


            // Return the result.
            return objResult;

        }  // public Result AddEventHandler( params object [] vals)


        #region Class Members

        /// <summary>
        /// Flag to indicate whether the modified is new or existing.
        /// </summary>
        protected bool m_IsAdd = true;

        /// <summary>
        /// View Year.
        /// </summary>
        protected int  m_ViewYear = 1;

        /// <summary>
        /// BudgetKey.
        /// </summary>
        protected int  m_BudgetKey = 1;

        /// <summary>
        /// CategoryKey.
        /// </summary>
        protected int  m_CategoryKey = 1;

        #endregion

    } // public class EditAssetBudgetCategoryApplet
}
