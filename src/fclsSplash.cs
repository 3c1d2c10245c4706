/*
 * A fixed start-up window with a banner, the program's title and a public status label that the
 * caller rewrites while the program starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// The start-up window: the banner and a line that tells what the program is doing.
	/// </summary>
	public class fclsSplash : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Panel pnlBanner;
		private System.Windows.Forms.Label lblTitle;
		public System.Windows.Forms.Label lblStatus;
		#endregion

		public fclsSplash()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.pnlBanner = new System.Windows.Forms.Panel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pnlBanner
			// 
			this.pnlBanner.BackgroundImage = global::Raltato.Properties.Resources.hello;
			this.pnlBanner.Location = new System.Drawing.Point(0, 0);
			this.pnlBanner.Name = "pnlBanner";
			this.pnlBanner.Size = new System.Drawing.Size(500, 57);
			this.pnlBanner.TabIndex = 0;
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(12, 70);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(476, 28);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "Raltato";
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(12, 108);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(476, 20);
			this.lblStatus.TabIndex = 2;
			this.lblStatus.Text = "Starting...";
			// 
			// fclsSplash
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(500, 140);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.pnlBanner);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.ControlBox = false;
			this.Name = "fclsSplash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Raltato";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
