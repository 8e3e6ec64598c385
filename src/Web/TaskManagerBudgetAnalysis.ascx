<%@ Control Language="C#" Inherits="Welririx.AssetManagement.BudgetAnalysis.TaskManagerBudgetAnalysis" %>
<p>Budget analysis: funds the needs of its needs analyses from its budget definition. The task has no settings.</p>
