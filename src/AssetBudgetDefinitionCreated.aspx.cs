/*
 * Code-behind for the page the create-budget applet switches to after a new budget definition is
 * added; it declares the page's controls as protected fields, and OnInit sets the header title and
 * attaches an empty Page_Load before the base init runs.
 */
using System;

using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	
	public class AssetBudgetDefinitionCreated : Welririx.UI.Web.Controls.Page
	{
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        protected Welririx.UI.Web.Controls.SubProcessBox SummarySubProcessBox;

        protected Welririx.UI.Web.Controls.Label lbWorkOrderNo;

        protected Welririx.UI.Web.Controls.Label lbWOwithNewActivityMessage;

        protected Welririx.UI.Web.Controls.Label lbWOwithSameActivityMessage;

        protected Welririx.UI.Web.Controls.TextTemplate Texttemplate3;

        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;

        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;

        protected Welririx.UI.Web.Controls.Button button1;

        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		protected override void OnInit(System.EventArgs e)
		{		
			InitializeComponent();
			// Runs after InitializeComponent, so the title and Load handler are already set when
			// the base init starts.
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Create Analysis Budget";
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
