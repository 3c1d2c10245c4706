/*
 * Checks the core static state held by clsRaltato: opening a test database and the default login,
 * licence handling, time formatting and rounding, and the recording of start, pause and stop as
 * blocks. Most cases call TestDatabase.Open first and then work on the shared static settings,
 * user and active project. Cases that change Settings.LicenseKey or Settings.TimeFormat set them
 * back at the end, so later cases see the usual values. RecoverTimeTotals is tested by clearing
 * the active project and task and reading the projects again, as a new start of the program would.
 */
using System;
using System.Collections;
using System.IO;
using Raltato;
using Xunit;

namespace Raltato.Tests
{
    public class CoreTests
    {
        [Fact]
        public void NewLocalDatabaseIsCreatedAndDefaultLogsInAsAdministrator()
        {
            TestDatabase.Open();

            // After Open, the database server setting holds a file path, and that file is expected
            // to exist.
            Assert.True(File.Exists(clsRaltato.Settings.DatabaseServer));
            Assert.True(clsRaltato.User.Administrator);
            Assert.True(clsRaltato.User.ModifyProjects && clsRaltato.User.GenerateReports);
            Assert.Equal("Raltato User", clsRaltato.User.ToString());
            // A key that is not known is refused when the last argument is false; with true,
            // another-key logs in as a second user who is not an administrator, so the user count
            // becomes 2.
            Assert.False(clsRaltato.Login("unknown-key", "", false));
            Assert.True(clsRaltato.Login("another-key", "", true));
            Assert.False(clsRaltato.User.Administrator);
            Assert.Equal(2, clsRaltato.GetUsers().Count);
        }

        [Fact]
        public void MissingDatabaseFolderFailsToOpen()
        {
            TestDatabase.Open();
            // No folder can be made under /proc, so the database cannot be created there and
            // TryDatabase is expected to return false.
            clsRaltato.Settings.DatabaseServer = "/proc/no-such-folder/raltato.db";
            Assert.False(clsRaltato.TryDatabase(false));
        }

        [Fact]
        public void LicenceKeysAreRefusedAndTheEditionStaysLimited()
        {
            clsRaltato.Settings.LicenseKey = "ABCD-EFGH-IJKL";
            Assert.False(clsLicensing.TestKey(clsRaltato.Settings.LicenseKey));
            clsRaltato.ValidateKey();
            Assert.True(clsRaltato.Limited);
            Assert.False(clsRaltato.Professional);
            // Cleared so that later cases do not start with the refused key.
            clsRaltato.Settings.LicenseKey = "";
        }

        [Theory]
        [InlineData("HH:MM:SS", "01:05:09")]
        [InlineData("HH:MM", "01:05")]
        [InlineData("Hours, two decimal places", "1.09")]
        [InlineData("Hours, one decimal place", "1.1")]
        [InlineData("Minutes", "65")]
        [InlineData("Seconds", "3909")]
        public void FormatTimeShowsEachFormat(string format, string expected)
        {
            // 1 h 5 min 9 s is 3909 seconds; in hours it is 1.0858, shown as 1.09 or 1.1, and in
            // minutes it is 65.15, shown as 65.
            Assert.Equal(expected, clsRaltato.FormatTime(new TimeSpan(1, 5, 9), format));
        }

        [Fact]
        public void DefaultFormatIsTheSettingsFormat()
        {
            clsRaltato.Settings.TimeFormat = "HH:MM";
            // 1 day 1 h 59 min 40 s is 25:59:40; HH:MM counts hours past 24 and rounds the 40
            // seconds up, giving 26:00 both with no format and with "Default".
            Assert.Equal("26:00", clsRaltato.FormatTime(new TimeSpan(1, 1, 59, 40)));
            Assert.Equal("26:00", clsRaltato.FormatTime(new TimeSpan(1, 1, 59, 40), "Default"));
            clsRaltato.Settings.TimeFormat = "HH:MM:SS";
        }

