<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.LookupBudgetAnalysisResults" %>
<wx:GroupBox ID="GroupBox1" runat="server" Title="Find Budget Analyses">
  <wx:EditBox ID="ebYear" runat="server" Label="Beginning Year" Criteria="BeginningAnalysisYear" />
  <wx:EditBox ID="ebDescription" runat="server" Label="Budget Definition" Criteria="AssetBudgetDefinition.Name" />
</wx:GroupBox>
<wx:Grid ID="gBudgets" runat="server" Bind="Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisCollection" KeyColumn="BudgetAnalysisKey" MultiSelect="true" ZoomApplet="Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisViewerApplet">
  <wx:GridColumn ID="gcKey" runat="server" Bind="BudgetAnalysisKey" HeaderText="ID" />
  <wx:GridColumn ID="gcDefinition" runat="server" Bind="AssetBudgetDefinition.Name" HeaderText="Budget Definition" />
  <wx:GridColumn ID="gcYear" runat="server" Bind="BeginningAnalysisYear" HeaderText="Beginning Year" />
</wx:Grid>
<wx:NavigationBar ID="NavigationBar1" runat="server">
  <wx:Button ID="button1" runat="server" Text="Search" Handler="PerformSearch" />
  <wx:Button ID="button2" runat="server" Text="Delete" Handler="OnDeleteBudget" />
  <wx:Button ID="button3" runat="server" Text="Close" Handler="CloseView" />
</wx:NavigationBar>
