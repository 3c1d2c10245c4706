/*
 * Loads the program settings, the company details and the database connection into a tabbed
 * dialog, and writes them back on OK. The constructor copies each value from clsRaltato.Settings
 * and clsRaltato.Company into its control. DoOK copies them back, updates the per-user Run
 * registry value, encodes the toolbar list into signed positions and sorts the main window's
 * buttons again. DoDatabaseChanged keeps the database fields enabled to match the chosen kind of
 * database and security mode, and MoveButton reorders the toolbar list. Cancel discards
 * everything, since nothing is written before DoOK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Raltato
{
	/// <summary>
	/// File > Configuration: the settings that clsConfig keeps, the company's details and the
	/// database. OK saves the settings; a change of database closes the open database, so that
	/// the caller connects to the new one. The caller applies the rest.
	/// </summary>
	public class fclsConfig : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.TabControl tabConfig;
		private ctrlTabPage tabGeneral;
		private ctrlTabPage tabToolbar;
		private ctrlTabPage tabCompany;
		private ctrlTabPage tabLicense;
		private ctrlTabPage tabAdvanced;
		private System.Windows.Forms.GroupBox grpStartup;
		private System.Windows.Forms.CheckBox chkLoadOnStartup;
		private System.Windows.Forms.CheckBox chkShowSplashScreen;
		private System.Windows.Forms.CheckBox chkMinimizeOnStartup;
		private System.Windows.Forms.GroupBox grpDisplay;
		private System.Windows.Forms.Label lblTimeFormat;
		private System.Windows.Forms.ComboBox cboTimeFormat;
		private System.Windows.Forms.CheckBox chkSortProjects;
		private System.Windows.Forms.CheckBox chkLockProjectOrder;
		private System.Windows.Forms.CheckBox chkShowStatusBar;
		private System.Windows.Forms.CheckBox chkShowToolBar;
		private System.Windows.Forms.Label lblButtons;
		private System.Windows.Forms.CheckedListBox chklstButtons;
		private System.Windows.Forms.Button butUp;
		private System.Windows.Forms.Button butDown;
		private System.Windows.Forms.Label lblCompanyName;
		private System.Windows.Forms.TextBox txtCompanyName;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.TextBox txtAddress;
		private System.Windows.Forms.Label lblPhone;
		private System.Windows.Forms.TextBox txtPhone;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblLicenseName;
		private System.Windows.Forms.TextBox txtLicenseName;
		private System.Windows.Forms.Label lblLicenseKey;
		private System.Windows.Forms.TextBox txtLicenseKey;
		private System.Windows.Forms.GroupBox grpDatabase;
		private System.Windows.Forms.RadioButton rdoLocal;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button butBrowse;
		private System.Windows.Forms.RadioButton rdoShared;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label lblSecurity;
		private System.Windows.Forms.ComboBox cboSecurity;
		private System.Windows.Forms.Label lblLogin;
		private System.Windows.Forms.TextBox txtLogin;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// The per-user Run key of Windows, whose values name programs started at logon; DoOK adds
		/// or removes the program's value there.
		/// </summary>
		private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
		#endregion
		#region Public Class Constructor (s)
		/// <summary>
		/// The toolbar tab lists the main window's buttons in their order; before the main window
		/// exists (a failed start) there are none, and their positions stay as saved.
		/// </summary>
		public fclsConfig()
		{
			InitializeComponent();

			chkLoadOnStartup.Checked = clsRaltato.Settings.LoadOnWindowsStartup;
			chkShowSplashScreen.Checked = clsRaltato.Settings.ShowSplashScreen;
			chkMinimizeOnStartup.Checked = clsRaltato.Settings.MinimizeOnStartup;
			// SelectedItem matches the saved text against the six format strings listed in
			// InitializeComponent.
			cboTimeFormat.SelectedItem = clsRaltato.Settings.TimeFormat;
			chkSortProjects.Checked = clsRaltato.Settings.SortProjectsAlphabetically;
			chkLockProjectOrder.Checked = clsRaltato.Settings.LockProjectOrder;
			chkShowStatusBar.Checked = clsRaltato.Settings.ShowStatusBar;
			chkShowToolBar.Checked = clsRaltato.Settings.ShowToolBar;
			// Each button is listed as checked when it is currently visible, so the list starts
			// out as the toolbar now looks.
			if(ctrlToolBarButton.ToolBarButtons != null)
			{
				foreach(ctrlToolBarButton button in ctrlToolBarButton.ToolBarButtons)
				{
					chklstButtons.Items.Add(button, button.Visible);
				}
			}

			txtCompanyName.Text = clsRaltato.Company.Name;
			txtAddress.Text = clsRaltato.Company.Address;
			txtPhone.Text = clsRaltato.Company.Phone;
			txtEmail.Text = clsRaltato.Company.Email;

			txtLicenseName.Text = clsRaltato.Settings.LicenseName;
			txtLicenseKey.Text = clsRaltato.Settings.LicenseKey;

			// DatabaseServer is the file of the local database and the host of the shared one.
			if(clsRaltato.Settings.DatabaseType == clsDatabase.DatabaseTypes.Sql)
			{
				rdoShared.Checked = true;
				txtServer.Text = clsRaltato.Settings.DatabaseServer;
			}
			else
			{
				rdoLocal.Checked = true;
				txtFile.Text = clsRaltato.Settings.DatabaseServer;
			}
			// The stored security mode's numeric value is used as the item index, so this depends
			// on the item order noted in InitializeComponent.
			cboSecurity.SelectedIndex = (int)clsRaltato.Settings.DatabaseSecurity;
			txtLogin.Text = clsRaltato.Settings.DatabaseLogin;
			txtPassword.Text = clsRaltato.Settings.DatabasePassword;
			// Called directly so that the enabled fields match the loaded values even where an
			// assignment above left a control unchanged and so fired no event.
			DoDatabaseChanged(null, EventArgs.Empty);
		}
		#endregion
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.tabConfig = new System.Windows.Forms.TabControl();
			this.tabGeneral = new ctrlTabPage();
			this.tabToolbar = new ctrlTabPage();
			this.tabCompany = new ctrlTabPage();
			this.tabLicense = new ctrlTabPage();
			this.tabAdvanced = new ctrlTabPage();
			this.grpStartup = new System.Windows.Forms.GroupBox();
			this.chkLoadOnStartup = new System.Windows.Forms.CheckBox();
			this.chkShowSplashScreen = new System.Windows.Forms.CheckBox();
			this.chkMinimizeOnStartup = new System.Windows.Forms.CheckBox();
			this.grpDisplay = new System.Windows.Forms.GroupBox();
			this.lblTimeFormat = new System.Windows.Forms.Label();
			this.cboTimeFormat = new System.Windows.Forms.ComboBox();
			this.chkSortProjects = new System.Windows.Forms.CheckBox();
			this.chkLockProjectOrder = new System.Windows.Forms.CheckBox();
			this.chkShowStatusBar = new System.Windows.Forms.CheckBox();
			this.chkShowToolBar = new System.Windows.Forms.CheckBox();
			this.lblButtons = new System.Windows.Forms.Label();
			this.chklstButtons = new System.Windows.Forms.CheckedListBox();
			this.butUp = new System.Windows.Forms.Button();
			this.butDown = new System.Windows.Forms.Button();
			this.lblCompanyName = new System.Windows.Forms.Label();
			this.txtCompanyName = new System.Windows.Forms.TextBox();
			this.lblAddress = new System.Windows.Forms.Label();
			this.txtAddress = new System.Windows.Forms.TextBox();
			this.lblPhone = new System.Windows.Forms.Label();
			this.txtPhone = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblLicenseName = new System.Windows.Forms.Label();
			this.txtLicenseName = new System.Windows.Forms.TextBox();
			this.lblLicenseKey = new System.Windows.Forms.Label();
			this.txtLicenseKey = new System.Windows.Forms.TextBox();
			this.grpDatabase = new System.Windows.Forms.GroupBox();
			this.rdoLocal = new System.Windows.Forms.RadioButton();
			this.lblFile = new System.Windows.Forms.Label();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.butBrowse = new System.Windows.Forms.Button();
			this.rdoShared = new System.Windows.Forms.RadioButton();
			this.lblServer = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.lblSecurity = new System.Windows.Forms.Label();
			this.cboSecurity = new System.Windows.Forms.ComboBox();
			this.lblLogin = new System.Windows.Forms.Label();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.tabConfig.SuspendLayout();
			this.grpStartup.SuspendLayout();
			this.grpDisplay.SuspendLayout();
			this.grpDatabase.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabConfig
			// 
			this.tabConfig.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.tabGeneral,
																					this.tabToolbar,
																					this.tabCompany,
																					this.tabLicense,
																					this.tabAdvanced});
			this.tabConfig.Location = new System.Drawing.Point(8, 8);
			this.tabConfig.Name = "tabConfig";
			this.tabConfig.SelectedIndex = 0;
			this.tabConfig.Size = new System.Drawing.Size(368, 304);
			this.tabConfig.TabIndex = 0;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.grpStartup,
																					 this.grpDisplay});
			this.tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Size = new System.Drawing.Size(360, 278);
			this.tabGeneral.TabIndex = 0;
			this.tabGeneral.Text = "General";
			// 
			// grpStartup
			// 
			this.grpStartup.BackColor = System.Drawing.Color.Transparent;
			this.grpStartup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.chkLoadOnStartup,
																					 this.chkShowSplashScreen,
																					 this.chkMinimizeOnStartup});
			this.grpStartup.Location = new System.Drawing.Point(8, 8);
			this.grpStartup.Name = "grpStartup";
			this.grpStartup.Size = new System.Drawing.Size(344, 92);
			this.grpStartup.TabIndex = 0;
			this.grpStartup.TabStop = false;
			this.grpStartup.Text = "Start-up";
			// 
			// chkLoadOnStartup
			// 
			this.chkLoadOnStartup.Location = new System.Drawing.Point(12, 20);
			this.chkLoadOnStartup.Name = "chkLoadOnStartup";
			this.chkLoadOnStartup.Size = new System.Drawing.Size(320, 20);
			this.chkLoadOnStartup.TabIndex = 0;
			this.chkLoadOnStartup.Text = "Load Raltato when Windows starts";
			// 
			// chkShowSplashScreen
			// 
			this.chkShowSplashScreen.Location = new System.Drawing.Point(12, 42);
			this.chkShowSplashScreen.Name = "chkShowSplashScreen";
			this.chkShowSplashScreen.Size = new System.Drawing.Size(320, 20);
			this.chkShowSplashScreen.TabIndex = 1;
			this.chkShowSplashScreen.Text = "Show splash screen";
			// 
			// chkMinimizeOnStartup
			// 
			this.chkMinimizeOnStartup.Location = new System.Drawing.Point(12, 64);
			this.chkMinimizeOnStartup.Name = "chkMinimizeOnStartup";
			this.chkMinimizeOnStartup.Size = new System.Drawing.Size(320, 20);
			this.chkMinimizeOnStartup.TabIndex = 2;
			this.chkMinimizeOnStartup.Text = "Minimize on start-up";
			// 
			// grpDisplay
			// 
			this.grpDisplay.BackColor = System.Drawing.Color.Transparent;
			this.grpDisplay.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lblTimeFormat,
																					 this.cboTimeFormat,
																					 this.chkSortProjects,
																					 this.chkLockProjectOrder,
																					 this.chkShowStatusBar,
																					 this.chkShowToolBar});
			this.grpDisplay.Location = new System.Drawing.Point(8, 108);
			this.grpDisplay.Name = "grpDisplay";
			this.grpDisplay.Size = new System.Drawing.Size(344, 144);
			this.grpDisplay.TabIndex = 1;
			this.grpDisplay.TabStop = false;
			this.grpDisplay.Text = "Display";
			// 
			// lblTimeFormat
			// 
			this.lblTimeFormat.Location = new System.Drawing.Point(12, 24);
			this.lblTimeFormat.Name = "lblTimeFormat";
			this.lblTimeFormat.Size = new System.Drawing.Size(80, 16);
			this.lblTimeFormat.TabIndex = 0;
			this.lblTimeFormat.Text = "Time format:";
			// 
			// cboTimeFormat
			// 
			this.cboTimeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTimeFormat.Items.AddRange(new object[] {
															   "HH:MM:SS",
															   "HH:MM",
															   "Hours, two decimal places",
															   "Hours, one decimal place",
															   "Minutes",
															   "Seconds"});
			this.cboTimeFormat.Location = new System.Drawing.Point(96, 20);
			this.cboTimeFormat.Name = "cboTimeFormat";
			this.cboTimeFormat.Size = new System.Drawing.Size(236, 21);
			this.cboTimeFormat.TabIndex = 1;
			// 
			// chkSortProjects
			// 
			this.chkSortProjects.Location = new System.Drawing.Point(12, 50);
			this.chkSortProjects.Name = "chkSortProjects";
			this.chkSortProjects.Size = new System.Drawing.Size(320, 20);
			this.chkSortProjects.TabIndex = 2;
			this.chkSortProjects.Text = "Sort projects alphabetically";
			// 
			// chkLockProjectOrder
			// 
			this.chkLockProjectOrder.Location = new System.Drawing.Point(12, 72);
			this.chkLockProjectOrder.Name = "chkLockProjectOrder";
			this.chkLockProjectOrder.Size = new System.Drawing.Size(320, 20);
			this.chkLockProjectOrder.TabIndex = 3;
			this.chkLockProjectOrder.Text = "Lock project order";
			// 
			// chkShowStatusBar
			// 
			this.chkShowStatusBar.Location = new System.Drawing.Point(12, 94);
			this.chkShowStatusBar.Name = "chkShowStatusBar";
			this.chkShowStatusBar.Size = new System.Drawing.Size(320, 20);
			this.chkShowStatusBar.TabIndex = 4;
			this.chkShowStatusBar.Text = "Show status bar";
			// 
			// chkShowToolBar
			// 
			this.chkShowToolBar.Location = new System.Drawing.Point(12, 116);
			this.chkShowToolBar.Name = "chkShowToolBar";
			this.chkShowToolBar.Size = new System.Drawing.Size(320, 20);
			this.chkShowToolBar.TabIndex = 5;
			this.chkShowToolBar.Text = "Show toolbar";
			// 
			// tabToolbar
			// 
			this.tabToolbar.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lblButtons,
																					 this.chklstButtons,
																					 this.butUp,
																					 this.butDown});
			this.tabToolbar.Location = new System.Drawing.Point(4, 22);
			this.tabToolbar.Name = "tabToolbar";
			this.tabToolbar.Size = new System.Drawing.Size(360, 278);
			this.tabToolbar.TabIndex = 1;
			this.tabToolbar.Text = "Toolbar";
			// 
			// lblButtons
			// 
			this.lblButtons.Location = new System.Drawing.Point(8, 8);
			this.lblButtons.Name = "lblButtons";
			this.lblButtons.Size = new System.Drawing.Size(344, 16);
			this.lblButtons.TabIndex = 0;
			this.lblButtons.Text = "Checked buttons are shown on the toolbar, in this order:";
			// 
			// chklstButtons
			// 
			this.chklstButtons.CheckOnClick = true;
			this.chklstButtons.Location = new System.Drawing.Point(8, 28);
			this.chklstButtons.Name = "chklstButtons";
			this.chklstButtons.Size = new System.Drawing.Size(248, 180);
			this.chklstButtons.TabIndex = 1;
			// 
			// butUp
			// 
			this.butUp.Location = new System.Drawing.Point(264, 28);
			this.butUp.Name = "butUp";
			this.butUp.Size = new System.Drawing.Size(88, 23);
			this.butUp.TabIndex = 2;
			this.butUp.Text = "Move Up";
			this.butUp.Click += new System.EventHandler(this.DoMoveUp);
			// 
			// butDown
			// 
			this.butDown.Location = new System.Drawing.Point(264, 56);
			this.butDown.Name = "butDown";
			this.butDown.Size = new System.Drawing.Size(88, 23);
			this.butDown.TabIndex = 3;
			this.butDown.Text = "Move Down";
			this.butDown.Click += new System.EventHandler(this.DoMoveDown);
			// 
			// tabCompany
			// 
			this.tabCompany.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lblCompanyName,
																					 this.txtCompanyName,
																					 this.lblAddress,
																					 this.txtAddress,
																					 this.lblPhone,
																					 this.txtPhone,
																					 this.lblEmail,
																					 this.txtEmail});
			this.tabCompany.Location = new System.Drawing.Point(4, 22);
			this.tabCompany.Name = "tabCompany";
			this.tabCompany.Size = new System.Drawing.Size(360, 278);
			this.tabCompany.TabIndex = 2;
			this.tabCompany.Text = "Company";
			// 
			// lblCompanyName
			// 
			this.lblCompanyName.Location = new System.Drawing.Point(8, 12);
			this.lblCompanyName.Name = "lblCompanyName";
			this.lblCompanyName.Size = new System.Drawing.Size(72, 16);
			this.lblCompanyName.TabIndex = 0;
			this.lblCompanyName.Text = "Name:";
			// 
			// txtCompanyName
			// 
			this.txtCompanyName.Location = new System.Drawing.Point(88, 8);
			this.txtCompanyName.Name = "txtCompanyName";
			this.txtCompanyName.Size = new System.Drawing.Size(264, 20);
			this.txtCompanyName.TabIndex = 1;
			// 
			// lblAddress
			// 
			this.lblAddress.Location = new System.Drawing.Point(8, 40);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new System.Drawing.Size(72, 16);
			this.lblAddress.TabIndex = 2;
			this.lblAddress.Text = "Address:";
			// 
			// txtAddress
			// 
			this.txtAddress.AcceptsReturn = true;
			this.txtAddress.Location = new System.Drawing.Point(88, 36);
			this.txtAddress.Multiline = true;
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.Size = new System.Drawing.Size(264, 72);
			this.txtAddress.TabIndex = 3;
			// 
			// lblPhone
			// 
			this.lblPhone.Location = new System.Drawing.Point(8, 120);
			this.lblPhone.Name = "lblPhone";
			this.lblPhone.Size = new System.Drawing.Size(72, 16);
			this.lblPhone.TabIndex = 4;
			this.lblPhone.Text = "Phone:";
			// 
			// txtPhone
			// 
			this.txtPhone.Location = new System.Drawing.Point(88, 116);
			this.txtPhone.Name = "txtPhone";
			this.txtPhone.Size = new System.Drawing.Size(264, 20);
			this.txtPhone.TabIndex = 5;
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(8, 148);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(72, 16);
			this.lblEmail.TabIndex = 6;
			this.lblEmail.Text = "Email:";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(88, 144);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(264, 20);
			this.txtEmail.TabIndex = 7;
			// 
			// tabLicense
			// 
			this.tabLicense.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lblLicenseName,
																					 this.txtLicenseName,
																					 this.lblLicenseKey,
																					 this.txtLicenseKey});
			this.tabLicense.Location = new System.Drawing.Point(4, 22);
			this.tabLicense.Name = "tabLicense";
			this.tabLicense.Size = new System.Drawing.Size(360, 278);
			this.tabLicense.TabIndex = 3;
			this.tabLicense.Text = "License";
			// 
			// lblLicenseName
			// 
			this.lblLicenseName.Location = new System.Drawing.Point(8, 12);
			this.lblLicenseName.Name = "lblLicenseName";
			this.lblLicenseName.Size = new System.Drawing.Size(92, 16);
			this.lblLicenseName.TabIndex = 0;
			this.lblLicenseName.Text = "Licensee name:";
			// 
			// txtLicenseName
			// 
			this.txtLicenseName.Location = new System.Drawing.Point(104, 8);
			this.txtLicenseName.Name = "txtLicenseName";
			this.txtLicenseName.Size = new System.Drawing.Size(248, 20);
			this.txtLicenseName.TabIndex = 1;
			// 
			// lblLicenseKey
			// 
			this.lblLicenseKey.Location = new System.Drawing.Point(8, 40);
			this.lblLicenseKey.Name = "lblLicenseKey";
			this.lblLicenseKey.Size = new System.Drawing.Size(92, 16);
			this.lblLicenseKey.TabIndex = 2;
			this.lblLicenseKey.Text = "License key:";
			// 
			// txtLicenseKey
			// 
			this.txtLicenseKey.Location = new System.Drawing.Point(104, 36);
			this.txtLicenseKey.Name = "txtLicenseKey";
			this.txtLicenseKey.Size = new System.Drawing.Size(248, 20);
			this.txtLicenseKey.TabIndex = 3;
			// 
			// tabAdvanced
			// 
			this.tabAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.grpDatabase});
			this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
			this.tabAdvanced.Name = "tabAdvanced";
			this.tabAdvanced.Size = new System.Drawing.Size(360, 278);
			this.tabAdvanced.TabIndex = 4;
			this.tabAdvanced.Text = "Advanced";
			// 
			// grpDatabase
			// 
			this.grpDatabase.BackColor = System.Drawing.Color.Transparent;
			this.grpDatabase.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.rdoLocal,
																					  this.lblFile,
																					  this.txtFile,
																					  this.butBrowse,
																					  this.rdoShared,
																					  this.lblServer,
																					  this.txtServer,
																					  this.lblSecurity,
																					  this.cboSecurity,
																					  this.lblLogin,
																					  this.txtLogin,
																					  this.lblPassword,
																					  this.txtPassword});
			this.grpDatabase.Location = new System.Drawing.Point(8, 8);
			this.grpDatabase.Name = "grpDatabase";
			this.grpDatabase.Size = new System.Drawing.Size(344, 220);
			this.grpDatabase.TabIndex = 0;
			this.grpDatabase.TabStop = false;
			this.grpDatabase.Text = "Database";
			// 
			// rdoLocal
			// 
			this.rdoLocal.Location = new System.Drawing.Point(12, 20);
			this.rdoLocal.Name = "rdoLocal";
			this.rdoLocal.Size = new System.Drawing.Size(320, 20);
			this.rdoLocal.TabIndex = 0;
			this.rdoLocal.Text = "Do not use a shared database.";
			this.rdoLocal.CheckedChanged += new System.EventHandler(this.DoDatabaseChanged);
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(28, 46);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(64, 16);
			this.lblFile.TabIndex = 1;
			this.lblFile.Text = "File:";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(96, 44);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(156, 20);
			this.txtFile.TabIndex = 2;
			// 
			// butBrowse
			// 
			this.butBrowse.Location = new System.Drawing.Point(260, 43);
			this.butBrowse.Name = "butBrowse";
			this.butBrowse.Size = new System.Drawing.Size(76, 23);
			this.butBrowse.TabIndex = 3;
			this.butBrowse.Text = "Browse...";
			this.butBrowse.Click += new System.EventHandler(this.DoBrowse);
			// 
			// rdoShared
			// 
			this.rdoShared.Location = new System.Drawing.Point(12, 76);
			this.rdoShared.Name = "rdoShared";
			this.rdoShared.Size = new System.Drawing.Size(320, 20);
			this.rdoShared.TabIndex = 4;
			this.rdoShared.Text = "Use a shared database on a server.";
			this.rdoShared.CheckedChanged += new System.EventHandler(this.DoDatabaseChanged);
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(28, 104);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(64, 16);
			this.lblServer.TabIndex = 5;
			this.lblServer.Text = "Server:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(96, 100);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(240, 20);
			this.txtServer.TabIndex = 6;
			// 
			// lblSecurity
			// 
			this.lblSecurity.Location = new System.Drawing.Point(28, 132);
			this.lblSecurity.Name = "lblSecurity";
			this.lblSecurity.Size = new System.Drawing.Size(64, 16);
			this.lblSecurity.TabIndex = 7;
			this.lblSecurity.Text = "Security:";
			// 
			// cboSecurity
			// 
			this.cboSecurity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// The items follow the values of clsDatabase.SecurityModes.
			this.cboSecurity.Items.AddRange(new object[] {
															 "Windows security",
															 "SQL security"});
			this.cboSecurity.Location = new System.Drawing.Point(96, 128);
			this.cboSecurity.Name = "cboSecurity";
			this.cboSecurity.Size = new System.Drawing.Size(240, 21);
			this.cboSecurity.TabIndex = 8;
			this.cboSecurity.SelectedIndexChanged += new System.EventHandler(this.DoDatabaseChanged);
			// 
			// lblLogin
			// 
			this.lblLogin.Location = new System.Drawing.Point(28, 160);
			this.lblLogin.Name = "lblLogin";
			this.lblLogin.Size = new System.Drawing.Size(64, 16);
			this.lblLogin.TabIndex = 9;
			this.lblLogin.Text = "Login:";
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(96, 156);
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.Size = new System.Drawing.Size(240, 20);
			this.txtLogin.TabIndex = 10;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(28, 188);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(64, 16);
			this.lblPassword.TabIndex = 11;
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(96, 184);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(240, 20);
			this.txtPassword.TabIndex = 12;
			// 
			// openFileDialog
			// 
			this.openFileDialog.CheckFileExists = false;
			this.openFileDialog.Filter = "Raltato database (*.db)|*.db|All files (*.*)|*.*";
			this.openFileDialog.Title = "Database File";
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(220, 320);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(75, 23);
			this.butOK.TabIndex = 1;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.DoOK);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(301, 320);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(75, 23);
			this.butCancel.TabIndex = 2;
			this.butCancel.Text = "Cancel";
			// 
			// fclsConfig
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(384, 352);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.tabConfig);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configuration";
			this.tabConfig.ResumeLayout(false);
			this.grpStartup.ResumeLayout(false);
			this.grpDisplay.ResumeLayout(false);
			this.grpDatabase.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Shows the database settings, for when the database cannot be opened or logged into.
		/// </summary>
		public void SwitchToAdvancedTab()
		{
			tabConfig.SelectedTab = tabAdvanced;
		}
		#endregion
		#region Control Events
		/// <summary>
		/// The file goes with the local database; the server, security, login and password with
		/// the shared one, and login and password only with SQL security.
		/// </summary>
		private void DoDatabaseChanged(object sender, EventArgs e)
		{
			txtFile.Enabled = rdoLocal.Checked;
			butBrowse.Enabled = rdoLocal.Checked;
			txtServer.Enabled = rdoShared.Checked;
			cboSecurity.Enabled = rdoShared.Checked;
			// Login and password are enabled only for a shared database with SQL security. Under
			// Windows security both boxes are disabled, but their text is kept and DoOK still
			// saves it.
			txtLogin.Enabled = rdoShared.Checked && cboSecurity.SelectedIndex == (int)clsDatabase.SecurityModes.Sql;
			txtPassword.Enabled = txtLogin.Enabled;
		}

		private void DoBrowse(object sender, EventArgs e)
		{
			// The dialog opens on the current file. CheckFileExists is off, so the name of a file
			// that does not exist yet can be chosen; Cancel leaves the text as it was.
			openFileDialog.FileName = txtFile.Text;
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				txtFile.Text = openFileDialog.FileName;
			}
		}

		private void DoMoveUp(object sender, EventArgs e)
		{
			MoveButton(-1);
		}

		private void DoMoveDown(object sender, EventArgs e)
		{
			MoveButton(1);
		}

		/// <summary>
		/// Moves the selected button one place, keeping its check.
		/// </summary>
		private void MoveButton(int step)
		{
			int i = chklstButtons.SelectedIndex;
			// Stops at either end: with five buttons, index 0 cannot move up to -1 and index 4
			// cannot move down to 5, which is past the last index.
			if(i < 0 || i + step < 0 || i + step >= chklstButtons.Items.Count)
			{
				return;
			}
			object button = chklstButtons.Items[i];
			// The check is read before RemoveAt, because removing and reinserting an item drops
			// its check state.
			bool visible = chklstButtons.GetItemChecked(i);
			chklstButtons.Items.RemoveAt(i);
			chklstButtons.Items.Insert(i + step, button);
			chklstButtons.SetItemChecked(i + step, visible);
			// Keeping the moved button selected lets repeated clicks carry it further.
			chklstButtons.SelectedIndex = i + step;
		}

		/// <summary>
		/// Saves the settings. Each button's position is its place in the list, counted from 1 so
		/// that its sign can tell visibility: negative hides it. The main window's button list is
		/// sorted again, so that PopulateToolBar lays the buttons out in the new order.
		/// </summary>
		private void DoOK(object sender, EventArgs e)
		{
			// The Run key is written only when the choice changes.
			if(chkLoadOnStartup.Checked != clsRaltato.Settings.LoadOnWindowsStartup)
			{
				RegistryKey key = Registry.CurrentUser.CreateSubKey(RUN_KEY);
				if(chkLoadOnStartup.Checked)
				{
					// The path is quoted so that a path containing spaces is read as one command.
					key.SetValue("Raltato", "\"" + Application.ExecutablePath + "\"");
				}
				else
				{
					// Passing false stops an exception when the value is already absent.
					key.DeleteValue("Raltato", false);
				}
				key.Close();
				clsRaltato.Settings.LoadOnWindowsStartup = chkLoadOnStartup.Checked;
			}
			clsRaltato.Settings.ShowSplashScreen = chkShowSplashScreen.Checked;
			clsRaltato.Settings.MinimizeOnStartup = chkMinimizeOnStartup.Checked;
			clsRaltato.Settings.TimeFormat = cboTimeFormat.Text;
			clsRaltato.Settings.SortProjectsAlphabetically = chkSortProjects.Checked;
			clsRaltato.Settings.LockProjectOrder = chkLockProjectOrder.Checked;
			clsRaltato.Settings.ShowStatusBar = chkShowStatusBar.Checked;
			clsRaltato.Settings.ShowToolBar = chkShowToolBar.Checked;

			// Example: Start checked at index 0 and Stop unchecked at index 1 give orders 1 and
			// -2. Index 0 needs the +1, since 0 has no sign.
			for(int i = 0; i < chklstButtons.Items.Count; i++)
			{
				ctrlToolBarButton button = (ctrlToolBarButton)chklstButtons.Items[i];
				button.Order = chklstButtons.GetItemChecked(i) ? i + 1 : -(i + 1);
				// Each button's setting is named after the button: tlbtnStart is kept in StartButtonPosition.
				clsRaltato.Settings[button.Name.Substring("tlbtn".Length) + "ButtonPosition"] = button.Order;
			}
			if(ctrlToolBarButton.ToolBarButtons != null)
			{
				// With no main window, the list above was empty, so nothing was stored and there
				// is nothing to sort.
				ctrlToolBarButton.ToolBarButtons.Sort(new ToolbarButtonComparer());
			}

			clsRaltato.Company.Name = txtCompanyName.Text;
			clsRaltato.Company.Address = txtAddress.Text;
			clsRaltato.Company.Phone = txtPhone.Text;
			clsRaltato.Company.Email = txtEmail.Text;

			clsRaltato.Settings.LicenseName = txtLicenseName.Text;
			clsRaltato.Settings.LicenseKey = txtLicenseKey.Text;

			clsDatabase.DatabaseTypes type = rdoShared.Checked ? clsDatabase.DatabaseTypes.Sql : clsDatabase.DatabaseTypes.Ole;
			// One setting serves both kinds of database, so only the box for the chosen kind is
			// stored and the other box's text is dropped.
			string server = rdoShared.Checked ? txtServer.Text : txtFile.Text;
			clsDatabase.SecurityModes security = (clsDatabase.SecurityModes)cboSecurity.SelectedIndex;
			// A difference in any of the five values counts as a change of database; when all five
			// match, the open connection is kept.
			if(type != clsRaltato.Settings.DatabaseType || server != clsRaltato.Settings.DatabaseServer ||
				security != clsRaltato.Settings.DatabaseSecurity || txtLogin.Text != clsRaltato.Settings.DatabaseLogin ||
				txtPassword.Text != clsRaltato.Settings.DatabasePassword)
			{
				clsRaltato.Settings.DatabaseType = type;
				clsRaltato.Settings.DatabaseServer = server;
				clsRaltato.Settings.DatabaseSecurity = security;
				clsRaltato.Settings.DatabaseLogin = txtLogin.Text;
				clsRaltato.Settings.DatabasePassword = txtPassword.Text;
				// The caller reconnects when it finds the database closed.
				clsRaltato.dbRaltato.Close();
			}

			// Written once at the end, after every setting above has been set.
			clsRaltato.Settings.Save();
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
