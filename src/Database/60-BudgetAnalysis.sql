-- Asset Analysis: budget analyses (a budget definition spent on the needs of needs analyses), their results and the results' logs.
CREATE TABLE BudgetAnalysis (
	BudgetAnalysisKey INTEGER PRIMARY KEY,
	AssetBudgetDefinition INTEGER REFERENCES AssetBudgetDefinition(AssetBudgetDefinitionKey),
	BeginningAnalysisYear INTEGER NOT NULL
);
CREATE TABLE BudgetAnalysisNeedsLink (
	BudgetAnalysisNeedsLinkKey INTEGER PRIMARY KEY,
	BudgetAnalysis INTEGER NOT NULL REFERENCES BudgetAnalysis(BudgetAnalysisKey) ON DELETE CASCADE,
	NeedsAnalysis INTEGER NOT NULL REFERENCES NeedsAnalysis(NeedsAnalysisKey)
);
CREATE TABLE BudgetAnalysisResult (
	BudgetAnalysisResultKey INTEGER PRIMARY KEY,
	BudgetAnalysis INTEGER NOT NULL REFERENCES BudgetAnalysis(BudgetAnalysisKey) ON DELETE CASCADE,
	NeedsAnalysisResult INTEGER NOT NULL REFERENCES NeedsAnalysisResult(NeedsAnalysisResultKey),
	IsFunded TEXT NOT NULL,
	FundingYear INTEGER,
	AssetBudgetCategory INTEGER REFERENCES AssetBudgetCategory(AssetBudgetCategoryKey)
);
CREATE TABLE BudgetAnalysisResultLog (
	BudgetAnalysisResultLogKey INTEGER PRIMARY KEY,
	BudgetAnalysis INTEGER NOT NULL REFERENCES BudgetAnalysis(BudgetAnalysisKey) ON DELETE CASCADE,
	NeedsAnalysisResult INTEGER NOT NULL,
	Message TEXT
);
