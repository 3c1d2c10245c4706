using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// Shown when the user has been away while timing: keeps the time since the last input, or
	/// drops it by ending the running block at the last input and stopping.
	/// </summary>
	public class fclsIdle : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblIdle;
		private System.Windows.Forms.Button butKeep;
		private System.Windows.Forms.Button butDrop;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The time of the last keyboard or mouse input, read when the form opens.
		/// </summary>
		private DateTime lastInput;
		#endregion
		#region Public Class Constructor (s)
		public fclsIdle()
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
			this.lblIdle = new System.Windows.Forms.Label();
			this.butKeep = new System.Windows.Forms.Button();
			this.butDrop = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblIdle
			// 
			this.lblIdle.Location = new System.Drawing.Point(60, 12);
			this.lblIdle.Name = "lblIdle";
			this.lblIdle.Size = new System.Drawing.Size(300, 48);
			this.lblIdle.TabIndex = 0;
			// 
			// butKeep
			// 
			this.butKeep.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butKeep.Location = new System.Drawing.Point(84, 68);
			this.butKeep.Name = "butKeep";
			this.butKeep.Size = new System.Drawing.Size(132, 24);
			this.butKeep.TabIndex = 1;
			this.butKeep.Text = "Keep the Time";
			// 
			// butDrop
			// 
			this.butDrop.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.butDrop.Location = new System.Drawing.Point(224, 68);
			this.butDrop.Name = "butDrop";
			this.butDrop.Size = new System.Drawing.Size(132, 24);
			this.butDrop.TabIndex = 2;
			this.butDrop.Text = "Drop It and Stop";
			this.butDrop.Click += new System.EventHandler(this.DoDrop);
			// 
			// fclsIdle
			// 
			this.AcceptButton = this.butKeep;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butKeep;
			this.ClientSize = new System.Drawing.Size(370, 103);
			this.Controls.Add(this.lblIdle);
			this.Controls.Add(this.butKeep);
			this.Controls.Add(this.butDrop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsIdle";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Raltato";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.OnLoad);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			this.ResumeLayout(false);
		}
		#endregion
		#region Control Events
		private void OnLoad(object sender, EventArgs e)
		{
			lastInput = DateTime.Now - TimeSpan.FromMilliseconds(clsWin32.GetIdleTime());
			lblIdle.Text = "You have been away from the computer since " + lastInput.ToString("g") +
				". Keep the time since then, or drop it and stop timing?";
		}
		private void OnPaint(object sender, PaintEventArgs e)
		{
			// Drawn in the margin left of the label, which starts at x 60.
			e.Graphics.DrawIcon(SystemIcons.Question, 11, 16);
		}
		/// <summary>
		/// The running block ends at the last input and timing stops.
		/// </summary>
		private void DoDrop(object sender, EventArgs e)
		{
			clsRaltato.PunchOut(lastInput);
		}
		#endregion
	}
}
