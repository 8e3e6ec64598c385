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

		/// <summary>The activity is picked by its code: find its key before saving.</summary>
		public override Result Add() { ActivityKey.LoadByID(); return base.Add(); }
		public override Result Update() { ActivityKey.LoadByID(); return base.Update(); }
	}

	/// <summary>The result activities of a node (NodeKey filters Load).</summary>
	public class ResultActivityCollection : BusinessCollection<IResultActivity>
	{
		[DBFilter] public int NodeKey { get; set; }
	}
}
