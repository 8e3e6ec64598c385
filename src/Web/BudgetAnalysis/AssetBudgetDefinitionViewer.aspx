<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinitionViewer" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="gaDefinition" runat="server" Title="Budget Definition">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="AssetBudgetDefinition.Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="AssetBudgetDefinition.Description" />
    <wx:EditBox ID="ebBudgetPeriod" runat="server" Label="Budget Period (years)" Bind="AssetBudgetDefinition.BudgetPeriod" Required="true" />
  </wx:GroupArea>
  <wx:GroupArea ID="gaCategories" runat="server" Title="Categories">
    <wx:DropDownBox ID="ddbViewYear" runat="server" Label="View Year" OnChange="OnChangeViewYear" />
    <wx:Grid ID="gCategories" runat="server" Bind="AssetBudgetCategories" Rearrange="true" OrderProperty="CategoryOrder" RowHandler="OnUpdCategory">
      <wx:GridColumn ID="gcName" runat="server" Bind="Name" HeaderText="Name" />
      <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
      <wx:GridColumn ID="gcAmount" runat="server" Bind="BudgetAmount" HeaderText="Budget Amount" />
      <wx:GridColumn ID="gcFormula" runat="server" Bind="FundingFormula.HandlerDisplayName" HeaderText="Funding Formula" />
      <wx:GridColumn ID="gcCatOrder" runat="server" Bind="CategoryOrder" HeaderText="Order" />
    </wx:Grid>
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSaveBudgetDefinition" />
    <wx:Button ID="button2" runat="server" Text="Add Category" Handler="OnAddCategory" />
    <wx:Button ID="button3" runat="server" Text="Copy Categories" Handler="OnCopyCategories" />
    <wx:Button ID="btnPrevious" runat="server" Text="Previous" Handler="InfoPreviousButtonClicked||false" />
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="InfoNextButtonClicked||false" />
    <wx:Button ID="button4" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
