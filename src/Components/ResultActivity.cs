using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.WorkManagement;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public interface IResultActivity : IComponent
	{
		int ResultActivityKey { get; set; }
		IDecisionModelNode NodeKey { get; set; }
		IActivityDefinition ActivityKey { get; set; }
		IEventHandler BenefitFormula { get; set; }
		IEventHandler CostFormula { get; set; }
		IEventHandler TargetYearFormula { get; set; }
	}

	/// <summary>An activity a result node proposes, with the formulas of its benefit, cost and target year.</summary>
	[DBTable("ResultActivity")]
	public class ResultActivity : BusinessComponent, IResultActivity
	{
		#region Fields
		[DBKey] public int ResultActivityKey { get; set; }
		[DBField] public IDecisionModelNode NodeKey { get; set; }
		[DBField] public IActivityDefinition ActivityKey { get; set; }
		[DBField] public IEventHandler BenefitFormula { get; set; }
		[DBField] public IEventHandler CostFormula { get; set; }
		[DBField] public IEventHandler TargetYearFormula { get; set; }
		#endregion

		/// <summary>The activity is picked by its code: find its key before saving; a code that names no activity is not saved.</summary>
		public override Result Add() { Result r = FindActivity(); return r.IsSuccess ? base.Add() : r; }
		/// <summary>
		/// Update applies the same activity check as Add.
		/// </summary>
		public override Result Update() { Result r = FindActivity(); return r.IsSuccess ? base.Update() : r; }

		private Result FindActivity()
		{
			// A lookup that finds nothing becomes an invalid ActivityCode result. Any other failed
			// load is returned as is, and in both cases nothing is saved.
			Result r = ActivityKey.LoadByID();
			return r.IsNoDataFound ? PredictiveCurve.Invalid("ActivityCode", "ActivityNotFound", ActivityKey.ActivityCode) : r;
		}
	}

	/// <summary>The result activities of a node (NodeKey filters Load).</summary>
	public class ResultActivityCollection : BusinessCollection<IResultActivity>
	{
		[DBFilter] public int NodeKey { get; set; }
	}
}
