using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// This page is the InfoViewer for the Result Activity.
	/// </summary>
	public class ResultActivityInfoViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GroupArea GACreateResultActivity;
		protected Welririx.UI.Web.Controls.Button button3;

		/// <summary>
		/// Empty, but InitializeComponent subscribes it to Load; deleting it means deleting that
		/// subscription as well.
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
			// Called after InitializeComponent, so HeaderTitle and the Load handler are already
			// set when base initialisation runs.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// set the page title
			this.HeaderTitle = "Result Activity InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
