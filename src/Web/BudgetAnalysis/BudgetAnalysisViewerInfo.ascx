<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisViewerInfo" %>
<wx:EditBox ID="ebYear" runat="server" Label="Beginning Year" Bind="BudgetAnalysis.BeginningAnalysisYear" ReadOnly="true" />
<wx:EditBox ID="ebEndYear" runat="server" Label="End Year" ReadOnly="true" />
<wx:EditBox ID="ebStatus" runat="server" Label="Status" ReadOnly="true" />
<wx:Grid ID="gNeeds" runat="server" Bind="BudgetAnalysis.BudgetAnalysisNeedsLinks">
  <wx:GridColumn ID="gcNeedsKey" runat="server" Bind="NeedsAnalysis.NeedsAnalysisKey" HeaderText="Needs Analysis" />
  <wx:GridColumn ID="gcDescription" runat="server" Bind="NeedsAnalysis.Description" HeaderText="Description" />
</wx:Grid>
