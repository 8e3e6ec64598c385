<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<form id="form1" runat="server">
  <wx:Grid ID="gHandlers" runat="server" KeyColumn="gridHandlerKey" Selectable="true">
    <wx:GridColumn ID="gcHandlerKey" runat="server" Bind="gridHandlerKey" HeaderText="Key" />
    <wx:GridColumn ID="gcHandlerName" runat="server" Bind="HandlerDisplayName" HeaderText="Formula" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="OK" Handler="OnSelect" />
    <wx:Button ID="button3" runat="server" Text="New Formula" Handler="OnNewFormula" />
    <wx:Button ID="button2" runat="server" Text="Cancel" Handler="CloseView" />
  </wx:NavigationBar>
</form>
