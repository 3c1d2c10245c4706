/*
 * Tests for the project list control, the main window's tray, context and Project menus, and
 * reloading projects from the database. Each test opens the test database with TestDatabase.Open
 * and adds projects with TestDatabase.AddProject. The tests then work on the static state in
 * clsRaltato: Projects, ActiveProject, ActiveTask, User, Paused and dbRaltato. The main form's
 * private handlers are invoked through PrivateMembers.Call and its private menus are read through
 * Get. Modal dialogs that those handlers open are answered by an Application.Idle handler, which
 * is always removed in a finally block so that later tests do not pick it up.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Raltato;
using Xunit;
using static Raltato.Tests.PrivateMembers;

namespace Raltato.Tests
{
    /// <summary>
    /// The main window's project list and the reload from another copy of the program.
    /// </summary>
    public class ProjectListTests
    {
        /// <summary>
        /// Builds a details-view list with a Project and a Time column, then reloads
        /// clsRaltato.Projects from the database and fills the list from it. Each call therefore
        /// shows what is stored at that moment, which is how the last check of the sorting test
        /// reads the stored order back.
        /// </summary>
        private static ctrlProjectListView List()
        {
            ctrlProjectListView lvw = new ctrlProjectListView();
            lvw.Columns.Add("Project", 184);
            lvw.Columns.Add("Time", 120);
            lvw.View = View.Details;
            clsRaltato.Projects = clsRaltato.GetProjects();
            lvw.RefreshProjects(clsRaltato.Projects);
            return lvw;
        }

        /// <summary>
        /// Renders the list as names joined by "|". A project row gives its name, and any other row
        /// is cast to clsTask and gives its Name after two spaces. An expanded list therefore reads
        /// like "Alpha|  General|  Design|Beta".
        /// </summary>
        private static string Rows(ctrlProjectListView lvw)
        {
            ArrayList names = new ArrayList();
            foreach (ListViewItem lvi in lvw.Items)
            {
                names.Add(lvi.Tag is clsProject ? ((clsProject)lvi.Tag).name : "  " + ((clsTask)lvi.Tag).Name);
            }
            return string.Join("|", (string[])names.ToArray(typeof(string)));
        }

        [Fact]
        public void ExpandedProjectListsGeneralFirstAndOnlyVisibleTasksAndProjects()
        {
            TestDatabase.Open();
            clsProject a = TestDatabase.AddProject("Alpha", "Design", "Build");
            TestDatabase.AddProject("Beta");
            // Gamma is hidden as a whole, and Alpha's second task, Build, is hidden; neither
            // should be listed.
            clsRaltato.SetProjectVisibility(TestDatabase.AddProject("Gamma"), false);
            clsRaltato.SetTaskVisibility((clsTask)a.Tasks[1], false);

            ctrlProjectListView lvw = List();
            Assert.Equal("Alpha|Beta", Rows(lvw));
            // Opening Alpha puts its task rows under it: a General row first, then Design. Build
            // is left out because it is hidden.
            lvw.OpenItem(lvw.Items[0]);
            Assert.Equal("Alpha|  General|  Design|Beta", Rows(lvw));
            // The row under Alpha is a clsTask flagged General, not one of the tasks passed to
            // AddProject.
            Assert.True(((clsTask)lvw.Items[1].Tag).General);
        }

        [Fact]
        public void SortingByNameAndTimeGoesEachWayInTurnAndTheOrderIsKept()
        {
            TestDatabase.Open();
            TestDatabase.AddProject("Beta");
            TestDatabase.AddProject("Alpha");
            TestDatabase.AddProject("Gamma");
            // The third row is Gamma, as the first time sort confirms, so Gamma is the only
            // project with a nonzero time.
            ctrlProjectListView lvw = List();
            ((clsProject)lvw.Items[2].Tag).time = TimeSpan.FromMinutes(5);

            // The first name sort is ascending and the next one reverses it.
            lvw.SortByProject();
            Assert.Equal("Alpha|Beta|Gamma", Rows(lvw));
            lvw.SortByProject();
            Assert.Equal("Gamma|Beta|Alpha", Rows(lvw));
            // Gamma has the only time, so the first time sort puts it at the top and the second
            // puts it at the bottom.
            lvw.SortByTime();
            Assert.Equal("Gamma", Rows(lvw).Split('|')[0]);
            lvw.SortByTime();
            Assert.Equal("Gamma", Rows(lvw).Split('|')[2]);

            // With AutoSort set, two more name sorts are expected to leave the list ascending, and
            // that is the order stored next.
            lvw.AutoSort = true;
            lvw.SortByProject();
            lvw.SortByProject();
            Assert.Equal("Alpha|Beta|Gamma", Rows(lvw));

            // StoreProjectOrder writes the list's current order, and a list rebuilt from the
            // database by List() must show that same order.
            clsRaltato.StoreProjectOrder(lvw);
            Assert.Equal("Alpha|Beta|Gamma", Rows(List()));
        }

        [Fact]
        public void CheckForUpdateSeesAnotherCopysChangeButNotItsOwn()
        {
            TestDatabase.Open();
            clsProject own = TestDatabase.AddProject("Own");
            // This copy's own AddProject does not count as an update, so the first check returns
            // false.
            Assert.False(clsRaltato.CheckForUpdate());

            // A second copy of the program, with its own connection and its own last revision
            // read, adds a project to the same database file.
            System.Reflection.FieldInfo revision = typeof(clsRaltato).GetField("m_iRevision", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // Mimics another copy of the program. The test saves this copy's last revision read
            // and its connection, writes through a new connection, then puts both back. This copy
            // still holds the revision it had before the other write.
            object read = revision.GetValue(null);
            clsDatabase mine = clsRaltato.dbRaltato;
            clsRaltato.dbRaltato = new clsDatabase();
            clsRaltato.dbRaltato.Open(false);
            TestDatabase.AddProject("Theirs");
            clsRaltato.dbRaltato.Close();
            clsRaltato.dbRaltato = mine;
            revision.SetValue(null, read);

            // The first check sees the newer revision. The second returns false because the first
            // check has already taken note of it. The database then holds both projects.
            Assert.True(clsRaltato.CheckForUpdate());
            Assert.False(clsRaltato.CheckForUpdate());
            Assert.Equal(2, clsRaltato.GetProjects().Count);
        }

        [Fact]
        public void ReloadKeepsTimesAndTheRunningProjectAndTask()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Alpha", "Design");
            clsRaltato.Projects = clsRaltato.GetProjects();
            // The listed project gets 3 minutes of time and is made active with its Design task.
            clsProject listed = (clsProject)clsRaltato.Projects[0];
            listed.time = TimeSpan.FromMinutes(3);
            clsRaltato.SetActiveProject(listed, (clsTask)listed.Tasks[0]);

            // Reloading builds the list again from the database. ActiveProject and ActiveTask must
            // be the very objects in the new list, and the 3 minutes must carry over.
            clsRaltato.Projects = clsRaltato.GetProjects();
            Assert.Same(clsRaltato.Projects[0], clsRaltato.ActiveProject);
            Assert.Same(((clsProject)clsRaltato.Projects[0]).Tasks[0], clsRaltato.ActiveTask);
            Assert.Equal(TimeSpan.FromMinutes(3), ((clsProject)clsRaltato.Projects[0]).time);
        }

        [Fact]
        public void TrayMenuStartsATaskOrTheGeneralRowAndPausesAndStops()
        {
            TestDatabase.Open();
            TestDatabase.AddProject("Alpha", "Design");
            fclsProjectList main = new fclsProjectList();
            clsRaltato.Projects = clsRaltato.GetProjects();
            main.PopulateProjectList(clsRaltato.Projects);
            // The tray menu is filled in its popup handler, so the handler is called before
            // cxtSystemTray is read.
            Call(main, "OnSystemTrayMenuPopup", main, EventArgs.Empty);
            ContextMenu tray = Get<ContextMenu>(main, "cxtSystemTray");

            MenuItem alpha = tray.MenuItems[0];
            Assert.Equal("General", alpha.MenuItems[0].Text);
            // Clicking Design makes it the active task. Clicking General then keeps Alpha active
            // with no task.
            alpha.MenuItems[1].PerformClick();
            Assert.Equal("Design", clsRaltato.ActiveTask.Name);
            alpha.MenuItems[0].PerformClick();
            Assert.Null(clsRaltato.ActiveTask);
            Assert.Same(clsRaltato.Projects[0], clsRaltato.ActiveProject);

            // The popup handler runs again so that the menu matches the running state.
            Call(main, "OnSystemTrayMenuPopup", main, EventArgs.Empty);
            // Pause is the fourth entry from the end and stop the fifth, counted from the end so
            // that the number of listed projects does not matter.
            tray.MenuItems[tray.MenuItems.Count - 4].PerformClick();
            Assert.True(clsRaltato.Paused);
            tray.MenuItems[tray.MenuItems.Count - 5].PerformClick();
            Assert.Null(clsRaltato.ActiveProject);
            // The Design run and the General run are expected to leave two blocks for today.
            Assert.Equal(2, clsRaltato.GetBlocks(new ArrayList(), new ArrayList(), DateTime.Today, DateTime.Today).Count);
        }

        [Fact]
        public void DeletingATaskOrProjectDropsItsRecordedTime()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Alpha", "Design", "Build");
            clsProject other = TestDatabase.AddProject("Beta");
            // Three runs: Design, then Build, then Beta. Each switch closes the previous block and
            // PunchOut closes the last, so three blocks are stored for today.
            clsRaltato.SetActiveProject(p, (clsTask)p.Tasks[0]);
            clsRaltato.SetActiveProject(p, (clsTask)p.Tasks[1]);
            clsRaltato.SetActiveProject(other, null);
            clsRaltato.PunchOut();

            // Deleting Design drops its one block, so three blocks become two.
            Assert.True(clsRaltato.DeleteTask((clsTask)p.Tasks[0]));
            Assert.Equal(2, clsRaltato.GetBlocks(new ArrayList(), new ArrayList(), DateTime.Today, DateTime.Today).Count);
            // Deleting Alpha drops Build's block, leaving only Beta's.
            Assert.True(clsRaltato.DeleteProject(p));
            ArrayList blocks = clsRaltato.GetBlocks(new ArrayList(), new ArrayList(), DateTime.Today, DateTime.Today);
            Assert.Single(blocks);
            Assert.Equal("Beta", ((clsBlock)blocks[0]).Project.name);
            Assert.Single(clsRaltato.GetProjects());
            // Alpha's remaining task goes with it and Beta has none, so the Tasks table is empty.
            Assert.Empty(clsRaltato.dbRaltato.QueryDatabase("SELECT * FROM Tasks").Rows);
        }

        [Fact]
        public void TheLimitedEditionRefusesAFourthProjectEvenHiddenOnesAndADeletedOneFreesItsPlace()
        {
            TestDatabase.Open();
            Assert.True(clsRaltato.Limited);
            fclsProjectList main = new fclsProjectList();
            int upgrades = 0;
            // Answers each dialog that Add Project opens: the new project is hidden, the upgrade
            // notice is counted.
            EventHandler answer = delegate
            {
                // OpenForms is copied first because clicking OK closes a form, and that would
                // change the collection while it is being walked.
                foreach (Form f in new ArrayList(Application.OpenForms))
                {
                    if (f is fclsProjectProperties)
                    {
                        ((CheckBox)f.Controls.Find("chkVisible", true)[0]).Checked = false;
                        ((Button)f.Controls.Find("butOK", true)[0]).PerformClick();
                    }
                    else if (f is fclsUpgrade)
                    {
                        upgrades++;
                        // Setting DialogResult on a modal form closes it.
                        f.DialogResult = DialogResult.OK;
                    }
                }
            };
            // A modal dialog runs its own message loop, which raises Application.Idle. That lets
            // this handler answer the dialog while DoAddProject waits on it.
            Application.Idle += answer;
            try
            {
                // Three adds succeed and the fourth shows the upgrade notice once. Hidden projects
                // still count toward the limit.
                for (int i = 0; i < 4; i++) Call(main, "DoAddProject", main, EventArgs.Empty);
                Assert.Equal(1, upgrades);
                Assert.Equal(3, clsRaltato.GetProjects().Count);

                // Deleting one project frees a place, so the fifth add succeeds without a notice
                // and the count stays at 3.
                clsRaltato.DeleteProject((clsProject)clsRaltato.Projects[0]);
                Call(main, "DoAddProject", main, EventArgs.Empty);
                Assert.Equal(1, upgrades);
                Assert.Equal(3, clsRaltato.GetProjects().Count);
                // All three stored projects were created hidden, so the list shows none.
                Assert.Empty(main.lvwProjects.Items);
            }
            finally
            {
                Application.Idle -= answer;
            }
        }

        [Fact]
        public void TheShortcutsOfClientListAndAddProjectOpenNothingForAUserWithoutTheRights()
        {
            TestDatabase.Open();
            clsRaltato.User.Administrator = false;
            clsRaltato.User.ModifyClientInfo = false;
            clsRaltato.User.ModifyProjects = false;
            fclsProjectList main = new fclsProjectList();
            int opened = 0;
            // Counts any modal form that opens and cancels it.
            EventHandler close = delegate
            {
                foreach (Form f in new ArrayList(Application.OpenForms))
                {
                    if (f.Modal)
                    {
                        opened++;
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            Application.Idle += close;
            try
            {
                // Ctrl+L and Ctrl+A, pressed before the File or Project menu was ever opened.
                Message m = new Message();
                // ProcessCmdKey is called directly with an empty Message, the path a shortcut
                // takes before any menu has been shown.
                Call(main, "ProcessCmdKey", m, Keys.Control | Keys.L);
                Call(main, "ProcessCmdKey", m, Keys.Control | Keys.A);
                // Neither shortcut may open a dialog or add a project.
                Assert.Equal(0, opened);
                Assert.Empty(clsRaltato.GetProjects());
            }
            finally
            {
                Application.Idle -= close;
            }
        }

        [Fact]
        public void DeleteIsOfferedForSeveralRowsOnlyWhenTheUserMayModifyEachOfThem()
        {
            TestDatabase.Open();
            TestDatabase.AddProject("Alpha");
            TestDatabase.AddProject("Beta");
            clsRaltato.User.ModifyProjects = false;
            fclsProjectList main = new fclsProjectList();
            main.PopulateProjectList(clsRaltato.GetProjects());
            // Under Mono a list keeps a selection only once it has a handle.
            Assert.NotEqual(IntPtr.Zero, main.lvwProjects.Handle);
            // Both rows are selected, so the context menu works on several rows that the user may
            // not modify.
            foreach (ListViewItem lvi in main.lvwProjects.Items) lvi.Selected = true;
            Assert.Equal(2, main.lvwProjects.SelectedItems.Count);

            // The popup handler builds cxtProject, and Delete must not be among its items.
            Call(main, "OnContextPopup", main, EventArgs.Empty);
            Assert.DoesNotContain(Get<MenuItem>(main, "mnuContextDelete"), Get<ContextMenu>(main, "cxtProject").MenuItems.Cast<MenuItem>());
            // The Project menu shows Delete to a user who may modify tasks, but greyed for projects.
            Call(main, "OnProjectMenuPopup", main, EventArgs.Empty);
            // Delete stays visible on the Project menu but is disabled.
            Assert.True(Get<MenuItem>(main, "mnuProjectsDelete").Visible);
            Assert.False(Get<MenuItem>(main, "mnuProjectsDelete").Enabled);
        }
    }
}
