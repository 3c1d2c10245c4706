/*
 * Shows a fixed, always-on-top dialog for an exception passed to the constructor and ends the
 * application whichever button is clicked. "Send Error Report" runs DoSend, which URL-encodes the
 * exception's message and stack trace plus a version string and POSTs them as a form body to a
 * report URL. "Don't Send" runs DontSend, which exits at once. OnPaint draws the system error icon
 * beside the message label.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Text;

namespace Raltato
{
	/// <summary>
	/// Summary description for fclsError.
	/// </summary>
	public class fclsError : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblDetails;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set once by the constructor and read only by DoSend.
		/// </summary>
		private Exception ex;
		#endregion
		#region Public Class Constructor (s)
		public fclsError(Exception e)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ex = e;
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
			this.lblDetails = new System.Windows.Forms.Label();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDetails
			// 
			this.lblDetails.Location = new System.Drawing.Point(60, 12);
			this.lblDetails.Name = "lblDetails";
			this.lblDetails.Size = new System.Drawing.Size(384, 48);
			this.lblDetails.TabIndex = 1;
			this.lblDetails.Text = "A program error has occured. Please help us to improve " +
				"future versions by submitting an error report. Submissions are anonymous and no "+
				"personal information will be sent.";
			// 
			// butOK
			// 
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butOK.Location = new System.Drawing.Point(92, 68);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(132, 24);
			this.butOK.TabIndex = 3;
			this.butOK.Text = "Send Error Report";
			this.butOK.Click += new EventHandler(DoSend);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(232, 68);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(132, 24);
			this.butCancel.TabIndex = 4;
			this.butCancel.Text = "Don\'t Send";
			this.butCancel.Click += new EventHandler(DontSend);
			// 
			// fclsError
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(450, 103);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.lblDetails);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsError";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Program Error";
			this.TopMost = true;
			this.Paint += new PaintEventHandler(OnPaint);
			this.ResumeLayout(false);
		}
		#endregion
		#region  Support Routines
		/// <summary>
		/// Draws at (11, 16), inside the empty margin left of the label, which starts at x = 60.
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawIcon(SystemIcons.Error, 11, 16);
		}
		private string UrlEncode(string url)
		{
			// "%" must be escaped first, or the "%" in every later escape would be escaped again.
			// For example, "a b" would become "a%20b" and then "a%2520b".
			string enc = url.Replace("%", "%25");
			enc = enc.Replace("$", "%24");
			enc = enc.Replace("&", "%26");
			enc = enc.Replace("+", "%2B");
			enc = enc.Replace(",", "%2C");
			enc = enc.Replace("/", "%2F");
			enc = enc.Replace(":", "%3A");
			enc = enc.Replace(";", "%3B");
			enc = enc.Replace("=", "%3D");
			enc = enc.Replace("?", "%3F");
			enc = enc.Replace("@", "%40");
			enc = enc.Replace("\n", "%0A");
			enc = enc.Replace("\r", "%0D");
			enc = enc.Replace(" ", "%20");
			enc = enc.Replace("\"", "%22");
			enc = enc.Replace("<", "%3C");
			enc = enc.Replace(">", "%3E");
			enc = enc.Replace("#", "%23");
			enc = enc.Replace("{", "%7B");
			enc = enc.Replace("}", "%7D");
			enc = enc.Replace("|", "%7C");
			enc = enc.Replace("\\", "%5C");
			enc = enc.Replace("^", "%5E");
			enc = enc.Replace("~", "%7E");
			enc = enc.Replace("[", "%5B");
			enc = enc.Replace("]", "%5D");
			enc = enc.Replace("`", "%60");
			return enc;
		}
		#endregion
		#region Control Events
		/// <summary>
		/// Any failure while building, sending or reading is swallowed, and the application still
		/// exits in the finally block.
		/// </summary>
		private void DoSend(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				string str = "exception=" + UrlEncode(ex.Message) + "&stack="
					+ UrlEncode(ex.StackTrace) + "&version=" + UrlEncode("1.2 Build 28");
				byte[] bytes = Encoding.UTF8.GetBytes(str);
				//set up the post operation
				WebRequest req = WebRequest.Create("http://reports.example/report_error/report.asp");
				req.Method = "POST";
				req.ContentType = "application/x-www-form-urlencoded";
				// This is the UTF-8 byte count, which can exceed the string length when the text
				// holds non-ASCII characters.
				req.ContentLength = bytes.Length;
				Stream reqStream = req.GetRequestStream();
				reqStream.Write(bytes, 0, bytes.Length);
				reqStream.Close();
				//get the response
				WebResponse response = req.GetResponse();
				reqStream = response.GetResponseStream();
				StreamReader rdr = new StreamReader(reqStream);
				// The response body is read and discarded; nothing in it is checked.
				rdr.ReadToEnd();
				//close everything
				rdr.Close();
				reqStream.Close();
				response.Close();
			}
			catch
			{ /* do nothing */ }
			finally
			{
				this.Cursor = Cursors.Arrow;
				Application.Exit();
			}
		}
		private void DontSend(object sender, EventArgs e)
		{
			// Exits without sending anything.
			Application.Exit();
		}
		#endregion
	}
}
