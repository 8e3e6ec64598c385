-- Stand-in for the Welririx platform: the batch manager's tasks, schedules and the one server (this one).
CREATE TABLE BatchServer (ServerKey INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE BatchTask (TaskKey INTEGER PRIMARY KEY, TaskName TEXT, TaskType TEXT, Moniker TEXT, Condition TEXT, UccappletName TEXT);
CREATE TABLE BatchTimeSchedule (TimeScheduleKey INTEGER PRIMARY KEY, StartingDate TEXT, ScheduleType INTEGER);
CREATE TABLE BatchSchedule (
	ScheduleKey INTEGER PRIMARY KEY,
	ScheduleStatus INTEGER,
	StatusMessage TEXT,
	Task INTEGER REFERENCES BatchTask(TaskKey),
	TimeSchedule INTEGER REFERENCES BatchTimeSchedule(TimeScheduleKey),
	Server INTEGER REFERENCES BatchServer(ServerKey)
);
INSERT INTO BatchServer VALUES (2, 'This server');
