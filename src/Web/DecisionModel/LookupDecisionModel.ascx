<%@ Control Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.LookupDecisionModel" %>
<wx:GroupBox ID="GroupBox1" runat="server" Title="Find Decision Models">
  <wx:EditBox ID="ebModelID" runat="server" Label="Model ID" Criteria="Name" />
  <wx:EditBox ID="ebDescription" runat="server" Label="Description" Criteria="Description" />
</wx:GroupBox>
<wx:NavigationBar ID="NavigationBar1" runat="server">
  <wx:Button ID="button1" runat="server" Text="Search" Handler="PerformSearch" />
  <wx:Button ID="button2" runat="server" Text="Clone" Handler="OnCloneDecisionModel" />
  <wx:Button ID="button3" runat="server" Text="Delete" Handler="OnDeleteDecisionModel" />
</wx:NavigationBar>
<wx:Grid ID="gModels" runat="server" Bind="Welririx.AssetManagement.AssetAnalysis.DecisionModelCollection" KeyColumn="DecisionModelKey" Selectable="true" ZoomApplet="Welririx.AssetManagement.AssetAnalysis.DecisionModelInfoViewerApplet">
  <wx:GridColumn ID="gcID" runat="server" Bind="Name" HeaderText="Model ID" />
  <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
</wx:Grid>
