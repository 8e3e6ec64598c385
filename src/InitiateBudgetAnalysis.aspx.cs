using System;
using System.ComponentModel;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Initiate Budget Analysis page. The header title and the empty Page_Load handler are set in
	/// InitializeComponent, which runs before base.OnInit.
	/// </summary>
	public class InitiateBudgetAnalysis : Page
	{
		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected GroupArea GACreatePredictiveCurve;
		protected Button button3;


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
			HeaderTitle = "Initiate Budget Analysis";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
