<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CloneDecisionModelPopup" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAUpdateDecisionModel" runat="server" Title="New Decision Model">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="OK" Handler="OnReturnFromCloneDecisionModel" />
    <wx:Button ID="button2" runat="server" Text="Cancel" Handler="OnCloseCloneDecisionModel" />
  </wx:NavigationBar>
</form>
