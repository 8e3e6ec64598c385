<%@ Control Language="C#" %>
<wx:Grid ID="gOtherResults" runat="server" Bind="NeedsAnalysisResult.OtherResults" KeyColumn="NeedsAnalysisResultKey">
  <wx:GridColumn ID="gcResultKey" runat="server" Bind="NeedsAnalysisResultKey" HeaderText="Result" />
  <wx:GridColumn ID="gcActivity" runat="server" Bind="ActCode" HeaderText="Activity" />
  <wx:GridColumn ID="gcTargetYear" runat="server" Bind="TargetYear" HeaderText="Target year" />
  <wx:GridColumn ID="gcCost" runat="server" Bind="Cost" HeaderText="Cost" />
  <wx:GridColumn ID="gcFailed" runat="server" Bind="Failed" HeaderText="Rejected" />
</wx:Grid>
