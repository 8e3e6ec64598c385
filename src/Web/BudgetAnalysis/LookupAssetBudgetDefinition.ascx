<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.LookupAssetBudgetDefinition" %>
<wx:GroupBox ID="GroupBox1" runat="server" Title="Find Budget Definitions">
  <wx:EditBox ID="ebName" runat="server" Label="Name" Criteria="Name" />
  <wx:EditBox ID="ebDescription" runat="server" Label="Description" Criteria="Description" />
</wx:GroupBox>
<wx:NavigationBar ID="NavigationBar1" runat="server">
  <wx:Button ID="button1" runat="server" Text="Search" Handler="PerformSearch" />
  <wx:Button ID="button2" runat="server" Text="Delete" Handler="OnDeleteBudget" />
</wx:NavigationBar>
<wx:Grid ID="gBudgets" runat="server" Bind="Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinitionCollection" Selectable="true" ZoomApplet="Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinitionViewerApplet">
  <wx:GridColumn ID="gcID" runat="server" Bind="Name" HeaderText="Name" />
  <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
  <wx:GridColumn ID="gcPeriod" runat="server" Bind="BudgetPeriod" HeaderText="Budget Period" />
</wx:Grid>
