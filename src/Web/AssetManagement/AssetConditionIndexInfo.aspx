<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the Welririx platform: the inspection indexes of an asset type. --%>
<form id="form1" runat="server">
  <wx:Grid ID="gPick" runat="server" KeyColumn="InspectionIndex" Selectable="true">
    <wx:GridColumn ID="gcIndex" runat="server" Bind="InspectionIndex" HeaderText="Index" />
    <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
    <wx:GridColumn ID="gcLow" runat="server" Bind="LowRange" HeaderText="Low" />
    <wx:GridColumn ID="gcHigh" runat="server" Bind="HighRange" HeaderText="High" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butOK" runat="server" Text="OK" Handler="OnPick" />
    <wx:Button ID="butCancel" runat="server" Text="Cancel" Handler="OnCancel" />
  </wx:NavigationBar>
</form>
