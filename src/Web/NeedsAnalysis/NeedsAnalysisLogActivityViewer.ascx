<%@ Control Language="C#" %>
<wx:Grid ID="gActivityLog" runat="server" Bind="NeedsAnalysisResult.ActivityLog">
  <wx:GridColumn ID="gcName" runat="server" Bind="Name" HeaderText="Name" />
  <wx:GridColumn ID="gcValue" runat="server" Bind="Value" HeaderText="Value" />
</wx:Grid>
