<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisInfoViewer" %>
<wx:EditBox ID="ebMaxLength" runat="server" Label="Maximum segment length (ft)" Bind="NeedsAnalysis.MaximumLengthInFeet" ReadOnly="true" />
<wx:Grid ID="gAssetGroups" runat="server" Bind="NeedsAnalysis.NeedsAnalysisGroup">
  <wx:GridColumn ID="gcGroupKey" runat="server" Bind="AssetGroup.GroupKey" HeaderText="Key" />
  <wx:GridColumn ID="gcName" runat="server" Bind="AssetGroup.AssetGroupID" HeaderText="Asset group" />
  <wx:GridColumn ID="gcDesc" runat="server" Bind="AssetGroup.Description" HeaderText="Description" />
</wx:Grid>
<wx:Grid ID="gFeature" runat="server" Bind="NeedsAnalysis.NeedsAnalysisFeature">
  <wx:GridColumn ID="gcFeatKey" runat="server" Bind="NeedsAnalysisFeatKey" HeaderText="Key" />
  <wx:GridColumn ID="gcFeatureType" runat="server" Bind="FeatureType" HeaderText="Feature type" />
  <wx:GridColumn ID="gcFeatureCode" runat="server" Bind="FeatureCode" HeaderText="Feature code" />
</wx:Grid>
