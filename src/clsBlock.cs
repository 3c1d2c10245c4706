using System;
using System.Drawing;

namespace Raltato
{
	/// <summary>
	/// One recorded stretch of time of a user on a project, and on one of its tasks or none. The
	/// history grid lays it out in Bounds.
	/// </summary>
	public class clsBlock
	{
		#region Global Variables

		public int				Id;
		public string			UserId;
		public clsProject		Project;
		public clsTask			Task;
		public DateTime			Start;
		public DateTime			End;
		public string			Notes;
		public clsBlockBounds	Bounds = new clsBlockBounds();
		public bool				ContinuesPastStart;
		/// <summary>
		/// The block is still being timed: it has no end in the database yet.
		/// </summary>
		public bool				Running;

		#endregion

		public clsBlock()
		{
			this.Id = -1;
			this.UserId = "0";
			this.Notes = "";
		}

		public Color ReportColor
		{
			get { return this.Project.ReportColor; }
		}
	}
}
