<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" HeaderTitle="Needs Analysis Priority" %>
<form id="form1" runat="server">
  <wx:GroupBox ID="GroupBox1" runat="server" Title="Needs Analysis Priority">
    <wx:EditBox ID="ebNeedsAnalysisID" runat="server" Label="Needs analysis" LookupHandler="OnSelectNeedsAnalysis" />
  </wx:GroupBox>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="OnNextClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
