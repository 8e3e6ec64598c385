<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Target Year Distribution" %>
<form id="form1" runat="server">
  <wx:GroupBox ID="GroupBox1" runat="server" Title="Target Year Distribution">
    <wx:EditBox ID="ebNeedsAnalysisID" runat="server" Label="Needs analysis" Required="true" LookupHandler="OnSelectNeedsAnalysis" />
    <wx:DropDownBox ID="ddbScaleValues" runat="server" Label="Scale" OnChange="OnSelectScaleValue">
      <asp:ListItem Text="" Value="" /><asp:ListItem Text="Count" Value="Count" /><asp:ListItem Text="Length" Value="Length" />
      <asp:ListItem Text="Area" Value="Area" /><asp:ListItem Text="Cost" Value="Cost" />
    </wx:DropDownBox>
    <wx:DropDownBox ID="ddbUnitOfMeasure" runat="server" Label="Unit of measure" Visible="false" />
  </wx:GroupBox>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="OnNextClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
