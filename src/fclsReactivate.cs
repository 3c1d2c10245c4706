using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// Lists the user's hidden projects and tasks; OK shows the checked ones again, in the
	/// database and in the main window's list.
	/// </summary>
	public class fclsReactivate : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblHidden;
		private System.Windows.Forms.ListView lvwHidden;
		private System.Windows.Forms.ColumnHeader colProject;
		private System.Windows.Forms.ColumnHeader colTask;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		#region Public Class Member Variables
		/// <summary>
		/// The main window. Control.Parent cannot be set on a top-level form.
		/// </summary>
		public new fclsProjectList Parent;
		#endregion
		#region Public Class Constructor (s)
		/// <summary>
		/// The projects are read fresh, because the main window drops hidden tasks from its lists.
		/// GetProjects(user, false) reads them without taking over the active project and task,
		/// which stay with the main window's lists if the dialog is cancelled.
		/// </summary>
		public fclsReactivate()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			foreach(clsProject p in clsRaltato.GetProjects(clsRaltato.User, false))
			{
				if(p.Visible == false)
				{
					ListViewItem lvi = new ListViewItem(new string[] {p.name, ""});
					lvi.Tag = p;
					lvwHidden.Items.Add(lvi);
				}
				foreach(clsTask t in p.Tasks)
				{
					if(t.Visible == false)
					{
						ListViewItem lvi = new ListViewItem(new string[] {p.name, t.Name});
						lvi.Tag = t;
						lvwHidden.Items.Add(lvi);
					}
				}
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
			this.lblHidden = new System.Windows.Forms.Label();
			this.lvwHidden = new System.Windows.Forms.ListView();
			this.colProject = new System.Windows.Forms.ColumnHeader();
			this.colTask = new System.Windows.Forms.ColumnHeader();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblHidden
			// 
			this.lblHidden.Location = new System.Drawing.Point(8, 8);
			this.lblHidden.Name = "lblHidden";
			this.lblHidden.Size = new System.Drawing.Size(344, 16);
			this.lblHidden.TabIndex = 0;
			this.lblHidden.Text = "Check the hidden projects and tasks to show again:";
			// 
			// lvwHidden
			// 
			this.lvwHidden.CheckBoxes = true;
			this.lvwHidden.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colProject,
																						this.colTask});
			this.lvwHidden.FullRowSelect = true;
			this.lvwHidden.Location = new System.Drawing.Point(8, 28);
			this.lvwHidden.Name = "lvwHidden";
			this.lvwHidden.Size = new System.Drawing.Size(344, 200);
			this.lvwHidden.TabIndex = 1;
			this.lvwHidden.View = System.Windows.Forms.View.Details;
			// 
			// colProject
			// 
			this.colProject.Text = "Project";
			this.colProject.Width = 170;
			// 
			// colTask
			// 
			this.colTask.Text = "Task";
			this.colTask.Width = 150;
			// 
			// butOK
			// 
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Location = new System.Drawing.Point(196, 238);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(75, 24);
			this.butOK.TabIndex = 2;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.DoOK);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(277, 238);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(75, 24);
			this.butCancel.TabIndex = 3;
			this.butCancel.Text = "Cancel";
			// 
			// fclsReactivate
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(360, 270);
			this.Controls.Add(this.lblHidden);
			this.Controls.Add(this.lvwHidden);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsReactivate";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Reveal Projects and Tasks";
			this.Load += new System.EventHandler(this.OnLoad);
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
			this.Location = new Point(Parent.Left + (Parent.Width - this.Width) / 2, Parent.Top + (Parent.Height - this.Height) / 2);
		}
		/// <summary>
		/// Shows the checked projects and tasks again, then reloads the main window's projects,
		/// which brings back the tasks it had dropped.
		/// </summary>
		private void DoOK(object sender, EventArgs e)
		{
			foreach(ListViewItem lvi in lvwHidden.CheckedItems)
			{
				if(lvi.Tag is clsProject)
				{
					clsRaltato.SetProjectVisibility((clsProject)lvi.Tag, true);
				}
				else
				{
					clsRaltato.SetTaskVisibility((clsTask)lvi.Tag, true);
				}
			}
			clsRaltato.Projects = clsRaltato.GetProjects();
			Parent.lvwProjects.RefreshProjects(clsRaltato.Projects);
		}
		#endregion
	}
}
