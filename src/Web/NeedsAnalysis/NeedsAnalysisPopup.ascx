<%@ Control Language="C#" %>
<wx:GroupBox ID="GroupBox1" runat="server" Title="Needs Analyses">
  <wx:EditBox ID="ebDescription" runat="server" Label="Description" Criteria="Description" />
</wx:GroupBox>
<wx:Grid ID="gAnalysis" runat="server" Bind="Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisCollection" Selectable="true" MultiSelect="true">
  <wx:GridColumn ID="gcNeedsAnalysisKey" runat="server" Bind="NeedsAnalysisKey" HeaderText="Needs analysis" />
  <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
  <wx:GridColumn ID="gcDate" runat="server" Bind="RunDateTime" HeaderText="Run" />
</wx:Grid>
<wx:NavigationBar ID="NavigationBar1" runat="server">
  <wx:Button ID="btnSearch" runat="server" Text="Search" Handler="PerformSearch" />
  <wx:Button ID="btnOK" runat="server" Text="OK" Handler="OnPopupSelect" />
  <wx:Button ID="btnCancel" runat="server" Text="Cancel" Handler="OnPopupCancel" />
</wx:NavigationBar>
