<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisViewer" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GABudgetAnalysis" runat="server" Title="Budget Analysis">
    <wx:EditBox ID="ebKey" runat="server" Label="ID" Bind="BudgetAnalysis.BudgetAnalysisKey" ReadOnly="true" />
    <wx:EditBox ID="ebBudget" runat="server" Label="Budget Definition" Bind="BudgetAnalysis.AssetBudgetDefinition.Name" ReadOnly="true" LookupHandler="OpenBudgetIDViewer" />
  </wx:GroupArea>
  <wx:TabPane ID="tpnBudgetAnalysis" runat="server" SwapHandler="SwapTabPaneRule">
    <wx:TabPage ID="tpgInformation" runat="server" Title="Information" />
    <wx:TabPage ID="tpgResults" runat="server" Title="Results" />
  </wx:TabPane>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnRefresh" runat="server" Text="Refresh" Handler="RefreshProcessingDetails" />
    <wx:Button ID="btnReRun" runat="server" Text="Re-run" Handler="OnReRunAnalysis" />
    <wx:Button ID="btnDistribution" runat="server" Text="Budget Year Distribution" Handler="BudgetYearDistribution" />
    <wx:Button ID="btnRehabilitation" runat="server" Text="Annual Rehabilitation" Handler="AnnualRehabilitation" />
    <wx:Button ID="btnComparison" runat="server" Text="Budget Comparison" Handler="BudgetComparison" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
