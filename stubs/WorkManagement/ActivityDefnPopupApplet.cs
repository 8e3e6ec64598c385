// Stand-in for the Welririx platform: work management's activity picker.
using Welririx.Core;
using Welririx.Search;

namespace Welririx.WorkManagement
{
	/// <summary>Lists the activity definitions (its code box filters them); Select hands the chosen code to the caller.</summary>
	public class ActivityDefnPopupApplet : SearchApplet
	{
		public Result InitView(object source, string owner, string eventName, int selected, string title, int addAccess, int updateAccess, int deleteAccess, string keyState, string nameState)
		{
			return OpenModalWindow("/WorkManagement/ActivityDefnPopup.aspx", 600, 400, title);
		}

		public Result OnSelectActivity()
		{
			object code = GetGridState("gActivities").SelectedKey;
			return code == null ? Result.Success : CloseModalView(Converter.CastToString(code));
		}
	}
}
