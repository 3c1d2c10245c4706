using System;
using System.Collections;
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

		#region Public Methods

		/// <summary>
		/// The block's part of the time from from to to, or zero when it has none.
		/// </summary>
		public TimeSpan TimeWithin(DateTime from, DateTime to)
		{
			DateTime start = this.Start > from ? this.Start : from;
			DateTime end = this.End < to ? this.End : to;
			return end > start ? end - start : TimeSpan.Zero;
		}

		#endregion

		#region Database Methods

		/// <summary>
		/// Writes the block's project, task, start, end and notes. A running block keeps its empty
		/// end.
		/// </summary>
		public void Save()
		{
			ArrayList parameters = new ArrayList();
			parameters.Add(new clsDatabaseParameter("project_id", this.Project.id));
			parameters.Add(new clsDatabaseParameter("task_id", this.Task == null ? 0 : this.Task.Id));
			parameters.Add(new clsDatabaseParameter("start_time", this.Start));
			parameters.Add(new clsDatabaseParameter("notes", this.Notes));
			parameters.Add(new clsDatabaseParameter("block_id", this.Id));
			string end = "";
			if(this.Running == false)
			{
				end = ", end_time=@end_time";
				parameters.Add(new clsDatabaseParameter("end_time", this.End));
			}
			clsRaltato.dbRaltato.ExecuteDatabase(
				"UPDATE Blocks SET project_id=@project_id, task_id=@task_id, start_time=@start_time, notes=@notes" + end + " WHERE block_id=@block_id",
				(clsDatabaseParameter[])parameters.ToArray(typeof(clsDatabaseParameter)));
		}

		public void Delete()
		{
			clsRaltato.dbRaltato.ExecuteDatabase("DELETE FROM Blocks WHERE block_id=@block_id",
				new clsDatabaseParameter("block_id", this.Id));
		}

		#endregion
	}
}
