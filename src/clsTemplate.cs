/*
 * Reads a report template file, keeping its report element along with the label, sort order and
 * report type taken from that element's attributes.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace Raltato 
{
	public class clsTemplate
	{
		public string			Label;
		public string			Order;
		public clsReport.ReportTypes	Type;
		public string			FileName;
		public XmlNode			Xml;

		public clsTemplate()
		{
		}

		public bool LoadTemplate(string filename)
		{
			try 
			{
				XmlDocument xmlDocument = new XmlDocument();
				// External references in the file are not resolved.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(filename);
				this.Xml = xmlDocument.SelectSingleNode("//report");
								
				// GetNamedItem returns null for a missing attribute, and a missing report element
				// leaves Xml null, so each read falls into its catch and takes the default.
				try 
				{
					this.Label = this.Xml.Attributes.GetNamedItem("label").Value;
				} 
				catch 
				{
					this.Label = "Untitled Report";
				}

				try 
				{
					this.Order = this.Xml.Attributes.GetNamedItem("order").Value;
				} 
				catch 
				{
					// Templates without an order sort after ordinary order values when compared as
					// strings.
					this.Order = "zzzzzzzzzzzzzzzzzzz";
				}

				try 
				{
					string type = this.Xml.Attributes.GetNamedItem("type").Value;
					// Lowercased with spaces removed, so "Time Sheet" matches timesheet; an
					// unknown value leaves Type unchanged.
					switch (type.ToLower().Replace(" ","")) 
					{
						case "timesheet":
							this.Type = clsReport.ReportTypes.TimeSheet;
							break;
						case "invoice":
							this.Type = clsReport.ReportTypes.Invoice;
							break;
						case "project":
							this.Type = clsReport.ReportTypes.Project;
							break;
						case "user":
							this.Type = clsReport.ReportTypes.User;
							break;
						case "custom":
							this.Type = clsReport.ReportTypes.Custom;
							break;
					}
				} 
				catch 
				{
					this.Type = clsReport.ReportTypes.Custom;
				}				

				this.FileName = filename;

				return true;
			} 
			catch (System.ArgumentException ex) 
			{
				MessageBox.Show(ex.Message, "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			} 
			catch(System.IO.FileNotFoundException ex) 
			{
				MessageBox.Show(ex.Message, "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			} 
			catch(System.Xml.XmlException ex) 
			{
				MessageBox.Show(ex.Message, "Raltato", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

			return false;
		}
	}
}
