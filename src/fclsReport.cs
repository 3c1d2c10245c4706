/*
 * Builds a report from the report passed in: Generate hands the checked users and projects and the
 * two dates to a new clsReportDocument, draws its pages and stacks them as picture boxes in a
 * scrolling panel. Print works on the last document made and stays disabled until the first
 * Generate. Configure edits the same report object and draws the pages again only if some were
 * already made. The opener must set Parent before the form loads, since OnLoad changes its cursor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// Makes a report from its template: the user picks the period, the users and the projects
	/// (none checked means all), generates the pages, sees them and prints them.
	/// </summary>
	public class fclsReport : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblFrom;
		private ctrlCalendarDropDown calFrom;
		private System.Windows.Forms.Label lblTo;
		private ctrlCalendarDropDown calTo;
		private System.Windows.Forms.Label lblUsers;
		private System.Windows.Forms.CheckedListBox chklstUsers;
		private System.Windows.Forms.Label lblProjects;
		private System.Windows.Forms.CheckedListBox chklstProjects;
		private System.Windows.Forms.Button butGenerate;
		private System.Windows.Forms.Button butConfigure;
		private System.Windows.Forms.Button butPrint;
		private System.Windows.Forms.Button butClose;
		private System.Windows.Forms.Panel pnlPages;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Shared with fclsReportConfiguration, so options changed there are read by the next
		/// Generate.
		/// </summary>
		private clsReport report;
		/// <summary>
		/// Null until the first Generate; DoConfigure uses that to decide whether to draw the pages
		/// again.
		/// </summary>
		private clsReportDocument document;
		#endregion
		#region Public Class Member Variables
		/// <summary>
		/// The main window, which set the wait cursor before opening this form.
		/// </summary>
		public new fclsProjectList Parent;
		#endregion
		#region Public Class Constructor (s)
		/// <summary>
		/// The period starts as the current month up to today.
		/// </summary>
		public fclsReport(clsReport report)
		{
			this.report = report;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Text = report.Template.Label;
			// For example, opened on 15 March the period runs from 1 March to 15 March.
			calFrom.Date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			calTo.Date = DateTime.Today;
			// The user objects themselves are listed, so CheckedItems later yields clsUser objects
			// for the document.
			foreach (clsUser u in clsRaltato.GetUsers())
			{
				chklstUsers.Items.Add(u);
			}
			// Read fresh, with all their tasks, as the report's figures need them.
			foreach (clsProject p in clsRaltato.GetProjects(null, false))
			{
				chklstProjects.Items.Add(p);
			}
		}
		#endregion
		#region Private Class Destructor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblFrom = new System.Windows.Forms.Label();
			this.calFrom = new ctrlCalendarDropDown();
			this.lblTo = new System.Windows.Forms.Label();
			this.calTo = new ctrlCalendarDropDown();
			this.lblUsers = new System.Windows.Forms.Label();
			this.chklstUsers = new System.Windows.Forms.CheckedListBox();
			this.lblProjects = new System.Windows.Forms.Label();
			this.chklstProjects = new System.Windows.Forms.CheckedListBox();
			this.butGenerate = new System.Windows.Forms.Button();
			this.butConfigure = new System.Windows.Forms.Button();
			this.butPrint = new System.Windows.Forms.Button();
			this.butClose = new System.Windows.Forms.Button();
			this.pnlPages = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// lblFrom
			// 
			this.lblFrom.Location = new System.Drawing.Point(8, 12);
			this.lblFrom.Name = "lblFrom";
			this.lblFrom.Size = new System.Drawing.Size(40, 16);
			this.lblFrom.TabIndex = 0;
			this.lblFrom.Text = "From:";
			// 
			// calFrom
			// 
			this.calFrom.Location = new System.Drawing.Point(52, 8);
			this.calFrom.Name = "calFrom";
			this.calFrom.Size = new System.Drawing.Size(158, 21);
			this.calFrom.TabIndex = 1;
			// 
			// lblTo
			// 
			this.lblTo.Location = new System.Drawing.Point(8, 40);
			this.lblTo.Name = "lblTo";
			this.lblTo.Size = new System.Drawing.Size(40, 16);
			this.lblTo.TabIndex = 2;
			this.lblTo.Text = "To:";
			// 
			// calTo
			// 
			this.calTo.Location = new System.Drawing.Point(52, 36);
			this.calTo.Name = "calTo";
			this.calTo.Size = new System.Drawing.Size(158, 21);
			this.calTo.TabIndex = 3;
			// 
			// lblUsers
			// 
			this.lblUsers.Location = new System.Drawing.Point(8, 68);
			this.lblUsers.Name = "lblUsers";
			this.lblUsers.Size = new System.Drawing.Size(202, 16);
			this.lblUsers.TabIndex = 4;
			this.lblUsers.Text = "Users (none checked: all):";
			// 
			// chklstUsers
			// 
			this.chklstUsers.CheckOnClick = true;
			this.chklstUsers.IntegralHeight = false;
			this.chklstUsers.Location = new System.Drawing.Point(8, 86);
			this.chklstUsers.Name = "chklstUsers";
			this.chklstUsers.Size = new System.Drawing.Size(202, 140);
			this.chklstUsers.TabIndex = 5;
			// 
			// lblProjects
			// 
			this.lblProjects.Location = new System.Drawing.Point(8, 234);
			this.lblProjects.Name = "lblProjects";
			this.lblProjects.Size = new System.Drawing.Size(202, 16);
			this.lblProjects.TabIndex = 6;
			this.lblProjects.Text = "Projects (none checked: all):";
			// 
			// chklstProjects
			// 
			this.chklstProjects.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.chklstProjects.CheckOnClick = true;
			this.chklstProjects.IntegralHeight = false;
			this.chklstProjects.Location = new System.Drawing.Point(8, 252);
			this.chklstProjects.Name = "chklstProjects";
			this.chklstProjects.Size = new System.Drawing.Size(202, 340);
			this.chklstProjects.TabIndex = 7;
			// 
			// butGenerate
			// 
			this.butGenerate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.butGenerate.Location = new System.Drawing.Point(8, 600);
			this.butGenerate.Name = "butGenerate";
			this.butGenerate.Size = new System.Drawing.Size(98, 23);
			this.butGenerate.TabIndex = 8;
			this.butGenerate.Text = "Generate";
			this.butGenerate.Click += new System.EventHandler(this.DoGenerate);
			// 
			// butConfigure
			// 
			this.butConfigure.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.butConfigure.Location = new System.Drawing.Point(112, 600);
			this.butConfigure.Name = "butConfigure";
			this.butConfigure.Size = new System.Drawing.Size(98, 23);
			this.butConfigure.TabIndex = 9;
			this.butConfigure.Text = "Configure...";
			this.butConfigure.Click += new System.EventHandler(this.DoConfigure);
			// 
			// butPrint
			// 
			this.butPrint.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.butPrint.Enabled = false;
			this.butPrint.Location = new System.Drawing.Point(8, 629);
			this.butPrint.Name = "butPrint";
			this.butPrint.Size = new System.Drawing.Size(98, 23);
			this.butPrint.TabIndex = 10;
			this.butPrint.Text = "Print";
			this.butPrint.Click += new System.EventHandler(this.DoPrint);
			// 
			// butClose
			// 
			this.butClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.butClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butClose.Location = new System.Drawing.Point(112, 629);
			this.butClose.Name = "butClose";
			this.butClose.Size = new System.Drawing.Size(98, 23);
			this.butClose.TabIndex = 11;
			this.butClose.Text = "Close";
			// 
			// pnlPages
			// 
			this.pnlPages.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pnlPages.AutoScroll = true;
			this.pnlPages.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pnlPages.Location = new System.Drawing.Point(218, 8);
			this.pnlPages.Name = "pnlPages";
			this.pnlPages.Size = new System.Drawing.Size(634, 644);
			this.pnlPages.TabIndex = 12;
			// 
			// fclsReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butClose;
			this.ClientSize = new System.Drawing.Size(860, 660);
			this.Controls.Add(this.lblFrom);
			this.Controls.Add(this.calFrom);
			this.Controls.Add(this.lblTo);
			this.Controls.Add(this.calTo);
			this.Controls.Add(this.lblUsers);
			this.Controls.Add(this.chklstUsers);
			this.Controls.Add(this.lblProjects);
			this.Controls.Add(this.chklstProjects);
			this.Controls.Add(this.butGenerate);
			this.Controls.Add(this.butConfigure);
			this.Controls.Add(this.butPrint);
			this.Controls.Add(this.butClose);
			this.Controls.Add(this.pnlPages);
			this.MinimizeBox = false;
			this.Name = "fclsReport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Report";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}
		#endregion
		#region Control Events
		/// <summary>
		/// Parent is read with no null check, so the form must not be shown before the opener sets
		/// it.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			// DoReport leaves the main window's wait cursor on.
			Parent.Cursor = Cursors.Default;
		}
		private void DoGenerate(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// The checked items are copied into new lists, so the document keeps the choice made
			// at this moment; with nothing checked the lists are empty.
			document = new clsReportDocument(report, new ArrayList(chklstUsers.CheckedItems),
				new ArrayList(chklstProjects.CheckedItems), calFrom.Date, calTo.Date);

			// The pages are stacked from the top of the panel, whatever it was scrolled to.
			pnlPages.Controls.Clear();
			pnlPages.AutoScrollPosition = new Point(0, 0);
			// Each page sits 8 pixels below the one before: with pages 1100 high they go at y 8,
			// 1116 and 2224.
			int y = 8;
			foreach (Bitmap page in document.DrawPages())
			{
				PictureBox pic = new PictureBox();
				pic.Image = page;
				pic.Location = new Point(8, y);
				// The box takes the bitmap's own size, so the page is shown unscaled and the panel
				// scrolls to reach the rest.
				pic.Size = page.Size;
				pnlPages.Controls.Add(pic);
				y += page.Height + 8;
			}
			// Printing becomes possible only now that document is set.
			butPrint.Enabled = true;
			this.Cursor = Cursors.Default;
		}
		private void DoConfigure(object sender, EventArgs e)
		{
			fclsReportConfiguration f = new fclsReportConfiguration(report);
			// Shown pages are made again with the new options.
			if (f.ShowDialog() == DialogResult.OK && document != null)
			{
				// The pages are drawn from the checks and dates as they stand now, which may
				// differ from those of the pages on show.
				DoGenerate(sender, e);
			}
			// A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
			// disposed here.
			f.Dispose();
		}
		private void DoPrint(object sender, EventArgs e)
		{
			document.Print();
		}
		#endregion
	}
}
