// Stand-in for the Welririx platform: the decision model tree control, its nodes and the commands that change it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.Core.DecisionModel;

namespace Welririx.Core.DecisionModel
{
	public class DecisionModelNode
	{
		public int NodeId { get; private set; }
		public string Text { get; set; }
		public bool IsResultNode { get; private set; }
		public bool IsInitiallyOpen { get; set; }
		public List<DecisionModelNode> Children { get; private set; }

		public DecisionModelNode(int id, string text, bool isResultNode)
		{
			NodeId = id; Text = text; IsResultNode = isResultNode;
			Children = new List<DecisionModelNode>();
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>The tree of a decision model: the root (the model) and its nodes, each with its add, edit, delete,
	/// copy and move actions, which fire the applet's On…NodeRequested handlers. The tree is kept over postbacks.</summary>
	public class DecisionModel : global::System.Web.UI.WebControls.WebControl
	{
		public string RootNodeDisplayText { get { return (string)ViewState["text"]; } set { ViewState["text"] = value; } }
		public int RootNodeId { get { return (int)(ViewState["id"] ?? 1); } set { ViewState["id"] = value; } }
		private readonly List<DecisionModelNode> m_rootChildren = new List<DecisionModelNode>();
		public List<DecisionModelNode> RootChildren { get { return m_rootChildren; } }
		/// <summary>The nodes a search or a validation marked, for this response.</summary>
		public int[] Highlighted { get; set; }

		/// <summary>The child list of a node (the root's for the root id); null if there is no such node.</summary>
		public List<DecisionModelNode> ChildrenOf(int id)
		{
			if (id == RootNodeId) return RootChildren;
			var n = All(RootChildren).FirstOrDefault(x => x.NodeId == id);
			return n == null ? null : n.Children;
		}
		public List<DecisionModelNode> SiblingsOf(int id) { return new[] { RootChildren }.Concat(All(RootChildren).Select(n => n.Children)).FirstOrDefault(l => l.Any(n => n.NodeId == id)); }
		public static IEnumerable<DecisionModelNode> All(IEnumerable<DecisionModelNode> nodes) { return nodes.SelectMany(n => new[] { n }.Concat(All(n.Children))); }

		#region View state: the nodes as lines "parent id, id, is result, text"
		protected override object SaveViewState()
		{
			ViewState["nodes"] = string.Join("\n", Flatten(RootNodeId, RootChildren));
			return base.SaveViewState();
		}
		private static IEnumerable<string> Flatten(int parent, List<DecisionModelNode> nodes)
		{
			return nodes.SelectMany(n => new[] { parent + "\t" + n.NodeId + "\t" + n.IsResultNode + "\t" + n.Text }.Concat(Flatten(n.NodeId, n.Children)));
		}
		protected override void LoadViewState(object state)
		{
			base.LoadViewState(state);
			foreach (var line in ((string)ViewState["nodes"] ?? "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var p = line.Split(new[] { '\t' }, 4);
				ChildrenOf(int.Parse(p[0])).Add(new DecisionModelNode(int.Parse(p[1]), p[3], bool.Parse(p[2])));
			}
		}
		#endregion

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div class=\"tree\" id=\"" + ClientID + "\"><ul>");
			RenderNode(w, new DecisionModelNode(RootNodeId, RootNodeDisplayText, false), RootChildren, true);
			w.Write("</ul>");
			string options = string.Join("", All(RootChildren).Select(n => "<option value=\"" + n.NodeId + "\">" + Wx.Enc(n.Text) + "</option>"));
			string js = "var d=document,n=d.getElementById('" + ClientID + "_n').value,p=d.getElementById('" + ClientID + "_p').value,i=d.getElementById('" + ClientID + "_i').value;";
			w.Write("<div class=\"field\">Node <select id=\"" + ClientID + "_n\">" + options + "</select> under <select id=\"" + ClientID + "_p\"><option value=\"" + RootNodeId + "\">"
				+ Wx.Enc(RootNodeDisplayText) + "</option>" + options + "</select> at position <input id=\"" + ClientID + "_i\" value=\"0\" size=\"2\"/> "
				+ "<button type=\"button\" onclick=\"" + js + "wxFire('OnCopyNodeRequested|'+n+'|'+p+'|'+i+'|true|false')\">Copy</button> "
				+ "<button type=\"button\" onclick=\"" + js + "wxFire('OnCopyNodeRequested|'+n+'|'+p+'|'+i+'|false|false')\">Copy with subtree</button> "
				+ "<button type=\"button\" onclick=\"" + js + "wxFire('OnMoveNodeRequested|'+n+'|'+p+'|'+i)\">Move</button></div></div>");
		}

		private void RenderNode(HtmlTextWriter w, DecisionModelNode n, List<DecisionModelNode> children, bool root)
		{
			bool hit = Highlighted != null && Highlighted.Contains(n.NodeId);
			w.Write("<li><span" + (hit ? " class=\"hit\" style=\"background:#fd6\"" : "") + ">" + (n.IsResultNode ? "&#9632; " : "") + Wx.Enc(n.Text) + "</span> ");
			if (!n.IsResultNode)
			{
				Action(w, "OnAddNodeRequested|" + n.NodeId + "|" + children.Count + "|false", "+ decision node");
				Action(w, "OnAddNodeRequested|" + n.NodeId + "|" + children.Count + "|true", "+ result node");
			}
			if (!root) { Action(w, "OnEditNodeRequested|" + n.NodeId, "Edit"); Action(w, "OnDeleteNodeRequested|" + n.NodeId, "Delete"); }
			if (children.Count > 0)
			{
				w.Write("<ul>");
				foreach (var c in children) RenderNode(w, c, c.Children, false);
				w.Write("</ul>");
			}
			w.Write("</li>");
		}

		private static void Action(HtmlTextWriter w, string handler, string text)
		{
			w.Write("<button type=\"submit\" name=\"__handler\" value=\"" + Wx.Enc(handler) + "\">" + Wx.Enc(text) + "</button> ");
		}
	}

