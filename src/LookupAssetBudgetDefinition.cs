using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

using Welririx.UI.Web.Events;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
    /// <summary>
    /// Summary description for LookupAssetBudgetDefinition.
    /// </summary>
    public class LookupAssetBudgetDefinition :
        System.Web.UI.UserControl
    {
        /// <summary>
        /// GroupBox1 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        /// <summary>
        /// ebDescription class.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        /// <summary>
        /// gcContractKey class.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcContractKey;
        /// <summary>
        /// gcID class.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcID;
        /// <summary>
        /// gcDescription class.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcDescription;
        /// <summary>
        /// gcEffective class.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcEffective;
        /// <summary>
        /// gcExpire class.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcExpire;
        /// <summary>
        /// NavigationBar1 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        /// <summary>
        /// button1 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button1;
        /// <summary>
        /// button2 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button2;
        /// <summary>
        /// button3 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button3;
        /// <summary>
        /// button4 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button4;
        /// <summary>
        /// button5 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button5;
        /// <summary>
        /// cbEffOnly class.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbEffOnly;
        /// <summary>
        /// ebCurveID class.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebCurveID;
        /// <summary>
        /// gCurves class.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gCurves;
        /// <summary>
        /// SearchGridLayout1 class.
        /// </summary>
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;



        /// <summary>
        /// Left empty on purpose. InitializeComponent still attaches this handler to Load, so it
        /// stays in the event chain.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
        }

        /// <summary>
        /// OnInit.
        /// </summary>
        /// <param name="e">Event.</param>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The Load handler is wired in InitializeComponent before the base OnInit runs, the
            // same order as the other designer pages.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }


        /// <summary>
        /// LookupAssetBudgetDefinitionApplet is used
        /// to locate Asset Budget Definition records.
        /// </summary>
        public class LookupAssetBudgetDefinitionApplet
            : Welririx.Search.SearchApplet
        {

            /// <summary>
            /// Control to locate Search Page implementation.
            /// </summary>
            protected const string m_PAGE_LOOKUP =
                "/BudgetAnalysis/LookupAssetBudgetDefinition.ascx";

            #region SearchApplet Implementation

            /// <summary>
            /// Initializes the page based on the parameters.
            /// </summary>
            /// <returns>
            /// A <see cref="Welririx.Core.Result"/> object.
            /// </returns>
            public override Welririx.Core.Result InitView()
            {
                // Return the result of base class.
                return base.InitView(false
                    , base.PagePath + m_PAGE_LOOKUP);


            } // public override Result InitView( )
            #endregion

            /// <summary>
            /// Called to delete the current selection.
            /// </summary>
            /// <returns>
            /// A <see cref="Welririx.Core.Result"/> object.
            /// </returns>
            public Welririx.Core.Result OnDeleteBudget()
            {

                // initialize the result.
                Welririx.Core.Result objResult = Welririx.Core.Result.Success;

                // Get the gasd.
                Welririx.UI.Web.Controls.GridState gasd =
                    (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gBudgets");

                // Only in case gasd is not null.
                if (gasd != null)
                {
                    // If nothing is selected then must tell user
                    // there's nothing there.
                    if (gasd.SelectedRows.Count == 0)
                    {
                        // With no rows selected, only a message is shown and nothing is deleted.
                        // With more than one row selected, neither branch runs, so no prompt
                        // appears and Success is still returned.
                        this.OpenMessageBox(
                            LoadLocalString(
                            "SelectBudgetToDelete", "SelectBudgetToDelete"));
                    }
                    else if (gasd.SelectedRows.Count == 1)
                    {
                        // Nothing is deleted here. The delete is deferred to DeleteAnalysisBudget,
                        // which the message box calls back with the pressed button. YES is passed
                        // as the default button, and the callback acts only when it receives YES.
                        this.OpenMessageBox(LoadLocalString("ConfirmBudgetDelete",
                           "ConfirmBudgetDelete"),
                           CmdShowMessageBox.MessageBoxType.YESNO,
                           new EventDelegate(DeleteAnalysisBudget),
                           CmdShowMessageBox.MessageBoxButton.YES
                           );
                    } // else if ( gasd.SelectedRows.Count == 1 )

                } // if ( gasd != null )

                // Return the result.
                return objResult;

            }  // public Result OnDeleteBudget( )

            /// <summary>
            /// Delete the current BudgetDefinition component.
            /// </summary>
            /// <param name="vals"> Parameter.
            /// </param>
            /// <returns>
            /// A <see cref="Welririx.Core.Result"/> object.
            /// </returns>
            public Welririx.Core.Result DeleteAnalysisBudget(params object[] vals)
            {
                // initialize the result.
                Welririx.Core.Result objResult = Welririx.Core.Result.Success;

                // Only if the user pressed the yes button
                if ((vals.Length > 0)
                               &&
                               (vals[0].ToString() ==
                               CmdShowMessageBox.MessageBoxButton.YES.ToString())
                               )
                {
                    // Get the gasd.
                    Welririx.UI.Web.Controls.GridState gasd =
                        (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gBudgets");

                    // Only in case gasd is not null.
                    if (gasd != null)
                    {
                        // retrieve the key from the gasd.
                        int key = Welririx.Core.Converter.CastToInt(gasd.SelectedKey);

                        // create a new AssetBudgetDefinition.
                        IAssetBudgetDefinition objAssetBudgetDefinition =
                            (IAssetBudgetDefinition)this.NewComponent(
                            "Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinition");

                        // command may not work.
                        if (objAssetBudgetDefinition != null)
                        {
                            // set the key.
                            objAssetBudgetDefinition.AssetBudgetDefinitionKey = key;
                            // The key comes from the grid state read again when the callback runs,
                            // not from the earlier OnDeleteBudget call. Loading the record by that
                            // key first makes Delete act on a row that exists at that moment.
                            objResult = objAssetBudgetDefinition.LoadByKey();

                            // A load that succeeds but finds no row skips the delete. No message
                            // is shown in that case, and the load result is what gets returned.
                            if (objResult.IsSuccess && !objResult.IsNoDataFound)
                            {
                                // Delete budget component.
                                objResult = objAssetBudgetDefinition.Delete();
                                // Only a successful delete shows the confirmation and repeats the
                                // search. The search result is added to the delete result with the
                                // + operator, so the caller sees both. A failed delete returns its
                                // result without any message from this method.
                                if (objResult.IsSuccess)
                                {
                                    // Budget Deleted.
                                    this.OpenMessageBox(
                                        Welririx.Core.ServerApplication.Strings.LoadLocalString(
                                        "BudgetDeletedSuccessfully", this));
                                    // Perform the search again.
                                    objResult = objResult + this.PerformSearch();
                                } // if ( objResult.IsSuccess)

                            }  // if ( objResult.IsSuccess && !objResult.IsNoDataFound )

                        } // if ( objAssetBudgetDefinition != null )

                    } // if ( gasd != null )

                } // if vals.Length is proper and the Yes button was pressed.


                // Return the result.
                return objResult;


            }  // public Result DeleteAnalysisBudget( params object[] vals)


        }  // public class LookupAssetBudgetDefinitionApplet : SearchApplet
    }
