/*
 * Opens the needs analysis picker popup and lets callers turn off multi-row selection.
 * InitView(bool) stores the choice, InitialLoad applies it to the gAnalysis grid, and the state
 * overrides carry it between requests under SV_MULTI_SELECT.
 */
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;
namespace Welririx.AssetManagement.AssetAnalysis
{
	public class NeedsAnalysisPopupApplet : SearchApplet
	{

		/// <summary>
		/// Defaults to true; InitialLoad changes the grid only when this is false.
		/// </summary>
		private	bool	m_MultiSelect	= true;

		#region Overriden Properties
		protected override string PageUrl
		{
			get { return PagePath + "/NeedsAnalysis/NeedsAnalysisPopup.ascx"; }
		}
        #endregion

		public override Result InitView()
		{
			return base.InitView(true, true, PageUrl);
		}

		public Result InitView(bool multiSelect)
		{
			Result result = Result.Success;
			m_MultiSelect = multiSelect;
			result = InitView();
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result = base.InitialLoad();

			if (result.IsSuccess &&	m_MultiSelect == false)
			{
				Grid gsResult = (Grid)FindControl("gAnalysis");
				if(gsResult != null)
				{
					gsResult.MultiSelect = m_MultiSelect;
				}
			}
			return result;
		}


        #region State Setting Overrides
        protected override void SaveStateSettings()
		{
			base.SaveStateSettings();

			// Saved after the base state so that RetrieveStateSettings can restore it on the next
			// request.
			SaveStateValue("SV_MULTI_SELECT",this.m_MultiSelect);
		}


		protected override Result RetrieveStateSettings()
		{
			Result result = Result.Success;
			base.RetrieveStateSettings();

			m_MultiSelect = (bool)GetStateValue("SV_MULTI_SELECT");
			return result;
		}


		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("SV_MULTI_SELECT");
		}

		#endregion

	}
}
