<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.BudgetComparison" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GABudgetComparison" runat="server" Title="Budget Comparison">
    <wx:DropDownBox ID="ddbAssetType" runat="server" Label="Asset Type" />
    <wx:EditBox ID="ebIndex" runat="server" Label="Inspection Index" LookupHandler="OnSelectIndex" />
    <wx:EditBox ID="ebYears" runat="server" Label="Number of Years" />
    <wx:Grid ID="gBudgetAnalysis" runat="server" Bind="BudgetAnalysisCollection" KeyColumn="BudgetAnalysisKey" DeleteHandler="OnRemoveBudgetAnalysis">
      <wx:GridColumn ID="gcKey" runat="server" Bind="BudgetAnalysisKey" HeaderText="Budget Analysis" />
      <wx:GridColumn ID="gcDefinition" runat="server" Bind="AssetBudgetDefinition.Description" HeaderText="Budget Definition" />
      <wx:GridColumn ID="gcYear" runat="server" Bind="BeginningAnalysisYear" HeaderText="Beginning Year" />
    </wx:Grid>
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnAdd" runat="server" Text="Add Budget Analyses" Handler="OnSelectBudgetAnalysis" />
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="OnNextClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
