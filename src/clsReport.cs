/*
 * Keeps a report's options and moves them to and from a configuration element under the template
 * file's report element. Assigning Template reads any saved element into the fields.
 * SaveConfiguration reloads the file from disk, replaces that element with one built from the
 * current fields, saves the file and points the template's Xml at the new report element, so the
 * next assignment sees the saved options. Booleans and numbers go through XmlConvert, colours by
 * name and the rounding direction by enum name, and each is read back the same way.
 */
using System.Collections;
using System.Drawing;
using System.Xml;

namespace Raltato
{
	/// <summary>
	/// The options of a report made from a template. They are kept in the template's file, in a
	/// configuration element, so the next report from that template starts from them.
	/// </summary>
	public class clsReport
	{
		#region Enums

		/// <summary>
		/// Picks which rows clsReportDocument builds; Custom matches no case there, so it gets only
		/// the title and the date line.
		/// </summary>
		public enum ReportTypes { TimeSheet, Invoice, Project, User, Custom }

		#endregion

		#region Global Variables

		private clsTemplate m_template;
		public ReportTypes Type;
		/// <summary>
		/// Holds clsCharge objects, each saved as a charge child of the configuration element.
		/// </summary>
		public ArrayList Taxes = new ArrayList();
		public bool SortProjects;
		public bool ShowTaskBreakdown;
		public bool ShowZeroCounts;
		/// <summary>
		/// Passed to clsRaltato.FormatTime for every shown time and to GenerateData, which rounds
		/// times to this format.
		/// </summary>
		public string TimeFormat = "Default";
		public string FontFace = "Microsoft Sans Serif";
		/// <summary>
		/// Kept as text; DrawPage turns it into a size with float.Parse.
		/// </summary>
		public string FontSize = "10";
		public Color FontColor = Color.Black;
		public Color HighlightColor1 = Color.White;
		public Color HighlightColor2 = Color.WhiteSmoke;
		public bool Round;
		public clsConfig.RoundingDirections RoundDirection;
		public int RoundMinutes;
		public bool RoundProjects;
		public bool RoundTasks;
		public bool RoundDaily;
		public bool RoundFinal;
		public string Notes = "";

		#endregion

		#region Properties

