using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Forms;
using Welririx.Core;
using Welririx.AssetManagement.BatchProcessing.Tasks.BudgetAnalysis;
	
namespace Welririx.AssetManagement.BudgetAnalysis
{
	/// <summary>
	///		Summary description for TaskManagerBudgetAnalysis.
	/// </summary>
	public class TaskManagerBudgetAnalysis : System.Web.UI.UserControl
	{
		/// <summary>
		/// This empty handler is wired in InitializeComponent and runs on every Load of the
		/// control.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Subscribing comes before base.OnInit raises Init.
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
