<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.LookupPredictiveCurve" %>
<wx:GroupBox ID="GroupBox1" runat="server" Title="Find Predictive Curves">
  <wx:EditBox ID="ebCurveID" runat="server" Label="Name" Criteria="Name" />
  <wx:EditBox ID="ebDescription" runat="server" Label="Description" Criteria="Description" />
</wx:GroupBox>
<wx:Grid ID="gPredictiveCurves" runat="server" Bind="Welririx.AssetManagement.AssetAnalysis.PredictiveCurveCollection" Selectable="true" ZoomApplet="Welririx.AssetManagement.AssetAnalysis.PredictiveCurveViewerApplet">
  <wx:GridColumn ID="gcID" runat="server" Bind="Name" HeaderText="Name" />
  <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
</wx:Grid>
<wx:NavigationBar ID="NavigationBar1" runat="server">
  <wx:Button ID="button1" runat="server" Text="Search" Handler="PerformSearch" />
  <wx:Button ID="button2" runat="server" Text="Delete" Handler="OnDeletePredictiveCurve" />
</wx:NavigationBar>
