/*
 * Edits a clsCharge that the caller passes in. The constructor copies the charge's name, amount,
 * percentage flag and included flag into the controls. OK parses the amount and writes all four
 * back before closing. Cancel closes through its button's DialogResult and leaves the charge
 * untouched.
 */
using System;
using System.Windows.Forms;

namespace Raltato
{
	/// <summary>
	/// Edits an additional charge of an invoice in place; only OK writes the changes into it.
	/// </summary>
	public class fclsAdditionalCharge : System.Windows.Forms.Form
	{
		#region Private Class Controls
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblAmount;
		private System.Windows.Forms.TextBox txtAmount;
		private System.Windows.Forms.RadioButton rdoPercentage;
		private System.Windows.Forms.RadioButton rdoFixed;
		private System.Windows.Forms.CheckBox chkIncluded;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		#endregion
		#region Private Class Member Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The same object the caller holds, so changes made by DoOK are seen by the caller.
		/// </summary>
		private clsCharge charge;
		#endregion
		#region Public Class Constructor (s)
		public fclsAdditionalCharge(clsCharge charge)
		{
			this.charge = charge;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The controls exist only after InitializeComponent, so these assignments must follow
			// it.
			txtName.Text = charge.Name;
			txtAmount.Text = charge.Amount.ToString();
			rdoPercentage.Checked = charge.Percentage;
			// Both radio buttons are set, so exactly one of them is checked from the start.
			rdoFixed.Checked = !charge.Percentage;
			chkIncluded.Checked = charge.Included;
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
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblAmount = new System.Windows.Forms.Label();
			this.txtAmount = new System.Windows.Forms.TextBox();
			this.rdoPercentage = new System.Windows.Forms.RadioButton();
			this.rdoFixed = new System.Windows.Forms.RadioButton();
			this.chkIncluded = new System.Windows.Forms.CheckBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 12);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(56, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(68, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(176, 20);
			this.txtName.TabIndex = 1;
			// 
			// lblAmount
			// 
			this.lblAmount.Location = new System.Drawing.Point(8, 40);
			this.lblAmount.Name = "lblAmount";
			this.lblAmount.Size = new System.Drawing.Size(56, 16);
			this.lblAmount.TabIndex = 2;
			this.lblAmount.Text = "Amount:";
			// 
			// txtAmount
			// 
			this.txtAmount.Location = new System.Drawing.Point(68, 36);
			this.txtAmount.Name = "txtAmount";
			this.txtAmount.Size = new System.Drawing.Size(80, 20);
			this.txtAmount.TabIndex = 3;
			// 
			// rdoPercentage
			// 
			this.rdoPercentage.Location = new System.Drawing.Point(68, 60);
			this.rdoPercentage.Name = "rdoPercentage";
			this.rdoPercentage.Size = new System.Drawing.Size(176, 24);
			this.rdoPercentage.TabIndex = 4;
			this.rdoPercentage.Text = "Percentage of the subtotal";
			// 
			// rdoFixed
			// 
			this.rdoFixed.Location = new System.Drawing.Point(68, 84);
			this.rdoFixed.Name = "rdoFixed";
			this.rdoFixed.Size = new System.Drawing.Size(176, 24);
			this.rdoFixed.TabIndex = 5;
			this.rdoFixed.Text = "Fixed amount";
			// 
			// chkIncluded
			// 
			this.chkIncluded.Location = new System.Drawing.Point(68, 112);
			this.chkIncluded.Name = "chkIncluded";
			this.chkIncluded.Size = new System.Drawing.Size(176, 24);
			this.chkIncluded.TabIndex = 6;
			this.chkIncluded.Text = "Include in invoice";
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(88, 146);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 7;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.DoOK);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(168, 146);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 8;
			this.butCancel.Text = "Cancel";
			// 
			// fclsAdditionalCharge
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(252, 177);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblAmount);
			this.Controls.Add(this.txtAmount);
			this.Controls.Add(this.rdoPercentage);
			this.Controls.Add(this.rdoFixed);
			this.Controls.Add(this.chkIncluded);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsAdditionalCharge";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Additional Charge";
			this.ResumeLayout(false);
		}
		#endregion
		#region Control Events
		/// <summary>
		/// OK closes the dialog only with a number as the amount. (Under Mono a dialog whose
		/// result was set back to None after a button's OK no longer returns OK.)
		/// </summary>
		private void DoOK(object sender, EventArgs e)
		{
			decimal amount;
			// For example, "abc" fails to parse: the message is shown, the dialog stays open and
			// the charge is unchanged, because the OK button has no DialogResult of its own.
			if (decimal.TryParse(txtAmount.Text, out amount) == false)
			{
				MessageBox.Show("Please enter a number as the amount.", "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// Fields are written only after the amount has parsed, so a rejected OK never leaves
			// the charge half changed.
			charge.Name = txtName.Text;
			charge.Amount = amount;
			charge.Percentage = rdoPercentage.Checked;
			charge.Included = chkIncluded.Checked;
			// Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
			this.DialogResult = DialogResult.OK;
		}
		#endregion
	}
}
