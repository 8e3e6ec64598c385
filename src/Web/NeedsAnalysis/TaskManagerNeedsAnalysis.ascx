<%@ Control Language="C#" Inherits="Welririx.AssetManagement.NeedsAnalysis.TaskManagerNeedsAnalysis" %>
<p>Needs analysis task: it runs the analysis whose key is the task's condition; it has no settings of its own.</p>
