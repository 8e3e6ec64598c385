-- Asset Analysis: decision models, their nodes (NodeID 1 is the root, not stored) and the result activities of result nodes.
CREATE TABLE DecisionModel (
	DecisionModelKey INTEGER PRIMARY KEY,
	Name TEXT NOT NULL UNIQUE,
	Description TEXT,
	TestDecisionNode INTEGER NOT NULL DEFAULT 1,
	TestDecisionNodeFormula INTEGER NOT NULL DEFAULT 1,
	TestResultNode INTEGER NOT NULL DEFAULT 1,
	TestBenefitFormula INTEGER NOT NULL DEFAULT 1,
	TestCostFormula INTEGER NOT NULL DEFAULT 1,
	TestTargetYearFormula INTEGER NOT NULL DEFAULT 1,
	TestMissingResults INTEGER NOT NULL DEFAULT 1
);
CREATE TABLE DecisionModelNode (
	DecisionModelNodeKey INTEGER PRIMARY KEY,
	DecisionModel INTEGER REFERENCES DecisionModel(DecisionModelKey) ON DELETE CASCADE,
	NodeID INTEGER NOT NULL,
	ParentNode INTEGER NOT NULL,
	OrderNumber INTEGER NOT NULL,
	NodeType INTEGER NOT NULL,
	NodeName TEXT,
	Description TEXT,
	DecisionFormula INTEGER REFERENCES EventHandler(HandlerKey)
);
-- NodeKey stays empty while the result node is being created; the node's save sets it.
CREATE TABLE ResultActivity (
	ResultActivityKey INTEGER PRIMARY KEY,
	NodeKey INTEGER REFERENCES DecisionModelNode(DecisionModelNodeKey) ON DELETE CASCADE,
	ActivityKey INTEGER REFERENCES ActivityDefinition(ActivityDefinitionKey),
	BenefitFormula INTEGER REFERENCES EventHandler(HandlerKey),
	CostFormula INTEGER REFERENCES EventHandler(HandlerKey),
	TargetYearFormula INTEGER REFERENCES EventHandler(HandlerKey)
);
