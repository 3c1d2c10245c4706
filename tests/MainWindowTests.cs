/*
 * Tests the main window's dialogs: project properties, revealing hidden projects and tasks, notes,
 * idle time, About and Upgrade. Each dialog is built directly and driven by setting its private
 * controls and calling its handlers by name, with the form as sender. The effect is then checked
 * in the database through clsRaltato, or in shared static state such as the active project. Cases
 * that start timing either call PunchOut at the end or let the dialog stop it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Raltato;
using Xunit;
using static Raltato.Tests.PrivateMembers;

namespace Raltato.Tests
{
    /// <summary>
    /// The dialogs of the main window, driven through their private controls and handlers.
    /// </summary>
    public class MainWindowTests
    {
        private static void Invoke(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        private static clsProject Reload(int id)
        {
            // Reads the projects again from the database, so the result shows what was stored and
            // not the object in memory; returns null when the id is not found.
            foreach (clsProject p in clsRaltato.GetProjects())
            {
                if (p.id == id) return p;
            }
            return null;
        }

        [Fact]
        public void PropertiesOkStoresDetailsAndAccessForChosenUsersAndGroups()
        {
            TestDatabase.Open();
            clsClient client = new clsClient();
            client.Name = "Acme";
            client.Save();
            clsRaltato.dbRaltato.ExecuteDatabase("INSERT INTO UserGroups (user_group) VALUES ('Design')");
            int otherId = clsRaltato.dbRaltato.InsertDatabase("INSERT INTO Users (login, last_name) VALUES ('other', 'Zed')", "user_id");
            clsProject p = TestDatabase.AddProject("Alpha");

            fclsProjectProperties f = new fclsProjectProperties(p, clsRaltato.User);
            Get<TextBox>(f, "txtName").Text = "Beta";
            // Index 1 is expected to be the Acme client saved above, as the later check on
            // Client.Id shows.
            Get<ComboBox>(f, "cboClient").SelectedIndex = 1;
            Get<NumericUpDown>(f, "nudBudget").Value = 12.5m;
            Get<NumericUpDown>(f, "nudRate").Value = 40m;
            // With a flat rate, the billing total for 3 hours is the rate of 40 itself, not 3 ×
            // 40.
            Get<ComboBox>(f, "cboBillingUnit").SelectedIndex = (int)clsRaltato.BillingUnits.FlatRate;
            Get<ComboBox>(f, "cboColor").SelectedItem = Color.Red;
            Get<RadioButton>(f, "rdoChosen").Checked = true;
            Get<CheckedListBox>(f, "lstGroups").SetItemChecked(0, true);
            // Index 1 is the other user; the stored list then holds only that user, which lets
            // GetProjects for that user return this one project.
            Get<CheckedListBox>(f, "lstUsers").SetItemChecked(1, true);
            Invoke(f, "DoOK");
            // UpdateProject is called after DoOK to store the project before Reload reads it back.
            clsRaltato.UpdateProject(p);

            clsProject stored = Reload(p.id);
            Assert.Equal("Beta", stored.name);
            Assert.Equal(client.Id, stored.Client.Id);
            Assert.Equal(12.5, stored.hours_in_budget);
            Assert.Equal(40m, stored.BillingTotal(TimeSpan.FromHours(3)));
            Assert.Equal(Color.Red.ToArgb(), stored.ReportColor.ToArgb());
            Assert.Equal(clsProject.AccessTypes.User, stored.AccessType);
            Assert.Equal("Design", ((clsUserGroup)stored.UserGroups[0]).Name);
            // User ids are strings, so the inserted integer id is compared as text.
            Assert.Equal(otherId.ToString(), ((clsUser)stored.Users[0]).Id);
            Assert.Single(clsRaltato.GetProjects(clsRaltato.GetUserById(otherId), false));

            // Opened again, the dialog shows what was stored, and the colour is found by value.
            f = new fclsProjectProperties(stored, clsRaltato.User);
            Assert.True(Get<RadioButton>(f, "rdoChosen").Checked);
            Assert.Equal(new int[] { 1 }, ToArray(Get<CheckedListBox>(f, "lstUsers").CheckedIndices));
            Assert.Equal(Color.Red.ToArgb(), ((Color)Get<ComboBox>(f, "cboColor").SelectedItem).ToArgb());
        }

        private static int[] ToArray(ICollection c)
        {
            int[] a = new int[c.Count];
            // Copied into an int array so Assert.Equal compares the indices element by element.
            c.CopyTo(a, 0);
            return a;
        }

        [Fact]
        public void PropertiesWithoutOkLeaveTheProjectAsItWas()
        {
            TestDatabase.Open();
            int otherId = clsRaltato.dbRaltato.InsertDatabase("INSERT INTO Users (login) VALUES ('other')", "user_id");
            clsProject p = Reload(TestDatabase.AddProject("Alpha").id);
            // An unsaved grant in memory: reading the saved access must not clear it.
            clsUser granted = clsRaltato.GetUserById(otherId);
            granted.HasAccess = true;
            p.Users.Add(granted);
            // Keeping the list object lets the case check that the dialog did not swap in a new
            // list.
            ArrayList users = p.Users;

            fclsProjectProperties f = new fclsProjectProperties(p, clsRaltato.User);
            Get<TextBox>(f, "txtName").Text = "Beta";
            Get<RadioButton>(f, "rdoChosen").Checked = true;
            Get<CheckedListBox>(f, "lstUsers").SetItemChecked(1, true);
            // Disposed without DoOK, as when the dialog is cancelled.
            f.Dispose();

            Assert.Equal("Alpha", p.name);
            Assert.Equal(clsProject.AccessTypes.All, p.AccessType);
            Assert.Same(users, p.Users);
            Assert.Same(granted, Assert.Single(p.Users));
        }

        [Fact]
        public void RevealShowsCheckedHiddenProjectsAndTasksInTheMainList()
        {
            TestDatabase.Open();
            clsProject alpha = TestDatabase.AddProject("Alpha", "Design");
            clsProject beta = TestDatabase.AddProject("Beta");
            // Beta is hidden and Alpha's only task is hidden, so the main list shows Alpha alone
            // and the reveal dialog lists two rows.
            clsRaltato.SetProjectVisibility(beta, false);
            clsRaltato.SetTaskVisibility((clsTask)alpha.Tasks[0], false);
            clsRaltato.Projects = clsRaltato.GetProjects();
            clsProject active = (clsProject)clsRaltato.Projects[0];
            clsRaltato.SetActiveProject(active, null);
            fclsProjectList main = new fclsProjectList();
            main.lvwProjects.RefreshProjects(clsRaltato.Projects);
            Assert.Single(main.lvwProjects.Items);

            fclsReactivate f = new fclsReactivate();
            f.Parent = main;
            // Listing the hidden rows leaves the active project with the main window's list.
            Assert.Same(active, clsRaltato.ActiveProject);
            ListView lvw = Get<ListView>(f, "lvwHidden");
            Assert.Equal(2, lvw.Items.Count);
            foreach (ListViewItem lvi in lvw.Items) lvi.Checked = true;
            // After OK both projects are listed and Design is visible again, while the active
            // project is the object in the refreshed list; a new dialog then finds nothing hidden.
            Invoke(f, "DoOK");

            Assert.Equal(2, main.lvwProjects.Items.Count);
            clsProject shown = (clsProject)clsRaltato.Projects[0];
            Assert.True(((clsTask)shown.Tasks[0]).Visible);
            Assert.Same(shown, clsRaltato.ActiveProject);
            Assert.Empty(Get<ListView>(new fclsReactivate(), "lvwHidden").Items);
            // Stops timing so the active project does not carry over into other cases.
            clsRaltato.PunchOut();
        }

        [Fact]
        public void RecordNoteAddsTheTextToTheRunningBlockButNotAnEmptyNote()
        {
            TestDatabase.Open();
            clsRaltato.SetActiveProject(TestDatabase.AddProject("Alpha"), null);

            fclsRecordNote f = new fclsRecordNote();
            Get<TextBox>(f, "txtNote").Text = "Called the client";
            Invoke(f, "DoOK");
            f = new fclsRecordNote();
            // A note of only a space is not added, so the block keeps exactly the first note.
            Get<TextBox>(f, "txtNote").Text = " ";
            Invoke(f, "DoOK");
            clsRaltato.PunchOut();

            ArrayList blocks = clsRaltato.GetBlocks(new ArrayList(), new ArrayList(), DateTime.Today, DateTime.Today);
            Assert.Equal("Called the client", ((clsBlock)blocks[0]).Notes);
        }

        [Fact]
        public void DroppingIdleTimeEndsTheBlockAtTheLastInputAndStops()
        {
            TestDatabase.Open();
            clsRaltato.SetActiveProject(TestDatabase.AddProject("Alpha"), null);
            DateTime lastInput = DateTime.Now;
            // The wait puts 1.5 s between the last input and now, well past the 0.5 s allowed, so
            // ending the block at the current time would fail the check.
            Thread.Sleep(1500);

            fclsIdle f = new fclsIdle();
            // The private field is set by reflection so the dialog takes this time as the last
            // input.
            f.GetType().GetField("lastInput", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, lastInput);
            Invoke(f, "DoDrop");

            Assert.Null(clsRaltato.ActiveProject);
            clsBlock b = (clsBlock)clsRaltato.GetBlocks(new ArrayList(), new ArrayList(), DateTime.Today, DateTime.Today)[0];
            Assert.False(b.Running);
            Assert.True(Math.Abs((b.End - lastInput).TotalSeconds) < 0.5);
        }

        [Fact]
        public void AboutShowsTheVersionThatErrorReportsSend()
        {
            Assert.Equal("Version 1.2 Build 28", Get<Label>(new fclsAbout(), "lblVersion").Text);
        }

        [Fact]
        public void UpgradeOnlyTellsOfTheThreeProjectLimit()
        {
            fclsUpgrade f = new fclsUpgrade();
            Assert.Contains("limited to three projects", Get<Label>(f, "lblLimit").Text);
            // Assert.Single returns the one button found, so a second button fails the case.
            Button ok = (Button)Assert.Single(ToButtons(f));
            Assert.Equal(DialogResult.OK, ok.DialogResult);
        }

        private static ArrayList ToButtons(Form f)
        {
            ArrayList buttons = new ArrayList();
            // Only the form's direct controls are searched; buttons inside containers are not
            // counted.
            foreach (Control c in f.Controls)
            {
                if (c is Button) buttons.Add(c);
            }
            return buttons;
        }
    }
}
