/*
 * Code-behind for the budget definition info viewer page: OnInit sets the header title and hooks
 * an empty Page_Load before deferring to the InfoViewerPage base.
 */
using System;

using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	
	public class AssetBudgetDefinitionViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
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
			this.HeaderTitle = "Budget Definition InfoViewer";
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
