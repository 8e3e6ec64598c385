/*
 * Takes the user through creating a budget definition. SetDefaultValues puts a new definition
 * component into the component list under the AssetBudgetDefinition ID, and OnSaveBudget and
 * OpenInfoviewer fetch that same component by that ID. InitView shows the create page.
 * OnSaveBudget validates the page, rejects a name that an existing definition already uses, adds
 * the definition and switches to the created page. OpenInfoviewer opens the viewer applet with the
 * definition's key.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class CreateAssetBudgetDefinitionApplet : VisualApplet 
	{
		//assetbudgetdefinition	
		protected const string m_BGTDEFN = "AssetBudgetDefinition";
		protected const string m_PAGE_CREATE = "/BudgetAnalysis/CreateAssetBudgetDefinition.aspx";
		protected const string m_PAGE_CREATED = "/BudgetAnalysis/AssetBudgetDefinitionCreated.aspx";

		protected override Core.Result SetDefaultValues()
		{
			Core.Result res = Core.Result.Success;
			res = base.SetDefaultValues();

			// If the component list or the new component is missing, nothing is registered, and
			// the save and viewer methods do nothing when GetByID gives null.
			if (this.CompList != null)
			{
				IAssetBudgetDefinition oBdgtDefn = (IAssetBudgetDefinition)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinition");
				if (oBdgtDefn != null)
				{	
					this.CompList.Add(oBdgtDefn, m_BGTDEFN);
				}
			}

			return res;
		}

		public override Core.Result InitView()
		{
			Core.Result res = Core.Result.Success;

			res += base.InitView();

			if (res.IsSuccess)
			{
				res += this.SetViewPage(this.PagePath + m_PAGE_CREATE);
			}

			return res;
		}

        public Core.Result OnSaveBudget()
        {
            Core.Result res = Core.Result.Success;
            bool bOk = true;
            IAssetBudgetDefinition assetBD = (IAssetBudgetDefinition)this.CompList.GetByID(m_BGTDEFN);

            if (assetBD != null)
            {
                if (this.ValidatePageControls())
                {

                    //Is a new ID being used?
                    IAssetBudgetDefinition assetTestID = (IAssetBudgetDefinition)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinition");
                    if (assetTestID != null)
                    {
                        assetTestID.Name = assetBD.Name;
                        // Assigned rather than added, so the result reflects only this lookup; a
                        // failed lookup leaves bOk true but still blocks the Add below.
                        res = assetTestID.LoadByID();

                        if (res.IsSuccess && !res.IsNoDataFound)
                        {
                            //Display a warning message that the ID is already used
                            string msg = "DuplicateID";
                            this.SetValidationMessage("EBName", this.LoadLocalString(msg, msg));
                            bOk = false;
                        }
                    }
                    if (bOk && res.IsSuccess)
                    {
                        assetBD.ProcessCollectionsRecursively = true;

                        // Add's result replaces the lookup result, so the method reports the save
                        // outcome.
                        res = assetBD.Add();

                        if (res.IsSuccess)
                        {
                            //SET View 
                            res += (this.SetViewPage(this.PagePath + m_PAGE_CREATED));
                        }
                    }
                }

            }

            return res;
        }

        public Core.Result OpenInfoviewer()
        {
            Core.Result res = Core.Result.Success;

            IAssetBudgetDefinition assetBD = (IAssetBudgetDefinition)this.CompList.GetByID(m_BGTDEFN);
            if (assetBD != null)
            {
                res = this.OpenApplet("Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinitionViewerApplet", assetBD.AssetBudgetDefinitionKey);
            }

            return res;

        }
	}
	
}
