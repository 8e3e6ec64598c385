<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreatePresentCondition" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAPresentCondition" runat="server" Title="Present Condition">
    <wx:DropDownBox ID="ddbAssetType" runat="server" Label="Asset Type" />
    <wx:EditBox ID="ebAssetGroupID" runat="server" Label="Asset Group (all when empty)" OnChange="ChangeGroupIDRule" />
    <wx:DropDownBox ID="ddbScaleValues" runat="server" Label="Scale" OnChange="OnSelectScaleValue">
      <asp:ListItem Value="" Text="" />
      <asp:ListItem Value="Percent" Text="Percent" />
      <asp:ListItem Value="Count" Text="Count" />
      <asp:ListItem Value="Length" Text="Length" />
      <asp:ListItem Value="Area" Text="Area" />
      <asp:ListItem Value="Age" Text="Age" />
      <asp:ListItem Value="Usage" Text="Usage" />
    </wx:DropDownBox>
    <wx:DropDownBox ID="ddbUnitOfMeasure" runat="server" Label="Unit of Measure" Visible="false" />
    <wx:EditBox ID="ebIndex" runat="server" Label="Inspection Index" LookupHandler="OnSelectIndex" />
    <wx:DropDownBox ID="ddbDeteriorated" runat="server" Label="Index Value">
      <asp:ListItem Value="" Text="" />
      <asp:ListItem Value="false" Text="Measured" />
      <asp:ListItem Value="true" Text="Current" />
    </wx:DropDownBox>
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butNext" runat="server" Text="Next" Handler="OnNextClick" />
    <wx:Button ID="butClear" runat="server" Text="Clear" Handler="ClearForm" />
  </wx:NavigationBar>
</form>
