// Stand-in for the Welririx platform: the database behind the persistence base (SQLite through Mono.Data.Sqlite).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data
{
	/// <summary>One SQLite file, created from the schema files (*.sql, run in name order) when it is missing.</summary>
	public static class SqlDatabase
	{
		private static readonly object s_lock = new object();
		public static string FilePath { get; private set; }
		public static string SchemaFolder { get; private set; }

		public static void Configure(string filePath, string schemaFolder)
		{
			lock (s_lock)
			{
				FilePath = filePath;
				SchemaFolder = schemaFolder;
				if (!File.Exists(filePath)) Create();
			}
		}

		private static void Create()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			SqliteConnection.CreateFile(FilePath);
			using (var cn = Open())
			{
				foreach (string f in Directory.GetFiles(SchemaFolder, "*.sql").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
				{
					using (var cmd = cn.CreateCommand())
					{
						cmd.CommandText = File.ReadAllText(f);
						cmd.ExecuteNonQuery();
					}
				}
			}
		}

		public static SqliteConnection Open()
		{
			if (FilePath == null) throw new InvalidOperationException("Database not configured");
			var cn = new SqliteConnection("Data Source=" + FilePath + ";Version=3;");
			cn.Open();
			using (var cmd = cn.CreateCommand())
			{
				cmd.CommandText = "PRAGMA foreign_keys = ON; PRAGMA busy_timeout = 10000;";
				cmd.ExecuteNonQuery();
			}
			return cn;
		}

		public static SqliteCommand Command(SqliteConnection cn, string sql, IList<object> args)
		{
			var cmd = cn.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; args != null && i < args.Count; i++)
				cmd.Parameters.Add(new SqliteParameter("@p" + i, args[i] ?? DBNull.Value));
			return cmd;
		}

		/// <summary>Runs a query and returns its rows (used by report data and collections).</summary>
		public static DataTable Query(string sql, params object[] args)
		{
			using (var cn = Open())
			using (var cmd = Command(cn, sql, args))
			using (var rd = cmd.ExecuteReader())
			{
				var t = new DataTable();
				t.Load(rd);
				return t;
			}
		}

		public static object Scalar(string sql, params object[] args)
		{
			using (var cn = Open())
			using (var cmd = Command(cn, sql, args))
				return cmd.ExecuteScalar();
		}

		public static int Execute(string sql, params object[] args)
		{
			using (var cn = Open())
			using (var cmd = Command(cn, sql, args))
				return cmd.ExecuteNonQuery();
		}

		/// <summary>Maps a database exception to a Result: a foreign key failure is code 6012.</summary>
		public static Result ToResult(Exception e)
		{
			string m = e.Message ?? "";
			if (m.IndexOf("FOREIGN KEY", StringComparison.OrdinalIgnoreCase) >= 0)
				return new Result(SystemErrors.ERR_CONSTRAINT_VIOLATION, ResultSeverity.Error, m, e);
			if (m.IndexOf("UNIQUE", StringComparison.OrdinalIgnoreCase) >= 0)
				return new Result(SystemErrors.ERR_DUPLICATE_RECORD, ResultSeverity.Error, m, e);
			return new Result(e);
		}
	}
}
