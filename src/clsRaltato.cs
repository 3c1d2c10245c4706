using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;

namespace Raltato
{
	/// <summary>
	/// The program's hub: settings, the open database, the logged-in user, the projects and the
	/// timing state. Time is recorded as blocks in the database; the running block has no end.
	/// </summary>
	public class clsRaltato
	{
		#region Enums

		public enum BillingUnits { PerHour, PerMinute, PerSecond, FlatRate }

		#endregion

		#region Global Variables

		public static clsConfig		Settings = new clsConfig();
		public static clsDatabase	dbRaltato = new clsDatabase();
		public static clsUser		User;
		public static ArrayList		Projects = new ArrayList();
		public static clsProject	ActiveProject;
		public static clsTask		ActiveTask;
		public static bool			Paused;
		public static bool			Limited = true;
		public static bool			Professional = false;
		public static clsCompany	Company = new clsCompany();

		/// <summary>
		/// The start of the running block, or of the pause.
		/// </summary>
		private static DateTime		m_dtLastEvent;
		/// <summary>
		/// The running block, or while paused the block that the pause ended.
		/// </summary>
		private static int			m_iBlockId = -1;
		/// <summary>
		/// The revision of the projects and tasks that this copy last read.
		/// </summary>
		private static int			m_iRevision = -1;

		#endregion

		#region Database and Login

		public static void ValidateKey()
		{
			clsLicensing.ValidateKey();
		}

		/// <summary>
		/// Opens the database that Settings name; false when it cannot be opened.
		/// </summary>
		public static bool TryDatabase(bool firstTime)
		{
			dbRaltato.Close();
			dbRaltato = new clsDatabase();
			try
			{
				dbRaltato.Open(firstTime);
			}
			catch(RaltatoDatabaseNotFoundException)
			{
				return false;
			}
			return dbRaltato.IsOpen();
		}

		/// <summary>
		/// Logs in with a login name, which is a licence key or "default". With create, a login
		/// that the database does not know yet becomes a new user.
		/// </summary>
		public static bool Login(string user, string password, bool create)
		{
			if(dbRaltato.IsOpen() == false)
			{
				return false;
			}

			clsDatabaseParameter login = new clsDatabaseParameter("login", user);
			DataTable dt = dbRaltato.QueryDatabase("SELECT * FROM Users WHERE login=@login", login);
			if(dt.Rows.Count == 0)
			{
				if(create == false)
				{
					return false;
				}
				dbRaltato.InsertDatabase("INSERT INTO Users (login) VALUES (@login)", "user_id", login);
				dt = dbRaltato.QueryDatabase("SELECT * FROM Users WHERE login=@login", login);
			}

			User = new clsUser(dt.Rows[0]);
			m_iRevision = GetRevision();
			return true;
		}

		/// <summary>
		/// Saves the user's details when Modified, then reads the user again, so that rights an
		/// administrator changed take effect.
		/// </summary>
		public static void UpdateUser()
		{
			if(dbRaltato.IsOpen() == false)
			{
				return;
			}

			if(User.Modified)
			{
				dbRaltato.ExecuteDatabase(
					"UPDATE Users SET first_name=@first_name, last_name=@last_name WHERE user_id=@user_id",
					new clsDatabaseParameter("first_name", User.FirstName),
					new clsDatabaseParameter("last_name", User.LastName),
					new clsDatabaseParameter("user_id", Convert.ToInt32(User.Id)));
				User.Modified = false;
			}

			clsUser u = GetUserById(Convert.ToInt32(User.Id));
			if(u != null)
			{
				User = u;
			}
		}

		public static ArrayList GetUsers()
		{
			ArrayList users = new ArrayList();
			foreach(DataRow dr in dbRaltato.QueryDatabase("SELECT * FROM Users ORDER BY last_name, first_name, user_id").Rows)
			{
				users.Add(new clsUser(dr));
			}
			return users;
		}

		public static clsUser GetUserById(int id)
		{
			DataTable dt = dbRaltato.QueryDatabase("SELECT * FROM Users WHERE user_id=@user_id", new clsDatabaseParameter("user_id", id));
			if(dt.Rows.Count == 0)
			{
				return null;
			}
			return new clsUser(dt.Rows[0]);
		}

