/*
 * Code-behind for the decision model creation page. It sets the header title and hooks an empty
 * Page_Load handler, and ASP.NET fills the protected fields from the markup controls whose IDs
 * match their names.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.UI.Web.Controls;


namespace Welririx.AssetManagement.AssetAnalysis
{
    public class CreateDecisionModel : Welririx.UI.Web.Controls.Page
    {
        protected NavigationBar NavigationBar1;
        protected EditBox ebDescription;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected GroupArea GACreateDecisionModel;
        protected Welririx.UI.Web.Controls.Button button3;

        private void Page_Load(object sender, EventArgs e)
        {

        }


        protected override void OnInit(EventArgs e)
        {
            // The title and the Load handler are set before base.OnInit runs its own
            // initialisation.
            this.InitializeComponent();
            base.OnInit(e);

        }

        private void InitializeComponent()
        {
            HeaderTitle = "Create Decision Model";
            this.Load += new System.EventHandler(this.Page_Load);

        }
    }
}
