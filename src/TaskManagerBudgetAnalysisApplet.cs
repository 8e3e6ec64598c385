/*
 * Hosts the budget analysis task configuration control as a contained applet that implements
 * ITaskApplet. PageUrl joins PagePath with TaskConfigPageName to locate
 * TaskManagerBudgetAnalysis.ascx. The InitViewEx overloads either forward to a base InitViewEx or
 * to each other; TaskConfig always reads as null and discards values assigned to it.
 */
using System;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.BatchProcessing.TaskScheduling;
using Welririx.Core.Threading;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement.BatchProcessing.Tasks.BudgetAnalysis;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Represents the TaskManagerBudgetAnalysisApplet applet ...
	/// </summary>
    [Serializable]
	public class TaskManagerBudgetAnalysisApplet : Welririx.UI.Web.ContainedVisualApplet, ITaskApplet
	{
        private string m_TaskConfigPageName = "TaskManagerBudgetAnalysis.ascx";

		public TaskManagerBudgetAnalysisApplet()
		{
		}

		#region Properties
		/// <summary>
		/// Gets the Page Url to the TaskManagerBudgetAnalysis.ascx control
		/// </summary>
		protected override string PageUrl
		{
			get 
			{
				// For example, a PagePath of "/AssetAnalysis" gives
				// "/AssetAnalysis/TaskManagerBudgetAnalysis.ascx".
				return this.PagePath + "/" + TaskConfigPageName;
			}
		}
		/// <summary>
		/// Gets the Task Config Page Name.
		/// </summary>
		/// <value>The task config page name.</value>
		public string TaskConfigPageName
		{
			get
			{
				return m_TaskConfigPageName;
			}
		}

		public string TaskConfig
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		#endregion

		#region Overrides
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
			Result result = Result.Success;
			
            result = base.InitViewEx(key, ucc);

			return result;
		}

        /// <summary>
        /// sInspectionSource is not passed on; only key and ucc reach the base overload.
        /// </summary>
        public override Result InitViewEx(object key, UserControlContainer ucc, string sInspectionSource)
        {
            Result result = Result.Success;

            result = base.InitViewEx(key, ucc);

            return result;
        }

		public Result InitViewEx(object key, string id, string sConfig)
		{
			Result result = Welririx.Core.Result.Success;

			return result;

		}

		/// <summary>
		/// result starts as Success, so the base InitViewEx(key, id) call always runs; sConfig and
		/// sInspectionSource are not used.
		/// </summary>
		public Result InitViewEx(object key, string id, string sConfig, string sInspectionSource)
		{
			Result result = Welririx.Core.Result.Success;
			
            if (result.IsSuccess)
            {
                result += base.InitViewEx(key, id);
            }
			
			return result;
		}

		/// <summary>
		/// taskKey is dropped, and the three-argument overload it forwards to returns Success
		/// without calling the base class.
		/// </summary>
		public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
		{
			return InitViewEx(p_Key, p_Id, p_sConfig);
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			return result;
		}


        public override Result OnValidate()
        {
            Result result = Result.Success;

            return result;
        }


		private Result SetFieldValues()
		{
			Result result = Result.Success;

			return result;
		}


		private Result GetFieldValues()
		{
			Result result = Result.Success;

			return result;
		}

		public Result ViewMatchingSchedules()
		{
			Result result = Result.Success;

			return result;
		}

		public Result SaveTaskInfo()
		{
			Result result = Result.Success;

			return result;
		}
		#endregion
	}
}
