namespace Welririx.AssetManagement.AssetAnalysis
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Error;
	using Welririx.Core.Statistics;
	using Welririx.Core.System;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using System.Resources;

	/// <summary>
	/// This page hosts the result node info viewer; its header title comes from
	/// InitializeComponent.
	/// </summary>
	public class ResultNodeInfoViewer : InfoViewerPage
	{
        protected NavigationBar NavigationBar1;
        protected EditBox ebDescription;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected GroupArea GACreateDecisionModel;
        protected Welririx.UI.Web.Controls.Button button3;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}


		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent has to run before this call so that HeaderTitle and the Load
			// handler are set before the base page initialises.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			HeaderTitle = "Result Node InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
