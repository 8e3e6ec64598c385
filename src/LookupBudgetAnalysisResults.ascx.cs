using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// User control with the search fields, grid and buttons for budget analysis results. ASP.NET
	/// binds its protected fields by control ID. It sets no header title. InitializeComponent only
	/// subscribes the empty Page_Load, and it runs before base.OnInit.
	/// </summary>
	public class LookupBudgetAnalysisResults : System.Web.UI.UserControl
	{
		protected GroupBox GroupBox1;
		protected EditBox ebDescription;
		protected GridColumn gcContractKey;
		protected GridColumn gcID;
		protected GridColumn gcDescription;
		protected GridColumn gcEffective;
		protected GridColumn gcExpire;
		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected Button button4;
		protected Button button5;
		protected CheckBox cbEffOnly;
		protected EditBox ebCurveID;
		protected Grid gCurves;
		protected SearchGridLayout SearchGridLayout1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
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
		#endregion
	}
}
