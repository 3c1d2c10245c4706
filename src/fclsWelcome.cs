/*
 * Runs a step-by-step setup wizard on one form, with four panels stacked at the same spot: license
 * key, shared-database choice, database server choice and user name. OnNext and OnBack work out
 * the current step from which panel is visible, and OnBack also checks the chosen radio button.
 * Each step writes its answers into the static clsRaltato.Settings and clsRaltato.User before
 * moving on. Installing the server and searching the network run on a BackgroundWorker while a
 * modal wait dialog blocks the handler; the completion handlers close that dialog and switch
 * panels. The form ends with DialogResult.OK when setup finishes, or Cancel when the user cancels.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Raltato;
using Raltato.Properties;

using Microsoft.Win32;

namespace Raltato
{
    /// <summary>
    /// Welcome dialog.
    /// </summary>
    public class fclsWelcome : Form
    {
        #region Data

        private System.ComponentModel.IContainer components;
        private Button butCancel;
        private Button butNext;
        private Button butBack;
        private Panel pnlLicenseKey;
        private TextBox txtKey;
        private Label lblLicenseKey;
        private TextBox txtName;
        private Label lblLicensee;
        private Panel pnlBanner;
        private Label lblPleaseEnter;
        private Panel pnlPersonalInfo;
        private Label lblUserInformation;
        private TextBox txtLastName;
        private Label lblLastName;
        private TextBox txtFirstName;
        private Label lblFirstName;
        private Label lblLost;

        private Panel pnlProfessional;
        private RadioButton rdoStandAlone;
        private RadioButton rdoClient;
        private RadioButton rdoServer;
        private Label label2;

        private Panel pnlClient;
        private Label label3;
        private Label label1;
        private ComboBox cboDatabase;
        /// <summary>
        /// Filled by DoFindSQLServers on the worker thread and read by OnFindSQLServersComplete
        /// once the worker has finished.
        /// </summary>
        DataTable dtServers;
        /// <summary>
        /// The wait dialog that OnNext shows modally while a worker runs; the matching completion
        /// handler closes it through this field.
        /// </summary>
        fclsWait dlgWait;
        /// <summary>
        /// Set on the worker thread by DoSQLServerInstallation and read on the UI thread by
        /// OnSQLServerInstallationComplete.
        /// </summary>
        bool installationResult;
        #endregion

        #region Private Methods

        /// <summary>
        /// Disposes the designer's component container only on an explicit Dispose call, and not
        /// during finalization.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && (components != null) )
                components.Dispose();

            base.Dispose( disposing );
        }

        /// <summary>
        /// All four step panels are placed at (12, 80), so the constructor's Visible settings
        /// decide which one shows first. The Next button starts disabled here, and the constructor
        /// then enables it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( fclsWelcome ) );
            this.butCancel = new System.Windows.Forms.Button();
            this.butNext = new System.Windows.Forms.Button();
            this.butBack = new System.Windows.Forms.Button();
            this.pnlLicenseKey = new System.Windows.Forms.Panel();
            this.lblLost = new System.Windows.Forms.Label();
            this.lblPleaseEnter = new System.Windows.Forms.Label();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.lblLicenseKey = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblLicensee = new System.Windows.Forms.Label();
            this.pnlPersonalInfo = new System.Windows.Forms.Panel();
            this.lblUserInformation = new System.Windows.Forms.Label();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.lblLastName = new System.Windows.Forms.Label();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.pnlBanner = new System.Windows.Forms.Panel();
            this.pnlProfessional = new System.Windows.Forms.Panel();
            this.rdoStandAlone = new System.Windows.Forms.RadioButton();
            this.rdoClient = new System.Windows.Forms.RadioButton();
            this.rdoServer = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlClient = new System.Windows.Forms.Panel();
            this.cboDatabase = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlLicenseKey.SuspendLayout();
            this.pnlPersonalInfo.SuspendLayout();
            this.pnlProfessional.SuspendLayout();
            this.pnlClient.SuspendLayout();
            this.SuspendLayout();
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point( 410, 327 );
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size( 75, 23 );
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Cancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler( this.OnCancel );
            // 
            // butNext
            // 
            this.butNext.Enabled = false;
            this.butNext.Location = new System.Drawing.Point( 323, 327 );
            this.butNext.Name = "butNext";
            this.butNext.Size = new System.Drawing.Size( 75, 23 );
            this.butNext.TabIndex = 0;
            this.butNext.Text = "Next >";
            this.butNext.UseVisualStyleBackColor = true;
            this.butNext.Click += new System.EventHandler( this.OnNext );
            // 
            // butBack
            // 
            this.butBack.Enabled = false;
            this.butBack.Location = new System.Drawing.Point( 242, 327 );
            this.butBack.Name = "butBack";
            this.butBack.Size = new System.Drawing.Size( 75, 23 );
            this.butBack.TabIndex = 2;
            this.butBack.Text = "< Back";
            this.butBack.UseVisualStyleBackColor = true;
            this.butBack.Click += new System.EventHandler( this.OnBack );
            // 
            // pnlLicenseKey
            // 
            this.pnlLicenseKey.Controls.Add( this.lblLost );
            this.pnlLicenseKey.Controls.Add( this.lblPleaseEnter );
            this.pnlLicenseKey.Controls.Add( this.txtKey );
            this.pnlLicenseKey.Controls.Add( this.lblLicenseKey );
            this.pnlLicenseKey.Controls.Add( this.txtName );
            this.pnlLicenseKey.Controls.Add( this.lblLicensee );
            this.pnlLicenseKey.Location = new System.Drawing.Point( 12, 80 );
            this.pnlLicenseKey.Name = "pnlLicenseKey";
            this.pnlLicenseKey.Size = new System.Drawing.Size( 476, 193 );
            this.pnlLicenseKey.TabIndex = 4;
            // 
            // lblLost
            // 
            this.lblLost.Location = new System.Drawing.Point( 9, 17 );
            this.lblLost.Name = "lblLost";
            this.lblLost.Size = new System.Drawing.Size( 451, 16 );
            this.lblLost.TabIndex = 7;
            this.lblLost.Text = "If you have lost your license key please contact support@vendor.example";
            // 
            // lblPleaseEnter
            // 
            this.lblPleaseEnter.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
            this.lblPleaseEnter.Location = new System.Drawing.Point( 9, 2 );
            this.lblPleaseEnter.Name = "lblPleaseEnter";
            this.lblPleaseEnter.Size = new System.Drawing.Size( 451, 16 );
            this.lblPleaseEnter.TabIndex = 6;
            this.lblPleaseEnter.Text = "Enter your name and license key below.";
            // 
            // txtKey
            // 
            this.txtKey.Location = new System.Drawing.Point( 11, 110 );
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size( 451, 20 );
            this.txtKey.TabIndex = 1;
            // 
            // lblLicenseKey
            // 
            this.lblLicenseKey.AutoSize = true;
            this.lblLicenseKey.Location = new System.Drawing.Point( 9, 94 );
            this.lblLicenseKey.Name = "lblLicenseKey";
            this.lblLicenseKey.Size = new System.Drawing.Size( 68, 13 );
            this.lblLicenseKey.TabIndex = 4;
            this.lblLicenseKey.Text = "License Key:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point( 11, 62 );
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size( 451, 20 );
            this.txtName.TabIndex = 0;
            // 
            // lblLicensee
            // 
            this.lblLicensee.AutoSize = true;
            this.lblLicensee.Location = new System.Drawing.Point( 9, 46 );
            this.lblLicensee.Name = "lblLicensee";
            this.lblLicensee.Size = new System.Drawing.Size( 84, 13 );
            this.lblLicensee.TabIndex = 2;
            this.lblLicensee.Text = "Licensee Name:";
            // 
            // pnlPersonalInfo
            // 
            this.pnlPersonalInfo.Controls.Add( this.lblUserInformation );
            this.pnlPersonalInfo.Controls.Add( this.txtLastName );
            this.pnlPersonalInfo.Controls.Add( this.lblLastName );
            this.pnlPersonalInfo.Controls.Add( this.txtFirstName );
            this.pnlPersonalInfo.Controls.Add( this.lblFirstName );
            this.pnlPersonalInfo.Location = new System.Drawing.Point( 12, 80 );
            this.pnlPersonalInfo.Name = "pnlPersonalInfo";
            this.pnlPersonalInfo.Size = new System.Drawing.Size( 476, 226 );
            this.pnlPersonalInfo.TabIndex = 7;
            this.pnlPersonalInfo.Visible = false;
            // 
            // lblUserInformation
            // 
            this.lblUserInformation.Location = new System.Drawing.Point( 9, 2 );
            this.lblUserInformation.Name = "lblUserInformation";
            this.lblUserInformation.Size = new System.Drawing.Size( 451, 40 );
            this.lblUserInformation.TabIndex = 6;
            this.lblUserInformation.Text = "Enter the name of the user that will be using this installation of Raltato. If you " +
                "plan to use a shared database it is recommended that you not use the defaults.";
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point( 11, 106 );
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size( 451, 20 );
            this.txtLastName.TabIndex = 5;
            this.txtLastName.Text = "User";
            // 
            // lblLastName
            // 
            this.lblLastName.AutoSize = true;
            this.lblLastName.Location = new System.Drawing.Point( 9, 90 );
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.Size = new System.Drawing.Size( 61, 13 );
            this.lblLastName.TabIndex = 4;
            this.lblLastName.Text = "Last Name:";
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point( 11, 58 );
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size( 451, 20 );
            this.txtFirstName.TabIndex = 3;
            this.txtFirstName.Text = "Raltato";
            // 
            // lblFirstName
            // 
            this.lblFirstName.AutoSize = true;
            this.lblFirstName.Location = new System.Drawing.Point( 9, 42 );
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.Size = new System.Drawing.Size( 60, 13 );
            this.lblFirstName.TabIndex = 2;
            this.lblFirstName.Text = "First Name:";
            // 
            // pnlBanner
            // 
            this.pnlBanner.BackgroundImage = global::Raltato.Properties.Resources.hello;
            this.pnlBanner.Location = new System.Drawing.Point( 0, 0 );
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size( 500, 57 );
            this.pnlBanner.TabIndex = 5;
            // 
            // pnlProfessional
            // 
            this.pnlProfessional.Controls.Add( this.rdoStandAlone );
            this.pnlProfessional.Controls.Add( this.rdoClient );
            this.pnlProfessional.Controls.Add( this.rdoServer );
            this.pnlProfessional.Controls.Add( this.label2 );
            this.pnlProfessional.Location = new System.Drawing.Point( 12, 80 );
            this.pnlProfessional.Name = "pnlProfessional";
            this.pnlProfessional.Size = new System.Drawing.Size( 476, 193 );
            this.pnlProfessional.TabIndex = 8;
            // 
            // rdoStandAlone
            // 
            this.rdoStandAlone.AutoSize = true;
            this.rdoStandAlone.Location = new System.Drawing.Point( 12, 75 );
            this.rdoStandAlone.Name = "rdoStandAlone";
            this.rdoStandAlone.Size = new System.Drawing.Size( 171, 17 );
            this.rdoStandAlone.TabIndex = 10;
            this.rdoStandAlone.TabStop = true;
            this.rdoStandAlone.Text = "Do not use a shared database.";
            this.rdoStandAlone.UseVisualStyleBackColor = true;
            // 
            // rdoClient
            // 
            this.rdoClient.AutoSize = true;
            this.rdoClient.Location = new System.Drawing.Point( 12, 52 );
            this.rdoClient.Name = "rdoClient";
            this.rdoClient.Size = new System.Drawing.Size( 299, 17 );
            this.rdoClient.TabIndex = 9;
            this.rdoClient.TabStop = true;
            this.rdoClient.Text = "Connect to a shared database on your local area network.";
            this.rdoClient.UseVisualStyleBackColor = true;
            // 
            // rdoServer
            // 
            this.rdoServer.AutoSize = true;
            this.rdoServer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rdoServer.Location = new System.Drawing.Point( 12, 29 );
            this.rdoServer.Name = "rdoServer";
            this.rdoServer.Size = new System.Drawing.Size( 228, 17 );
            this.rdoServer.TabIndex = 8;
            this.rdoServer.TabStop = true;
            this.rdoServer.Text = "Setup a shared database on this computer.";
            this.rdoServer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.rdoServer.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
            this.label2.Location = new System.Drawing.Point( 9, 2 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 451, 16 );
            this.label2.TabIndex = 6;
            this.label2.Text = "How would you like to configure Raltato on this computer?";
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add( this.cboDatabase );
            this.pnlClient.Controls.Add( this.label3 );
            this.pnlClient.Controls.Add( this.label1 );
            this.pnlClient.Location = new System.Drawing.Point( 12, 80 );
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size( 477, 219 );
            this.pnlClient.TabIndex = 9;
            // 
            // cboDatabase
            // 
            this.cboDatabase.FormattingEnabled = true;
            this.cboDatabase.Location = new System.Drawing.Point( 11, 20 );
            this.cboDatabase.Name = "cboDatabase";
            this.cboDatabase.Size = new System.Drawing.Size( 456, 21 );
            this.cboDatabase.TabIndex = 9;
            this.cboDatabase.SelectedIndexChanged += new System.EventHandler( this.OnSelectDatabase );
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
            this.label3.Location = new System.Drawing.Point( 8, 49 );
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size( 466, 32 );
            this.label3.TabIndex = 8;
            this.label3.Text = "Note: The database may not appear in the list. If this is the case enter it manua" +
                "lly using the form COMPUTER NAME\\RALTATO.";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
            this.label1.Location = new System.Drawing.Point( 8, 1 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 451, 16 );
            this.label1.TabIndex = 7;
            this.label1.Text = "Select the database to connect to:";
            // 
            // fclsWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 497, 361 );
            this.Controls.Add( this.pnlBanner );
            this.Controls.Add( this.butBack );
            this.Controls.Add( this.butNext );
            this.Controls.Add( this.butCancel );
            this.Controls.Add( this.pnlClient );
            this.Controls.Add( this.pnlPersonalInfo );
            this.Controls.Add( this.pnlProfessional );
            this.Controls.Add( this.pnlLicenseKey );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject( "$this.Icon" )));
            this.MaximizeBox = false;
            this.Name = "fclsWelcome";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Raltato Setup";
            this.pnlLicenseKey.ResumeLayout( false );
            this.pnlLicenseKey.PerformLayout();
            this.pnlPersonalInfo.ResumeLayout( false );
            this.pnlPersonalInfo.PerformLayout();
            this.pnlProfessional.ResumeLayout( false );
            this.pnlProfessional.PerformLayout();
            this.pnlClient.ResumeLayout( false );
            this.ResumeLayout( false );

        }

        /// <summary>
        /// Closes the wizard with Cancel so the caller can tell an aborted setup from a finished
        /// one.
        /// </summary>
        private void OnCancel( object sender, EventArgs e )
        {
            DialogResult = DialogResult.Cancel;

            Close();
        }

        /// <summary>
        /// Moves forward from whichever panel is visible, checking them in the order license key,
        /// shared-database choice, server choice. If none of those is visible, the user-name panel
        /// is assumed to be showing.
        /// </summary>
        private void OnNext( object sender, EventArgs e )
        {
            // Process current panel.
            if ( pnlLicenseKey.Visible == true )
            {
                // Check license key.
                clsRaltato.Settings.LicenseName = txtName.Text;
                // Both values are stored in Settings before the key is tested, so a rejected key
                // stays in Settings until the user enters another.
                clsRaltato.Settings.LicenseKey = txtKey.Text;
                // A failed test returns early and leaves the user on the license panel to correct
                // the key.
                if ( clsLicensing.TestKey( clsRaltato.Settings.LicenseKey ) == false )
                {
                    MessageBox.Show( "License key is invalid or license has expired.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return;
                }
                
                // Check for limited license.
                clsLicensing.ValidateKey();
                // After ValidateKey, a key flagged as Limited is refused with the same message as
                // a key that fails the test.
                if ( clsRaltato.Limited == true )
                {
                    MessageBox.Show( "License key is invalid or license has expired.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return;
                }

                // If professional edition show next panel, otherwise installation is complete.
                if ( clsRaltato.Professional == true )
                {
                    // Entering the choice panel from the license step selects the stand-alone
                    // option each time.
                    pnlLicenseKey.Visible = false;
                    pnlProfessional.Visible = true;
                    rdoStandAlone.Checked = true;
                    butBack.Enabled = true;
                }
                else
                {
                    // Return OK.
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else if ( pnlProfessional.Visible == true )
            {
                // Create user.
                clsRaltato.User = new clsUser();

                // Handle installation request.
                if ( rdoServer.Checked == true )
                {
                    // All three buttons are disabled so nothing can be clicked while the worker
                    // runs; OnSQLServerInstallationComplete enables them again.
                    butBack.Enabled = false;
                    butNext.Enabled = false;
                    butCancel.Enabled = false;

                    System.ComponentModel.BackgroundWorker Worker = new System.ComponentModel.BackgroundWorker();
                    Worker.DoWork += new System.ComponentModel.DoWorkEventHandler( DoSQLServerInstallation );
                    Worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler( OnSQLServerInstallationComplete );
                    // RunWorkerCompleted is raised on the UI thread. ShowDialog below keeps the
                    // message loop running, which lets the completion handler close dlgWait so
                    // this handler can continue and dispose it.
                    Worker.RunWorkerAsync();

                    // The dialog stays open until OnSQLServerInstallationComplete calls Close on
                    // it.
                    dlgWait = new fclsWait( "Installing SQL Server Express. This may take several minutes..." );
                    dlgWait.ShowDialog();
                    dlgWait.Dispose();
                }
                else if ( rdoClient.Checked == true )
                {
                    // Search for servers on network.
                    butBack.Enabled = false;
                    butNext.Enabled = false;
                    butCancel.Enabled = false;

                    System.ComponentModel.BackgroundWorker Worker = new System.ComponentModel.BackgroundWorker();
                    Worker.DoWork += new System.ComponentModel.DoWorkEventHandler( DoFindSQLServers );
                    Worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler( OnFindSQLServersComplete );
                    Worker.RunWorkerAsync();

                    dlgWait = new fclsWait( "Searching network..." );
                    dlgWait.ShowDialog();
                    dlgWait.Dispose();
                }
                else
                {
                    // Save settings.
                    clsRaltato.Settings.DatabaseType = clsDatabase.DatabaseTypes.Ole;

                    // Done.
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else if ( pnlClient.Visible == true )
            {
                // Create database connectivity and connect.
                clsRaltato.Settings.DatabaseType = clsDatabase.DatabaseTypes.Sql;
                // The server name is taken from the combo box text, so a name typed by hand works
                // as well as one picked from the list.
                clsRaltato.Settings.DatabaseServer = cboDatabase.Text;
                clsRaltato.Settings.DatabaseSecurity = clsDatabase.SecurityModes.Sql;
                clsRaltato.Settings.DatabaseLogin = "RaltatoApp";
                // Connects with SQL authentication, using a fixed login name and the
                // clsDatabase.SQL_PASSWORD constant.
                clsRaltato.Settings.DatabasePassword = clsDatabase.SQL_PASSWORD;

                // Disable while processing.
                butBack.Enabled = false;
                butNext.Enabled = false;
                butCancel.Enabled = false;

                // Get waiting cursor.
                this.Cursor = Cursors.WaitCursor;

                // Create database object.
                clsRaltato.dbRaltato = new clsDatabase();

                // Process login and handle errors.
                try
                {
                    // Only RaltatoDatabaseNotFoundException is caught here. A connection that
                    // fails without throwing is caught by the IsOpen check below.
                    clsRaltato.dbRaltato.Open( true ); // Perform first time scripts.
                }
                catch ( RaltatoDatabaseNotFoundException )
                {
                    butBack.Enabled = true;
                    butNext.Enabled = true;
                    butCancel.Enabled = true;

                    this.Cursor = Cursors.Default;

                    MessageBox.Show( "Error connecting to database.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return;
                }
                if ( clsRaltato.dbRaltato.IsOpen() == false )
                {
                    butBack.Enabled = true;
                    butNext.Enabled = true;
                    butCancel.Enabled = true;

                    this.Cursor = Cursors.Default;

                    MessageBox.Show( "Error connecting to database.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return;
                }

                // Process login.
                butBack.Enabled = true;
                butNext.Enabled = true;
                butCancel.Enabled = true;

                this.Cursor = Cursors.Default;

                // If Login returns false, the wizard stays on the server panel with the buttons
                // enabled, and no message is shown here.
                if ( clsRaltato.Login( clsRaltato.Settings.LicenseKey, "", true ) == true )
                {
                    pnlClient.Visible = false;
                    pnlPersonalInfo.Visible = true;

                    // Next panel.
                    butBack.Enabled = true;
                    butNext.Enabled = true;
                    butCancel.Enabled = true;

                    txtFirstName.Text = clsRaltato.User.FirstName;
                    txtLastName.Text = clsRaltato.User.LastName;
                }
            }
            else
            {
                // Final step: the names are copied into the user, and it is marked Modified before
                // being validated and saved.
                clsRaltato.User.FirstName = txtFirstName.Text;
                clsRaltato.User.LastName = txtLastName.Text;
                clsRaltato.User.Modified = true;
                // Validate returns an empty string when the user is valid; otherwise it returns
                // the error text shown to the user.
                if ( clsRaltato.User.Validate() != string.Empty )
                {
                    MessageBox.Show( clsRaltato.User.Validate(), "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return;
                }
                // Saves the user first, and only then closes the wizard with OK.
                clsRaltato.UpdateUser();

                // Update database.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void DoSQLServerInstallation( object sender, System.ComponentModel.DoWorkEventArgs e )
        {
            // The result is kept in a field so the completion handler can read it after the worker
            // ends.
            installationResult = clsDatabase.InstallSQLExpress();
        }

        private void OnSQLServerInstallationComplete( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e )
        {
            // Closing the wait dialog lets the ShowDialog call in OnNext return.
            dlgWait.Close();

            // On a failed install, the buttons are enabled again and the wizard stays on the
            // choice panel with no message.
            if ( installationResult == false )
            {
                butCancel.Enabled = true;
                butBack.Enabled = true;
                butNext.Enabled = true;
            }
            else
            {
                // A firewall failure only produces a warning, and setup goes on to connect to the
                // database.
                if ( clsFirewall.AddSqlServerExceptions() == false )
                {
                    MessageBox.Show( "Could not add firewall exceptions for SQL Server Express.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                }

                clsRaltato.dbRaltato = new clsDatabase();
                clsRaltato.dbRaltato.Open( true );
                // This call passes false as the last argument, where the server path in OnNext
                // passes true.
                if ( clsRaltato.Login( clsRaltato.Settings.LicenseKey, "", false ) == true )
                {
                    pnlProfessional.Visible = false;
                    pnlPersonalInfo.Visible = true;
                    
                    // Next panel.
                    butBack.Enabled = true;
                    butNext.Enabled = true;
                    butCancel.Enabled = true;

                    txtFirstName.Text = clsRaltato.User.FirstName;
                    txtLastName.Text = clsRaltato.User.LastName;
                }
                else
                {
                    butCancel.Enabled = true;
                    butBack.Enabled = true;
                    butNext.Enabled = true;

                    MessageBox.Show( "Error connecting to database.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Error );
                }
            }
        }

        private void DoFindSQLServers( object sender, System.ComponentModel.DoWorkEventArgs e )
        {
            // Column 0 of the returned table is ServerName and column 1 is InstanceName, which is
            // what OnFindSQLServersComplete reads.
            dtServers = System.Data.Sql.SqlDataSourceEnumerator.Instance.GetDataSources();
        }

        private void OnFindSQLServersComplete( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e )
        {
            // Closes the "Searching network..." dialog so OnNext can continue past ShowDialog.
            dlgWait.Close();

            cboDatabase.Items.Clear();
            // A search that failed (Mono has no SqlDataSourceEnumerator) lists nothing.
            if ( e.Error == null )
            foreach ( DataRow dr in dtServers.Rows )
            {
                // Rows with an empty server or instance name are skipped, so an instance without a
                // name is not listed. For example, server "HOST1" and instance "RALTATO" give
                // "HOST1\RALTATO".
                if ( dr[0].ToString() != "" && dr[1].ToString() != "" )
                {
                    string stServer = dr[0].ToString();
                    stServer += "\\" + dr[1].ToString();
                    cboDatabase.Items.Add( stServer );
                }
            }
            // Stops at the first entry containing RALTATO in any letter case, because setting
            // SelectedIndex ends the loop. If nothing matches, nothing is selected and the name
            // can be typed in by hand.
            for ( int i = 0; i < cboDatabase.Items.Count && cboDatabase.SelectedIndex < 0; i++ )
            {
                if ( cboDatabase.Items[i].ToString().ToUpper().Contains( "RALTATO" ) == true )
                {
                    cboDatabase.SelectedIndex = i;
                }
            }

            // Next panel.
            pnlProfessional.Visible = false;
            // The server panel is shown and Next is enabled even when the list is empty, so a
            // server can be typed in by hand.
            pnlClient.Visible = true;
            butBack.Enabled = true;
            butNext.Enabled = true;
            butCancel.Enabled = true;
        }

        /// <summary>
        /// Moves back one step. When the user-name panel is showing, the checked radio button picks
        /// the way back. For example, with rdoServer checked, Back returns to the choice panel and
        /// skips the server panel, which that path never showed.
        /// </summary>
        private void OnBack( object sender, EventArgs e )
        {
            // From the choice panel, Back goes to the license panel, which is the first step, so
            // Back is disabled there.
            if ( pnlProfessional.Visible == true )
            {
                pnlProfessional.Visible = false;
                pnlLicenseKey.Visible = true;
                butBack.Enabled = false;
                butNext.Enabled = true;
            }
            else if ( pnlClient.Visible == true )
            {
                // Back is not changed here because it is already enabled on the choice panel.
                pnlClient.Visible = false;
                pnlProfessional.Visible = true;
                butNext.Enabled = true;
            }
            else if ( rdoServer.Checked == true )
            {
                pnlProfessional.Visible = true;
                pnlPersonalInfo.Visible = false;
                butBack.Enabled = true;
                butNext.Enabled = true;
            }
            else if ( rdoClient.Checked == true )
            {
                pnlClient.Visible = true;
                pnlPersonalInfo.Visible = false;
                butBack.Enabled = true;
                butNext.Enabled = true;
            }
            else
            {
                pnlLicenseKey.Visible = true;
                pnlPersonalInfo.Visible = false;
                butBack.Enabled = true;
                butNext.Enabled = true;
            }
        }

        #endregion

        #region  Protected Methods


        // Custom paint.
        protected override void OnPaint( PaintEventArgs e )
        {
            // Draws two etched separators as a dark line with a light line one pixel below. One
            // sits just under the 57-pixel banner, at y 57 and 58; the other sits above the
            // buttons, at y 314 and 315.
            Graphics gr = e.Graphics;
            gr.DrawLine( SystemPens.ControlDark, 0, 57, 503, 57 );
            gr.DrawLine( SystemPens.ControlLightLight, 0, 58, 503, 58 );
            gr.DrawLine( SystemPens.ControlDark, 14, 314, 486, 314 );
            gr.DrawLine( SystemPens.ControlLightLight, 14, 315, 486, 315 );

            // The base call comes after the lines are drawn, so Paint event handlers run after the
            // separators.
            base.OnPaint( e );
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Overrides the designer's visibility settings, since the designer leaves the choice and
        /// server panels visible, so the wizard always opens on the license panel.
        /// </summary>
        public fclsWelcome()
        {
            InitializeComponent();

            // Next button enabled only for first screen.
            butNext.Enabled = true;

            // Show first screen.
            pnlLicenseKey.Visible = true;
            pnlProfessional.Visible = false;
            pnlClient.Visible = false;
            pnlPersonalInfo.Visible = false;
        }

        #endregion

        /// <summary>
        /// Picking a server from the list enables Next.
        /// </summary>
        private void OnSelectDatabase( object sender, EventArgs e )
        {
            butNext.Enabled = true;
        }
    }
}
