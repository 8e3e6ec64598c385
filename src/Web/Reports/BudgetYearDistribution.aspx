<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.BudgetYearDistribution" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GABudgetYearDistribution" runat="server" Title="Budget Year Distribution">
    <wx:EditBox ID="ebBudgetAnalysisID" runat="server" Label="Budget Analysis" LookupHandler="OnSelectBudgetAnalysis" />
    <wx:DropDownBox ID="ddbScaleValues" runat="server" Label="Scale" OnChange="OnSelectScaleValue">
      <asp:ListItem Value="" Text="" /><asp:ListItem Value="Count" /><asp:ListItem Value="Length" /><asp:ListItem Value="Area" /><asp:ListItem Value="Cost" />
    </wx:DropDownBox>
    <wx:DropDownBox ID="ddbUnitOfMeasure" runat="server" Label="Unit of Measure" Visible="false" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="OnNextClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
