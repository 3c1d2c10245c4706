using System;
using System.Data;

namespace Raltato
{
	/// <summary>
	/// A user of the database with the rights that the program's menus follow. Id holds the
	/// numeric user_id as text.
	/// </summary>
	public class clsUser
	{
		#region Global Variables

		public string	Id;
		public string	FirstName;
		public string	LastName;
		public string	Group;
		public bool		HasAccess;
		public bool		Administrator;
		public bool		ModifyProjects;
		public bool		ModifyTasks;
		public bool		ModifyClientInfo;
		public bool		GenerateReports;
		public bool		Modified;

		#endregion

		#region Constructors

		public clsUser()
		{
			this.Id = "0";
			this.FirstName = "";
			this.LastName = "";
			this.Group = "";
			this.HasAccess = false;
			this.Modified = false;
		}

		/// <summary>
		/// Reads a row of the Users table.
		/// </summary>
		public clsUser(DataRow dr) : this()
		{
			this.Id = Convert.ToInt32(dr["user_id"]).ToString();
			this.FirstName = dr["first_name"].ToString();
			this.LastName = dr["last_name"].ToString();
			this.Group = dr["user_group"].ToString();
			this.Administrator = Convert.ToInt32(dr["administrator"]) != 0;
			this.ModifyProjects = Convert.ToInt32(dr["modify_projects"]) != 0;
			this.ModifyTasks = Convert.ToInt32(dr["modify_tasks"]) != 0;
			this.ModifyClientInfo = Convert.ToInt32(dr["modify_client_info"]) != 0;
			this.GenerateReports = Convert.ToInt32(dr["generate_reports"]) != 0;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// An empty string means the user may be saved; any other text is the message to show.
		/// </summary>
		public string Validate()
		{
			if(this.FirstName.Trim() == string.Empty)
			{
				return "Please enter a first name.";
			}
			if(this.LastName.Trim() == string.Empty)
			{
				return "Please enter a last name.";
			}
			return string.Empty;
		}

		/// <summary>
		/// Saves the group and rights that an administrator sets. The group decides which
		/// projects the user may use.
		/// </summary>
		public void SaveRights()
		{
			clsRaltato.dbRaltato.ExecuteDatabase(
				"UPDATE Users SET user_group=@user_group, administrator=@administrator, modify_projects=@modify_projects, " +
				"modify_tasks=@modify_tasks, modify_client_info=@modify_client_info, generate_reports=@generate_reports WHERE user_id=@user_id",
				new clsDatabaseParameter("user_group", this.Group),
				new clsDatabaseParameter("administrator", this.Administrator),
				new clsDatabaseParameter("modify_projects", this.ModifyProjects),
				new clsDatabaseParameter("modify_tasks", this.ModifyTasks),
				new clsDatabaseParameter("modify_client_info", this.ModifyClientInfo),
				new clsDatabaseParameter("generate_reports", this.GenerateReports),
				new clsDatabaseParameter("user_id", Convert.ToInt32(this.Id)));
		}

		public override string ToString()
		{
			return this.FirstName + " " + this.LastName;
		}

		#endregion
	}
}
