<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.DecisionModelNodeFormulaPopup" %>
<form id="form1" runat="server">
  <wx:Grid ID="CalcGrid" runat="server" KeyColumn="intName" Selectable="true" RowHandler="OnEditCalculation" DeleteHandler="OnDeleteCalculation">
    <wx:GridColumn ID="dispName" runat="server" HeaderText="Formula" />
  </wx:Grid>
  <wx:NavigationBar ID="PageNavBar" runat="server">
    <wx:Button ID="button1" runat="server" Text="Select" Handler="OnNavSelect" />
    <wx:Button ID="button2" runat="server" Text="New Formula" Handler="OnNewCalculation" />
  </wx:NavigationBar>
</form>
