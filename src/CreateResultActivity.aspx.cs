using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for CreateResultActivity.
	/// </summary>
	public class CreateResultActivity : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// These fields bind to markup controls with the same ID. A renamed field stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GroupArea GACreateResultActivity;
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
			// HeaderTitle is set inside InitializeComponent, so it is already in place when
			// base.OnInit raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Create Result Activity";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
