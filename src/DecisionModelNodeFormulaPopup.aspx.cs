using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Page that hosts the grid from which a decision node formula is picked.
	/// </summary>
	public class DecisionModelNodeFormulaPopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.GridColumn intName;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Grid CalcGrid; 

        /// <summary>
        /// Exposes the grid so callers can read the user's selection from it.
        /// </summary>
        public Welririx.UI.Web.Controls.Grid SelectionGrid
        {
            get
            {
                return CalcGrid;
            }
        }

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the header title and Load handler are
			// in place when base initialisation runs.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			HeaderTitle = "Select Decision Node Formula";
			Load += new System.EventHandler(Page_Load);
		
		}
	}
}
