// Stand-in for the Welririx platform: Result, errors, converters, monikers and XML helpers.
using System;
using System.Globalization;
using System.Xml;

namespace Welririx.Core
{
	public enum ResultSeverity { Success, Information, Warning, Error, Severe }

	public static class SystemErrors
	{
		public const long ERR_NO_DATA_FOUND = 1;
		public const long ERR_DUPLICATE_RECORD = 6011;
		public const long ERR_CONSTRAINT_VIOLATION = 6012;
		public const long ERR_EXCEPTION = 9000;
	}

	/// <summary>Outcome of an operation. NoDataFound counts as a success.</summary>
	public class Result
	{
		public static readonly Result Success = new Result(0L, ResultSeverity.Success, null, null);
		public static readonly Result NoDataFound = new Result(SystemErrors.ERR_NO_DATA_FOUND, ResultSeverity.Information, "No data found", null);

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }
		public Exception Exception { get; private set; }
		/// <summary>The component property a validation failure is about: the page shows the message at the control bound to it.</summary>
		public string Property { get; set; }

		public Result(long code, ResultSeverity severity, string message, Exception exception)
		{
			Code = code; Severity = severity; Message = message; Exception = exception;
		}
		public Result(object source, int code, ResultSeverity severity, string message) : this(code, severity, message, null) { }
		public Result(Exception e) : this(SystemErrors.ERR_EXCEPTION, ResultSeverity.Error, e.Message, e) { }

		public bool IsNoDataFound { get { return Code == SystemErrors.ERR_NO_DATA_FOUND; } }
		/// <summary>An informational result (e.g. a warning code riding on data) is a success.</summary>
		public bool IsSuccess { get { return Code == 0 || Severity <= ResultSeverity.Information; } }
		public bool HasCode(long code) { return Code == code; }

		/// <summary>The first failure wins; otherwise the later result.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b ?? Success;
			if (b == null) return a;
			if (!a.IsSuccess) return a;
			return b;
		}
		public static bool operator ==(Result a, Result b)
		{
			if (ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.Code == b.Code;
		}
		public static bool operator !=(Result a, Result b) { return !(a == b); }
		public override bool Equals(object obj) { return this == (obj as Result); }
		public override int GetHashCode() { return Code.GetHashCode(); }
		public override string ToString() { return IsSuccess && Code == 0 ? "Success" : Code + ": " + Message; }
	}

	public static class Converter
	{
		public static int CastToInt(object o)
		{
			if (o == null || o is DBNull) return 0;
			if (o is int) return (int)o;
			if (o is bool) return (bool)o ? 1 : 0;
			string s = o.ToString().Trim();
			int i; double d;
			if (int.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out i)) return i;
			if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return (int)d;
			return 0;
		}
		public static double CastToDouble(object o)
		{
			if (o == null || o is DBNull) return 0;
			if (o is IConvertible && !(o is string)) return global::System.Convert.ToDouble(o, CultureInfo.InvariantCulture);
			double d;
			return double.TryParse(o.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
		}
		public static decimal CastToDecimal(object o) { return (decimal)CastToDouble(o); }
		public static string CastToString(object o) { return o == null || o is DBNull ? "" : global::System.Convert.ToString(o, CultureInfo.InvariantCulture); }
		public static bool CastToBool(object o)
		{
			if (o == null || o is DBNull) return false;
			if (o is bool) return (bool)o;
			string s = o.ToString().Trim().ToLowerInvariant();
			return s == "true" || s == "y" || s == "1" || s == "on" || s == "yes";
		}
	}

	/// <summary>A moniker is a full type name: "Family.Of.Names.Component".</summary>
	public static class Moniker
	{
		public static string GetFamilyName(string moniker)
		{
			if (string.IsNullOrEmpty(moniker)) return "";
			string m = moniker.StartsWith("Welririx.") ? moniker.Substring(9) : moniker;
			int i = m.LastIndexOf('.');
			return i < 0 ? "" : m.Substring(0, i);
		}
		public static string GetCompName(string moniker)
		{
			if (string.IsNullOrEmpty(moniker)) return "";
			int i = moniker.LastIndexOf('.');
			return i < 0 ? moniker : moniker.Substring(i + 1);
		}
	}

	public static class XmlUtils
	{
		public static Result LoadXMLDomFromFile(string path, out XmlDocument doc)
		{
			doc = new XmlDocument();
			try { doc.Load(path.Replace('\\', global::System.IO.Path.DirectorySeparatorChar)); return Result.Success; }
			catch (Exception e) { return new Result(e); }
		}
		public static Result LoadXMLDomFromFile<T>(string path, ref T doc) where T : XmlDocument, new()
		{
			doc = new T();
			try { doc.Load(path.Replace('\\', global::System.IO.Path.DirectorySeparatorChar)); return Result.Success; }
			catch (Exception e) { return new Result(e); }
		}
	}
}
