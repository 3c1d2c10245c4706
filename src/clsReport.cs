using System.Collections;
using System.Drawing;

namespace Raltato
{
	public class clsReport
	{
		public enum ReportTypes { TimeSheet, Invoice, Project, User, Custom }

		public clsTemplate Template;
		public ReportTypes Type;
		public ArrayList Taxes = new ArrayList();
		public bool SortProjects;
		public bool ShowTaskBreakdown;
		public bool ShowZeroCounts;
		public string TimeFormat = "Default";
		public string FontFace = "Microsoft Sans Serif";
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

		public void SaveConfiguration()
		{
		}
	}
}
