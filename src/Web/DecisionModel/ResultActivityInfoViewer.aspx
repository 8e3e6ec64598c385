<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.ResultActivityInfoViewer" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreateResultActivity" runat="server" Title="Result Activity">
    <wx:EditBox ID="ebName" runat="server" Label="Result node" ReadOnly="true" />
    <wx:EditBox ID="ebActivity" runat="server" Label="Activity" Bind="ResultActivity.ActivityKey.ActivityCode" LookupHandler="OnActivityTypeSelect" Required="true" />
    <wx:EditBox ID="ebBenefitFormula" runat="server" Label="Benefit formula" Bind="ResultActivity.BenefitFormula.HandlerDisplayName" LookupHandler="OnBenefitFormulaSelect" />
    <wx:EditBox ID="ebCostFormula" runat="server" Label="Cost formula" Bind="ResultActivity.CostFormula.HandlerDisplayName" LookupHandler="OnCostFormulaSelect" />
    <wx:EditBox ID="ebTargetYearFormula" runat="server" Label="Target year formula" Bind="ResultActivity.TargetYearFormula.HandlerDisplayName" LookupHandler="OnTargetYearFormulaSelect" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSaveResultActivity" />
    <wx:Button ID="button2" runat="server" Text="Close" Handler="Close" />
  </wx:NavigationBar>
</form>
