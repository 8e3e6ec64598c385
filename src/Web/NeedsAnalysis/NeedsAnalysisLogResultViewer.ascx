<%@ Control Language="C#" %>
<wx:EditBox ID="ebTargetYear" runat="server" Label="Target year" Bind="NeedsAnalysisResult.TargetYear" ReadOnly="true" />
<wx:EditBox ID="ebCost" runat="server" Label="Cost" Bind="NeedsAnalysisResult.Cost" ReadOnly="true" />
<wx:EditBox ID="ebBenefit" runat="server" Label="Benefit" Bind="NeedsAnalysisResult.Benefit" ReadOnly="true" />
<wx:EditBox ID="ebCostBenefit" runat="server" Label="Benefit / cost" Bind="NeedsAnalysisResult.CostBenefit" ReadOnly="true" />
<wx:EditBox ID="ebFailed" runat="server" Label="Rejected" Bind="NeedsAnalysisResult.Failed" ReadOnly="true" />
