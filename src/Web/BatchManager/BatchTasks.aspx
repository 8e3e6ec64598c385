<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<form id="form1" runat="server">
  <wx:Grid ID="gTasks" runat="server" Bind="Schedules" KeyColumn="Task.TaskKey" ZoomApplet="Welririx.Core.BatchProcessing.BatchManagerStatusApplet">
    <wx:GridColumn ID="gcTask" runat="server" Bind="Task.TaskName" HeaderText="Task" />
    <wx:GridColumn ID="gcStatus" runat="server" Bind="ScheduleStatus" HeaderText="Status" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
