/*
 * Abstract code-behind for the rejected needs analysis results view. ASP.NET binds its protected
 * fields to the gResult grid and its key, asset, activity, target year, cost, benefit and
 * cost/benefit columns. Beyond attaching an empty Load handler it has no logic, and being abstract
 * it is used only through a derived class.
 */
using System;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{

	/// <summary>
	///		Summary description for NeedsAnalysisRejectedViewer.
	/// </summary>
	public abstract class NeedsAnalysisRejectedViewer : System.Web.UI.UserControl
	{

		#region Auto-generated Variables

		protected Welririx.UI.Web.Controls.GridColumn gcResultKey;
		protected Welririx.UI.Web.Controls.GridColumn gcAsset;
		protected Welririx.UI.Web.Controls.GridColumn gcActivity;
		protected Welririx.UI.Web.Controls.GridColumn gcTargetYear;
		protected Welririx.UI.Web.Controls.GridColumn gcCost;
		protected Welririx.UI.Web.Controls.GridColumn gcBenefit;
		protected Welririx.UI.Web.Controls.GridColumn gcCostBenefit;
		protected Welririx.UI.Web.Controls.Grid gResult;

		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();

			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
