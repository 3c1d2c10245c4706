/*
 * Builds and runs a modal dialog that edits one report's settings. The constructor stores the
 * report, lets InitializeComponent build the tabs, and then copies the report's values into the
 * controls. The Additional Charges and Notes tabs are added only for invoice reports. Most values
 * go back to the report, and are saved, only in ApplySettings when OK is clicked. The template
 * file name and the list of additional charges change the report as soon as the user edits them,
 * so Cancel does not undo those changes.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion Using Directives

namespace Raltato
{
	public class fclsReportConfiguration : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabCtrlReport;
		private System.Windows.Forms.Label lblTimeFormat;
		private System.Windows.Forms.ComboBox cboTimeFormat;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Button butCancel;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView lvwParameters;
		private ctrlTabPage tabGeneral;
		private ctrlTabPage tabAdvanced;
		private ctrlTabPage tabRounding;
		private System.Windows.Forms.GroupBox grpTemplate;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.GroupBox grpParameters;
		private System.Windows.Forms.GroupBox grpOptions;
		private System.Windows.Forms.GroupBox grpFormating;
		private System.Windows.Forms.Label lblFontFace;
		private System.Windows.Forms.Label lblFontSize;
		private System.Windows.Forms.Label lblFontColor;
		private System.Windows.Forms.CheckBox chkShowZeroCounts;
		private System.Windows.Forms.CheckBox chkShowTaskBreakdown;
		private System.Windows.Forms.CheckBox chkSortProjects;
		private System.Windows.Forms.Button butBrowse;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Button butEditTemplate;
		private System.Windows.Forms.Label lblHighlight1;
		private System.Windows.Forms.PictureBox picTemplateIcon;
		private System.Windows.Forms.Label lblTemplateFile;
		private System.Windows.Forms.Button butRestoreDefaults;
		private System.Windows.Forms.Label lblHighlight2;
		private ctrlColorComboBox cboFontColor;
		private ctrlColorComboBox cboHighlightColor2;
		private ctrlColorComboBox cboHighlightColor1;
		private System.Windows.Forms.ComboBox cboFontFace;
		private System.Windows.Forms.ComboBox cboFontSize;
		private ctrlTabPage tabTaxes;
		private System.Windows.Forms.Label lblTaxes;
		private System.Windows.Forms.Button butNewTax;
		private System.Windows.Forms.Button butRemoveTax;
		private System.Windows.Forms.Button butTaxProperties;
		private System.Windows.Forms.CheckedListBox chklstAdditionalCharges;
		private ctrlTabPage tabNotes;
		private System.Windows.Forms.Label lblNotes;
		private System.Windows.Forms.TextBox txtNotes;
		private System.Windows.Forms.GroupBox grpRounding;
		private System.Windows.Forms.CheckBox chkRound;
		private System.Windows.Forms.Label lblRoundMinutes;
		private System.Windows.Forms.TextBox txtRoundMinutes;
		private System.Windows.Forms.ComboBox cboRoundDirection;
		private System.Windows.Forms.RadioButton rdoRoundProjects;
		private System.Windows.Forms.RadioButton rdoRoundTasks;
		private System.Windows.Forms.RadioButton rdoRoundDaily;
		private System.Windows.Forms.RadioButton rdoRoundFinals;
		private System.Windows.Forms.Panel pnlRoundWhat;
		private System.Windows.Forms.Panel pnlRoundWhen;

		/// <summary>
		/// The report being edited, shared by every handler; InitializeComponent reads its Type and
		/// Template.FileName, so it must be set first.
		/// </summary>
		private clsReport report;
		
		public fclsReportConfiguration(clsReport r)
		{
			// Assigned before InitializeComponent because that method reads report.Type and
			// report.Template.FileName.
			report = r;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			//
			// Populate color comboboxes
			//
			cboFontColor.PopulateColors();
			cboHighlightColor1.PopulateColors();
			cboHighlightColor2.PopulateColors();
			
			//
			// Populate list of installed fonts
			//
			InstalledFontCollection fonts = new InstalledFontCollection();
			// Only family names are stored, and the face box keeps its default editable style, so
			// the saved face can also be typed text not in this list.
			foreach (System.Drawing.FontFamily f in fonts.Families)
			{
				cboFontFace.Items.Add(f.Name);
			}
			// The names are plain strings already copied into the combo box, so the collection can
			// be released here.
			fonts.Dispose();

			//
			// Populate taxes
			//
			foreach (clsCharge c in report.Taxes)
			{
				// Each charge object itself is the list item, checked according to its Included
				// flag, so handlers can cast items straight back to clsCharge.
				chklstAdditionalCharges.Items.Add(c, c.Included);
			}

			//
			// Initialize form fields
			//
			chkSortProjects.Checked = report.SortProjects;
			chkShowTaskBreakdown.Checked = report.ShowTaskBreakdown;
			chkShowZeroCounts.Checked = report.ShowZeroCounts;
			// Assigning Text rather than SelectedItem lets a stored value that is not among the
			// listed items still appear.
			cboTimeFormat.Text = report.TimeFormat;
			cboFontFace.Text = report.FontFace;
			cboFontSize.Text = report.FontSize;
			// These selections can match only because PopulateColors filled the three color lists
			// above.
			cboFontColor.SelectedItem = report.FontColor;
			cboHighlightColor1.SelectedItem = report.HighlightColor1;
			cboHighlightColor2.SelectedItem = report.HighlightColor2;
			chkRound.Checked = report.Round;
			// Enum value and list index are treated as the same number, e.g. index 2 is "to
			// nearest"; ApplySettings casts back the same way, so the item order must follow the
			// enum.
			cboRoundDirection.SelectedIndex = (int)report.RoundDirection;
			txtRoundMinutes.Text = report.RoundMinutes.ToString();
			rdoRoundProjects.Checked = report.RoundProjects;
			rdoRoundTasks.Checked = report.RoundTasks;
			rdoRoundDaily.Checked = report.RoundDaily;
			rdoRoundFinals.Checked = report.RoundFinal;
			// Called directly once Round is loaded so the rounding inputs start enabled or
			// disabled to match; the handler ignores its sender.
			DoCheckRounding(null, EventArgs.Empty);
			txtNotes.Text = report.Notes;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(fclsReportConfiguration));
			this.tabCtrlReport = new System.Windows.Forms.TabControl();
			this.tabGeneral = new ctrlTabPage();
			this.grpFormating = new System.Windows.Forms.GroupBox();
			this.cboFontColor = new ctrlColorComboBox();
			this.cboHighlightColor2 = new ctrlColorComboBox();
			this.lblHighlight2 = new System.Windows.Forms.Label();
			this.lblHighlight1 = new System.Windows.Forms.Label();
			this.cboHighlightColor1 = new ctrlColorComboBox();
			this.lblFontColor = new System.Windows.Forms.Label();
			this.cboFontSize = new System.Windows.Forms.ComboBox();
			this.lblFontSize = new System.Windows.Forms.Label();
			this.cboFontFace = new System.Windows.Forms.ComboBox();
			this.lblFontFace = new System.Windows.Forms.Label();
			this.cboTimeFormat = new System.Windows.Forms.ComboBox();
			this.lblTimeFormat = new System.Windows.Forms.Label();
			this.grpOptions = new System.Windows.Forms.GroupBox();
			this.chkSortProjects = new System.Windows.Forms.CheckBox();
			this.chkShowTaskBreakdown = new System.Windows.Forms.CheckBox();
			this.chkShowZeroCounts = new System.Windows.Forms.CheckBox();
			this.tabTaxes = new ctrlTabPage();
			this.butNewTax = new System.Windows.Forms.Button();
			this.butRemoveTax = new System.Windows.Forms.Button();
			this.butTaxProperties = new System.Windows.Forms.Button();
			this.chklstAdditionalCharges = new System.Windows.Forms.CheckedListBox();
			this.lblTaxes = new System.Windows.Forms.Label();
			this.tabRounding = new ctrlTabPage();
			this.grpRounding = new System.Windows.Forms.GroupBox();
			this.chkRound = new System.Windows.Forms.CheckBox();
			this.cboRoundDirection = new System.Windows.Forms.ComboBox();
			this.txtRoundMinutes = new System.Windows.Forms.TextBox();
			this.lblRoundMinutes = new System.Windows.Forms.Label();
			this.rdoRoundProjects = new System.Windows.Forms.RadioButton();
			this.rdoRoundTasks = new System.Windows.Forms.RadioButton();
			this.rdoRoundDaily = new System.Windows.Forms.RadioButton();
			this.rdoRoundFinals = new System.Windows.Forms.RadioButton();
			this.pnlRoundWhat = new System.Windows.Forms.Panel();
			this.pnlRoundWhen = new System.Windows.Forms.Panel();
			this.tabNotes = new ctrlTabPage();
			this.lblNotes = new System.Windows.Forms.Label();
			this.txtNotes = new System.Windows.Forms.TextBox();
			this.butOK = new System.Windows.Forms.Button();
			this.butCancel = new System.Windows.Forms.Button();
			this.grpTemplate = new System.Windows.Forms.GroupBox();
			this.picTemplateIcon = new System.Windows.Forms.PictureBox();
			this.lblFileName = new System.Windows.Forms.Label();
			this.lblTemplateFile = new System.Windows.Forms.Label();
			this.butBrowse = new System.Windows.Forms.Button();
			this.butEditTemplate = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.tabCtrlReport.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.grpFormating.SuspendLayout();
			this.grpOptions.SuspendLayout();
			this.grpRounding.SuspendLayout();
			this.tabTaxes.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabCtrlReport
			// 
			this.tabCtrlReport.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.tabGeneral,
																						this.tabRounding});
			
			switch(report.Type)
			{
			case clsReport.ReportTypes.Invoice:
				this.tabCtrlReport.Controls.AddRange(new System.Windows.Forms.Control[] {tabTaxes, tabNotes});
				break;
			}
			
			this.tabCtrlReport.Location = new System.Drawing.Point(8, 8);
			this.tabCtrlReport.Name = "tabCtrlReport";
			this.tabCtrlReport.SelectedIndex = 0;
			this.tabCtrlReport.Size = new System.Drawing.Size(345, 369);
			this.tabCtrlReport.TabIndex = 0;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.grpFormating,
																					 this.grpOptions,
																					 this.grpRounding});
			this.tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Size = new System.Drawing.Size(337, 343);
			this.tabGeneral.TabIndex = 0;
			this.tabGeneral.Text = "General";
			// 
			// grpOptions
			// 
			this.grpOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.chkSortProjects,
																					 this.chkShowTaskBreakdown,
																					 this.chkShowZeroCounts});
			this.grpOptions.Location = new System.Drawing.Point(8, 8);
			this.grpOptions.Name = "grpOptions";
			this.grpOptions.Size = new System.Drawing.Size(324, 80);
			this.grpOptions.TabIndex = 9;
			this.grpOptions.TabStop = false;
			this.grpOptions.Text = "Options";
			this.grpOptions.BackColor = System.Drawing.Color.Transparent;
			//
			// lblTimeFormat
			//
			this.lblTimeFormat.Location = new System.Drawing.Point(8, 24);
			this.lblTimeFormat.Name = "lblTimeFormat";
			this.lblTimeFormat.Size = new System.Drawing.Size(68, 16);
			this.lblTimeFormat.TabIndex = 5;
			this.lblTimeFormat.Text = "Time format:";
			// 
			// cboTimeFormat
			// 
			this.cboTimeFormat.Items.AddRange(new object[] {
															   "Default",
															   "HH:MM:SS",
															   "HH:MM",
															   "Hours, two decimal places",
															   "Hours, one decimal place",
															   "Minutes",
															   "Seconds"});
			this.cboTimeFormat.Location = new System.Drawing.Point(100, 20);
			this.cboTimeFormat.Name = "cboTimeFormat";
			this.cboTimeFormat.Size = new System.Drawing.Size(212, 21);
			this.cboTimeFormat.TabIndex = 4;
			// 
			// chkSortProjects
			// 
			this.chkSortProjects.Location = new System.Drawing.Point(155, 20);
			this.chkSortProjects.Name = "chkSortProjects";
			this.chkSortProjects.Size = new System.Drawing.Size(160, 24);
			this.chkSortProjects.TabIndex = 8;
			this.chkSortProjects.Text = "Sort projects alphabetically";
			// 
			// chkShowTaskBreakdown
			// 
			this.chkShowTaskBreakdown.Location = new System.Drawing.Point(12, 20);
			this.chkShowTaskBreakdown.Name = "chkShowTaskBreakdown";
			this.chkShowTaskBreakdown.Size = new System.Drawing.Size(140, 24);
			this.chkShowTaskBreakdown.TabIndex = 7;
			this.chkShowTaskBreakdown.Text = "Show task breakdown";
			// 
			// chkShowZeroCounts
			// 
			this.chkShowZeroCounts.Location = new System.Drawing.Point(12, 44);
			this.chkShowZeroCounts.Name = "chkShowZeroCounts";
			this.chkShowZeroCounts.Size = new System.Drawing.Size(140, 24);
			this.chkShowZeroCounts.TabIndex = 6;
			this.chkShowZeroCounts.Text = "Show zero counts";
			// 
			// grpFormating
			// 
			this.grpFormating.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.cboFontColor,
																					   this.cboHighlightColor2,
																					   this.lblHighlight2,
																					   this.lblHighlight1,
																					   this.cboHighlightColor1,
																					   this.lblFontColor,
																					   this.cboFontSize,
																					   this.lblFontSize,
																					   this.cboFontFace,
																					   this.lblFontFace,
																					   this.cboTimeFormat,
																					   this.lblTimeFormat});
			this.grpFormating.Location = new System.Drawing.Point(8, 92);
			this.grpFormating.Name = "grpFormating";
			this.grpFormating.Size = new System.Drawing.Size(324, 164);
			this.grpFormating.TabIndex = 10;
			this.grpFormating.TabStop = false;
			this.grpFormating.Text = "Formating";
			this.grpFormating.BackColor = System.Drawing.Color.Transparent;
			// 
			// lblHighlight1
			// 
			this.lblHighlight1.Location = new System.Drawing.Point(8, 108);
			this.lblHighlight1.Name = "lblHighlight1";
			this.lblHighlight1.Size = new System.Drawing.Size(92, 16);
			this.lblHighlight1.TabIndex = 12;
			this.lblHighlight1.Text = "Highlight color 1:";
			// 
			// cboHighlightColor1
			// 
			this.cboHighlightColor1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cboHighlightColor1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboHighlightColor1.Location = new System.Drawing.Point(100, 104);
			this.cboHighlightColor1.Name = "cboHighlightColor1";
			this.cboHighlightColor1.Size = new System.Drawing.Size(212, 21);
			this.cboHighlightColor1.TabIndex = 11;
			// 
			// lblHighlight2
			//
			this.lblHighlight2.Location = new System.Drawing.Point(8, 136);
			this.lblHighlight2.Name = "lblHighlight2";
			this.lblHighlight2.Size = new System.Drawing.Size(100, 16);
			this.lblHighlight2.TabIndex = 13;
			this.lblHighlight2.Text = "Highlight color 2:";
			// 
			// cboHighlightColor2
			// 
			this.cboHighlightColor2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cboHighlightColor2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboHighlightColor2.Location = new System.Drawing.Point(100, 132);
			this.cboHighlightColor2.Name = "cboHighlightColor2";
			this.cboHighlightColor2.Size = new System.Drawing.Size(212, 21);
			this.cboHighlightColor2.TabIndex = 14;
			// 
			// lblFontColor
			// 
			this.lblFontColor.Location = new System.Drawing.Point(8, 80);
			this.lblFontColor.Name = "lblFontColor";
			this.lblFontColor.Size = new System.Drawing.Size(68, 16);
			this.lblFontColor.TabIndex = 10;
			this.lblFontColor.Text = "Font color:";
			// 
			// cboFontColor
			// 
			this.cboFontColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cboFontColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFontColor.Location = new System.Drawing.Point(100, 76);
			this.cboFontColor.Name = "cboFontColor";
			this.cboFontColor.Size = new System.Drawing.Size(212, 21);
			this.cboFontColor.TabIndex = 15;
			// 
			// lblFontSize
			// 
			this.lblFontSize.Location = new System.Drawing.Point(212, 52);
			this.lblFontSize.Name = "lblFontSize";
			this.lblFontSize.Size = new System.Drawing.Size(68, 16);
			this.lblFontSize.TabIndex = 8;
			this.lblFontSize.Text = "Font size:";
			// 
			// cboFontSize
			// 
			this.cboFontSize.Items.AddRange(new object[] {
															 "8",
															 "9",
															 "10",
															 "11",
															 "12",
															 "14",
															 "16",
															 "18",
															 "20",
															 "22"});
			this.cboFontSize.Location = new System.Drawing.Point(268, 48);
			this.cboFontSize.Name = "cboFontSize";
			this.cboFontSize.Size = new System.Drawing.Size(44, 21);
			this.cboFontSize.TabIndex = 9;
			// 
			// lblFontFace
			// 
			this.lblFontFace.Location = new System.Drawing.Point(8, 52);
			this.lblFontFace.Name = "lblFontFace";
			this.lblFontFace.Size = new System.Drawing.Size(68, 16);
			this.lblFontFace.TabIndex = 6;
			this.lblFontFace.Text = "Font face:";
			// 
			// cboFontFace
			// 
			this.cboFontFace.Location = new System.Drawing.Point(100, 48);
			this.cboFontFace.Name = "cboFontFace";
			this.cboFontFace.Size = new System.Drawing.Size(104, 21);
			this.cboFontFace.TabIndex = 7;
			// 
			// tabRounding
			// 
			this.tabRounding.Location = new System.Drawing.Point(4, 22);
			this.tabRounding.Name = "tabRounding";
			this.tabRounding.Size = new System.Drawing.Size(337, 343);
			this.tabRounding.TabIndex = 1;
			this.tabRounding.Text = "Rounding";
			this.tabRounding.Controls.Add(this.grpRounding);
			// 
			// grpRounding
			// 
			this.grpRounding.BackColor = System.Drawing.Color.Transparent;
			this.grpRounding.Controls.Add(this.chkRound);
			this.grpRounding.Controls.Add(this.lblRoundMinutes);
			this.grpRounding.Controls.Add(this.txtRoundMinutes);
			this.grpRounding.Controls.Add(this.cboRoundDirection);
			this.grpRounding.Controls.Add(this.pnlRoundWhat);
			this.grpRounding.Controls.Add(this.pnlRoundWhen);
			this.grpRounding.Location = new System.Drawing.Point(8, 8);
			this.grpRounding.Name = "grpRounding";
			this.grpRounding.Size = new System.Drawing.Size(324, 110);
			this.grpRounding.TabIndex = 2;
			this.grpRounding.TabStop = false;
			this.grpRounding.Text = "Settings";
			// 
			// chkRound
			// 
			this.chkRound.Text = "Round";
			this.chkRound.Size = new System.Drawing.Size(58, 24);
			this.chkRound.Location = new System.Drawing.Point(12, 20);
			this.chkRound.CheckStateChanged += new System.EventHandler(this.DoCheckRounding);
			// 
			// cboRoundDirection
			// 
			this.cboRoundDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboRoundDirection.FormattingEnabled = true;
			this.cboRoundDirection.Items.AddRange(new object[] {
																   "up to",
																   "down to",
																   "to nearest"});
			this.cboRoundDirection.Location = new System.Drawing.Point(71, 20);
			this.cboRoundDirection.Name = "cboRoundDirection";
			this.cboRoundDirection.Size = new System.Drawing.Size(74, 21);
			this.cboRoundDirection.TabIndex = 2;
			// 
			// txtRoundMinutes
			// 
			this.txtRoundMinutes.Location = new System.Drawing.Point(151, 20);
			this.txtRoundMinutes.Name = "txtRoundMinutes";
			this.txtRoundMinutes.Size = new System.Drawing.Size(29, 20);
			this.txtRoundMinutes.TabIndex = 3;
			this.txtRoundMinutes.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateMinutes);
			// 
			// lblRoundMinutes
			// 
			this.lblRoundMinutes.AutoSize = true;
			this.lblRoundMinutes.Location = new System.Drawing.Point(182, 24);
			this.lblRoundMinutes.Name = "lblRoundMinutes";
			this.lblRoundMinutes.Size = new System.Drawing.Size(43, 13);
			this.lblRoundMinutes.TabIndex = 4;
			this.lblRoundMinutes.Text = "minutes";
			// 
			// pnlRoundWhat
			// 
			this.pnlRoundWhat.Size = new System.Drawing.Size(160, 48);
			this.pnlRoundWhat.Location = new System.Drawing.Point(12, 50);
			this.pnlRoundWhat.Controls.Add(this.rdoRoundProjects);
			this.pnlRoundWhat.Controls.Add(this.rdoRoundTasks);
			// 
			// rdoRoundProjects
			// 
			this.rdoRoundProjects.Text = "Round projects";
			this.rdoRoundProjects.Size = new System.Drawing.Size(160, 24);
			this.rdoRoundProjects.Location = new System.Drawing.Point(0, 0);
			// 
			// rdoRoundTasks
			// 
			this.rdoRoundTasks.Text = "Round projects and tasks";
			this.rdoRoundTasks.Size = new System.Drawing.Size(160, 24);
			this.rdoRoundTasks.Location = new System.Drawing.Point(0, 24);
			// 
			// pnlRoundWhen
			// 
			this.pnlRoundWhen.Size = new System.Drawing.Size(140, 48);
			this.pnlRoundWhen.Location = new System.Drawing.Point(175, 50);
			this.pnlRoundWhen.Controls.Add(this.rdoRoundDaily);
			this.pnlRoundWhen.Controls.Add(this.rdoRoundFinals);
			// 
			// rdoRoundDaily
			// 
			this.rdoRoundDaily.Text = "Round daily totals";
			this.rdoRoundDaily.Size = new System.Drawing.Size(140, 24);
			this.rdoRoundDaily.Location = new System.Drawing.Point(0, 0);
			// 
			// rdoRoundFinals
			// 
			this.rdoRoundFinals.Text = "Round final totals only";
			this.rdoRoundFinals.Size = new System.Drawing.Size(140, 24);
			this.rdoRoundFinals.Location = new System.Drawing.Point(0, 24);
			// 
			// tabTaxes
			//
			this.tabTaxes.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.butNewTax,
																				   this.butRemoveTax,
																				   this.butTaxProperties,
																				   this.chklstAdditionalCharges,
																				   this.lblTaxes});
			this.tabTaxes.Location = new System.Drawing.Point(4, 22);
			this.tabTaxes.Name = "tabTaxes";
			this.tabTaxes.Size = new System.Drawing.Size(337, 343);
			this.tabTaxes.TabIndex = 2;
			this.tabTaxes.Text = "Additional Charges";
			// 
			// lblTaxes
			// 
			this.lblTaxes.Location = new System.Drawing.Point(7, 8);
			this.lblTaxes.Name = "lblTaxes";
			this.lblTaxes.Size = new System.Drawing.Size(320, 16);
			this.lblTaxes.TabIndex = 1;
			this.lblTaxes.Text = "Additional charges to include in invoice:";
			this.lblTaxes.BackColor = System.Drawing.Color.Transparent;
			// 
			// chklstAdditionalCharges
			// 
			this.chklstAdditionalCharges.IntegralHeight = false;
			this.chklstAdditionalCharges.Location = new System.Drawing.Point(8, 27);
			this.chklstAdditionalCharges.Name = "chklstAdditionalCharges";
			this.chklstAdditionalCharges.Size = new System.Drawing.Size(320, 277);
			this.chklstAdditionalCharges.TabIndex = 2;
			this.chklstAdditionalCharges.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.DoCheckAdditionalCharge);
			this.chklstAdditionalCharges.SelectedIndexChanged += new System.EventHandler(this.OnAdditionalChargeSelected);
			// 
			// butNewTax
			// 
			this.butNewTax.Location = new System.Drawing.Point(78, 311);
			this.butNewTax.Name = "butNewTax";
			this.butNewTax.Size = new System.Drawing.Size(80, 23);
			this.butNewTax.TabIndex = 6;
			this.butNewTax.Text = "New...";
			this.butNewTax.Click += new System.EventHandler(this.DoAddNewCharge);
			// 
			// butTaxProperties
			// 
			this.butTaxProperties.Enabled = false;
			this.butTaxProperties.Location = new System.Drawing.Point(163, 311);
			this.butTaxProperties.Name = "butTaxProperties";
			this.butTaxProperties.Size = new System.Drawing.Size(80, 23);
			this.butTaxProperties.TabIndex = 4;
			this.butTaxProperties.Text = "Properties";
			this.butTaxProperties.Click += new System.EventHandler(this.DoAdditionalChargeProperties);
			// 
			// butRemoveTax
			// 
			this.butRemoveTax.Enabled = false;
			this.butRemoveTax.Location = new System.Drawing.Point(248, 311);
			this.butRemoveTax.Name = "butRemoveTax";
			this.butRemoveTax.Size = new System.Drawing.Size(80, 23);
			this.butRemoveTax.TabIndex = 5;
			this.butRemoveTax.Text = "Remove";
			this.butRemoveTax.Click += new System.EventHandler(this.DoRemoveAdditionalCharge);
			// 
			// tabNotes
			//
			this.tabNotes.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lblNotes,
																				   this.txtNotes});
			this.tabNotes.Location = new System.Drawing.Point(4, 22);
			this.tabNotes.Name = "tabNotes";
			this.tabNotes.Size = new System.Drawing.Size(337, 343);
			this.tabNotes.TabIndex = 3;
			this.tabNotes.Text = "Notes";
			// 
			// lblNotes
			// 
			this.lblNotes.Location = new System.Drawing.Point(7, 8);
			this.lblNotes.Name = "lblNotes";
			this.lblNotes.Size = new System.Drawing.Size(320, 16);
			this.lblNotes.TabIndex = 1;
			this.lblNotes.BackColor = System.Drawing.Color.Transparent;
			this.lblNotes.Text = "Notes to include in invoice:";
			// 
			// txtNotes
			// 
			this.txtNotes.Location = new System.Drawing.Point(8, 27);
			this.txtNotes.Multiline = true;
			this.txtNotes.Name = "txtNotes";
			this.txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtNotes.Size = new System.Drawing.Size(320, 307);
			this.txtNotes.TabIndex = 15;
			// 
			// grpTemplate
			// 
			this.grpTemplate.BackColor = System.Drawing.Color.Transparent;
			this.grpTemplate.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.picTemplateIcon,
																					  this.lblFileName,
																					  this.lblTemplateFile,
																					  this.butBrowse,
																					  this.butEditTemplate});
			this.grpTemplate.Location = new System.Drawing.Point(8, 260);
			this.grpTemplate.Name = "grpTemplate";
			this.grpTemplate.Size = new System.Drawing.Size(324, 80);
			this.grpTemplate.TabIndex = 11;
			this.grpTemplate.TabStop = false;
			this.grpTemplate.Text = "Template";
			this.tabGeneral.Controls.Add(this.grpTemplate);
			// 
			// picTemplateIcon
			// 
			this.picTemplateIcon.Location = new System.Drawing.Point(12, 20);
			this.picTemplateIcon.Name = "picTemplateIcon";
			this.picTemplateIcon.Size = new System.Drawing.Size(32, 32);
			this.picTemplateIcon.TabIndex = 0;
			// 
			// lblFileName
			// 
			this.lblFileName.Location = new System.Drawing.Point(52, 18);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(264, 16);
			this.lblFileName.TabIndex = 1;
			this.lblFileName.Text = "Template file:";
			// 
			// lblTemplateFile
			// 
			this.lblTemplateFile.AutoEllipsis = true;
			this.lblTemplateFile.Location = new System.Drawing.Point(52, 34);
			this.lblTemplateFile.Name = "lblTemplateFile";
			this.lblTemplateFile.Size = new System.Drawing.Size(264, 16);
			this.lblTemplateFile.TabIndex = 2;
			this.lblTemplateFile.Text = report.Template.FileName;
			// 
			// butBrowse
			// 
			this.butBrowse.Location = new System.Drawing.Point(130, 52);
			this.butBrowse.Name = "butBrowse";
			this.butBrowse.Size = new System.Drawing.Size(80, 23);
			this.butBrowse.TabIndex = 3;
			this.butBrowse.Text = "Browse...";
			this.butBrowse.Click += new System.EventHandler(this.OnBrowse);
			// 
			// butEditTemplate
			// 
			this.butEditTemplate.Location = new System.Drawing.Point(216, 52);
			this.butEditTemplate.Name = "butEditTemplate";
			this.butEditTemplate.Size = new System.Drawing.Size(100, 23);
			this.butEditTemplate.TabIndex = 4;
			this.butEditTemplate.Text = "Edit Template...";
			this.butEditTemplate.Click += new System.EventHandler(this.DoEditTemplate);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Report templates (*.xml)|*.xml";
			// 
			// butOK
			// 
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Location = new System.Drawing.Point(198, 384);
			this.butOK.Name = "butOK";
			this.butOK.TabIndex = 4;
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.DoOK);
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.Location = new System.Drawing.Point(278, 384);
			this.butCancel.Name = "butCancel";
			this.butCancel.TabIndex = 5;
			this.butCancel.Text = "Cancel";
			// 
			// fclsReportConfiguration
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(359, 413);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.tabCtrlReport);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fclsReportConfiguration";
			this.ShowInTaskbar = false;
			this.Text = "Report Configuration";
			this.tabCtrlReport.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.grpFormating.ResumeLayout(false);
			this.grpOptions.ResumeLayout(false);
			this.grpRounding.ResumeLayout(false);
			this.tabTaxes.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods

		/// <summary>
		/// Copies every control on the General, Rounding and Notes tabs back into the report, then
		/// persists it with SaveConfiguration.
		/// </summary>
		private void ApplySettings()
		{
			report.SortProjects = chkSortProjects.Checked;
			report.ShowTaskBreakdown = chkShowTaskBreakdown.Checked;
			report.ShowZeroCounts = chkShowZeroCounts.Checked;
			report.TimeFormat = cboTimeFormat.Text;
			report.FontFace = cboFontFace.Text;
			report.FontSize = cboFontSize.Text;
			report.FontColor = (Color)cboFontColor.SelectedItem;
			report.HighlightColor1 = (Color)cboHighlightColor1.SelectedItem;
			report.HighlightColor2 = (Color)cboHighlightColor2.SelectedItem;
			report.Round = chkRound.Checked;
			report.RoundDirection = (clsConfig.RoundingDirections)cboRoundDirection.SelectedIndex;
			// On a parse failure TryParse writes 0 into RoundMinutes, e.g. "abc" becomes 0.
			int.TryParse(txtRoundMinutes.Text, out report.RoundMinutes);
			report.RoundProjects = rdoRoundProjects.Checked;
			report.RoundTasks = rdoRoundTasks.Checked;
			report.RoundDaily = rdoRoundDaily.Checked;
			report.RoundFinal = rdoRoundFinals.Checked;
			report.Notes = txtNotes.Text;
			report.SaveConfiguration();
		}

		#endregion Methods

		#region Events

		/// <summary>
		/// Runs before the dialog closes, since butOK's DialogResult closes the form after its
		/// Click handlers.
		/// </summary>
		private void DoOK(object sender, System.EventArgs e)
		{
			ApplySettings();
		}
		/// <summary>
		/// Enables or disables the direction, minutes and all four rounding radio buttons together,
		/// following chkRound.
		/// </summary>
		private void DoCheckRounding(object sender, System.EventArgs e)
		{
			if (chkRound.Checked)
			{
				cboRoundDirection.Enabled = true;
				txtRoundMinutes.Enabled = true;
				rdoRoundProjects.Enabled = true;
				rdoRoundTasks.Enabled = true;
				rdoRoundDaily.Enabled = true;
				rdoRoundFinals.Enabled = true;
			}
			else
			{
				cboRoundDirection.Enabled = false;
				txtRoundMinutes.Enabled = false;
				rdoRoundProjects.Enabled = false;
				rdoRoundTasks.Enabled = false;
				rdoRoundDaily.Enabled = false;
				rdoRoundFinals.Enabled = false;
			}
		}
		/// <summary>
		/// Runs when the minutes box loses focus. Any text that is not an integer is replaced with
		/// "0", e.g. "15m" becomes "0". e.Cancel is never set, so focus always moves on, and "-5"
		/// passes unchanged.
		/// </summary>
		private void ValidateMinutes(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string sMinutes = ((TextBox)sender).Text;
			int iMinutes;
			if (int.TryParse(sMinutes, out iMinutes) == false)
			{
				((TextBox)sender).Text = "0";
			}
		}

		/// <summary>
		/// Writes the chosen file to the report at once and shows it in the label; Cancel on this
		/// form does not restore the old name.
		/// </summary>
		private void OnBrowse(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				report.Template.FileName = openFileDialog.FileName;
				lblTemplateFile.Text = report.Template.FileName;
			}
		}

		/// <summary>
		/// Opens the template editor modally on the current template file; its result is not
		/// checked.
		/// </summary>
		private void DoEditTemplate(object sender, System.EventArgs e)
		{
			fclsEditTemplate f = new fclsEditTemplate(report.Template.FileName);
			f.ShowDialog();
		}

		/// <summary>
		/// ItemCheck fires before the check state changes, so the new state comes from e.NewValue.
		/// The charge is updated only while some item is selected.
		/// </summary>
		private void DoCheckAdditionalCharge(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (chklstAdditionalCharges.SelectedItem != null)
			{
				((clsCharge)chklstAdditionalCharges.Items[e.Index]).Included 
					= e.NewValue == CheckState.Checked;
			}
		}

		/// <summary>
		/// The charge is added to both the list and report.Taxes only if its dialog returns OK.
		/// </summary>
		private void DoAddNewCharge(object sender, System.EventArgs e)
		{
			clsCharge newCharge = new clsCharge();
			fclsAdditionalCharge f = new fclsAdditionalCharge(newCharge);
			if (f.ShowDialog() == DialogResult.OK)
			{
				chklstAdditionalCharges.Items.Add(newCharge, newCharge.Included);
				report.Taxes.Add(newCharge);
			}
		}

		/// <summary>
		/// Properties needs exactly one selected charge; Remove is enabled for one or more.
		/// </summary>
		private void OnAdditionalChargeSelected(object sender, System.EventArgs e)
		{
			if (chklstAdditionalCharges.SelectedIndices.Count == 1)
			{
				butTaxProperties.Enabled = true;
				butRemoveTax.Enabled = true;
			}
			else if (chklstAdditionalCharges.SelectedIndices.Count > 1)
			{
				butTaxProperties.Enabled = false;
				butRemoveTax.Enabled = true;
			}
			else
			{
				butTaxProperties.Enabled = false;
				butRemoveTax.Enabled = false;
			}
		}

		/// <summary>
		/// The dialog edits the selected charge in place. Afterwards the checkbox is set from its
		/// possibly changed Included flag, and that raises ItemCheck, which writes the same value
		/// back.
		/// </summary>
		private void DoAdditionalChargeProperties(object sender, System.EventArgs e)
		{
			fclsAdditionalCharge f = new fclsAdditionalCharge((clsCharge)chklstAdditionalCharges.SelectedItem);
			if (f.ShowDialog() == DialogResult.OK)
			{
				chklstAdditionalCharges.SetItemChecked(chklstAdditionalCharges.SelectedIndex, 
					((clsCharge)chklstAdditionalCharges.SelectedItem).Included);
			}
		}

		/// <summary>
		/// Removes only SelectedItem, the first selected charge, even when several are selected.
		/// </summary>
		private void DoRemoveAdditionalCharge(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(
				"Remove the additional charge \"" + ((clsCharge)chklstAdditionalCharges.SelectedItem).Name + "\"?", 
				"Raltato", 
				MessageBoxButtons.YesNo, 
				MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				// Removed from report.Taxes first, while SelectedItem still refers to the charge;
				// removing it from the list would change the selection.
				report.Taxes.Remove(chklstAdditionalCharges.SelectedItem);
				chklstAdditionalCharges.Items.Remove(chklstAdditionalCharges.SelectedItem);
			}
		}
		#endregion Events
	}
}
