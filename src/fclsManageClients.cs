/*
 * Clients are edited through m_client, the client that the fields show. Choosing a client in the
 * list makes it m_client by way of ShowClient. Save copies the fields into m_client, stores it and
 * reloads the list. New and Delete point m_client at a fresh client, so the next Save stores a new
 * one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// File > Client List: the clients with their details. New empties the fields for a new
	/// client, Save stores the fields as the client being edited, and Delete removes the chosen
	/// client after asking.
	/// </summary>
	public class fclsManageClients : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblClients;
		private System.Windows.Forms.ListBox lstClients;
		private System.Windows.Forms.Button butNew;
		private System.Windows.Forms.Button butDelete;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblContact;
		private System.Windows.Forms.TextBox txtContact;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.TextBox txtAddress;
		private System.Windows.Forms.Label lblPhone;
		private System.Windows.Forms.TextBox txtPhone;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Button butSave;
		private System.Windows.Forms.Button butClose;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// The client that the fields show: the chosen one, or a new one not yet stored.
		/// </summary>
		private clsClient m_client = new clsClient();
		#endregion
		#region Public Class Constructor (s)
		public fclsManageClients()
		{
			InitializeComponent();
			LoadClients(null);
		}
		#endregion
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblClients = new System.Windows.Forms.Label();
			this.lstClients = new System.Windows.Forms.ListBox();
			this.butNew = new System.Windows.Forms.Button();
			this.butDelete = new System.Windows.Forms.Button();
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblContact = new System.Windows.Forms.Label();
			this.txtContact = new System.Windows.Forms.TextBox();
			this.lblAddress = new System.Windows.Forms.Label();
			this.txtAddress = new System.Windows.Forms.TextBox();
			this.lblPhone = new System.Windows.Forms.Label();
			this.txtPhone = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.butSave = new System.Windows.Forms.Button();
			this.butClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblClients
			// 
			this.lblClients.Location = new System.Drawing.Point(8, 8);
			this.lblClients.Name = "lblClients";
			this.lblClients.Size = new System.Drawing.Size(160, 16);
			this.lblClients.TabIndex = 0;
			this.lblClients.Text = "Clients:";
			// 
			// lstClients
			// 
			this.lstClients.Location = new System.Drawing.Point(8, 28);
			this.lstClients.Name = "lstClients";
			this.lstClients.Size = new System.Drawing.Size(160, 199);
			this.lstClients.TabIndex = 1;
			this.lstClients.SelectedIndexChanged += new System.EventHandler(this.DoSelectClient);
			// 
			// butNew
			// 
			this.butNew.Location = new System.Drawing.Point(8, 236);
			this.butNew.Name = "butNew";
			this.butNew.Size = new System.Drawing.Size(75, 23);
			this.butNew.TabIndex = 2;
			this.butNew.Text = "New";
			this.butNew.Click += new System.EventHandler(this.DoNew);
			// 
			// butDelete
			// 
			this.butDelete.Location = new System.Drawing.Point(93, 236);
			this.butDelete.Name = "butDelete";
			this.butDelete.Size = new System.Drawing.Size(75, 23);
			this.butDelete.TabIndex = 3;
			this.butDelete.Text = "Delete";
			this.butDelete.Click += new System.EventHandler(this.DoDelete);
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(180, 30);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(64, 16);
			this.lblName.TabIndex = 4;
			this.lblName.Text = "Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(248, 28);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(192, 20);
			this.txtName.TabIndex = 5;
			// 
			// lblContact
			// 
			this.lblContact.Location = new System.Drawing.Point(180, 58);
			this.lblContact.Name = "lblContact";
			this.lblContact.Size = new System.Drawing.Size(64, 16);
			this.lblContact.TabIndex = 6;
			this.lblContact.Text = "Contact:";
			// 
			// txtContact
			// 
			this.txtContact.Location = new System.Drawing.Point(248, 56);
			this.txtContact.Name = "txtContact";
			this.txtContact.Size = new System.Drawing.Size(192, 20);
			this.txtContact.TabIndex = 7;
			// 
			// lblAddress
			// 
			this.lblAddress.Location = new System.Drawing.Point(180, 86);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new System.Drawing.Size(64, 16);
			this.lblAddress.TabIndex = 8;
			this.lblAddress.Text = "Address:";
			// 
			// txtAddress
			// 
			this.txtAddress.AcceptsReturn = true;
			this.txtAddress.Location = new System.Drawing.Point(248, 84);
			this.txtAddress.Multiline = true;
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.Size = new System.Drawing.Size(192, 64);
			this.txtAddress.TabIndex = 9;
			// 
			// lblPhone
			// 
			this.lblPhone.Location = new System.Drawing.Point(180, 158);
			this.lblPhone.Name = "lblPhone";
			this.lblPhone.Size = new System.Drawing.Size(64, 16);
			this.lblPhone.TabIndex = 10;
			this.lblPhone.Text = "Phone:";
			// 
			// txtPhone
			// 
			this.txtPhone.Location = new System.Drawing.Point(248, 156);
			this.txtPhone.Name = "txtPhone";
			this.txtPhone.Size = new System.Drawing.Size(192, 20);
			this.txtPhone.TabIndex = 11;
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(180, 186);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(64, 16);
			this.lblEmail.TabIndex = 12;
			this.lblEmail.Text = "Email:";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(248, 184);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(192, 20);
			this.txtEmail.TabIndex = 13;
			// 
			// butSave
			// 
			this.butSave.Location = new System.Drawing.Point(284, 236);
			this.butSave.Name = "butSave";
			this.butSave.Size = new System.Drawing.Size(75, 23);
			this.butSave.TabIndex = 14;
			this.butSave.Text = "Save";
			this.butSave.Click += new System.EventHandler(this.DoSave);
			// 
			// butClose
			// 
			this.butClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butClose.Location = new System.Drawing.Point(365, 236);
			this.butClose.Name = "butClose";
			this.butClose.Size = new System.Drawing.Size(75, 23);
			this.butClose.TabIndex = 15;
			this.butClose.Text = "Close";
			// 
			// fclsManageClients
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butClose;
			this.ClientSize = new System.Drawing.Size(448, 268);
			this.Controls.Add(this.lblClients);
			this.Controls.Add(this.lstClients);
			this.Controls.Add(this.butNew);
			this.Controls.Add(this.butDelete);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblContact);
			this.Controls.Add(this.txtContact);
			this.Controls.Add(this.lblAddress);
			this.Controls.Add(this.txtAddress);
			this.Controls.Add(this.lblPhone);
			this.Controls.Add(this.txtPhone);
			this.Controls.Add(this.lblEmail);
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.butSave);
			this.Controls.Add(this.butClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsManageClients";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Client List";
			this.ResumeLayout(false);
		}
		#endregion
		#region Support Routines
		/// <summary>
		/// Reads the clients again and chooses the one with the given client's id, if any.
		/// </summary>
		private void LoadClients(clsClient select)
		{
			lstClients.Items.Clear();
			foreach(clsClient c in clsClient.GetClients())
			{
				lstClients.Items.Add(c);
				// Clients are matched by Id rather than by reference, so the client is found again
				// among the objects just read.
				if(select != null && c.Id == select.Id)
				{
					// Selecting the client here runs DoSelectClient, which makes the list's object
					// m_client.
					lstClients.SelectedItem = c;
				}
			}
		}

		private void ShowClient(clsClient c)
		{
			m_client = c;
			txtName.Text = c.Name;
			txtContact.Text = c.Contact;
			txtAddress.Text = c.Address;
			txtPhone.Text = c.Phone;
			txtEmail.Text = c.Email;
		}
		#endregion
		#region Control Events
		private void DoSelectClient(object sender, EventArgs e)
		{
			// ClearSelected in DoNew raises this event with nothing chosen, and the fields are
			// then left as they are.
			if(lstClients.SelectedItem != null)
			{
				ShowClient((clsClient)lstClients.SelectedItem);
			}
		}

		private void DoNew(object sender, EventArgs e)
		{
			lstClients.ClearSelected();
			ShowClient(new clsClient());
			txtName.Focus();
		}

		private void DoSave(object sender, EventArgs e)
		{
			m_client.Name = txtName.Text;
			m_client.Contact = txtContact.Text;
			m_client.Address = txtAddress.Text;
			m_client.Phone = txtPhone.Text;
			m_client.Email = txtEmail.Text;
			m_client.Save();
			LoadClients(m_client);
		}

		private void DoDelete(object sender, EventArgs e)
		{
			// Delete acts on the list's choice, not on m_client, and nothing happens when no
			// client is chosen.
			clsClient c = (clsClient)lstClients.SelectedItem;
			if(c != null && MessageBox.Show("Delete the client " + c.Name + "? Its projects are left without a client.", "Raltato", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				c.Delete();
				LoadClients(null);
				// The fields are cleared with a fresh client, so that a Save that follows stores a
				// new client.
				ShowClient(new clsClient());
			}
		}
		#endregion
	}
}
