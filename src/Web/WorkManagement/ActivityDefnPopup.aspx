<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<form id="form1" runat="server">
  <wx:EditBox ID="ebCode" runat="server" Label="Activity code" Criteria="ActivityCode" />
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Search" Handler="PerformSearch" />
    <wx:Button ID="button2" runat="server" Text="Select" Handler="OnSelectActivity" />
    <wx:Button ID="button3" runat="server" Text="Cancel" Handler="OnPopupCancel" />
  </wx:NavigationBar>
  <wx:Grid ID="gActivities" runat="server" Bind="Welririx.WorkManagement.ActivityDefinitionCollection" KeyColumn="ActivityCode" Selectable="true">
    <wx:GridColumn ID="gcCode" runat="server" Bind="ActivityCode" HeaderText="Code" />
    <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
  </wx:Grid>
</form>
