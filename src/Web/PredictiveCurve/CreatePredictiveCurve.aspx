<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreatePredictiveCurve" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreatePredictiveCurve" runat="server" Title="Predictive Curve">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="PredictiveCurve.Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="PredictiveCurve.Description" />
    <wx:DropDownBox ID="ddbCurveType" runat="server" Label="Curve type" Bind="PredictiveCurve.CurveType.PredictiveCurveTypeKey">
      <asp:ListItem Value="2" Text="Condition by age" />
      <asp:ListItem Value="3" Text="Condition by usage" />
    </wx:DropDownBox>
    <wx:EditBox ID="ebMinYValue" runat="server" Label="Minimum Y value" Bind="PredictiveCurve.MinYValue" DataType="Number" Required="true" />
    <wx:EditBox ID="ebMaxYValue" runat="server" Label="Maximum Y value" Bind="PredictiveCurve.MaxYValue" DataType="Number" Required="true" />
  </wx:GroupArea>
  <wx:Grid ID="gPredictiveCurvePoints" runat="server" Bind="PredictiveCurve.PredictiveCurvePoints" Editable="true" AddHandler="OnRowAdd" ChangeHandler="OnRowChange">
    <wx:GridColumn ID="gcXValue" runat="server" Bind="XValue" HeaderText="X value" />
    <wx:GridColumn ID="gcYValue" runat="server" Bind="YValue" HeaderText="Y value" />
  </wx:Grid>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSavePredictiveCurve" />
    <wx:Button ID="button2" runat="server" Text="Close" Handler="Close" />
  </wx:NavigationBar>
</form>
