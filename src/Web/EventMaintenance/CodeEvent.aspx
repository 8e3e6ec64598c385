<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAFormula" runat="server" Title="Formula">
    <wx:EditBox ID="ebName" runat="server" Label="Name" Bind="EventHandler.HandlerDisplayName" Required="true" />
    <wx:EditBox ID="ebExpression" runat="server" Label="Expression" Bind="EventHandler.Expression" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSave" />
    <wx:Button ID="button2" runat="server" Text="Cancel" Handler="OnCancel" />
  </wx:NavigationBar>
</form>
