namespace Raltato
{
	/// <summary>
	/// One line of a drawn report: its cells, the first one a name indented by Indent steps and
	/// the others figures in the report's columns.
	/// </summary>
	public class clsReportRow
	{
		#region Enums

		/// <summary>
		/// Text lines wrap across the page; Row lines are banded in the highlight colours; Total
		/// lines are bold under a rule.
		/// </summary>
		public enum Styles { Title, Text, Heading, Row, Total }

		#endregion

		#region Global Variables

		public Styles	Style;
		public int		Indent;
		public string[]	Cells;

		#endregion

		#region Constructors

		public clsReportRow(Styles style, int indent, params string[] cells)
		{
			this.Style = style;
			this.Indent = indent;
			this.Cells = cells;
		}

		#endregion
	}
}
