using System;
using System.Xml.XPath;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Forms;
using Welririx.Core;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	///		Summary description for BudgetAnalysisViewerInfo.
	/// </summary>
	public abstract class BudgetAnalysisViewerInfo : System.Web.UI.UserControl
	{
		/// <summary>
		/// Each protected field is set by ASP.NET from the control in the .ascx markup whose ID
		/// matches its name. Renaming a field without the markup leaves it null at run time.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcFeatKey;
		protected Welririx.UI.Web.Controls.GridColumn gcFeatureType;
		protected Welririx.UI.Web.Controls.GridColumn gcFeatureCode;
		protected Welririx.UI.Web.Controls.GridColumn gcFeatureKey;
		protected Welririx.UI.Web.Controls.Grid gFeature;
		protected Welririx.UI.Web.Controls.GridColumn gcDesc;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcGroupKey;
		protected Welririx.UI.Web.Controls.Grid gAssetGroups;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Handlers are wired before base.OnInit raises Init, so Page_Load is subscribed before
			// Load fires.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
