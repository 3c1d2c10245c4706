using System;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// A small modal window with a message, shown while a BackgroundWorker runs. It has no close
	/// box: the caller closes it when the work is done.
	/// </summary>
	public class fclsWait : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblMessage;
		#endregion
		#region Public Class Constructor (s)
		public fclsWait(string message)
		{
			InitializeComponent();
			lblMessage.Text = message;
		}
		#endregion
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(12, 16);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(316, 32);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// fclsWait
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(340, 64);
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsWait";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Raltato";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
