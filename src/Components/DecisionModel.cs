using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public interface IDecisionModel : IComponent
	{
		int DecisionModelKey { get; set; }
		string Name { get; set; }
		string Description { get; set; }
	}

	/// <summary>A decision model: a named tree of decision and result nodes applied by needs analyses.</summary>
	[DBTable("DecisionModel")]
	public class DecisionModel : BusinessComponent, IDecisionModel
	{
		#region Fields
		[DBKey] public int DecisionModelKey { get; set; }
		[DBNaturalKey] public string Name { get; set; }
		[DBField] public string Description { get; set; }
		#endregion
	}
}
