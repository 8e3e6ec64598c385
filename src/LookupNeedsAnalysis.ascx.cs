/*
 * Code-behind for the needs analysis search view. ASP.NET binds the protected fields to the
 * same-named controls: the ID and description filters, the gAnalysis result grid with key, ID,
 * description and date columns, and the search, print, spacer, clear and close buttons. The class
 * has no logic; LookupNeedsAnalysisApplet finds gAnalysis by ID to delete the selected analysis.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Interface;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Search;
using Converter = Welririx.UI.Web.Converter;

namespace Welririx.AssetManagement.AssetAnalysis
{

	/// <summary>
	///		Summary description for LookupNeedsAnalysis.
	/// </summary>
	public class LookupNeedsAnalysis : System.Web.UI.UserControl
	{

		#region Auto-generated Variables

		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebNeedAnalysisID;
		protected Welririx.UI.Web.Controls.GridColumn gcNeedsAnalysisKey;
		protected Welririx.UI.Web.Controls.GridColumn gcID;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcDate;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.Grid gAnalysis;
		protected Welririx.UI.Web.Controls.SearchGridLayout sglNeedsAnalysis;

		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// The empty Load handler is attached before the base control initializes.
			InitializeComponent();

			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
