/*
 * Task-configuration applet for needs analysis that satisfies ITaskApplet with pass-through
 * behaviour. PageUrl is built from PagePath, the NeedsAnalysis folder and TaskConfigPageName.
 * Every InitViewEx overload ends in a base InitViewEx call and ignores its config,
 * inspection-source and task-key arguments. TaskConfig reads as null and discards writes, and the
 * remaining methods return Success without doing any work.
 */
using System;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using Welririx.Core.Data;
using Welririx.Core.DataAccess;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.BatchProcessing;

namespace Welririx.AssetManagement.AssetAnalysis
{
    [Serializable()]
    public class TaskManagerNeedsAnalysisApplet : Welririx.UI.Web.ContainedVisualApplet, ITaskApplet
    {
        #region ITaskApplet Implementation

        private string m_TaskConfigPageName = "TaskManagerNeedsAnalysis.ascx";
        /// <summary>
        /// For example, a PagePath of /App gives /App/NeedsAnalysis/TaskManagerNeedsAnalysis.ascx.
        /// </summary>
        override protected string PageUrl { get { return PagePath + "/NeedsAnalysis/" + TaskConfigPageName; } }
        public string TaskConfigPageName { get { return m_TaskConfigPageName; } }

        public string TaskConfig
        {
            // Always null; assigned values are dropped.
            get { return null; }
            set {}
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        protected override Result SetDefaultValues()
        {
            return base.SetDefaultValues();
        }

        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result l_result = Result.Success;

            l_result = base.InitViewEx(key, ucc);

            return l_result;
        }

        public override Result InitViewEx(object key, UserControlContainer ucc, string sInspectionSource)
        {
            Result l_result = Result.Success;

            // sInspectionSource is ignored, and the call goes to the two-argument base overload.
            l_result = base.InitViewEx(key, ucc);

            return l_result;
        }

        public Result InitViewEx(object key, string id, string sConfig)
        {
            Result l_result = Result.Success;

            // sConfig is ignored; only key and id reach the base.
            l_result = base.InitViewEx(key, id);

            return l_result;
        }

        public Result InitViewEx(object key, string id, string sConfig, string sInspectionSource)
        {
            Result l_result = Result.Success;
            // l_result is Success at this point, so the base call always runs.
            if (l_result.IsSuccess)
            {
                l_result += base.InitViewEx(key, id);
            }
            return l_result;
        }

        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            // taskKey is ignored, and the call is forwarded to the three-argument overload.
            return InitViewEx(p_Key, p_Id, p_sConfig);
        }

        protected override Result InitialLoad()
        {
            // Returns Success without calling base.InitialLoad.
            Result l_result = Result.Success;

            return l_result;
        }
        #endregion

        public override Result OnValidate()
        {
            Result l_result = Result.Success;

            return l_result;
        }
        #region Private Methods

        private Result SetFieldValues()
        {
            Result l_result = Result.Success;

            return l_result;
        }

        private Result GetFieldValues()
        {
            Result l_result = Result.Success;

            return l_result;
        }

        #endregion

        #region Public Methods

        public Result ViewMatchingSchedules()
        {
            Result l_result = Result.Success;

            return l_result;
        }

        public Result SaveTaskInfo()
        {
            Result l_result = Result.Success;

            return l_result;
        }

        #endregion
    }
}
