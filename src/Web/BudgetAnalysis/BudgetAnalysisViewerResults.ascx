<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisViewerResults" %>
<wx:GroupBox ID="GBFunded" runat="server" Title="Funded">
  <wx:Grid ID="gFunded" runat="server" Bind="FundedActivities" KeyColumn="BudgetAnalysisResultKey" RowHandler="OnOpenLogViewer">
    <wx:GridColumn ID="gcAsset" runat="server" Bind="NeedsAnalysisResult.NeedsAnalysisSegment.AssetID" HeaderText="Asset" />
    <wx:GridColumn ID="gcActivity" runat="server" Bind="NeedsAnalysisResult.ActCode" HeaderText="Activity" />
    <wx:GridColumn ID="gcTargetYear" runat="server" Bind="NeedsAnalysisResult.TargetYear" HeaderText="Target Year" />
    <wx:GridColumn ID="gcCost" runat="server" Bind="NeedsAnalysisResult.Cost" HeaderText="Cost" />
    <wx:GridColumn ID="gcFundingYear" runat="server" Bind="FundingYear" HeaderText="Funding Year" />
    <wx:GridColumn ID="gcCategory" runat="server" Bind="AssetBudgetCategory.Name" HeaderText="Category" />
  </wx:Grid>
</wx:GroupBox>
<wx:GroupBox ID="GBNotFunded" runat="server" Title="Not Funded">
  <wx:Grid ID="gNotFunded" runat="server" Bind="NonFundedActivities" KeyColumn="BudgetAnalysisResultKey" RowHandler="OnOpenLogViewer">
    <wx:GridColumn ID="gcNFAsset" runat="server" Bind="NeedsAnalysisResult.NeedsAnalysisSegment.AssetID" HeaderText="Asset" />
    <wx:GridColumn ID="gcNFActivity" runat="server" Bind="NeedsAnalysisResult.ActCode" HeaderText="Activity" />
    <wx:GridColumn ID="gcNFTargetYear" runat="server" Bind="NeedsAnalysisResult.TargetYear" HeaderText="Target Year" />
    <wx:GridColumn ID="gcNFCost" runat="server" Bind="NeedsAnalysisResult.Cost" HeaderText="Cost" />
  </wx:Grid>
</wx:GroupBox>
