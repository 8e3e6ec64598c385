-- Stand-in for the Welririx platform: the platform's own tables (filled as the module's callers need them).


-- Formulas: events of components and their handlers (a display name and an expression).
CREATE TABLE WelririxEvent (
	WelririxEventKey INTEGER PRIMARY KEY,
	ProductFamilyName TEXT NOT NULL,
	BusinessObjectName TEXT NOT NULL,
	Name TEXT NOT NULL,
	UNIQUE (ProductFamilyName, BusinessObjectName, Name)
);
CREATE TABLE EventHandler (
	HandlerKey INTEGER PRIMARY KEY,
	HandlerDisplayName TEXT NOT NULL UNIQUE,
	Expression TEXT,
	WelririxEvent INTEGER REFERENCES WelririxEvent(WelririxEventKey)
);
INSERT INTO WelririxEvent VALUES
	(2, 'AssetManagement.AssetAnalysis', 'DecisionModelNode', 'DecisionNodeFormula'),
	(3, 'AssetManagement.AssetAnalysis', 'ResultActivity', 'BenefitFormula'),
	(4, 'AssetManagement.AssetAnalysis', 'ResultActivity', 'CostFormula'),
	(5, 'AssetManagement.AssetAnalysis', 'ResultActivity', 'TargetYearFormula'),
	(6, 'AssetManagement.AssetAnalysis', 'AssetBudgetCategory', 'FundingFormula');
