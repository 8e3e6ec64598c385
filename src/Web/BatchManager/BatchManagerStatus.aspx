<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GATask" runat="server" Title="Batch Task">
    <wx:Label ID="lbTask" runat="server" /> <wx:Label ID="lbStatus" runat="server" /> <wx:Label ID="lbMessage" runat="server" />
    <wx:TabPage ID="tpgTask" runat="server" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnRefresh" runat="server" Text="Refresh" Handler="OnRefresh" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="OnClose" />
  </wx:NavigationBar>
</form>
