using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Raltato
{
	/// <summary>
	/// Shows a template's file as text; OK saves the edited text into the file.
	/// </summary>
	public class fclsEditTemplate : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.TextBox txtTemplate;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string fileName;
		#endregion
		#region Public Class Constructor (s)
		public fclsEditTemplate(string fileName)
		{
			this.fileName = fileName;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Text = "Edit Template - " + Path.GetFileName(fileName);
			txtTemplate.Text = File.ReadAllText(fileName);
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
			this.txtTemplate = new System.Windows.Forms.TextBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtTemplate
			// 
			this.txtTemplate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtTemplate.Font = new System.Drawing.Font("Courier New", 9F);
			this.txtTemplate.Location = new System.Drawing.Point(8, 8);
			this.txtTemplate.Multiline = true;
			this.txtTemplate.Name = "txtTemplate";
			this.txtTemplate.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtTemplate.Size = new System.Drawing.Size(544, 340);
			this.txtTemplate.TabIndex = 0;
			this.txtTemplate.WordWrap = false;
			// 
			// butOK
			// 
			this.butOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.butOK.Location = new System.Drawing.Point(396, 356);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 1;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.DoOK);
			// 
			// butCancel
			// 
			this.butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(476, 356);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 2;
			this.butCancel.Text = "Cancel";
			// 
			// fclsEditTemplate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(560, 387);
			this.Controls.Add(this.txtTemplate);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.MinimizeBox = false;
			this.Name = "fclsEditTemplate";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Template";
			this.ResumeLayout(false);
		}
		#endregion
		#region Control Events
		/// <summary>
		/// Only a template with a report element is saved, since the report's options are saved
		/// into that element; otherwise the dialog stays open.
		/// </summary>
		private void DoOK(object sender, EventArgs e)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.LoadXml(txtTemplate.Text);
			}
			catch (XmlException ex)
			{
				MessageBox.Show(ex.Message, "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (xmlDocument.SelectSingleNode("//report") == null)
			{
				MessageBox.Show("A template needs a report element.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			File.WriteAllText(fileName, txtTemplate.Text);
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
