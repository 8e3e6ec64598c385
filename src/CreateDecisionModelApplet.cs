/*
 * Creates a new decision model and then offers its info viewer. SetDefaultValues places a fresh
 * model component in CompList under "DecisionModel", and InitView shows the create page.
 * OnSaveDecisionModel reads that same component back, rejects a name that already exists and adds
 * the model, and on success switches to the created page. OpenInfoviewer hands the saved model's
 * key to the info viewer applet.
 */
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;





namespace Welririx.AssetManagement.AssetAnalysis
{
    public class CreateDecisionModelApplet : VisualApplet
    {
        #region Fields and Definitions

        #region Shared Fields and Definitions
        // COMPLIST key
        protected const string m_COMPLIST_MODEL = "DecisionModel";

        // Components
        protected const string m_COMPONENT_MODEL = "Welririx.AssetManagement.AssetAnalysis.DecisionModel";
        protected const string m_APPLET_INFOVIEWER = "Welririx.AssetManagement.AssetAnalysis.DecisionModelInfoViewerApplet";


        // Pages
        protected const string m_PAGE_CREATE = "/DecisionModel/CreateDecisionModel.aspx";
        protected const string m_PAGE_CREATED = "/DecisionModel/DecisionModelCreated.aspx";

        protected const string m_STATE_CURRENT_PAGE = "CurrentPage";

        #endregion
        #endregion





        #region Applet Member Functions

        /// <summary>
        /// The component added here is the one that OnSaveDecisionModel and OpenInfoviewer fetch by
        /// the same CompList key. If NewComponent returns null, nothing is added.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            if (this.CompList != null)
            {

                IDecisionModel oModelComp = (IDecisionModel)this.NewComponent(m_COMPONENT_MODEL);

                if (oModelComp != null)
                {
                    this.CompList.Add(oModelComp, m_COMPLIST_MODEL);
                }
            }

            return result;
        }

        public override Result InitView()
        {
            Result result = Result.Success;

            result = base.InitView();
            if (result.IsSuccess)
            {
                result = this.SetViewPage(this.PagePath + m_PAGE_CREATE);
            }
            return result;
        }

        public Result OnSaveDecisionModel()
        {
            Result result = Result.Success;


            bool bValidationPassed = true;
            // If CompList has no model, the method returns Success and saves nothing.
            IDecisionModel modelComp = (IDecisionModel)this.CompList.GetByID(m_COMPLIST_MODEL);

            if (modelComp != null)
            {
                #region Check for duplicate Name
                // Check for duplicate
                IDecisionModel duplicateModelComp = (IDecisionModel)this.NewComponent(m_COMPONENT_MODEL);

                if (duplicateModelComp != null)
                {
                    duplicateModelComp.Name = modelComp.Name;
                    result = duplicateModelComp.LoadByID();

                    // Only a NoDataFound result counts as a free name. A successful load, or any
                    // other outcome, marks the name as taken and sets a validation message on
                    // EBName.
                    if (!result.IsNoDataFound)
                    {
                        result = result + this.SetValidationMessage("EBName", Welririx.Core.ServerApplication.Strings.LoadLocalString("DuplicateName", this));
                        bValidationPassed = false;
                    }
                }
                #endregion

                if (bValidationPassed)
                {
                    // Set before Add so that the model's child collections are saved along with
                    // it.
                    modelComp.ProcessCollectionsRecursively = true;
                    result = modelComp.Add();
                    if (result.IsSuccess)
                    {
                        // The CurrentPage state entry records the created page.
                        // CleanUpStateSettings clears it again.
                        this.SaveStateValue(m_STATE_CURRENT_PAGE, "DecisionModelCreated.aspx");
                        result = result + this.SetViewPage(this.PagePath + m_PAGE_CREATED);
                    }
                }
            }
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            this.ClearStateValue(m_STATE_CURRENT_PAGE);
            base.CleanUpStateSettings();
        }
        public Result Close()
        {
 	        Result result = Result.Success;    
                          
            // The applet is marked clean before CloseView is called.
            this.IsClean = true;
            result = this.CloseView();
            return result;
        }





        public Result OpenInfoviewer()
        {
            Result result = Result.Success;

            IDecisionModel modelComp = (IDecisionModel)this.CompList.GetByID(m_COMPLIST_MODEL);
            // If CompList has no model, the method returns Success and no viewer is opened.
            if (modelComp == null)
            {
                return result;
            }

            IDecisionModel oDecisionModelComp = (IDecisionModel)this.NewComponent(m_COMPONENT_MODEL);


            string strApplet = m_APPLET_INFOVIEWER;
            // No completion delegate is passed, and the only argument is the model's
            // DecisionModelKey.
            result = this.CallChildApplet(strApplet, null, modelComp.DecisionModelKey);

            return result;
        }


        #endregion

    }
}
