-- Stand-in for the Welririx platform: the platform's own tables (filled as the module's callers need them).
CREATE TABLE PlatformInfo (PlatformInfoKey INTEGER PRIMARY KEY, Name TEXT);
