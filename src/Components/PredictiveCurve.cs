/*
 * Defines a predictive curve, its type, its points and the points' collection as business
 * components mapped to tables by attributes. Each curve creates its own point collection and makes
 * itself that collection's owner, so a point added through the curve is tied to it before the base
 * add runs. ValidateCurve checks the name and the Y range. ValidatePoint checks a point's Y
 * against its curve's range. Both report failures through the shared Invalid helper.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public interface IPredictiveCurveBase : IComponent
	{
		int PredictiveCurveKey { get; set; }
	}

	public interface IPredictiveCurve : IPredictiveCurveBase
	{
		string Name { get; set; }
		string Description { get; set; }
		IPredictiveCurveType CurveType { get; set; }
		double MinYValue { get; set; }
		double MaxYValue { get; set; }
		IPredictiveCurvePointCollection PredictiveCurvePoints { get; }
		Result ValidateCurve();
	}

	public interface IPredictiveCurveType : IComponent
	{
		int PredictiveCurveTypeKey { get; set; }
		string XAxisLabel { get; set; }
		string YAxisLabel { get; set; }
	}

	public interface IPredictiveCurvePoint : IComponent
	{
		IPredictiveCurve PredictiveCurve { get; set; }
		int XValue { get; set; }
		int YValue { get; set; }
		Result ValidatePoint();
	}

	public interface IPredictiveCurvePointCollection : IComponentCollection
	{
		int PredictiveCurve { get; set; }
		Result Add(IPredictiveCurvePoint point);
		Result FindByKey(object key, ref IComponent comp);
	}

	/// <summary>A predictive curve: how a condition (Y) develops over age or usage (X), within [MinYValue, MaxYValue].</summary>
	[DBTable("PredictiveCurve")]
	public class PredictiveCurve : BusinessComponent, IPredictiveCurve
	{
		/// <summary>
		/// Every rule failure built by Invalid carries this code, whether it comes from curve or
		/// point validation.
		/// </summary>
		private const long m_ERR_INVALID = 9100;
		/// <summary>
		/// Created once with the curve and never replaced, so the getter always hands out this same
		/// instance.
		/// </summary>
		private readonly PredictiveCurvePointCollection m_points = new PredictiveCurvePointCollection();

		/// <summary>
		/// Without this owner link, Add would leave each point's curve as it was.
		/// </summary>
		public PredictiveCurve() { m_points.Owner = this; }

		#region Fields
		[DBKey] public int PredictiveCurveKey { get; set; }
		[DBNaturalKey] public string Name { get; set; }
		[DBField] public string Description { get; set; }
		[DBField] public IPredictiveCurveType CurveType { get; set; }
		[DBField] public double MinYValue { get; set; }
		[DBField] public double MaxYValue { get; set; }
		[DBChildren("PredictiveCurve")] public IPredictiveCurvePointCollection PredictiveCurvePoints { get { return m_points; } }
		#endregion

		#region Rules
		public Result ValidateCurve()
		{
			if (string.IsNullOrEmpty(Name)) return Invalid("Name", "CurveNameRequired");
			// Equal bounds fail too, e.g. Min 5 and Max 5.
			if (MinYValue >= MaxYValue) return Invalid("MinYValue", "MinYValueNotBelowMax");
			return Result.Success;
		}

		/// <summary>A failed rule; the page shows its message at the control bound to the property.</summary>
		internal static Result Invalid(string property, string key, params object[] args)
		{
			// The message text is loaded by key, with args filled into it.
			return new Result(m_ERR_INVALID, ResultSeverity.Error, ServerApplication.Strings.LoadLocalString(key, null, args), null) { Property = property };
		}
		#endregion
	}

	/// <summary>The axis labels of a kind of curve.</summary>
	[DBTable("PredictiveCurveType")]
	public class PredictiveCurveType : BusinessComponent, IPredictiveCurveType
	{
		[DBKey] public int PredictiveCurveTypeKey { get; set; }
		[DBNaturalKey] public string Name { get; set; }
		[DBField] public string XAxisLabel { get; set; }
		[DBField] public string YAxisLabel { get; set; }
	}

	[DBTable("PredictiveCurvePoint")]
	public class PredictiveCurvePoint : BusinessComponent, IPredictiveCurvePoint
	{
		[DBKey] public int PredictiveCurvePointKey { get; set; }
		[DBField] public IPredictiveCurve PredictiveCurve { get; set; }
		[DBField] public int XValue { get; set; }
		[DBField] public int YValue { get; set; }

		public Result ValidatePoint()
		{
			// Bounds are inclusive: with a range of 0 to 10, YValue 10 passes and 11 fails.
			// PredictiveCurve must already be set, as Add on a curve's collection does.
			if (YValue < PredictiveCurve.MinYValue || YValue > PredictiveCurve.MaxYValue)
				return AssetAnalysis.PredictiveCurve.Invalid("YValue", "PointOutOfRange", YValue, PredictiveCurve.MinYValue, PredictiveCurve.MaxYValue);
			return Result.Success;
		}
	}

	/// <summary>A curve's points in XValue order; a point added to a curve's list belongs to that curve.</summary>
	public class PredictiveCurvePointCollection : BusinessCollection<IPredictiveCurvePoint>, IPredictiveCurvePointCollection
	{
		internal IPredictiveCurve Owner;

		/// <summary>
		/// Ordering is set once here, when the collection is constructed.
		/// </summary>
		public PredictiveCurvePointCollection() { SetOrderBy("XValue", OrderByDirection.Ascending); }

		[DBFilter] public int PredictiveCurve { get; set; }

		public override Result Add(IPredictiveCurvePoint point)
		{
			// This overwrites any curve the point already had. With no Owner, the point keeps its
			// own curve.
			if (Owner != null) point.PredictiveCurve = Owner;
			return base.Add(point);
		}
	}

	/// <summary>The curves a lookup finds.</summary>
	public class PredictiveCurveCollection : BusinessCollection<IPredictiveCurve> { }
}
