-- Asset Analysis: decision models.
CREATE TABLE DecisionModel (
	DecisionModelKey INTEGER PRIMARY KEY,
	Name TEXT NOT NULL UNIQUE,
	Description TEXT
);
