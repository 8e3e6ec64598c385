<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.AnnualRehabilitation" %>
<form id="form1" runat="server">
  <wx:Grid ID="gReport" runat="server">
    <wx:GridColumn ID="gcBudgetYear" runat="server" HeaderText="Budget Year" />
    <wx:GridColumn ID="gcTargetYear" runat="server" HeaderText="Target Year" />
    <wx:GridColumn ID="gcActivity" runat="server" HeaderText="Activity" />
    <wx:GridColumn ID="gcAsset" runat="server" HeaderText="Asset" />
    <wx:GridColumn ID="gcAssetType" runat="server" HeaderText="Asset Type" />
    <wx:GridColumn ID="gcCost" runat="server" HeaderText="Cost" />
    <wx:GridColumn ID="gcSubTotal" runat="server" HeaderText="Subtotal" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnPrevious" runat="server" Text="Previous" Handler="OnPreviousClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
