/*
 * Holds one project's settings, tasks and tracked time, and answers billing and access questions
 * about it. A project starts either from the current user or as a copy of another project.
 * LoadAccessSettings then rebuilds its access lists from the Access table, and UserHasAccess and
 * GroupHasAccess read those lists. BillingTotal turns a duration into money, and ClearTime zeroes
 * the project's time and every task's time.
 */
using System;
using System.Collections;
using System.Windows.Forms; 
using System.Drawing;
using System.Data;

namespace Raltato 
{
	public class clsProject 
	{
		#region Global Variables

		public int			id;
		public int			OwnerUserId;
		public string		name;
		public clsClient	Client;
		public string		description;
		public double		hours_in_budget;
		public double		billing_rate;
		public clsRaltato.BillingUnits	billing_unit;
		public ArrayList	Tasks = new ArrayList();
		public int			Order;
		public bool			Visible;
		public bool			Expanded;
		public Color		ReportColor;
		public bool			Include;
		/// <summary>
		/// All opens the project to everyone; User limits it to the owner and the entries in
		/// UserGroups and Users.
		/// </summary>
		public clsProject.AccessTypes AccessType;
		public ArrayList	UserGroups;
		public ArrayList	Users;
		public TimeSpan		time = new TimeSpan(0);
		public ArrayList	notes = new ArrayList();
		public ArrayList	day_totals = new ArrayList();
		public bool			Modified;
		public DateTime		first_worked;
		public DateTime		last_worked;
		public TimeSpan		total;

		#endregion

		#region Enums

		public enum AccessTypes { All, User }

		#endregion

		#region Constructors

		public clsProject() 
		{
			this.id = -1;
			this.name = "";
			this.Client = null;
			this.description = "";
			this.hours_in_budget = 0;
			this.billing_rate = 0;
			this.billing_unit = clsRaltato.BillingUnits.PerHour;
			this.Visible = false;
			this.Expanded = false;
			this.ReportColor = Color.Blue;
			this.Include = true;
			this.Modified = false;
			this.AccessType = AccessTypes.All;
			this.UserGroups = new ArrayList();
			this.Users = new ArrayList();
			// A new project grants access to the current user, who also becomes the owner. This
			// requires clsRaltato.User to be set before construction.
			this.Users.Add(clsRaltato.User);
			this.OwnerUserId = Convert.ToInt32(clsRaltato.User.Id);
		}

		/// <summary>
		/// Builds a new Tasks list, passing each task through clsTask's constructor. UserGroups and
		/// Users are assigned by reference, so both projects then share those two lists.
		/// </summary>
		public clsProject(clsProject original) 
		{
			if(original!=null) 
			{
				this.id = original.id;
				this.name = original.name;
				this.Client = original.Client;
				this.description = original.description;
				this.hours_in_budget = original.hours_in_budget;
				this.billing_rate = original.billing_rate;
				this.billing_unit = original.billing_unit;
				this.Tasks = new ArrayList();

				foreach(clsTask r in original.Tasks) 
				{
					this.Tasks.Add(new clsTask(r));
				}

				this.Order = original.Order;
				this.Visible = original.Visible;
				this.Expanded = original.Expanded;
				this.ReportColor = original.ReportColor;
				this.Include = original.Include;
				this.time = original.time;
				this.Modified = original.Modified;
				this.AccessType = original.AccessType;
				this.UserGroups = original.UserGroups;
				this.Users = original.Users;
				this.OwnerUserId = original.OwnerUserId;
			}
		}

		#endregion
		
		#region Utility Classes

		public class sortAlphaAsc : IComparer 
		{
			int IComparer.Compare(object x, object y) 
			{	
				return string.Compare(((clsProject)x).name, ((clsProject)y).name);
			}
		}

		public class sortOrderAsc : IComparer 
		{
			/// <summary>
			/// Sorts ascending by Order; equal values compare as 0, so their relative order is left
			/// to the sort.
			/// </summary>
			int IComparer.Compare(object x, object y) 
			{
				if( ((clsProject)x).Order < ((clsProject)y).Order ) 
				{
					return -1;
				}
				if( ((clsProject)x).Order > ((clsProject)y).Order ) 
				{
					return 1;
				}

				return 0;
			}
		}

		public override string ToString()
		{
			return this.name;
		}

		/// <summary>
		/// Matches on id alone, so two unsaved projects, both with id -1, are equal; anything else
		/// falls back to reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj is clsProject && ((clsProject)obj).id == this.id) 
			{
				return true;
			}
			else 
			{
				return base.Equals (obj);
			}
		}
		#endregion

