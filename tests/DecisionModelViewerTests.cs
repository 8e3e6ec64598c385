/*
 * Builds decision model rows directly in the database and checks the lookup, delete, clone,
 * create, save, validation options and rename flows of the decision model applets. The abstract
 * DecisionModelTest inserts rows with the next free key and reads the results back. It also gives
 * access to localized strings, grids, page controls, the tree control and the messages of issued
 * page commands. OpenViewer launches the info viewer for a model key, and most tests open it after
 * inserting their rows.
 */
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	/// <summary>Rows for the decision model tests (keys start at 2, as the persistence base's do) and the views' controls.</summary>
	public abstract class DecisionModelTest : AppletTest
	{
		protected DecisionModelTest(FreshDatabase db) : base(db) { }

		protected static int Insert(string table, string key, string columns, params object[] values)
		{
			SqlDatabase.Execute("INSERT INTO " + table + " (" + key + ", " + columns + ") SELECT COALESCE(MAX(" + key + "), 1) + 1, "
				+ string.Join(", ", values.Select((v, i) => "@p" + i)) + " FROM " + table, values);
			return (int)Count("SELECT MAX(" + key + ") FROM " + table);
		}
		protected static int Model(string name, string description) { return Insert("DecisionModel", "DecisionModelKey", "Name, Description", name, description); }
		protected static int Formula(string name, string expression, int evt) { return Insert("EventHandler", "HandlerKey", "HandlerDisplayName, Expression, WelririxEvent", name, expression, evt); }
		/// <summary>
		/// The name is stored as both NodeName and Description; type 0 is a decision node and type
		/// 1 a result node, and a null formula leaves DecisionFormula empty. Parent 1 is the
		/// model's root.
		/// </summary>
		protected static int Node(int model, int id, int parent, int order, string name, int type = 0, object formula = null)
		{
			return Insert("DecisionModelNode", "DecisionModelNodeKey", "DecisionModel, NodeID, ParentNode, OrderNumber, NodeType, NodeName, Description, DecisionFormula", model, id, parent, order, type, name, name, formula);
		}

		/// <summary>The model's nodes as "name:parent:order", by parent and order.</summary>
		protected static object Nodes(int model)
		{
			// Example: two root children A and C at orders 1 and 2 give "A:1:1,C:1:2".
			return Scalar("SELECT GROUP_CONCAT(NodeName || ':' || ParentNode || ':' || OrderNumber, ',') FROM (SELECT * FROM DecisionModelNode WHERE DecisionModel = @p0 ORDER BY ParentNode, OrderNumber, NodeID)", model);
		}

		/// <summary>
		/// Loads the localized string for the key with the given arguments, so the asserts do not
		/// depend on its wording.
		/// </summary>
		protected static string S(string key, params string[] args) { return ServerApplication.Strings.LoadLocalString(key, null, args); }
		protected GridState Grid(string id) { return (GridState)Host.Top.GetControlValue(id); }
		protected T Control<T>(string id) where T : class { return Host.CurrentPage.FindWxControl(id) as T; }
		protected Welririx.UI.Web.Controls.DecisionModel Tree { get { return Control<Welririx.UI.Web.Controls.DecisionModel>("DecisionModelViewer"); } }
		/// <summary>
		/// Collects the message of each PageCommand the host has issued.
		/// </summary>
		protected string[] Messages { get { return Host.Commands.OfType<PageCommand>().Select(c => c.Message).ToArray(); } }

		protected void OpenViewer(int key)
		{
			Host.Launch(M + "DecisionModelInfoViewerApplet", key);
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
		}
	}

	/// <summary>Finding, deleting, cloning and renaming decision models, and the model info viewer.</summary>
	public class DecisionModelViewerTests : DecisionModelTest
	{
		public DecisionModelViewerTests(FreshDatabase db) : base(db) { }

		[Fact]
		public void FindFiltersByTheCriteriaAndARowOpensTheViewer()
		{
			int key = Model("Find-Pavement", "Arterials");
			Model("Find-Bridges", "Decks");
			Host.Launch(M + "LookupDecisionModelApplet");
			// "arter" matches the description "Arterials", so the search ignores case and matches
			// part of the text; "Decks" does not match.
			Host.Set("ebDescription", "arter");
			Host.Fire("PerformSearch");
			Assert.Equal(new[] { "Find-Pavement" }, Grid("gModels").Rows.Select(r => (string)r.Cells["gcID"].Value));
			Host.Fire("ZoomRow", "gModels", key.ToString());
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
			Assert.Equal("Find-Pavement", Tree.RootNodeDisplayText);
		}

		[Fact]
		public void DeleteAsksForARowThenConfirmsAndSearchesAgain()
		{
			int key = Model("Delete-Me", "old");
			Host.Launch(M + "LookupDecisionModelApplet");
			// With no row selected, delete only asks for one.
			Host.Fire("OnDeleteDecisionModel");
			Assert.Equal(S("SelectDeleteModel"), Host.MessageBox.Text);
			Host.Answer("OK");
			Grid("gModels").SelectRowByKey(key, true);
			Host.Fire("OnDeleteDecisionModel");
			Assert.Equal(S("ConfirmDeleteModel"), Host.MessageBox.Text);
			// The confirmation offers Ok and Cancel, and the answer below must use the same
			// spelling.
			Assert.Equal(new[] { "Ok", "Cancel" }, Host.MessageBox.Buttons);
			Host.Answer("Ok");
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM DecisionModel WHERE Name = 'Delete-Me'"));
			Assert.Contains(S("ModelDeleted"), Messages);
			Assert.DoesNotContain(Grid("gModels").Rows, r => (string)r.Cells["gcID"].Value == "Delete-Me");
		}

		[Fact]
		public void CloneCopiesNodesFormulasAndActivitiesAndRefusesATakenName()
		{
			int key = Model("Clone-Source", "to copy");
			Model("Clone-Taken", "");
			// A decision node under the root whose formula is a new handler with event 2; its
			// child is a result node with activity 3.
			Node(key, 2, 1, 1, "Poor", 0, Formula("Clone-PCI", "PCI < 50", 2));
			int result = Node(key, 3, 2, 1, "Overlay", 1);
			Insert("ResultActivity", "ResultActivityKey", "NodeKey, ActivityKey", result, 3);
			Host.Launch(M + "LookupDecisionModelApplet");
			Grid("gModels").SelectRowByKey(key, true);
			Host.Fire("OnCloneDecisionModel");
			Assert.Equal("CloneDecisionModelPopup.aspx", View);
			Assert.Equal("to copy", Control<EditBox>("ebDescription").Text);
			Host.Set("EBName", "Clone-Taken");
			Host.Fire("OnReturnFromCloneDecisionModel");
			Assert.Equal(S("DuplicateName"), Host.ValidationMessages["EBName"]);
			Host.Set("EBName", "Clone-Copy");
			Host.Fire("OnReturnFromCloneDecisionModel");
			Assert.Equal("LookupDecisionModel.ascx", View);
			Assert.Contains(S("ModelCloned", "Clone-Copy"), Messages);
			// The clone keeps the node names and points the decision node at the same formula; the
			// result node has no formula.
			Assert.Equal("Poor:Clone-PCI,Overlay:", Scalar("SELECT GROUP_CONCAT(n.NodeName || ':' || COALESCE(e.HandlerDisplayName, ''), ',') FROM (SELECT * FROM DecisionModelNode ORDER BY NodeID) n JOIN DecisionModel m ON m.DecisionModelKey = n.DecisionModel LEFT JOIN EventHandler e ON e.HandlerKey = n.DecisionFormula WHERE m.Name = 'Clone-Copy'"));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM ResultActivity a JOIN DecisionModelNode n ON n.DecisionModelNodeKey = a.NodeKey JOIN DecisionModel m ON m.DecisionModelKey = n.DecisionModel WHERE m.Name = 'Clone-Copy' AND a.ActivityKey = 3"));
		}

		[Fact]
		public void TheViewerFromTheCreatedPageShowsTheTreeAndHighlightsFoundNodes()
		{
			Host.Launch(M + "CreateDecisionModelApplet");
			Host.Set("EBName", "Search-Model");
			Host.Fire("OnSaveDecisionModel");
			// Count is used here to read the new model's key.
			int key = (int)Count("SELECT DecisionModelKey FROM DecisionModel WHERE Name = 'Search-Model'");
			// Cracked has order 2 and Rutted order 1, so the tree lists Rutted first; Crack seal
			// hangs under Cracked.
			Node(key, 2, 1, 2, "Cracked");
			Node(key, 3, 1, 1, "Rutted");
			Node(key, 4, 2, 1, "Crack seal", 1);
			// Opens the viewer for the model just saved, so it shows the nodes inserted after the
			// save.
			Host.Fire("OpenInfoviewer");
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
			Assert.Equal(new[] { "Rutted", "Cracked" }, Tree.RootChildren.Select(n => n.Text));
			Assert.Equal("Crack seal", Tree.RootChildren[1].Children.Single().Text);
			Host.Fire("OnSearchClick");
			// Searching without a search type only shows a message.
			Assert.Equal(S("SelectSearchType"), Host.MessageBox.Text);
			Host.Answer("OK");
			Host.Set("lstSearchBy", "NAME");
			Host.Set("EBSearchText", "Crack*");
			Host.Fire("OnSearchClick");
			// The wildcard matches Cracked (node 2) and Crack seal (node 4); the command carries
			// those IDs and the tree highlights the same two nodes.
			Assert.Equal(new[] { 2, 4 }, Host.Commands.OfType<CmdDecisionModelSearchResults>().Single().NodeIds.OrderBy(i => i));
			Assert.Equal(new[] { 2, 4 }, Tree.Highlighted.OrderBy(i => i));
		}

		[Fact]
		public void SaveUpdatesTheModelAndRefusesAnotherModelsName()
		{
			int key = Model("Save-Model", "before");
			Model("Save-Other", "");
			OpenViewer(key);
			Host.Set("EBName", "Save-Other");
			Host.Fire("OnSaveDecisionModel");
			// Renaming a model to another model's name is refused at the name field.
			Assert.Equal(S("DuplicateModelName"), Host.ValidationMessages["EBName"]);
			Host.Set("EBName", "Save-Renamed");
			Host.Set("ebDescription", "after");
			Host.Fire("OnSaveDecisionModel");
			Assert.Single(Host.Commands.OfType<CmdUpdateRecordSuccess>());
			Assert.Equal("after", Scalar("SELECT Description FROM DecisionModel WHERE Name = 'Save-Renamed'"));
		}

		[Fact]
		public void ValidationOptionsSaveKeepsThemAndCloseDiscards()
		{
			int key = Model("Options-Model", "");
			OpenViewer(key);
			Host.Fire("OnValidationOptionsClick");
			Assert.Equal("DecisionModelValidationOptions.aspx", View);
			// The cost formula test starts out checked.
			Assert.True(Control<CheckBox>("chkTestCostFormula").Checked);
			Host.Set("chkTestCostFormula", false);
			Host.Fire("OnOptionsSave");
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
			Host.Fire("OnValidationOptionsClick");
			Assert.False(Control<CheckBox>("chkTestCostFormula").Checked);
			Host.Set("chkTestResultNodes", false);
			// Close throws away the change to chkTestResultNodes, while the earlier save kept the
			// cost formula change.
			Host.Fire("OnOptionsClose");
			Host.Fire("OnSaveDecisionModel");
			// The saved model has TestCostFormula 0 and TestResultNode 1.
			Assert.Equal("0,1", Scalar("SELECT TestCostFormula || ',' || TestResultNode FROM DecisionModel WHERE DecisionModelKey = @p0", key));
		}

		[Fact]
		public void RenameWithTheNameUnchangedSavesAndRefreshesTheViewer()
		{
			int key = Model("Rename-Model", "before");
			OpenViewer(key);
			Host.Fire("OnEditDecisionModel");
			Assert.Equal("UpdateDecisionModel.aspx", View);
			Host.Set("ebDescription", "after");
			// Saving with the name unchanged is accepted as it stands and returns to the info
			// viewer.
			Host.Fire("OnSaveDecisionModel");
			Assert.Equal("DecisionModelInfoViewer.aspx", View);
			Assert.Equal("after", Scalar("SELECT Description FROM DecisionModel WHERE Name = 'Rename-Model'"));
			// The viewer shows the saved description again without being relaunched.
			Assert.Equal("after", Control<EditBox>("ebDescription").Text);
			Assert.Equal("Rename-Model", Tree.RootNodeDisplayText);
		}
	}
}
