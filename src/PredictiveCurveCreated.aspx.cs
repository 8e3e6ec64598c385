using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for PredictiveCurveCreated.
	/// </summary>
	public class PredictiveCurveCreated : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// ASP.NET assigns these fields from the markup controls whose IDs match the field names,
		/// so names must match.
		/// </summary>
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

		/// <summary>
		/// Private is enough because it is attached through an explicit delegate, not found by
		/// name.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Runs last so the page ID, title and Load handler are set before base initialization.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "PredictiveCurveCreated";
			HeaderTitle = "Predictive Curve Created";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