		#region Financial Methods
		/// <summary>
		/// Multiplies the duration, measured in the billing unit, by the rate and rounds to two
		/// decimals with the default to-even midpoint rule. For example, 1 hour 30 minutes at 40
		/// per hour gives 1.5 * 40 = 60.00, and the same time billed per minute gives 90 * rate.
		/// FlatRate ignores t, and any other unit returns 0.
		/// </summary>
		public decimal BillingTotal(TimeSpan t)
		{
			decimal billingTotal = new decimal(0);
			switch(this.billing_unit) 
			{
				case clsRaltato.BillingUnits.PerHour:
					billingTotal = Math.Round(new decimal(t.TotalHours * this.billing_rate), 2);
					break;
				
				case clsRaltato.BillingUnits.PerMinute:
					billingTotal = Math.Round(new decimal(t.TotalMinutes * this.billing_rate), 2);
					break;

				case clsRaltato.BillingUnits.PerSecond:
					billingTotal = Math.Round(new decimal(t.TotalSeconds * this.billing_rate), 2);
					break;

				case clsRaltato.BillingUnits.FlatRate:
					billingTotal = Math.Round(new decimal(this.billing_rate), 2);
					break;
			}

			return billingTotal;
		}

		/// <summary>
		/// Same as billling total above but uses the .time variable 
		/// without having to send a value.
		/// </summary>
		/// <returns></returns>
		public decimal BillingTotal()
		{
			return this.BillingTotal(this.time);
		}
		#endregion

		#region Task Methods

		/// <summary>
		/// Makes sure a task with the same name doesn't already exist
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool CheckTaskName(string name) 
		{
			// Compares names exactly and case-sensitively; an empty task list always passes.
			bool NameOkay = true;

			foreach (clsTask t in Tasks) 
			{
				if (t.Name == name) 
				{
					NameOkay = false;
				}
			}
			return NameOkay;
		}

		#endregion

		#region Access Methods

		public void LoadAccessSettings()
		{
			// Runs only for a stored project (id above -1) and reads only project-level rows
			// (task_id 0). The lists are cleared and access set to User before the rows are read,
			// so a project with no rows becomes restricted.
			if(this.id>-1)
			{
				DataTable dtProjAccess = clsRaltato.dbRaltato.QueryDatabase(
					"SELECT Access.user_group, Access.user_id, Users.first_name, Users.last_name " +
						"FROM Access " +
							"LEFT OUTER JOIN Users ON Access.user_id = Users.user_id " +
						"WHERE Access.project_id=@project_id AND Access.task_id=0",
					new clsDatabaseParameter("project_id", this.id)
					);

				this.UserGroups.Clear();
				this.Users.Clear();
				this.AccessType = clsProject.AccessTypes.User;

				// Load public vs. private
				foreach(DataRow dr in dtProjAccess.Rows) 
				{
					// A row with no group and user id 0 marks the project open to all. Group rows
					// add a group, and rows with a positive user id add that user with HasAccess
					// set.
					if(dr["user_group"].ToString()=="" && int.Parse(dr["user_id"].ToString())==0) 
					{
						this.AccessType = clsProject.AccessTypes.All;
					}
					else if(dr["user_group"].ToString()!="") 
					{
						clsUserGroup ug = new clsUserGroup(dr["user_group"].ToString(),true);
						this.UserGroups.Add(ug);
					}
					else if(dr["user_id"]!=null && int.Parse(dr["user_id"].ToString())>0)
					{
						clsUser u = new clsUser();
						u.Id = dr["user_id"].ToString();
						u.FirstName = dr["first_name"].ToString();
						u.LastName = dr["last_name"].ToString();
						u.HasAccess = true;
						this.Users.Add(u);
					}
				}
			}
		}

		public bool UserHasAccess(clsUser userToCheck)
		{
			// Checks in this order: owner, open access, a group matching the user's Group with
			// HasAccess, then a listed user with HasAccess.
			if(this.OwnerUserId.ToString()==userToCheck.Id) 
			{
				return true;
			}

			// Project is open to all or is open to a specific group or user
			if(this.AccessType==AccessTypes.All) 
			{
				return true;
			}

			foreach(clsUserGroup ug in this.UserGroups) 
			{
				if(ug.Name==userToCheck.Group && ug.HasAccess) 
				{
					return true;
				}
			}

			foreach(clsUser u in this.Users) 
			{
				if(u.Id==userToCheck.Id && u.HasAccess)
				{
					return true;
				}
			}
			
			return false;
		}

		public bool GroupHasAccess(clsUserGroup groupToCheck)
		{
			foreach(clsUserGroup ug in this.UserGroups) 
			{
				// Matches on name only and does not look at the group's HasAccess flag.
				if(ug.Name==groupToCheck.Name) 
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Miscellaneous Methods

		public int IndexOfLastVisibleTask() 
		{
			// Scans from the end and returns -1 when no task is visible or the list is empty.
			for(int x=this.Tasks.Count-1; x>=0; x--) 
			{
				if(((clsTask)this.Tasks[x]).Visible) 
				{
					return x;
				}
			}
			return -1;
		}

		public void ClearTime() 
		{
			this.time = new TimeSpan(0);
			foreach(clsTask t in this.Tasks) 
			{
				t.Time = new TimeSpan(0);
			}
		}

		#endregion
	}
}
