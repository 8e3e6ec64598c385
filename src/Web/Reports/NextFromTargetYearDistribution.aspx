<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Target Year Distribution" %>
<form id="form1" runat="server">
  <wx:ChartControl ID="TargetYearDistributionChart" runat="server" />
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnPrevious" runat="server" Text="Previous" Handler="OnPreviousClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
