<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.EditAssetBudgetCategory" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="gaCategory" runat="server" Title="Category">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="AssetBudgetCategory.Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="AssetBudgetCategory.Description" />
    <wx:EditBox ID="ebBudgetAmount" runat="server" Label="Budget Amount" Bind="AssetBudgetCategory.BudgetAmount" />
    <wx:EditBox ID="ebFundingFormula" runat="server" Label="Funding Formula" Bind="AssetBudgetCategory.FundingFormula.HandlerDisplayName" LookupHandler="GetEventHandler" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="OK" Handler="OnSaveCategory" />
    <wx:Button ID="button2" runat="server" Text="Cancel" Handler="CloseView" />
  </wx:NavigationBar>
</form>
