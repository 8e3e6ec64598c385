<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreateDecisionNode" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreateDecisionModel" runat="server" Title="Decision Node">
    <wx:EditBox ID="ebParentNode" runat="server" Label="Parent node" ReadOnly="true" />
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="DecisionModelNode.NodeName" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="DecisionModelNode.Description" />
    <wx:EditBox ID="ebDecisionFormula" runat="server" Label="Decision formula" Bind="DecisionModelNode.DecisionFormula.HandlerDisplayName" LookupHandler="OnDecisionFormulaSelect" OnChange="OnDecisionFormulaChanged" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSaveDecisionNode" />
  </wx:NavigationBar>
</form>
