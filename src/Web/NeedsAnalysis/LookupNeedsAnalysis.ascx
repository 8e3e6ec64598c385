<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.LookupNeedsAnalysis" %>
<wx:GroupBox ID="GroupBox1" runat="server" Title="Find Needs Analyses">
  <wx:EditBox ID="ebNeedAnalysisID" runat="server" Label="Needs analysis" Criteria="NeedsAnalysisKey" />
  <wx:EditBox ID="ebDescription" runat="server" Label="Description" Criteria="Description" />
</wx:GroupBox>
<wx:Grid ID="gAnalysis" runat="server" Bind="Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisCollection" Selectable="true" ZoomApplet="Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisViewerApplet">
  <wx:GridColumn ID="gcNeedsAnalysisKey" runat="server" Bind="NeedsAnalysisKey" HeaderText="Needs analysis" />
  <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
  <wx:GridColumn ID="gcDate" runat="server" Bind="RunDateTime" HeaderText="Run" />
</wx:Grid>
<wx:NavigationBar ID="NavigationBar1" runat="server">
  <wx:Button ID="btnSearch" runat="server" Text="Search" Handler="PerformSearch" />
  <wx:Button ID="btnDelete" runat="server" Text="Delete" Handler="OnDeleteNeedsAnalysis" />
  <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
</wx:NavigationBar>
