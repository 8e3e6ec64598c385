<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisViewer" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GANeedsAnalysis" runat="server" Title="Needs Analysis">
    <wx:EditBox ID="ebKey" runat="server" Label="Needs analysis" Bind="NeedsAnalysis.NeedsAnalysisKey" ReadOnly="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="NeedsAnalysis.Description" ReadOnly="true" />
    <wx:EditBox ID="ebDecisionModel" runat="server" Label="Decision model" Bind="NeedsAnalysis.DecisionModel.Name" ReadOnly="true" />
    <wx:EditBox ID="ebRunDate" runat="server" Label="Run" Bind="NeedsAnalysis.RunDateTime" ReadOnly="true" />
  </wx:GroupArea>
  <wx:TabPane ID="tpnActivityInfo" runat="server">
    <wx:TabPage ID="tpgInformation" runat="server" Title="Information" SwapHandler="SwapInformationTabPane" />
    <wx:TabPage ID="tpgSelected" runat="server" Title="Selected Activities" SwapHandler="SwapSelectedTabPane" />
    <wx:TabPage ID="tpgRejected" runat="server" Title="Rejected Activities" SwapHandler="SwapRejectedTabPane" />
  </wx:TabPane>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butRefresh" runat="server" Text="Refresh" Handler="RefreshData" />
    <wx:Button ID="butReRun" runat="server" Text="Re-Run" Handler="OnReRunAnalysis" />
    <wx:Button ID="butTargetYear" runat="server" Text="Target Year Distribution" Handler="TargetYearDistributionReport" />
    <wx:Button ID="butPriority" runat="server" Text="Priority Report" Handler="NeedsAnalysisPriorityReport" />
    <wx:Button ID="butClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
