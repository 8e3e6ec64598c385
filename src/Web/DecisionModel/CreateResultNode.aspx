<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreateResultNode" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreateDecisionModel" runat="server" Title="Result Node">
    <wx:EditBox ID="ebParentNode" runat="server" Label="Parent node" ReadOnly="true" />
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="DecisionModelNode.NodeName" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="DecisionModelNode.Description" />
  </wx:GroupArea>
  <wx:Grid ID="gResultActivities" runat="server" Bind="DecisionModelNode.ResultActivities" RowHandler="OnResultActivityEdit">
    <wx:GridColumn ID="gcActivity" runat="server" Bind="ActivityKey.ActivityCode" HeaderText="Activity" />
    <wx:GridColumn ID="gcBenefit" runat="server" Bind="BenefitFormula.HandlerDisplayName" HeaderText="Benefit formula" />
    <wx:GridColumn ID="gcCost" runat="server" Bind="CostFormula.HandlerDisplayName" HeaderText="Cost formula" />
    <wx:GridColumn ID="gcTargetYear" runat="server" Bind="TargetYearFormula.HandlerDisplayName" HeaderText="Target year formula" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSaveResultNode" />
    <wx:Button ID="button2" runat="server" Text="Add Activity" Handler="OnResultActivityAdd" />
  </wx:NavigationBar>
</form>
