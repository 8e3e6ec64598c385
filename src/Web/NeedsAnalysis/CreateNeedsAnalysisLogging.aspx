<%@ Page Language="C#" Inherits="Welririx.AssetManagement.AssetAnalysis.CreateNeedsAnalysisLogging" %>
<form id="form1" runat="server">
  <wx:GroupArea ID="GACreateNeedsAnalysis" runat="server" Title="Logging">
    <wx:CheckBox ID="cbLogNoActivity" runat="server" Text="Log segments given no activity" Bind="NeedsAnalysis.LogNoActivity" />
    <wx:CheckBox ID="cbLogIndexes" runat="server" Text="Log the index values used" Bind="NeedsAnalysis.LogIndexes" />
    <wx:CheckBox ID="cbLogPaths" runat="server" Text="Log the decision paths" Bind="NeedsAnalysis.LogPaths" />
    <wx:CheckBox ID="cbLogAllActivities" runat="server" Text="Log all activities considered" Bind="NeedsAnalysis.LogAllActivities" />
    <wx:CheckBox ID="cbLogErrors" runat="server" Text="Log errors" Bind="NeedsAnalysis.LogErrors" />
  </wx:GroupArea>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="butOnPreviousButton" runat="server" Text="Previous" Handler="OnPrevFromLogging" />
    <wx:Button ID="butOnBeginButton" runat="server" Text="Begin" Handler="OnBeginAnalysis" />
    <wx:Button ID="butCloseButton" runat="server" Text="Close" Handler="CloseView" />
  </wx:NavigationBar>
</form>
