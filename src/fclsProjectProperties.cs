/*
 * Edits a project in place: the constructor fills the controls from the project and from the
 * client, group and user lists, OnLoad centres the dialog over the main window, and DoOK copies
 * the controls back into the same project object. Nothing is written before DoOK, so closing any
 * other way leaves the project unchanged. Parent must be set before the form loads, because OnLoad
 * reads it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// The details, billing, report colour, visibility and access of a project. OK writes the
	/// controls into the project and the caller stores it; Cancel leaves it as it was.
	/// </summary>
	public class fclsProjectProperties : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblClient;
		private System.Windows.Forms.ComboBox cboClient;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblBudget;
		private System.Windows.Forms.NumericUpDown nudBudget;
		private System.Windows.Forms.Label lblRate;
		private System.Windows.Forms.NumericUpDown nudRate;
		private System.Windows.Forms.ComboBox cboBillingUnit;
		private System.Windows.Forms.Label lblColor;
		private ctrlColorComboBox cboColor;
		private System.Windows.Forms.CheckBox chkVisible;
		private System.Windows.Forms.GroupBox grpAccess;
		private System.Windows.Forms.RadioButton rdoEveryone;
		private System.Windows.Forms.RadioButton rdoChosen;
		private System.Windows.Forms.Label lblGroups;
		private System.Windows.Forms.CheckedListBox lstGroups;
		private System.Windows.Forms.Label lblUsers;
		private System.Windows.Forms.CheckedListBox lstUsers;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The caller's own instance; DoOK writes into it directly rather than into a copy.
		/// </summary>
		private clsProject project;
		#endregion
		#region Public Class Member Variables
		/// <summary>
		/// The main window. Control.Parent cannot be set on a top-level form.
		/// </summary>
		public new fclsProjectList Parent;
		#endregion
		#region Public Class Constructor (s)
		public fclsProjectProperties(clsProject project, clsUser user)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.project = project;

			txtName.Text = project.name;
			// "(none)" stays at index 0, so DoOK reads any index above 0 as a client; it stays
			// selected when the project has no client or its client is not among GetClients.
			cboClient.Items.Add("(none)");
			cboClient.SelectedIndex = 0;
			foreach(clsClient c in clsClient.GetClients())
			{
				cboClient.Items.Add(c);
				// Matched by Id, so a separate instance of the same client still gets selected.
				if(project.Client != null && project.Client.Id == c.Id)
				{
					cboClient.SelectedItem = c;
				}
			}
			txtDescription.Text = project.description;
			// NumericUpDown throws if the value lies outside 0 to 1,000,000,000, the range set in
			// InitializeComponent.
			nudBudget.Value = new decimal(project.hours_in_budget);
			nudRate.Value = new decimal(project.billing_rate);
			// The items follow the order of clsRaltato.BillingUnits, so the index is the unit.
			cboBillingUnit.SelectedIndex = (int)project.billing_unit;
			cboColor.PopulateColors();
			// A colour read from the database is not a named colour, so it is found by its value.
			foreach(Color c in cboColor.Items)
			{
				// The null test keeps the first item whose ARGB matches; if none matches, nothing
				// is selected and DoOK keeps the old colour.
				if(cboColor.SelectedItem == null && c.ToArgb() == project.ReportColor.ToArgb())
				{
					cboColor.SelectedItem = c;
				}
			}
			chkVisible.Checked = project.Visible;

			// The saved access is read into a copy with lists of its own: the copy constructor
			// shares the project's lists, which LoadAccessSettings clears.
			clsProject access = new clsProject(project);
			access.UserGroups = new ArrayList(project.UserGroups);
			access.Users = new ArrayList(project.Users);
			access.LoadAccessSettings();
			// If the stored type is neither All nor User, both buttons stay unchecked; DoOK then
			// stores User.
			rdoEveryone.Checked = access.AccessType == clsProject.AccessTypes.All;
			rdoChosen.Checked = access.AccessType == clsProject.AccessTypes.User;
			foreach(clsUserGroup ug in clsUserGroup.GetUserGroups())
			{
				lstGroups.Items.Add(ug, access.GroupHasAccess(ug));
			}
			foreach(clsUser u in clsRaltato.GetUsers())
			{
				bool granted = false;
				foreach(clsUser a in access.Users)
				{
					// A user is checked only if some entry has the same Id and HasAccess set;
					// duplicates cannot uncheck it.
					granted = granted || (a.Id == u.Id && a.HasAccess);
				}
				lstUsers.Items.Add(u, granted);
			}
			// CheckedChanged fires only on a change, so an unchecked rdoChosen would leave the
			// lists enabled without this call.
			DoCheckAccess(null, EventArgs.Empty);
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
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblClient = new System.Windows.Forms.Label();
			this.cboClient = new System.Windows.Forms.ComboBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblBudget = new System.Windows.Forms.Label();
			this.nudBudget = new System.Windows.Forms.NumericUpDown();
			this.lblRate = new System.Windows.Forms.Label();
			this.nudRate = new System.Windows.Forms.NumericUpDown();
			this.cboBillingUnit = new System.Windows.Forms.ComboBox();
			this.lblColor = new System.Windows.Forms.Label();
			this.cboColor = new ctrlColorComboBox();
			this.chkVisible = new System.Windows.Forms.CheckBox();
			this.grpAccess = new System.Windows.Forms.GroupBox();
			this.rdoEveryone = new System.Windows.Forms.RadioButton();
			this.rdoChosen = new System.Windows.Forms.RadioButton();
			this.lblGroups = new System.Windows.Forms.Label();
			this.lstGroups = new System.Windows.Forms.CheckedListBox();
			this.lblUsers = new System.Windows.Forms.Label();
			this.lstUsers = new System.Windows.Forms.CheckedListBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudBudget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRate)).BeginInit();
			this.grpAccess.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 12);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(96, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(108, 9);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(264, 20);
			this.txtName.TabIndex = 1;
			// 
			// lblClient
			// 
			this.lblClient.Location = new System.Drawing.Point(8, 40);
			this.lblClient.Name = "lblClient";
			this.lblClient.Size = new System.Drawing.Size(96, 16);
			this.lblClient.TabIndex = 2;
			this.lblClient.Text = "Client:";
			// 
			// cboClient
			// 
			this.cboClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboClient.Location = new System.Drawing.Point(108, 37);
			this.cboClient.Name = "cboClient";
			this.cboClient.Size = new System.Drawing.Size(264, 21);
			this.cboClient.TabIndex = 3;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 68);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(96, 16);
			this.lblDescription.TabIndex = 4;
			this.lblDescription.Text = "Description:";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(108, 65);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(264, 48);
			this.txtDescription.TabIndex = 5;
			// 
			// lblBudget
			// 
			this.lblBudget.Location = new System.Drawing.Point(8, 124);
			this.lblBudget.Name = "lblBudget";
			this.lblBudget.Size = new System.Drawing.Size(96, 16);
			this.lblBudget.TabIndex = 6;
			this.lblBudget.Text = "Budget (hours):";
			// 
			// nudBudget
			// 
			this.nudBudget.DecimalPlaces = 2;
			this.nudBudget.Location = new System.Drawing.Point(108, 121);
			this.nudBudget.Maximum = new decimal(1000000000);
			this.nudBudget.Name = "nudBudget";
			this.nudBudget.Size = new System.Drawing.Size(100, 20);
			this.nudBudget.TabIndex = 7;
			// 
			// lblRate
			// 
			this.lblRate.Location = new System.Drawing.Point(8, 152);
			this.lblRate.Name = "lblRate";
			this.lblRate.Size = new System.Drawing.Size(96, 16);
			this.lblRate.TabIndex = 8;
			this.lblRate.Text = "Billing rate:";
			// 
			// nudRate
			// 
			this.nudRate.DecimalPlaces = 2;
			this.nudRate.Location = new System.Drawing.Point(108, 149);
			this.nudRate.Maximum = new decimal(1000000000);
			this.nudRate.Name = "nudRate";
			this.nudRate.Size = new System.Drawing.Size(100, 20);
			this.nudRate.TabIndex = 9;
			// 
			// cboBillingUnit
			// 
			this.cboBillingUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboBillingUnit.Items.AddRange(new object[] {
																"per hour",
																"per minute",
																"per second",
																"flat rate"});
			this.cboBillingUnit.Location = new System.Drawing.Point(216, 149);
			this.cboBillingUnit.Name = "cboBillingUnit";
			this.cboBillingUnit.Size = new System.Drawing.Size(156, 21);
			this.cboBillingUnit.TabIndex = 10;
			// 
			// lblColor
			// 
			this.lblColor.Location = new System.Drawing.Point(8, 180);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(96, 16);
			this.lblColor.TabIndex = 11;
			this.lblColor.Text = "Report color:";
			// 
			// cboColor
			// 
			this.cboColor.Location = new System.Drawing.Point(108, 177);
			this.cboColor.Name = "cboColor";
			this.cboColor.Size = new System.Drawing.Size(164, 21);
			this.cboColor.TabIndex = 12;
			// 
			// chkVisible
			// 
			this.chkVisible.Location = new System.Drawing.Point(108, 205);
			this.chkVisible.Name = "chkVisible";
			this.chkVisible.Size = new System.Drawing.Size(264, 20);
			this.chkVisible.TabIndex = 13;
			this.chkVisible.Text = "Show this project in the list";
			// 
			// grpAccess
			// 
			this.grpAccess.Controls.Add(this.rdoEveryone);
			this.grpAccess.Controls.Add(this.rdoChosen);
			this.grpAccess.Controls.Add(this.lblGroups);
			this.grpAccess.Controls.Add(this.lstGroups);
			this.grpAccess.Controls.Add(this.lblUsers);
			this.grpAccess.Controls.Add(this.lstUsers);
			this.grpAccess.Location = new System.Drawing.Point(8, 232);
			this.grpAccess.Name = "grpAccess";
			this.grpAccess.Size = new System.Drawing.Size(364, 200);
			this.grpAccess.TabIndex = 14;
			this.grpAccess.TabStop = false;
			this.grpAccess.Text = "Access";
			// 
			// rdoEveryone
			// 
			this.rdoEveryone.Location = new System.Drawing.Point(12, 18);
			this.rdoEveryone.Name = "rdoEveryone";
			this.rdoEveryone.Size = new System.Drawing.Size(340, 20);
			this.rdoEveryone.TabIndex = 0;
			this.rdoEveryone.Text = "Everyone";
			// 
			// rdoChosen
			// 
			this.rdoChosen.Location = new System.Drawing.Point(12, 40);
			this.rdoChosen.Name = "rdoChosen";
			this.rdoChosen.Size = new System.Drawing.Size(340, 20);
			this.rdoChosen.TabIndex = 1;
			this.rdoChosen.Text = "Only these groups and users:";
			this.rdoChosen.CheckedChanged += new System.EventHandler(this.DoCheckAccess);
			// 
			// lblGroups
			// 
			this.lblGroups.Location = new System.Drawing.Point(28, 64);
			this.lblGroups.Name = "lblGroups";
			this.lblGroups.Size = new System.Drawing.Size(156, 16);
			this.lblGroups.TabIndex = 2;
			this.lblGroups.Text = "Groups:";
			// 
			// lstGroups
			// 
			this.lstGroups.CheckOnClick = true;
			this.lstGroups.Location = new System.Drawing.Point(28, 82);
			this.lstGroups.Name = "lstGroups";
			this.lstGroups.Size = new System.Drawing.Size(156, 109);
			this.lstGroups.TabIndex = 3;
			// 
			// lblUsers
			// 
			this.lblUsers.Location = new System.Drawing.Point(192, 64);
			this.lblUsers.Name = "lblUsers";
			this.lblUsers.Size = new System.Drawing.Size(160, 16);
			this.lblUsers.TabIndex = 4;
			this.lblUsers.Text = "Users:";
			// 
			// lstUsers
			// 
			this.lstUsers.CheckOnClick = true;
			this.lstUsers.Location = new System.Drawing.Point(192, 82);
			this.lstUsers.Name = "lstUsers";
			this.lstUsers.Size = new System.Drawing.Size(160, 109);
			this.lstUsers.TabIndex = 5;
			// 
			// butOK
			// 
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Location = new System.Drawing.Point(216, 442);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(75, 24);
			this.butOK.TabIndex = 15;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.DoOK);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(297, 442);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(75, 24);
			this.butCancel.TabIndex = 16;
			this.butCancel.Text = "Cancel";
			// 
			// fclsProjectProperties
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(380, 474);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblClient);
			this.Controls.Add(this.cboClient);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblBudget);
			this.Controls.Add(this.nudBudget);
			this.Controls.Add(this.lblRate);
			this.Controls.Add(this.nudRate);
			this.Controls.Add(this.cboBillingUnit);
			this.Controls.Add(this.lblColor);
			this.Controls.Add(this.cboColor);
			this.Controls.Add(this.chkVisible);
			this.Controls.Add(this.grpAccess);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsProjectProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Project Properties";
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.nudBudget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRate)).EndInit();
			this.grpAccess.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region Control Events
		/// <summary>
		/// Opens over the main window, whose wait cursor ends once the dialog is up.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			Parent.Cursor = Cursors.Arrow;
			// Integer centring: Parent.Left 100, Parent.Width 800 and Width 400 give Left = 100 +
			// 400 / 2 = 300.
			this.Location = new Point(Parent.Left + (Parent.Width - this.Width) / 2, Parent.Top + (Parent.Height - this.Height) / 2);
		}
		private void DoCheckAccess(object sender, EventArgs e)
		{
			// Only rdoChosen is wired, which is enough: checking either button of the pair changes
			// rdoChosen.
			lstGroups.Enabled = rdoChosen.Checked;
			lstUsers.Enabled = rdoChosen.Checked;
		}
		/// <summary>
		/// Writes the controls into the project; the form then closes through its DialogResult.
		/// The access lists are new lists, so a copy that shares the old ones keeps them.
		/// </summary>
		private void DoOK(object sender, EventArgs e)
		{
			project.name = txtName.Text;
			// Index 0 is "(none)", which becomes a null client.
			project.Client = cboClient.SelectedIndex > 0 ? (clsClient)cboClient.SelectedItem : null;
			project.description = txtDescription.Text;
			project.hours_in_budget = Convert.ToDouble(nudBudget.Value);
			project.billing_rate = Convert.ToDouble(nudRate.Value);
			project.billing_unit = (clsRaltato.BillingUnits)cboBillingUnit.SelectedIndex;
			// Null when the constructor found no matching colour.
			if(cboColor.SelectedItem != null)
			{
				project.ReportColor = (Color)cboColor.SelectedItem;
			}
			project.Visible = chkVisible.Checked;

			// Any state other than Everyone checked, including neither checked, stores User.
			project.AccessType = rdoEveryone.Checked ? clsProject.AccessTypes.All : clsProject.AccessTypes.User;
			ArrayList groups = new ArrayList();
			foreach(clsUserGroup ug in lstGroups.CheckedItems)
			{
				// The checked lists are still saved when Everyone is chosen. Unchecked items are
				// left out, not stored with HasAccess false.
				ug.HasAccess = true;
				groups.Add(ug);
			}
			project.UserGroups = groups;
			ArrayList users = new ArrayList();
			foreach(clsUser u in lstUsers.CheckedItems)
			{
				u.HasAccess = true;
				users.Add(u);
			}
			project.Users = users;
		}
		#endregion
	}
}
