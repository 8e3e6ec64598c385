/*
 * Checks the present-condition chart, which sorts an inspection index's values into bins for one
 * asset type, optionally limited to one asset group. It charts the count, length or usage of
 * assets per bin. Chart fills the form as a user would and lands on the chart page, and Shown
 * reads the bar chart from there.
 */
using System.Linq;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Charts;
using Xunit;

namespace Welririx.AssetManagement.AssetAnalysis.Tests
{
	public class PresentConditionTests : AppletTest
	{
		public PresentConditionTests(FreshDatabase db) : base(db) { }

		/// <summary>Fills the form as a user does, the index through its popup, and goes to the chart.</summary>
		private void Chart(string assetType, string group, string index, string scale, string uom, string deteriorated)
		{
			Host.Launch(M + "PresentConditionApplet");
			Host.Set("ddbAssetType", assetType);
			Host.Set("ebAssetGroupID", group);
			Host.Fire("OnSelectIndex");
			((GridState)Host.Top.GetControlValue("gPick")).SelectRowByKey(index, true);
			Host.Fire("OnPick");
			Host.Set("ddbScaleValues", scale);
			if (uom != null) { Host.Fire("OnSelectScaleValue"); Host.Set("ddbUnitOfMeasure", uom); }
			Host.Set("ddbDeteriorated", deteriorated);
			Host.Fire("OnNextClick");
		}

		private BarChart Shown { get { return (BarChart)((ChartControl)Host.CurrentPage.FindWxControl("PresentConditionChart")).Chart; } }

		[Fact]
		public void AGroupsMeasuredIndexIsCountedPerBin()
		{
			Chart("100", "DOWNTOWN", "PCI", "Count", null, "false");
			Assert.Equal("NextFromCreatePresentCondition.aspx", View);
			Assert.Equal(new[] { "0 - 20", "20 - 40", "40 - 60", "60 - 80", "80 - 100" }, Shown.XLabels);
			// Of DOWNTOWN's PCI values, one falls in 40 - 60 and one in 60 - 80.
			Assert.Equal(new double[] { 0, 0, 1, 1, 0 }, Shown.Items[0].Values);
			Assert.Equal("Measured Value ( PCI )", Shown.XLabel);
			Assert.Null(Host.MessageBox);
		}

		[Fact]
		public void AllAssetsOfATypeShowTheirCurrentLengthInMilesThenTheirUsage()
		{
			// An empty group takes all assets of the type, and unit 3 gives the lengths in miles.
			Chart("100", "", "PCI", "Length", "3", "true");
			Assert.Equal(new[] { 0.25, 0.75, 0.5, 1, 1.5 }, Shown.Items[0].Values);
			Assert.Equal("Total Length In Miles", Shown.Items[0].Label);
			// Going back keeps the chosen unit, so only the scale has to change to show usage.
			Host.Fire("OnPreviousClick");
			Assert.Equal("CreatePresentCondition.aspx", View);
			Assert.Equal("3", Host.Top.GetControlValue("ddbUnitOfMeasure"));
			Host.Set("ddbScaleValues", "Usage");
			Host.Fire("OnNextClick");
			Assert.Equal(new double[] { 800, 2500, 4500, 12000, 18000 }, Shown.Items[0].Values);
		}

		[Fact]
		public void ABlankAssetTypeIsRequired()
		{
			Host.Launch(M + "PresentConditionApplet");
			Host.Fire("OnNextClick");
			Assert.Equal("CreatePresentCondition.aspx", View);
			Assert.Equal("An asset type is required.", Host.ValidationMessages["ddbAssetType"]);
		}

		[Fact]
		public void ValuesOutOfTheIndexRangeAreLeftOutWithAMessage()
		{
			Chart("100", "", "IRI", "Count", null, "false");
			// IRI values outside the index's low and high range are dropped from the bins, and a
			// message says so.
			Assert.Equal(new double[] { 1, 1, 0, 1, 1 }, Shown.Items[0].Values);
			Assert.Equal("Some values of the inspection index IRI are outside its low and high range; the chart leaves them out.", Host.MessageBox.Text);
		}
	}
}
