<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.AnnualRehabilitation" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GAAnnualRehabilitation" runat="server" Title="Annual Rehabilitation">
    <wx:EditBox ID="ebBudgetAnalysisResultID" runat="server" Label="Budget Analysis" LookupHandler="OnSelectBudgetAnalysis" />
    <wx:CheckBox ID="cbSummarized" runat="server" Text="Summarized by activity" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="OnNextClick" />
    <wx:Button ID="btnClose" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
