/*
 * Code-behind for the decision model search view. ASP.NET binds the protected fields to the
 * same-named controls: the ID and description filters, an effective-only check box, the gModels
 * result grid with its columns, and the navigation buttons. The class holds no logic.
 * LookupDecisionModelApplet finds gModels and ebDescription by ID and drives searching, cloning
 * and deleting.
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
	///		Summary description for LookupDecisionModel.
	/// </summary>
	public class LookupDecisionModel : System.Web.UI.UserControl
	{
		#region Auto-generated Variables

		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcContractKey;
		protected Welririx.UI.Web.Controls.GridColumn gcID;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcEffective;
		protected Welririx.UI.Web.Controls.GridColumn gcExpire;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button4;
		protected Welririx.UI.Web.Controls.Button button5;
		protected Welririx.UI.Web.Controls.CheckBox cbEffOnly;
		protected Welririx.UI.Web.Controls.EditBox ebModelID;
		protected Welririx.UI.Web.Controls.Grid gModels;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;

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
