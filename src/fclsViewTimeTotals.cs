using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// The calendar view: the days picked on the calendar, and beside it each project and its
	/// tasks with the time the logged-in user recorded on those days.
	/// </summary>
	public class fclsViewTimeTotals : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private ctrlCalendar calTotals;
		private System.Windows.Forms.ListView lvwTotals;
		private System.Windows.Forms.ColumnHeader colProject;
		private System.Windows.Forms.ColumnHeader colTime;
		private System.Windows.Forms.Button butClose;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		#region Public Class Constructor (s)
		/// <summary>
		/// The window comes back where it was left, unless no size was saved yet; today is chosen.
		/// </summary>
		public fclsViewTimeTotals()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if(clsRaltato.Settings.CalendarWindowSize.IsEmpty == false)
			{
				this.StartPosition = FormStartPosition.Manual;
				this.Location = clsRaltato.Settings.CalendarWindowLocation;
				this.Size = clsRaltato.Settings.CalendarWindowSize;
			}
			if(clsRaltato.Settings.CalendarProjectsColumnWidth > 0)
			{
				this.colProject.Width = clsRaltato.Settings.CalendarProjectsColumnWidth;
			}

			RefreshTotals();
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
			this.calTotals = new ctrlCalendar();
			this.lvwTotals = new System.Windows.Forms.ListView();
			this.colProject = new System.Windows.Forms.ColumnHeader();
			this.colTime = new System.Windows.Forms.ColumnHeader();
			this.butClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// calTotals
			// 
			this.calTotals.Location = new System.Drawing.Point(8, 8);
			this.calTotals.MultipleSelect = true;
			this.calTotals.Name = "calTotals";
			this.calTotals.Size = new System.Drawing.Size(164, 191);
			this.calTotals.TabIndex = 0;
			this.calTotals.SelectedDatesChanged += new EventHandler(DoSelectedDatesChanged);
			// 
			// lvwTotals
			// 
			this.lvwTotals.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lvwTotals.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colProject,
																						this.colTime});
			this.lvwTotals.FullRowSelect = true;
			this.lvwTotals.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwTotals.Location = new System.Drawing.Point(180, 8);
			this.lvwTotals.MultiSelect = false;
			this.lvwTotals.Name = "lvwTotals";
			this.lvwTotals.Size = new System.Drawing.Size(300, 191);
			this.lvwTotals.TabIndex = 1;
			this.lvwTotals.View = System.Windows.Forms.View.Details;
			// 
			// colProject
			// 
			this.colProject.Text = "Project";
			this.colProject.Width = 200;
			// 
			// colTime
			// 
			this.colTime.Text = "Time";
			this.colTime.Width = 80;
			// 
			// butClose
			// 
			this.butClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.butClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butClose.Location = new System.Drawing.Point(405, 207);
			this.butClose.Name = "butClose";
			this.butClose.Size = new System.Drawing.Size(75, 24);
			this.butClose.TabIndex = 2;
			this.butClose.Text = "Close";
			// 
			// fclsViewTimeTotals
			// 
			this.AcceptButton = this.butClose;
			this.CancelButton = this.butClose;
			this.ClientSize = new System.Drawing.Size(488, 239);
			this.Controls.Add(this.butClose);
			this.Controls.Add(this.lvwTotals);
			this.Controls.Add(this.calTotals);
			this.MinimizeBox = false;
			this.Name = "fclsViewTimeTotals";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Calendar View";
			this.FormClosing += new FormClosingEventHandler(DoClosing);
			this.ResumeLayout(false);
		}
		#endregion
		#region  Support Routines
		/// <summary>
		/// Lists the user's projects, each followed by its tasks, with the time of the user's blocks
		/// on the chosen days; a block is counted only for its part within each chosen day.
		/// </summary>
		private void RefreshTotals()
		{
			Hashtable times = new Hashtable();
			if(calTotals.SelectedDates.Count > 0)
			{
				DateTime from = DateTime.MaxValue;
				DateTime to = DateTime.MinValue;
				foreach(DateTime d in calTotals.SelectedDates)
				{
					if(d < from) from = d;
					if(d > to) to = d;
				}

				ArrayList users = new ArrayList();
				users.Add(clsRaltato.User);
				foreach(clsBlock b in clsRaltato.GetBlocks(users, new ArrayList(), from, to))
				{
					foreach(DateTime d in calTotals.SelectedDates)
					{
						TimeSpan time = b.TimeWithin(d, d.AddDays(1));
						AddTime(times, "p" + b.Project.id, time);
						if(b.Task != null)
						{
							AddTime(times, "t" + b.Task.Id, time);
						}
					}
				}
			}

			lvwTotals.BeginUpdate();
			lvwTotals.Items.Clear();
			foreach(clsProject p in clsRaltato.GetProjects(clsRaltato.User, false))
			{
				ListViewItem lvi = lvwTotals.Items.Add(new ListViewItem(new string[] { p.name, clsRaltato.FormatTime(GetTime(times, "p" + p.id)) }));
				lvi.Font = new Font(lvwTotals.Font, FontStyle.Bold);
				foreach(clsTask t in p.Tasks)
				{
					lvwTotals.Items.Add(new ListViewItem(new string[] { "    " + t.Name, clsRaltato.FormatTime(GetTime(times, "t" + t.Id)) }));
				}
			}
			lvwTotals.EndUpdate();
		}

		private static void AddTime(Hashtable times, string key, TimeSpan t)
		{
			times[key] = GetTime(times, key) + t;
		}

		private static TimeSpan GetTime(Hashtable times, string key)
		{
			return times.ContainsKey(key) ? (TimeSpan)times[key] : TimeSpan.Zero;
		}
		#endregion
		#region Control Events
		private void DoSelectedDatesChanged(object sender, EventArgs e)
		{
			RefreshTotals();
		}

		/// <summary>
		/// Keeps the window's place, size and projects column for the next time.
		/// </summary>
		private void DoClosing(object sender, FormClosingEventArgs e)
		{
			if(this.WindowState == FormWindowState.Normal)
			{
				clsRaltato.Settings.CalendarWindowLocation = this.Location;
				clsRaltato.Settings.CalendarWindowSize = this.Size;
			}
			clsRaltato.Settings.CalendarProjectsColumnWidth = this.colProject.Width;
		}
		#endregion
	}
}