		#endregion

		#region Projects and Tasks

		/// <summary>
		/// The logged-in user's projects, hidden ones included, in the user's order. Projects and
		/// tasks that were already loaded keep their times, and the active ones are taken over.
		/// </summary>
		public static ArrayList GetProjects()
		{
			ArrayList projects = GetProjects(User, false);
			foreach(clsProject p in projects)
			{
				clsProject old = FindProject(Projects, p.id);
				if(old == null)
				{
					continue;
				}
				p.time = old.time;
				p.Expanded = old.Expanded;
				foreach(clsTask t in p.Tasks)
				{
					clsTask oldTask = FindTask(old, t.Id);
					if(oldTask != null)
					{
						t.Time = oldTask.Time;
						if(oldTask == ActiveTask)
						{
							ActiveTask = t;
						}
					}
				}
				if(old == ActiveProject)
				{
					ActiveProject = p;
				}
			}
			return projects;
		}

		/// <summary>
		/// The projects that user may use, or all of them for no user, each with all its tasks.
		/// Visibility and order are the given user's, else the logged-in user's. With visibleOnly,
		/// hidden projects are left out.
		/// </summary>
		public static ArrayList GetProjects(clsUser user, bool visibleOnly)
		{
			clsUser viewer = user != null ? user : User;
			Hashtable clients = new Hashtable();
			foreach(clsClient c in clsClient.GetClients())
			{
				clients[c.Id] = c;
			}

			Hashtable views = new Hashtable();
			foreach(DataRow dr in dbRaltato.QueryDatabase("SELECT * FROM UserProjects WHERE user_id=@user_id",
				new clsDatabaseParameter("user_id", Convert.ToInt32(viewer.Id))).Rows)
			{
				views[Convert.ToInt32(dr["project_id"]) + ":" + Convert.ToInt32(dr["task_id"])] = dr;
			}

			ArrayList projects = new ArrayList();
			Hashtable byId = new Hashtable();
			foreach(DataRow dr in dbRaltato.QueryDatabase("SELECT * FROM Projects ORDER BY project_id").Rows)
			{
				clsProject p = new clsProject();
				p.id = Convert.ToInt32(dr["project_id"]);
				p.OwnerUserId = Convert.ToInt32(dr["owner_user_id"]);
				p.name = dr["name"].ToString();
				p.Client = (clsClient)clients[Convert.ToInt32(dr["client_id"])];
				p.description = dr["description"].ToString();
				p.hours_in_budget = Convert.ToDouble(dr["hours_in_budget"]);
				p.billing_rate = Convert.ToDouble(dr["billing_rate"]);
				p.billing_unit = (BillingUnits)Convert.ToInt32(dr["billing_unit"]);
				p.ReportColor = Color.FromArgb(Convert.ToInt32(dr["report_color"]));
				p.LoadAccessSettings();
				if(user != null && p.UserHasAccess(user) == false)
				{
					continue;
				}

				DataRow view = (DataRow)views[p.id + ":0"];
				p.Visible = view == null || Convert.ToInt32(view["visible"]) != 0;
				p.Order = view == null || Convert.ToInt32(view["display_order"]) < 0 ? 100000 + p.id : Convert.ToInt32(view["display_order"]);
				if(visibleOnly && p.Visible == false)
				{
					continue;
				}
				projects.Add(p);
				byId[p.id] = p;
			}

			foreach(DataRow dr in dbRaltato.QueryDatabase("SELECT * FROM Tasks ORDER BY task_id").Rows)
			{
				clsProject p = (clsProject)byId[Convert.ToInt32(dr["project_id"])];
				if(p != null)
				{
					clsTask t = new clsTask(dr["name"].ToString(), p);
					t.Id = Convert.ToInt32(dr["task_id"]);
					DataRow view = (DataRow)views[p.id + ":" + t.Id];
					t.Visible = view == null || Convert.ToInt32(view["visible"]) != 0;
					p.Tasks.Add(t);
				}
			}

			projects.Sort(new clsProject.sortOrderAsc());
			return projects;
		}

