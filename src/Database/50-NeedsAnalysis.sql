-- Asset Analysis: needs analyses (a decision model applied to asset groups), their segments, results and logs.
CREATE TABLE NeedsAnalysis (
	NeedsAnalysisKey INTEGER PRIMARY KEY,
	Description TEXT,
	RunDateTime TEXT,
	MaxLengthFt DOUBLE,
	MaxLengthM DOUBLE,
	LogNoActivity INTEGER, LogIndexes INTEGER, LogPaths INTEGER, LogAllActivities INTEGER, LogErrors INTEGER,
	DecisionModel INTEGER REFERENCES DecisionModel(DecisionModelKey)
);
CREATE TABLE NeedsAnalysisGroup (
	NeedsAnalysisGroupKey INTEGER PRIMARY KEY,
	NeedsAnalysis INTEGER REFERENCES NeedsAnalysis(NeedsAnalysisKey) ON DELETE CASCADE,
	GroupKey INTEGER REFERENCES AssetGroup(GroupKey)
);
-- The roadway features (type and code) a roadway is cut at.
CREATE TABLE NeedsAnalysisFeat (
	NeedsAnalysisFeatKey INTEGER PRIMARY KEY,
	NeedsAnalysis INTEGER REFERENCES NeedsAnalysis(NeedsAnalysisKey) ON DELETE CASCADE,
	FeatureType INTEGER,
	FeatureCode TEXT
);
-- A piece of an asset (a roadway from DistFromFt to DistToFt; any other asset whole, 0 to its length).
CREATE TABLE NeedsAnalysisSegment (
	NeedsAnalysisSegmentKey INTEGER PRIMARY KEY,
	NeedsAnalysis INTEGER REFERENCES NeedsAnalysis(NeedsAnalysisKey) ON DELETE CASCADE,
	CompKey INTEGER REFERENCES Asset(AssetKey),
	DistFromFt DOUBLE,
	DistToFt DOUBLE
);
-- An activity chosen for a segment (Failed 'N'), or a segment the model gave none (Failed 'Y', the reason in ErrorLog).
CREATE TABLE NeedsAnalysisResult (
	NeedsAnalysisResultKey INTEGER PRIMARY KEY,
	NeedsAnalysisSegment INTEGER REFERENCES NeedsAnalysisSegment(NeedsAnalysisSegmentKey) ON DELETE CASCADE,
	ActCode TEXT,
	TargetYear INTEGER,
	Cost DOUBLE,
	Benefit DOUBLE,
	CostBenefit DOUBLE,
	Failed TEXT NOT NULL DEFAULT 'N',
	ErrorLog TEXT
);
-- What the run logged for a result: INDEX (a value used), PATH (a node passed) and ACTIVITY (an activity considered).
CREATE TABLE NeedsAnalysisLog (
	NeedsAnalysisLogKey INTEGER PRIMARY KEY,
	NeedsAnalysisResult INTEGER REFERENCES NeedsAnalysisResult(NeedsAnalysisResultKey) ON DELETE CASCADE,
	LogType TEXT,
	Name TEXT,
	Value TEXT
);
