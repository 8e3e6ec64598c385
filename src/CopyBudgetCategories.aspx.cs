using System;
using System.ComponentModel;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Copy Categories page. ASP.NET binds the protected control fields by ID. InitializeComponent
	/// sets the header title and subscribes the empty Page_Load before base.OnInit runs.
	/// </summary>
	public class CopyBudgetCategories : Page
	{
		protected Grid gAssocAssets;
		protected Button button1;
		protected Button button2;
		protected EditBox ebIndicator;
		protected EditBox ebLowValue;
		protected EditBox ebHighValue;
		protected EditBox ebUOM;
		protected GroupBox gbPerfInds;
		protected RadioButtonArray rbaCreateWO;
		protected Label Label1;
		protected EditBox ebActivity;
		protected NavigationBar NavigationBar1;

	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			HeaderTitle = "Copy Categories";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
