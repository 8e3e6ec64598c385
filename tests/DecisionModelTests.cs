/*
 * Creates decision models through the create applet and checks the saved row, the confirmation
 * page and the refusal of a name already taken.
 */
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	public class DecisionModelTests : AppletTest
	{
		public DecisionModelTests(FreshDatabase db) : base(db) { }

		/// <summary>
		/// Each call launches a new create applet, so a second call starts from empty fields.
		/// </summary>
		private void CreateModel(string name, string description)
		{
			Host.Launch(M + "CreateDecisionModelApplet");
			Host.Set("EBName", name);
			Host.Set("ebDescription", description);
			Host.Fire("OnSaveDecisionModel");
		}

		[Fact]
		public void CreateDecisionModelSavesTheModelAndShowsTheCreatedPage()
		{
			CreateModel("Pavement", "Arterials");
			Assert.Equal("DecisionModelCreated.aspx", View);
			Assert.Equal("Arterials", Scalar("SELECT Description FROM DecisionModel WHERE Name = 'Pavement'"));
			Host.Fire("Close");
			Assert.Null(Host.Top);
		}

		[Fact]
		public void ATakenNameIsRefusedAtTheNameField()
		{
			CreateModel("Bridges", "first");
			// A second model with the same name is refused: the view stays on the create page and
			// the database still holds one row.
			CreateModel("Bridges", "second");
			Assert.Equal("CreateDecisionModel.aspx", View);
			Assert.Equal("A record with this name already exists.", Host.ValidationMessages["EBName"]);
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM DecisionModel WHERE Name = 'Bridges'"));
		}
	}
}
