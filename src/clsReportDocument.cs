using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;

namespace Raltato
{
	/// <summary>
	/// A report's rows, made from the recorded time with the report's options, and drawn page by
	/// page on the printer (Print) or on bitmaps for the screen (DrawPages), which get the same
	/// pages.
	/// </summary>
	public class clsReportDocument : PrintDocument
	{
		#region Global Variables

		public ArrayList	Rows = new ArrayList();
		private clsReport	Report;
		/// <summary>
		/// The right edges of the figure columns, as parts of the page width.
		/// </summary>
		private float[]		Columns = new float[] { 1f };
		/// <summary>
		/// The first row of the next page.
		/// </summary>
		private int			m_iRow;
		/// <summary>
		/// The position of the next banded row among the banded rows above it.
		/// </summary>
		private int			m_iBand;

		#endregion

		#region Constructors

		/// <summary>
		/// Empty lists of users or projects mean all of them.
		/// </summary>
		public clsReportDocument(clsReport report, ArrayList users, ArrayList projects, DateTime from, DateTime to)
		{
			Report = report;
			this.DocumentName = report.Template.Label;

			clsReportData data = new clsReportData();
			data.IncludeEmptyUsers = report.ShowZeroCounts;
			data.IncludeEmptyProjects = report.ShowZeroCounts;
			// Times are rounded as their format shows them, so that the shown figures add up.
			data.GenerateData(report.Type, users, projects, from, to, report.Round, report.RoundDirection,
				report.RoundMinutes, report.RoundProjects, report.RoundTasks, report.RoundDaily, report.RoundFinal,
				true, report.TimeFormat, report.SortProjects);

			Rows.Add(new clsReportRow(clsReportRow.Styles.Title, 0, report.Template.Label));
			AddText(from.ToLongDateString() + " - " + to.ToLongDateString());
			switch (report.Type)
			{
				case clsReport.ReportTypes.TimeSheet:
					AddTimeSheet(data, from, to);
					break;
				case clsReport.ReportTypes.Invoice:
					AddInvoice(data);
					break;
				case clsReport.ReportTypes.Project:
					AddProjectReport(data);
					break;
				case clsReport.ReportTypes.User:
					AddUserReport(data);
					break;
			}
		}

		#endregion

		#region Report Types

		/// <summary>
		/// Each user's days, each day's time per project and, with the task breakdown, per task.
		/// </summary>
		private void AddTimeSheet(clsReportData data, DateTime from, DateTime to)
		{
			foreach (clsUser u in data.GetUsers())
			{
				Rows.Add(new clsReportRow(clsReportRow.Styles.Heading, 0, u.ToString()));
				for (DateTime d = from.Date; d <= to.Date; d = d.AddDays(1))
				{
					TimeSpan day = data.GetDayTotal(u, d);
					if (day.Ticks == 0 && Report.ShowZeroCounts == false)
					{
						continue;
					}
					Rows.Add(new clsReportRow(clsReportRow.Styles.Heading, 0, d.ToLongDateString(), Time(day)));
					foreach (clsProject p in UserProjects(data, u))
					{
						if (AddTime(p.name, data.GetProjectDayTotal(u, p, d), 1) && Report.ShowTaskBreakdown && p.Tasks.Count > 0)
						{
							foreach (clsTask t in p.Tasks)
							{
								AddTime(t.Name, data.GetTaskDayTotal(u, p, t, d), 2);
							}
							AddTime("General", data.GetProjectGeneralDayTotal(u, p, d), 2);
						}
					}
				}
				Rows.Add(new clsReportRow(clsReportRow.Styles.Total, 0, "Total", Time(data.GetTotal(u))));
			}
		}

