<%@ Control Language="C#" %>
<wx:GroupBox ID="GroupBox1" runat="server" Title="Select Budget Analyses">
  <wx:EditBox ID="ebYear" runat="server" Label="Beginning Year" Criteria="BeginningAnalysisYear" />
  <wx:EditBox ID="ebDescription" runat="server" Label="Budget Definition" Criteria="AssetBudgetDefinition.Name" />
</wx:GroupBox>
<wx:Grid ID="gBudgetAnalysis" runat="server" Bind="Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisCollection" KeyColumn="BudgetAnalysisKey" MultiSelect="true" Selectable="true">
  <wx:GridColumn ID="gcKey" runat="server" Bind="BudgetAnalysisKey" HeaderText="ID" />
  <wx:GridColumn ID="gcDefinition" runat="server" Bind="AssetBudgetDefinition.Name" HeaderText="Budget Definition" />
  <wx:GridColumn ID="gcYear" runat="server" Bind="BeginningAnalysisYear" HeaderText="Beginning Year" />
</wx:Grid>
<wx:NavigationBar ID="NavigationBar1" runat="server">
  <wx:Button ID="button1" runat="server" Text="Search" Handler="PerformSearch" />
  <wx:Button ID="button2" runat="server" Text="Select" Handler="OnPopupSelect" />
  <wx:Button ID="button3" runat="server" Text="Cancel" Handler="OnPopupCancel" />
</wx:NavigationBar>
