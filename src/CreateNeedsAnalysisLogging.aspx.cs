using System;

namespace Welririx.AssetManagement.AssetAnalysis
{
  public class CreateNeedsAnalysisLogging : Welririx.UI.Web.Controls.Page
  {
    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.Button butOnPreviousButton;
    protected Welririx.UI.Web.Controls.Button butOnBeginButton;
    protected Welririx.UI.Web.Controls.Button butSpacer;
    protected Welririx.UI.Web.Controls.GroupArea GACreateNeedsAnalysis;
    protected Welririx.UI.Web.Controls.Button butCloseButton;

    /// <summary>
    /// Empty, but kept because InitializeComponent subscribes it to Load.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Web Form Designer generated code
    /// <summary>
    /// InitializeComponent must come before base.OnInit so the title and Load handler are set
    /// before base initialization runs.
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
      //Modify the HeaderTitle tag
      HeaderTitle = "Initiate Needs Analysis";
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
  }
}