		/// <summary>
		/// The company's and the clients' details, the projects (and tasks) with time, rate and
		/// amount, the included additional charges on the subtotal, the total and the notes.
		/// </summary>
		private void AddInvoice(clsReportData data)
		{
			Columns = new float[] { 0.55f, 0.78f, 1f };
			AddText(clsRaltato.Company.Name);
			AddText(clsRaltato.Company.Address);
			AddText(clsRaltato.Company.Phone);
			AddText(clsRaltato.Company.Email);

			Hashtable clients = new Hashtable();
			foreach (clsProject p in data.GetProjects(null))
			{
				if (p.Client != null && clients.ContainsKey(p.Client.Id) == false)
				{
					if (clients.Count == 0)
					{
						Rows.Add(new clsReportRow(clsReportRow.Styles.Heading, 0, "Bill to"));
					}
					clients[p.Client.Id] = p.Client;
					AddText(p.Client.Name);
					AddText(p.Client.Contact);
					AddText(p.Client.Address);
					AddText(p.Client.Phone);
					AddText(p.Client.Email);
				}
			}

			Rows.Add(new clsReportRow(clsReportRow.Styles.Heading, 0, "Description", "Time", "Rate", "Amount"));
			foreach (clsProject p in data.GetProjects(null))
			{
				Rows.Add(new clsReportRow(clsReportRow.Styles.Row, 0, p.name, Time(data.GetProjectTotal(null, p)),
					Rate(p), data.GetProjectBillingTotal(null, p).ToString("N2")));
				if (Report.ShowTaskBreakdown && p.Tasks.Count > 0)
				{
					foreach (clsTask t in p.Tasks)
					{
						AddAmount(t.Name, data.GetTaskTotal(null, p, t), p);
					}
					AddAmount("General", data.GetProjectGeneralTotal(null, p), p);
				}
			}

			decimal subtotal = data.GetBillingTotal(null);
			decimal total = subtotal;
			Rows.Add(new clsReportRow(clsReportRow.Styles.Total, 0, "Subtotal", Time(data.GetTotal(null)), "", subtotal.ToString("N2")));
			foreach (clsCharge c in Report.Taxes)
			{
				if (c.Included)
				{
					total += c.GetAmount(subtotal);
					Rows.Add(new clsReportRow(clsReportRow.Styles.Row, 0, c.ToString(), "", "", c.GetAmount(subtotal).ToString("N2")));
				}
			}
			Rows.Add(new clsReportRow(clsReportRow.Styles.Total, 0, "Total", "", "", total.ToString("N2")));

			if (Report.Notes != "")
			{
				Rows.Add(new clsReportRow(clsReportRow.Styles.Heading, 0, "Notes"));
				AddText(Report.Notes);
			}
		}

		/// <summary>
		/// Each project's time per user.
		/// </summary>
		private void AddProjectReport(clsReportData data)
		{
			foreach (clsProject p in data.GetProjects(null))
			{
				Rows.Add(new clsReportRow(clsReportRow.Styles.Heading, 0, p.name, Time(data.GetProjectTotal(null, p))));
				foreach (clsUser u in data.GetUsers())
				{
					AddProject(data, u, p, u.ToString(), 1);
				}
			}
			Rows.Add(new clsReportRow(clsReportRow.Styles.Total, 0, "Total", Time(data.GetTotal(null))));
		}

		/// <summary>
		/// Each user's time per project.
		/// </summary>
		private void AddUserReport(clsReportData data)
		{
			foreach (clsUser u in data.GetUsers())
			{
				Rows.Add(new clsReportRow(clsReportRow.Styles.Heading, 0, u.ToString(), Time(data.GetTotal(u))));
				foreach (clsProject p in UserProjects(data, u))
				{
					AddProject(data, u, p, p.name, 1);
				}
			}
			Rows.Add(new clsReportRow(clsReportRow.Styles.Total, 0, "Total", Time(data.GetTotal(null))));
		}

		/// <summary>
		/// The user's projects in the order of all the report's projects, as GenerateData sorted them.
		/// </summary>
		private static ArrayList UserProjects(clsReportData data, clsUser u)
		{
			ArrayList own = data.GetProjects(u);
			ArrayList projects = new ArrayList();
			foreach (clsProject p in data.GetProjects(null))
			{
				if (own.Contains(p))
				{
					projects.Add(p);
				}
			}
			return projects;
		}

