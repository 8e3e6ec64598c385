using System;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;

namespace Welririx.AssetManagement.AssetAnalysis
{
  public class CreatePredictiveCurve : Welririx.UI.Web.Controls.Page
  {
    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.EditBox ebDescription;
    protected Welririx.UI.Web.Controls.Button button1;
    protected Welririx.UI.Web.Controls.Button button2;
    protected Welririx.UI.Web.Controls.GroupArea GACreatePredictiveCurve;
    protected Welririx.UI.Web.Controls.Button button3;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Web Form Designer generated code
    override protected void OnInit(EventArgs e)
    {
      // The Load handler and header title are set up before the base class initializes the page.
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
      //Modify the HeaderTitle tag
      HeaderTitle = "Create Predictive Curve";
      this.Load += new System.EventHandler(this.Page_Load);

    }
    #endregion


  }
}
