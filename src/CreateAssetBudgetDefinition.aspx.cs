/*
 * Code-behind for the first view of the create-budget applet; it declares a navigation bar, three
 * buttons and a group area as fields, and OnInit sets the header title and hooks an empty
 * Page_Load before the base init.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.AssetManagement.AssetAnalysis
{
	
	public class CreateAssetBudgetDefinition : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		protected Welririx.UI.Web.Controls.Button button1;

		protected Welririx.UI.Web.Controls.Button button2;
        
		protected Welririx.UI.Web.Controls.GroupArea GACreatePredictiveCurve;

        protected Welririx.UI.Web.Controls.Button button3;
        
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		protected override void OnInit(System.EventArgs e)
		{		
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Create Analysis Budget";
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