		#endregion

		#region Rows

		/// <summary>
		/// A row for a user's time on a project in the period and, with the task breakdown of a
		/// project with tasks, a row for each task and one for the time on no task.
		/// </summary>
		private void AddProject(clsReportData data, clsUser u, clsProject p, string name, int indent)
		{
			if (AddTime(name, data.GetProjectTotal(u, p), indent) && Report.ShowTaskBreakdown && p.Tasks.Count > 0)
			{
				foreach (clsTask t in p.Tasks)
				{
					AddTime(t.Name, data.GetTaskTotal(u, p, t), indent + 1);
				}
				AddTime("General", data.GetProjectGeneralTotal(u, p), indent + 1);
			}
		}

		/// <summary>
		/// Adds a row with the time unless it is zero and zero counts are not shown; true if added.
		/// </summary>
		private bool AddTime(string name, TimeSpan t, int indent)
		{
			if (t.Ticks == 0 && Report.ShowZeroCounts == false)
			{
				return false;
			}
			Rows.Add(new clsReportRow(clsReportRow.Styles.Row, indent, name, Time(t)));
			return true;
		}

		/// <summary>
		/// An invoice row for a task, or the time on no task, of the project. A flat rate is billed
		/// once for the project, so its tasks show no amount.
		/// </summary>
		private void AddAmount(string name, TimeSpan t, clsProject p)
		{
			if (t.Ticks == 0 && Report.ShowZeroCounts == false)
			{
				return;
			}
			Rows.Add(new clsReportRow(clsReportRow.Styles.Row, 1, name, Time(t), "",
				p.billing_unit == clsRaltato.BillingUnits.FlatRate ? "" : p.BillingTotal(t).ToString("N2")));
		}

		/// <summary>
		/// A row for each line of the text, none for empty text.
		/// </summary>
		private void AddText(string text)
		{
			if (text != "")
			{
				foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
				{
					Rows.Add(new clsReportRow(clsReportRow.Styles.Text, 0, line));
				}
			}
		}

		private string Time(TimeSpan t)
		{
			return clsRaltato.FormatTime(t, Report.TimeFormat);
		}

