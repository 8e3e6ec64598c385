// Stand-in for the Welririx platform: the server application (components by moniker, strings, configuration).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Welririx.Core
{
	public static class ServerApplication
	{
		private static string s_path;
		private static bool s_loaded;
		private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		/// <summary>The folder holding the module's configuration and string table.</summary>
		public static string Path
		{
			get
			{
				if (s_path == null)
				{
					string b = AppDomain.CurrentDomain.BaseDirectory;
					s_path = File.Exists(global::System.IO.Path.Combine(b, "Strings.xml")) ? b : global::System.IO.Path.Combine(b, "bin");
				}
				return s_path;
			}
			set { s_path = value; }
		}

		public static LocalStrings Strings = new LocalStrings();
		public static SystemConfig SysConfig = new SystemConfig();
		public static UnitsOfMeasure UnitsOfMeasureConfig = new UnitsOfMeasure();

		public static DateTime GetDateToday() { return DateTime.Today; }

		/// <summary>Finds a type by its full name (a moniker) in the loaded assemblies.</summary>
		public static Type FindType(string moniker)
		{
			if (string.IsNullOrEmpty(moniker)) return null;
			lock (s_types)
			{
				Type t;
				if (s_types.TryGetValue(moniker, out t)) return t;
				t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(moniker, false)).FirstOrDefault(x => x != null);
				if (t == null && !s_loaded)
				{
					// The module's assembly may not be loaded yet: load the Welririx assemblies beside this one.
					s_loaded = true;
					string dir = AppDomain.CurrentDomain.BaseDirectory;
					if (!File.Exists(global::System.IO.Path.Combine(dir, "Welririx.Platform.dll"))) dir = global::System.IO.Path.Combine(dir, "bin");
					var names = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
					foreach (string f in Directory.GetFiles(dir, "Welririx*.dll"))
						if (!names.Contains(global::System.IO.Path.GetFileNameWithoutExtension(f))) Assembly.Load(AssemblyName.GetAssemblyName(f));
					t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(moniker, false)).FirstOrDefault(x => x != null);
				}
				if (t != null) s_types[moniker] = t;
				return t;
			}
		}

		/// <summary>The class for a component type: an interface IX maps to the class X of its namespace.</summary>
		public static Type ImplementationOf(Type type)
		{
			if (!type.IsInterface && !type.IsAbstract) return type;
			string name = type.Name.StartsWith("I") ? type.Name.Substring(1) : type.Name;
			return FindType(type.Namespace + "." + name);
		}

		public static object NewComponent(string moniker) { return NewComponent(moniker, null); }
		public static object NewComponent(string moniker, object user)
		{
			Type t = FindType(moniker);
			return t == null ? null : NewComponent(t);
		}
		public static object NewComponent(string moniker, object context, object user) { return NewComponent(moniker, user); }
		public static object NewComponent(Type type)
		{
			Type t = ImplementationOf(type);
			return t == null ? null : Activator.CreateInstance(t);
		}
		public static T NewComponent<T>() { return (T)NewComponent(typeof(T)); }
	}

	/// <summary>The module's string table (Strings.xml); a missing key returns the key.</summary>
	public class LocalStrings
	{
		private Dictionary<string, string> m_strings;

		private Dictionary<string, string> Table
		{
			get
			{
				if (m_strings == null)
				{
					var d = new Dictionary<string, string>();
					string f = global::System.IO.Path.Combine(ServerApplication.Path, "Strings.xml");
					if (File.Exists(f))
					{
						var doc = new XmlDocument();
						doc.Load(f);
						foreach (XmlElement e in doc.SelectNodes("//string"))
						{
							string applet = e.GetAttribute("applet");
							d[(applet.Length > 0 ? applet + ":" : "") + e.GetAttribute("key")] = e.InnerText;
						}
					}
					m_strings = d;
				}
				return m_strings;
			}
		}

		public string LoadLocalString(string key, object owner, params object[] args)
		{
			string s;
			string applet = owner == null ? "" : owner.GetType().Name;
			if (!Table.TryGetValue(applet + ":" + key, out s) && !Table.TryGetValue(key, out s)) s = key;
			return args != null && args.Length > 0 ? string.Format(s, args) : s;
		}
		public string LoadLocalString(string key) { return LoadLocalString(key, null); }
	}

	public class SystemConfig
	{
		public string ApplicationPath { get { return ServerApplication.Path; } }
	}

	/// <summary>Units of measure named in AssetManagement.config.</summary>
	public class UnitsOfMeasure
	{
		public Welririx.Core.Configuration.LinearUnit GetLinearUnit(string name)
		{
			var doc = new XmlDocument();
			string f = global::System.IO.Path.Combine(ServerApplication.Path, "AssetManagement.config");
			if (!File.Exists(f)) return null;
			doc.Load(f);
			foreach (XmlElement e in doc.SelectNodes("//UNITSOFMEASURE/UOM"))
				if (e.GetAttribute("name") == name && e.HasAttribute("feet"))
					return new Welririx.Core.Configuration.LinearUnit { UnitName = name, FootMultiplier = Converter.CastToDouble(e.GetAttribute("feet")) };
			return null;
		}
	}
}

namespace Welririx.Core.Configuration
{
	public class UnitOfMeasure { public string UnitName { get; set; } }
	public class LinearUnit : UnitOfMeasure { public double FootMultiplier { get; set; } }
}
