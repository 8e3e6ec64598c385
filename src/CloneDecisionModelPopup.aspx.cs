using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for CloneDecisionModelPopup.
	/// </summary>
	public class CloneDecisionModelPopup : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// These fields are bound by ID to controls in the .aspx markup. A name that no longer
		/// matches an ID leaves its field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GroupArea GAUpdateDecisionModel;
		protected Welririx.UI.Web.Controls.Button button3;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// OnInit method.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run before Init is raised.
			base.OnInit(e);
		}
		/// <summary>
		/// InitializeComponent method.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
