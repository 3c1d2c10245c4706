/*
 * Drives the time totals window, the calendar control and the history window through their private
 * fields and handlers, reached by name through the PrivateMembers helpers Get and Call. Each
 * database case opens a fresh test database, adds projects and blocks for the current user, then
 * builds the form and reads its list, grid or pixels. The history grid is opened at 100% zoom,
 * where the expected coordinates give an hour 100 pixels and a day 2400. Changes made in the
 * history window are checked against the Blocks table, which keeps its old values until DoOK.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Raltato;
using Xunit;
using static Raltato.Tests.PrivateMembers;

namespace Raltato.Tests
{
    public class HistoryTests
    {
        /// <summary>
        /// Read once when the class is first used, so every case in it works on the same day even
        /// if the clock passes midnight during the run.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;

        static int AddBlock(clsProject p, clsTask t, DateTime start, object end)
        {
            // Returns the new block's id; a null end is stored as no end, which is how these cases
            // make a running block.
            return TestDatabase.AddBlock(clsRaltato.User.Id, p, t, start, end);
        }

        static DataTable Row(int id)
        {
            // Reads the stored row straight from the table, so a deleted block gives an empty
            // table.
            return clsRaltato.dbRaltato.QueryDatabase("SELECT * FROM Blocks WHERE block_id=@id", new clsDatabaseParameter("id", id));
        }

        static ctrlHistoryGrid OpenHistory(int days, out fclsHistory form)
        {
            // Set before the form is built, so it opens with this many days and at 100% zoom.
            clsRaltato.Settings.HistoryView = days;
            clsRaltato.Settings.HistoryZoomLevel = 100;
            form = new fclsHistory();
            return Get<ctrlHistoryPanel>(form, "pnlHistory").Grid;
        }

        static clsBlock BlockById(ctrlHistoryGrid grid, int id)
        {
            // Null when no shown block has that id, as after a deletion.
            foreach (clsBlock b in grid.Blocks) if (b.Id == id) return b;
            return null;
        }

        static void Mouse(Control c, string handler, int x, int y)
        {
            Call(c, handler, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        /// <summary>
        /// A calendar of the time totals' size, painted once so its day cells are placed.
        /// </summary>
        static ctrlCalendar Calendar()
        {
            ctrlCalendar cal = new ctrlCalendar();
            cal.Size = new Size(164, 191);
            cal.MultipleSelect = true;
            Paint(cal);
            return cal;
        }

        static Bitmap Paint(ctrlCalendar cal)
        {
            Bitmap page = new Bitmap(cal.Width, cal.Height);
            // OnPaint is called straight onto a bitmap, so its pixels can be read without showing
            // the control.
            using (Graphics g = Graphics.FromImage(page)) Call(cal, "OnPaint", new PaintEventArgs(g, cal.ClientRectangle));
            return page;
        }

        /// <summary>
        /// A point just inside the top left corner of the day's cell in the current month.
        /// </summary>
        static Point DayCell(ctrlCalendar cal, int day)
        {
            Rectangle grid = Get<Rectangle>(cal, "m_rectCalendarGrid");
            // Cells run from Sunday as column 0, over 7 columns and 6 rows; if the 1st falls on a
            // Wednesday (3), the 12th is cell 14, which is column 0 of row 2, and the point lies 2
            // pixels inside that cell.
            int cell = day - 1 + (int)new DateTime(Today.Year, Today.Month, 1).DayOfWeek;
            return new Point(grid.X + cell % 7 * grid.Width / 7 + 2, grid.Y + cell / 7 * grid.Height / 6 + 2);
        }

        [Fact]
        public void CalendarTotalsClipBlocksToTheChosenDays()
        {
            TestDatabase.Open();
            clsRaltato.Settings.TimeFormat = "HH:MM:SS";
            clsProject p = TestDatabase.AddProject("Alpha", "Design");
            // The first block runs from 22:00 yesterday to 01:30 today, so today holds 1.5 h of
            // it; with the 1 h block at 09:00, the project totals 2:30 and the Design task 1:30.
            AddBlock(p, (clsTask)p.Tasks[0], Today.AddHours(-2), Today.AddHours(1.5));
            AddBlock(p, null, Today.AddHours(9), Today.AddHours(10));

            fclsViewTimeTotals form = new fclsViewTimeTotals();
            ListView lvw = Get<ListView>(form, "lvwTotals");
            Assert.Equal("02:30:00", lvw.Items[0].SubItems[1].Text);
            Assert.Equal("01:30:00", lvw.Items[1].SubItems[1].Text);

            // Adding yesterday takes in the whole 3.5 h of the first block, giving 4:30 for the
            // project and 3:30 for the indented Design row.
            Get<ctrlCalendar>(form, "calTotals").SelectedDates.Add(Today.AddDays(-1));
            // The handler is called directly so the list is worked out again for the new
            // selection.
            Call(form, "DoSelectedDatesChanged", null, EventArgs.Empty);
            Assert.Equal("04:30:00", lvw.Items[0].SubItems[1].Text);
            Assert.Equal("    Design", lvw.Items[1].Text);
            Assert.Equal("03:30:00", lvw.Items[1].SubItems[1].Text);
        }

        [Fact]
        public void CalendarHighlightsADateSetWithATimeOfDay()
        {
            ctrlCalendar cal = Calendar();
            // A time of 14:00 on today's date must still mark today's cell, which is then painted
            // in the highlight colour.
            cal.Date = Today.AddHours(14);
            Point p = DayCell(cal, Today.Day);
            Assert.Equal(SystemColors.Highlight.ToArgb(), Paint(cal).GetPixel(p.X, p.Y).ToArgb());
        }

        [Fact]
        public void CalendarClickThatMovesWithinItsDayKeepsTheSelection()
        {
            ctrlCalendar cal = Calendar();
            Point p = DayCell(cal, 12);
            Mouse(cal, "OnMouseDown", p.X, p.Y);
            // What a Ctrl click on the 12th leaves after the 10th; a test cannot hold Ctrl down.
            cal.SelectedDates.Add(new DateTime(Today.Year, Today.Month, 10));
            // A one-pixel move stays inside the 12th's cell, and both dates are expected to stay
            // selected instead of the click resetting the selection.
            Mouse(cal, "OnMouseMove", p.X + 1, p.Y + 1);
            Mouse(cal, "OnMouseUp", p.X + 1, p.Y + 1);
            Assert.Equal(2, cal.SelectedDates.Count);
        }

        [Fact]
        public void CalendarDragReleasedOutsideTheGridTellsItsListeners()
        {
            ctrlCalendar cal = Calendar();
            int raised = 0;
            cal.SelectedDatesChanged += delegate { raised++; };
            Point p = DayCell(cal, 12), q = DayCell(cal, 13);
            Mouse(cal, "OnMouseDown", p.X, p.Y);
            Mouse(cal, "OnMouseMove", q.X, q.Y);
            // Released below the calendar, the dragged 12th and 13th stay selected and
            // SelectedDatesChanged is raised exactly once.
            Mouse(cal, "OnMouseUp", q.X, cal.Height + 10);
            Assert.Equal(2, cal.SelectedDates.Count);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void WindowsKeepTheirPlaceColumnViewAndZoom()
        {
            TestDatabase.Open();
            // An empty saved size means there is no saved place, so the first window is centred.
            clsRaltato.Settings.CalendarWindowSize = Size.Empty;
            fclsViewTimeTotals calendar = new fclsViewTimeTotals();
            Assert.Equal(FormStartPosition.CenterScreen, calendar.StartPosition);
            calendar.Location = new Point(40, 50);
            calendar.Size = new Size(600, 300);
            Get<ColumnHeader>(calendar, "colProject").Width = 150;
            // DoClosing stores the place, size and column width, which the next window reads back.
            Call(calendar, "DoClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
            calendar = new fclsViewTimeTotals();
            Assert.Equal(new Point(40, 50), calendar.Location);
            Assert.Equal(new Size(600, 300), calendar.Size);
            Assert.Equal(150, Get<ColumnHeader>(calendar, "colProject").Width);

            fclsHistory form;
            OpenHistory(4, out form);
            // Index 6 is stored as a view of 7 days, which the next window shows as today and the
            // six days before it; 300% zoom gives 300 pixels an hour and a grid 24*300+1 = 7201
            // pixels high.
            Get<ComboBox>(form, "cboView").SelectedIndex = 6;
            Get<ComboBox>(form, "cboZoom").SelectedItem = "300%";
            Call(form, "DoClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
            Assert.Equal(7, clsRaltato.Settings.HistoryView);
            form = new fclsHistory();
            ctrlHistoryGrid grid = Get<ctrlHistoryPanel>(form, "pnlHistory").Grid;
            Assert.Equal(7, grid.Days);
            Assert.Equal(Today.AddDays(-6), grid.FirstDay);
            Assert.Equal(300, grid.HourHeight);
            Assert.Equal(24 * 300 + 1, grid.Height);
        }

        [Fact]
        public void BlockAcrossMidnightIsSplitAndContinuedWhenItStartsBeforeTheView()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Alpha");
            // The block runs from 22:00 yesterday to 02:00 today.
            int id = AddBlock(p, null, Today.AddHours(-2), Today.AddHours(2));

            fclsHistory form;
            // In a 2-day view the block is drawn as two rectangles: one ends at 2400, the bottom
            // of yesterday's column, and one starts at 0 in today's column to its right.
            clsBlock b = BlockById(OpenHistory(2, out form), id);
            Assert.Equal(2, b.Bounds.Rectangles.Count);
            Rectangle first = (Rectangle)b.Bounds.Rectangles[0], second = (Rectangle)b.Bounds.Rectangles[1];
            Assert.Equal(2400, first.Bottom);
            Assert.Equal(0, second.Top);
            Assert.True(second.X > first.Right);
            Assert.False(b.ContinuesPastStart);

            // In a 1-day view yesterday is not shown, so only today's part is drawn and the block
            // is marked as continuing from before the start.
            b = BlockById(OpenHistory(1, out form), id);
            Assert.Single(b.Bounds.Rectangles);
            Assert.True(b.ContinuesPastStart);
        }

        [Fact]
        public void DraggingTheEdgesChangesStartAndEndAndOkWritesThemKeepingTheRunningBlockOpen()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Alpha");
            int id = AddBlock(p, null, Today.AddHours(9), Today.AddHours(10));
            int running = AddBlock(p, null, DateTime.Now.AddMinutes(-5), null);

            fclsHistory form;
            ctrlHistoryGrid grid = OpenHistory(1, out form);
            clsBlock b = BlockById(grid, id);
            Rectangle r = (Rectangle)b.Bounds.Rectangles[0];
            // A press 2 pixels inside the bottom edge drags the end to 11:00; a press inside the
            // top edge then drags the start to 08:30.
            Mouse(grid, "OnMouseDown", r.X + 10, r.Bottom - 2);
            Mouse(grid, "OnMouseMove", r.X + 10, grid.TimeToY(TimeSpan.FromHours(11)));
            Mouse(grid, "OnMouseUp", r.X + 10, grid.TimeToY(TimeSpan.FromHours(11)));
            Mouse(grid, "OnMouseDown", r.X + 10, r.Top + 2);
            Mouse(grid, "OnMouseMove", r.X + 10, grid.TimeToY(TimeSpan.FromHours(8.5)));
            Mouse(grid, "OnMouseUp", r.X + 10, grid.TimeToY(TimeSpan.FromHours(8.5)));
            Assert.Equal(Today.AddHours(8.5), b.Start);
            Assert.Equal(Today.AddHours(11), b.End);

            grid.SelectedBlock = BlockById(grid, running);
            Call(form, "ShowProperties");
            Get<TextBox>(form, "txtNote").Text = "call";
            // Nothing is written before DoOK, so the stored end is still 10:00.
            Assert.Equal(Today.AddHours(10), Convert.ToDateTime(Row(id).Rows[0]["end_time"]));

            Call(form, "DoOK", null, EventArgs.Empty);
            Assert.Equal(Today.AddHours(8.5), Convert.ToDateTime(Row(id).Rows[0]["start_time"]));
            Assert.Equal(Today.AddHours(11), Convert.ToDateTime(Row(id).Rows[0]["end_time"]));
            Assert.Equal("call", Row(running).Rows[0]["notes"]);
            // Saving the note must not give the running block an end.
            Assert.Equal(DBNull.Value, Row(running).Rows[0]["end_time"]);
        }

        [Fact]
        public void CancelWritesNothingAndOkWritesTheProjectChangeAndTheDeletion()
        {
            TestDatabase.Open();
            clsProject alpha = TestDatabase.AddProject("Alpha", "Design");
            clsProject beta = TestDatabase.AddProject("Beta");
            int kept = AddBlock(alpha, (clsTask)alpha.Tasks[0], Today.AddHours(9), Today.AddHours(10));
            int deleted = AddBlock(alpha, null, Today.AddHours(11), Today.AddHours(12));

            fclsHistory form;
            ctrlHistoryGrid grid = OpenHistory(1, out form);
            grid.SelectedBlock = BlockById(grid, kept);
            Call(form, "ShowProperties");
            ComboBox projects = Get<ComboBox>(form, "cboProject");
            // The block moves to Beta while its Design task belongs to Alpha; after OK the stored
            // task id is expected to be 0.
            projects.SelectedIndex = projects.Items.IndexOf(beta);
            grid.SelectedBlock = BlockById(grid, deleted);
            Call(form, "DoDelete", null, EventArgs.Empty);
            Assert.Null(BlockById(grid, deleted));

            // Closing without OK writes neither the project change nor the deletion.
            Call(form, "DoClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
            Assert.Equal(alpha.id, Convert.ToInt32(Row(kept).Rows[0]["project_id"]));
            Assert.Equal(1, Row(deleted).Rows.Count);

            Call(form, "DoOK", null, EventArgs.Empty);
            Assert.Equal(beta.id, Convert.ToInt32(Row(kept).Rows[0]["project_id"]));
            Assert.Equal(0, Convert.ToInt32(Row(kept).Rows[0]["task_id"]));
            Assert.Equal(0, Row(deleted).Rows.Count);
        }

        [Fact]
        public void PrintDrawsTheBlocksInTheirColour()
        {
            TestDatabase.Open();
            clsProject p = TestDatabase.AddProject("Alpha");
            AddBlock(p, null, Today.AddHours(6), Today.AddHours(18));

            fclsHistory form;
            clsHistoryDocument doc = new clsHistoryDocument(OpenHistory(1, out form));
            // On the printer (CI sets up the PDF printer), as the Print button does.
            if (PrinterSettings.InstalledPrinters.Count > 0) Call(form, "DoPrint", null, EventArgs.Empty);
            // PreviewPrintController renders the pages to images in memory, so the printed page
            // can be read back.
            PreviewPrintController preview = new PreviewPrintController();
            doc.PrintController = preview;
            doc.Print();
            Bitmap page = (Bitmap)preview.GetPreviewPageInfo()[0].Image;
            // The block covers 06:00 to 18:00, so the middle of the page is expected inside it and
            // a point an eighth of the way down is expected in the empty early hours.
            Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(page.Width / 2, page.Height / 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(page.Width / 2, page.Height / 8).ToArgb());
        }
    }
}
