<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the Welririx platform: one asset (feet, square feet). --%>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAAsset" runat="server" Title="Asset">
    <wx:Label ID="lbAssetID" runat="server" Bind="Asset.AssetID" />
    <wx:Label ID="lbDescription" runat="server" Bind="Asset.Description" />
    <wx:Label ID="lbType" runat="server" Bind="Asset.AssetType.FullDisplayName" />
    <p>Length <wx:Label ID="lbLength" runat="server" Bind="Asset.Length" />, area <wx:Label ID="lbArea" runat="server" Bind="Asset.Area" />,
    installed <wx:Label ID="lbInstallDate" runat="server" Bind="Asset.InstallDate" />, usage <wx:Label ID="lbUsage" runat="server" Bind="Asset.Usage" /></p>
  </wx:GroupArea>
  <wx:Grid ID="gValues" runat="server">
    <wx:GridColumn ID="gcIndex" runat="server" Bind="InspectionIndex" HeaderText="Index" />
    <wx:GridColumn ID="gcDescription" runat="server" Bind="Description" HeaderText="Description" />
    <wx:GridColumn ID="gcMeasured" runat="server" Bind="MeasuredValue" HeaderText="Measured" />
    <wx:GridColumn ID="gcCurrent" runat="server" Bind="CurrentValue" HeaderText="Current" />
  </wx:Grid>
  <wx:Grid ID="gFeatures" runat="server">
    <wx:GridColumn ID="gcFeatureType" runat="server" Bind="FeatureType" HeaderText="Feature" />
    <wx:GridColumn ID="gcFeatureCode" runat="server" Bind="FeatureCode" HeaderText="Code" />
    <wx:GridColumn ID="gcFrom" runat="server" Bind="FromFeet" HeaderText="From" />
    <wx:GridColumn ID="gcTo" runat="server" Bind="ToFeet" HeaderText="To" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butClose" runat="server" Text="Close" Handler="OnClose" />
  </wx:NavigationBar>
</form>
