<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreateNeedsAnalysisFeature" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreateNeedsAnalysis" runat="server" Title="Roadway Segments">
    <wx:Grid ID="gFeature" runat="server" Bind="NeedsAnalysis.NeedsAnalysisFeature" KeyColumn="NeedsAnalysisFeatKey" AddHandler="OnAddNewFeature" DeleteHandler="OnDeleteFeature">
      <wx:GridColumn ID="gcFeatKey" runat="server" Bind="NeedsAnalysisFeatKey" HeaderText="Key" />
      <wx:GridColumn ID="gcFeatureType" runat="server" Bind="FeatureType" HeaderText="Feature type" Items="Attribute=RWATTRIBUTE;Asset=RWASSET;Element=RWELEMENT;Lane=RWLANE;Marking=RWMARKING" />
      <wx:GridColumn ID="gcFeatureCode" runat="server" Bind="FeatureCode" HeaderText="Feature code" LookupHandler="OnFeatureCodePop" />
      <wx:GridColumn ID="gcFeatureKey" runat="server" Bind="FeatureKey" HeaderText="Feature key" />
    </wx:Grid>
    <wx:EditBox ID="EBLength" runat="server" Label="Maximum segment length" DataType="Number" Required="true" />
    <wx:DropDownBox ID="ddbUOM" runat="server" Label="Unit of measure" OnChange="ConvertUnit" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butOnPreviousButton" runat="server" Text="Previous" Handler="OnPrevFromFeature" />
    <wx:Button ID="butOnNextButton" runat="server" Text="Next" Handler="OnNextFromFeature" />
    <wx:Button ID="butCloseButton" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
