<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreateNeedsAnalysis" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreateNeedsAnalysis" runat="server" Title="Needs Analysis">
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="NeedsAnalysis.Description" Required="true" />
    <wx:EditBox ID="ebDecisionModel" runat="server" Label="Decision model (name)" Bind="NeedsAnalysis.DecisionModel.Name" Required="true" />
    <wx:Grid ID="gAssetGroups" runat="server" Bind="NeedsAnalysis.NeedsAnalysisGroup">
      <wx:GridColumn ID="gcGroupKey" runat="server" Bind="AssetGroup.GroupKey" HeaderText="Key" />
      <wx:GridColumn ID="gcName" runat="server" Bind="AssetGroup.AssetGroupID" HeaderText="Asset group" />
      <wx:GridColumn ID="gcDesc" runat="server" Bind="AssetGroup.Description" HeaderText="Description" />
    </wx:Grid>
    <wx:Button ID="butAddGroups" runat="server" Text="Add Asset Groups" Handler="NewItemOnGrid" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butOnNextButton" runat="server" Text="Next" Handler="OnNextFromCreate" />
    <wx:Button ID="butCloseButton" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