		/// <summary>
		/// Setting the template takes over the options last saved in it.
		/// </summary>
		public clsTemplate Template
		{
			get { return m_template; }
			// The value must not be null, since its Xml is read at once.
			set
			{
				m_template = value;
				// A template without a report element has no Xml (clsTemplate.LoadTemplate).
				if (m_template.Xml != null && m_template.Xml.SelectSingleNode("configuration") != null)
				{
					LoadConfiguration((XmlElement)m_template.Xml.SelectSingleNode("configuration"));
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Writes the options into the template's file, replacing the ones saved before.
		/// </summary>
		public void SaveConfiguration()
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, loading fetches no external DTDs or entities named in the file.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(m_template.FileName);
			// Takes the first report element anywhere in the file; the file must have one, or root
			// is null.
			XmlNode root = xmlDocument.SelectSingleNode("//report");
			if (root.SelectSingleNode("configuration") != null)
			{
				// Removing the old element first keeps a single configuration, the one the setter
				// reads.
				root.RemoveChild(root.SelectSingleNode("configuration"));
			}

			XmlElement c = xmlDocument.CreateElement("configuration");
			c.SetAttribute("SortProjects", XmlConvert.ToString(SortProjects));
			c.SetAttribute("ShowTaskBreakdown", XmlConvert.ToString(ShowTaskBreakdown));
			c.SetAttribute("ShowZeroCounts", XmlConvert.ToString(ShowZeroCounts));
			c.SetAttribute("TimeFormat", TimeFormat);
			c.SetAttribute("FontFace", FontFace);
			c.SetAttribute("FontSize", FontSize);
			c.SetAttribute("FontColor", FontColor.Name);
			c.SetAttribute("HighlightColor1", HighlightColor1.Name);
			c.SetAttribute("HighlightColor2", HighlightColor2.Name);
			c.SetAttribute("Round", XmlConvert.ToString(Round));
			c.SetAttribute("RoundDirection", RoundDirection.ToString());
			c.SetAttribute("RoundMinutes", XmlConvert.ToString(RoundMinutes));
			c.SetAttribute("RoundProjects", XmlConvert.ToString(RoundProjects));
			c.SetAttribute("RoundTasks", XmlConvert.ToString(RoundTasks));
			c.SetAttribute("RoundDaily", XmlConvert.ToString(RoundDaily));
			c.SetAttribute("RoundFinal", XmlConvert.ToString(RoundFinal));
			c.SetAttribute("Notes", Notes);
			foreach (clsCharge charge in Taxes)
			{
				XmlElement e = xmlDocument.CreateElement("charge");
				e.SetAttribute("Name", charge.Name);
				// XmlConvert writes in the invariant culture, so the file reads back the same
				// under any locale.
				e.SetAttribute("Amount", XmlConvert.ToString(charge.Amount));
				e.SetAttribute("Percentage", XmlConvert.ToString(charge.Percentage));
				e.SetAttribute("Included", XmlConvert.ToString(charge.Included));
				c.AppendChild(e);
			}
			root.AppendChild(c);

			xmlDocument.Save(m_template.FileName);
			// Without this, the template keeps its old element and a later assignment of Template
			// loads the options saved before.
			m_template.Xml = root;
		}

		#endregion

		#region Private Methods

		private void LoadConfiguration(XmlElement c)
		{
			// A missing or malformed attribute makes XmlConvert throw a FormatException.
			// SaveConfiguration writes every one of these attributes.
			SortProjects = XmlConvert.ToBoolean(c.GetAttribute("SortProjects"));
			ShowTaskBreakdown = XmlConvert.ToBoolean(c.GetAttribute("ShowTaskBreakdown"));
			ShowZeroCounts = XmlConvert.ToBoolean(c.GetAttribute("ShowZeroCounts"));
			TimeFormat = c.GetAttribute("TimeFormat");
			FontFace = c.GetAttribute("FontFace");
			FontSize = c.GetAttribute("FontSize");
			// Named colours, the only ones the colour boxes offer, come back equal to the saved ones.
			FontColor = Color.FromName(c.GetAttribute("FontColor"));
			HighlightColor1 = Color.FromName(c.GetAttribute("HighlightColor1"));
			HighlightColor2 = Color.FromName(c.GetAttribute("HighlightColor2"));
			Round = XmlConvert.ToBoolean(c.GetAttribute("Round"));
			// Enum.Parse is case-sensitive and throws for a name the enum does not have.
			RoundDirection = (clsConfig.RoundingDirections)System.Enum.Parse(typeof(clsConfig.RoundingDirections), c.GetAttribute("RoundDirection"));
			RoundMinutes = XmlConvert.ToInt32(c.GetAttribute("RoundMinutes"));
			RoundProjects = XmlConvert.ToBoolean(c.GetAttribute("RoundProjects"));
			RoundTasks = XmlConvert.ToBoolean(c.GetAttribute("RoundTasks"));
			RoundDaily = XmlConvert.ToBoolean(c.GetAttribute("RoundDaily"));
			RoundFinal = XmlConvert.ToBoolean(c.GetAttribute("RoundFinal"));
			Notes = c.GetAttribute("Notes");
			// Saved charges are added after any already in Taxes; the list is not cleared first.
			foreach (XmlElement e in c.SelectNodes("charge"))
			{
				clsCharge charge = new clsCharge();
				charge.Name = e.GetAttribute("Name");
				charge.Amount = XmlConvert.ToDecimal(e.GetAttribute("Amount"));
				charge.Percentage = XmlConvert.ToBoolean(e.GetAttribute("Percentage"));
				charge.Included = XmlConvert.ToBoolean(e.GetAttribute("Included"));
				Taxes.Add(charge);
			}
		}

		#endregion
	}
}
