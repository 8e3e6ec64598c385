<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinitionCreated" %>
<form id="form1" runat="server">
  <wx:GroupBox ID="GroupBox1" runat="server">
    <wx:Label ID="lbCreated" runat="server" Text="The budget definition was saved." />
  </wx:GroupBox>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Open Info Viewer" Handler="OpenInfoviewer" />
    <wx:Button ID="button2" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
