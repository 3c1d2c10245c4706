/*
 * Drives the forms as a user would, by setting their private controls and calling their private
 * handlers through PrivateMembers' Get and Call, then checks the settings, database and login
 * state they leave. Most tests open the test database first. clsRaltato.Settings and
 * ctrlToolBarButton.ToolBarButtons are static and shared by all tests, so tests that change them
 * put them back, often in a finally block. The static constructor runs before any test and points
 * the settings at a new temporary folder.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Raltato;
using Xunit;
using static Raltato.Tests.PrivateMembers;

namespace Raltato.Tests
{
    /// <summary>
    /// Configuration, client list, administration, the shared database and the setup wizard,
    /// driven through the forms' own controls and handlers. The PostgreSQL tests need the server
    /// that stubs/setup-postgresql.sh sets up.
    /// </summary>
    public class AdministrationTests
    {
        static AdministrationTests()
        {
            // Under Mono a settings object keeps its file below XDG_DATA_HOME as it was when the
            // object was made, so this run's Settings.Save() stays out of the user's settings.
            string dir = Path.Combine(Path.GetTempPath(), "raltato-test-settings-" + Guid.NewGuid().ToString("N"));
            // Both variables point at the same folder, so a settings file under either one lands
            // in the temporary folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            // Replaced only after the variables are set, so the shared Settings object is one made
            // under the temporary folder.
            clsRaltato.Settings = new clsConfig();
        }

        /// <summary>
        /// Calls a handler by name with a null sender and EventArgs.Empty, as its button's click
        /// would pass.
        /// </summary>
        static void Click(object form, string method) => Call(form, method, null, EventArgs.Empty);

        static void UseSharedDatabase(fclsConfig f)
        {
            Get<RadioButton>(f, "rdoShared").Checked = true;
            Get<TextBox>(f, "txtServer").Text = "localhost";
            // The index is the enum value, so the combo's items must keep the order of
            // SecurityModes.
            Get<ComboBox>(f, "cboSecurity").SelectedIndex = (int)clsDatabase.SecurityModes.Sql;
            Get<TextBox>(f, "txtLogin").Text = "RaltatoApp";
            Get<TextBox>(f, "txtPassword").Text = clsDatabase.SQL_PASSWORD;
        }

        [Fact]
        public void SavedSettingsKeepTheDefaultsOfTextSettings()
        {
            clsConfig settings = new clsConfig();
            settings.ShowToolBar = true;
            settings.Save();
            // Only ShowToolBar was changed before the save; a fresh clsConfig must still read the
            // default status bar text.
            Assert.Equal("Total time", new clsConfig().StatusBarText);
        }

        [Fact]
        public void ConfigurationOkSavesTheSettingsAndKeepsTheDatabaseOpen()
        {
            TestDatabase.Open();
            fclsConfig f = new fclsConfig();
            Get<ComboBox>(f, "cboTimeFormat").SelectedItem = "Minutes";
            Get<CheckBox>(f, "chkShowStatusBar").Checked = false;
            Get<TextBox>(f, "txtCompanyName").Text = "Acme Ltd";
            Get<TextBox>(f, "txtLicenseName").Text = "Jo Smith";
            Click(f, "DoOK");

            Assert.Equal(DialogResult.OK, f.DialogResult);
            Assert.Equal("Minutes", clsRaltato.Settings.TimeFormat);
            Assert.False(clsRaltato.Settings.ShowStatusBar);
            Assert.Equal("Jo Smith", clsRaltato.Settings.LicenseName);
            Assert.True(clsRaltato.dbRaltato.IsOpen());
            // DoOptions saves the company after OK.
            clsRaltato.Company.save();
            // A newly loaded company shows the name reached the database, not just the in-memory
            // object.
            clsCompany company = new clsCompany();
            company.load();
            Assert.Equal("Acme Ltd", company.Name);
            // Put back because the static Settings object is shared with the other tests.
            clsRaltato.Settings.TimeFormat = "HH:MM:SS";
            clsRaltato.Settings.ShowStatusBar = true;
        }

        [Fact]
        public void UncheckedButtonGetsANegativePositionAndLeavesTheToolbar()
        {
            TestDatabase.Open();
            fclsProjectList main = new fclsProjectList();
            fclsConfig f = new fclsConfig();
            CheckedListBox buttons = Get<CheckedListBox>(f, "chklstButtons");
            // The list holds the toolbar controls themselves, so the calendar button is found by
            // its control name.
            int calendar = buttons.Items.Cast<Control>().ToList().FindIndex(b => b.Name == "tlbtnCalendar");
            buttons.SetItemChecked(calendar, false);
            buttons.SelectedIndex = calendar + 1;
            Click(f, "DoMoveUp");
            Click(f, "DoOK");

            // With the calendar button at index c, unchecking it and moving the next button,
            // history, up swaps them; positions are stored one-based and negated when unchecked,
            // so for c = 3 history gets 4 and the calendar gets -5.
            Assert.Equal(-(calendar + 2), clsRaltato.Settings.CalendarButtonPosition);
            Assert.Equal(calendar + 1, clsRaltato.Settings.HistoryButtonPosition);
            // UpdateForm rebuilds the toolbar from the positions just saved.
            main.UpdateForm();
            string[] shown = Get<Panel>(main, "pnlToolbar").Controls.Cast<Control>().Select(c => c.Name).ToArray();
            Assert.DoesNotContain("tlbtnCalendar", shown);
            Assert.Contains("tlbtnHistory", shown);
        }

        [Fact]
        public void ConfigurationOpenedBeforeTheMainWindowKeepsTheButtonPositions()
        {
            // Main opens the configuration when the database cannot be opened, before the main
            // window has made its buttons.
            FieldInfo list = typeof(fclsConfig).Assembly.GetType("Raltato.ctrlToolBarButton").GetField("ToolBarButtons");
            object buttons = list.GetValue(null);
            // Clearing the static list makes the configuration start as if the main window had
            // made no buttons yet.
            list.SetValue(null, null);
            try
            {
                TestDatabase.Open();
                int position = clsRaltato.Settings.NoteButtonPosition;
                fclsConfig f = new fclsConfig();
                Click(f, "DoOK");
                Assert.Equal(position, clsRaltato.Settings.NoteButtonPosition);
            }
            finally
            {
                // Restored whatever happens, since later tests build toolbars from this static
                // list.
                list.SetValue(null, buttons);
            }
        }

        [Fact]
        public void ChoosingTheSharedDatabaseClosesTheOpenOneAndDefaultLogsInThere()
        {
            TestDatabase.Open();
            fclsConfig f = new fclsConfig();
            f.SwitchToAdvancedTab();
            UseSharedDatabase(f);
            Click(f, "DoOK");
            // OK closes the local database; the test then opens the shared one itself.
            Assert.False(clsRaltato.dbRaltato.IsOpen());

            // As ReconnectToDatabase does.
            Assert.True(clsRaltato.TryDatabase(false));
            Assert.True(clsRaltato.Login("default", "", false));
            Assert.True(clsRaltato.User.Administrator);
            // The shared server keeps its data between runs, so the name is made unique and the
            // project is deleted at the end.
            clsProject p = TestDatabase.AddProject("Shared " + Guid.NewGuid().ToString("N"));
            Assert.Contains(clsRaltato.GetProjects().Cast<clsProject>(), x => x.id == p.id);
            clsRaltato.DeleteProject(p);
        }

        [Fact]
        public void ClientListAddsAndEditsClients()
        {
            TestDatabase.Open();
            fclsManageClients f = new fclsManageClients();
            Click(f, "DoNew");
            Get<TextBox>(f, "txtName").Text = "Acme";
            Get<TextBox>(f, "txtContact").Text = "Jo";
            Click(f, "DoSave");
            Click(f, "DoNew");
            Get<TextBox>(f, "txtName").Text = "Beta";
            Click(f, "DoSave");
            // Index 0 is the first client saved, which GetClients also returns first below.
            Get<ListBox>(f, "lstClients").SelectedIndex = 0;
            Get<TextBox>(f, "txtPhone").Text = "555 0100";
            Click(f, "DoSave");

            ArrayList clients = clsClient.GetClients();
            // Saving an edited client changes it rather than adding a third.
            Assert.Equal(2, clients.Count);
            clsClient acme = (clsClient)clients[0];
            Assert.Equal("Acme", acme.Name);
            Assert.Equal("Jo", acme.Contact);
            Assert.Equal("555 0100", acme.Phone);
        }

        [Fact]
        public void AdministrationSavesGroupRightsAndAccessAndTheMainWindowReloads()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Secret");
            // This login with true leaves a second user, which the form lists at index 1 and which
            // is checked as that user at the end.
            Assert.True(clsRaltato.Login("worker-key", "", true));
            Assert.True(clsRaltato.Login("default", "", false));
            // Looking at a project changes nothing: OK then closes as cancelled.
            fclsAdministration unchanged = new fclsAdministration();
            Click(unchanged, "DoOK");
            Assert.Equal(DialogResult.Cancel, unchanged.DialogResult);

            fclsAdministration f = new fclsAdministration();
            Get<TextBox>(f, "txtGroup").Text = "Design";
            Click(f, "DoAddGroup");
            Get<ListBox>(f, "lstUsers").SelectedIndex = 1;
            Get<ComboBox>(f, "cboGroup").SelectedItem = "Design";
            Get<CheckBox>(f, "chkGenerateReports").Checked = false;
            Get<RadioButton>(f, "rdoChosen").Checked = true;
            Get<CheckedListBox>(f, "chklstGroups").SetItemChecked(0, true);
            Click(f, "DoOK");

            Assert.Equal(DialogResult.OK, f.DialogResult);
            // CheckForUpdate must report the change OK made, so the main window reloads.
            Assert.True(clsRaltato.CheckForUpdate());
            clsProject stored = (clsProject)clsRaltato.GetProjects(null, false)[0];
            Assert.Equal(clsProject.AccessTypes.User, stored.AccessType);
            Assert.Equal("Design", ((clsUserGroup)Assert.Single(stored.UserGroups)).Name);
            Assert.True(clsRaltato.Login("worker-key", "", false));
            Assert.Equal("Design", clsRaltato.User.Group);
            Assert.False(clsRaltato.User.GenerateReports);
            // The worker now sees the project exactly once, through the Design group.
            Assert.Single(clsRaltato.GetProjects().Cast<clsProject>(), x => x.id == p.id);
        }

        [Fact]
        public void RemovingAGroupLeavesItsUsersWithoutItAndTakesItsAccess()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Secret");
            // The logged-in user joins the group before it is saved as a group, so removing it
            // must clear both.
            clsRaltato.User.Group = "Design";
            clsRaltato.User.SaveRights();
            new clsUserGroup("Design", false).Add();
            p.AccessType = clsProject.AccessTypes.User;
            p.UserGroups.Add(new clsUserGroup("Design", true));
            clsRaltato.UpdateProject(p);

            fclsAdministration f = new fclsAdministration();
            Get<ListBox>(f, "lstGroups").SelectedIndex = 0;
            Click(f, "DoRemoveGroup");
            Click(f, "DoOK");

            Assert.Empty(clsUserGroup.GetUserGroups());
            // The user is read again by id, so the empty group comes from the database.
            Assert.Equal("", clsRaltato.GetUserById(Convert.ToInt32(clsRaltato.User.Id)).Group);
            Assert.Empty(((clsProject)clsRaltato.GetProjects(null, false)[0]).UserGroups);
        }

        [Fact]
        public void WizardGetsPastAFailedServerSearchAndCreatesItsUserOnTheSharedDatabase()
        {
            // The shared database's first user is "default", as in a start without a key.
            TestDatabase.Open();
            fclsConfig config = new fclsConfig();
            UseSharedDatabase(config);
            Click(config, "DoOK");
            Assert.True(clsRaltato.TryDatabase(false));

            fclsWelcome w = new fclsWelcome();
            w.Show();
            try
            {
                // What DoWork meets under Mono, handed on as the BackgroundWorker does.
                Get<Panel>(w, "pnlLicenseKey").Visible = false;
                // The private wait form is set by reflection, as the wizard holds one while the
                // search runs.
                w.GetType().GetField("dlgWait", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(w, new fclsWait("Searching network..."));
                // The search runs here on the test thread; its exception is recorded and handed to
                // the completion handler as the worker's error.
                Exception error = Record.Exception(() => Call(w, "DoFindSQLServers", null, null));
                Assert.NotNull(error);
                Call(w, "OnFindSQLServersComplete", null, new RunWorkerCompletedEventArgs(null, error, false));
                // Despite the failed search the wizard moves on to the client page.
                Assert.True(Get<Panel>(w, "pnlClient").Visible);

                string key = "TEST-" + Guid.NewGuid().ToString("N");
                // The new user is made with this key, which the login below uses to find it.
                clsRaltato.Settings.LicenseKey = key;
                Get<ComboBox>(w, "cboDatabase").Text = "localhost";
                Click(w, "OnNext");
                Assert.True(Get<Panel>(w, "pnlPersonalInfo").Visible);
                Get<TextBox>(w, "txtFirstName").Text = "Ada";
                Get<TextBox>(w, "txtLastName").Text = "Lovelace";
                Click(w, "OnNext");

                Assert.Equal(DialogResult.OK, w.DialogResult);
                Assert.True(clsRaltato.Login(key, "", false));
                Assert.Equal("Ada Lovelace", clsRaltato.User.ToString());
                // Unlike the default user, the user the wizard creates is not an administrator.
                Assert.False(clsRaltato.User.Administrator);
            }
            finally
            {
                w.Dispose();
                // Cleared so later tests do not start with this key.
                clsRaltato.Settings.LicenseKey = "";
            }
        }

        [Fact]
        public void WizardCanBeLeftWhenTheInstalledServerDoesNotLogIn()
        {
            // The installation succeeds, but the database it opens has no user with this key.
            TestDatabase.Open();
            clsRaltato.Settings.LicenseKey = "TEST-" + Guid.NewGuid().ToString("N");
            fclsWelcome w = new fclsWelcome();
            w.Show();
            // Closes the firewall warning and any other message, as the user does.
            Timer closer = new Timer { Interval = 100 };
            // ToArray takes a copy first, because closing a form changes Application.OpenForms
            // while it is enumerated.
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) f.Close(); };
            closer.Start();
            try
            {
                // Where OnNext leaves the wizard while the installation runs.
                Get<Panel>(w, "pnlLicenseKey").Visible = false;
                Get<Panel>(w, "pnlProfessional").Visible = true;
                Get<RadioButton>(w, "rdoServer").Checked = true;
                // Disabled as they are while the installation runs, so the test shows the handler
                // enables them again.
                foreach (string button in new[] { "butBack", "butNext", "butCancel" })
                    Get<Button>(w, button).Enabled = false;
                w.GetType().GetField("dlgWait", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(w, new fclsWait("Installing..."));
                // The installation is taken as successful; only the login afterwards fails.
                w.GetType().GetField("installationResult", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(w, true);
                Call(w, "OnSQLServerInstallationComplete", null, new RunWorkerCompletedEventArgs(null, null, false));

                Assert.True(Get<Button>(w, "butBack").Enabled);
                // Back and Cancel come back on, so the user can still leave the wizard.
                Assert.True(Get<Button>(w, "butCancel").Enabled);
            }
            finally
            {
                // Disposed first, so the timer stops closing forms before the wizard goes.
                closer.Dispose();
                w.Dispose();
                clsRaltato.Settings.LicenseKey = "";
            }
        }
    }
}
