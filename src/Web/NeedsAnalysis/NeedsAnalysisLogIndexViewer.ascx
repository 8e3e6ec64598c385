<%@ Control Language="C#" %>
<wx:Grid ID="gIndexLog" runat="server" Bind="NeedsAnalysisResult.IndexLog">
  <wx:GridColumn ID="gcName" runat="server" Bind="Name" HeaderText="Name" />
  <wx:GridColumn ID="gcValue" runat="server" Bind="Value" HeaderText="Value" />
</wx:Grid>
