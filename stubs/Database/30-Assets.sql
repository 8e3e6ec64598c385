-- Stand-in for the Welririx platform: the Asset Management module's inventory and a small sample of it.
-- Lengths and distances are in feet, areas in square feet; asset type 100 is the roadway (a linear asset).

CREATE TABLE AssetType (
	AssetTypeKey INTEGER PRIMARY KEY,      -- the type number
	Description TEXT NOT NULL,
	Purchased INTEGER NOT NULL DEFAULT 1   -- licensed types only are offered
);
CREATE TABLE Asset (
	AssetKey INTEGER PRIMARY KEY,
	AssetID TEXT NOT NULL UNIQUE,
	AssetType INTEGER NOT NULL REFERENCES AssetType(AssetTypeKey),
	Description TEXT,
	Length DOUBLE NOT NULL DEFAULT 0,
	Area DOUBLE NOT NULL DEFAULT 0,
	InstallDate TEXT NOT NULL,
	Usage DOUBLE NOT NULL DEFAULT 0,
	LinearFromFeet DOUBLE NOT NULL DEFAULT 0,
	LinearToFeet DOUBLE NOT NULL DEFAULT 0
);
CREATE TABLE AssetGroup (
	GroupKey INTEGER PRIMARY KEY,
	AssetGroupID TEXT NOT NULL UNIQUE,
	Description TEXT
);
CREATE TABLE AssetGroupMember (
	GroupKey INTEGER NOT NULL REFERENCES AssetGroup(GroupKey) ON DELETE CASCADE,
	AssetKey INTEGER NOT NULL REFERENCES Asset(AssetKey) ON DELETE CASCADE,
	PRIMARY KEY (GroupKey, AssetKey)
);
CREATE TABLE AssetInspectionIndex (
	AssetInspectionIndexKey INTEGER PRIMARY KEY,
	InspectionIndex TEXT NOT NULL,
	AssetType INTEGER NOT NULL REFERENCES AssetType(AssetTypeKey),
	Description TEXT,
	LowRange DOUBLE,
	HighRange DOUBLE,
	UNIQUE (InspectionIndex, AssetType)
);
-- Per asset and index: the last measured value and the current (deteriorated) value.
CREATE TABLE AssetIndexValue (
	AssetKey INTEGER NOT NULL REFERENCES Asset(AssetKey) ON DELETE CASCADE,
	AssetInspectionIndexKey INTEGER NOT NULL REFERENCES AssetInspectionIndex(AssetInspectionIndexKey) ON DELETE CASCADE,
	MeasuredValue DOUBLE,
	CurrentValue DOUBLE,
	PRIMARY KEY (AssetKey, AssetInspectionIndexKey)
);