		private string Rate(clsProject p)
		{
			switch (p.billing_unit)
			{
				case clsRaltato.BillingUnits.PerHour:
					return p.billing_rate.ToString("N2") + " / hour";
				case clsRaltato.BillingUnits.PerMinute:
					return p.billing_rate.ToString("N2") + " / minute";
				case clsRaltato.BillingUnits.PerSecond:
					return p.billing_rate.ToString("N2") + " / second";
				default:
					return "Flat rate";
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// The pages drawn on bitmaps of the printer's paper size, or of a Letter page with inch
		/// margins when no printer is installed, one pixel to a point.
		/// </summary>
		public ArrayList DrawPages()
		{
			ArrayList pages = new ArrayList();
			PaperSize paper = new PaperSize("Letter", 850, 1100);
			Margins pageMargins = new Margins(100, 100, 100, 100);
			try
			{
				paper = this.DefaultPageSettings.PaperSize;
				pageMargins = this.DefaultPageSettings.Margins;
			}
			catch (InvalidPrinterException)
			{
			}
			Rectangle margins = new Rectangle(pageMargins.Left, pageMargins.Top,
				paper.Width - pageMargins.Left - pageMargins.Right,
				paper.Height - pageMargins.Top - pageMargins.Bottom);
			m_iRow = 0;
			m_iBand = 0;
			bool more = true;
			while (more)
			{
				Bitmap page = new Bitmap((int)(paper.Width * 0.72f), (int)(paper.Height * 0.72f));
				page.SetResolution(72, 72);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					more = DrawPage(g, ToPoints(margins));
				}
				pages.Add(page);
			}
			return pages;
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			m_iRow = 0;
			m_iBand = 0;
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			// Drawn in points as on the screen. Mono's printer draws text in points whatever the
			// page unit, so any other unit would part text from the bands and rules.
			e.Graphics.PageUnit = GraphicsUnit.Point;
			e.HasMorePages = DrawPage(e.Graphics, ToPoints(e.MarginBounds));
		}

		/// <summary>
		/// Draws the rows from m_iRow on that fit into bounds, at least one; true while rows are
		/// left for another page.
		/// </summary>
		private bool DrawPage(Graphics g, RectangleF bounds)
		{
			Font font = new Font(Report.FontFace, float.Parse(Report.FontSize));
			Font bold = new Font(font, FontStyle.Bold);
			Font title = new Font(Report.FontFace, font.SizeInPoints * 1.8f, FontStyle.Bold);
			Brush brush = new SolidBrush(Report.FontColor);
			Brush band1 = new SolidBrush(Report.HighlightColor1);
			Brush band2 = new SolidBrush(Report.HighlightColor2);
			Pen pen = new Pen(Report.FontColor);
			StringFormat right = new StringFormat(StringFormatFlags.NoWrap);
			right.Alignment = StringAlignment.Far;
			// Heights come from the font size (and a text's count of lines), not from the
			// Graphics, whose font heights differ between screen and printer under Mono; so both
			// break pages alike.
			float line = font.SizeInPoints * 1.6f;
			float y = bounds.Top;
			bool more = false;

			for (; m_iRow < Rows.Count; m_iRow++)
			{
				clsReportRow r = (clsReportRow)Rows[m_iRow];
				Font f = r.Style == clsReportRow.Styles.Title ? title : (r.Style == clsReportRow.Styles.Heading || r.Style == clsReportRow.Styles.Total ? bold : font);
				float x = bounds.X + line * (0.25f + r.Indent * 1.5f);
				float top = y;
				float height = line;
				switch (r.Style)
				{
					case clsReportRow.Styles.Title:
						height = title.SizeInPoints * 1.6f;
						break;
					case clsReportRow.Styles.Heading:
						top = y + line * 0.5f;
						height = line * 1.5f;
						break;
					case clsReportRow.Styles.Text:
						int chars, lines;
						g.MeasureString(r.Cells[0], f, new SizeF(bounds.Right - x, 100000f), StringFormat.GenericDefault, out chars, out lines);
						height = line * Math.Max(lines, 1);
						break;
				}
				// A heading goes to the next page unless the row below it fits too.
				if (y + height + (r.Style == clsReportRow.Styles.Heading ? line : 0) > bounds.Bottom && y > bounds.Top)
				{
					more = true;
					break;
				}

				if (r.Style == clsReportRow.Styles.Row)
				{
					g.FillRectangle(m_iBand % 2 == 0 ? band1 : band2, bounds.X, y, bounds.Width, height);
					m_iBand++;
				}
				else
				{
					m_iBand = 0;
				}
				if (r.Style == clsReportRow.Styles.Total)
				{
					g.DrawLine(pen, bounds.X, y, bounds.Right, y);
				}
				g.DrawString(r.Cells[0], f, brush, new RectangleF(x, top, bounds.Right - x, height - (top - y)));
				for (int i = 1; i < r.Cells.Length; i++)
				{
					g.DrawString(r.Cells[i], f, brush, new RectangleF(bounds.X, top, bounds.Width * Columns[i - 1] - line * 0.25f, line), right);
				}
				y += height;
			}

			font.Dispose();
			bold.Dispose();
			title.Dispose();
			brush.Dispose();
			band1.Dispose();
			band2.Dispose();
			pen.Dispose();
			right.Dispose();
			return more;
		}

		/// <summary>
		/// A rectangle in hundredths of an inch, in points.
		/// </summary>
		private static RectangleF ToPoints(Rectangle r)
		{
			return new RectangleF(r.X * 0.72f, r.Y * 0.72f, r.Width * 0.72f, r.Height * 0.72f);
		}

		#endregion
	}
}
