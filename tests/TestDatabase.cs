using System;
using System.IO;
using Raltato;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Raltato.Tests
{
    /// <summary>
    /// Opens a new local database file and logs in as "default", as the program's start does.
    /// </summary>
    public static class TestDatabase
    {
        public static void Open()
        {
            clsRaltato.dbRaltato.Close();
            clsRaltato.Settings.DatabaseType = clsDatabase.DatabaseTypes.Ole;
            clsRaltato.Settings.DatabaseServer = Path.Combine(Path.GetTempPath(), "raltato-test-" + Guid.NewGuid().ToString("N") + ".db");
            clsRaltato.Settings.LicenseKey = "";
            clsRaltato.ActiveProject = null;
            clsRaltato.ActiveTask = null;
            clsRaltato.Paused = false;
            clsRaltato.Projects = new System.Collections.ArrayList();
            if (!clsRaltato.TryDatabase(false) || !clsRaltato.Login("default", "", false))
            {
                throw new InvalidOperationException("The test database did not open.");
            }
        }

        /// <summary>
        /// Stores a new visible project with the given task names, as the main window's Add
        /// Project and Add Task do.
        /// </summary>
        public static clsProject AddProject(string name, params string[] tasks)
        {
            clsProject p = clsRaltato.CreateNewProject();
            p.name = name;
            clsRaltato.AddProject(p);
            clsRaltato.SetProjectVisibility(p, true, clsRaltato.User);
            foreach (string t in tasks)
            {
                clsTask task = new clsTask(t, p);
                p.Tasks.Add(task);
                clsRaltato.AddTask(task);
            }
            return p;
        }

        /// <summary>
        /// Stores a block of the user; a null end leaves it running.
        /// </summary>
        public static int AddBlock(string userId, clsProject p, clsTask t, DateTime start, object end)
        {
            return clsRaltato.dbRaltato.InsertDatabase(
                "INSERT INTO Blocks (user_id, project_id, task_id, start_time, end_time) VALUES (@u, @p, @t, @s, @e)", "block_id",
                new clsDatabaseParameter("u", Convert.ToInt32(userId)), new clsDatabaseParameter("p", p.id),
                new clsDatabaseParameter("t", t == null ? 0 : t.Id), new clsDatabaseParameter("s", start), new clsDatabaseParameter("e", end));
        }
    }
}
