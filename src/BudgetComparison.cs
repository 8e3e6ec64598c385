/*
 * Web form page that sets its header title to "Budget Comparison Report" during initialization and
 * hooks up an empty load handler.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class BudgetComparison : Welririx.UI.Web.Controls.Page
	{

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.HeaderTitle = "Budget Comparison Report";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
