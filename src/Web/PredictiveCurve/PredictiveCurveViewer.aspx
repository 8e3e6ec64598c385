<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.PredictiveCurveViewer" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreatePredictiveCurve" runat="server" Title="Predictive Curve">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="PredictiveCurve.Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="PredictiveCurve.Description" />
  </wx:GroupArea>
  <wx:ChartControl ID="chCurve" runat="server" />
  <wx:Grid ID="gPredictiveCurvePoints" runat="server" Bind="PredictiveCurve.PredictiveCurvePoints" Editable="true" AddHandler="InfoAddGridRows|gPredictiveCurvePoints" DeleteHandler="InfoDeleteGridRows|gPredictiveCurvePoints" ChangeHandler="OnGridPointsChange">
    <wx:GridColumn ID="gcXValue" runat="server" Bind="XValue" HeaderText="X value" />
    <wx:GridColumn ID="gcYValue" runat="server" Bind="YValue" HeaderText="Y value" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSavePredictiveCurve" />
    <wx:Button ID="btnPrevious" runat="server" Text="Previous" Handler="InfoPreviousButtonClicked||false" />
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="InfoNextButtonClicked||false" />
    <wx:Button ID="button2" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
