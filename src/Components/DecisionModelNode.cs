using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public enum DecisionNodeType { Decision, ResultNode }

	public interface IDecisionModelNode : IComponent
	{
		int DecisionModelNodeKey { get; set; }
		IDecisionModel DecisionModel { get; set; }
		int NodeID { get; set; }
		int ParentNode { get; set; }
		int OrderNumber { get; set; }
		DecisionNodeType NodeType { get; set; }
		string NodeName { get; set; }
		string Description { get; set; }
		IEventHandler DecisionFormula { get; set; }
		ResultActivityCollection ResultActivities { get; }
		bool IsResultNode { get; }
		string DisplayName { get; }
		string NodeErrors { get; set; }
		Result CopyFromNode(IDecisionModelNode source);
	}

	/// <summary>A node of a decision model: a decision (with its formula) or a result (with its activities).
	/// NodeID numbers the nodes within the model; ParentNode is the parent's NodeID (1 = the root).</summary>
	[DBTable("DecisionModelNode")]
	public class DecisionModelNode : BusinessComponent, IDecisionModelNode
	{
		private readonly ResultActivityCollection m_activities = new ResultActivityCollection();

		#region Fields
		[DBKey] public int DecisionModelNodeKey { get; set; }
		[DBField] public IDecisionModel DecisionModel { get; set; }
		[DBField] public int NodeID { get; set; }
		[DBField] public int ParentNode { get; set; }
		[DBField] public int OrderNumber { get; set; }
		[DBField] public DecisionNodeType NodeType { get; set; }
		[DBField] public string NodeName { get; set; }
		[DBField] public string Description { get; set; }
		[DBField] public IEventHandler DecisionFormula { get; set; }
		[DBChildren("NodeKey")] public ResultActivityCollection ResultActivities { get { m_activities.NodeKey = DecisionModelNodeKey; return m_activities; } }
		#endregion

		public bool IsResultNode { get { return NodeType == DecisionNodeType.ResultNode; } }
		public string DisplayName { get { return NodeName; } }
		/// <summary>Set by the model's validation; null when the node is valid.</summary>
		public string NodeErrors { get; set; }

		/// <summary>A node saves its result activities with it.</summary>
		public override bool ProcessCollectionsRecursively { get { return true; } set { } }

		/// <summary>Copies another node's values, formula and result activities (not its key).</summary>
		public Result CopyFromNode(IDecisionModelNode source)
		{
			DecisionModel = source.DecisionModel; NodeID = source.NodeID; ParentNode = source.ParentNode; OrderNumber = source.OrderNumber;
			NodeType = source.NodeType; NodeName = source.NodeName; Description = source.Description;
			DecisionFormula.HandlerKey = source.DecisionFormula.HandlerKey;
			Result r = source.ResultActivities.Load();
			foreach (var a in source.ResultActivities)
			{
				var copy = new ResultActivity();
				r += copy.CopyFrom(a, false);
				m_activities.Add(copy);
			}
			return r;
		}
	}

	public interface IDecisionModelNodeCollection : IComponentCollection, System.Collections.Generic.IEnumerable<IDecisionModelNode>
	{
		Result Add(IDecisionModelNode node);
		Result Remove(IDecisionModelNode node);
		Result RemoveByKey(int key);
		Result Load(DBOperativeCollection operatives);
	}

	public class DecisionModelNodeCollection : BusinessCollection<IDecisionModelNode>, IDecisionModelNodeCollection { }
}
