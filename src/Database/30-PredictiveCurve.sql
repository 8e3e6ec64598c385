-- Asset Analysis: predictive curves, their points and the kinds of curve (axis labels).
CREATE TABLE PredictiveCurveType (
	PredictiveCurveTypeKey INTEGER PRIMARY KEY,
	Name TEXT NOT NULL UNIQUE,
	XAxisLabel TEXT,
	YAxisLabel TEXT
);
INSERT INTO PredictiveCurveType VALUES
	(2, 'Condition by age', 'Age (years)', 'Condition index'),
	(3, 'Condition by usage', 'Usage (cycles)', 'Condition index');
CREATE TABLE PredictiveCurve (
	PredictiveCurveKey INTEGER PRIMARY KEY,
	Name TEXT NOT NULL UNIQUE,
	Description TEXT,
	CurveType INTEGER REFERENCES PredictiveCurveType(PredictiveCurveTypeKey),
	MinYValue DOUBLE,
	MaxYValue DOUBLE
);
CREATE TABLE PredictiveCurvePoint (
	PredictiveCurvePointKey INTEGER PRIMARY KEY,
	PredictiveCurve INTEGER REFERENCES PredictiveCurve(PredictiveCurveKey) ON DELETE CASCADE,
	XValue INTEGER,
	YValue INTEGER
);
