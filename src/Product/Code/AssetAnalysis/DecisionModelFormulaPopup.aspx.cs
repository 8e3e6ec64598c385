using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.Core;
using Welririx.Utility;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
    public partial class DecisionModelNodeFormulaPopup : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }


        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);

        }

        private void InitializeComponent()
        {
            HeaderTitle = "Select Decision Node Formula";
            this.Load += new System.EventHandler(this.Page_Load);

        }
    }
}