        [Fact]
        public void RoundTimeGoesUpDownOrToTheNearestStep()
        {
            // With a 15-minute step, 5 min goes up to 15, 14 min goes down to 0, 8 min is nearer
            // 15 and 7 min is nearer 0; 30 min already sits on a step and stays, and a step of 0
            // leaves the time as it is.
            Assert.Equal(TimeSpan.FromMinutes(15), clsRaltato.RoundTime(TimeSpan.FromMinutes(5), clsConfig.RoundingDirections.Up, 15));
            Assert.Equal(TimeSpan.Zero, clsRaltato.RoundTime(TimeSpan.FromMinutes(14), clsConfig.RoundingDirections.Down, 15));
            Assert.Equal(TimeSpan.FromMinutes(15), clsRaltato.RoundTime(TimeSpan.FromMinutes(8), clsConfig.RoundingDirections.Nearest, 15));
            Assert.Equal(TimeSpan.Zero, clsRaltato.RoundTime(TimeSpan.FromMinutes(7), clsConfig.RoundingDirections.Nearest, 15));
            Assert.Equal(TimeSpan.FromMinutes(30), clsRaltato.RoundTime(TimeSpan.FromMinutes(30), clsConfig.RoundingDirections.Up, 15));
            Assert.Equal(TimeSpan.FromMinutes(7), clsRaltato.RoundTime(TimeSpan.FromMinutes(7), clsConfig.RoundingDirections.Up, 0));
        }

        [Fact]
        public void RoundTimeToReflectDisplayRoundsToTheShownStep()
        {
            // 40 min 20 s: HH:MM shows 40 min; one decimal shows 0.7 h, which is 42 min; two
            // decimals show 0.67 h, which is 40 min 12 s; HH:MM:SS drops the extra 400 ms.
            TimeSpan t = new TimeSpan(0, 0, 40, 20);
            Assert.Equal(TimeSpan.FromMinutes(40), clsRaltato.RoundTimeToReflectDisplay(t, "HH:MM"));
            Assert.Equal(TimeSpan.FromMinutes(42), clsRaltato.RoundTimeToReflectDisplay(t, "Hours, one decimal place"));
            Assert.Equal(TimeSpan.FromSeconds(40 * 60 + 12), clsRaltato.RoundTimeToReflectDisplay(t, "Hours, two decimal places"));
            Assert.Equal(t, clsRaltato.RoundTimeToReflectDisplay(t.Add(TimeSpan.FromMilliseconds(400)), "HH:MM:SS"));
        }

        [Fact]
        public void StartPauseAndStopAreRecordedAsBlocks()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Alpha", "Design");
            clsTask task = (clsTask)p.Tasks[0];

            Assert.True(clsRaltato.SetActiveProject(p, task));
            Assert.Same(task, clsRaltato.ActiveTask);
            clsRaltato.Pause();
            Assert.True(clsRaltato.Paused);
            clsRaltato.Pause();
            Assert.False(clsRaltato.Paused);
            clsRaltato.SetActiveProject(p, null);
            clsRaltato.PunchOut();
            Assert.Null(clsRaltato.ActiveProject);

            // The three expected blocks are the task's run before the pause, its run after the
            // second Pause resumes, and the run with no task that PunchOut ends; the last one
            // carries the logged-in user's id.
            ArrayList blocks = clsRaltato.GetBlocks(new ArrayList(), new ArrayList(), DateTime.Today, DateTime.Today);
            Assert.Equal(3, blocks.Count);
            Assert.Equal(task.Id, ((clsBlock)blocks[0]).Task.Id);
            Assert.Equal(task.Id, ((clsBlock)blocks[1]).Task.Id);
            Assert.Null(((clsBlock)blocks[2]).Task);
            Assert.Equal(clsRaltato.User.Id, ((clsBlock)blocks[2]).UserId);
        }

        [Fact]
        public void RecoverTimeTotalsTakesUpTheRunningBlock()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Alpha", "Design");
            clsRaltato.SetActiveProject(p, (clsTask)p.Tasks[0]);

            // A new start of the program: nothing is active until the open block is read.
            clsRaltato.ActiveProject = null;
            clsRaltato.ActiveTask = null;
            clsRaltato.Projects = clsRaltato.GetProjects();
            clsRaltato.RecoverTimeTotals(clsRaltato.Projects);

            Assert.Equal(p.id, clsRaltato.ActiveProject.id);
            Assert.Equal("Design", clsRaltato.ActiveTask.Name);
            // The recovered active project must be the same object as the one in the list, not a
            // copy read separately.
            Assert.Same(clsRaltato.ActiveProject, clsRaltato.Projects[0]);
            Assert.False(clsRaltato.Paused);

            // The history view gives the running block an end: timing stops.
            clsRaltato.dbRaltato.ExecuteDatabase("UPDATE Blocks SET end_time=@end", new clsDatabaseParameter("end", DateTime.Now));
            clsRaltato.RecoverTimeTotals(clsRaltato.Projects);
            Assert.Null(clsRaltato.ActiveProject);
        }
    }
}