		/// <summary>
		/// A new, visible project owned by the user; AddProject stores it.
		/// </summary>
		public static clsProject CreateNewProject()
		{
			clsProject proj = new clsProject();
			proj.name = "New Project";
			proj.Visible = true;
			return proj;
		}

		public static void AddProject(clsProject proj)
		{
			proj.id = dbRaltato.InsertDatabase(
				"INSERT INTO Projects (owner_user_id, name) VALUES (@owner_user_id, @name)", "project_id",
				new clsDatabaseParameter("owner_user_id", proj.OwnerUserId),
				new clsDatabaseParameter("name", proj.name));
			foreach(clsTask t in proj.Tasks)
			{
				AddTask(t);
			}
			UpdateProject(proj);
		}

		/// <summary>
		/// Saves the project's details, its task names and its access; false when that fails.
		/// </summary>
		public static bool UpdateProject(clsProject proj)
		{
			try
			{
				dbRaltato.ExecuteDatabase(
					"UPDATE Projects SET name=@name, client_id=@client_id, description=@description, hours_in_budget=@hours_in_budget, " +
					"billing_rate=@billing_rate, billing_unit=@billing_unit, report_color=@report_color WHERE project_id=@project_id",
					new clsDatabaseParameter("name", proj.name),
					new clsDatabaseParameter("client_id", proj.Client == null ? 0 : proj.Client.Id),
					new clsDatabaseParameter("description", proj.description),
					new clsDatabaseParameter("hours_in_budget", proj.hours_in_budget),
					new clsDatabaseParameter("billing_rate", proj.billing_rate),
					new clsDatabaseParameter("billing_unit", (int)proj.billing_unit),
					new clsDatabaseParameter("report_color", proj.ReportColor.ToArgb()),
					new clsDatabaseParameter("project_id", proj.id));

				foreach(clsTask t in proj.Tasks)
				{
					dbRaltato.ExecuteDatabase("UPDATE Tasks SET name=@name WHERE task_id=@task_id",
						new clsDatabaseParameter("name", t.Name),
						new clsDatabaseParameter("task_id", t.Id));
				}

				clsDatabaseParameter projectId = new clsDatabaseParameter("project_id", proj.id);
				dbRaltato.ExecuteDatabase("DELETE FROM Access WHERE project_id=@project_id AND task_id=0", projectId);
				string insert = "INSERT INTO Access (project_id, task_id, user_group, user_id) VALUES (@project_id, 0, @user_group, @user_id)";
				if(proj.AccessType == clsProject.AccessTypes.All)
				{
					dbRaltato.ExecuteDatabase(insert, projectId, new clsDatabaseParameter("user_group", ""), new clsDatabaseParameter("user_id", 0));
				}
				foreach(clsUserGroup ug in proj.UserGroups)
				{
					if(ug.HasAccess)
					{
						dbRaltato.ExecuteDatabase(insert, projectId, new clsDatabaseParameter("user_group", ug.Name), new clsDatabaseParameter("user_id", 0));
					}
				}
				foreach(clsUser u in proj.Users)
				{
					if(u.HasAccess && Convert.ToInt32(u.Id) > 0)
					{
						dbRaltato.ExecuteDatabase(insert, projectId, new clsDatabaseParameter("user_group", ""), new clsDatabaseParameter("user_id", Convert.ToInt32(u.Id)));
					}
				}

				Touch();
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes the project with its tasks and the time recorded on it.
		/// </summary>
		public static bool DeleteProject(clsProject proj)
		{
			clsDatabaseParameter projectId = new clsDatabaseParameter("project_id", proj.id);
			dbRaltato.ExecuteDatabase("DELETE FROM Blocks WHERE project_id=@project_id", projectId);
			dbRaltato.ExecuteDatabase("DELETE FROM Access WHERE project_id=@project_id", projectId);
			dbRaltato.ExecuteDatabase("DELETE FROM UserProjects WHERE project_id=@project_id", projectId);
			dbRaltato.ExecuteDatabase("DELETE FROM Tasks WHERE project_id=@project_id", projectId);
			dbRaltato.ExecuteDatabase("DELETE FROM Projects WHERE project_id=@project_id", projectId);
			Projects.Remove(FindProject(Projects, proj.id));
			Touch();
			return true;
		}

		/// <summary>
		/// Stores a task that the caller has added to its project's Tasks, and gives it its id.
		/// </summary>
		public static void AddTask(clsTask task)
		{
			task.Id = dbRaltato.InsertDatabase(
				"INSERT INTO Tasks (project_id, name) VALUES (@project_id, @name)", "task_id",
				new clsDatabaseParameter("project_id", task.Parent.id),
				new clsDatabaseParameter("name", task.Name));
			Touch();
		}

		/// <summary>
		/// Deletes the task and the time recorded on it.
		/// </summary>
		public static bool DeleteTask(clsTask task)
		{
			clsDatabaseParameter taskId = new clsDatabaseParameter("task_id", task.Id);
			dbRaltato.ExecuteDatabase("DELETE FROM Blocks WHERE task_id=@task_id", taskId);
			dbRaltato.ExecuteDatabase("DELETE FROM Access WHERE task_id=@task_id", taskId);
			dbRaltato.ExecuteDatabase("DELETE FROM UserProjects WHERE task_id=@task_id", taskId);
			dbRaltato.ExecuteDatabase("DELETE FROM Tasks WHERE task_id=@task_id", taskId);
			Touch();
			return true;
		}

		/// <summary>
		/// Shows or hides the project for the logged-in user.
		/// </summary>
		public static bool SetProjectVisibility(clsProject proj, bool visible)
		{
			SetProjectVisibility(proj, visible, User);
			proj.Visible = visible;
			return true;
		}

		public static void SetProjectVisibility(clsProject proj, bool visible, clsUser user)
		{
			StoreUserProject(user, proj.id, 0, "visible", visible ? 1 : 0);
			Touch();
		}

		/// <summary>
		/// Shows or hides the task for the logged-in user.
		/// </summary>
		public static bool SetTaskVisibility(clsTask task, bool visible)
		{
			StoreUserProject(User, task.Parent.id, task.Id, "visible", visible ? 1 : 0);
			task.Visible = visible;
			Touch();
			return true;
		}

		/// <summary>
		/// Keeps the order of the list's projects as the logged-in user's order.
		/// </summary>
		public static void StoreProjectOrder(ctrlProjectListView lvw)
		{
			if(dbRaltato.IsOpen() == false)
			{
				return;
			}

			int order = 0;
			foreach(System.Windows.Forms.ListViewItem lvi in lvw.Items)
			{
				if(lvi.Tag is clsProject)
				{
					((clsProject)lvi.Tag).Order = order;
					StoreUserProject(User, ((clsProject)lvi.Tag).id, 0, "display_order", order);
					order++;
				}
			}
		}

		/// <summary>
		/// True when projects or tasks changed in the database since this copy last read them.
		/// </summary>
		public static bool CheckForUpdate()
		{
			if(dbRaltato.IsOpen() == false)
			{
				return false;
			}

			int revision = GetRevision();
			if(revision != m_iRevision)
			{
				m_iRevision = revision;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The report templates in the Templates folder beside the program.
		/// </summary>
		public static ArrayList GetTemplates()
		{
			ArrayList templates = new ArrayList();
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
			if(Directory.Exists(folder))
			{
				foreach(string file in Directory.GetFiles(folder, "*.xml"))
				{
					clsTemplate t = new clsTemplate();
					if(t.LoadTemplate(file))
					{
						templates.Add(t);
					}
				}
			}
			return templates;
		}

		#endregion

		#region Timing

		/// <summary>
		/// Starts timing the project, and the task unless it is null. A running block ends and a
		/// new one starts.
		/// </summary>
		public static bool SetActiveProject(clsProject project, clsTask task)
		{
			if(project == ActiveProject && task == ActiveTask && Paused == false)
			{
				return true;
			}

			try
			{
				DateTime now = DateTime.Now;
				if(ActiveProject != null && Paused == false)
				{
					EndBlock(now);
				}
				StartBlock(project, task, now);
				ActiveProject = project;
				ActiveTask = task;
				Paused = false;
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Pausing ends the running block; resuming starts a new one on the same project and task.
		/// </summary>
		public static void Pause()
		{
			if(ActiveProject == null)
			{
				return;
			}

			DateTime now = DateTime.Now;
			if(Paused)
			{
				StartBlock(ActiveProject, ActiveTask, now);
				Paused = false;
			}
			else
			{
				EndBlock(now);
				m_dtLastEvent = now;
				Paused = true;
			}
		}

		/// <summary>
		/// Stops timing now.
		/// </summary>
		public static void PunchOut()
		{
			PunchOut(DateTime.Now);
		}

		/// <summary>
		/// Stops timing; the running block ends at end, or at its start if end is earlier.
		/// </summary>
		public static void PunchOut(DateTime end)
		{
			if(ActiveProject != null && Paused == false)
			{
				EndBlock(end < m_dtLastEvent ? m_dtLastEvent : end);
			}
			ActiveProject = null;
			ActiveTask = null;
			Paused = false;
			m_iBlockId = -1;
		}

		/// <summary>
		/// Adds the text to the notes of the running block, or while paused of the block just
		/// ended.
		/// </summary>
		public static void RecordNote(string note)
		{
			dbRaltato.ExecuteDatabase(
				"UPDATE Blocks SET notes=CASE WHEN notes='' THEN @note ELSE notes || @separator || @note END WHERE block_id=@block_id",
				new clsDatabaseParameter("note", note),
				new clsDatabaseParameter("separator", Environment.NewLine),
				new clsDatabaseParameter("block_id", m_iBlockId));
		}

		/// <summary>
		/// The time of the running block, or while paused the length of the pause.
		/// </summary>
		public static TimeSpan GetTimeSinceLastEvent()
		{
			if(ActiveProject == null)
			{
				return new TimeSpan(0);
			}
			return DateTime.Now - m_dtLastEvent;
		}

		/// <summary>
		/// Sets the projects' and tasks' times to the user's time of today, and picks up the running
		/// block, which makes its project and task the active ones; without one, timing stops
		/// unless it is paused.
		/// </summary>
		public static void RecoverTimeTotals(ArrayList projects)
		{
			// Only a block still open in the database keeps timing going, for instance after the
			// history view ended or deleted the running one.
			if(Paused == false)
			{
				ActiveProject = null;
				ActiveTask = null;
				m_iBlockId = -1;
			}
			foreach(clsProject p in projects)
			{
				p.ClearTime();
			}

			DateTime today = DateTime.Today;
			DataTable dt = dbRaltato.QueryDatabase(
				"SELECT * FROM Blocks WHERE user_id=@user_id AND (end_time IS NULL OR end_time>=@today) ORDER BY start_time",
				new clsDatabaseParameter("user_id", Convert.ToInt32(User.Id)),
				new clsDatabaseParameter("today", today));
			foreach(DataRow dr in dt.Rows)
			{
				clsProject p = FindProject(projects, Convert.ToInt32(dr["project_id"]));
				if(p == null)
				{
					continue;
				}
				clsTask t = FindTask(p, Convert.ToInt32(dr["task_id"]));

				DateTime start = Convert.ToDateTime(dr["start_time"]);
				if(dr["end_time"] == DBNull.Value)
				{
					ActiveProject = p;
					ActiveTask = t;
					Paused = false;
					m_dtLastEvent = start;
					m_iBlockId = Convert.ToInt32(dr["block_id"]);
					continue;
				}

				TimeSpan span = Convert.ToDateTime(dr["end_time"]) - (start < today ? today : start);
				if(t != null)
				{
					t.Time += span;
				}
				else
				{
					p.time += span;
				}
			}
		}

		/// <summary>
		/// The blocks from the start of from to the end of to, in order of their start, of the
		/// given users and projects, or of all for an empty list. Each block has its own project
		/// and task objects, shared by the blocks of the same project; a running block ends now.
		/// </summary>
		public static ArrayList GetBlocks(ArrayList users, ArrayList projects, DateTime from, DateTime to)
		{
			Hashtable userIds = new Hashtable();
			foreach(clsUser u in users)
			{
				userIds[u.Id] = u;
			}
			Hashtable projectIds = new Hashtable();
			foreach(clsProject p in projects)
			{
				projectIds[p.id] = p;
			}
			ArrayList all = GetProjects(null, false);

			ArrayList blocks = new ArrayList();
			DataTable dt = dbRaltato.QueryDatabase(
				"SELECT * FROM Blocks WHERE start_time<=@to AND (end_time IS NULL OR end_time>=@from) ORDER BY start_time, block_id",
				new clsDatabaseParameter("from", from.Date),
				new clsDatabaseParameter("to", to.Date.AddDays(1).AddTicks(-1)));
			foreach(DataRow dr in dt.Rows)
			{
				clsBlock b = new clsBlock();
				b.Id = Convert.ToInt32(dr["block_id"]);
				b.UserId = Convert.ToInt32(dr["user_id"]).ToString();
				int projectId = Convert.ToInt32(dr["project_id"]);
				if((users.Count > 0 && userIds.ContainsKey(b.UserId) == false) ||
					(projects.Count > 0 && projectIds.ContainsKey(projectId) == false))
				{
					continue;
				}
				b.Project = FindProject(all, projectId);
				if(b.Project == null)
				{
					continue;
				}
				b.Task = FindTask(b.Project, Convert.ToInt32(dr["task_id"]));
				b.Start = Convert.ToDateTime(dr["start_time"]);
				b.Running = dr["end_time"] == DBNull.Value;
				b.End = b.Running ? DateTime.Now : Convert.ToDateTime(dr["end_time"]);
				b.Notes = dr["notes"].ToString();
				blocks.Add(b);
			}
			return blocks;
		}

		#endregion

		#region Time Formats

		/// <summary>
		/// Shows a time in the time format of Settings.
		/// </summary>
		public static string FormatTime(TimeSpan t)
		{
			return FormatTime(t, Settings.TimeFormat);
		}

		/// <summary>
		/// Shows a time in a time format, "Default" being the one of Settings. The time is first
		/// rounded as RoundTimeToReflectDisplay does, so that shown figures add up.
		/// </summary>
		public static string FormatTime(TimeSpan t, string timeFormat)
		{
			if(timeFormat == "Default")
			{
				timeFormat = Settings.TimeFormat;
			}
			t = RoundTimeToReflectDisplay(t, timeFormat);
			long hours = (long)Math.Floor(t.TotalHours);
			switch(timeFormat)
			{
				case "HH:MM":
					return hours.ToString("00") + ":" + t.Minutes.ToString("00");
				case "Hours, two decimal places":
					return t.TotalHours.ToString("0.00");
				case "Hours, one decimal place":
					return t.TotalHours.ToString("0.0");
				case "Minutes":
					return ((long)Math.Round(t.TotalMinutes)).ToString();
				case "Seconds":
					return ((long)Math.Round(t.TotalSeconds)).ToString();
				default:
					return hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
			}
		}

		/// <summary>
		/// Rounds a time up, down or to the nearest multiple of the given minutes. For example,
		/// 5 minutes rounded up to 15 gives 15. With no minutes the time is left as it is.
		/// </summary>
		public static TimeSpan RoundTime(TimeSpan t, clsConfig.RoundingDirections direction, int minutes)
		{
			if(minutes <= 0)
			{
				return t;
			}

			double steps = t.TotalMinutes / minutes;
			switch(direction)
			{
				case clsConfig.RoundingDirections.Up:
					steps = Math.Ceiling(steps);
					break;
				case clsConfig.RoundingDirections.Down:
					steps = Math.Floor(steps);
					break;
				default:
					steps = Math.Round(steps, MidpointRounding.AwayFromZero);
					break;
			}
			return TimeSpan.FromMinutes(steps * minutes);
		}

		/// <summary>
		/// Rounds a time to the nearest step that the time format shows: a second, a minute, a
		/// hundredth of an hour (36 seconds) or a tenth of an hour (6 minutes).
		/// </summary>
		public static TimeSpan RoundTimeToReflectDisplay(TimeSpan t, string timeFormat)
		{
			if(timeFormat == "Default")
			{
				timeFormat = Settings.TimeFormat;
			}

			long step;
			switch(timeFormat)
			{
				case "HH:MM":
				case "Minutes":
					step = TimeSpan.TicksPerMinute;
					break;
				case "Hours, two decimal places":
					step = TimeSpan.TicksPerHour / 100;
					break;
				case "Hours, one decimal place":
					step = TimeSpan.TicksPerHour / 10;
					break;
				default:
					step = TimeSpan.TicksPerSecond;
					break;
			}
			return new TimeSpan((long)Math.Round((double)t.Ticks / step, MidpointRounding.AwayFromZero) * step);
		}

		#endregion

		#region Private Methods

		private static clsProject FindProject(ArrayList projects, int id)
		{
			foreach(clsProject p in projects)
			{
				if(p.id == id)
				{
					return p;
				}
			}
			return null;
		}

		private static clsTask FindTask(clsProject project, int id)
		{
			foreach(clsTask t in project.Tasks)
			{
				if(t.Id == id)
				{
					return t;
				}
			}
			return null;
		}

		private static void StartBlock(clsProject project, clsTask task, DateTime start)
		{
			m_iBlockId = dbRaltato.InsertDatabase(
				"INSERT INTO Blocks (user_id, project_id, task_id, start_time) VALUES (@user_id, @project_id, @task_id, @start_time)", "block_id",
				new clsDatabaseParameter("user_id", Convert.ToInt32(User.Id)),
				new clsDatabaseParameter("project_id", project.id),
				new clsDatabaseParameter("task_id", task == null ? 0 : task.Id),
				new clsDatabaseParameter("start_time", start));
			m_dtLastEvent = start;
		}

		/// <summary>
		/// Ends the running block and adds its time to the active task, or project.
		/// </summary>
		private static void EndBlock(DateTime end)
		{
			dbRaltato.ExecuteDatabase("UPDATE Blocks SET end_time=@end_time WHERE block_id=@block_id",
				new clsDatabaseParameter("end_time", end),
				new clsDatabaseParameter("block_id", m_iBlockId));
			if(ActiveTask != null)
			{
				ActiveTask.Time += end - m_dtLastEvent;
			}
			else
			{
				ActiveProject.time += end - m_dtLastEvent;
			}
		}

		/// <summary>
		/// Writes a user's visible or display_order value for a project (task 0) or task.
		/// </summary>
		private static void StoreUserProject(clsUser user, int projectId, int taskId, string column, int value)
		{
			clsDatabaseParameter[] parameters = new clsDatabaseParameter[] {
				new clsDatabaseParameter("user_id", Convert.ToInt32(user.Id)),
				new clsDatabaseParameter("project_id", projectId),
				new clsDatabaseParameter("task_id", taskId),
				new clsDatabaseParameter("value", value)};
			if(dbRaltato.ExecuteDatabase("UPDATE UserProjects SET " + column + "=@value WHERE user_id=@user_id AND project_id=@project_id AND task_id=@task_id", parameters) == 0)
			{
				dbRaltato.ExecuteDatabase("INSERT INTO UserProjects (user_id, project_id, task_id, " + column + ") VALUES (@user_id, @project_id, @task_id, @value)", parameters);
			}
		}

		private static int GetRevision()
		{
			DataTable dt = dbRaltato.QueryDatabase("SELECT revision FROM Revision");
			return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["revision"]) : 0;
		}

		/// <summary>
		/// Marks a change of projects or tasks for the other copies of the program. This copy's
		/// own change needs no reload.
		/// </summary>
		private static void Touch()
		{
			dbRaltato.ExecuteDatabase("UPDATE Revision SET revision=revision+1");
			m_iRevision = GetRevision();
		}

		#endregion
	}
}
