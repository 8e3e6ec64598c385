-- Stand-in for the Welririx platform: work management's activity definitions, with a few samples.
CREATE TABLE ActivityDefinition (
	ActivityDefinitionKey INTEGER PRIMARY KEY,
	ActivityCode TEXT NOT NULL UNIQUE,
	Description TEXT
);
INSERT INTO ActivityDefinition VALUES
	(2, 'CRACKSEAL', 'Crack sealing'),
	(3, 'OVERLAY', 'Asphalt overlay'),
	(4, 'MILLFILL', 'Mill and fill'),
	(5, 'RECON', 'Full reconstruction');
