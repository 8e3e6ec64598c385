/*
 * Edits a decision model's tree from the info viewer and checks both the tree control and the
 * stored DecisionModelNode and ResultActivity rows. Each test inserts its model, nodes, formulas
 * and activities through the DecisionModelTest helpers, opens the viewer and fires tree events.
 * The events add, edit, delete, copy and move nodes, pick formulas from the formula popup and
 * validate. Nodes compares the stored parent and order of every node after each change.
 */
using System.Linq;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	/// <summary>Editing a decision model's tree from its info viewer: nodes, result activities, formulas and validation.</summary>
	public class DecisionTreeTests : DecisionModelTest
	{
		public DecisionTreeTests(FreshDatabase db) : base(db) { }

		/// <summary>
		/// Fires the handler that opens the formula popup, selects the formula row and returns with
		/// it to the page that opened the popup.
		/// </summary>
		private void PickFormula(string handler, int formula)
		{
			Host.Fire(handler);
			Assert.Equal("DecisionModelNodeFormulaPopup.aspx", View);
			Grid("CalcGrid").SelectRowByKey(formula, true);
			Host.Fire("OnNavSelect");
		}

		[Fact]
		public void AddADecisionNodeAtItsPlaceWithATypedFormula()
		{
			int key = Model("Add-Model", "");
			Node(key, 2, 1, 1, "First");
			int formula = Formula("Add-PCI", "PCI < 60", 2);
			OpenViewer(key);
			// Adds a decision node under the root (1) at index 0; the existing First moves to
			// order 2.
			Host.Fire("OnAddNodeRequested", 1, 0, false);
			Assert.Equal("CreateDecisionNode.aspx", View);
			Assert.Equal("Root", Control<EditBox>("ebParentNode").Text);
			Host.Set("EBName", "Before first");
			Host.Set("ebDecisionFormula", "No such formula");
			Host.Fire("OnDecisionFormulaChanged");
			// A formula name with no matching handler is refused at the formula field.
			Assert.Equal(S("FormulaNameNotFound"), Host.ValidationMessages["ebDecisionFormula"]);
			Host.Set("ebDecisionFormula", "Add-PCI");
			Host.Fire("OnDecisionFormulaChanged");
			Host.Fire("OnSaveDecisionNode");
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
			Assert.Equal(new[] { "Before first", "First" }, Tree.RootChildren.Select(n => n.Text));
			Assert.Equal("Before first:1:1,First:1:2", Nodes(key));
			Assert.Equal((long)formula, Scalar("SELECT DecisionFormula FROM DecisionModelNode WHERE NodeName = 'Before first'"));
		}

		[Fact]
		public void AddAResultNodeWithAnActivityAndItsFormulas()
		{
			int key = Model("Result-Model", "");
			Node(key, 2, 1, 1, "Poor");
			// The three formulas use events 3, 4 and 5, the events used here for benefit, cost and
			// target year.
			int[] formulas = { Formula("Result-Benefit", "10", 3), Formula("Result-Cost", "5", 4), Formula("Result-Year", "2030", 5) };
			OpenViewer(key);
			// The last argument true opens the result node page instead of the decision node page;
			// the new node goes under Poor (2).
			Host.Fire("OnAddNodeRequested", 2, 0, true);
			Assert.Equal("CreateResultNode.aspx", View);
			Assert.Equal("Poor", Control<EditBox>("ebParentNode").Text);
			Host.Set("EBName", "Overlay");
			Host.Fire("OnResultActivityAdd");
			Assert.Equal("CreateResultActivity.aspx", View);
			Host.Fire("OnActivityTypeSelect");
			Assert.Equal("ActivityDefnPopup.aspx", View);
			Grid("gActivities").SelectRowByKey("OVERLAY", true);
			Host.Fire("OnSelectActivity");
			PickFormula("OnBenefitFormulaSelect", formulas[0]);
			PickFormula("OnCostFormulaSelect", formulas[1]);
			PickFormula("OnTargetYearFormulaSelect", formulas[2]);
			Assert.Equal("CreateResultActivity.aspx", View);
			Assert.Equal("Result-Cost", Control<EditBox>("ebCostFormula").Text);
			Host.Fire("OnSaveResultActivity");
			Assert.Equal("CreateResultNode.aspx", View);
			Assert.Equal("OVERLAY Result-Benefit Result-Cost Result-Year", string.Join(" ", Grid("gResultActivities").Rows.Single().Cells.Select(c => c.Value)));
			Host.Fire("OnResultActivityEdit", Grid("gResultActivities").Rows.Single().Key);
			Assert.Equal("ResultActivityInfoViewer.aspx", View);
			Host.Set("ebActivity", "NOSUCH");
			Host.Fire("OnSaveResultActivity");
			// An unknown activity code is refused and the page stays open, so the change is not
			// written back to the grid.
			Assert.Equal("There is no activity with the code NOSUCH.", Host.ValidationMessages["ebActivity"]);
			Assert.Equal("ResultActivityInfoViewer.aspx", View);
			Host.Set("ebActivity", "MILLFILL");
			Host.Fire("OnSaveResultActivity");
			// The valid code replaces the activity in the node's grid before the node itself is
			// saved.
			Assert.Equal("MILLFILL", Grid("gResultActivities").Rows.Single().Cells["gcActivity"].Value);
			Host.Fire("OnSaveResultNode");
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
			var result = Tree.RootChildren.Single().Children.Single();
			Assert.True(result.IsResultNode);
			Assert.Equal("Overlay", result.Text);
			Assert.Equal("MILLFILL", Scalar("SELECT d.ActivityCode FROM ResultActivity a JOIN DecisionModelNode n ON n.DecisionModelNodeKey = a.NodeKey JOIN ActivityDefinition d ON d.ActivityDefinitionKey = a.ActivityKey "
				+ "WHERE n.NodeName = 'Overlay' AND n.NodeType = 1 AND a.BenefitFormula = @p0 AND a.CostFormula = @p1 AND a.TargetYearFormula = @p2", formulas[0], formulas[1], formulas[2]));
		}

		[Fact]
		public void EditAResultNodeShowsItsErrorsEditsAndDeletesActivitiesAndRenamesItInTheTree()
		{
			int key = Model("Edit-Model", "");
			Node(key, 2, 1, 1, "Poor");
			int node = Node(key, 3, 2, 1, "Overlay", 1);
			// Neither activity has formulas, so validation reports the node as missing a benefit
			// formula.
			int kept = Insert("ResultActivity", "ResultActivityKey", "NodeKey, ActivityKey", node, 3);
			int deleted = Insert("ResultActivity", "ResultActivityKey", "NodeKey, ActivityKey", node, 2);
			OpenViewer(key);
			// Validation runs before the node is opened, so the node page can show its errors.
			Host.Fire("OnValidateClick");
			Host.Fire("OnEditNodeRequested", 3);
			Assert.Equal("ResultNodeInfoViewer.aspx", View);
			Assert.True(Control<EditBox>("ebNodeErrors").Visible);
			Assert.Contains("no benefit formula", Control<EditBox>("ebNodeErrors").Text);
			Host.Fire("OnResultActivityEdit", kept);
			Assert.Equal("ResultActivityInfoViewer.aspx", View);
			Assert.Equal("OVERLAY", Control<EditBox>("ebActivity").Text);
			Host.Set("ebActivity", "RECON");
			Host.Fire("OnSaveResultActivity");
			Assert.Equal("ResultNodeInfoViewer.aspx", View);
			// Selects the second activity so that delete removes it and keeps the edited one.
			Grid("gResultActivities").SelectRowByKey(deleted, true);
			Host.Fire("OnResultActivityDelete");
			Assert.Equal(new[] { "YES", "NO" }, Host.MessageBox.Buttons);
			Host.Answer("YES");
			Assert.Equal(new object[] { "RECON" }, Grid("gResultActivities").Rows.Select(r => r.Cells["gcActivity"].Value));
			Host.Set("EBName", "Thin overlay");
			Host.Fire("OnSaveResultNode");
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
			Assert.Equal("Thin overlay", Tree.RootChildren.Single().Children.Single().Text);
			// One activity row is left, now with activity key 5 after the edit to RECON.
			Assert.Equal("5", Scalar("SELECT GROUP_CONCAT(ActivityKey) FROM ResultActivity WHERE NodeKey = @p0", node));
		}

		[Fact]
		public void DeleteANodeTakesItsSubtreeAndActivitiesAndRenumbersItsSiblings()
		{
			int key = Model("Delete-Model", "");
			Node(key, 2, 1, 1, "A");
			Node(key, 3, 1, 2, "B");
			Node(key, 4, 1, 3, "C");
			int result = Node(key, 5, 3, 1, "B result", 1);
			Insert("ResultActivity", "ResultActivityKey", "NodeKey, ActivityKey", result, 3);
			OpenViewer(key);
			// Asking to delete the root shows no confirmation.
			Host.Fire("OnDeleteNodeRequested", 1);
			Assert.Null(Host.MessageBox);
			Host.Fire("OnDeleteNodeRequested", 3);
			Assert.Equal(S("ConfirmDeleteNode"), Host.MessageBox.Text);
			Host.Answer("Yes");
			// B and its result are gone, and C moves up from order 3 to 2.
			Assert.Equal("A:1:1,C:1:2", Nodes(key));
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM ResultActivity WHERE NodeKey = @p0", result));
			Assert.Equal(new[] { "A", "C" }, Tree.RootChildren.Select(n => n.Text));
		}

		[Fact]
		public void CopyANodeWithItsSubtreeOrAlone()
		{
			int key = Model("Copy-Model", "");
			Node(key, 2, 1, 1, "A");
			int result = Node(key, 3, 2, 1, "A result", 1);
			Insert("ResultActivity", "ResultActivityKey", "NodeKey, ActivityKey", result, 4);
			Node(key, 4, 1, 2, "B");
			OpenViewer(key);
			// The first copy puts A with its result under B (4) at index 0. The second puts a copy
			// of B at the root's index 0 without its children, so the new B gets no entries in
			// Nodes.
			Host.Fire("OnCopyNodeRequested", 2, 4, 0, false, false);
			Host.Fire("OnCopyNodeRequested", 4, 1, 0, true, false);
			Assert.Equal(new[] { "B", "A", "B" }, Tree.RootChildren.Select(n => n.Text));
			Assert.Equal("A result", Tree.RootChildren[2].Children.Single().Children.Single().Text);
			Assert.Equal("B:1:1,A:1:2,B:1:3,A result:2:1,A:4:1,A result:5:1", Nodes(key));
			// The copied result node carries its own copy of activity 4, so two rows match.
			Assert.Equal(2L, Count("SELECT COUNT(*) FROM ResultActivity a JOIN DecisionModelNode n ON n.DecisionModelNodeKey = a.NodeKey WHERE n.NodeName = 'A result' AND a.ActivityKey = 4"));
		}

		[Fact]
		public void MoveANodeUnderAnotherParentAtAnIndex()
		{
			int key = Model("Move-Model", "");
			Node(key, 2, 1, 1, "A");
			Node(key, 3, 2, 1, "A child");
			Node(key, 4, 1, 2, "B");
			Node(key, 5, 1, 3, "C");
			OpenViewer(key);
			// C (5) moves under A (2) at index 0, so A's old child moves to order 2.
			Host.Fire("OnMoveNodeRequested", 5, 2, 0);
			Assert.Equal(new[] { "A", "B" }, Tree.RootChildren.Select(n => n.Text));
			Assert.Equal(new[] { "C", "A child" }, Tree.RootChildren[0].Children.Select(n => n.Text));
			Assert.Equal("A:1:1,B:1:2,C:2:1,A child:2:2", Nodes(key));
		}

		[Fact]
		public void TheFormulaPopupCreatesDeletesAndSelectsFormulas()
		{
			int key = Model("Formula-Model", "");
			int old = Formula("Formula-Old", "1", 2);
			OpenViewer(key);
			Host.Fire("OnAddNodeRequested", 1, 0, false);
			Host.Fire("OnDecisionFormulaSelect");
			// A new formula made from the popup is saved with event 2, the event of a decision
			// formula, as the query below expects.
			Host.Fire("OnNewCalculation");
			Assert.Equal("CodeEvent.aspx", View);
			Host.Set("ebName", "Formula-Poor");
			Host.Set("ebExpression", "PCI < 40");
			Host.Fire("OnSave");
			Assert.Equal("DecisionModelNodeFormulaPopup.aspx", View);
			Assert.Subset(Grid("CalcGrid").Rows.Select(r => r.Cells["dispName"].Value).ToHashSet(), new object[] { "Formula-Old", "Formula-Poor" }.ToHashSet());
			// Removing the row from the grid and then firing OnDeleteCalculation deletes the
			// handler row as well.
			Grid("CalcGrid").DeleteRow(old.ToString());
			Host.Fire("OnDeleteCalculation");
			Assert.DoesNotContain(Grid("CalcGrid").Rows, r => (string)r.Cells["dispName"].Value == "Formula-Old");
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM EventHandler WHERE HandlerKey = @p0", old));
			// Count is used here to read the new handler's key.
			int created = (int)Count("SELECT HandlerKey FROM EventHandler WHERE HandlerDisplayName = 'Formula-Poor' AND Expression = 'PCI < 40' AND WelririxEvent = 2");
			Grid("CalcGrid").SelectRowByKey(created, true);
			Host.Fire("OnNavSelect");
			Assert.Equal("CreateDecisionNode.aspx", View);
			Assert.Equal("Formula-Poor", Control<EditBox>("ebDecisionFormula").Text);
			Host.Fire("OnSaveDecisionNode");
			Assert.Equal((long)created, Scalar("SELECT DecisionFormula FROM DecisionModelNode WHERE DecisionModel = @p0", key));
		}

		[Fact]
		public void ValidateHighlightsTheInvalidNodesAndNoneOnceValid()
		{
			int key = Model("Validate-Model", "");
			int formula = Formula("Validate-PCI", "PCI < 50", 2);
			Node(key, 2, 1, 1, "Poor", 0, formula);
			int result = Node(key, 3, 2, 1, "Overlay", 1);
			Insert("ResultActivity", "ResultActivityKey", "NodeKey, ActivityKey, BenefitFormula, CostFormula, TargetYearFormula", result, 3,
				Formula("Validate-Benefit", "1", 3), Formula("Validate-Cost", "1", 4), Formula("Validate-Year", "2030", 5));
			Node(key, 4, 1, 2, "Good", 0, formula);
			OpenViewer(key);
			Host.Fire("OnValidateClick");
			// Only Good (4) is flagged: it has a formula but no result node under it, while Poor's
			// result has all three formulas.
			Assert.Equal(new[] { 4 }, Host.Commands.OfType<CmdDecisionModelSearchResults>().Single().NodeIds);
			Host.Fire("OnValidationOptionsClick");
			Host.Set("chkTestDecisionNodes", false);
			Host.Set("chkTestMissingResultNodes", false);
			Host.Fire("OnOptionsSave");
			Host.Fire("OnValidateClick");
			// With the decision node and missing result node tests turned off, validation flags no
			// node.
			Assert.Empty(Host.Commands.OfType<CmdDecisionModelSearchResults>().Single().NodeIds);
		}
	}
}
