using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>What ValidateModel checks.</summary>
	public interface IValidationOptions
	{
		bool TestDecisionNode { get; set; }
		bool TestDecisionNodeFormula { get; set; }
		bool TestResultNode { get; set; }
		bool TestBenefitFormula { get; set; }
		bool TestCostFormula { get; set; }
		bool TestTargetYearFormula { get; set; }
		bool TestMissingResults { get; set; }
	}

	public interface IDecisionModel : IComponent
	{
		int DecisionModelKey { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		IDecisionModelNodeCollection DecisionModelNodes { get; }
		IValidationOptions ValidationOptions { get; }
		Result CloneDecisionModel(string name, string description);
		Result ValidateModel();
		Result DeleteNode(IDecisionModelNode node);
		Result NodeOrderNumberInsert(int parentId, int orderNumber);
		Result NodeOrderNumberReorder(int parentId);
		Result NodeOrderNumberUpdate(int parentId);
	}

	/// <summary>A decision model: a named tree of decision and result nodes applied by needs analyses.
	/// Its nodes hang from the root (NodeID 1, not stored) by ParentNode; its validation options are columns of its own.</summary>
	[DBTable("DecisionModel")]
	public class DecisionModel : BusinessComponent, IDecisionModel, IValidationOptions
	{
		private readonly DecisionModelNodeCollection m_nodes = new DecisionModelNodeCollection();

		public DecisionModel()
		{
			TestDecisionNode = TestDecisionNodeFormula = TestResultNode = TestBenefitFormula = TestCostFormula = TestTargetYearFormula = TestMissingResults = true;
		}

		#region Fields
		[DBKey] public int DecisionModelKey { get; set; }
		[DBNaturalKey] public string Name { get; set; }
		[DBField] public string Description { get; set; }
		[DBChildren("DecisionModel")] public IDecisionModelNodeCollection DecisionModelNodes { get { return m_nodes; } }
		#endregion

		#region Validation options
		public IValidationOptions ValidationOptions { get { return this; } }
		[DBField] public bool TestDecisionNode { get; set; }
		[DBField] public bool TestDecisionNodeFormula { get; set; }
		[DBField] public bool TestResultNode { get; set; }
		[DBField] public bool TestBenefitFormula { get; set; }
		[DBField] public bool TestCostFormula { get; set; }
		[DBField] public bool TestTargetYearFormula { get; set; }
		[DBField] public bool TestMissingResults { get; set; }
		#endregion

		#region Methods
		/// <summary>Saves a copy of the model under another name: its options, nodes, formulas and result activities.</summary>
		public Result CloneDecisionModel(string name, string description)
		{
			var clone = new DecisionModel();
			Result r = clone.CopyFrom(this, false);
			clone.Name = name;
			clone.Description = description;
			foreach (var node in m_nodes)
			{
				var copy = new DecisionModelNode();
				r += copy.CopyFromNode(node);
				clone.m_nodes.Add(copy);
			}
			if (!r.IsSuccess) return r;
			clone.ProcessCollectionsRecursively = true;
			return clone.Add();
		}

		/// <summary>Sets each node's NodeErrors (null when valid) by the validation options.</summary>
		public Result ValidateModel()
		{
			Result r = Result.Success;
			foreach (var node in m_nodes)
			{
				var errors = new List<string>();
				if (node.IsResultNode)
				{
					r += node.ResultActivities.Load();
					if (TestResultNode && node.ResultActivities.Count == 0) errors.Add("The result node has no result activities.");
					foreach (var a in node.ResultActivities)
					{
						if (TestBenefitFormula && a.BenefitFormula.PrimaryKey <= 1) errors.Add("An activity has no benefit formula.");
						if (TestCostFormula && a.CostFormula.PrimaryKey <= 1) errors.Add("An activity has no cost formula.");
						if (TestTargetYearFormula && a.TargetYearFormula.PrimaryKey <= 1) errors.Add("An activity has no target year formula.");
					}
				}
				else
				{
					if (TestDecisionNode && !Children(node.NodeID).Any()) errors.Add("The decision node has no child nodes.");
					if (TestDecisionNodeFormula && node.DecisionFormula.PrimaryKey <= 1) errors.Add("The decision node has no formula.");
					if (TestMissingResults && !LeadsToResult(node)) errors.Add("No result node follows the decision node.");
				}
				node.NodeErrors = errors.Count == 0 ? null : string.Join(" ", errors);
			}
			return r;
		}

		private bool LeadsToResult(IDecisionModelNode node)
		{
			return Children(node.NodeID).Any(c => c.IsResultNode || LeadsToResult(c));
		}

		private IEnumerable<IDecisionModelNode> Children(int parentId) { return m_nodes.Where(n => n.ParentNode == parentId); }

		/// <summary>Deletes the node and its subtree (their result activities go with them).</summary>
		public Result DeleteNode(IDecisionModelNode node)
		{
			Result r = Result.Success;
			foreach (var child in Children(node.NodeID).ToList()) r += DeleteNode(child);
			r += node.Delete();
			m_nodes.Remove(node);
			return r;
		}

		/// <summary>Makes room at an order number: the siblings from there on move one down.</summary>
		public Result NodeOrderNumberInsert(int parentId, int orderNumber)
		{
			foreach (var n in Children(parentId).Where(n => n.OrderNumber >= orderNumber)) n.OrderNumber++;
			return Result.Success;
		}

		/// <summary>Numbers the siblings 1..n in their order.</summary>
		public Result NodeOrderNumberReorder(int parentId)
		{
			int i = 1;
			foreach (var n in Children(parentId).OrderBy(n => n.OrderNumber).ToList()) n.OrderNumber = i++;
			return Result.Success;
		}

		/// <summary>Saves the siblings' order numbers.</summary>
		public Result NodeOrderNumberUpdate(int parentId)
		{
			Result r = Result.Success;
			foreach (var n in Children(parentId)) r += n.Update();
			return r;
		}
		#endregion
	}

	/// <summary>The decision models a lookup finds.</summary>
	public class DecisionModelCollection : BusinessCollection<IDecisionModel> { }
}
