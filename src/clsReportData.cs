/*
 * Builds the numbers for a time report. GenerateData stores the report settings, loads the time
 * blocks for the chosen users and projects and trims each block to the period. CalculateTotals
 * then fills the Totals table with one duration per day, user, project and task slot: it seeds
 * every slot at zero, spreads each block over the days it covers, and rolls task slots up into
 * project, user and day slots, rounding as configured along the way. Afterwards GenerateData
 * narrows the user and project lists to those with blocks, unless the Include flags are set, and
 * sorts the projects. The public Get methods read Blocks, Users, Projects and Totals, so
 * GenerateData must run first. The range totals add up day slots and may round them again, and the
 * billing methods pass those durations to each project's BillingTotal.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Raltato
{
    public class clsReportData
    {
        /// <summary>
        /// Kind of report. For Project and User reports, CalculateTotals resets the date range to
        /// the days the blocks actually cover.
        /// </summary>
        private clsReport.ReportTypes ReportType;
        /// <summary>
        /// Users and Projects are seeded into Totals as full lists before GenerateData narrows
        /// them. A block whose ids had no slot would already have failed during accumulation, so
        /// the narrowed lists stay within the seeded ids.
        /// </summary>
        private ArrayList Users;
        private ArrayList Projects;
        /// <summary>
        /// Blocks trimmed to the period; null until GenerateData runs.
        /// </summary>
        private ArrayList Blocks;
        /// <summary>
        /// Period bounds. GenerateData sets them to the first day's 00:00 and the last day's
        /// 23:59:59, and CalculateTotals may replace both with midnight dates.
        /// </summary>
        private DateTime DateFrom;
        private DateTime DateTo;
        /// <summary>
        /// Direction and minute step handed to clsRaltato.RoundTime.
        /// </summary>
        private clsConfig.RoundingDirections RoundDirection;
        private int RoundMinutes;
        /// <summary>
        /// Tasks and Projects choose which values are rounded. Daily gates rounding of each day's
        /// slots in CalculateTotals, and Final gates rounding of range task totals in the Get
        /// methods.
        /// </summary>
        private bool RoundProjects;
        private bool RoundTasks;
        private bool RoundDaily;
        private bool RoundFinal;
        /// <summary>
        /// Display rounding through RoundTimeToReflectDisplay with TimeFormat. It is applied at
        /// every level on top of the other rounding, and the master rounding switch does not clear
        /// it.
        /// </summary>
        private bool RoundToTimeFormat;
        private String TimeFormat;

        /// <summary>
        /// Both flags are read by GenerateData, and IncludeEmptyProjects also by GetProjects, so
        /// set them before GenerateData runs.
        /// </summary>
        public bool IncludeEmptyUsers;
        public bool IncludeEmptyProjects;

        /// <summary>
        /// Durations keyed by strings built from the day's midnight Ticks and ids joined by colons:
        /// day, day:user, day:user:project, day:user:project:0 for time without a task, and
        /// day:user:project:taskId. Every query rebuilds the same key, so any change to the key
        /// format must be made everywhere at once.
        /// </summary>
        private Hashtable Totals;

        /// <summary>
        /// Blocks stays null here, so the Get methods need GenerateData first. Totals is never
        /// cleared, so a second GenerateData over overlapping days would re-add existing keys, and
        /// Hashtable.Add throws on those.
        /// </summary>
        public clsReportData()
        {
            Users = new ArrayList();
            Users.Clear();
            Projects = new ArrayList();
            Projects.Clear();

            Totals = new Hashtable();
        }

        /// <summary>
        /// An empty users or projects list means all of them. round is a master switch over the
        /// four rounding flags, and sortAlpha picks the order projects are sorted in.
        /// </summary>
        public void GenerateData(
            clsReport.ReportTypes reportType,
            ArrayList users,
            ArrayList projects,
            DateTime from,
            DateTime to,
            Boolean round,
            clsConfig.RoundingDirections direction,
            int minutes,
            bool roundProjects,
            bool roundTasks,
            bool roundDaily,
            bool roundFinal,
            bool roundToTimeFormat,
            string timeFormat,
            bool sortAlpha)
        {
            ReportType = reportType;
            // A period given with times still covers the first day from 00:00 and the last day up
            // to 23:59:59, and blocks are fetched with these bounds.
            DateFrom = new DateTime(from.Year, from.Month, from.Day, 0, 0, 0);
            DateTo = new DateTime(to.Year, to.Month, to.Day, 23, 59, 59);
            RoundDirection = direction;
            RoundMinutes = minutes;
            RoundProjects = roundProjects;
            RoundTasks = roundTasks;
            RoundDaily = roundDaily;
            RoundFinal = roundFinal;
            RoundToTimeFormat = roundToTimeFormat;
            TimeFormat = timeFormat;

            // Turning rounding off clears the four step flags, but display rounding stays as
            // passed in.
            if (!round)
            {
                RoundProjects = false;
                RoundTasks = false;
                RoundDaily = false;
                RoundFinal = false;
            }

            Blocks = clsRaltato.GetBlocks(users, projects, DateFrom, DateTo);
            // Only the part of a block within the range counts: it is cut at the range's edges,
            // the first day's midnight and the midnight after the last day.
            DateTime rangeEnd = DateTo.Date.AddDays(1);
            foreach (clsBlock b in Blocks)
            {
                if (b.Start < DateFrom)
                {
                    // These assignments change the block objects themselves, so GetBlocks later
                    // hands out the trimmed times too.
                    b.Start = DateFrom;
                }
                if (b.End > rangeEnd)
                {
                    b.End = rangeEnd;
                }
            }

            // An empty list means no filter: the report then covers all users, and likewise all
            // projects below.
            Users = users;
            if (Users.Count == 0)
            {
                Users = clsRaltato.GetUsers();
            }
            Projects = projects;
            if (Projects.Count == 0)
            {
                Projects = clsRaltato.GetProjects(null, false);
            }

            // Runs while Users and Projects still hold the full lists, so the slots are seeded for
            // every listed id. The narrowing below only drops entries that have no blocks.
            CalculateTotals();

            // Rebuilds Users from the blocks, in the order each user's first block appears,
            // fetching each user by id. Users without any block drop out.
            if (!IncludeEmptyUsers)
            {
                Users = new ArrayList();
                int i;
                foreach (clsBlock b in Blocks)
                {
                    i = 0;
                    // Linear search among the users collected so far, so each user is added only
                    // once.
                    while (i < Users.Count && ((clsUser)Users[i]).Id != b.UserId)
                    {
                        i++;
                    }
                    if (i == Users.Count)
                    {
                        Users.Add(clsRaltato.GetUserById(Convert.ToInt32(b.UserId)));
                    }
                }
            }

            // Rebuilds Projects from the blocks the same way. On a project's first block, it
            // empties that project object's Tasks and refills it with only the tasks that have
            // blocks, so task loops and GetTaskCount skip idle tasks. A block without a task adds
            // its project with no task.
            if (!IncludeEmptyProjects)
            {
                Projects = new ArrayList();
                int ip;
                int jp;
                foreach (clsBlock b in Blocks)
                {
                    ip = 0;
                    while (ip < Projects.Count && ((clsProject)Projects[ip]).id != b.Project.id)
                    {
                        ip++;
                    }
                    if (ip == Projects.Count)
                    {
                        b.Project.Tasks.Clear();
                        if (b.Task != null)
                        {
                            b.Project.Tasks.Add(b.Task);
                        }
                        Projects.Add(b.Project);
                    }
                    else if (b.Task != null)
                    {
                        jp = 0;
                        // Adds the task only if the collected project does not hold it yet.
                        while (jp < ((clsProject)Projects[ip]).Tasks.Count && ((clsTask)((clsProject)Projects[ip]).Tasks[jp]).Id != b.Task.Id)
                        {
                            jp++;
                        }
                        if (jp == ((clsProject)Projects[ip]).Tasks.Count)
                        {
                            ((clsProject)Projects[ip]).Tasks.Add(b.Task);
                        }
                    }
                }
            }

            // Only Projects is sorted; Users keeps the order set above.
            if (sortAlpha)
            {
                Projects.Sort(new clsProject.sortAlphaAsc());
            }
            else
            {
                Projects.Sort(new clsProject.sortOrderAsc());
            }
        }

        /// <summary>
        /// Needs Blocks, Users and Projects set and Totals empty. The rolled-up values overwrite
        /// the seeded slots, so the Get methods read already rounded data.
        /// </summary>
        private void CalculateTotals()
        {
            // Determinar el rango de fechas en los reportes para usuario y proyecto
            if (ReportType == clsReport.ReportTypes.Project || ReportType == clsReport.ReportTypes.User)
            {
                // For project and user reports, the range becomes the first block's start day
                // (Blocks come ordered by start) through the latest day any block ends on, the day
                // before when it ends at midnight, as a block cut at the midnight after the period
                // does: another user's block may start later and end sooner. With no blocks, the
                // range is today only.
                DateFrom = DateTime.Now.Date;
                DateTo = DateTime.Now.Date;
                if (Blocks.Count > 0)
                {
                    DateFrom = ((clsBlock)Blocks[0]).Start.Date;
                    DateTo = DateFrom;
                    foreach (clsBlock b in Blocks)
                    {
                        // A block from 23:00 to the next 00:00 has End minus one tick at
                        // 23:59:59.9999999 of its first day, so DateTo stays on that day.
                        if (b.End.AddTicks(-1).Date > DateTo)
                        {
                            DateTo = b.End.AddTicks(-1).Date;
                        }
                    }
                }
            }

            // Crear las variables para almacenar los totales
            String index;
            // Seeds a zero slot for every key that the accumulation and the Get methods use, one
            // set per day from DateFrom to DateTo inclusive. User and project ids must be unique
            // in their lists, and no task id may print as 0, which is the no-task slot, because
            // Hashtable.Add throws on a repeated key.
            for (DateTime d = DateFrom.Date; d.Date <= DateTo.Date; d = d.AddDays(1))
            {
                index = d.Date.Ticks.ToString();
                Totals.Add(index, new TimeSpan(0));
                foreach (clsUser u in Users)
                {
                    index = d.Date.Ticks + ":" + u.Id;
                    Totals.Add(index, new TimeSpan(0));
                    foreach (clsProject p in Projects)
                    {
                        index = d.Date.Ticks + ":" + u.Id + ":" + p.id;
                        Totals.Add(index, new TimeSpan(0));
                        index = d.Date.Ticks + ":" + u.Id + ":" + p.id + ":0";
                        Totals.Add(index, new TimeSpan(0));
                        foreach (clsTask t in p.Tasks)
                        {
                            index = d.Date.Ticks + ":" + u.Id + ":" + p.id + ":" + t.Id;
                            Totals.Add(index, new TimeSpan(0));
                        }
                    }
                }
            }

            // Empezar a calcular los totales
            DateTime date;
            TimeSpan block;
            foreach (clsBlock b in Blocks)
            {
                // Starting at the midnight of the block's start day makes each window line up with
                // the seeded day keys.
                date = b.Start.Date;
                while (date < b.End)
                {
                    // A block crossing midnight is split per day, each day's part ending at the
                    // next midnight: a block from 22:00 to 02:00 the next day counts 2:00:00 plus
                    // 2:00:00. A part ending exactly at midnight adds nothing to the next day.
                    block = b.TimeWithin(date, date.AddDays(1));
                    // Key of the block's task slot for this day, or its no-task slot ending in 0.
                    // An unseeded combination reads back as null, and the TimeSpan cast below then
                    // fails.
                    index = date.Date.Ticks + ":" + b.UserId + ":" + b.Project.id.ToString() + ":";
                    if (b.Task != null)
                    {
                        index = index + b.Task.Id;
                    }
                    else
                    {
                        index = index + "0";
                    }
                    Totals[index] = ((TimeSpan)Totals[index]).Add(block);

                    date = date.AddDays(1);
                }
            }

            // Consolidar los resultados
            {
                // Consolidar las tareas
                for (DateTime d = DateFrom.Date; d.Date <= DateTo.Date; d = d.AddDays(1))
                {
                    // For each day, the no-task slot and each task slot are rounded first and
                    // written back. Their sum becomes the project slot, rounded again when project
                    // rounding is on. User and day slots are plain sums of the finished project
                    // slots, with no rounding of their own.
                    TimeSpan dayTotal = new TimeSpan(0);
                    foreach (clsUser u in Users)
                    {
                        TimeSpan userTotal = new TimeSpan(0);
                        foreach (clsProject p in Projects)
                        {
                            TimeSpan projectTotal = new TimeSpan(0);
                            index = d.Date.Ticks + ":" + u.Id + ":" + p.id + ":0";
                            // Daily task rounding needs both flags. Display rounding runs on its
                            // own switch afterwards, so a value can be rounded twice.
                            if (RoundDaily && RoundTasks)
                            {
                                Totals[index] = clsRaltato.RoundTime((TimeSpan)Totals[index], RoundDirection, RoundMinutes);
                            }
                            if (RoundToTimeFormat)
                            {
                                Totals[index] = clsRaltato.RoundTimeToReflectDisplay((TimeSpan)Totals[index], TimeFormat);
                            }
                            projectTotal = projectTotal.Add((TimeSpan)Totals[index]);
                            foreach (clsTask t in p.Tasks)
                            {
                                index = d.Date.Ticks + ":" + u.Id + ":" + p.id + ":" + t.Id;
                                if (RoundDaily && RoundTasks)
                                {
                                    Totals[index] = clsRaltato.RoundTime((TimeSpan)Totals[index], RoundDirection, RoundMinutes);
                                }
                                if (RoundToTimeFormat)
                                {
                                    Totals[index] = clsRaltato.RoundTimeToReflectDisplay((TimeSpan)Totals[index], TimeFormat);
                                }
                                projectTotal = projectTotal.Add((TimeSpan)Totals[index]);
                            }
                            if (RoundDaily && RoundProjects)
                            {
                                projectTotal = clsRaltato.RoundTime(projectTotal, RoundDirection, RoundMinutes);
                            }
                            if (RoundToTimeFormat)
                            {
                                projectTotal = clsRaltato.RoundTimeToReflectDisplay(projectTotal, TimeFormat);
                            }
                            index = d.Date.Ticks + ":" + u.Id + ":" + p.id;
                            Totals[index] = projectTotal;
                            userTotal = userTotal.Add(projectTotal);
                        }
                        index = d.Date.Ticks + ":" + u.Id;
                        Totals[index] = userTotal;
                        dayTotal = dayTotal.Add(userTotal);
                    }
                    index = d.Date.Ticks.ToString();
                    Totals[index] = dayTotal;
                }
            }
        }

        /// <summary>
        /// Filters the trimmed blocks, with a null user or project meaning any. task is a position
        /// in project.Tasks, not an id, and -1 means any. It is ignored when project is null, and
        /// when it is set, blocks without a task are left out. onlyWithNotes keeps only blocks
        /// whose Notes differ from the empty string.
        /// </summary>
        public ArrayList GetBlocks(clsUser user, clsProject project, int task, bool onlyWithNotes)
        {
            ArrayList blocks = new ArrayList();
            foreach (clsBlock b in Blocks)
            {
                if (user == null || user.Id == b.UserId)
                {
                    if (project == null || project.id == b.Project.id)
                    {
                        if (task == -1 || project == null || (b.Task != null && ((clsTask)project.Tasks[task]).Id == b.Task.Id))
                        {
                            if (!onlyWithNotes || b.Notes != string.Empty)
                            {
                                blocks.Add(b);
                            }
                        }
                    }
                }
            }
            return blocks;
        }

        /// <summary>
        /// A null user returns the report's Projects list itself. For a user with
        /// IncludeEmptyProjects on, it returns the projects that UserHasAccess allows. Otherwise it
        /// returns the distinct projects of that user's blocks, in first-block order rather than
        /// the sorted order of Projects.
        /// </summary>
        public ArrayList GetProjects(clsUser user)
        {
            if (user == null)
            {
                return Projects;
            }
            else
            {
                ArrayList projects = new ArrayList();
                if (IncludeEmptyProjects)
                {
                    foreach (clsProject p in Projects)
                    {
                        if (p.UserHasAccess(user))
                        {
                            projects.Add(p);
                        }
                    }
                }
                else
                {
                    int ip;
                    foreach (clsBlock b in Blocks)
                    {
                        if (b.UserId == user.Id)
                        {
                            ip = 0;
                            while (ip < projects.Count && ((clsProject)projects[ip]).id != b.Project.id)
                            {
                                ip++;
                            }
                            if (ip == projects.Count)
                            {
                                projects.Add(b.Project);
                            }
                        }
                    }
                }
                return projects;
            }
        }

        /// <summary>
        /// Counts the same list that GetProjects builds for the user.
        /// </summary>
        public int GetProjectCount(clsUser user)
        {
            if (user == null)
            {
                return Projects.Count;
            }
            else
            {
                ArrayList projects = this.GetProjects(user);
                return projects.Count;
            }
        }

        public ArrayList GetUsers()
        {
            return Users;
        }

        /// <summary>
        /// User ids are compared as strings, so the int is turned into its decimal text before
        /// matching. Returns null when the user is not in Users.
        /// </summary>
        public clsUser GetUserById(int id)
        {
            foreach (clsUser u in Users)
            {
                if (u.Id == id.ToString())
                {
                    return u;
                }
            }
            return null;
        }

        public int GetUserCount()
        {
            return Users.Count;
        }

        /// <summary>
        /// Sums Tasks.Count over the projects GetProjects gives. When empty projects are excluded,
        /// these are the task lists trimmed by GenerateData.
        /// </summary>
        public int GetTaskCount(clsUser user)
        {
            int tasks = 0;
            if (user == null)
            {
                foreach (clsProject p in Projects)
                {
                    tasks += p.Tasks.Count;
                }
            }
            else
            {
                ArrayList projects = this.GetProjects(user);
                foreach (clsProject p in projects)
                {
                    tasks += p.Tasks.Count;
                }
            }
            return tasks;
        }

        /// <summary>
        /// Adds each task's range total and the no-task range total, each already rounded by its
        /// own rules. The sum is rounded once more when RoundProjects is on, whatever RoundFinal
        /// holds, and then gets display rounding. A null user sums over everyone in Users.
        /// </summary>
        public TimeSpan GetProjectTotal(clsUser user, clsProject project)
        {
            TimeSpan total = new TimeSpan(0);
            foreach (clsTask t in project.Tasks)
            {
                total += this.GetTaskTotal(user, project, t);
            }
            total += GetProjectGeneralTotal(user, project);

            if (RoundProjects)
            {
                total = clsRaltato.RoundTime(total, RoundDirection, RoundMinutes);
            }

            if (RoundToTimeFormat)
            {
                total = clsRaltato.RoundTimeToReflectDisplay(total, TimeFormat);
            }

            return total;
        }

        public TimeSpan GetProjectGeneralTotal(clsUser user, clsProject project)
        {
            TimeSpan total = new TimeSpan(0);
            // DateFrom is a midnight value here, set either in GenerateData or in CalculateTotals,
            // so d stays on midnights and its Ticks match the day keys.
            for (DateTime d = new DateTime(DateFrom.Ticks); d.Date <= DateTo.Date; d = d.AddDays(1))
            {
                total += this.GetProjectGeneralDayTotal(user, project, d);
            }

            // Rounding of the summed no-task time needs both RoundFinal and RoundTasks.
            if (RoundFinal && RoundTasks)
            {
                total = clsRaltato.RoundTime(total, RoundDirection, RoundMinutes);
            }

            if (RoundToTimeFormat)
            {
                total = clsRaltato.RoundTimeToReflectDisplay(total, TimeFormat);
            }

            return total;
        }

        public decimal GetProjectBillingTotal(clsUser user, clsProject project)
        {
            // A null project bills nothing. Otherwise the project's range total, rounded as in
            // GetProjectTotal, goes to that project's BillingTotal.
            if (project == null)
            {
                return new decimal(0.0);
            }

            TimeSpan total = this.GetProjectTotal(user, project);
            return project.BillingTotal(total);
        }

        public decimal GetProjectGeneralBillingTotal(clsUser user, clsProject project)
        {
            TimeSpan total = this.GetProjectGeneralTotal(user, project);
            return project.BillingTotal(total);
        }

        /// <summary>
        /// Walks the same days over the task's slots. With daily rounding those slots are already
        /// rounded, and the sum may be rounded again under final rounding.
        /// </summary>
        public TimeSpan GetTaskTotal(clsUser user, clsProject project, clsTask task)
        {
            TimeSpan total = new TimeSpan(0);
            for (DateTime d = new DateTime(DateFrom.Ticks); d.Date <= DateTo.Date; d = d.AddDays(1))
            {
                total += this.GetTaskDayTotal(user, project, task, d);
            }

            if (RoundFinal && RoundTasks)
            {
                total = clsRaltato.RoundTime(total, RoundDirection, RoundMinutes);
            }

            if (RoundToTimeFormat)
            {
                total = clsRaltato.RoundTimeToReflectDisplay(total, TimeFormat);
            }

            return total;
        }

        public decimal GetTaskBillingTotal(clsUser user, clsProject project, clsTask task)
        {
            TimeSpan total = this.GetTaskTotal(user, project, task);
            return project.BillingTotal(total);
        }

        /// <summary>
        /// day must be a midnight value because its Ticks form the key as is, with no .Date, and an
        /// unseeded key unboxes null and fails. A null user adds up this project slot for each user
        /// in Users.
        /// </summary>
        public TimeSpan GetProjectDayTotal(clsUser user, clsProject project, DateTime day)
        {
            String index;
            if (user == null)
            {
                TimeSpan total = new TimeSpan(0);
                foreach (clsUser u in Users)
                {
                    index = day.Ticks + ":" + u.Id + ":" + project.id;
                    total += (TimeSpan)Totals[index];
                }
                return total;
            }
            else
            {
                index = day.Ticks + ":" + user.Id + ":" + project.id;
                return (TimeSpan)Totals[index];
            }
        }

        /// <summary>
        /// Same as GetProjectDayTotal, but reads the no-task slot ending in 0.
        /// </summary>
        public TimeSpan GetProjectGeneralDayTotal(clsUser user, clsProject project, DateTime day)
        {
            String index;
            if (user == null)
            {
                TimeSpan total = new TimeSpan(0);
                foreach (clsUser u in Users)
                {
                    index = day.Ticks + ":" + u.Id + ":" + project.id + ":0";
                    total += (TimeSpan)Totals[index];
                }
                return total;
            }
            else
            {
                index = day.Ticks + ":" + user.Id + ":" + project.id + ":0";
                return (TimeSpan)Totals[index];
            }
        }

        public decimal GetProjectDayBillingTotal(clsUser user, clsProject project, DateTime day)
        {
            TimeSpan total = this.GetProjectDayTotal(user, project, day);
            return project.BillingTotal(total);
        }

        public decimal GetProjectGeneralDayBillingTotal(clsUser user, clsProject project, DateTime day)
        {
            TimeSpan total = this.GetProjectGeneralDayTotal(user, project, day);
            return project.BillingTotal(total);
        }

        /// <summary>
        /// Reads the task's day slot, summed over Users when user is null; day must be a midnight
        /// value here too.
        /// </summary>
        public TimeSpan GetTaskDayTotal(clsUser user, clsProject project, clsTask task, DateTime day)
        {
            string index;
            if (user == null)
            {
                TimeSpan total = new TimeSpan(0);
                foreach (clsUser u in Users)
                {
                    index = day.Ticks + ":" + u.Id + ":" + project.id + ":" + task.Id;
                    total += (TimeSpan)Totals[index];
                }
                return total;
            }
            else
            {
                index = day.Ticks + ":" + user.Id + ":" + project.id + ":" + task.Id;
                return (TimeSpan)Totals[index];
            }
        }

        public decimal GetTaskDayBillingTotal(clsUser user, clsProject project, clsTask task, DateTime day)
        {
            TimeSpan total = this.GetTaskDayTotal(user, project, task, day);
            return project.BillingTotal(total);
        }

        /// <summary>
        /// User day slots are plain sums of that user's project slots. A null user adds them up
        /// over the current Users list.
        /// </summary>
        public TimeSpan GetDayTotal(clsUser user, DateTime day)
        {
            string index;
            if (user == null)
            {
                TimeSpan total = new TimeSpan(0);
                foreach (clsUser u in Users)
                {
                    index = day.Ticks + ":" + u.Id;
                    total += (TimeSpan)Totals[index];
                }
                return total;
            }
            else
            {
                index = day.Ticks + ":" + user.Id;
                return (TimeSpan)Totals[index];
            }
        }

        /// <summary>
        /// Bills project by project, each through its own BillingTotal, since one day's time can
        /// span several projects.
        /// </summary>
        public decimal GetDayBillingTotal(clsUser user, DateTime day)
        {
            decimal total = new decimal(0.0);
            foreach (clsProject p in Projects)
            {
                total += GetProjectDayBillingTotal(user, p, day);
            }
            return total;
        }

        /// <summary>
        /// Sum of each project's rounded range total. The grand total itself is not rounded again.
        /// </summary>
        public TimeSpan GetTotal(clsUser user)
        {
            TimeSpan total = new TimeSpan(0);
            foreach (clsProject p in Projects)
            {
                total += this.GetProjectTotal(user, p);
            }
            return total;
        }

        /// <summary>
        /// Sum of the project bills, each computed from that project's rounded range total.
        /// </summary>
        public decimal GetBillingTotal(clsUser user)
        {
            decimal total = new decimal(0.0);
            foreach (clsProject p in Projects)
            {
                total += this.GetProjectBillingTotal(user, p);
            }
            return total;
        }
    }
}
