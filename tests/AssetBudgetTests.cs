/*
 * Drives the asset budget applets end to end through an applet host on a fresh database, covering
 * definitions, per-year categories, copying between years, and search with delete. Static helpers
 * seed rows with direct SQL and read stored values back. Each test then sets control values and
 * fires handler names on the host's top applet. It checks the view shown, the validation messages,
 * and the stored rows.
 */
using System.Linq;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	public class AssetBudgetTests : AppletTest
	{
		public AssetBudgetTests(FreshDatabase db) : base(db) { }

		/// <summary>
		/// The new key is one above the current maximum, or 2 on an empty table because COALESCE
		/// gives 1. The key is then read back by name, so each test must give its definitions
		/// distinct names.
		/// </summary>
		private static int Definition(string name, int period)
		{
			Scalar("INSERT INTO AssetBudgetDefinition VALUES ((SELECT COALESCE(MAX(AssetBudgetDefinitionKey),1)+1 FROM AssetBudgetDefinition), @p0, '', @p1)", name, period);
			return (int)Count("SELECT AssetBudgetDefinitionKey FROM AssetBudgetDefinition WHERE Name = @p0", name);
		}

		/// <summary>
		/// CategoryOrder is the number of categories already in the same definition and year, plus
		/// one. In the viewer test this gives year 1 the orders Deck 1, Joints 2, Curbs 3, and
		/// Paint in year 2 gets 1. The key is read back as the table's maximum, which is the row
		/// just inserted.
		/// </summary>
		private static int Category(int definition, string name, int year, int amount)
		{
			Scalar("INSERT INTO AssetBudgetCategory VALUES ((SELECT COALESCE(MAX(AssetBudgetCategoryKey),1)+1 FROM AssetBudgetCategory), @p0, @p1, @p2, NULL, @p3,"
				+ " (SELECT COUNT(*)+1 FROM AssetBudgetCategory WHERE AssetBudgetDefinition = @p0 AND BudgetYear = @p2), NULL)", definition, name, year, amount);
			return (int)Count("SELECT MAX(AssetBudgetCategoryKey) FROM AssetBudgetCategory");
		}

		private static double Amount(int definition, string name, int year)
		{
			return System.Convert.ToDouble(Scalar("SELECT BudgetAmount FROM AssetBudgetCategory WHERE AssetBudgetDefinition = @p0 AND Name = @p1 AND BudgetYear = @p2", definition, name, year));
		}

		/// <summary>
		/// GetControlValue returns the grid's GridState, not a cell value, when a grid of that id
		/// is registered on the applet.
		/// </summary>
		private GridState Grid(string id) { return (GridState)Host.Top.GetControlValue(id); }
		/// <summary>
		/// Names come back in the grid's row order, so these assertions check ordering as well as
		/// content.
		/// </summary>
		private string[] Names() { return Grid("gCategories").Rows.Select(r => (string)r.Cells["gcName"].Value).ToArray(); }
		private string[] YearLabels() { return ((DropDownBox)Host.Top.FindControl("ddbViewYear")).Items.Cast<System.Web.UI.WebControls.ListItem>().Select(i => i.Text).ToArray(); }

		[Fact]
		public void CreateSavesTheDefinitionRefusesATakenNameAndOpensTheViewer()
		{
			// The same create runs twice with one name, so the second save must be refused while
			// the first row stays.
			for (int i = 0; i < 2; i++)
			{
				Host.Launch(M + "CreateAssetBudgetDefinitionApplet");
				Host.Set("EBName", "Roads");
				Host.Set("ebDescription", "Paving");
				Host.Set("ebBudgetPeriod", "3");
				Host.Fire("OnSaveBudget");
			}
			// A refused save keeps the create page open and stores nothing, so exactly one "Roads"
			// row exists.
			Assert.Equal("CreateAssetBudgetDefinition.aspx", View);
			Assert.Equal("This name is already used.", Host.ValidationMessages["EBName"]);
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM AssetBudgetDefinition WHERE Name = 'Roads' AND BudgetPeriod = 3"));

			Host.Set("EBName", "Streets");
			Host.Fire("OnSaveBudget");
			Assert.Equal("AssetBudgetDefinitionCreated.aspx", View);
			// A budget period of 3 must give the viewer's year dropdown one entry per year.
			Host.Fire("OpenInfoviewer");
			Assert.Equal("AssetBudgetDefinitionViewer.aspx", View);
			Assert.Equal(new[] { "Year 1", "Year 2", "Year 3" }, YearLabels());
		}

		[Fact]
		public void TheViewerShowsEachYearSavesTheNewOrderAndRefusesAnotherDefinitionsName()
		{
			// "Tunnels" exists only so that renaming "Bridges" to a taken name can be tested
			// later.
			int d = Definition("Bridges", 2);
			Definition("Tunnels", 1);
			Category(d, "Deck", 1, 100);
			Category(d, "Joints", 1, 50);
			Category(d, "Paint", 2, 30);
			Category(d, "Curbs", 1, 10);
			// The viewer opens on year 1. Paint is hidden there because it belongs to year 2.
			Host.Launch(M + "AssetBudgetDefinitionViewerApplet", d);
			Assert.Equal(new[] { "Deck", "Joints", "Curbs" }, Names());
			Host.Set("ddbViewYear", "2");
			Host.Fire("OnChangeViewYear");
			Assert.Equal(new[] { "Paint" }, Names());

			// Moving Curbs up gives Deck, Curbs, Joints. Moving Joints up then gives Deck, Joints,
			// Curbs. Ending on the seeded order proves the second move acted on the saved result
			// of the first.
			Host.Set("ddbViewYear", "1");
			Host.Fire("OnChangeViewYear");
			// "Up" as the page does it, then the grid is shown again: it shows, and the next "Up" works on, the new order.
			foreach (string name in new[] { "Curbs", "Joints" })
			{
				Grid("gCategories").MoveUp(Grid("gCategories").Rows.Single(r => (string)r.Cells["gcName"].Value == name).Key.ToString());
				Host.Fire("GridRearrangeClosed");
				Grid("gCategories").Refresh(true);
			}
			// The order is checked three ways: the grid rows, the renumbered gcCatOrder cells 1 to
			// 3, and the stored CategoryOrder.
			Assert.Equal(new[] { "Deck", "Joints", "Curbs" }, Names());
			Assert.Equal(new object[] { 1, 2, 3 }, Grid("gCategories").Rows.Select(r => r.Cells["gcCatOrder"].Value));
			Assert.Equal("Deck Joints Curbs", Scalar("SELECT GROUP_CONCAT(Name, ' ') FROM (SELECT Name FROM AssetBudgetCategory WHERE AssetBudgetDefinition = @p0 AND BudgetYear = 1 ORDER BY CategoryOrder)", d));

			// The definition's own name is allowed, but the name of another definition is refused.
			Host.Set("EBName", "Tunnels");
			Host.Fire("OnSaveBudgetDefinition");
			Assert.Equal("A record with this name already exists.", Host.ValidationMessages["EBName"]);
			Host.Set("EBName", "Bridges and culverts");
			Host.Fire("OnSaveBudgetDefinition");
			Assert.Single(Host.Commands.OfType<CmdUpdateRecordSuccess>());
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM AssetBudgetDefinition WHERE Name = 'Bridges and culverts'"));

			// After stepping to the next record, the viewer must still show two years for this
			// definition.
			Host.Fire("InfoNextButtonClicked", null, false);
			Assert.Equal(new[] { "Year 1", "Year 2" }, YearLabels());
		}

		[Fact]
		public void ACategoryIsAddedWithItsFormulaAndEditedButNeverUnderATakenName()
		{
			int d = Definition("Culverts", 2);
			Category(d, "Inlets", 2, 10);
			// A funding formula row is seeded so the handler picker has a row to select. Its key
			// is then read back by display name.
			Scalar("INSERT INTO EventHandler VALUES ((SELECT COALESCE(MAX(HandlerKey),1)+1 FROM EventHandler), 'Budget test split', 'Amount / 2', 6)");
			long formula = Count("SELECT HandlerKey FROM EventHandler WHERE HandlerDisplayName = 'Budget test split'");
			Host.Launch(M + "AssetBudgetDefinitionViewerApplet", d);
			Host.Set("ddbViewYear", "2");

			// The add is for year 2, the year set in the dropdown, so Pipes joins Inlets there.
			Host.Fire("OnAddCategory");
			Assert.Equal("EditAssetBudgetCategory.aspx", View);
			Host.Set("EBName", "Pipes");
			Host.Set("ebBudgetAmount", "1500.5");
			// The formula is picked in a separate picker page. Selecting a row and firing OnSelect
			// returns to the edit page, which then shows the formula's display name.
			Host.Fire("GetEventHandler");
			Assert.Equal("EventNames.aspx", View);
			Grid("gHandlers").SelectRowByKey(formula.ToString(), true);
			Host.Fire("OnSelect");
			Assert.Equal("Budget test split", ((EditBox)Host.Top.FindControl("ebFundingFormula")).Text);
			// Saving returns to the viewer. Pipes is appended with CategoryOrder 2 and stores both
			// the formula key and the decimal amount 1500.5.
			Host.Fire("OnSaveCategory");
			Assert.Equal("AssetBudgetDefinitionViewer.aspx", View);
			Assert.Equal(new[] { "Inlets", "Pipes" }, Names());
			Assert.Equal(formula, Count("SELECT FundingFormula FROM AssetBudgetCategory WHERE Name = 'Pipes' AND CategoryOrder = 2"));
			Assert.Equal(1500.5, Amount(d, "Pipes", 2));

			// Rows[1] is Pipes, so the edit page opens already filled with its name.
			Host.Fire("OnUpdCategory", Grid("gCategories").Rows[1].Key.ToString());
			Assert.Equal("Pipes", ((EditBox)Host.Top.FindControl("EBName")).Text);
			Host.Set("EBName", "Inlets");
			Host.Fire("OnSaveCategory");
			Assert.Equal("A record with this name already exists.", Host.ValidationMessages["EBName"]);
			// An empty formula box must store NULL. That makes two formula-less categories,
			// because Inlets was seeded without one.
			Host.Set("EBName", "Pipes");
			Host.Set("ebFundingFormula", "");
			Host.Fire("OnSaveCategory");
			Assert.Equal(2L, Count("SELECT COUNT(*) FROM AssetBudgetCategory WHERE AssetBudgetDefinition = @p0 AND FundingFormula IS NULL", d));

			// A new category under a name taken in the same year is refused as well as a rename.
			Host.Fire("OnAddCategory");
			Host.Set("EBName", "Pipes");
			Host.Fire("OnSaveCategory");
			Assert.Equal("A record with this name already exists.", Host.ValidationMessages["EBName"]);
		}

		[Fact]
		public void CopyAsksForAFullChoiceThenOverwritesOrSkipsTheCategoriesOfTheSameName()
		{
			// Year 3 already holds a Lamps category, so copying Lamps from year 1 runs into a
			// same-name clash there.
			int d = Definition("Signals", 3);
			Category(d, "Lamps", 1, 100);
			Category(d, "Poles", 1, 200);
			Category(d, "Lamps", 3, 5);
			Host.Launch(M + "AssetBudgetDefinitionViewerApplet", d);
			Host.Fire("OnCopyCategories");
			Assert.Equal("CopyBudgetCategories.aspx", View);
			GridState cats = Grid("gCategories"), years = Grid("gYears");
			// The copy page preselects the target years 2 and 3, which are the years other than
			// the one being viewed.
			Assert.Equal(new object[] { 2, 3 }, years.SelectedRows.Select(r => r.Key));
			foreach (var r in cats.Rows) cats.SelectRowByKey(r.Key, false);
			years.SelectRowByKey(2, false);
			years.SelectRowByKey(3, false);
			// With nothing selected, both grids get their own message.
			Host.Fire("OnCopyCategory");
			Assert.Equal("Select at least one category.", Host.ValidationMessages["gCategories"]);
			Assert.Equal("Select at least one year to copy to.", Host.ValidationMessages["gYears"]);
			// Year 1 is the source year, so choosing it as the only target is refused.
			years.SelectRowByKey(1, true);
			Host.Fire("OnCopyCategory");
			Assert.Equal("Select a year other than the one copied from.", Host.ValidationMessages["gYears"]);

			foreach (var r in cats.Rows) cats.SelectRowByKey(r.Key, true);
			years.SelectRowByKey(2, true);
			years.SelectRowByKey(3, true);
			// The expected amounts show the annual change added once per year past the source.
			// Poles 200 becomes 210 in year 2 and 220 in year 3.
			Host.Set("ebAnnualChange", "10");
			Host.Fire("OnCopyCategory");
			Assert.Equal(CmdShowMessageBox.MessageBoxType.OKCancel, Host.MessageBox.Type);
			// Cancel skips same-name categories but copies the rest. Lamps in year 3 keeps its 5,
			// while the other three amounts are written.
			Host.Answer("Cancel");
			Assert.Equal("AssetBudgetDefinitionViewer.aspx", View);
			Assert.Equal(new[] { 110.0, 210, 5, 220 }, new[] { Amount(d, "Lamps", 2), Amount(d, "Poles", 2), Amount(d, "Lamps", 3), Amount(d, "Poles", 3) });

			Host.Fire("OnCopyCategories");
			Host.Set("ebAnnualChange", "10");
			Host.Fire("OnCopyCategory");
			Host.Answer("OK");
			// OK overwrites instead: Lamps in year 3 becomes 100 + 2 × 10 = 120. Year 3 still
			// holds two categories, so the overwrite replaces the row rather than adding one.
			Assert.Equal(120.0, Amount(d, "Lamps", 3));
			Assert.Equal(2L, Count("SELECT COUNT(*) FROM AssetBudgetCategory WHERE AssetBudgetDefinition = @p0 AND BudgetYear = 3", d));
		}

		[Fact]
		public void FindOpensADefinitionAndDeletesTheChosenOneWithItsCategories()
		{
			int d = Definition("Lights", 2);
			Category(d, "Bulbs", 1, 10);
			Host.Launch(M + "LookupAssetBudgetDefinitionApplet");
			// The search matches part of a name, so "Light" finds "Lights".
			Host.Set("ebName", "Light");
			Host.Fire("PerformSearch");
			Assert.Equal(new object[] { d }, Grid("gBudgets").Rows.Select(r => r.Key));
			// Deleting with no row selected only shows a message box, which must be dismissed
			// before going on.
			Host.Fire("OnDeleteBudget");
			Assert.Equal("Select a budget definition to delete.", Host.MessageBox.Text);
			Host.Answer("OK");

			// A zoom from the search grid opens the viewer, and closing it returns to the search
			// view.
			Host.Fire("ZoomRow", "gBudgets", d.ToString());
			Assert.Equal("AssetBudgetDefinitionViewer.aspx", View);
			Host.Fire("CloseView");
			Assert.Equal("LookupAssetBudgetDefinition.ascx", View);

			Grid("gBudgets").SelectRowByKey(d, true);
			Host.Fire("OnDeleteBudget");
			Assert.Equal(CmdShowMessageBox.MessageBoxType.YESNO, Host.MessageBox.Type);
			// Confirming with YES removes the definition from the grid and deletes its categories
			// with it.
			Host.Answer("YES");
			Assert.Equal("The budget definition was deleted.", Host.MessageBox.Text);
			Assert.Empty(Grid("gBudgets").Rows);
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM AssetBudgetCategory WHERE AssetBudgetDefinition = @p0", d));
		}
	}
}
