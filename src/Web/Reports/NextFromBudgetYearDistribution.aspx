<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.BudgetYearDistribution" %>
<form id="form1" runat="server">
  <wx:ChartControl ID="BudgetYearDistributionChart" runat="server" />
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnPrevious" runat="server" Text="Previous" Handler="OnPreviousClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
