using System;
using System.ComponentModel;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Page used to update a decision model.
	/// </summary>
	public class UpdateDecisionModel : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GroupArea GAUpdateDecisionModel;
		protected Welririx.UI.Web.Controls.Button button3;

		/// <summary>
		/// Does nothing, yet InitializeComponent subscribes it to Load; remove both together or
		/// neither.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the Welririx.UI.Web.Controls.Page Designer.
			//
			InitializeComponent();
			// Runs after InitializeComponent so the title and Load handler are in place before
			// base initialisation.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// set the page title
			this.HeaderTitle = "Update Decision Model";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
