using System.Web;
using Welririx.Core;
using Welririx.Core.UserProfile;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Services;
using Welririx.UI.Web.Util;
using Welririx.Common.Components;
using Welririx.Utility.Schema;
using Welririx.Search;
using Welririx.Search.Interface;
using Welririx.AssetManagement.Interface;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.AssetAnalysis
{
    /// <summary>Popup applet for selecting a Budget Analysis</summary>
    public class BudgetAnalysisPopupApplet : SearchApplet
    {
        #region applet properties
        /// <summary>Gets the path and file name for ascx file</summary>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/Reports/BudgetAnalysisPopup.ascx";
            }
        }
        #endregion

        /// <summary>Initialize the view for this Applet.</summary>
        /// <returns>Welririx.Core.Result value</returns>
        public override Result InitView()
        {
            return base.InitView(true, true, this.PageUrl);
        }

        /// <summary>Initialize View with the multi select setting</summary>
        /// <param name="bMultiSelect">whether the grid allows selecting several rows</param>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>
        public Result InitView(bool bMultiSelect)
        {
            Result myResult = Result.Success;

            // Saved before InitView so InitialLoad can read it and apply it to the grid; setting
            // it afterwards would have no effect on this load.
            this.SaveStateValue("MULTI_SELECT", bMultiSelect);
            myResult = InitView();
            return myResult;
        }

        /// <summary>Clean up all session variables</summary>
        protected override void CleanUpStateSettings()
        {
            // Cleared so the selection mode does not carry over into a later opening that does not
            // pass the flag.
            this.ClearStateValue("MULTI_SELECT");
            base.CleanUpStateSettings();
        }

        /// <summary>First called during applet load, loads some initial values</summary>
        /// <returns>Welririx.Core.Result object representing success or failure</returns>
        protected override Result InitialLoad()
        {
            Result myResult = Result.Success;
            myResult = base.InitialLoad();
            if (myResult.IsSuccess)
            {
                // The flag is only present when the applet was opened through InitView(bool);
                // otherwise the grid keeps its own selection mode.
                if (this.GetStateValue("MULTI_SELECT") != null)
                {
                    bool bMultiSelect = (bool)this.GetStateValue("MULTI_SELECT");
                    Grid grid = (Grid)this.FindControl("gBudgetAnalysis");
                    // If the grid control is not found, the flag is ignored silently.
                    if (grid != null)
                    {
                        grid.MultiSelect = bMultiSelect;
                    }
                }
            }

            return myResult;
        }
    }
}
