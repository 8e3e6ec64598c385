namespace Welririx.AssetManagement.AssetAnalysis {
    using System;
    using Welririx.UI.Web.Controls;

    public class CreateNeedsAnalysis : Page {
    
        /// <summary>
        /// Each field is filled from the control with the same ID in the .aspx markup, so rename
        /// both together.
        /// </summary>
        protected NavigationBar NavigationBar1;
        protected Button butOnNextButton;
        protected Button butSpacer;
        protected GroupArea GACreateNeedsAnalysis;
        protected Button butCloseButton;

        protected void Page_Load(object sender, EventArgs e) {

        }
    
        /// <summary>
        /// Wiring runs before base.OnInit, so the title and Load handler are in place before Init
        /// handlers fire.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {    
            this.HeaderTitle = "Initiate Needs Analysis";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
