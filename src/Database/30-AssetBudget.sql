-- Asset Analysis: budget definitions and their categories per budget year.
CREATE TABLE AssetBudgetDefinition (
	AssetBudgetDefinitionKey INTEGER PRIMARY KEY,
	Name TEXT NOT NULL UNIQUE,
	Description TEXT,
	BudgetPeriod INTEGER NOT NULL
);
CREATE TABLE AssetBudgetCategory (
	AssetBudgetCategoryKey INTEGER PRIMARY KEY,
	AssetBudgetDefinition INTEGER NOT NULL REFERENCES AssetBudgetDefinition(AssetBudgetDefinitionKey) ON DELETE CASCADE,
	Name TEXT NOT NULL,
	BudgetYear INTEGER NOT NULL,
	Description TEXT,
	BudgetAmount NUMERIC,
	CategoryOrder INTEGER,
	FundingFormula INTEGER REFERENCES EventHandler(HandlerKey),
	UNIQUE (AssetBudgetDefinition, Name, BudgetYear)
);
