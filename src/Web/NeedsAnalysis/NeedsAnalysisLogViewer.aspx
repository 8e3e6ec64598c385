<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.InfoViewerPage" HeaderTitle="Needs Analysis Result Log" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAResult" runat="server" Title="Needs Analysis Result">
    <wx:EditBox ID="ebResult" runat="server" Label="Result" Bind="NeedsAnalysisResult.NeedsAnalysisResultKey" ReadOnly="true" />
    <wx:EditBox ID="ebAsset" runat="server" Label="Asset" Bind="NeedsAnalysisResult.NeedsAnalysisSegment.AssetID" ReadOnly="true" />
    <wx:EditBox ID="ebActivity" runat="server" Label="Activity" Bind="NeedsAnalysisResult.ActCode" ReadOnly="true" />
  </wx:GroupArea>
  <wx:TabPane ID="tpnActivityInfo" runat="server" SwapHandler="SwapTabPaneRule">
    <wx:TabPage ID="tpgResults" runat="server" Title="Result" />
    <wx:TabPage ID="tpgIndex" runat="server" Title="Index Values" />
    <wx:TabPage ID="tpgPath" runat="server" Title="Decision Path" />
    <wx:TabPage ID="tpgActivity" runat="server" Title="Activities" />
    <wx:TabPage ID="tpgOther" runat="server" Title="Other Results" />
  </wx:TabPane>
  <wx:EditBox ID="ebErrorLog" runat="server" Label="Error log" Bind="NeedsAnalysisResult.ErrorLog" ReadOnly="true" />
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butShowAsset" runat="server" Text="Show Asset" Handler="OnShowAsset" />
    <wx:Button ID="butClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
