<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.DecisionModelValidationOptions" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAOptions" runat="server" Title="Check">
    <wx:CheckBox ID="chkTestDecisionNodes" runat="server" Text="Decision nodes have child nodes" />
    <wx:CheckBox ID="chkTestDecisionNodeFormula" runat="server" Text="Decision nodes have a formula" />
    <wx:CheckBox ID="chkTestResultNodes" runat="server" Text="Result nodes have activities" />
    <wx:CheckBox ID="chkTestBenefitFormula" runat="server" Text="Activities have a benefit formula" />
    <wx:CheckBox ID="chkTestCostFormula" runat="server" Text="Activities have a cost formula" />
    <wx:CheckBox ID="chkTestTargetYearFormula" runat="server" Text="Activities have a target year formula" />
    <wx:CheckBox ID="chkTestMissingResultNodes" runat="server" Text="Decision nodes lead to a result node" />
  </wx:GroupArea>
  <wx:NavigationBar ID="PageNavBar" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnOptionsSave" />
    <wx:Button ID="button2" runat="server" Text="Close" Handler="OnOptionsClose" />
  </wx:NavigationBar>
</form>
