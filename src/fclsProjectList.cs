/*
 * Runs the main window of a project time tracker. Main upgrades settings, handles first run,
 * connects to the database and logs in, then builds this form and fills it with projects, time
 * totals and report templates before starting a message loop that has no main form. The list view
 * lvwProjects shows projects and tasks. Every menu item, toolbar button and tray item goes to a
 * handler that changes the shared state in clsRaltato (ActiveProject, ActiveTask, Paused) and then
 * calls UpdateStatusBar and UpdateToolBar to bring the controls back in line. A one-second timer
 * repaints running times, polls for outside changes and watches idle time. Renaming uses a text
 * box laid over the row, and opening a menu, deactivating the window or clicking the status bar
 * commits a pending rename.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Configuration;

namespace Raltato
{
	/// <summary>
	/// Main is the static entry point and creates the only instance it uses. The static fields
	/// below would be shared by any further instance.
	/// </summary>
	public class fclsProjectList : System.Windows.Forms.Form
	{
		/// <summary>
		/// Number of timer ticks between update polls. OnTick polls only when m_tickCount is
		/// greater than this value, so with the 1000 ms timer the poll runs on every eleventh tick,
		/// not every tenth.
		/// </summary>
		private const int CHECK_FOR_UPDATE_TIME = 10;
		/// <summary>
		/// VerifyClose calls WaitOne on this mutex as the last step of an accepted close, so the
		/// close does not finish until the mutex can be acquired.
		/// </summary>
		private static Mutex m_mutUpdating = new Mutex();
		/// <summary>
		/// Ticks counted since the last poll cycle. OnTick increments it on every tick and sets it
		/// back to zero once it passes CHECK_FOR_UPDATE_TIME.
		/// </summary>
		private static int m_tickCount = 0;
		private const int WM_LBUTTONDOWN = 0x0201 ;  
		private const int WM_RBUTTONDOWN = 0x0204 ;  
		/// <summary>
		/// Row whose name txtEdit is editing. DoRenameProject sets it and DoAcceptEdit reads it. It
		/// keeps its last value after an edit ends, so it only means something while
		/// lvwProjects.InEdit is true.
		/// </summary>
		private System.Windows.Forms.ListViewItem m_lviInEdit;
		/// <summary>
		/// True while the idle dialog opened from OnTick is showing. Timer ticks keep arriving
		/// during that modal dialog, and this flag stops them from opening a second one.
		/// </summary>
		private bool IdleFired;

		#region Private Members

		/// <summary>
		/// Owns the main menu and the tooltip, so Dispose releases them through this container.
		/// </summary>
		private System.ComponentModel.IContainer components;

		// Form controls
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuFilePunchOut;
		private System.Windows.Forms.MenuItem mnuFilePause;
		private System.Windows.Forms.MenuItem mnuFileTimesheet;
		private System.Windows.Forms.MenuItem mnuFileHistory;
		private System.Windows.Forms.MenuItem mnuFileClients;
		private System.Windows.Forms.MenuItem mnuFileAdmin;
		private System.Windows.Forms.MenuItem mnuFileOptions;
		private System.Windows.Forms.MenuItem mnuFileSeperator1;
		private System.Windows.Forms.MenuItem mnuFileSeperator2;
		private System.Windows.Forms.MenuItem mnuFileSeperator3;
		private System.Windows.Forms.MenuItem mnuFileExit;
		private System.Windows.Forms.MenuItem mnuProjects;
		private System.Windows.Forms.MenuItem mnuProjectsAdd;
		private System.Windows.Forms.MenuItem mnuProjectsReactivate;
		private System.Windows.Forms.MenuItem mnuProjectsSeparator1;
		private System.Windows.Forms.MenuItem mnuProjectsSelect;
		private System.Windows.Forms.MenuItem mnuProjectsDelete;
		private System.Windows.Forms.MenuItem mnuProjectsSetInactive;
		private System.Windows.Forms.MenuItem mnuProjectsRename;
		private System.Windows.Forms.MenuItem mnuProjectsSeparator2;
		private System.Windows.Forms.MenuItem mnuProjectsSeparator3;
		private System.Windows.Forms.MenuItem mnuProjectsProperties;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpIntroduction;
		private System.Windows.Forms.MenuItem mnuHelpAdvanced;
		private System.Windows.Forms.MenuItem mnuHelpSearch;
		private System.Windows.Forms.MenuItem mnuHelpSeperator;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.ContextMenu cxtProject;
		private System.Windows.Forms.MenuItem mnuContextSelect;
		private System.Windows.Forms.MenuItem mnuContextSeperator1;
		private System.Windows.Forms.MenuItem mnuContextInactive;
		private System.Windows.Forms.MenuItem mnuContextDelete;
		private System.Windows.Forms.MenuItem mnuContextRename;
		private System.Windows.Forms.MenuItem mnuContextSeperator2;
		private System.Windows.Forms.MenuItem mnuContextProperties;
		private System.Windows.Forms.MenuItem mnuContextAdd;
		/// <summary>
		/// UpdateStatusBar rewrites its tooltip text on every tick, its menu is rebuilt on every
		/// opening, and a double-click restores the hidden window.
		/// </summary>
		private ctrlNotifyIcon icnSystemTray;
		private System.Windows.Forms.ContextMenu cxtSystemTray;
		/// <summary>
		/// Public so that Main can set the column width, AutoSort and the rows before the form is
		/// shown.
		/// </summary>
		public  ctrlProjectListView lvwProjects;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.StatusBar barStatus;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Hidden text box used as the rename editor. DoRenameProject positions it over a row and
		/// shows it, and DoAcceptEdit or DoCancelEdit hides it again.
		/// </summary>
		private System.Windows.Forms.TextBox txtEdit;
		private System.Windows.Forms.MenuItem mnuFileNote;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem mnuContextAddTask;
		private System.Windows.Forms.MenuItem mnuProjectAddTask;
		private System.Windows.Forms.StatusBarPanel barPanel;

		/// <summary>
		/// Main sets this from clsRaltato.GetTemplates. UpdateReportMenu sorts it in place and adds
		/// one Report menu item per entry, so an item's Index is also its position in this list,
		/// which is how DoReport finds the template.
		/// </summary>
		public ArrayList ReportTemplates;
		private System.Windows.Forms.MenuItem mnuReport;
		private ctrlToolBar pnlToolbar;
		private ctrlToolBarButton tlbtnStart;
		private ctrlToolBarButton tlbtnStop;
		private ctrlToolBarButton tlbtnPause;
		private ctrlToolBarButton tlbtnProject;
		private ctrlToolBarButton tlbtnTask;
		private ctrlToolBarButton tlbtnNote;
		private ctrlToolBarButton tlbtnCalendar;
		private ctrlToolBarButton tlbtnHistory;
		private ctrlToolBarSeparator tlsep1;
		private ctrlToolBarSeparator tlsep2;
		private ctrlToolBarSeparator tlsep3;
		/// <summary>
		/// Ticks once a second while the form exists and drives OnTick.
		/// </summary>
		private System.Windows.Forms.Timer tmrSecondTick;

		#endregion

		#region Constructor

		/// <summary>
		/// The form can only be built once a user is logged in, because Initialize and UpdateForm
		/// both reach PopulateToolBar, which reads clsRaltato.User. Main creates the form only
		/// after Login succeeds.
		/// </summary>
		public fclsProjectList()
		{
			//
			// Required for Windows Form Designer support
			//
			Initialize();

			lvwProjects.CheckCurrent = true;
			lvwProjects.AllowReorder = true;
			UpdateForm();

			// Start up internal timer.
			tmrSecondTick.Enabled = true;
			// The timer starts before Main fills the list. PopulateProjectList stops it and starts
			// it again around each rebuild.
			tmrSecondTick.Start();
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Clean up any resources being used. Exit app on form dispose.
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
			// Don't wait for other forms...kill 'em all!
			System.Windows.Forms.Application.Exit();
		}


		#endregion

		#region Private Methods

		/// <summary>
		/// Builds every control and menu and wires their events. It also refills the static
		/// ctrlToolBarButton.ToolBarButtons list and calls PopulateToolBar, so clsRaltato.Settings
		/// and clsRaltato.User must be ready when the constructor runs.
		/// </summary>
		private void Initialize()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fclsProjectList));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.mnuMain = new System.Windows.Forms.MainMenu(this.components);
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuFilePunchOut = new System.Windows.Forms.MenuItem();
			this.mnuFilePause = new System.Windows.Forms.MenuItem();
			this.mnuFileNote = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnuFileTimesheet = new System.Windows.Forms.MenuItem();
			this.mnuFileHistory = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuFileClients = new System.Windows.Forms.MenuItem();
			this.mnuFileAdmin = new System.Windows.Forms.MenuItem();
			this.mnuFileOptions = new System.Windows.Forms.MenuItem();
			this.mnuFileSeperator1 = new System.Windows.Forms.MenuItem();
			this.mnuFileSeperator2 = new System.Windows.Forms.MenuItem();
			this.mnuFileSeperator3 = new System.Windows.Forms.MenuItem();
			this.mnuFileExit = new System.Windows.Forms.MenuItem();
			this.mnuProjects = new System.Windows.Forms.MenuItem();
			this.mnuProjectsAdd = new System.Windows.Forms.MenuItem();
			this.mnuProjectsReactivate = new System.Windows.Forms.MenuItem();
			this.mnuProjectsSeparator1 = new System.Windows.Forms.MenuItem();
			this.mnuProjectsSelect = new System.Windows.Forms.MenuItem();
			this.mnuProjectsSetInactive = new System.Windows.Forms.MenuItem();
			this.mnuProjectsDelete = new System.Windows.Forms.MenuItem();
			this.mnuProjectsRename = new System.Windows.Forms.MenuItem();
			this.mnuProjectAddTask = new System.Windows.Forms.MenuItem();
			this.mnuProjectsSeparator2 = new System.Windows.Forms.MenuItem();
			this.mnuProjectsSeparator3 = new System.Windows.Forms.MenuItem();
			this.mnuProjectsProperties = new System.Windows.Forms.MenuItem();
			this.mnuReport = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpIntroduction = new System.Windows.Forms.MenuItem();
			this.mnuHelpAdvanced = new System.Windows.Forms.MenuItem();
			this.mnuHelpSearch = new System.Windows.Forms.MenuItem();
			this.mnuHelpSeperator = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.cxtProject = new System.Windows.Forms.ContextMenu();
			this.mnuContextAdd = new System.Windows.Forms.MenuItem();
			this.mnuContextSelect = new System.Windows.Forms.MenuItem();
			this.mnuContextSeperator1 = new System.Windows.Forms.MenuItem();
			this.mnuContextInactive = new System.Windows.Forms.MenuItem();
			this.mnuContextDelete = new System.Windows.Forms.MenuItem();
			this.mnuContextRename = new System.Windows.Forms.MenuItem();
			this.mnuContextAddTask = new System.Windows.Forms.MenuItem();
			this.mnuContextSeperator2 = new System.Windows.Forms.MenuItem();
			this.mnuContextProperties = new System.Windows.Forms.MenuItem();
			this.tmrSecondTick = new System.Windows.Forms.Timer();
			this.cxtSystemTray = new System.Windows.Forms.ContextMenu();
			this.barStatus = new System.Windows.Forms.StatusBar();
			this.barPanel = new System.Windows.Forms.StatusBarPanel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.txtEdit = new System.Windows.Forms.TextBox();
			this.pnlToolbar = new ctrlToolBar();
			this.tlbtnStart = new ctrlToolBarButton();
			this.tlbtnStop = new ctrlToolBarButton();
			this.tlbtnPause = new ctrlToolBarButton();
			this.tlbtnProject = new ctrlToolBarButton();
			this.tlbtnTask = new ctrlToolBarButton();
			this.tlbtnNote = new ctrlToolBarButton();
			this.tlbtnCalendar = new ctrlToolBarButton();
			this.tlbtnHistory = new ctrlToolBarButton();
			this.lvwProjects = new ctrlProjectListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.icnSystemTray = new ctrlNotifyIcon();
			((System.ComponentModel.ISupportInitialize)(this.barPanel)).BeginInit();
			this.pnlToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuFile,
																					 this.mnuProjects,
																					 this.mnuReport,
																					 this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			// The first entry of the File menu is mnuProjectsSelect, so Start appears under File
			// despite the field's name. Each Index set below matches the item's position in its
			// AddRange array.
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuProjectsSelect,
																					this.mnuFilePunchOut,
																					this.mnuFilePause,
																					this.mnuFileSeperator1,
																					this.mnuFileNote,
																					this.menuItem6,
																					this.mnuFileTimesheet,
																					this.mnuFileHistory,
																					this.mnuFileSeperator2,
																					this.mnuFileClients,
																					this.menuItem1,
																					this.mnuFileAdmin,
																					this.mnuFileOptions,
																					this.mnuFileSeperator3,
																					this.mnuFileExit});
			this.mnuFile.Text = "&File";
			// Opening File first commits any pending rename and then sets which items are enabled
			// and visible.
			this.mnuFile.Popup += new System.EventHandler(this.OnFileMenuPopup);
			// 
			// mnuProjectsSelect
			// 
			this.mnuProjectsSelect.Index = 0;
			this.mnuProjectsSelect.Text = "&Start";
			this.mnuProjectsSelect.Click += new System.EventHandler(this.DoSelectProject);
			// 
			// mnuFilePunchOut
			// 
			this.mnuFilePunchOut.Enabled = false;
			this.mnuFilePunchOut.Index = 1;
			this.mnuFilePunchOut.Text = "S&top";
			this.mnuFilePunchOut.Click += new System.EventHandler(this.DoPunchOut);
			// 
			// mnuFilePause
			// 
			this.mnuFilePause.Enabled = false;
			this.mnuFilePause.Index = 2;
			this.mnuFilePause.Text = "&Pause";
			this.mnuFilePause.Click += new System.EventHandler(this.DoPause);
			// 
			// mnuFileSeperator1
			// 
			this.mnuFileSeperator1.Index = 3;
			this.mnuFileSeperator1.Text = "-";
			// 
			// mnuFileNote
			// 
			this.mnuFileNote.Enabled = false;
			this.mnuFileNote.Index = 4;
			this.mnuFileNote.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.mnuFileNote.Text = "Record &Note...";
			this.mnuFileNote.Click += new System.EventHandler(this.DoRecordNote);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 5;
			this.menuItem6.Text = "-";
			// 
			// mnuFileTimesheet
			// 
			this.mnuFileTimesheet.Index = 6;
			this.mnuFileTimesheet.Text = "Calendar &View...";
			this.mnuFileTimesheet.Click += new System.EventHandler(this.DoViewTotals);
			// 
			// mnuFileHistory
			// 
			this.mnuFileHistory.Index = 7;
			this.mnuFileHistory.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
			this.mnuFileHistory.Text = "&History View...";
			this.mnuFileHistory.Click += new System.EventHandler(this.DoHistory);
			// 
			// mnuFileSeperator2
			// 
			this.mnuFileSeperator2.Index = 8;
			this.mnuFileSeperator2.Text = "-";
			// 
			// mnuFileClients
			// 
			this.mnuFileClients.Index = 9;
			this.mnuFileClients.Text = "Client &List...";
			this.mnuFileClients.Click += new System.EventHandler(this.DoClients);
			this.mnuFileClients.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 10;
			this.menuItem1.Text = "-";
			// 
			// mnuFileAdmin
			// 
			this.mnuFileAdmin.Index = 11;
			this.mnuFileAdmin.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftA;
			this.mnuFileAdmin.Text = "&Administration...";
			// Hidden at first. OnFileMenuPopup decides on each opening whether an administrator on
			// a Sql database sees it.
			this.mnuFileAdmin.Visible = false;
			this.mnuFileAdmin.Click += new System.EventHandler(this.DoAdministration);
			// 
			// mnuFileOptions
			// 
			this.mnuFileOptions.Index = 12;
			this.mnuFileOptions.Text = "&Configuration...";
			this.mnuFileOptions.Click += new System.EventHandler(this.DoOptions);
			// 
			// mnuFileSeperator3
			// 
			this.mnuFileSeperator3.Index = 13;
			this.mnuFileSeperator3.Text = "-";
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Index = 14;
			this.mnuFileExit.Text = "E&xit";
			this.mnuFileExit.Click += new System.EventHandler(this.DoExit);
			// 
			// mnuProjects
			// 
			this.mnuProjects.Index = 1;
			this.mnuProjects.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuProjectsAdd,
																						this.mnuProjectsDelete,
																						this.mnuProjectsRename,
																						this.mnuProjectAddTask,
																						this.mnuProjectsSeparator3,
																						this.mnuProjectsSetInactive,
																						this.mnuProjectsReactivate,
																						this.mnuProjectsSeparator2,
																						this.mnuProjectsProperties});
			this.mnuProjects.Text = "&Project";
			this.mnuProjects.Popup += new System.EventHandler(this.OnProjectMenuPopup);
			// 
			// mnuProjectsAdd
			// 
			this.mnuProjectsAdd.Index = 0;
			this.mnuProjectsAdd.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.mnuProjectsAdd.Text = "&Add...";
			this.mnuProjectsAdd.Click += new System.EventHandler(this.DoAddProject);
			// 
			// mnuProjectsDelete
			// 
			this.mnuProjectsDelete.Index = 1;
			this.mnuProjectsDelete.Text = "&Delete";
			this.mnuProjectsDelete.Click += new System.EventHandler(this.DoDeleteProject);
			// 
			// mnuProjectsRename
			// 
			this.mnuProjectsRename.Index = 2;
			this.mnuProjectsRename.Text = "Re&name";
			this.mnuProjectsRename.Click += new System.EventHandler(this.DoRenameProject);
			// 
			// mnuProjectAddTask
			// 
			this.mnuProjectAddTask.Enabled = false;
			this.mnuProjectAddTask.Index = 3;
			this.mnuProjectAddTask.Text = "Add &Task";
			this.mnuProjectAddTask.Click += new System.EventHandler(this.DoAddTask);
			// 
			// mnuProjectsSeparator3
			// 
			this.mnuProjectsSeparator3.Index = 4;
			this.mnuProjectsSeparator3.Text = "-";
			// 
			// mnuProjectsSetInactive
			// 
			this.mnuProjectsSetInactive.Index = 5;
			this.mnuProjectsSetInactive.Text = "&Hide";
			this.mnuProjectsSetInactive.Click += new System.EventHandler(this.DoHideProject);
			// 
			// mnuProjectsReactivate
			// 
			this.mnuProjectsReactivate.Index = 6;
			this.mnuProjectsReactivate.Text = "&Reveal...";
			this.mnuProjectsReactivate.Click += new System.EventHandler(this.DoReactivateProjects);
			// 
			// mnuProjectsSeparator2
			// 
			this.mnuProjectsSeparator2.Index = 7;
			this.mnuProjectsSeparator2.Text = "-";
			// 
			// mnuProjectsProperties
			// 
			this.mnuProjectsProperties.Index = 8;
			this.mnuProjectsProperties.Text = "&Properties...";
			this.mnuProjectsProperties.Click += new System.EventHandler(this.DoProjectProperties);
			// 
			// mnuReport
			// 
			this.mnuReport.Index = 2;
			this.mnuReport.Text = "&Report";
			// Report and Help have no enabling logic of their own. Their Popup handler only
			// commits a pending rename when either menu opens.
			this.mnuReport.Popup += new System.EventHandler(this.DoAcceptEdit);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 3;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpIntroduction,
																					this.mnuHelpAdvanced,
																					this.mnuHelpSearch,
																					this.mnuHelpSeperator,
																					this.mnuHelpAbout});
			this.mnuHelp.Text = "&Help";
			this.mnuHelp.Popup += new System.EventHandler(this.DoAcceptEdit);
			// 
			// mnuHelpIntroduction
			// 
			this.mnuHelpIntroduction.Enabled = true;
			this.mnuHelpIntroduction.Index = 0;
			this.mnuHelpIntroduction.Text = "&Raltato Home Page";
			this.mnuHelpIntroduction.Click += new System.EventHandler(this.DoHelp);
			// 
			// mnuHelpAdvanced
			// 
			this.mnuHelpAdvanced.Enabled = true;
			this.mnuHelpAdvanced.Index = 1;
			this.mnuHelpAdvanced.Text = "Raltato &Support Page";
			this.mnuHelpAdvanced.Click += new System.EventHandler(this.DoHelp);
			// 
			// mnuHelpSearch
			// 
			this.mnuHelpSearch.Enabled = true;
			this.mnuHelpSearch.Index = 2;
			this.mnuHelpSearch.Text = "&Online Forum";
			this.mnuHelpSearch.Click += new System.EventHandler(this.DoHelp);
			// 
			// mnuHelpSeperator
			// 
			this.mnuHelpSeperator.Index = 3;
			this.mnuHelpSeperator.Text = "-";
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Index = 4;
			this.mnuHelpAbout.Text = "About &Raltato...";
			this.mnuHelpAbout.Click += new System.EventHandler(this.DoAbout);
			// 
			// cxtProject
			// 
			this.cxtProject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuContextAdd,
																					   this.mnuContextSelect,
																					   this.mnuContextSeperator1,
																					   this.mnuContextInactive,
																					   this.mnuContextDelete,
																					   this.mnuContextRename,
																					   this.mnuContextAddTask,
																					   this.mnuContextSeperator2,
																					   this.mnuContextProperties});
			// OnContextPopup clears this menu and re-adds only the items that suit the selection
			// and the user's rights. The array above is only the pool of items it draws from.
			this.cxtProject.Popup += new System.EventHandler(this.OnContextPopup);
			// 
			// mnuContextAdd
			// 
			this.mnuContextAdd.Index = 0;
			this.mnuContextAdd.Text = "&Add Project...";
			this.mnuContextAdd.Click += new System.EventHandler(this.DoAddProject);
			// 
			// mnuContextSelect
			// 
			this.mnuContextSelect.DefaultItem = true;
			this.mnuContextSelect.Index = 1;
			this.mnuContextSelect.Text = "&Start";
			this.mnuContextSelect.Click += new System.EventHandler(this.DoSelectProject);
			// 
			// mnuContextSeperator1
			// 
			this.mnuContextSeperator1.Index = 2;
			this.mnuContextSeperator1.Text = "-";
			// 
			// mnuContextInactive
			// 
			this.mnuContextInactive.Index = 3;
			this.mnuContextInactive.Text = "&Hide";
			this.mnuContextInactive.Click += new System.EventHandler(this.DoHideProject);
			// 
			// mnuContextDelete
			// 
			this.mnuContextDelete.Index = 4;
			this.mnuContextDelete.Text = "&Delete";
			this.mnuContextDelete.Click += new System.EventHandler(this.DoDeleteProject);
			// 
			// mnuContextRename
			// 
			this.mnuContextRename.Index = 5;
			this.mnuContextRename.Text = "Re&name";
			this.mnuContextRename.Click += new System.EventHandler(this.DoRenameProject);
			// 
			// mnuContextAddTask
			// 
			this.mnuContextAddTask.Index = 6;
			this.mnuContextAddTask.Text = "Add &Task";
			this.mnuContextAddTask.Click += new System.EventHandler(this.DoAddTask);
			// 
			// mnuContextSeperator2
			// 
			this.mnuContextSeperator2.Index = 7;
			this.mnuContextSeperator2.Text = "-";
			// 
			// mnuContextProperties
			// 
			this.mnuContextProperties.Index = 8;
			this.mnuContextProperties.Text = "&Properties...";
			this.mnuContextProperties.Click += new System.EventHandler(this.DoProjectProperties);
			// 
			// tmrSecondTick
			// 
			this.tmrSecondTick.Interval = 1000;
			this.tmrSecondTick.Tick += new System.EventHandler(this.OnTick);
			// 
			// cxtSystemTray
			// 
			this.cxtSystemTray.Popup += new System.EventHandler(this.OnSystemTrayMenuPopup);
			// 
			// barStatus
			// 
			this.barStatus.Location = new System.Drawing.Point(0, 189);
			this.barStatus.Name = "barStatus";
			this.barStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.barPanel});
			this.barStatus.ShowPanels = true;
			this.barStatus.Size = new System.Drawing.Size(308, 24);
			this.barStatus.SizingGrip = false;
			this.barStatus.TabIndex = 4;
			// Clicking the status bar commits a pending rename, the same as deactivating the form.
			this.barStatus.Click += new System.EventHandler(this.DoAcceptEdit);
			// 
			// barPanel
			// 
			this.barPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.barPanel.Name = "barPanel";
			// Matches the text UpdateStatusBar writes when no project is active.
			this.barPanel.Text = "Stopped";
			this.barPanel.Width = 308;
			// 
			// txtEdit
			// 
			this.txtEdit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtEdit.Location = new System.Drawing.Point(192, 160);
			this.txtEdit.Name = "txtEdit";
			this.txtEdit.Size = new System.Drawing.Size(100, 20);
			this.txtEdit.TabIndex = 5;
			// Stays hidden until DoRenameProject shows it over a row.
			this.txtEdit.Visible = false;
			this.txtEdit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnEditControlKeyPress);
			// 
			// pnlToolbar
			// 
			this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlToolbar.Location = new System.Drawing.Point(0, 0);
			this.pnlToolbar.Name = "pnlToolbar";
			this.pnlToolbar.Size = new System.Drawing.Size(308, 55);
			this.pnlToolbar.TabIndex = 6;
			// 
			// tlbtnStart
			// 
			ctrlToolBarButton.ToolBarButtons = new System.Collections.ArrayList();
			this.tlbtnStart.Name = "tlbtnStart";
			this.tlbtnStart.Size = new System.Drawing.Size(50, 53);
			this.tlbtnStart.TabIndex = 0;
			this.tlbtnStart.Image = global::Raltato.Properties.Resources.start;
			this.tlbtnStart.DisabledImage = global::Raltato.Properties.Resources.start_disabled;
			this.tlbtnStart.Label = "Start";
			// Start stays disabled until UpdateToolBar sees exactly one selected row.
			this.tlbtnStart.Enabled = false;
			this.tlbtnStart.OnClick += new System.EventHandler(this.DoSelectProject);
			this.tlbtnStart.Order = clsRaltato.Settings.StartButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnStart);
			// 
			// tlbtnStop
			// 
			this.tlbtnStop.Name = "tlbtnStop";
			this.tlbtnStop.Size = new System.Drawing.Size(50, 53);
			this.tlbtnStop.TabIndex = 0;
			this.tlbtnStop.Image = global::Raltato.Properties.Resources.stop;
			this.tlbtnStop.DisabledImage = global::Raltato.Properties.Resources.stop_on;
			this.tlbtnStop.Label = "Stop";
			this.tlbtnStop.Enabled = false;
			this.tlbtnStop.OnClick += new System.EventHandler(this.DoPunchOut);
			this.tlbtnStop.Order = clsRaltato.Settings.StopButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnStop);
			// 
			// tlbtnPause
			// 
			this.tlbtnPause.Name = "tlbtnPause";
			this.tlbtnPause.Size = new System.Drawing.Size(50, 53);
			this.tlbtnPause.TabIndex = 0;
			this.tlbtnPause.Image = global::Raltato.Properties.Resources.pause;
			this.tlbtnPause.DisabledImage = global::Raltato.Properties.Resources.pause_disabled;
			this.tlbtnPause.Label = "Pause";
			this.tlbtnPause.Enabled = false;
			this.tlbtnPause.OnClick += new System.EventHandler(this.DoPause);
			this.tlbtnPause.Order = clsRaltato.Settings.PauseButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnPause);
			// 
			// tlbtnProject
			// 
			this.tlbtnProject.Name = "tlbtnProject";
			this.tlbtnProject.Size = new System.Drawing.Size(70, 53);
			this.tlbtnProject.TabIndex = 0;
			this.tlbtnProject.Image = global::Raltato.Properties.Resources.project;
			this.tlbtnProject.Label = "Add Project";
			this.tlbtnProject.Enabled = true;
			this.tlbtnProject.OnClick += new System.EventHandler(this.DoAddProject);
			this.tlbtnProject.Order = clsRaltato.Settings.ProjectButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnProject);
			// 
			// tlbtnTask
			// 
			this.tlbtnTask.Name = "tlbtnTask";
			this.tlbtnTask.Size = new System.Drawing.Size(60, 53);
			this.tlbtnTask.TabIndex = 0;
			this.tlbtnTask.Image = global::Raltato.Properties.Resources.task;
			this.tlbtnTask.DisabledImage = global::Raltato.Properties.Resources.task_disabled;
			this.tlbtnTask.Label = "Add Task";
			this.tlbtnTask.Enabled = true;
			this.tlbtnTask.OnClick += new System.EventHandler(this.DoAddTask);
			this.tlbtnTask.Order = clsRaltato.Settings.TaskButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnTask);
			// 
			// tlbtnNote
			// 
			this.tlbtnNote.Name = "tlbtnNote";
			this.tlbtnNote.Size = new System.Drawing.Size(50, 53);
			this.tlbtnNote.TabIndex = 0;
			this.tlbtnNote.Image = global::Raltato.Properties.Resources.note;
			this.tlbtnNote.DisabledImage = global::Raltato.Properties.Resources.note_disabled;
			this.tlbtnNote.Label = "Note";
			this.tlbtnNote.Enabled = true;
			this.tlbtnNote.OnClick += new System.EventHandler(this.DoRecordNote);
			this.tlbtnNote.Order = clsRaltato.Settings.NoteButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnNote);
			// 
			// tlbtnCalendar
			// 
			this.tlbtnCalendar.Name = "tlbtnCalendar";
			this.tlbtnCalendar.Size = new System.Drawing.Size(55, 53);
			this.tlbtnCalendar.TabIndex = 0;
			this.tlbtnCalendar.Image = global::Raltato.Properties.Resources.calendar;
			this.tlbtnCalendar.Label = "Calendar";
			this.tlbtnCalendar.Enabled = true;
			this.tlbtnCalendar.OnClick += new System.EventHandler(this.DoViewTotals);
			this.tlbtnCalendar.Order = clsRaltato.Settings.CalendarButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnCalendar);
			// 
			// tlbtnHistory
			// 
			this.tlbtnHistory.Name = "tlbtnHistory";
			this.tlbtnHistory.Size = new System.Drawing.Size(55, 53);
			this.tlbtnHistory.TabIndex = 0;
			this.tlbtnHistory.Image = global::Raltato.Properties.Resources.history;
			this.tlbtnHistory.Label = "History";
			this.tlbtnHistory.Enabled = true;
			this.tlbtnHistory.OnClick += new System.EventHandler(this.DoHistory);
			this.tlbtnHistory.Order = clsRaltato.Settings.HistoryButtonPosition;
			ctrlToolBarButton.ToolBarButtons.Add(tlbtnHistory);
			// The list is sorted with ToolbarButtonComparer. PopulateToolBar walks it by index, so
			// the buttons are laid out in this sorted order.
			ctrlToolBarButton.ToolBarButtons.Sort(new ToolbarButtonComparer());

			// Needs clsRaltato.User, because PopulateToolBar reads the user's rights to decide
			// which buttons appear.
			this.PopulateToolBar();
			// 
			// lvwProjects
			// 
			this.lvwProjects.AllowDrop = true;
			this.lvwProjects.AutoArrange = false;
			this.lvwProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader1,
																						  this.columnHeader2});
			this.lvwProjects.ContextMenu = this.cxtProject;
			this.lvwProjects.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwProjects.FullRowSelect = true;
			this.lvwProjects.Location = new System.Drawing.Point(0, 40);
			this.lvwProjects.Name = "lvwProjects";
			this.lvwProjects.OwnerDraw = true;
			this.lvwProjects.Size = new System.Drawing.Size(308, 149);
			this.lvwProjects.TabIndex = 0;
			this.lvwProjects.UseCompatibleStateImageBehavior = false;
			this.lvwProjects.View = System.Windows.Forms.View.Details;
			this.lvwProjects.AcceptEdit += new System.EventHandler(this.DoAcceptEdit);
			this.lvwProjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
			this.lvwProjects.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.OnColumnWidthChanged);
			this.lvwProjects.CancelEdit += new System.EventHandler(this.DoCancelEdit);
			// SecondClick starts a rename and DoubleClickProject starts timing the selected row.
			// ctrlProjectListView raises both.
			this.lvwProjects.SecondClick += new System.EventHandler(this.DoRenameProject);
			this.lvwProjects.DoubleClickProject += new System.EventHandler(this.DoSelectProject);
			this.lvwProjects.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Project";
			this.columnHeader1.Width = 184;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Time";
			this.columnHeader2.Width = 120;
			// 
			// icnSystemTray
			// 
			this.icnSystemTray.ContextMenu = this.cxtSystemTray;
			this.icnSystemTray.Icon = global::Raltato.Properties.Resources.App;
			this.icnSystemTray.Text = "Raltato";
			this.icnSystemTray.Visible = true;
			// A double-click on the tray icon is the way back after OnResize has hidden a
			// minimized window.
			this.icnSystemTray.DoubleClick += new System.EventHandler(this.DoRestoreWindow);
			// 
			// fclsProjectList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 489);
			this.Controls.Add(this.txtEdit);
			this.Controls.Add(this.lvwProjects);
			this.Controls.Add(this.pnlToolbar);
			this.Controls.Add(this.barStatus);
			this.Icon = global::Raltato.Properties.Resources.App;
			this.Menu = this.mnuMain;
			this.MinimumSize = new System.Drawing.Size(201, 200);
			this.Name = "fclsProjectList";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Raltato";
			// Deactivate commits a pending rename when the window loses activation. Closing can
			// veto the close through VerifyClose, and Closed ends the message loop that Main
			// starts.
			this.Deactivate += new System.EventHandler(this.DoAcceptEdit);
			this.Closed += new System.EventHandler(this.DoClosed);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.DoLayout);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DoClosing);
			((System.ComponentModel.ISupportInitialize)(this.barPanel)).EndInit();
			this.pnlToolbar.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The order of startup matters. Settings are upgraded and first run is handled before
		/// anything reads them. The database must open and a login must succeed before the form is
		/// built, and the form is filled before it is shown. Declining any retry prompt returns
		/// from Main before a message loop starts, which ends the process.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Catch all otherwise uncaught exceptions and display
			// a more user-friendly error message.
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
				
			// Upgrade runs before any setting is read, so the values read below are already
			// carried forward.
			clsRaltato.Settings.Upgrade();
			
			foreach(string s in args)
			{
				// The /F argument forces the first-run path in any letter case, for example /f.
				// Other arguments are ignored.
				if(s.ToUpper() == "/F")
				{
					clsRaltato.Settings.FirstRun = true;
				}
			}

			// The welcome dialog appears only on first run and only when the edition setting is
			// not free. Cancel there quits before FirstRun is cleared, so the next start shows the
			// dialog again.
			if(clsRaltato.Settings.FirstRun && ConfigurationSettings.AppSettings["edition"].ToLower() != "free")
			{
				fclsWelcome clsWel = new fclsWelcome();
				if(clsWel.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
			}

			clsRaltato.Settings.FirstRun = false;

			clsRaltato.ValidateKey();

			// The splash form is always created and its status label is always updated. It only
			// appears on screen when ShowSplashScreen is set.
			fclsSplash clsSplash = new fclsSplash();
			if(clsRaltato.Settings.ShowSplashScreen)
			{
				clsSplash.Show();
			}

			clsSplash.Update();

			clsSplash.lblStatus.Text = "Connecting to data source...";
			clsSplash.Update();

			// Try to open default database, if we can't go to Preferences
			while(clsRaltato.TryDatabase(false) == false)
			{
				// Each failed connection offers the configuration dialog on its advanced tab. The
				// splash is disposed before the dialog opens and rebuilt after it closes, and the
				// loop then tries the connection again. Answering No returns from Main.
				if(System.Windows.Forms.MessageBox.Show("Could not connect to database. Would you like to open the configuration window?", "Raltato", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
				{
					clsSplash.Dispose();
					fclsConfig fclsConfigPref = new fclsConfig();
					fclsConfigPref.SwitchToAdvancedTab();
					fclsConfigPref.ShowDialog();

					clsSplash = new fclsSplash();
					if(clsRaltato.Settings.ShowSplashScreen)
					{
						clsSplash.Show();
					}
				}
				else
				{
					return;
				}
			}
			
			// If we have a valid database, we attempt to login with the
			// license key, or with the default one if none is set.

			string user = clsRaltato.Settings.LicenseKey;

			// An empty license key logs in as the user named default.
			if (user == string.Empty)
			{
				user = "default";
			}

			// Works like the database loop. After the configuration dialog closes, the license key
			// is read again, with the same fallback to default, before the next try.
			while(clsRaltato.Login(user, "", false) == false)
			{
				if (MessageBox.Show("Could not log into database with this license key. Would you like to open the configuration window?", "Raltato", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
				{
					clsSplash.Dispose();
					fclsConfig fclsConfigPref = new fclsConfig();
					fclsConfigPref.SwitchToAdvancedTab();
					fclsConfigPref.ShowDialog();

					user = clsRaltato.Settings.LicenseKey;
					
					if (user == string.Empty)
					{
						user = "default";
					}

					clsSplash = new fclsSplash();
					if (clsRaltato.Settings.ShowSplashScreen)
					{
						clsSplash.Show();
					} // if
				} // if
				else
				{
					return;
				} // if
			} // while
			
			// Built only now, because its constructor reads the logged-in user's rights.
			fclsProjectList fclsList = new fclsProjectList();

			// Only apply the new position if a prev. position was saved.
			// Otherwise use the default.
			if (clsRaltato.Settings.ProjectListSize.IsEmpty == false)
			{
				// Manual placement is needed, or the CenterScreen start position would override
				// the saved location.
				fclsList.StartPosition = FormStartPosition.Manual;
				fclsList.Location = clsRaltato.Settings.ProjectListLocation;
				// On Windows the restored height is the saved height less the menu bar height, which
				// the menu adds again; Mono keeps the saved height as it is.
				fclsList.Size = new System.Drawing.Size(clsRaltato.Settings.ProjectListSize.Width, clsRaltato.Settings.ProjectListSize.Height - (Type.GetType("Mono.Runtime") == null ? SystemInformation.MenuHeight : 0));
			}

			// A stored width of zero or less means no width was saved, so the column keeps its
			// designer width of 184.
			if (clsRaltato.Settings.ProjectsColumnWidth > 0)
			{
				fclsList.lvwProjects.Columns[0].Width = clsRaltato.Settings.ProjectsColumnWidth;
			}

			
			// Attached only after the saved size, location and column width are applied. This way
			// those assignments do not run OnResize, which would write the menu-adjusted size back
			// into the settings.
			fclsList.Resize += new System.EventHandler(fclsList.OnResize);
			fclsList.Move += new System.EventHandler(fclsList.OnResize);

			clsRaltato.Company.load();
			
			clsSplash.lblStatus.Text = "Reading projects...";
			clsSplash.Update();

			clsRaltato.Projects = clsRaltato.GetProjects();

			clsSplash.lblStatus.Text = "Calculating times...";
			clsSplash.Update();

			// Totals are recovered before the rows are built, so the list shows each project's
			// time on its first paint.
			clsRaltato.RecoverTimeTotals(clsRaltato.Projects);

			// AutoSort follows the setting, and the list is sorted once after it is filled.
			fclsList.lvwProjects.AutoSort = clsRaltato.Settings.SortProjectsAlphabetically;
			
			fclsList.PopulateProjectList(clsRaltato.Projects);
			if(fclsList.lvwProjects.AutoSort)
			{
				fclsList.lvwProjects.SortByProject();
			}

			clsSplash.lblStatus.Text = "Reading report templates...";
			clsSplash.Update();

			// Templates must be loaded before UpdateReportMenu runs, because it sorts
			// ReportTemplates and reads each entry.
			fclsList.ReportTemplates = clsRaltato.GetTemplates();
			fclsList.UpdateReportMenu();

			clsSplash.Dispose();

			fclsList.UpdateStatusBar();
			fclsList.UpdateToolBar();
			// When the form is not shown, the tray icon is the only way to open it.
			if(!clsRaltato.Settings.MinimizeOnStartup)
			{
				fclsList.Show();
			}
			// Runs the message loop without a main form, so hiding the window does not end the
			// process. DoClosed calls ExitThread to leave this loop.
			Application.Run();
		}

		/// <summary>
		/// Applies the display settings. The constructor calls it, and DoOptions calls it again
		/// after the configuration dialog is accepted.
		/// </summary>
		public void UpdateForm()
		{
			if(clsRaltato.Settings.ShowStatusBar)
			{
				this.barStatus.Visible = true;
				this.DockPadding.Bottom = 0;
			}
			else
			{
				this.barStatus.Visible = false;
				this.DockPadding.Bottom = 0;
			}

			if (clsRaltato.Settings.ShowToolBar)
			{
				this.pnlToolbar.Visible = true;
				// The toolbar is rebuilt whenever it is shown, so changes to button visibility or
				// user rights take effect.
				PopulateToolBar();
			}
			else
			{
				this.pnlToolbar.Visible = false;
			}
			
			// Locking the order makes the headers unclickable. OnColumnClick, which sorts and
			// stores the project order, then cannot run.
			if(clsRaltato.Settings.LockProjectOrder)
			{
				lvwProjects.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			}
			else
			{
				lvwProjects.HeaderStyle = ColumnHeaderStyle.Clickable;
			}
		}

		/// <summary>
		/// Lays out the buttons that are visible and permitted, starting at x = 0 and y = 2, each
		/// one following the last by its width. A 6-pixel separator follows Stop unless Stop is
		/// first or last in the list. For example, Start (50), Stop (50), Pause (50) and Project
		/// (70) are placed at 0, 50, 106 and 156, with the separator at 100. Reads clsRaltato.User,
		/// so a user must be logged in first.
		/// </summary>
		public void PopulateToolBar()
		{
			// The Project and Task buttons take HasAccess from the user's rights. A button without
			// access is left off the toolbar entirely rather than shown disabled.
			if(clsRaltato.User.ModifyProjects == false)
			{
				this.tlbtnProject.HasAccess = false;
			}
			else
			{
				this.tlbtnProject.HasAccess = true;
			}

			if(clsRaltato.User.ModifyTasks == false)
			{
				this.tlbtnTask.HasAccess = false;
			}
			else
			{
				this.tlbtnTask.HasAccess = true;
			}

			int draw = 0;

			// Clearing first lets this method run again after settings or rights change without
			// adding the buttons twice.
			this.pnlToolbar.Controls.Clear();

			for (int i = 0; i < ctrlToolBarButton.ToolBarButtons.Count; i++)
			{
				ctrlToolBarButton button = (ctrlToolBarButton)ctrlToolBarButton.ToolBarButtons[i];
				if (button.Visible && button.HasAccess)
				{
					button.Location = new System.Drawing.Point(draw, 2);
					draw += button.Width;
					this.pnlToolbar.Controls.Add(button);
				}
				if (i > 0 && i < ctrlToolBarButton.ToolBarButtons.Count - 1 &&
					button.Name == "tlbtnStop")
				{
					ctrlToolBarSeparator split = new ctrlToolBarSeparator();
					split.Location = new System.Drawing.Point(draw, 2);
					draw += 6;
					this.pnlToolbar.Controls.Add(split);
				}
			}
		}

		/// <summary>
		/// Only projects marked Visible get rows, and hidden ones stay in the list that was passed
		/// in. The timer is stopped while rows are cleared and re-added and started afterward, even
		/// if it was stopped before the call.
		/// </summary>
		public void PopulateProjectList(ArrayList projects)
		{
			this.tmrSecondTick.Stop();
			this.lvwProjects.Items.Clear();
			foreach (clsProject proj in projects)
			{
				if (proj.Visible)
				{
					this.lvwProjects.AddProject(proj);
				}
			}
			this.tmrSecondTick.Start();
		}

		/// <summary>
		/// Called on every tick and after each state change. When paused it shows only the time
		/// since the last event, when nothing is active it shows fixed text, and when running it
		/// shows the sum computed below. The tray tooltip always gets the matching text.
		/// </summary>
		public void UpdateStatusBar()
		{
			// If we're paused, show pause info
			if (clsRaltato.Paused)
			{
				// While paused, the time shown is only the length of the current pause, and
				// project totals are not added.
				this.barPanel.Text = "Paused: " + clsRaltato.FormatTime(clsRaltato.GetTimeSinceLastEvent());
				this.icnSystemTray.Text = "Raltato - Paused";
				return;
			}

			// If no active projects, show stopped
			if (clsRaltato.ActiveProject == null)
			{
				this.barPanel.Text = "Stopped";
				this.icnSystemTray.Text = "Raltato";
				return;

			}

			// Total up time from last event
			TimeSpan total = clsRaltato.GetTimeSinceLastEvent();

			// Add in time of projects
			foreach (System.Windows.Forms.ListViewItem lvi in this.lvwProjects.Items)
			{
				// Add task times if it's a project
				if (lvi.Tag is clsProject)
				{
					// Only project rows are summed. A project's task times come in through
					// proj.Tasks, so task rows, whose Tag is a clsTask, are skipped and nothing is
					// counted twice. Hidden projects have no row and add nothing. For example, 5
					// minutes since the last event plus a project at 1 hour with tasks at 10 and
					// 20 minutes gives a total of 1 hour 35 minutes.
					clsProject proj = (clsProject)lvi.Tag;
					foreach (clsTask task in proj.Tasks)
					{
						total  = total.Add(task.Time);
					}

					// Add project time
					total = total.Add(proj.time);
				}
			}

			// Update status bar
			this.barPanel.Text = "Total: " + clsRaltato.FormatTime(total);

			// Update system tray
			this.icnSystemTray.Text = "Raltato - " + clsRaltato.FormatTime(total);
		}

		/// <summary>
		/// Sets the toolbar buttons and the matching File and Project menu items from clsRaltato's
		/// state and the current selection. Callers run it after any change to either.
		/// </summary>
		private void UpdateToolBar()
		{
			if (clsRaltato.ActiveProject != null && clsRaltato.Paused == false)
			{
				// While a project runs unpaused, Start shows its on image for both the enabled and
				// disabled look, so the running sign stays even when Start is disabled.
				this.tlbtnStart.Image = global::Raltato.Properties.Resources.start_on;
				this.tlbtnStart.DisabledImage = global::Raltato.Properties.Resources.start_on;
			}
			else
			{
				// set image as available
				this.tlbtnStart.Image = global::Raltato.Properties.Resources.start;
				this.tlbtnStart.DisabledImage = global::Raltato.Properties.Resources.start_disabled;
			}

			// Start needs exactly one selected row. Add Task also needs that row to be a project,
			// because DoAddTask casts the selected row's Tag to clsProject.
			if (this.lvwProjects.SelectedItems.Count == 1)
			{
				this.tlbtnStart.Enabled = true;
				this.mnuProjectsSelect.Enabled = true;
				this.tlbtnTask.Enabled = this.lvwProjects.SelectedItems[0].Tag is clsProject;
				this.mnuProjectAddTask.Enabled = this.tlbtnTask.Enabled;
			}
			else
			{
				this.tlbtnStart.Enabled = false;
				this.mnuProjectsSelect.Enabled = false;
				this.tlbtnTask.Enabled = false;
				this.mnuProjectAddTask.Enabled = false;
			}

			// Stop and Note only make sense while a project is active.
			if (clsRaltato.ActiveProject != null)
			{
				this.tlbtnStop.Enabled = true;
				this.mnuFilePunchOut.Enabled = true;
				this.tlbtnNote.Enabled = true;
				this.mnuFileNote.Enabled = true;
			}
			else
			{
				this.tlbtnStop.Enabled = false;
				this.mnuFilePunchOut.Enabled = false;
				this.tlbtnNote.Enabled = false;
				this.mnuFileNote.Enabled = false;
			}
			
			// Pause has three states: running shows the normal image, paused shows the on image,
			// and stopped disables Pause and leaves its image as it was.
			if (clsRaltato.ActiveProject != null && clsRaltato.Paused == false)
			{
				this.tlbtnPause.Image = global::Raltato.Properties.Resources.pause;
				this.tlbtnPause.Enabled = true;
				this.mnuFilePause.Enabled = true;
			}
			else if (clsRaltato.ActiveProject != null && clsRaltato.Paused)
			{
				this.tlbtnPause.Image = global::Raltato.Properties.Resources.pause_on;
				this.tlbtnPause.Enabled = true;
				this.mnuFilePause.Enabled = true;
			}
			else
			{
				this.tlbtnPause.Enabled = false;
				this.mnuFilePause.Enabled = false;
			}
		}

		/// <summary>
		/// Attempts to connect to jet or sql server database, then uses the
		/// default license key to login.
		/// </summary>
		private void ReconnectToDatabase()
		{
			// The wait cursor and the Refresh show that work is starting before the list is
			// cleared.
			this.Cursor = Cursors.WaitCursor;
			this.Refresh();

			// Reset internals
			lvwProjects.ClearList();
			// The active project, task and pause are cleared before reconnecting, so nothing still
			// points at projects loaded over the old connection.
			clsRaltato.ActiveProject = null;
			clsRaltato.ActiveTask = null;
			clsRaltato.Paused = false;

			// Works like the loop in Main but without a splash. The cursor is an arrow while the
			// prompt is open and a wait cursor while retrying. Declining returns with the list
			// empty and nothing active.
			while(clsRaltato.TryDatabase(false) == false)
			{
				this.Cursor = Cursors.Arrow;
				if(System.Windows.Forms.MessageBox.Show("Could not connect to database. Would you like to open the configuration window?", "Raltato", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
				{
					fclsConfig fclsConfigPref = new fclsConfig();
					fclsConfigPref.SwitchToAdvancedTab();
					fclsConfigPref.ShowDialog();
				}
				else
				{
					return;
				}

				this.Cursor = Cursors.WaitCursor;
			}

			// If we have a valid database, we attempt to login.
			string user = clsRaltato.Settings.LicenseKey;
			if (user == string.Empty)
			{
				user = "default";
			}

			// A login failure offers the configuration dialog and then reads the license key
			// again, falling back to default when it is empty.
			while(clsRaltato.Login(user, "", false) == false)
			{
				this.Cursor = Cursors.Arrow;
				if (MessageBox.Show("User name or password is invalid. Would you like to open the configuration window?", "Raltato", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
				{
					fclsConfig fclsConfigPref = new fclsConfig();
					fclsConfigPref.SwitchToAdvancedTab();
					fclsConfigPref.ShowDialog();

					user = clsRaltato.Settings.LicenseKey;

					if (user == string.Empty)
					{
						user = "default";
					} // if
				} // if
				else
				{
					return;
				} // if

				this.Cursor = Cursors.WaitCursor;
			} // while
			
			// The reload follows the same order as Main, except that templates are not read again.
			// UpdateReportMenu reuses the current ReportTemplates.
			clsRaltato.Company.load();
			clsRaltato.Projects = clsRaltato.GetProjects();
			clsRaltato.RecoverTimeTotals(clsRaltato.Projects);
			
			PopulateProjectList(clsRaltato.Projects);
			if(lvwProjects.AutoSort ==true) 
			{
				lvwProjects.SortByProject();
			}
			UpdateStatusBar();
			// The toolbar is rebuilt because the newly logged-in user may have different rights.
			PopulateToolBar();
			UpdateToolBar();
			UpdateReportMenu();

			this.Cursor = Cursors.Arrow;
		}


		/// <summary>
		/// Starting from a stopped state first resets the times shown in the list. If
		/// SetActiveProject fails, the method returns without repainting or updating the toolbar.
		/// </summary>
		private void SwitchProject(clsProject project, clsTask task)
		{
			// Reset time totals when user stops
			if (clsRaltato.ActiveProject == null) 
			{
				lvwProjects.ResetTimes();
			}
			
			// Return immediately on fail
			if(clsRaltato.SetActiveProject(project,task) == false)
			{
				return;
			}
			
			this.lvwProjects.Invalidate();
			this.UpdateToolBar();
		}

		/// <summary>
		/// Runs once a second on the UI thread. It polls for outside changes, repaints running or
		/// paused rows, refreshes the status bar and checks idle time.
		/// </summary>
		private void OnTick(object sender, System.EventArgs e)
		{
			// The poll below needs three things: the count must be past CHECK_FOR_UPDATE_TIME, no
			// rename may be open, and CheckForUpdate must report a change. The count is reset at
			// the end either way, so a poll skipped during a rename waits a full cycle. With the
			// value 10, ticks 1 to 10 do nothing and tick 11 polls and resets.
			m_tickCount++;
			
			// Every x seconds, check for update
			if(m_tickCount > CHECK_FOR_UPDATE_TIME && lvwProjects.InEdit == false && clsRaltato.CheckForUpdate() == true)
			{
				// The reload replaces clsRaltato.Projects and refreshes the rows. If the active
				// project or task is no longer in the reloaded data, timing is stopped with
				// PunchOut and the toolbar is updated.
				clsRaltato.Projects = clsRaltato.GetProjects();
				lvwProjects.RefreshProjects(clsRaltato.Projects);

				if ((clsRaltato.ActiveProject != null && clsRaltato.Projects.Contains(clsRaltato.ActiveProject) == false) || 
					(clsRaltato.ActiveTask != null && clsRaltato.ActiveProject.Tasks.Contains(clsRaltato.ActiveTask) == false))
				{
					// Can't punch out due to deletion
					clsRaltato.PunchOut();
					UpdateToolBar();
				}

			}

			// Update the time displays
			if (clsRaltato.ActiveProject != null && clsRaltato.Paused == false)
			{
				// A full Refresh while running redraws each row's time every second.
				this.lvwProjects.Refresh();
			}

			if (clsRaltato.ActiveProject != null && clsRaltato.Paused)
			{
				// FlashCheck flips on each tick while paused, so the check mark alternates once a
				// second.
				lvwProjects.FlashCheck = !lvwProjects.FlashCheck;
				lvwProjects.Refresh();
			}

			UpdateStatusBar();

			// The idle check compares GetIdleTime with a fixed threshold only while a project is
			// active. IdleFired is set before the modal dialog because ticks keep arriving while
			// ShowDialog runs its own loop, and it is cleared after the dialog closes. The toolbar
			// and list are then updated for whatever the dialog changed.
			if( clsRaltato.ActiveProject != null && IdleFired == false && clsWin32.GetIdleTime() > 18000000)
			{
				IdleFired = true;
				fclsIdle f = new fclsIdle();
				f.ShowDialog();
				UpdateToolBar();
				this.lvwProjects.Invalidate();

				IdleFired = false;
			}

			if(m_tickCount > CHECK_FOR_UPDATE_TIME)
			{
				// The reset sits outside the poll condition, so the cycle restarts even when no
				// poll ran.
				m_tickCount = 0; // reset timer
			}

			
		}


		#endregion

		#region Events

		/// <summary>
		/// Main attaches this to both Resize and Move. Minimizing hides the window and its taskbar
		/// button, which leaves the tray icon as the way back. Any other resize or move stores the
		/// location and size for the next start.
		/// </summary>
		private void OnResize(object sender, System.EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized)
			{
				// Hide from Taskbar, Hide main form
				this.ShowInTaskbar = false;
				Hide();
			}
			else
			{
				clsRaltato.Settings.ProjectListLocation = this.Location;
				clsRaltato.Settings.ProjectListSize = this.Size;
			}

		}

		/// <summary>
		/// Undoes the hide in OnResize. The taskbar button and window come back first, then the
		/// state is set to Normal so the window leaves the minimized state, and then it is
		/// activated and raised.
		/// </summary>
		private void DoRestoreWindow(object sender, System.EventArgs e)
		{
			// Restore taskbar icon
			this.ShowInTaskbar = true;

			// Show main form
			this.Show();

			// Restore window state
			this.WindowState = FormWindowState.Normal;

			// Give the main form focus
			this.Activate();
			
			// Bring form to the front
			this.BringToFront();
		}

		/// <summary>
		/// The menu is rebuilt on every opening from the rows now in lvwProjects, so hidden
		/// projects are missing and the check marks reflect the current state.
		/// </summary>
		private void OnSystemTrayMenuPopup(object sender, System.EventArgs e)
		{
			// Clear items
			this.cxtSystemTray.MenuItems.Clear();

			// Build new menu
			foreach (System.Windows.Forms.ListViewItem lvi in this.lvwProjects.Items)
			{
				// Add for root
				if (lvi.Tag is clsProject)
				{
					clsProject proj = (clsProject)lvi.Tag;

					System.Windows.Forms.MenuItem projItem = new System.Windows.Forms.MenuItem();
					// Doubling the ampersand keeps one in a project name from being read as a menu
					// mnemonic.
					projItem.Text = proj.name.Replace("&","&&");
					projItem.Tag = proj;
					
					if (clsRaltato.ActiveProject != null && proj == clsRaltato.ActiveProject)
					{
						projItem.Checked = true;
					}

					// A project with tasks gets a submenu. Its first entry, General, is tagged
					// with the project itself, so choosing it switches to the project with no
					// task, and it is checked when the project runs without a task.
					if (proj.Tasks.Count > 0)
					{
						System.Windows.Forms.MenuItem taskItem = new System.Windows.Forms.MenuItem();
						taskItem.Text = "General";
						taskItem.Tag = proj;
						taskItem.Click += new System.EventHandler(this.DoSystemTrayMenuClick);
						if (clsRaltato.ActiveProject == proj && clsRaltato.ActiveTask == null)
						{
							taskItem.Checked = true;
						}
						projItem.MenuItems.Add(taskItem);

						foreach (clsTask task in proj.Tasks)
						{
							taskItem = new System.Windows.Forms.MenuItem();
							taskItem.Text = task.Name.Replace("&","&&");
							taskItem.Tag = task;
							taskItem.Click += new System.EventHandler(this.DoSystemTrayMenuClick);
							if (clsRaltato.ActiveTask != null && task == clsRaltato.ActiveTask)
							{
								taskItem.Checked = true;
							}
							projItem.MenuItems.Add(taskItem);
						}
					}

					projItem.Click += new System.EventHandler(this.DoSystemTrayMenuClick);
					this.cxtSystemTray.MenuItems.Add(projItem);
				}
			}

			// A fixed tail follows the projects: Stop, Pause (checked while paused), Open as the
			// default item, and Exit. Stop and Pause are disabled when nothing is active.
			this.cxtSystemTray.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));

			System.Windows.Forms.MenuItem pauseItem = new System.Windows.Forms.MenuItem("Pause", new System.EventHandler(this.DoPause));
			if (clsRaltato.Paused)
			{
				pauseItem.Checked = true;
			}

			if (clsRaltato.ActiveProject == null)
			{
				pauseItem.Enabled = false;
			}
			
			System.Windows.Forms.MenuItem punchItem = new System.Windows.Forms.MenuItem("Stop", new System.EventHandler(this.DoPunchOut));
			if (clsRaltato.ActiveProject == null)
			{
				punchItem.Enabled = false;
			}
			this.cxtSystemTray.MenuItems.Add(punchItem);
			this.cxtSystemTray.MenuItems.Add(pauseItem);
			this.cxtSystemTray.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
			System.Windows.Forms.MenuItem runItem = new System.Windows.Forms.MenuItem("&Open Raltato", new System.EventHandler(this.DoRestoreWindow));
			runItem.DefaultItem = true;
			this.cxtSystemTray.MenuItems.Add(runItem);
			this.cxtSystemTray.MenuItems.Add(new System.Windows.Forms.MenuItem("E&xit", new System.EventHandler(this.DoExit)));
		}

		
		/// <summary>
		/// Dispatches on the clicked item's Tag. A project starts with no task, and a task starts
		/// under its Parent project. Items with any other Tag do nothing.
		/// </summary>
		private void DoSystemTrayMenuClick(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MenuItem mi = (System.Windows.Forms.MenuItem)sender;
			
			// Project selected
			if (mi.Tag is clsProject)
			{
				SwitchProject((clsProject)mi.Tag,null);
			}
			else if (mi.Tag is clsTask)
			{
				SwitchProject(((clsTask)mi.Tag).Parent, (clsTask)mi.Tag);
			}
		}

		
		/// <summary>
		/// A pending rename is committed first, so the edited name is stored before sorting. Column
		/// 0 sorts by name and column 1 by time. Any other column sorts nothing, but the current
		/// order is still stored.
		/// </summary>
		private void OnColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if(lvwProjects.InEdit == true)
			{
				DoAcceptEdit(sender, System.EventArgs.Empty);
			}
			
			switch(e.Column)
			{
				case 0:
					// Sort by project...
					this.lvwProjects.SortByProject();
					break;					
				case 1:
					// Sort by time...
					this.lvwProjects.SortByTime();
					break;
			}

			clsRaltato.StoreProjectOrder(this.lvwProjects);
		}

		private void OnColumnWidthChanged(object sender, System.Windows.Forms.ColumnWidthChangedEventArgs e)
		{
			// Store the width of the project column. Mono also reports the designer width, set
			// before the list has a handle; Windows does not.
			if(this.lvwProjects.IsHandleCreated)
			{
				clsRaltato.Settings.ProjectsColumnWidth = this.lvwProjects.Columns[0].Width;
			}
		}

		/// <summary>
		/// The toolbar depends on the selection, so it is updated on every selection change.
		/// </summary>
		private void OnSelectionChanged(object sender, System.EventArgs e)
		{
			UpdateToolBar();
		}

		private void DoLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// Cancelled edit returns null
			if (e.Label == null)
			{
				return;
			}

			((clsProject)this.lvwProjects.Items[e.Item].Tag).name = e.Label;
			
			if(clsRaltato.UpdateProject((clsProject)lvwProjects.Items[e.Item].Tag) == false)
			{
				((clsProject)this.lvwProjects.Items[e.Item].Tag).name = lvwProjects.Items[e.Item].Text;
				e.CancelEdit = true;
			}
			
		}

		////////////////////////////////////////////////////////////////////////
		// Menu Events

		private void OnFileMenuPopup(object sender, System.EventArgs e)
		{
			// Accept edits
			DoAcceptEdit(sender, System.EventArgs.Empty);

			// Pause's check mark follows clsRaltato.Paused while a project is active. When nothing
			// is active the items are disabled and the check mark keeps its last value.
			if(clsRaltato.ActiveProject != null)
			{
				this.mnuFilePunchOut.Enabled = true;
				this.mnuFilePause.Enabled = true;
				this.mnuFileNote.Enabled = true;
				if (clsRaltato.Paused)
				{
					this.mnuFilePause.Checked = true;
				}
				else
				{
					this.mnuFilePause.Checked = false;
				}
			}
			else
			{
				this.mnuFilePunchOut.Enabled = false;
				this.mnuFilePause.Enabled = false;
				this.mnuFileNote.Enabled = false;
			}

			// Administration appears only for an administrator on a Sql database. DoAdministration
			// repeats the same test.
			if (clsRaltato.User.Administrator && clsRaltato.Settings.DatabaseType == clsDatabase.DatabaseTypes.Sql)
			{
				this.mnuFileAdmin.Visible = true;
				this.mnuFileAdmin.Enabled = true;
			}
			else
			{
				this.mnuFileAdmin.Visible = false;
				this.mnuFileAdmin.Enabled = false;
			}

			// The client list and the separator above it are shown only for administrators or
			// users with ModifyClientInfo.
			if (clsRaltato.User.Administrator || clsRaltato.User.ModifyClientInfo)
			{
				this.mnuFileSeperator2.Visible = true;
				this.mnuFileClients.Visible = true;
				this.mnuFileClients.Enabled = true;
			}
			else
			{
				this.mnuFileSeperator2.Visible = false;
				this.mnuFileClients.Visible = false;
				this.mnuFileClients.Enabled = false;
			}
		}

		/// <summary>
		/// Stops timing, then repaints the list and refreshes the status bar and toolbar. The tray
		/// menu picks up the change the next time it opens.
		/// </summary>
		private void DoPunchOut( object sender, System.EventArgs e )
		{
			clsRaltato.PunchOut();
			lvwProjects.Invalidate();
			UpdateStatusBar();
			UpdateToolBar();
		}

		/// <summary>
		/// After clsRaltato.Pause runs, OnTick handles repainting, flashing the check mark while
		/// paused.
		/// </summary>
		private void DoPause( object sender, System.EventArgs e )
		{
			clsRaltato.Pause();
			UpdateStatusBar();
			UpdateToolBar();
		}

		/// <summary>
		/// Opens the calendar totals window modally. The list is refreshed first so it does not
		/// show stale paint behind the dialog.
		/// </summary>
		private void DoViewTotals( object sender, System.EventArgs e )
		{
			this.Refresh();
			fclsViewTimeTotals fclsView = new fclsViewTimeTotals();
			fclsView.ShowDialog();
		}

		/// <summary>
		/// The wait cursor covers only the construction of the history form. If the dialog returns
		/// OK, totals are recomputed from clsRaltato.Projects and the list is repainted. Any other
		/// result leaves them as they were. The form is disposed afterward.
		/// </summary>
		private void DoHistory( object sender, System.EventArgs e )
		{
			this.Cursor = Cursors.WaitCursor;
			this.Refresh();
			fclsHistory fclsHist = new fclsHistory();
			this.Cursor = Cursors.Arrow;

			// Check for changes
			if(fclsHist.ShowDialog() == DialogResult.OK)
			{
				clsRaltato.RecoverTimeTotals(clsRaltato.Projects);
				this.lvwProjects.Invalidate();
				UpdateToolBar();
			}

			fclsHist.Dispose();
		}

		private void DoClients(object sender, System.EventArgs e)
		{
			// This repeats the test OnFileMenuPopup uses, so the client list opens only for a user
			// who may change client details, however this handler is reached.
			if(clsRaltato.User.Administrator || clsRaltato.User.ModifyClientInfo)
			{
				fclsManageClients clsManageClients = new fclsManageClients();
				clsManageClients.ShowDialog();
			}
		}

		/// <summary>
		/// Cancel changes nothing. On OK, everything the configuration dialog may have changed is
		/// applied again in this order: license check, reconnect if the database was closed, sort
		/// mode, company save, user reload, report menu, and display settings.
		/// </summary>
		private void DoOptions(object sender, System.EventArgs e)
		{

			fclsConfig fclsPref = new fclsConfig();
			if(fclsPref.ShowDialog() == DialogResult.OK)
			{
				// If key change,perform license upgrade
				clsRaltato.ValidateKey();

				this.Cursor = Cursors.WaitCursor;
				this.Refresh();

				// Go reconnect in event local database file has changed
				if(clsRaltato.dbRaltato.IsOpen() == false)
				{
					// ReconnectToDatabase reloads the projects and rebuilds the list when the
					// database is no longer open after configuration.
					ReconnectToDatabase();
				}
			
				if(clsRaltato.Settings.SortProjectsAlphabetically)
				{
					this.lvwProjects.AutoSort = true;
					lvwProjects.SortByProject();
				}
				else
				{
					this.lvwProjects.AutoSort = false;
				}

				clsRaltato.Company.save();

				// The user is reloaded before UpdateReportMenu and UpdateForm, because both read
				// the user's rights.
				clsRaltato.UpdateUser();
				this.UpdateReportMenu();

				this.UpdateForm();

				this.Cursor = Cursors.Arrow;
			}
		}

		private void DoAdministration(object sender, System.EventArgs e)
		{
			// Repeats the File menu's test, so only an administrator on a Sql database reaches the
			// dialog. After OK, projects are reloaded only when CheckForUpdate reports a change.
			if(clsRaltato.User.Administrator && clsRaltato.Settings.DatabaseType == clsDatabase.DatabaseTypes.Sql)
			{
				this.Refresh();
				this.Cursor = Cursors.WaitCursor;
				fclsAdministration fclsAdmin = new fclsAdministration();
				this.Cursor = Cursors.Arrow;

				if(fclsAdmin.ShowDialog() == DialogResult.OK)
				{
					if(clsRaltato.CheckForUpdate() == true)
					{
						clsRaltato.Projects = clsRaltato.GetProjects();
						lvwProjects.RefreshProjects(clsRaltato.Projects);
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when the user cancels the prompt shown while a project is active. Yes
		/// stops timing before closing, and No closes with the project still recorded as active.
		/// After that it stores the project order, closes the database, saves settings, stops the
		/// timer and waits on m_mutUpdating.
		/// </summary>
		private bool VerifyClose()
		{
			if(clsRaltato.ActiveProject != null)
			{
				switch(MessageBox.Show("Raltato is still running. Would you like to stop before closing?", "Raltato", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
				{
					case DialogResult.Yes:
						clsRaltato.PunchOut();
						break;
					case DialogResult.No:
						break;
					case DialogResult.Cancel:
						return false;
				}
			} 
			
			this.Refresh();
			this.Cursor = Cursors.WaitCursor;

			// The project order is stored while the database is still open, and the database is
			// closed after that.
			clsRaltato.StoreProjectOrder(lvwProjects);
			
			clsRaltato.dbRaltato.Close();
			
			// Save Settings
			clsRaltato.Settings.Save();
				
			// Stop internal timer
			this.tmrSecondTick.Stop();
			
			// Wait for updating to stop if necessary
			m_mutUpdating.WaitOne();

			this.Cursor = Cursors.Arrow;
			return true;
		}

		/// <summary>
		/// Raised by Close, including Close from DoExit and the tray Exit item. Setting Cancel
		/// keeps the form open and the application running.
		/// </summary>
		private void DoClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Return immediately on failed close
			if(VerifyClose() == false)
			{
				e.Cancel = true;
				
			}

		}

		/// <summary>
		/// Goes through the normal close, so DoClosing and VerifyClose still get to ask about a
		/// running project.
		/// </summary>
		private void DoExit(object sender, System.EventArgs e)
		{
			// Close main form and exit message loop
			Close();
		}

		/// <summary>
		/// Leaves the message loop started by Application.Run in Main. Without this the process
		/// would keep running with no form.
		/// </summary>
		private void DoClosed(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Application.ExitThread();
		}

		////////////////////////////////////////////////////////////////////////
		// Project Menu Events

		private void OnProjectMenuPopup(object sender, System.EventArgs e)
		{
			// Accept edits
			DoAcceptEdit(sender, System.EventArgs.Empty);
			
			// Visibility is set from the user's rights first, and enabling is then set from the
			// selection. ModifyTasks also shows Delete, Rename and a separator, so, for example, a
			// user with task rights only sees Delete and Rename but not Add or Properties.
			if(clsRaltato.User.ModifyProjects)
			{
				this.mnuProjectsAdd.Visible = true;
				this.mnuProjectsAdd.Enabled = true;
				this.mnuProjectsDelete.Visible = true;
				this.mnuProjectsDelete.Enabled = true;
				this.mnuProjectsRename.Visible = true;
				this.mnuProjectsRename.Enabled = true;
				this.mnuProjectsSeparator3.Visible = true;
				this.mnuProjectsSeparator2.Visible = true;
				this.mnuProjectsProperties.Visible = true;
			}
			else
			{
				this.mnuProjectsAdd.Visible = false;
				this.mnuProjectsAdd.Enabled = false;
				this.mnuProjectsDelete.Visible = false;
				this.mnuProjectsDelete.Enabled = false;
				this.mnuProjectsRename.Visible = false;
				this.mnuProjectsRename.Enabled = false;
				this.mnuProjectsSeparator3.Visible = false;
				this.mnuProjectsSeparator2.Visible = false;
				this.mnuProjectsProperties.Visible = false;
			}

			if(clsRaltato.User.ModifyTasks)
			{
				this.mnuProjectAddTask.Visible = true;
				this.mnuProjectAddTask.Enabled = true;
				
				this.mnuProjectsDelete.Visible = true;
				this.mnuProjectsRename.Visible = true;

				this.mnuProjectsSeparator3.Visible = true;
			}
			else
			{
				this.mnuProjectAddTask.Visible = false;
				this.mnuProjectAddTask.Enabled = false;

			}

			// With nothing selected, every command that acts on a row is disabled.
			if(this.lvwProjects.SelectedItems.Count == 0)
			{
				this.mnuProjectsSelect.Enabled = false;
				this.mnuProjectsSetInactive.Enabled = false;
				this.mnuProjectsDelete.Enabled = false;
				this.mnuProjectsRename.Enabled = false;
				this.mnuProjectAddTask.Enabled = false;
				this.mnuProjectsProperties.Text = "&Properties...";
				this.mnuProjectsProperties.Enabled = false;
			}
			else if(this.lvwProjects.SelectedItems.Count == 1)
			{
				if(this.lvwProjects.SelectedItems[0].Tag is clsProject)
				{
					// For a single project row, Delete and Rename follow ModifyProjects, and the
					// Properties caption includes the project's name.
					if(!clsRaltato.User.ModifyProjects)
					{
						mnuProjectsDelete.Enabled = false;
						mnuProjectsRename.Enabled = false;
					}
					else
					{
						mnuProjectsDelete.Enabled = true;
						mnuProjectsRename.Enabled = true;
					}
					string name = ((clsProject)this.lvwProjects.SelectedItems[0].Tag).name;
					this.mnuProjectsSelect.Enabled = true;
					this.mnuProjectsSetInactive.Enabled = true;
					this.mnuProjectAddTask.Enabled = true;
					this.mnuProjectsProperties.Text = name + " &Properties...";
					this.mnuProjectsProperties.Enabled = true;
				}
				else
				{
					// A General task row cannot be deleted, renamed or hidden from this menu, and
					// any other task row needs ModifyTasks. Add Task and Properties are off for
					// task rows.
					if(((clsTask)this.lvwProjects.SelectedItems[0].Tag).General || !clsRaltato.User.ModifyTasks)
					{					
						this.mnuProjectsDelete.Enabled = false;
						this.mnuProjectsRename.Enabled = false;
						this.mnuProjectsSetInactive.Enabled = false;
					}
					else
					{
						this.mnuProjectsDelete.Enabled = true;
						this.mnuProjectsRename.Enabled = true;
						this.mnuProjectsSetInactive.Enabled = true;
					}
					this.mnuProjectsSelect.Enabled = true;
					this.mnuProjectAddTask.Enabled = false;
					this.mnuProjectsProperties.Text = "&Properties...";
					this.mnuProjectsProperties.Enabled = false;
				}
			}
			else
			{
				// With several rows selected, Start, Rename, Add Task and Properties are off. Hide
				// starts enabled, and Delete is narrowed by the loop below.
				this.mnuProjectsSelect.Enabled = false;
				this.mnuProjectsSetInactive.Enabled = true;
				this.mnuProjectsDelete.Enabled = true;
				// As for one row, Delete needs the right to modify each selected project and task.
				foreach(System.Windows.Forms.ListViewItem lvi in this.lvwProjects.SelectedItems)
				{
					this.mnuProjectsDelete.Enabled = this.mnuProjectsDelete.Enabled && (lvi.Tag is clsTask ? clsRaltato.User.ModifyTasks : clsRaltato.User.ModifyProjects);
				}
				this.mnuProjectsRename.Enabled = false;
				this.mnuProjectAddTask.Enabled = false;
				this.mnuProjectsProperties.Text = "&Properties...";
				this.mnuProjectsProperties.Enabled = false;
			}
		}
		
		/// <summary>
		/// The row menu is cleared and built again from the fixed items on each opening.
		/// </summary>
		private void OnContextPopup(object sender, System.EventArgs e)
		{
			this.cxtProject.MenuItems.Clear();

			// Check for empty selection
			if(lvwProjects.SelectedItems.Count == 0)
			{
				// With no selection the only possible entry is Add, and only for users who may
				// modify projects.
				if(clsRaltato.User.ModifyProjects)
				{
					this.cxtProject.MenuItems.Add(mnuContextAdd);
				}
				return;
			}

			// If only one item is selected, give detailed menu
			if(this.lvwProjects.SelectedItems.Count == 1)
			{
				if(this.lvwProjects.SelectedItems[0].Tag is clsProject)
				{
					this.cxtProject.MenuItems.Add(mnuContextSelect);
					this.cxtProject.MenuItems.Add(mnuContextSeperator1);
					this.cxtProject.MenuItems.Add(mnuContextInactive);
					if(clsRaltato.User.ModifyProjects)
					{
						this.cxtProject.MenuItems.Add(mnuContextDelete);
						this.cxtProject.MenuItems.Add(mnuContextRename);
					}
					
					if(clsRaltato.User.ModifyTasks)
					{
						this.cxtProject.MenuItems.Add(mnuContextAddTask);
					}
					if(clsRaltato.User.ModifyProjects)
					{
						this.cxtProject.MenuItems.Add(mnuContextSeperator2);
						this.cxtProject.MenuItems.Add(mnuContextProperties);
					}
				}
				else
				{
					this.cxtProject.MenuItems.Add(mnuContextSelect);
					// A General task row offers only Start.
					if(!((clsTask)this.lvwProjects.SelectedItems[0].Tag).General)
					{
						this.cxtProject.MenuItems.Add(mnuContextSeperator1);
						this.cxtProject.MenuItems.Add(mnuContextInactive);
						if(clsRaltato.User.ModifyTasks)
						{
							this.cxtProject.MenuItems.Add(mnuContextDelete);
							this.cxtProject.MenuItems.Add(mnuContextRename);
						}
					}
				}
			}
			else
			{
				bool allProjects = true;
				// As for one row, Delete is offered only when the user may modify each selected
				// project and each selected task.
				bool modify = true;
				for(int i = 0; i < this.lvwProjects.SelectedItems.Count; i++)
				{
					if(this.lvwProjects.SelectedItems[i].Tag is clsTask)
					{
						allProjects = false;
					}
					modify = modify && (this.lvwProjects.SelectedItems[i].Tag is clsTask ? clsRaltato.User.ModifyTasks : clsRaltato.User.ModifyProjects);
				}
				// Hide is offered only when every selected row is a project.
				if(allProjects)
				{
					this.cxtProject.MenuItems.Add(mnuContextInactive);
				}
				if(modify)
				{
					this.cxtProject.MenuItems.Add(mnuContextDelete);
				}
			}
		}

		/// <summary>
		/// Limited use caps clsRaltato.Projects at three. A new project joins that list whether or
		/// not it is visible.
		/// </summary>
		private void DoAddProject(object sender, System.EventArgs e)
		{
			// This repeats the test OnProjectMenuPopup uses, so only a user who may modify projects
			// adds one, however this handler is reached.
			if(!clsRaltato.User.ModifyProjects)
			{
				return;
			}

			// Limit the number of projects
			if (clsRaltato.Limited && clsRaltato.Projects.Count >= 3)
			{
				fclsUpgrade up = new fclsUpgrade();
				up.ShowDialog();
				return;
			}			
			this.Cursor = Cursors.WaitCursor;
			this.Refresh();

			// Retreives a new project...
			clsProject proj = clsRaltato.CreateNewProject();
			
			// No project will exist if user cancels...
			if(proj != null)
			{
				// The new project is saved and listed only if the properties dialog returns OK. On
				// cancel it is dropped.
				fclsProjectProperties fclsPref = new fclsProjectProperties(proj, clsRaltato.User);
				fclsPref.Parent = this;
				
				// Pop up edit window...
				
				if(fclsPref.ShowDialog() == DialogResult.OK)
				{
					clsRaltato.AddProject(proj);

					// Then stick it in the listview...
					clsRaltato.Projects.Add(proj);
					if(proj.Visible)
					{
						this.lvwProjects.AddProject(proj);
					}

					// Every user with access to the new project gets its visibility set to match
					// the project's Visible flag.
					ArrayList users = clsRaltato.GetUsers();

					// Set other user preferences accordingly
					foreach(clsUser u in users)
					{
						if(proj.UserHasAccess(u))
						{
							clsRaltato.SetProjectVisibility(proj, proj.Visible, u);
						}
					}
				}
			}
		}

		private void DoReactivateProjects(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			this.Refresh();
			// Opens the reveal dialog modally with this form as its Parent.
			fclsReactivate fclsReactivate = new fclsReactivate();
			fclsReactivate.Parent = this;
			fclsReactivate.ShowDialog();
		}

		// Switches current project
		private void DoSelectProject(object sender, System.EventArgs e)
		{
			// There are three cases. A project row starts the project with no task. A General task
			// row also starts its parent project with no task. Any other task row starts its
			// parent project with that task.
			if(this.lvwProjects.SelectedItems.Count > 0 && this.lvwProjects.SelectedItems[0] != null)
			{
				if(this.lvwProjects.SelectedItems[0].Tag is clsProject)
				{
					SwitchProject((clsProject)this.lvwProjects.SelectedItems[0].Tag, null);
				}
				else if(((clsTask)this.lvwProjects.SelectedItems[0].Tag).General)
				{
					SwitchProject(((clsTask)this.lvwProjects.SelectedItems[0].Tag).Parent, null);
				}
				else
				{
					SwitchProject(((clsTask)this.lvwProjects.SelectedItems[0].Tag).Parent, (clsTask)this.lvwProjects.SelectedItems[0].Tag);
				}
				UpdateToolBar();
			}
		}

		private void DoDeleteProject(object sender, System.EventArgs e)
		{
			string label;
			// Expects at least one selected row, because the single-row branch reads
			// SelectedItems[0]. The menus offer Delete only when a row is selected. The prompt
			// counts the rows when several are selected and names the item when there is one.
			if(this.lvwProjects.SelectedItems.Count > 1)
			{
				label = "Are you sure you want to delete the " + this.lvwProjects.SelectedItems.Count + " selected items? Time logged to these items will be lost.";
			}
			else
			{
				if(this.lvwProjects.SelectedItems[0].Tag is clsProject)
				{
					label = "Are you sure you want to delete the project '" + ((clsProject)this.lvwProjects.SelectedItems[0].Tag).name + "'? Time logged to this project will be lost.";
				}
				else
				{
					label = "Are you sure you want to delete the task '" + ((clsTask)this.lvwProjects.SelectedItems[0].Tag).Name + "'? Time logged to this task will be lost.";
				}
			}
			
			// Rows are deleted in selection order. Reaching the active project or task shows an
			// error and breaks out of the loop, so rows before it are already deleted and rows
			// after it are left.
			if(System.Windows.Forms.MessageBox.Show(label, "Raltato", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				foreach(System.Windows.Forms.ListViewItem lvi in this.lvwProjects.SelectedItems)
				{
					if(lvi.Tag is clsProject)
					{
						if(((clsProject)lvi.Tag) == clsRaltato.ActiveProject)
						{
							System.Windows.Forms.MessageBox.Show("You cannot delete the active project.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						}
						
						if(clsRaltato.DeleteProject((clsProject)lvi.Tag) == true)
						{
							this.lvwProjects.RemoveProject((clsProject)lvi.Tag);
						}
					}
					else
					{
						if(((clsTask)lvi.Tag) == clsRaltato.ActiveTask)
						{
							System.Windows.Forms.MessageBox.Show("You cannot delete the active task.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						}

						// A deleted task is removed from its parent's Tasks, and the list is
						// refreshed from the model rather than having the row removed directly.
						if(clsRaltato.DeleteTask(((clsTask)lvi.Tag)) == true)
						{
							((clsTask)lvi.Tag).Parent.Tasks.Remove(((clsTask)lvi.Tag));
							this.lvwProjects.RefreshList();
						}
					}
				}
			}
		}


		/// <summary>
		/// Needs a selected row. It lays txtEdit over that row's name and marks the list as in
		/// edit. The result is applied later by DoAcceptEdit or dropped by DoCancelEdit.
		/// </summary>
		private void DoRenameProject(object sender, System.EventArgs e)
		{
			if (this.lvwProjects.SelectedItems.Count > 0)
			{
				this.m_lviInEdit = this.lvwProjects.SelectedItems[0];
				Rectangle t = this.lvwProjects.GetItemRect(this.lvwProjects.SelectedIndices[0]);

				// If the rectangle is at the bottom of the listview, scroll down
				if (t.Y > this.lvwProjects.Bounds.Height - 16)
				{
					// If the row is within 16 pixels of the list's bottom edge, it is scrolled
					// into view and its rectangle is measured again, so the box lands on the row.
					m_lviInEdit.EnsureVisible();
					t = this.lvwProjects.GetItemRect(this.lvwProjects.SelectedIndices[0]);
				}
				
				if (m_lviInEdit.Tag is clsProject)
				{
					if(!clsRaltato.User.ModifyProjects)
					{
						return; // This should never happen, just in case for now
					}
					clsProject proj = ((clsProject)this.m_lviInEdit.Tag);
					// The box starts 35 pixels into the row for a project and 54 for a task, and
					// its width shrinks by the same amount. With a 184-pixel name column, the box
					// is 149 pixels wide for a project and 130 for a task.
					this.txtEdit.Location = new Point(t.Left + 35, t.Top + lvwProjects.Top);
					this.txtEdit.Width = lvwProjects.Columns[0].Width - 35;
					this.txtEdit.Text = proj.name;
				}				
				else
				{
					if(!clsRaltato.User.ModifyTasks)
					{
						return; // This should never happen, just in case for now
					}
					clsTask task = ((clsTask)this.m_lviInEdit.Tag);
					this.txtEdit.Location = new Point(t.Left + 54, t.Top + lvwProjects.Top);
					this.txtEdit.Width = lvwProjects.Columns[0].Width - 54;
					this.txtEdit.Text = task.Name;
				}
				// InEdit makes OnTick skip update polls and lets DoAcceptEdit act, until the edit
				// is accepted or cancelled.
				this.lvwProjects.InEdit = true;
				this.lvwProjects.Invalidate(); 
				this.txtEdit.Visible = true;
				this.txtEdit.Focus();
				this.txtEdit.SelectAll();
			}
		}
		/// <summary>
		/// Does nothing unless a rename is open, which is why it can be hooked to menu openings,
		/// Deactivate and status-bar clicks. The text box's text is stored as it stands.
		/// </summary>
		private void DoAcceptEdit(object sender, System.EventArgs e)
		{
			if(this.lvwProjects.InEdit == false)
			{
				return;
			}

			if(this.m_lviInEdit.Tag is clsProject)
			{
				clsProject proj = (clsProject)m_lviInEdit.Tag;

				// Apply the name
				proj.name = txtEdit.Text;

				// Update
				clsRaltato.UpdateProject(proj);
			}
			else
			{
				// A task has no separate update call here. After its name changes, its parent
				// project is passed to UpdateProject.
				clsTask task = (clsTask)m_lviInEdit.Tag;

				// Apply the name
				task.Name = txtEdit.Text;

				// Update
				clsRaltato.UpdateProject(task.Parent);
			}

			// hide
			txtEdit.Visible = false;

			// not in edit
			this.lvwProjects.InEdit = false;

			// Sort
			if(this.lvwProjects.AutoSort == true)
			{
				// A rename can change alphabetical order, so the list is sorted again when
				// AutoSort is on.
				this.lvwProjects.SortByProject();
			}

			this.lvwProjects.Invalidate();
		}
		/// <summary>
		/// Hides the editor and leaves every name unchanged. m_lviInEdit keeps its value, but
		/// InEdit being false stops it from being used.
		/// </summary>
		private void DoCancelEdit(object sender, System.EventArgs e)
		{
			// hide
			this.txtEdit.Visible = false;
			
			// not in edit
			this.lvwProjects.InEdit = false;
			
			this.lvwProjects.Invalidate();
		}

		/// <summary>
		/// Escape cancels and Enter accepts. Setting Handled stops the text box from processing the
		/// key any further.
		/// </summary>
		private void OnEditControlKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			switch(e.KeyChar)
			{
				case (char)(Keys.Escape):
					DoCancelEdit(sender, System.EventArgs.Empty);
					e.Handled = true;
					break;
				case (char)(Keys.Enter):
					DoAcceptEdit(sender, System.EventArgs.Empty);
					e.Handled = true;
					break;
			}
		}

		private void DoHideProject(object sender, System.EventArgs e)
		{
			// Each project row is hidden through SetProjectVisibility and its row removed. Each
			// task row is hidden through SetTaskVisibility, dropped from its parent's Tasks, and
			// the list refreshed. Reaching the active project or task shows an error and breaks
			// out of the loop, so later rows stay visible.
			foreach(System.Windows.Forms.ListViewItem lvi in this.lvwProjects.SelectedItems)
			{
				if(lvi.Tag is clsProject && ((clsProject)lvi.Tag) == clsRaltato.ActiveProject)
				{
					System.Windows.Forms.MessageBox.Show("You cannot hide the active project.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error);
					break;
				}
				
				if(lvi.Tag is clsProject && clsRaltato.SetProjectVisibility((clsProject)lvi.Tag, false) == true)
				{
					this.lvwProjects.RemoveProject((clsProject)lvi.Tag);
				}

				if(lvi.Tag is clsTask && ((clsTask)lvi.Tag) == clsRaltato.ActiveTask)
				{
					System.Windows.Forms.MessageBox.Show("You cannot hide the active task.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error  );
					break;
				}
				
				if(lvi.Tag is clsTask && clsRaltato.SetTaskVisibility((clsTask)lvi.Tag, false) == true)
				{
					((clsTask)lvi.Tag).Parent.Tasks.Remove(lvi.Tag);
					this.lvwProjects.RefreshList();
				}
				
			}
		}

		// Pops up project properties window
		private void DoProjectProperties(object sender, System.EventArgs e)
		{
			// Expects the first selected row to be a project, because its Tag is cast to
			// clsProject. The menus enable Properties only for a single selected project row.
			this.Cursor = Cursors.WaitCursor;
			this.Refresh();
			fclsProjectProperties fclsPref = new fclsProjectProperties((clsProject)this.lvwProjects.SelectedItems[0].Tag, clsRaltato.User);
			fclsPref.Parent = this;

			// Any result except Cancel counts as accepted. The list is sorted, the project is
			// saved, visibility is saved when the project was hidden, and the rows are refreshed.
			if(fclsPref.ShowDialog() != DialogResult.Cancel)
			{
				if(this.lvwProjects.AutoSort == true)
				{
					this.lvwProjects.SortByProject();
				}
				
				clsRaltato.UpdateProject((clsProject)this.lvwProjects.SelectedItems[0].Tag);

				if(((clsProject)this.lvwProjects.SelectedItems[0].Tag).Visible == false)
				{
					clsRaltato.SetProjectVisibility((clsProject)this.lvwProjects.SelectedItems[0].Tag, ((clsProject)this.lvwProjects.SelectedItems[0].Tag).Visible);
				}

				this.lvwProjects.RefreshList();
			}
		}

		/// <summary>
		/// Hidden entirely without GenerateReports. Otherwise the menu is rebuilt from
		/// ReportTemplates, which must not be null at this point. Main sets it before the first
		/// call.
		/// </summary>
		public void UpdateReportMenu()
		{
			if (clsRaltato.User.GenerateReports == false)
			{
				this.mnuReport.Visible = false;
				this.mnuReport.Enabled = false;
			}
			else
			{
				this.mnuReport.Visible = true;
				this.mnuReport.Enabled = true;
				this.mnuReport.MenuItems.Clear();
				
				
				// The sort is in place, so item n of the menu and entry n of ReportTemplates stay
				// the same template, and DoReport depends on that.
				ReportTemplates.Sort(new TemplateComparer());
				
				foreach(clsTemplate t in ReportTemplates)
				{
					System.Windows.Forms.MenuItem mnu = new System.Windows.Forms.MenuItem(t.Label + "...");
					mnu.Click += new System.EventHandler(DoReport);
					this.mnuReport.MenuItems.Add(mnu);
				}
			}
		}

		private void DoReport(object sender, System.EventArgs e)
		{

			this.Cursor = Cursors.WaitCursor;
			this.Refresh();
			// The clicked item's Index selects the template, which works only because
			// UpdateReportMenu built the items in the list's sorted order.
			clsTemplate t = (clsTemplate)ReportTemplates[((System.Windows.Forms.MenuItem)sender).Index];

			clsReport r = new clsReport();
			r.Template = t;
			r.Type = t.Type;

			fclsReport fclsRep = new fclsReport(r);
			fclsRep.Parent = this;
			fclsRep.ShowDialog();
			fclsRep.Dispose();
		}

		private void DoHelp(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MenuItem mnu = (System.Windows.Forms.MenuItem)sender;
			// Index picks one of three fixed help pages, each opened in a non-modal help window.
			// About, at Index 4, has its own handler, and any other Index does nothing.
			switch(mnu.Index)
			{
				case 0:
					fclsHelp fclsIntro = new fclsHelp("http://www.timetracker.example", "Raltato Help");
					fclsIntro.Show();
					break;
				case 1:
					fclsHelp fclsAdv = new fclsHelp("http://www.timetracker.example/help/support", "Raltato Help");
					fclsAdv.Show();
					break;
				case 2:
					fclsHelp fclsSearch = new fclsHelp("http://www.timetracker.example/help/forum", "Raltato Help");
					fclsSearch.Show();
					break;
			}
		}

		private void DoAbout(object sender, System.EventArgs e)
		{
			fclsAbout fclsAbout = new fclsAbout();
			fclsAbout.ShowDialog();
		}

		/// <summary>
		/// Opens the note dialog modally. The Note button and menu item are enabled only while a
		/// project is active.
		/// </summary>
		private void DoRecordNote(object sender, System.EventArgs e)
		{
			fclsRecordNote fclsNote = new fclsRecordNote();
			fclsNote.ShowDialog();
		}

		/// <summary>
		/// Expects the selected row to be a project, because the Task button and menu item are
		/// enabled only then. It adds a task with a unique default name, shows it under its
		/// project, selects it and starts a rename.
		/// </summary>
		private void DoAddTask(object sender, System.EventArgs e)
		{
			clsProject proj = (clsProject)this.lvwProjects.SelectedItems[0].Tag;
			String name;
			int number = 1;
			// Tries numbers from 1 upward until CheckTaskName accepts one. If New Task 1 and New
			// Task 2 are taken, the new task is New Task 3.
			while(proj.CheckTaskName("New Task " + number) == false)
			{
				number++;
			}
			name = "New Task " + number;

			clsTask task = new clsTask(name, proj);
			proj.Tasks.Add(task);
			clsRaltato.AddTask(task);

			this.lvwProjects.BeginUpdate();
			// BeginUpdate and EndUpdate keep the list from repainting while the project row is
			// opened and the selection moves to the new task's row.
			this.lvwProjects.OpenItem(this.lvwProjects.SelectedItems[0]);

			this.lvwProjects.SelectedItems.Clear();
			foreach(System.Windows.Forms.ListViewItem lvi in this.lvwProjects.Items)
			{
				if(lvi.Tag == task)
				{
					lvi.Selected = true;
				}
			}
			
			this.lvwProjects.EndUpdate();

			// The rename starts on the new task, which is now the first selected row.
			this.DoRenameProject(sender, System.EventArgs.Empty);
		}
		#endregion

		private void DoLayout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
		
		}

		private void mnuHelpSearch_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Main hooks this before anything else runs. Any exception on the UI thread that is not
		/// otherwise caught opens the error dialog modally instead of ending the process.
		/// </summary>
		private static void Application_ThreadException(object sender, 
			System.Threading.ThreadExceptionEventArgs e)
		{
			fclsError fclsErr = new fclsError(e.Exception);
			fclsErr.ShowDialog();
		}
	}
}
