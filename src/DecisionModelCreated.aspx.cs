/*
 * Code-behind for a confirmation page that shows a work order number, two message labels and three
 * text templates inside a group box. It has no load logic of its own, so what it shows comes from
 * these controls and the base page.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class DecisionModelCreated : Welririx.UI.Web.Controls.Page
	{
		#region Auto-generated Variables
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
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// Runs before base.OnInit so the page ID, header title and Load handler are already
			// set when the base page initializes.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ID = "DecisionModelCreated";
			this.HeaderTitle = "Decision Model Created";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
