<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.InitiateBudgetAnalysis" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreatePredictiveCurve" runat="server" Title="Budget Analysis">
    <wx:EditBox ID="ebYear" runat="server" Label="Beginning Year" Bind="BudgetAnalysis.BeginningAnalysisYear" Required="true" />
    <wx:ComponentDropDownBox ID="ddbBudget" runat="server" Label="Budget Definition" Bind="BudgetAnalysis.AssetBudgetDefinition.AssetBudgetDefinitionKey" Source="Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinitionCollection|Name" Required="true" />
    <wx:Grid ID="gNeeds" runat="server" Bind="BudgetAnalysis.BudgetAnalysisNeedsLinks">
      <wx:GridColumn ID="gcNeedsKey" runat="server" Bind="NeedsAnalysis.NeedsAnalysisKey" HeaderText="Needs Analysis" />
      <wx:GridColumn ID="gcDescription" runat="server" Bind="NeedsAnalysis.Description" HeaderText="Description" />
    </wx:Grid>
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Add Needs Analyses" Handler="OnAddNeedsAnalysis" />
    <wx:Button ID="button2" runat="server" Text="Begin" Handler="OnBeginAnalysis" />
    <wx:Button ID="button3" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
