<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisLogViewer" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAResult" runat="server" Title="Budget Analysis Result">
    <wx:EditBox ID="ebAsset" runat="server" Label="Asset" ReadOnly="true" LookupHandler="OnShowAsset" />
    <wx:EditBox ID="ebActivity" runat="server" Label="Activity" Bind="BudgetAnalysisResult.NeedsAnalysisResult.ActCode" ReadOnly="true" />
    <wx:EditBox ID="ebStatus" runat="server" Label="Status" ReadOnly="true" />
  </wx:GroupArea>
  <wx:Grid ID="gLog" runat="server" Bind="BudgetAnalysisResultLogs">
    <wx:GridColumn ID="gcMessage" runat="server" Bind="Message" HeaderText="Log" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnShowAsset" runat="server" Text="Show Asset" Handler="OnShowAsset" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseWindow" />
  </wx:NavigationBar>
</form>