	/// <summary>Base of the tree commands: the tree control they change on the page.</summary>
	public abstract class CmdDecisionModel : PageCommand
	{
		public string ControlId { get; private set; }
		protected CmdDecisionModel(string controlId) { ControlId = controlId; }
		public override void Apply(Page page) { var tree = page.FindWxControl(ControlId) as DecisionModel; if (tree != null) Apply(tree); }
		protected abstract void Apply(DecisionModel tree);
		protected static void Insert(List<DecisionModelNode> list, DecisionModelNode node, int index)
		{
			if (list != null) list.Insert(Math.Max(0, Math.Min(index, list.Count)), node);
		}
	}

	/// <summary>Marks the found (or invalid) nodes.</summary>
	public class CmdDecisionModelSearchResults : CmdDecisionModel
	{
		public int[] NodeIds { get; private set; }
		public CmdDecisionModelSearchResults(string controlId, int[] nodeIds) : base(controlId) { NodeIds = nodeIds; }
		protected override void Apply(DecisionModel tree) { tree.Highlighted = NodeIds; }
	}

	public class CmdDecisionModelAddNode : CmdDecisionModel
	{
		public int ParentId { get; private set; }
		public DecisionModelNode Node { get; private set; }
		public int Index { get; private set; }
		public CmdDecisionModelAddNode(string controlId, int parentId, DecisionModelNode node, int index) : base(controlId) { ParentId = parentId; Node = node; Index = index; }
		protected override void Apply(DecisionModel tree) { Insert(tree.ChildrenOf(ParentId), Node, Index); }
	}

	public class CmdDecisionModelEditNode : CmdDecisionModel
	{
		public int NodeId { get; private set; }
		public string Text { get; private set; }
		public CmdDecisionModelEditNode(string controlId, int nodeId, string text) : base(controlId) { NodeId = nodeId; Text = text; }
		protected override void Apply(DecisionModel tree) { foreach (var n in DecisionModel.All(tree.RootChildren).Where(n => n.NodeId == NodeId)) n.Text = Text; }
	}

	public class CmdDecisionModelDeleteNode : CmdDecisionModel
	{
		public int NodeId { get; private set; }
		public CmdDecisionModelDeleteNode(string controlId, int nodeId) : base(controlId) { NodeId = nodeId; }
		protected override void Apply(DecisionModel tree) { var l = tree.SiblingsOf(NodeId); if (l != null) l.RemoveAll(n => n.NodeId == NodeId); }
	}

	public class CmdDecisionModelMoveNode : CmdDecisionModel
	{
		public int NodeId { get; private set; }
		public int NewParentId { get; private set; }
		public int Index { get; private set; }
		public CmdDecisionModelMoveNode(string controlId, int nodeId, int newParentId, int index) : base(controlId) { NodeId = nodeId; NewParentId = newParentId; Index = index; }
		protected override void Apply(DecisionModel tree)
		{
			var from = tree.SiblingsOf(NodeId);
			var node = from == null ? null : from.First(n => n.NodeId == NodeId);
			if (node == null) return;
			from.Remove(node);
			Insert(tree.ChildrenOf(NewParentId), node, Index);
		}
	}
}
