using System;

namespace Raltato
{
	/// <summary>
	/// A task of a project. Time is the task's time as the main window shows it. A General task
	/// stands for the project's own row "General" and is never stored.
	/// </summary>
	public class clsTask
	{
		#region Global Variables

		public int			Id;
		public string		Name;
		public TimeSpan		Time = new TimeSpan(0);
		public bool			Visible;
		public clsProject	Parent;
		public bool			General;

		#endregion

		#region Constructors

		public clsTask(string name, clsProject parent)
		{
			this.Id = -1;
			this.Name = name;
			this.Parent = parent;
			this.Visible = true;
			this.General = false;
		}

		public clsTask(clsTask original)
		{
			this.Id = original.Id;
			this.Name = original.Name;
			this.Time = original.Time;
			this.Visible = original.Visible;
			this.Parent = original.Parent;
			this.General = original.General;
		}

		#endregion

		public override string ToString()
		{
			return this.Name;
		}
	}
}
