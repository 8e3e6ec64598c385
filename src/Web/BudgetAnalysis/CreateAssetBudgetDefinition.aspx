<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreateAssetBudgetDefinition" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreatePredictiveCurve" runat="server" Title="Budget Definition">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="AssetBudgetDefinition.Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="AssetBudgetDefinition.Description" />
    <wx:EditBox ID="ebBudgetPeriod" runat="server" Label="Budget Period (years)" Bind="AssetBudgetDefinition.BudgetPeriod" Required="true" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSaveBudget" />
    <wx:Button ID="button2" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
