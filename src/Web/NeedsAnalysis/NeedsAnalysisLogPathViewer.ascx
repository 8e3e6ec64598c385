<%@ Control Language="C#" %>
<wx:Grid ID="gPathLog" runat="server" Bind="NeedsAnalysisResult.PathLog">
  <wx:GridColumn ID="gcName" runat="server" Bind="Name" HeaderText="Name" />
  <wx:GridColumn ID="gcValue" runat="server" Bind="Value" HeaderText="Value" />
</wx:Grid>
