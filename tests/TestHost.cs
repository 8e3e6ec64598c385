/*
 * Sets up the shared test plumbing. Each test class gets its own temporary database file built
 * from the Schema folder. Every test instance points the static SqlDatabase at that file and gets
 * a fresh AppletHost rooted at the repository's src/Web. The database configuration is
 * process-wide, so test parallelization is turned off.
 */
using System;
using System.IO;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	/// <summary>A fresh database for each test class, and a host that runs applets against the views in src/Web.</summary>
	public class FreshDatabase : IDisposable
	{
		public readonly string File;
		public FreshDatabase()
		{
			// A new GUID per fixture keeps the class databases apart.
			File = Path.Combine(Path.GetTempPath(), "aa-test-" + Guid.NewGuid().ToString("N") + ".db");
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			ServerApplication.Path = bin;
			SqlDatabase.Configure(File, Path.Combine(bin, "Schema"));
		}
		/// <summary>
		/// A file that cannot be deleted is left behind, so cleanup does not fail the class.
		/// </summary>
		public void Dispose() { try { global::System.IO.File.Delete(File); } catch (IOException) { } }
	}

	public abstract class AppletTest : IClassFixture<FreshDatabase>
	{
		protected const string M = "Welririx.AssetManagement.AssetAnalysis.";
		protected readonly AppletHost Host;

		protected AppletTest(FreshDatabase db)
		{
			// Configured again for every test, since another class's fixture may have pointed
			// SqlDatabase at its own file.
			SqlDatabase.Configure(db.File, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema"));
			Host = new AppletHost { WebRoot = WebRoot() };
		}

		private static string WebRoot()
		{
			// Walks up from the output folder until it finds a directory holding src/Web.
			for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "src", "Web"))) return Path.Combine(d.FullName, "src", "Web");
			throw new DirectoryNotFoundException("src/Web");
		}

		protected string View { get { return Host.CurrentPage == null ? null : Host.CurrentPage.ViewPage; } }
		protected static object Scalar(string sql, params object[] args) { return SqlDatabase.Scalar(sql, args); }
		/// <summary>
		/// Convert.ToInt64 accepts whatever integer type the scalar comes back as, so counts, keys
		/// and MAX values all compare as long.
		/// </summary>
		protected static long Count(string sql, params object[] args) { return Convert.ToInt64(SqlDatabase.Scalar(sql, args)); }
	}
}
