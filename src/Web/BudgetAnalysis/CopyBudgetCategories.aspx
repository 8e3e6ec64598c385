<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CopyBudgetCategories" %>
<form id="form1" runat="server">
  <wx:DropDownBox ID="ddbViewYear" runat="server" Label="Copy From" OnChange="OnChangeViewYear" />
  <wx:Grid ID="gCategories" runat="server" KeyColumn="gcKey" MultiSelect="true">
    <wx:GridColumn ID="gcKey" runat="server" Bind="CategoryKey" HeaderText="Key" />
    <wx:GridColumn ID="gcName" runat="server" HeaderText="Category" />
    <wx:GridColumn ID="gcAmount" runat="server" HeaderText="Budget Amount" />
    <wx:GridColumn ID="gcCatOrder" runat="server" HeaderText="Order" />
  </wx:Grid>
  <wx:Grid ID="gYears" runat="server" KeyColumn="gcYearKey" MultiSelect="true">
    <wx:GridColumn ID="gcYearKey" runat="server" Bind="YearKey" HeaderText="Year" />
    <wx:GridColumn ID="gcYearName" runat="server" HeaderText="Copy To" />
  </wx:Grid>
  <wx:EditBox ID="ebAnnualChange" runat="server" Label="Annual Change" />
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Copy" Handler="OnCopyCategory" />
    <wx:Button ID="button2" runat="server" Text="Cancel" Handler="CloseView" />
  </wx:NavigationBar>
</form>
