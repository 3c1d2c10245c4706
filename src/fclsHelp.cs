using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// Summary description for fclsHelp.
	/// </summary>
	public class fclsHelp : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.WebBrowser webBrowser1;
		private System.ComponentModel.IContainer components;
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
		#region  Public Class Procedure and Functions
		/// <summary>
		/// Sets the default Url and the whole forms size and location
		/// </summary>
		public fclsHelp(string url, string title)
		{
			// url must be an absolute URI; the Uri constructor throws on relative or malformed
			// text.
			InitializeComponent();
			//Get working area and set dialog accordingly
			Rectangle r = Screen.GetWorkingArea(this);
			this.Top = 10;
			this.Left = 10;
			// Leaves a 10-pixel margin on every side: a 1920x1040 working area gives a 1900x1020
			// window at (10, 10).
			this.Size = new System.Drawing.Size(r.Width - 20, r.Height - 20);
			//Set the title
			this.Text = title;
			//Set the url
			webBrowser1.Url = new Uri(url);
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(fclsHelp));
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Location = new System.Drawing.Point(0, 0);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(723, 366);
			this.webBrowser1.TabIndex = 0;
			// 
			// fclsHelp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 366);
			this.Controls.Add(this.webBrowser1);
			this.Icon = (global::System.Drawing.Icon) resources.GetObject("$this.Icon");
			this.Name = "fclsHelp";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Raltato Help";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
