<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.UpdateDecisionModel" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAUpdateDecisionModel" runat="server" Title="Decision Model">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="DecisionModel.Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="DecisionModel.Description" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSaveDecisionModel" />
    <wx:Button ID="button2" runat="server" Text="Cancel" Handler="Close" />
  </wx:NavigationBar>
</form>
