<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the Welririx platform: the Asset Management pickers' list (asset groups, roadway feature types). --%>
<form id="form1" runat="server">
  <wx:Grid ID="gPick" runat="server" KeyColumn="Key" Selectable="true">
    <wx:GridColumn ID="gcCode" runat="server" Bind="Code" HeaderText="ID" />
    <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butOK" runat="server" Text="OK" Handler="OnPick" />
    <wx:Button ID="butCancel" runat="server" Text="Cancel" Handler="OnCancel" />
  </wx:NavigationBar>
</form>