-- Roadway feature types and the features along a roadway (FeatureType as the needs analysis names it, FeatureCode = the type's Code).
CREATE TABLE RwAttributeType (AttributeTypeKey INTEGER PRIMARY KEY, Code TEXT NOT NULL UNIQUE, Description TEXT);
CREATE TABLE RwAssetType (AssetTypeKey INTEGER PRIMARY KEY, AssetType INTEGER NOT NULL REFERENCES AssetType(AssetTypeKey));
CREATE TABLE RwElementType (ElementKey INTEGER PRIMARY KEY, Code TEXT NOT NULL UNIQUE, Description TEXT);
CREATE TABLE RwLaneType (LaneKey INTEGER PRIMARY KEY, Code TEXT NOT NULL UNIQUE, Description TEXT);
CREATE TABLE RwMarkingType (MarkingKey INTEGER PRIMARY KEY, Code TEXT NOT NULL UNIQUE, Description TEXT);
CREATE TABLE RoadwayFeature (
	RoadwayFeatureKey INTEGER PRIMARY KEY,
	AssetKey INTEGER NOT NULL REFERENCES Asset(AssetKey) ON DELETE CASCADE,
	FeatureType TEXT NOT NULL CHECK (FeatureType IN ('RWATTRIBUTE', 'RWASSET', 'RWELEMENT', 'RWLANE', 'RWMARKING')),
	FeatureCode TEXT NOT NULL,
	FromFeet DOUBLE NOT NULL,
	ToFeet DOUBLE NOT NULL
);

INSERT INTO AssetType VALUES (100, 'Roadway', 1), (200, 'Water Main', 1), (300, 'Bridge', 1), (400, 'Rail Line', 0);
INSERT INTO Asset VALUES
	(2, 'RW-001', 100, 'Main Street', 5280, 126720, '1995-06-01', 12000, 0, 5280),
	(3, 'RW-002', 100, 'Oak Avenue', 2640, 58080, '2003-04-15', 4500, 0, 2640),
	(4, 'RW-003', 100, 'Elm Road', 3960, 95040, '1988-09-01', 2500, 0, 3960),
	(5, 'RW-004', 100, 'River Drive', 7920, 285120, '2012-05-20', 18000, 0, 7920),
	(6, 'RW-005', 100, 'Hill Lane', 1320, 26400, '1979-07-01', 800, 0, 1320),
	(7, 'WM-001', 200, 'Main Street 8 in main', 5200, 15600, '1962-01-01', 350, 0, 0),
	(8, 'WM-002', 200, 'Oak Avenue 6 in main', 2600, 7800, '1975-01-01', 120, 0, 0),
	(9, 'WM-003', 200, 'River Drive 12 in main', 7900, 31600, '2012-01-01', 900, 0, 0),
	(10, 'BR-001', 300, 'Main Street over Mill Creek', 200, 9600, '1965-08-01', 12000, 0, 0),
	(11, 'BR-002', 300, 'River Drive overpass', 320, 19200, '2012-05-20', 18000, 0, 0),
	(12, 'RL-001', 400, 'Mill spur', 3000, 0, '1950-01-01', 4, 0, 0);
INSERT INTO AssetGroup VALUES (2, 'DOWNTOWN', 'Downtown core'), (3, 'NORTH', 'North district');
INSERT INTO AssetGroupMember VALUES (2, 2), (2, 3), (2, 7), (2, 8), (2, 10), (3, 4), (3, 5), (3, 6), (3, 9), (3, 11);
INSERT INTO AssetInspectionIndex VALUES
	(2, 'PCI', 100, 'Pavement condition index', 0, 100),
	(3, 'IRI', 100, 'Roughness (in/mi)', 50, 250),
	(4, 'RUT', 100, 'Rut depth (in)', NULL, NULL),
	(5, 'CR', 200, 'Condition rating', 1, 5),
	(6, 'SR', 300, 'Sufficiency rating', 0, 100);
INSERT INTO AssetIndexValue VALUES
	(2, 2, 78, 71), (3, 2, 55, 48), (4, 2, 32, 25), (5, 2, 92, 90), (6, 2, 15, 8),
	(2, 3, 110, 125), (3, 3, 180, 205), (4, 3, 240, 270), (5, 3, 60, 65), (6, 3, 300, 330),
	(2, 4, 0.3, 0.4), (4, 4, 0.6, 0.8),
	(7, 5, 2, 1.5), (8, 5, 3, 2.5), (9, 5, 5, 4.8),
	(10, 6, 62, 55), (11, 6, 95, 93);

INSERT INTO RwAttributeType VALUES (2, 'ASPH', 'Asphalt surface'), (3, 'CONC', 'Concrete surface');
INSERT INTO RwAssetType VALUES (2, 300);
INSERT INTO RwElementType VALUES (2, 'CURB', 'Curb and gutter'), (3, 'SWALK', 'Sidewalk');
INSERT INTO RwLaneType VALUES (2, '2L', 'Two lanes'), (3, '4L', 'Four lanes');
INSERT INTO RwMarkingType VALUES (2, 'DASH', 'Dashed centre line'), (3, 'DYEL', 'Double yellow line');
INSERT INTO RoadwayFeature VALUES
	(2, 2, 'RWATTRIBUTE', 'ASPH', 0, 3000), (3, 2, 'RWATTRIBUTE', 'CONC', 3000, 5280),
	(4, 2, 'RWLANE', '2L', 0, 2000), (5, 2, 'RWLANE', '4L', 2000, 5280),
	(6, 2, 'RWMARKING', 'DASH', 0, 2000), (7, 2, 'RWMARKING', 'DYEL', 2000, 5280),
	(8, 2, 'RWELEMENT', 'CURB', 0, 1500), (9, 2, 'RWELEMENT', 'SWALK', 0, 1500),
	(10, 2, 'RWASSET', 'Bridge', 4000, 4200),
	(11, 3, 'RWATTRIBUTE', 'ASPH', 0, 2640), (12, 3, 'RWLANE', '2L', 0, 2640);
