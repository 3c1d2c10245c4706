using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// Tells the user that this edition holds at most three projects.
	/// </summary>
	public class fclsUpgrade : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblLimit;
		private System.Windows.Forms.Button butOK;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		#region Public Class Constructor (s)
		public fclsUpgrade()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.lblLimit = new System.Windows.Forms.Label();
			this.butOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblLimit
			// 
			this.lblLimit.Location = new System.Drawing.Point(60, 12);
			this.lblLimit.Name = "lblLimit";
			this.lblLimit.Size = new System.Drawing.Size(264, 32);
			this.lblLimit.TabIndex = 0;
			this.lblLimit.Text = "This edition of Raltato is limited to three projects. No more projects can be added.";
			// 
			// butOK
			// 
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Location = new System.Drawing.Point(249, 54);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(75, 24);
			this.butOK.TabIndex = 1;
			this.butOK.Text = "OK";
			// 
			// fclsUpgrade
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butOK;
			this.ClientSize = new System.Drawing.Size(336, 88);
			this.Controls.Add(this.lblLimit);
			this.Controls.Add(this.butOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsUpgrade";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Raltato";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			this.ResumeLayout(false);
		}
		#endregion
		#region Control Events
		private void OnPaint(object sender, PaintEventArgs e)
		{
			// Drawn in the margin left of the label, which starts at x 60.
			e.Graphics.DrawIcon(SystemIcons.Information, 11, 16);
		}
		#endregion
	}
}
