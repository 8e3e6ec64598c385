using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for PredictiveCurveViewer.
	/// </summary>
	public class PredictiveCurveViewer : InfoViewerPage
	{
		//================================================================================
		//	Controls
		//================================================================================

		#region "Controls"
		
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// Field names must match control IDs in the markup; if one is renamed without the other,
		/// the field stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GroupArea GACreatePredictiveCurve;
		protected Welririx.UI.Web.Controls.Button button3;

		/// <summary>
		/// Left empty, but attached to Load by delegate in InitializeComponent, so private access
		/// is enough.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion

		//================================================================================
		//	Framework Methods
		//================================================================================

		#region "Framework Methods"

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The InfoViewerPage base initializes only after HeaderTitle and the Load handler are
			// set here.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			HeaderTitle = "Predictive Curve InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
