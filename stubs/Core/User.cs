// Stand-in for the Welririx platform: the signed-in user and the preferences the module reads (none are kept, so none are found).
namespace Welririx.Core.Security
{
	public class User
	{
		public static readonly User Current = new User();
		public Welririx.Core.Prefs.Preferences Preferences { get; private set; }
		public User() { Preferences = new Welririx.Core.Prefs.Preferences(); }
	}
}

namespace Welririx.Core.Prefs
{
	public class Preferences
	{
		/// <summary>A preference of an application's section; null when the user has not set it.</summary>
		public object Get(string application, string section, string name) { return null; }
	}
}
