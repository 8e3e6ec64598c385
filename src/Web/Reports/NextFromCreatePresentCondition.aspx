<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.NextFromCreatePresentCondition" %>
<form id="form1" runat="server">
  <wx:ChartControl ID="PresentConditionChart" runat="server" />
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butPrevious" runat="server" Text="Previous" Handler="OnPreviousClick" />
  </wx:NavigationBar>
</form>
