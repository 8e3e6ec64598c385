<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Needs Analysis Priority" %>
<form id="form1" runat="server">
  <wx:Grid ID="gReport" runat="server">
    <wx:GridColumn ID="gcTargetYear" runat="server" HeaderText="Target year" />
    <wx:GridColumn ID="gcBenefitCost" runat="server" HeaderText="Benefit / cost" />
    <wx:GridColumn ID="gcActivity" runat="server" HeaderText="Activity" />
    <wx:GridColumn ID="gcAsset" runat="server" HeaderText="Asset" />
    <wx:GridColumn ID="gcCost" runat="server" HeaderText="Cost" />
    <wx:GridColumn ID="gcSubTotal" runat="server" HeaderText="Subtotal" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnPrevious" runat="server" Text="Previous" Handler="OnPreviousClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
