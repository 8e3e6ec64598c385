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
	public class DecisionModelValidationOptions : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.GridColumn intName;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Grid CalcGrid;
		/// <summary>
		/// Read-only alias for CalcGrid, so other code can reach the grid without depending on the
		/// field name; renaming CalcGrid means updating this getter.
		/// </summary>
		public Grid SelectionGrid
		{
			get
			{
				return this.CalcGrid;
			}
		}
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

		private void Page_Load(System.Object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load subscription already exists when base
			// initialisation runs.
			base.OnInit(e);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
