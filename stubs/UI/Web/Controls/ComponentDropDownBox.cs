// Stand-in for the Welririx platform: a drop-down listing the records of a component collection (a picker for a reference).
using System.Web;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>Source = "CollectionMoniker|TextProperty": a blank item (value "0"), then each record's text with its key as the value.</summary>
	public class ComponentDropDownBox : DropDownBox
	{
		private string m_source;

		public string Source
		{
			get { return m_source; }
			set
			{
				m_source = value;
				if (HttpContext.Current != null) WebApplication.Start(HttpContext.Current);
				string[] parts = value.Split('|');
				var records = (IComponentCollection)ServerApplication.NewComponent(parts[0]);
				records.Load();
				Items.Add(new ListItem("", "0"));
				foreach (IComponent c in records) Items.Add(new ListItem(Welririx.Core.Converter.CastToString(Binder.GetPath(c, parts[1])), c.PrimaryKey.ToString()));
			}
		}
	}
}
