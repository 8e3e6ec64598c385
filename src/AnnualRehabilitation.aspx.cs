/*
 * Sets the page header title and hooks an empty Page_Load handler during initialization, before
 * the base page's own OnInit runs.
 */
using System;

using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class AnnualRehabilitation : Page
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
            this.HeaderTitle = "Create Annual Rehabilitation";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
