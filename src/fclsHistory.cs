/*
 * The history form keeps the shown days' blocks in m_alBlocks and edits those block objects in
 * place. LoadBlocks reads the blocks from clsRaltato and puts the copy held in m_htChanged in
 * place of any block with the same id, and it leaves out ids held in m_htDeleted. ShowBlocks then
 * gives the grid its own list and rebuilds the project totals, and ShowProperties fills the edit
 * panel. Every edit, from dragging on the grid or from the panel's controls, goes through
 * BlockEdited. The database is touched only by DoOK, and DoClosing stores the layout settings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// The history view: the logged-in user's blocks on a grid of days, to select, resize, edit
	/// and delete. Settings.HistoryView is the number of days shown, ending with the day chosen
	/// in the drop-down; Settings.HistoryZoomLevel is the height of an hour in pixels, shown as a
	/// percentage of 100 pixels. Changes are kept in memory: OK writes them, Cancel drops them.
	/// </summary>
	public class fclsHistory : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Panel pnlTop;
		private ctrlCalendarDropDown cddDate;
		private System.Windows.Forms.Label lblView;
		private System.Windows.Forms.ComboBox cboView;
		private System.Windows.Forms.Label lblZoom;
		private System.Windows.Forms.ComboBox cboZoom;
		private System.Windows.Forms.CheckBox chkShowNotes;
		private System.Windows.Forms.CheckBox chkShowProperties;
		private System.Windows.Forms.ListView lvwProjects;
		private System.Windows.Forms.ColumnHeader colProject;
		private System.Windows.Forms.ColumnHeader colTime;
		private System.Windows.Forms.ImageList imlColors;
		private System.Windows.Forms.Splitter splProjects;
		private System.Windows.Forms.Panel pnlDays;
		private ctrlHistoryPanel pnlHistory;
		private ctrlHistoryGridPropertiesPanel pnlProperties;
		private System.Windows.Forms.Label lblProject;
		private System.Windows.Forms.ComboBox cboProject;
		private System.Windows.Forms.Label lblTask;
		private System.Windows.Forms.ComboBox cboTask;
		private System.Windows.Forms.Label lblStart;
		private System.Windows.Forms.DateTimePicker dtpStart;
		private System.Windows.Forms.Label lblEnd;
		private System.Windows.Forms.DateTimePicker dtpEnd;
		private System.Windows.Forms.Label lblNote;
		private System.Windows.Forms.TextBox txtNote;
		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Button butPrint;
		private System.Windows.Forms.Button butDelete;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The blocks of the shown days, edited ones in place of what the database holds.
		/// </summary>
		private ArrayList m_alBlocks = new ArrayList();
		/// <summary>
		/// Edited and deleted blocks by id, written by OK.
		/// </summary>
		private Hashtable m_htChanged = new Hashtable();
		private Hashtable m_htDeleted = new Hashtable();
		/// <summary>
		/// Set while the code fills the controls, so that their change events edit nothing.
		/// </summary>
		private bool m_bLoading;
		#endregion
		#region Public Class Constructor (s)
		/// <summary>
		/// The window comes back where it was left, unless no size was saved yet, with the saved
		/// splitter, view and zoom; the days shown end today.
		/// </summary>
		public fclsHistory()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// While this is set, setting the view and zoom lists below doesn't run DoViewChanged
			// or DoZoomChanged, so the blocks are loaded once, by the two calls after the flag is
			// cleared.
			m_bLoading = true;
			if(clsRaltato.Settings.HistoryWindowSize.IsEmpty == false)
			{
				this.StartPosition = FormStartPosition.Manual;
				this.Location = clsRaltato.Settings.HistoryWindowLocation;
				this.Size = clsRaltato.Settings.HistoryWindowSize;
			}
			lvwProjects.Width = clsRaltato.Settings.HistorySplitterPosition;
			// The setting is a count of days from 1 to 7, and the list index is one less: 3 days
			// selects "3 days" at index 2.
			cboView.SelectedIndex = clsRaltato.Settings.HistoryView - 1;
			// A level of 200 is looked up as the text "200%", which has to be one of the list's
			// entries, because ApplyZoom reads the number back from the selected entry.
			cboZoom.SelectedItem = clsRaltato.Settings.HistoryZoomLevel + "%";
			chkShowNotes.Checked = clsRaltato.Settings.HistoryShowNotes;
			chkShowProperties.Checked = clsRaltato.Settings.HistoryShowBlockProperties;
			pnlProperties.Visible = clsRaltato.Settings.HistoryShowBlockProperties;
			foreach(clsProject p in clsRaltato.GetProjects(clsRaltato.User, false))
			{
				cboProject.Items.Add(p);
			}
			m_bLoading = false;

			// The zoom comes first so that LoadBlocks lays out the blocks at the saved hour
			// height; scrolling to the blocks waits until the form is shown.
			ApplyZoom();
			LoadBlocks();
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
			this.components = new System.ComponentModel.Container();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.cddDate = new ctrlCalendarDropDown();
			this.lblView = new System.Windows.Forms.Label();
			this.cboView = new System.Windows.Forms.ComboBox();
			this.lblZoom = new System.Windows.Forms.Label();
			this.cboZoom = new System.Windows.Forms.ComboBox();
			this.chkShowNotes = new System.Windows.Forms.CheckBox();
			this.chkShowProperties = new System.Windows.Forms.CheckBox();
			this.lvwProjects = new System.Windows.Forms.ListView();
			this.colProject = new System.Windows.Forms.ColumnHeader();
			this.colTime = new System.Windows.Forms.ColumnHeader();
			this.imlColors = new System.Windows.Forms.ImageList(this.components);
			this.splProjects = new System.Windows.Forms.Splitter();
			this.pnlDays = new System.Windows.Forms.Panel();
			this.pnlHistory = new ctrlHistoryPanel();
			this.pnlProperties = new ctrlHistoryGridPropertiesPanel();
			this.lblProject = new System.Windows.Forms.Label();
			this.cboProject = new System.Windows.Forms.ComboBox();
			this.lblTask = new System.Windows.Forms.Label();
			this.cboTask = new System.Windows.Forms.ComboBox();
			this.lblStart = new System.Windows.Forms.Label();
			this.dtpStart = new System.Windows.Forms.DateTimePicker();
			this.lblEnd = new System.Windows.Forms.Label();
			this.dtpEnd = new System.Windows.Forms.DateTimePicker();
			this.lblNote = new System.Windows.Forms.Label();
			this.txtNote = new System.Windows.Forms.TextBox();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.butPrint = new System.Windows.Forms.Button();
			this.butDelete = new System.Windows.Forms.Button();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pnlTop
			// 
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(800, 32);
			this.pnlTop.TabIndex = 0;
			this.pnlTop.Controls.Add(this.cddDate);
			this.pnlTop.Controls.Add(this.lblView);
			this.pnlTop.Controls.Add(this.cboView);
			this.pnlTop.Controls.Add(this.lblZoom);
			this.pnlTop.Controls.Add(this.cboZoom);
			this.pnlTop.Controls.Add(this.chkShowNotes);
			this.pnlTop.Controls.Add(this.chkShowProperties);
			// 
			// cddDate
			// 
			this.cddDate.Location = new System.Drawing.Point(6, 5);
			this.cddDate.Name = "cddDate";
			this.cddDate.Size = new System.Drawing.Size(170, 21);
			this.cddDate.TabIndex = 0;
			this.cddDate.DateChanged += new EventHandler(DoDateChanged);
			// 
			// lblView
			// 
			this.lblView.Location = new System.Drawing.Point(186, 8);
			this.lblView.Name = "lblView";
			this.lblView.Size = new System.Drawing.Size(36, 16);
			this.lblView.TabIndex = 1;
			this.lblView.Text = "View:";
			// 
			// cboView
			// 
			this.cboView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboView.Items.AddRange(new object[] { "1 day", "2 days", "3 days", "4 days", "5 days", "6 days", "7 days" });
			this.cboView.Location = new System.Drawing.Point(222, 5);
			this.cboView.Name = "cboView";
			this.cboView.Size = new System.Drawing.Size(75, 21);
			this.cboView.TabIndex = 2;
			this.cboView.SelectedIndexChanged += new EventHandler(DoViewChanged);
			// 
			// lblZoom
			// 
			this.lblZoom.Location = new System.Drawing.Point(306, 8);
			this.lblZoom.Name = "lblZoom";
			this.lblZoom.Size = new System.Drawing.Size(38, 16);
			this.lblZoom.TabIndex = 3;
			this.lblZoom.Text = "Zoom:";
			// 
			// cboZoom
			// 
			this.cboZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboZoom.Items.AddRange(new object[] { "50%", "100%", "200%", "300%", "400%", "500%" });
			this.cboZoom.Location = new System.Drawing.Point(344, 5);
			this.cboZoom.Name = "cboZoom";
			this.cboZoom.Size = new System.Drawing.Size(65, 21);
			this.cboZoom.TabIndex = 4;
			this.cboZoom.SelectedIndexChanged += new EventHandler(DoZoomChanged);
			// 
			// chkShowNotes
			// 
			this.chkShowNotes.Location = new System.Drawing.Point(422, 6);
			this.chkShowNotes.Name = "chkShowNotes";
			this.chkShowNotes.Size = new System.Drawing.Size(95, 20);
			this.chkShowNotes.TabIndex = 5;
			this.chkShowNotes.Text = "Show notes";
			this.chkShowNotes.CheckedChanged += new EventHandler(DoShowNotesChanged);
			// 
			// chkShowProperties
			// 
			this.chkShowProperties.Location = new System.Drawing.Point(522, 6);
			this.chkShowProperties.Name = "chkShowProperties";
			this.chkShowProperties.Size = new System.Drawing.Size(130, 20);
			this.chkShowProperties.TabIndex = 6;
			this.chkShowProperties.Text = "Block properties";
			this.chkShowProperties.CheckedChanged += new EventHandler(DoShowPropertiesChanged);
			// 
			// lvwProjects
			// 
			this.lvwProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.colProject,
																						  this.colTime});
			this.lvwProjects.Dock = System.Windows.Forms.DockStyle.Left;
			this.lvwProjects.FullRowSelect = true;
			this.lvwProjects.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwProjects.Location = new System.Drawing.Point(0, 32);
			this.lvwProjects.Name = "lvwProjects";
			this.lvwProjects.Size = new System.Drawing.Size(200, 432);
			this.lvwProjects.SmallImageList = this.imlColors;
			this.lvwProjects.TabIndex = 1;
			this.lvwProjects.View = System.Windows.Forms.View.Details;
			// 
			// colProject
			// 
			this.colProject.Text = "Project";
			this.colProject.Width = 120;
			// 
			// colTime
			// 
			this.colTime.Text = "Time";
			this.colTime.Width = 70;
			// 
			// imlColors
			// 
			this.imlColors.ImageSize = new System.Drawing.Size(12, 12);
			// 
			// splProjects
			// 
			this.splProjects.Location = new System.Drawing.Point(200, 32);
			this.splProjects.Name = "splProjects";
			this.splProjects.Size = new System.Drawing.Size(4, 432);
			this.splProjects.TabIndex = 2;
			this.splProjects.TabStop = false;
			// 
			// pnlDays
			// 
			this.pnlDays.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlDays.Location = new System.Drawing.Point(204, 32);
			this.pnlDays.Name = "pnlDays";
			this.pnlDays.Size = new System.Drawing.Size(596, 20);
			this.pnlDays.TabIndex = 3;
			this.pnlDays.Paint += new PaintEventHandler(DoPaintDays);
			this.pnlDays.Resize += new EventHandler(DoDaysResize);
			// 
			// pnlHistory
			// 
			this.pnlHistory.AutoScroll = true;
			this.pnlHistory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlHistory.Location = new System.Drawing.Point(204, 52);
			this.pnlHistory.Name = "pnlHistory";
			this.pnlHistory.Size = new System.Drawing.Size(596, 412);
			this.pnlHistory.TabIndex = 4;
			this.pnlHistory.Grid.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHistory.Grid.SelectedBlockChanged += new EventHandler(DoSelectedBlockChanged);
			this.pnlHistory.Grid.BlockChanged += new EventHandler(DoGridBlockChanged);
			// 
			// pnlProperties
			// 
			this.pnlProperties.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlProperties.Location = new System.Drawing.Point(0, 464);
			this.pnlProperties.Name = "pnlProperties";
			this.pnlProperties.Size = new System.Drawing.Size(800, 58);
			this.pnlProperties.TabIndex = 5;
			this.pnlProperties.Controls.Add(this.lblProject);
			this.pnlProperties.Controls.Add(this.cboProject);
			this.pnlProperties.Controls.Add(this.lblTask);
			this.pnlProperties.Controls.Add(this.cboTask);
			this.pnlProperties.Controls.Add(this.lblStart);
			this.pnlProperties.Controls.Add(this.dtpStart);
			this.pnlProperties.Controls.Add(this.lblEnd);
			this.pnlProperties.Controls.Add(this.dtpEnd);
			this.pnlProperties.Controls.Add(this.lblNote);
			this.pnlProperties.Controls.Add(this.txtNote);
			// 
			// lblProject
			// 
			this.lblProject.Location = new System.Drawing.Point(8, 9);
			this.lblProject.Name = "lblProject";
			this.lblProject.Size = new System.Drawing.Size(50, 16);
			this.lblProject.TabIndex = 0;
			this.lblProject.Text = "Project:";
			// 
			// cboProject
			// 
			this.cboProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboProject.Location = new System.Drawing.Point(60, 6);
			this.cboProject.Name = "cboProject";
			this.cboProject.Size = new System.Drawing.Size(145, 21);
			this.cboProject.TabIndex = 1;
			this.cboProject.SelectedIndexChanged += new EventHandler(DoProjectChanged);
			// 
			// lblTask
			// 
			this.lblTask.Location = new System.Drawing.Point(8, 33);
			this.lblTask.Name = "lblTask";
			this.lblTask.Size = new System.Drawing.Size(50, 16);
			this.lblTask.TabIndex = 2;
			this.lblTask.Text = "Task:";
			// 
			// cboTask
			// 
			this.cboTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTask.Location = new System.Drawing.Point(60, 30);
			this.cboTask.Name = "cboTask";
			this.cboTask.Size = new System.Drawing.Size(145, 21);
			this.cboTask.TabIndex = 3;
			this.cboTask.SelectedIndexChanged += new EventHandler(DoTaskChanged);
			// 
			// lblStart
			// 
			this.lblStart.Location = new System.Drawing.Point(218, 9);
			this.lblStart.Name = "lblStart";
			this.lblStart.Size = new System.Drawing.Size(118, 16);
			this.lblStart.TabIndex = 4;
			this.lblStart.Text = "Start:";
			// 
			// dtpStart
			// 
			this.dtpStart.CustomFormat = "MMM d HH:mm";
			this.dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpStart.Location = new System.Drawing.Point(218, 30);
			this.dtpStart.Name = "dtpStart";
			this.dtpStart.Size = new System.Drawing.Size(118, 21);
			this.dtpStart.TabIndex = 5;
			this.dtpStart.ValueChanged += new EventHandler(DoStartChanged);
			// 
			// lblEnd
			// 
			this.lblEnd.Location = new System.Drawing.Point(348, 9);
			this.lblEnd.Name = "lblEnd";
			this.lblEnd.Size = new System.Drawing.Size(118, 16);
			this.lblEnd.TabIndex = 6;
			this.lblEnd.Text = "End:";
			// 
			// dtpEnd
			// 
			this.dtpEnd.CustomFormat = "MMM d HH:mm";
			this.dtpEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpEnd.Location = new System.Drawing.Point(348, 30);
			this.dtpEnd.Name = "dtpEnd";
			this.dtpEnd.Size = new System.Drawing.Size(118, 21);
			this.dtpEnd.TabIndex = 7;
			this.dtpEnd.ValueChanged += new EventHandler(DoEndChanged);
			// 
			// lblNote
			// 
			this.lblNote.Location = new System.Drawing.Point(550, 9);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(38, 16);
			this.lblNote.TabIndex = 8;
			this.lblNote.Text = "Note:";
			// 
			// txtNote
			// 
			this.txtNote.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtNote.Location = new System.Drawing.Point(590, 6);
			this.txtNote.Multiline = true;
			this.txtNote.Name = "txtNote";
			this.txtNote.Size = new System.Drawing.Size(202, 45);
			this.txtNote.TabIndex = 9;
			this.txtNote.TextChanged += new EventHandler(DoNoteChanged);
			// 
			// pnlButtons
			// 
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 522);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(800, 38);
			this.pnlButtons.TabIndex = 6;
			this.pnlButtons.Controls.Add(this.butPrint);
			this.pnlButtons.Controls.Add(this.butDelete);
			this.pnlButtons.Controls.Add(this.butOK);
			this.pnlButtons.Controls.Add(this.butCancel);
			// 
			// butPrint
			// 
			this.butPrint.Location = new System.Drawing.Point(6, 7);
			this.butPrint.Name = "butPrint";
			this.butPrint.Size = new System.Drawing.Size(75, 24);
			this.butPrint.TabIndex = 0;
			this.butPrint.Text = "Print";
			this.butPrint.Click += new EventHandler(DoPrint);
			// 
			// butDelete
			// 
			this.butDelete.Location = new System.Drawing.Point(87, 7);
			this.butDelete.Name = "butDelete";
			this.butDelete.Size = new System.Drawing.Size(75, 24);
			this.butDelete.TabIndex = 1;
			this.butDelete.Text = "Delete";
			this.butDelete.Click += new EventHandler(DoDelete);
			// 
			// butOK
			// 
			this.butOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Location = new System.Drawing.Point(638, 7);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(75, 24);
			this.butOK.TabIndex = 2;
			this.butOK.Text = "OK";
			this.butOK.Click += new EventHandler(DoOK);
			// 
			// butCancel
			// 
			this.butCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(719, 7);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(75, 24);
			this.butCancel.TabIndex = 3;
			this.butCancel.Text = "Cancel";
			// 
			// fclsHistory
			// 
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(800, 560);
			this.Controls.Add(this.pnlHistory);
			this.Controls.Add(this.pnlDays);
			this.Controls.Add(this.splProjects);
			this.Controls.Add(this.lvwProjects);
			this.Controls.Add(this.pnlProperties);
			this.Controls.Add(this.pnlButtons);
			this.Controls.Add(this.pnlTop);
			this.MinimizeBox = false;
			this.Name = "fclsHistory";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "History View";
			this.Shown += new EventHandler(DoLoad);
			this.FormClosing += new FormClosingEventHandler(DoClosing);
			this.ResumeLayout(false);
		}
		#endregion
		#region  Support Routines
		/// <summary>
		/// Reads the user's blocks of the shown days, keeping the edits and deletions made so far.
		/// </summary>
		private void LoadBlocks()
		{
			ctrlHistoryGrid grid = pnlHistory.Grid;
			grid.Days = cboView.SelectedIndex + 1;
			// The range ends on the chosen date: with 3 days and Wednesday chosen, FirstDay is
			// Wednesday minus 2 days, which is Monday.
			grid.FirstDay = cddDate.Date.AddDays(1 - grid.Days);
			// The previously selected block may not be in the new range, so the selection is
			// cleared and the panel emptied below.
			grid.SelectedBlock = null;

			ArrayList users = new ArrayList();
			users.Add(clsRaltato.User);
			m_alBlocks = new ArrayList();
			foreach(clsBlock b in clsRaltato.GetBlocks(users, new ArrayList(), grid.FirstDay, cddDate.Date))
			{
				if(m_htDeleted.ContainsKey(b.Id) == false)
				{
					// Giving back the edited object keeps the edits that were made before the date
					// or view changed, and the grid and BlockEdited keep working on that same
					// instance.
					m_alBlocks.Add(m_htChanged.ContainsKey(b.Id) ? m_htChanged[b.Id] : b);
				}
			}
			ShowBlocks();
			ShowProperties();
			pnlDays.Invalidate();
		}

		/// <summary>
		/// Lays the blocks out on the grid again and lists each project with its time in the shown
		/// days.
		/// </summary>
		private void ShowBlocks()
		{
			ctrlHistoryGrid grid = pnlHistory.Grid;
			// The grid gets a list of its own, so removing a block from m_alBlocks (as DoDelete
			// does) doesn't reach the grid until this runs again.
			grid.Blocks = new ArrayList(m_alBlocks);
			grid.LayoutBlocks();

			DateTime from = grid.FirstDay;
			// The end is the midnight after the last shown day: a first day of Monday 00:00 with 3
			// days gives Thursday 00:00.
			DateTime to = from.AddDays(grid.Days);
			ArrayList projects = new ArrayList();
			Hashtable times = new Hashtable();
			foreach(clsBlock b in m_alBlocks)
			{
				TimeSpan time = b.TimeWithin(from, to);
				// Only time that TimeWithin reports inside the shown days counts, so a block with
				// nothing inside the range adds no project line.
				if(time > TimeSpan.Zero)
				{
					// Projects are keyed by id and listed in the order they are first met. Blocks
					// of 1:00 and 0:30 on the same project give one line of 1:30.
					if(times.ContainsKey(b.Project.id) == false)
					{
						projects.Add(b.Project);
						times[b.Project.id] = TimeSpan.Zero;
					}
					times[b.Project.id] = (TimeSpan)times[b.Project.id] + time;
				}
			}

			lvwProjects.BeginUpdate();
			lvwProjects.Items.Clear();
			// The swatches are rebuilt along with the items: each item uses the image just added,
			// at index Count - 1.
			imlColors.Images.Clear();
			foreach(clsProject p in projects)
			{
				Bitmap swatch = new Bitmap(12, 12);
				using(Graphics g = Graphics.FromImage(swatch))
				{
					g.Clear(p.ReportColor);
					// The swatch is 12 by 12, the list's image size, and the frame runs from 0 to
					// 11 so that it lies inside the bitmap.
					g.DrawRectangle(Pens.Black, 0, 0, 11, 11);
				}
				imlColors.Images.Add(swatch);
				lvwProjects.Items.Add(new ListViewItem(new string[] { p.name, clsRaltato.FormatTime((TimeSpan)times[p.id]) }, imlColors.Images.Count - 1));
			}
			lvwProjects.EndUpdate();
		}

		/// <summary>
		/// Fills the properties panel with the selected block, or empties and disables it.
		/// </summary>
		private void ShowProperties()
		{
			clsBlock b = pnlHistory.Grid.SelectedBlock;
			// This flag stops the Changed handlers of the controls filled here from treating the
			// values being shown as user edits.
			m_bLoading = true;
			butDelete.Enabled = b != null;
			pnlProperties.Enabled = b != null;
			cboTask.Items.Clear();
			if(b == null)
			{
				cboProject.SelectedIndex = -1;
				txtNote.Text = "";
			}
			else
			{
				int i = cboProject.Items.IndexOf(b.Project);
				// A block whose project isn't in the list gets it appended, and Add returns the
				// new index to select.
				cboProject.SelectedIndex = i >= 0 ? i : cboProject.Items.Add(b.Project);
				// FillTasks reads the selected project, so it has to run after the project is
				// selected.
				FillTasks(b);
				dtpStart.Value = b.Start;
				dtpEnd.Value = b.End;
				txtNote.Text = b.Notes;
			}
			m_bLoading = false;
		}

		/// <summary>
		/// Lists "(none)" and the tasks of the block's project, and selects the block's task.
		/// </summary>
		private void FillTasks(clsBlock b)
		{
			cboTask.Items.Clear();
			cboTask.Items.Add("(none)");
			// "(none)" stays selected when the block has no task or when its task isn't among the
			// project's tasks; tasks are matched by Id.
			cboTask.SelectedIndex = 0;
			foreach(clsTask t in ((clsProject)cboProject.SelectedItem).Tasks)
			{
				int i = cboTask.Items.Add(t);
				if(b.Task != null && b.Task.Id == t.Id)
				{
					cboTask.SelectedIndex = i;
				}
			}
		}

		private void BlockEdited(clsBlock b)
		{
			// Entries are keyed by id, so editing the same block again overwrites its entry, and
			// DoOK saves each block once.
			m_htChanged[b.Id] = b;
			ShowBlocks();
		}

		private void ApplyZoom()
		{
			ctrlHistoryGrid grid = pnlHistory.Grid;
			// An entry of "200%" gives an HourHeight of 200.
			grid.HourHeight = int.Parse(cboZoom.SelectedItem.ToString().TrimEnd('%'));
			// The grid is made tall enough to reach the y of 24:00 plus one pixel, so that the
			// line at that y is inside it.
			grid.Height = grid.TimeToY(TimeSpan.FromHours(24)) + 1;
			grid.LayoutBlocks();
		}

		/// <summary>
		/// Scrolls to the earliest time of day that a block is shown at, or to 8:00 without blocks.
		/// </summary>
		private void ScrollToBlocks()
		{
			ctrlHistoryGrid grid = pnlHistory.Grid;
			// With blocks present the search starts at the grid's bottom, so any block lowers it;
			// with none, the start is the y of 8:00.
			int y = grid.Blocks.Count > 0 ? grid.Height : grid.TimeToY(TimeSpan.FromHours(8));
			foreach(clsBlock b in grid.Blocks)
			{
				foreach(Rectangle r in b.Bounds.Rectangles)
				{
					y = Math.Min(y, r.Y);
				}
			}
			// This leaves a 20 px margin above, never below 0: a top at 700 scrolls to 680, and a
			// top at 10 scrolls to 0.
			pnlHistory.AutoScrollPosition = new Point(0, Math.Max(y - 20, 0));
		}
		#endregion
		#region Control Events
		private void DoLoad(object sender, EventArgs e)
		{
			// This runs on Shown, after the constructor has loaded and laid out the blocks.
			ScrollToBlocks();
		}

		private void DoDateChanged(object sender, EventArgs e)
		{
			LoadBlocks();
			ScrollToBlocks();
		}

		private void DoViewChanged(object sender, EventArgs e)
		{
			if(m_bLoading) return;
			LoadBlocks();
			ScrollToBlocks();
		}

		private void DoZoomChanged(object sender, EventArgs e)
		{
			if(m_bLoading) return;
			// Zoom changes only the scale, so the blocks are laid out again without being
			// reloaded.
			ApplyZoom();
			ScrollToBlocks();
		}

		private void DoShowNotesChanged(object sender, EventArgs e)
		{
			// This is stored at once, while DoClosing stores the view and zoom.
			clsRaltato.Settings.HistoryShowNotes = chkShowNotes.Checked;
			pnlHistory.Grid.Invalidate();
		}

		private void DoShowPropertiesChanged(object sender, EventArgs e)
		{
			clsRaltato.Settings.HistoryShowBlockProperties = chkShowProperties.Checked;
			pnlProperties.Visible = chkShowProperties.Checked;
		}

		/// <summary>
		/// The date above each of the grid's columns.
		/// </summary>
		private void DoPaintDays(object sender, PaintEventArgs e)
		{
			ctrlHistoryGrid grid = pnlHistory.Grid;
			for(int d = 0; d < grid.Days; d++)
			{
				// Day d's column starts after the ruler at RulerWidth + d * DayWidth; the label is
				// inset 4 px on each side and 3 px from the top.
				int x = ctrlHistoryGrid.RulerWidth + d * grid.DayWidth;
				e.Graphics.DrawLine(SystemPens.ControlDark, x, 0, x, pnlDays.Height);
				e.Graphics.DrawString(grid.FirstDay.AddDays(d).ToString("ddd, MMM d"), pnlDays.Font, SystemBrushes.ControlText, new RectangleF(x + 4, 3, grid.DayWidth - 8, pnlDays.Height - 3));
			}
		}

		private void DoDaysResize(object sender, EventArgs e)
		{
			// The headers are redrawn so that they follow the grid's column positions.
			pnlDays.Invalidate();
		}

		private void DoSelectedBlockChanged(object sender, EventArgs e)
		{
			ShowProperties();
		}

		private void DoGridBlockChanged(object sender, EventArgs e)
		{
			// The grid has moved or resized the selected block, so the block is recorded and the
			// panel refreshed to show its new times.
			BlockEdited(pnlHistory.Grid.SelectedBlock);
			ShowProperties();
		}

		/// <summary>
		/// Another project takes the block off its task.
		/// </summary>
		private void DoProjectChanged(object sender, EventArgs e)
		{
			if(m_bLoading) return;
			clsBlock b = pnlHistory.Grid.SelectedBlock;
			b.Project = (clsProject)cboProject.SelectedItem;
			// The old task belongs to the previous project.
			b.Task = null;
			// Without the flag, FillTasks selecting "(none)" would run DoTaskChanged and
			// BlockEdited a second time.
			m_bLoading = true;
			FillTasks(b);
			m_bLoading = false;
			BlockEdited(b);
		}

		private void DoTaskChanged(object sender, EventArgs e)
		{
			if(m_bLoading) return;
			clsBlock b = pnlHistory.Grid.SelectedBlock;
			// "(none)" is a string, so the as cast turns it into no task.
			b.Task = cboTask.SelectedItem as clsTask;
			BlockEdited(b);
		}

		private void DoStartChanged(object sender, EventArgs e)
		{
			if(m_bLoading) return;
			clsBlock b = pnlHistory.Grid.SelectedBlock;
			// The start can't pass the end: choosing 18:00 for a block ending at 17:00 sets the
			// start to 17:00.
			b.Start = dtpStart.Value < b.End ? dtpStart.Value : b.End;
			BlockEdited(b);
		}

		/// <summary>
		/// A new end stops a running block, so that its end is written.
		/// </summary>
		private void DoEndChanged(object sender, EventArgs e)
		{
			if(m_bLoading) return;
			clsBlock b = pnlHistory.Grid.SelectedBlock;
			// The end is held at or after the start in the same way.
			b.End = dtpEnd.Value > b.Start ? dtpEnd.Value : b.Start;
			b.Running = false;
			BlockEdited(b);
		}

		private void DoNoteChanged(object sender, EventArgs e)
		{
			if(m_bLoading) return;
			clsBlock b = pnlHistory.Grid.SelectedBlock;
			b.Notes = txtNote.Text;
			BlockEdited(b);
		}

		private void DoDelete(object sender, EventArgs e)
		{
			clsBlock b = pnlHistory.Grid.SelectedBlock;
			m_htDeleted[b.Id] = b;
			// The block is removed from the changed set so that DoOK never saves a block it
			// deletes, and the two tables stay disjoint.
			m_htChanged.Remove(b.Id);
			m_alBlocks.Remove(b);
			// The Delete button is enabled only when a block is selected (see ShowProperties), so
			// b is set here.
			pnlHistory.Grid.SelectedBlock = null;
			ShowBlocks();
			ShowProperties();
		}

		private void DoPrint(object sender, EventArgs e)
		{
			try
			{
				new clsHistoryDocument(pnlHistory.Grid).Print();
			}
			catch(System.Drawing.Printing.InvalidPrinterException ex)
			{
				// Only a printer error is reported; any other exception goes on to the caller.
				MessageBox.Show(ex.Message, "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Writes the deletions and edits; the button's DialogResult then closes the window.
		/// </summary>
		private void DoOK(object sender, EventArgs e)
		{
			// The deletions are written first and the saves after them. Both run before the
			// button's DialogResult closes the form.
			foreach(clsBlock b in m_htDeleted.Values)
			{
				b.Delete();
			}
			foreach(clsBlock b in m_htChanged.Values)
			{
				b.Save();
			}
		}

		/// <summary>
		/// Keeps the window's place, size, splitter, view and zoom for the next time.
		/// </summary>
		private void DoClosing(object sender, FormClosingEventArgs e)
		{
			// The place and size are stored only for a normal window, so that a maximized or
			// minimized window doesn't replace the saved bounds.
			if(this.WindowState == FormWindowState.Normal)
			{
				clsRaltato.Settings.HistoryWindowLocation = this.Location;
				clsRaltato.Settings.HistoryWindowSize = this.Size;
			}
			clsRaltato.Settings.HistorySplitterPosition = lvwProjects.Width;
			clsRaltato.Settings.HistoryView = cboView.SelectedIndex + 1;
			// HourHeight is the zoom percent, because ApplyZoom set it from that number, so the
			// constructor can turn it back into a list entry.
			clsRaltato.Settings.HistoryZoomLevel = pnlHistory.Grid.HourHeight;
		}
		#endregion
	}
}
