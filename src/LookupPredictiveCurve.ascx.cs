/*
 * Lookup user control for predictive curves. It declares fields for the ID and description edit
 * boxes, an effective-only check box, buttons, and a results grid with its columns. It wires only
 * an empty load handler and has no logic of its own.
 */
using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.AssetAnalysis
{
  /// <summary>
  /// Derives from the plain UserControl rather than the Welririx page class, so HeaderTitle is not
  /// set here.
  /// </summary>
  public class LookupPredictiveCurve : System.Web.UI.UserControl
  {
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
    protected Welririx.UI.Web.Controls.EditBox ebCurveID;
    protected Welririx.UI.Web.Controls.Grid gCurves;
    protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Web Form Designer generated code
    /// <summary>
    /// InitializeComponent runs before base.OnInit, so the empty Page_Load handler is attached
    /// before the base initialization runs.
    /// </summary>
    override protected void OnInit(System.EventArgs e)
    {
      InitializeComponent();

      //- OnInit is used to read web-controls contents
      base.OnInit(e);
    }
		
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {    
      this.Load += new System.EventHandler(this.Page_Load);

    }
    #endregion
  }
}
