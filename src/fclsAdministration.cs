/*
 * Edits the shared database's users, user groups and project access in memory, and writes them
 * back only on OK. The constructor loads users, groups and projects into three lists, and every
 * handler edits those objects in place. After each add or remove, FillGroups rebuilds every
 * control that shows groups from m_groups and then shows the current user and project again. The
 * m_loading flag is raised while code fills controls, so the change events that filling fires
 * return without touching the data. DoOK compares the groups with a fresh read of the stored ones
 * and then saves projects and users.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// File > Administration, for an administrator of the shared database: the users with their
	/// group and rights, the user groups, and who may use each project. Changes are kept here
	/// until OK, which saves them and returns OK when something changed.
	/// </summary>
	public class fclsAdministration : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.TabControl tabAdmin;
		private ctrlTabPage tabUsers;
		private ctrlTabPage tabGroups;
		private ctrlTabPage tabAccess;
		private System.Windows.Forms.Label lblUsers;
		private System.Windows.Forms.ListBox lstUsers;
		private System.Windows.Forms.Label lblGroup;
		private System.Windows.Forms.ComboBox cboGroup;
		private System.Windows.Forms.GroupBox grpRights;
		private System.Windows.Forms.CheckBox chkAdministrator;
		private System.Windows.Forms.CheckBox chkModifyProjects;
		private System.Windows.Forms.CheckBox chkModifyTasks;
		private System.Windows.Forms.CheckBox chkModifyClientInfo;
		private System.Windows.Forms.CheckBox chkGenerateReports;
		private System.Windows.Forms.Label lblGroups;
		private System.Windows.Forms.ListBox lstGroups;
		private System.Windows.Forms.TextBox txtGroup;
		private System.Windows.Forms.Button butAddGroup;
		private System.Windows.Forms.Button butRemoveGroup;
		private System.Windows.Forms.Label lblProject;
		private System.Windows.Forms.ComboBox cboProject;
		private System.Windows.Forms.RadioButton rdoEveryone;
		private System.Windows.Forms.RadioButton rdoChosen;
		private System.Windows.Forms.Label lblAccessGroups;
		private System.Windows.Forms.CheckedListBox chklstGroups;
		private System.Windows.Forms.Label lblAccessUsers;
		private System.Windows.Forms.CheckedListBox chklstUsers;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Loaded once in the constructor; the list boxes hold these same objects, so edits through
		/// the controls change them directly and DoOK saves them from here.
		/// </summary>
		private ArrayList m_users;
		private ArrayList m_groups;
		private ArrayList m_projects;
		/// <summary>
		/// Raised by any edit; while it is false, DoOK saves nothing and answers Cancel.
		/// </summary>
		private bool m_modified = false;
		/// <summary>
		/// Set while controls are filled, so that their change events change nothing.
		/// </summary>
		private bool m_loading = false;
		#endregion
		#region Public Class Constructor (s)
		public fclsAdministration()
		{
			InitializeComponent();

			m_users = clsRaltato.GetUsers();
			m_groups = clsUserGroup.GetUserGroups();
			m_projects = clsRaltato.GetProjects(null, false);
			foreach(clsUser u in m_users)
			{
				lstUsers.Items.Add(u);
			}
			foreach(clsProject p in m_projects)
			{
				cboProject.Items.Add(p);
			}
			// The lists are filled before FillGroups runs. With nothing selected yet, its calls to
			// the selection handlers only clear the access lists, and setting SelectedIndex below
			// then fires DoSelectUser and DoSelectProject through their events.
			FillGroups();
			if(lstUsers.Items.Count > 0)
			{
				lstUsers.SelectedIndex = 0;
			}
			if(cboProject.Items.Count > 0)
			{
				cboProject.SelectedIndex = 0;
			}
		}
		#endregion
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.tabAdmin = new System.Windows.Forms.TabControl();
			this.tabUsers = new ctrlTabPage();
			this.tabGroups = new ctrlTabPage();
			this.tabAccess = new ctrlTabPage();
			this.lblUsers = new System.Windows.Forms.Label();
			this.lstUsers = new System.Windows.Forms.ListBox();
			this.lblGroup = new System.Windows.Forms.Label();
			this.cboGroup = new System.Windows.Forms.ComboBox();
			this.grpRights = new System.Windows.Forms.GroupBox();
			this.chkAdministrator = new System.Windows.Forms.CheckBox();
			this.chkModifyProjects = new System.Windows.Forms.CheckBox();
			this.chkModifyTasks = new System.Windows.Forms.CheckBox();
			this.chkModifyClientInfo = new System.Windows.Forms.CheckBox();
			this.chkGenerateReports = new System.Windows.Forms.CheckBox();
			this.lblGroups = new System.Windows.Forms.Label();
			this.lstGroups = new System.Windows.Forms.ListBox();
			this.txtGroup = new System.Windows.Forms.TextBox();
			this.butAddGroup = new System.Windows.Forms.Button();
			this.butRemoveGroup = new System.Windows.Forms.Button();
			this.lblProject = new System.Windows.Forms.Label();
			this.cboProject = new System.Windows.Forms.ComboBox();
			this.rdoEveryone = new System.Windows.Forms.RadioButton();
			this.rdoChosen = new System.Windows.Forms.RadioButton();
			this.lblAccessGroups = new System.Windows.Forms.Label();
			this.chklstGroups = new System.Windows.Forms.CheckedListBox();
			this.lblAccessUsers = new System.Windows.Forms.Label();
			this.chklstUsers = new System.Windows.Forms.CheckedListBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.tabAdmin.SuspendLayout();
			this.grpRights.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabAdmin
			// 
			this.tabAdmin.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.tabUsers,
																				   this.tabGroups,
																				   this.tabAccess});
			this.tabAdmin.Location = new System.Drawing.Point(8, 8);
			this.tabAdmin.Name = "tabAdmin";
			this.tabAdmin.SelectedIndex = 0;
			this.tabAdmin.Size = new System.Drawing.Size(448, 304);
			this.tabAdmin.TabIndex = 0;
			// 
			// tabUsers
			// 
			this.tabUsers.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lblUsers,
																				   this.lstUsers,
																				   this.lblGroup,
																				   this.cboGroup,
																				   this.grpRights});
			this.tabUsers.Location = new System.Drawing.Point(4, 22);
			this.tabUsers.Name = "tabUsers";
			this.tabUsers.Size = new System.Drawing.Size(440, 278);
			this.tabUsers.TabIndex = 0;
			this.tabUsers.Text = "Users";
			// 
			// lblUsers
			// 
			this.lblUsers.Location = new System.Drawing.Point(8, 8);
			this.lblUsers.Name = "lblUsers";
			this.lblUsers.Size = new System.Drawing.Size(200, 16);
			this.lblUsers.TabIndex = 0;
			this.lblUsers.Text = "Users:";
			// 
			// lstUsers
			// 
			this.lstUsers.Location = new System.Drawing.Point(8, 28);
			this.lstUsers.Name = "lstUsers";
			this.lstUsers.Size = new System.Drawing.Size(200, 238);
			this.lstUsers.TabIndex = 1;
			this.lstUsers.SelectedIndexChanged += new System.EventHandler(this.DoSelectUser);
			// 
			// lblGroup
			// 
			this.lblGroup.Location = new System.Drawing.Point(216, 30);
			this.lblGroup.Name = "lblGroup";
			this.lblGroup.Size = new System.Drawing.Size(48, 16);
			this.lblGroup.TabIndex = 2;
			this.lblGroup.Text = "Group:";
			// 
			// cboGroup
			// 
			this.cboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboGroup.Location = new System.Drawing.Point(268, 26);
			this.cboGroup.Name = "cboGroup";
			this.cboGroup.Size = new System.Drawing.Size(164, 21);
			this.cboGroup.TabIndex = 3;
			this.cboGroup.SelectedIndexChanged += new System.EventHandler(this.DoUserChanged);
			// 
			// grpRights
			// 
			this.grpRights.BackColor = System.Drawing.Color.Transparent;
			this.grpRights.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkAdministrator,
																					this.chkModifyProjects,
																					this.chkModifyTasks,
																					this.chkModifyClientInfo,
																					this.chkGenerateReports});
			this.grpRights.Location = new System.Drawing.Point(216, 56);
			this.grpRights.Name = "grpRights";
			this.grpRights.Size = new System.Drawing.Size(216, 144);
			this.grpRights.TabIndex = 4;
			this.grpRights.TabStop = false;
			this.grpRights.Text = "Rights";
			// 
			// chkAdministrator
			// 
			this.chkAdministrator.Location = new System.Drawing.Point(12, 20);
			this.chkAdministrator.Name = "chkAdministrator";
			this.chkAdministrator.Size = new System.Drawing.Size(196, 20);
			this.chkAdministrator.TabIndex = 0;
			this.chkAdministrator.Text = "Administrator";
			this.chkAdministrator.CheckedChanged += new System.EventHandler(this.DoUserChanged);
			// 
			// chkModifyProjects
			// 
			this.chkModifyProjects.Location = new System.Drawing.Point(12, 44);
			this.chkModifyProjects.Name = "chkModifyProjects";
			this.chkModifyProjects.Size = new System.Drawing.Size(196, 20);
			this.chkModifyProjects.TabIndex = 1;
			this.chkModifyProjects.Text = "Modify projects";
			this.chkModifyProjects.CheckedChanged += new System.EventHandler(this.DoUserChanged);
			// 
			// chkModifyTasks
			// 
			this.chkModifyTasks.Location = new System.Drawing.Point(12, 68);
			this.chkModifyTasks.Name = "chkModifyTasks";
			this.chkModifyTasks.Size = new System.Drawing.Size(196, 20);
			this.chkModifyTasks.TabIndex = 2;
			this.chkModifyTasks.Text = "Modify tasks";
			this.chkModifyTasks.CheckedChanged += new System.EventHandler(this.DoUserChanged);
			// 
			// chkModifyClientInfo
			// 
			this.chkModifyClientInfo.Location = new System.Drawing.Point(12, 92);
			this.chkModifyClientInfo.Name = "chkModifyClientInfo";
			this.chkModifyClientInfo.Size = new System.Drawing.Size(196, 20);
			this.chkModifyClientInfo.TabIndex = 3;
			this.chkModifyClientInfo.Text = "Modify client information";
			this.chkModifyClientInfo.CheckedChanged += new System.EventHandler(this.DoUserChanged);
			// 
			// chkGenerateReports
			// 
			this.chkGenerateReports.Location = new System.Drawing.Point(12, 116);
			this.chkGenerateReports.Name = "chkGenerateReports";
			this.chkGenerateReports.Size = new System.Drawing.Size(196, 20);
			this.chkGenerateReports.TabIndex = 4;
			this.chkGenerateReports.Text = "Generate reports";
			this.chkGenerateReports.CheckedChanged += new System.EventHandler(this.DoUserChanged);
			// 
			// tabGroups
			// 
			this.tabGroups.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblGroups,
																					this.lstGroups,
																					this.txtGroup,
																					this.butAddGroup,
																					this.butRemoveGroup});
			this.tabGroups.Location = new System.Drawing.Point(4, 22);
			this.tabGroups.Name = "tabGroups";
			this.tabGroups.Size = new System.Drawing.Size(440, 278);
			this.tabGroups.TabIndex = 1;
			this.tabGroups.Text = "User Groups";
			// 
			// lblGroups
			// 
			this.lblGroups.Location = new System.Drawing.Point(8, 8);
			this.lblGroups.Name = "lblGroups";
			this.lblGroups.Size = new System.Drawing.Size(200, 16);
			this.lblGroups.TabIndex = 0;
			this.lblGroups.Text = "User groups:";
			// 
			// lstGroups
			// 
			this.lstGroups.Location = new System.Drawing.Point(8, 28);
			this.lstGroups.Name = "lstGroups";
			this.lstGroups.Size = new System.Drawing.Size(200, 238);
			this.lstGroups.TabIndex = 1;
			// 
			// txtGroup
			// 
			this.txtGroup.Location = new System.Drawing.Point(216, 28);
			this.txtGroup.Name = "txtGroup";
			this.txtGroup.Size = new System.Drawing.Size(136, 20);
			this.txtGroup.TabIndex = 2;
			// 
			// butAddGroup
			// 
			this.butAddGroup.Location = new System.Drawing.Point(360, 27);
			this.butAddGroup.Name = "butAddGroup";
			this.butAddGroup.Size = new System.Drawing.Size(72, 23);
			this.butAddGroup.TabIndex = 3;
			this.butAddGroup.Text = "Add";
			this.butAddGroup.Click += new System.EventHandler(this.DoAddGroup);
			// 
			// butRemoveGroup
			// 
			this.butRemoveGroup.Location = new System.Drawing.Point(216, 56);
			this.butRemoveGroup.Name = "butRemoveGroup";
			this.butRemoveGroup.Size = new System.Drawing.Size(72, 23);
			this.butRemoveGroup.TabIndex = 4;
			this.butRemoveGroup.Text = "Remove";
			this.butRemoveGroup.Click += new System.EventHandler(this.DoRemoveGroup);
			// 
			// tabAccess
			// 
			this.tabAccess.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblProject,
																					this.cboProject,
																					this.rdoEveryone,
																					this.rdoChosen,
																					this.lblAccessGroups,
																					this.chklstGroups,
																					this.lblAccessUsers,
																					this.chklstUsers});
			this.tabAccess.Location = new System.Drawing.Point(4, 22);
			this.tabAccess.Name = "tabAccess";
			this.tabAccess.Size = new System.Drawing.Size(440, 278);
			this.tabAccess.TabIndex = 2;
			this.tabAccess.Text = "Project Access";
			// 
			// lblProject
			// 
			this.lblProject.Location = new System.Drawing.Point(8, 12);
			this.lblProject.Name = "lblProject";
			this.lblProject.Size = new System.Drawing.Size(56, 16);
			this.lblProject.TabIndex = 0;
			this.lblProject.Text = "Project:";
			// 
			// cboProject
			// 
			this.cboProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboProject.Location = new System.Drawing.Point(72, 8);
			this.cboProject.Name = "cboProject";
			this.cboProject.Size = new System.Drawing.Size(360, 21);
			this.cboProject.TabIndex = 1;
			this.cboProject.SelectedIndexChanged += new System.EventHandler(this.DoSelectProject);
			// 
			// rdoEveryone
			// 
			this.rdoEveryone.Location = new System.Drawing.Point(8, 40);
			this.rdoEveryone.Name = "rdoEveryone";
			this.rdoEveryone.Size = new System.Drawing.Size(424, 20);
			this.rdoEveryone.TabIndex = 2;
			this.rdoEveryone.Text = "Everyone may use this project";
			this.rdoEveryone.CheckedChanged += new System.EventHandler(this.DoAccessTypeChanged);
			// 
			// rdoChosen
			// 
			this.rdoChosen.Location = new System.Drawing.Point(8, 62);
			this.rdoChosen.Name = "rdoChosen";
			this.rdoChosen.Size = new System.Drawing.Size(424, 20);
			this.rdoChosen.TabIndex = 3;
			this.rdoChosen.Text = "Only its owner and the chosen groups and users may use it:";
			this.rdoChosen.CheckedChanged += new System.EventHandler(this.DoAccessTypeChanged);
			// 
			// lblAccessGroups
			// 
			this.lblAccessGroups.Location = new System.Drawing.Point(24, 88);
			this.lblAccessGroups.Name = "lblAccessGroups";
			this.lblAccessGroups.Size = new System.Drawing.Size(196, 16);
			this.lblAccessGroups.TabIndex = 4;
			this.lblAccessGroups.Text = "Groups:";
			// 
			// chklstGroups
			// 
			this.chklstGroups.CheckOnClick = true;
			this.chklstGroups.Location = new System.Drawing.Point(24, 108);
			this.chklstGroups.Name = "chklstGroups";
			this.chklstGroups.Size = new System.Drawing.Size(196, 154);
			this.chklstGroups.TabIndex = 5;
			this.chklstGroups.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.DoAccessItemCheck);
			// 
			// lblAccessUsers
			// 
			this.lblAccessUsers.Location = new System.Drawing.Point(232, 88);
			this.lblAccessUsers.Name = "lblAccessUsers";
			this.lblAccessUsers.Size = new System.Drawing.Size(200, 16);
			this.lblAccessUsers.TabIndex = 6;
			this.lblAccessUsers.Text = "Users:";
			// 
			// chklstUsers
			// 
			this.chklstUsers.CheckOnClick = true;
			this.chklstUsers.Location = new System.Drawing.Point(232, 108);
			this.chklstUsers.Name = "chklstUsers";
			this.chklstUsers.Size = new System.Drawing.Size(200, 154);
			this.chklstUsers.TabIndex = 7;
			this.chklstUsers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.DoAccessItemCheck);
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(300, 320);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(75, 23);
			this.butOK.TabIndex = 1;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.DoOK);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(381, 320);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(75, 23);
			this.butCancel.TabIndex = 2;
			this.butCancel.Text = "Cancel";
			// 
			// fclsAdministration
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(464, 352);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.tabAdmin);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsAdministration";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Administration";
			this.tabAdmin.ResumeLayout(false);
			this.grpRights.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region Support Routines
		/// <summary>
		/// Fills the group list, the user's group choice (empty for no group) and the chosen
		/// project's groups.
		/// </summary>
		private void FillGroups()
		{
			m_loading = true;
			lstGroups.Items.Clear();
			cboGroup.Items.Clear();
			// The empty first item stands for no group, so a user whose Group is empty selects it
			// in DoSelectUser.
			cboGroup.Items.Add("");
			foreach(clsUserGroup ug in m_groups)
			{
				lstGroups.Items.Add(ug);
				cboGroup.Items.Add(ug.Name);
			}
			m_loading = false;
			// Clearing the combo and the lists dropped their selections, so the selected user and
			// project are shown again from the rebuilt items.
			DoSelectUser(null, EventArgs.Empty);
			DoSelectProject(null, EventArgs.Empty);
		}

		/// <summary>
		/// Matches by exact, case-sensitive name, the only key this form uses to tell groups apart:
		/// "Staff" and "staff" count as two groups.
		/// </summary>
		private static bool HasGroup(ArrayList groups, string name)
		{
			foreach(clsUserGroup ug in groups)
			{
				if(ug.Name == name)
				{
					return true;
				}
			}
			return false;
		}
		#endregion
		#region Control Events
		private void DoSelectUser(object sender, EventArgs e)
		{
			clsUser u = (clsUser)lstUsers.SelectedItem;
			if(u == null)
			{
				return;
			}
			// Each assignment below fires DoUserChanged, which would otherwise write half-updated
			// values back to the user.
			m_loading = true;
			cboGroup.SelectedItem = u.Group;
			chkAdministrator.Checked = u.Administrator;
			chkModifyProjects.Checked = u.ModifyProjects;
			chkModifyTasks.Checked = u.ModifyTasks;
			chkModifyClientInfo.Checked = u.ModifyClientInfo;
			chkGenerateReports.Checked = u.GenerateReports;
			m_loading = false;
		}

		private void DoUserChanged(object sender, EventArgs e)
		{
			clsUser u = (clsUser)lstUsers.SelectedItem;
			if(m_loading || u == null)
			{
				return;
			}
			// The combo holds names, so Text is the group name, or empty for the first item.
			u.Group = cboGroup.Text;
			u.Administrator = chkAdministrator.Checked;
			u.ModifyProjects = chkModifyProjects.Checked;
			u.ModifyTasks = chkModifyTasks.Checked;
			u.ModifyClientInfo = chkModifyClientInfo.Checked;
			u.GenerateReports = chkGenerateReports.Checked;
			m_modified = true;
		}

		private void DoAddGroup(object sender, EventArgs e)
		{
			string name = txtGroup.Text.Trim();
			// Blank names and names already in the list are ignored without a message.
			if(name == string.Empty || HasGroup(m_groups, name))
			{
				return;
			}
			m_groups.Add(new clsUserGroup(name, false));
			txtGroup.Text = "";
			m_modified = true;
			// Rebuilds the controls so the new group appears in the group list, the user's combo
			// and the access list.
			FillGroups();
		}

		/// <summary>
		/// The group's users are left without a group, and its projects without its access.
		/// </summary>
		private void DoRemoveGroup(object sender, EventArgs e)
		{
			clsUserGroup group = (clsUserGroup)lstGroups.SelectedItem;
			if(group == null)
			{
				return;
			}
			m_groups.Remove(group);
			foreach(clsUser u in m_users)
			{
				if(u.Group == group.Name)
				{
					u.Group = "";
				}
			}
			foreach(clsProject p in m_projects)
			{
				// Walks backwards so that RemoveAt does not shift an unvisited entry into the
				// index just checked: with two entries carrying the group's name, index 1 and then
				// index 0 are removed.
				for(int i = p.UserGroups.Count - 1; i >= 0; i--)
				{
					if(((clsUserGroup)p.UserGroups[i]).Name == group.Name)
					{
						p.UserGroups.RemoveAt(i);
					}
				}
			}
			m_modified = true;
			FillGroups();
		}

		private void DoSelectProject(object sender, EventArgs e)
		{
			clsProject p = (clsProject)cboProject.SelectedItem;
			// While the lists are refilled, the radio and SetItemChecked calls fire
			// DoAccessTypeChanged and DoAccessItemCheck, which then only update enabled states
			// instead of rewriting the project.
			m_loading = true;
			chklstGroups.Items.Clear();
			chklstUsers.Items.Clear();
			if(p != null)
			{
				rdoEveryone.Checked = p.AccessType == clsProject.AccessTypes.All;
				rdoChosen.Checked = p.AccessType == clsProject.AccessTypes.User;
				// Under Mono an item added as checked may be drawn unchecked, so each check is set
				// once its item is in the list.
				foreach(clsUserGroup ug in m_groups)
				{
					chklstGroups.SetItemChecked(chklstGroups.Items.Add(ug), p.GroupHasAccess(ug));
				}
				foreach(clsUser u in m_users)
				{
					bool chosen = false;
					foreach(clsUser pu in p.Users)
					{
						// A user is checked when the project lists one with the same Id and
						// HasAccess set; entries are matched by Id, not by reference.
						chosen = chosen || (pu.Id == u.Id && pu.HasAccess);
					}
					chklstUsers.SetItemChecked(chklstUsers.Items.Add(u), chosen);
				}
			}
			// Called directly so that the lists' enabled state follows the radios even when
			// neither radio changed.
			DoAccessTypeChanged(null, EventArgs.Empty);
			m_loading = false;
		}

		private void DoAccessTypeChanged(object sender, EventArgs e)
		{
			ApplyAccess(null, -1, false);
		}

		/// <summary>
		/// ItemCheck comes before the item's check changes, so the new check is passed on.
		/// </summary>
		private void DoAccessItemCheck(object sender, ItemCheckEventArgs e)
		{
			ApplyAccess((CheckedListBox)sender, e.Index, e.NewValue == CheckState.Checked);
		}

		/// <summary>
		/// Sets the chosen project's access from the controls, the item at index of the list
		/// changed being taken as check.
		/// </summary>
		private void ApplyAccess(CheckedListBox changed, int index, bool check)
		{
			// The enabled state is set before the m_loading check, so it is updated during loading
			// too.
			chklstGroups.Enabled = rdoChosen.Checked;
			chklstUsers.Enabled = rdoChosen.Checked;
			clsProject p = (clsProject)cboProject.SelectedItem;
			if(m_loading || p == null)
			{
				return;
			}
			p.AccessType = rdoEveryone.Checked ? clsProject.AccessTypes.All : clsProject.AccessTypes.User;
			// Both access lists are rebuilt from every checked item, rather than patched for the
			// one change.
			p.UserGroups.Clear();
			for(int i = 0; i < chklstGroups.Items.Count; i++)
			{
				// For the item whose ItemCheck is firing, GetItemChecked still returns the old
				// state, so check stands in for it: unchecking the group at index 2 passes 2 and
				// false, and every other item's state comes from the list.
				if(changed == chklstGroups && i == index ? check : chklstGroups.GetItemChecked(i))
				{
					p.UserGroups.Add(new clsUserGroup(chklstGroups.Items[i].ToString(), true));
				}
			}
			p.Users.Clear();
			for(int i = 0; i < chklstUsers.Items.Count; i++)
			{
				if(changed == chklstUsers && i == index ? check : chklstUsers.GetItemChecked(i))
				{
					clsUser u = (clsUser)chklstUsers.Items[i];
					// HasAccess is set on the same user object that m_users holds, and the
					// project's list keeps that object.
					u.HasAccess = true;
					p.Users.Add(u);
				}
			}
			p.Modified = true;
			m_modified = true;
		}

		/// <summary>
		/// Saves the groups, the changed projects' access and then the users, and marks the change
		/// for every copy of the program, so the caller's CheckForUpdate sees it too.
		/// Without changes the window closes as cancelled.
		/// </summary>
		private void DoOK(object sender, EventArgs e)
		{
			if(m_modified == false)
			{
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			// Groups are matched by name against a fresh read of the stored ones. Stored names no
			// longer present are deleted, and present names not yet stored are added; groups in
			// both are left as they are.
			ArrayList stored = clsUserGroup.GetUserGroups();
			foreach(clsUserGroup ug in stored)
			{
				if(HasGroup(m_groups, ug.Name) == false)
				{
					ug.Delete();
				}
			}
			foreach(clsUserGroup ug in m_groups)
			{
				if(HasGroup(stored, ug.Name) == false)
				{
					ug.Add();
				}
			}
			foreach(clsProject p in m_projects)
			{
				// Only projects whose access ApplyAccess rewrote are saved.
				if(p.Modified)
				{
					clsRaltato.UpdateProject(p);
				}
			}
			foreach(clsUser u in m_users)
			{
				// Every user's rights are saved, whether changed or not.
				u.SaveRights();
			}
			clsRaltato.dbRaltato.ExecuteDatabase("UPDATE Revision SET revision=revision+1");
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
