/*
 * Tests of report output, template order, printing, and saving a report's configuration. Each
 * report test calls Record, which opens the test database, stores one week of fixed data and picks
 * the shipped template of the wanted type. clsReportDocument then builds the rows, and Generate
 * flattens them into "style indent cells" strings for comparison. Record also sets the static
 * Second, so anything using Second runs after Record. Other tests print to preview pages, and save
 * options into a temporary copy of a template file and read them back.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Raltato;
using Xunit;

namespace Raltato.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// A fixed Monday. Every block and the report period, from this Monday to six days later,
        /// are placed relative to it.
        /// </summary>
        static readonly DateTime Monday = new DateTime(2024, 3, 4);
        /// <summary>
        /// Set by Record to the second user it inserts into the database.
        /// </summary>
        static clsUser Second;

        /// <summary>
        /// Stores a block whose end is start plus minutes, so 90 gives 1:30.
        /// </summary>
        static void AddBlock(string userId, clsProject p, clsTask t, DateTime start, int minutes)
        {
            TestDatabase.AddBlock(userId, p, t, start, start.AddMinutes(minutes));
        }

        /// <summary>
        /// Alpha (task Design, client "Client Co") bills 40.00 an hour, Beta (task Support) a flat
        /// 100.00. On Monday the default user works 1:30 on Design and 0:25 on Alpha itself; on
        /// Tuesday 1:00 on Support, and a second user 0:40 on Beta itself.
        /// </summary>
        static clsReport Record(clsReport.ReportTypes type)
        {
            TestDatabase.Open();
            clsClient client = new clsClient();
            client.Name = "Client Co";
            client.Save();
            clsProject alpha = TestDatabase.AddProject("Alpha", "Design");
            alpha.billing_rate = 40;
            alpha.Client = client;
            clsRaltato.UpdateProject(alpha);
            clsProject beta = TestDatabase.AddProject("Beta", "Support");
            beta.billing_rate = 100;
            beta.billing_unit = clsRaltato.BillingUnits.FlatRate;
            clsRaltato.UpdateProject(beta);
            // The second user is inserted directly, and its id is read back through the user_id
            // key that InsertDatabase returns.
            int id = clsRaltato.dbRaltato.InsertDatabase("INSERT INTO Users (login, first_name, last_name) VALUES (@login, @first_name, @last_name)",
                "user_id", new clsDatabaseParameter("login", "second"), new clsDatabaseParameter("first_name", "Second"), new clsDatabaseParameter("last_name", "User"));
            Second = clsRaltato.GetUserById(id);

            string me = clsRaltato.User.Id;
            AddBlock(me, alpha, (clsTask)alpha.Tasks[0], Monday.AddHours(9), 90);
            AddBlock(me, alpha, null, Monday.AddHours(11), 25);
            AddBlock(me, beta, (clsTask)beta.Tasks[0], Monday.AddDays(1).AddHours(9), 60);
            AddBlock(Second.Id, beta, null, Monday.AddDays(1).AddHours(14), 40);

            clsReport r = new clsReport();
            // Takes the shipped template whose Type matches. If several match, the last one wins.
            foreach (clsTemplate t in clsRaltato.GetTemplates())
            {
                if (t.Type == type)
                {
                    r.Template = t;
                }
            }
            r.Type = type;
            // With HH:MM, 115 minutes show as "01:55".
            r.TimeFormat = "HH:MM";
            return r;
        }

        /// <summary>
        /// The rows after the title and the period, as "style indent cell|cell...".
        /// </summary>
        static string[] Generate(clsReport r, ArrayList users)
        {
            // The period runs from Monday to Monday plus 6 days. Rows 0 and 1, the title and the
            // period, are skipped.
            clsReportDocument doc = new clsReportDocument(r, users, new ArrayList(), Monday, Monday.AddDays(6));
            ArrayList lines = new ArrayList();
            for (int i = 2; i < doc.Rows.Count; i++)
            {
                clsReportRow row = (clsReportRow)doc.Rows[i];
                // For example "Row 2 Design|01:30" is style Row, indent 2, one cell.
                lines.Add(row.Style + " " + row.Indent + " " + string.Join("|", row.Cells));
            }
            return (string[])lines.ToArray(typeof(string));
        }

        [Fact]
        public void ShippedTemplatesAreReadInTheirMenuOrder()
        {
            ArrayList templates = clsRaltato.GetTemplates();
            string[] orders = new string[templates.Count];
            string[] labels = new string[templates.Count];
            for (int i = 0; i < templates.Count; i++)
            {
                clsTemplate t = (clsTemplate)templates[i];
                orders[i] = t.Order;
                labels[i] = t.Type + " " + t.Label;
            }
            // The Report menu's order: the templates sorted by their Order (TemplateComparer), one
            // digit each here.
            Array.Sort(orders, labels, StringComparer.CurrentCulture);

            // Sorting by Order gives the Report menu's order: time sheet, invoice, project, user.
            Assert.Equal(new string[] { "TimeSheet Time Sheet", "Invoice Invoice", "Project Project Report", "User User Report" }, labels);
        }

        [Fact]
        public void TimeSheetGivesEachDaysTimePerProjectAndTask()
        {
            clsReport r = Record(clsReport.ReportTypes.TimeSheet);
            // The task breakdown adds indent-2 rows for each task, and time on the project itself
            // shows as General.
            r.ShowTaskBreakdown = true;
            ArrayList me = new ArrayList();
            me.Add(clsRaltato.User);

            // Monday is 1:30 plus 0:25, which is 1:55. Tuesday is 1:00. The total is 2:55. The
            // second user's 0:40 is left out because only the default user is passed.
            Assert.Equal(new string[] {
                "Heading 0 Raltato User",
                "Heading 0 " + Monday.ToLongDateString() + "|01:55",
                "Row 1 Alpha|01:55", "Row 2 Design|01:30", "Row 2 General|00:25",
                "Heading 0 " + Monday.AddDays(1).ToLongDateString() + "|01:00",
                "Row 1 Beta|01:00", "Row 2 Support|01:00",
                "Total 0 Total|02:55" }, Generate(r, me));
        }

        [Fact]
        public void InvoiceBillsProjectsAndTasksAndAddsTheIncludedCharges()
        {
            clsReport r = Record(clsReport.ReportTypes.Invoice);
            r.ShowTaskBreakdown = true;
            r.Notes = "Thank you";
            clsRaltato.Company.Name = "Acme";
            // VAT is a percentage and Shipping a fixed 5.00. Discount is not included, so it never
            // appears in the rows.
            clsCharge vat = new clsCharge();
            vat.Name = "VAT";
            vat.Amount = 20;
            clsCharge shipping = new clsCharge();
            shipping.Name = "Shipping";
            shipping.Amount = 5;
            shipping.Percentage = false;
            clsCharge discount = new clsCharge();
            discount.Name = "Discount";
            discount.Amount = 50;
            discount.Included = false;
            r.Taxes.Add(vat);
            r.Taxes.Add(shipping);
            r.Taxes.Add(discount);

            // A flat rate is billed once for the project, not again for each task.
            Assert.Equal(new string[] {
                "Text 0 Acme", "Heading 0 Bill to", "Text 0 Client Co",
                "Heading 0 Description|Time|Rate|Amount",
                "Row 0 Alpha|01:55|40.00 / hour|76.67", "Row 1 Design|01:30||60.00", "Row 1 General|00:25||16.67",
                "Row 0 Beta|01:40|Flat rate|100.00", "Row 1 Support|01:00||", "Row 1 General|00:40||",
                "Total 0 Subtotal|03:35||176.67", "Row 0 VAT (20%)|||35.33", "Row 0 Shipping (5.00)|||5.00",
                "Total 0 Total|||217.00", "Heading 0 Notes", "Text 0 Thank you" }, Generate(r, new ArrayList()));
            // The company name is static state, so it is cleared for the next test.
            clsRaltato.Company.Name = "";
        }

        [Fact]
        public void ProjectReportGivesEachProjectsTimePerUserWithZeroCounts()
        {
            clsReport r = Record(clsReport.ReportTypes.Project);
            // With zero counts shown, the second user gets a 00:00 row under Alpha.
            r.ShowZeroCounts = true;

            // Beta is 1:00 plus 0:40, which is 1:40. The total is 1:55 plus 1:40, which is 3:35.
            Assert.Equal(new string[] {
                "Heading 0 Alpha|01:55", "Row 1 Raltato User|01:55", "Row 1 Second User|00:00",
                "Heading 0 Beta|01:40", "Row 1 Raltato User|01:00", "Row 1 Second User|00:40",
                "Total 0 Total|03:35" }, Generate(r, new ArrayList()));
        }

        [Fact]
        public void ProjectReportRunsToTheLastDayAnyBlockEndsOn()
        {
            clsReport r = Record(clsReport.ReportTypes.Project);
            // Into Wednesday, starting before the second user's last block on Tuesday.
            AddBlock(clsRaltato.User.Id, (clsProject)clsRaltato.GetProjects()[0], null, Monday.AddDays(1).AddHours(13), 720);

            Assert.Equal("Heading 0 Alpha|13:55", Generate(r, new ArrayList())[0]);
        }

        [Fact]
        public void UserReportGivesEachUsersTimePerProjectRounded()
        {
            clsReport r = Record(clsReport.ReportTypes.User);
            // Rounding up to 15 minutes for each project and for the final total. Alpha's 1:55
            // becomes 2:00, Beta's 1:00 stays, the second user's 0:40 becomes 0:45, and the total
            // is 3:45.
            r.Round = true;
            r.RoundDirection = clsConfig.RoundingDirections.Up;
            r.RoundMinutes = 15;
            r.RoundProjects = true;
            r.RoundFinal = true;

            Assert.Equal(new string[] {
                "Heading 0 Raltato User|03:00", "Row 1 Alpha|02:00", "Row 1 Beta|01:00",
                "Heading 0 Second User|00:45", "Row 1 Beta|00:45",
                "Total 0 Total|03:45" }, Generate(r, new ArrayList()));
        }

        [Fact]
        public void PrintedPagesAreTheShownPagesInTheChosenColours()
        {
            clsReport r = Record(clsReport.ReportTypes.Invoice);
            // 150 line breaks in the notes push the invoice onto more than one page.
            r.Notes = "x" + new string('\n', 150);
            r.HighlightColor1 = Color.Yellow;
            clsReportDocument doc = new clsReportDocument(r, new ArrayList(), new ArrayList(), Monday, Monday.AddDays(6));
            // PreviewPrintController collects the printed pages without a printer, so their count
            // can be compared with DrawPages.
            PreviewPrintController printer = new PreviewPrintController();
            doc.PrintController = printer;
            doc.Print();

            ArrayList pages = doc.DrawPages();
            Assert.True(pages.Count > 1);
            Assert.Equal(pages.Count, printer.GetPreviewPageInfo().Length);
            // The first banded row, Alpha's, is in highlight colour 1 from the left margin on.
            Bitmap page = (Bitmap)pages[0];
            bool yellow = false;
            // Looks down the middle column of the first page for any pixel in the highlight
            // colour.
            for (int y = 0; y < page.Height; y++)
            {
                yellow |= page.GetPixel(page.Width / 2, y).ToArgb() == Color.Yellow.ToArgb();
            }
            Assert.True(yellow);
        }

        [Fact]
        public void SavedConfigurationIsWhereTheNextReportOfTheTemplateStarts()
        {
            // Saving writes into the template file, so the test works on a temporary copy of the
            // shipped invoice template.
            string file = Path.GetTempFileName();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "invoice.xml"), file, true);
            clsTemplate t = new clsTemplate();
            t.LoadTemplate(file);
            clsReport r = new clsReport();
            r.Template = t;
            fclsReportConfiguration f = new fclsReportConfiguration(r);
            // The configuration form shows the path of the template file.
            Assert.Equal(file, f.Controls.Find("lblTemplateFile", true)[0].Text);
            f.Dispose();

            r.ShowTaskBreakdown = true;
            r.TimeFormat = "HH:MM";
            r.FontColor = Color.Navy;
            r.Round = true;
            r.RoundDirection = clsConfig.RoundingDirections.Down;
            r.RoundMinutes = 6;
            r.RoundDaily = true;
            r.Notes = "Line 1\r\nLine 2";
            clsCharge fee = new clsCharge();
            fee.Name = "Fee";
            fee.Amount = 2.5m;
            fee.Percentage = false;
            fee.Included = false;
            r.Taxes.Add(fee);
            r.SaveConfiguration();
            // Saving again replaces the options saved before.
            r.TimeFormat = "Minutes";
            r.SaveConfiguration();

            clsTemplate reread = new clsTemplate();
            reread.LoadTemplate(file);
            File.Delete(file);
            clsReport next = new clsReport();
            next.Template = reread;
            Assert.Equal("Invoice", reread.Label);
            Assert.True(next.ShowTaskBreakdown && next.Round && next.RoundDaily && !next.RoundFinal);
            Assert.Equal("Minutes", next.TimeFormat);
            Assert.Equal(Color.Navy, next.FontColor);
            Assert.Equal(clsConfig.RoundingDirections.Down, next.RoundDirection);
            Assert.Equal(6, next.RoundMinutes);
            Assert.Equal("Line 1\r\nLine 2", next.Notes);
            Assert.Single(next.Taxes);
            // A fixed charge is shown with two decimals, so 2.5 appears as "(2.50)".
            Assert.Equal("Fee (2.50)", next.Taxes[0].ToString());
            Assert.False(((clsCharge)next.Taxes[0]).Included);
            // The template object already loaded in memory also starts new reports from the saved
            // options.
            clsReport sameTemplate = new clsReport();
            sameTemplate.Template = t;
            Assert.Equal("Minutes", sameTemplate.TimeFormat);
        }

        [Fact]
        public void AddingAChargeInConfigurationLeavesTheSelectedChargeAsItWas()
        {
            clsReport r = Record(clsReport.ReportTypes.Invoice);
            clsCharge discount = new clsCharge();
            discount.Name = "Discount";
            discount.Included = false;
            r.Taxes.Add(discount);
            fclsReportConfiguration f = new fclsReportConfiguration(r);
            ((CheckedListBox)f.Controls.Find("chklstAdditionalCharges", true)[0]).SelectedIndex = 0;
            // Fills in the new charge, included as a new charge is, and closes it with OK.
            EventHandler answer = delegate
            {
                foreach (Form d in new ArrayList(Application.OpenForms))
                {
                    if (d is fclsAdditionalCharge)
                    {
                        d.Controls.Find("txtName", true)[0].Text = "Fee";
                        d.Controls.Find("txtAmount", true)[0].Text = "5";
                        ((Button)d.Controls.Find("butOK", true)[0]).PerformClick();
                    }
                }
            };
            Application.Idle += answer;
            try
            {
                // DoAddNewCharge opens the charge dialog, which the Idle handler fills in and
                // closes.
                PrivateMembers.Call(f, "DoAddNewCharge", f, EventArgs.Empty);
            }
            finally
            {
                Application.Idle -= answer;
            }
            f.Dispose();

            Assert.Equal(2, r.Taxes.Count);
            // The new charge is added alongside Discount, and the selected Discount keeps Included
            // false.
            Assert.False(discount.Included);
        }

        /// <summary>
        /// Alpha's time across a midnight: into the period's first day, from Tuesday into
        /// Wednesday, and out of its last day.
        /// </summary>
        static void AddMidnightBlocks()
        {
            // The first project is Alpha. Each block gets one hour inside the period: Sunday 23:00
            // to Monday 1:00, and Sunday 23:00 to the next Monday 1:00. The Tuesday 23:30 block
            // runs 30 minutes into Wednesday, and both of those halves lie inside the period.
            clsProject alpha = (clsProject)clsRaltato.GetProjects()[0];
            AddBlock(clsRaltato.User.Id, alpha, null, Monday.AddHours(-1), 120);
            AddBlock(clsRaltato.User.Id, alpha, null, Monday.AddDays(1).AddHours(23.5), 60);
            AddBlock(clsRaltato.User.Id, alpha, null, Monday.AddDays(7).AddHours(-1), 120);
        }

        [Fact]
        public void BlocksCrossingThePeriodsFirstAndLastMidnightCountOnlyWithinIt()
        {
            clsReport r = Record(clsReport.ReportTypes.TimeSheet);
            r.TimeFormat = "HH:MM:SS";
            ArrayList me = new ArrayList();
            me.Add(clsRaltato.User);
            AddMidnightBlocks();

            string[] rows = Generate(r, me);
            // Monday is 1:55 plus the 1:00 after midnight, 2:55. Tuesday is 1:00 plus 0:30, 1:30.
            // The total adds 3:00 of midnight time to 2:55, giving 5:55.
            Assert.Equal("Heading 0 " + Monday.ToLongDateString() + "|02:55:00", rows[1]);
            Assert.Contains("Heading 0 " + Monday.AddDays(1).ToLongDateString() + "|01:30:00", rows);
            Assert.Equal("Total 0 Total|05:55:00", rows[rows.Length - 1]);
            r = Record(clsReport.ReportTypes.Project);
            r.TimeFormat = "HH:MM:SS";
            AddMidnightBlocks();
            // Alpha's 1:55 plus the three hours of midnight time inside the period gives 4:55.
            Assert.Equal("Heading 0 Alpha|04:55:00", Generate(r, new ArrayList())[0]);
        }

        [Fact]
        public void SortedTimeSheetAndUserReportListEachUsersProjectsAlphabetically()
        {
            foreach (clsReport.ReportTypes type in new clsReport.ReportTypes[] { clsReport.ReportTypes.TimeSheet, clsReport.ReportTypes.User })
            {
                clsReport r = Record(type);
                r.SortProjects = true;
                // Aardvark is added after the other projects, and its block lies after Beta's time
                // on Tuesday.
                clsProject first = TestDatabase.AddProject("Aardvark");
                // Recorded after Beta's time on the same day.
                AddBlock(clsRaltato.User.Id, first, null, Monday.AddDays(1).AddHours(16), 30);

                string rows = string.Join(",", Generate(r, new ArrayList()));
                // With SortProjects set, Aardvark's row must come before Beta's even though it was
                // recorded later.
                Assert.True(rows.IndexOf("Row 1 Aardvark") < rows.IndexOf("Row 1 Beta"), rows);
            }
        }
    }
}
