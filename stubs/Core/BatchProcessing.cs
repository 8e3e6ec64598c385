// Stand-in for the Welririx platform: the batch manager. A queued task runs in this server on a background thread:
// the component its moniker names runs for its condition (a record's key), and its status is recorded.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Core.BatchProcessing
{
	public enum BatchScheduleStatus { Queued, Running, Completed, Failed }
	public enum TimeScheduleType { OneTime }

	/// <summary>A component the batch manager can run for a task's condition.</summary>
	public interface IBatchProcess
	{
		Result RunBatchTask(string condition);
	}

	public interface ITaskApplet { }

	public interface ITask : IComponent
	{
		int TaskKey { get; set; }
		string TaskName { get; set; }
		string TaskType { get; set; }
		string Moniker { get; set; }
		string Condition { get; set; }
		string UccappletName { get; set; }
	}

	[DBTable("BatchTask")]
	public class Task : BusinessComponent, ITask
	{
		[DBKey] public int TaskKey { get; set; }
		[DBField] public string TaskName { get; set; }
		[DBField] public string TaskType { get; set; }
		[DBField] public string Moniker { get; set; }
		[DBField] public string Condition { get; set; }
		[DBField] public string UccappletName { get; set; }
	}

	public interface ITimeSchedule : IComponent
	{
		global::System.DateTime StartingDate { get; set; }
		TimeScheduleType ScheduleType { get; set; }
	}

	[DBTable("BatchTimeSchedule")]
	public class TimeSchedule : BusinessComponent, ITimeSchedule
	{
		[DBKey] public int TimeScheduleKey { get; set; }
		[DBField] public global::System.DateTime StartingDate { get; set; }
		[DBField] public TimeScheduleType ScheduleType { get; set; }
	}

	public interface IServer : IComponent
	{
		int ServerKey { get; set; }
		string Name { get; set; }
	}

	[DBTable("BatchServer")]
	public class Server : BusinessComponent, IServer
	{
		[DBKey] public int ServerKey { get; set; }
		[DBField] public string Name { get; set; }
	}

	public interface ISchedule : IComponent
	{
		int ScheduleKey { get; set; }
		BatchScheduleStatus ScheduleStatus { get; set; }
		string StatusMessage { get; set; }
		ITask Task { get; set; }
		ITimeSchedule TimeSchedule { get; set; }
		IServer Server { get; set; }
	}

	[DBTable("BatchSchedule")]
	public class Schedule : BusinessComponent, ISchedule
	{
		[DBKey] public int ScheduleKey { get; set; }
		[DBField] public BatchScheduleStatus ScheduleStatus { get; set; }
		[DBField] public string StatusMessage { get; set; }
		[DBField] public ITask Task { get; set; }
		[DBField] public ITimeSchedule TimeSchedule { get; set; }
		[DBField] public IServer Server { get; set; }
	}

	public static class BatchManagerProxy
	{
		private static readonly List<Thread> s_running = new List<Thread>();

		/// <summary>Runs the schedule's task on a background thread of this server.</summary>
		public static Result EnqueueWelririxBatchTask(ISchedule schedule)
		{
			int key = schedule.PrimaryKey;
			var t = new Thread(() => Run(key)) { IsBackground = true };
			lock (s_running) s_running.Add(t);
			t.Start();
			return Result.Success;
		}

		private static void Run(int scheduleKey)
		{
			var s = new Schedule { ScheduleKey = scheduleKey };
			s.LoadByKey();
			s.ScheduleStatus = BatchScheduleStatus.Running;
			s.Update();
			Result r;
			try
			{
				var c = ServerApplication.NewComponent(s.Task.Moniker) as IBatchProcess;
				r = c == null ? new Result(0, 404, ResultSeverity.Error, "No batch component " + s.Task.Moniker) : c.RunBatchTask(s.Task.Condition);
			}
			catch (global::System.Exception e) { r = new Result(e); }
			s.ScheduleStatus = r.IsSuccess ? BatchScheduleStatus.Completed : BatchScheduleStatus.Failed;
			s.StatusMessage = r.IsSuccess ? null : r.Message;
			s.Update();
			lock (s_running) s_running.Remove(Thread.CurrentThread);
		}

		/// <summary>Waits until no task is running (tests, and the status page's refresh).</summary>
		public static bool WaitForIdle(int milliseconds)
		{
			Thread[] running;
			lock (s_running) running = s_running.ToArray();
			return running.All(t => t.Join(milliseconds));
		}
	}

	/// <summary>Shows a task's status, with its task applet's page (InitViewEx) below it.</summary>
	public class BatchManagerStatusApplet : VisualApplet
	{
		private int m_taskKey;

		/// <summary>Opens the status page, its tab showing the page of the task's applet (named by the task) once InitViewEx has run.</summary>
		public Result InitView(int taskKey, int serverKey, bool b)
		{
			m_taskKey = taskKey;
			WindowTitle = "Batch Task Status";
			var s = Schedule();
			var t = s == null ? null : global::System.AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.Name == s.Task.UccappletName && typeof(ContainedVisualApplet).IsAssignableFrom(x));
			if (t != null)
			{
				var taskApplet = (ContainedVisualApplet)global::System.Activator.CreateInstance(t);
				taskApplet.Host = Host;
				taskApplet.InitViewEx(s.Task.Condition, new UserControlContainer());
				var url = t.GetProperty("PageUrl", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public).GetValue(taskApplet, null) as string;
				if (url != null) Tabs["tpgTask"] = url;
			}
			return SetViewPage(PagePath + "/BatchManager/BatchManagerStatus.aspx");
		}
		/// <summary>Opened from the task list.</summary>
		public Result InitView(int taskKey) { return InitView(taskKey, 0, true); }

		private ISchedule Schedule()
		{
			var all = new ScheduleCollection();
			all.Load();
			return all.FirstOrDefault(x => x.Task.PrimaryKey == m_taskKey);
		}

		protected override Result InitialLoad()
		{
			var s = Schedule();
			if (s == null) return Result.NoDataFound;
			SetControlValue("lbTask", s.Task.TaskName);
			SetControlValue("lbStatus", s.ScheduleStatus.ToString());
			SetControlValue("lbMessage", s.StatusMessage);
			return Result.Success;
		}

		public Result OnRefresh() { Host.ViewChanged = true; return Result.Success; }
		public Result OnClose() { return CloseView(); }
	}

	public class ScheduleCollection : BusinessCollection<ISchedule> { }

	/// <summary>The batch manager's task list (started from the platform's menu): each scheduled task with its status; Open shows its status page.</summary>
	public class BatchTasksApplet : VisualApplet
	{
		protected override Result SetDefaultValues() { CompList.Add(new ScheduleCollection(), "Schedules"); return Result.Success; }
		public override Result InitView() { WindowTitle = "Batch Tasks"; return SetViewPage(PagePath + "/BatchManager/BatchTasks.aspx"); }
		protected override Result InitialLoad() { return CompList.GetById<ScheduleCollection>("Schedules").Load() + UpdateGridStates(); }
	}
}

namespace Welririx.Core.ConfigurationNew.Derived.BatchManager
{
	using Welririx.Core.BatchProcessing;

	public static class BatchManagerConfig
	{
		/// <summary>The first batch server row, or null when there is none.</summary>
		public static IServer GetDefaultServer(object user)
		{
			var s = new Server { ServerKey = Converter.CastToInt(Welririx.Core.Data.SqlDatabase.Scalar("SELECT MIN(ServerKey) FROM BatchServer")) };
			return s.ServerKey > 1 && !s.LoadByKey().IsNoDataFound ? s : null;
		}
	}
}
