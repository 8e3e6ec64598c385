<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.DecisionModelInfoViewer" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreateDecisionModel" runat="server" Title="Decision Model">
    <wx:EditBox ID="EBName" runat="server" Label="Name" Bind="DecisionModel.Name" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Label="Description" Bind="DecisionModel.Description" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Save" Handler="OnSaveDecisionModel" />
    <wx:Button ID="button2" runat="server" Text="Edit Name" Handler="OnEditDecisionModel" />
    <wx:Button ID="button3" runat="server" Text="Validate" Handler="OnValidateClick" />
    <wx:Button ID="button4" runat="server" Text="Validation Options" Handler="OnValidationOptionsClick" />
    <wx:Button ID="btnPrevious" runat="server" Text="Previous" Handler="InfoPreviousButtonClicked||false" />
    <wx:Button ID="btnNext" runat="server" Text="Next" Handler="InfoNextButtonClicked||false" />
  </wx:NavigationBar>
  <wx:GroupBox ID="GBSearch" runat="server" Title="Find Nodes">
    <wx:DropDownBox ID="lstSearchBy" runat="server" Label="Search by">
      <asp:ListItem Value="" Text="(choose)" />
      <asp:ListItem Value="NAME" Text="Name" />
      <asp:ListItem Value="ID" Text="ID" />
      <asp:ListItem Value="DESCRIPTION" Text="Description" />
    </wx:DropDownBox>
    <wx:EditBox ID="EBSearchText" runat="server" Label="Search text" />
    <wx:Button ID="button5" runat="server" Text="Search" Handler="OnSearchClick" />
  </wx:GroupBox>
  <wx:DecisionModel ID="DecisionModelViewer" runat="server" />
</form>
