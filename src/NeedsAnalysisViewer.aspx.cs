using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
  public class NeedsAnalysisViewer : Welririx.UI.Web.Controls.InfoViewerPage
  { 
    /// <summary>
    /// The title is set here at Load, later than on the two create pages, which set it during
    /// OnInit.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
      HeaderTitle = "Needs Analysis InfoViewer";
    }

    #region Web Form Designer generated code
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
