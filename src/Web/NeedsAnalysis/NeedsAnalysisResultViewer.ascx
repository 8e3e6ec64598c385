<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisResultViewer" %>
<wx:Grid ID="gResult" runat="server" Bind="SelectedResults" KeyColumn="NeedsAnalysisResultKey" ZoomApplet="Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisLogViewerApplet">
  <wx:GridColumn ID="gcResultKey" runat="server" Bind="NeedsAnalysisResultKey" HeaderText="Result" />
  <wx:GridColumn ID="gcAsset" runat="server" Bind="NeedsAnalysisSegment.AssetID" HeaderText="Asset" />
  <wx:GridColumn ID="gcActivity" runat="server" Bind="ActCode" HeaderText="Activity" />
  <wx:GridColumn ID="gcTargetYear" runat="server" Bind="TargetYear" HeaderText="Target year" />
  <wx:GridColumn ID="gcCost" runat="server" Bind="Cost" HeaderText="Cost" />
  <wx:GridColumn ID="gcBenefit" runat="server" Bind="Benefit" HeaderText="Benefit" />
  <wx:GridColumn ID="gcCostBenefit" runat="server" Bind="CostBenefit" HeaderText="Benefit / cost" />
</wx:Grid>
