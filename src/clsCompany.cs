/*
 * Loads and saves the company's details in the single Company row whose company_id is 1, through
 * dbRaltato. When that row is missing, load keeps the empty defaults. Save writes nothing while
 * the database is closed. It only updates, so without the row no details are stored.
 */
using System.Data;

namespace Raltato
{
	/// <summary>
	/// The company's own details, which invoices carry: the one row of the Company table.
	/// </summary>
	public class clsCompany
	{
		public string	Name = "";
		public string	Address = "";
		public string	Phone = "";
		public string	Email = "";

		public void load()
		{
			DataTable dt = clsRaltato.dbRaltato.QueryDatabase("SELECT * FROM Company WHERE company_id=1");
			if(dt.Rows.Count > 0)
			{
				this.Name = dt.Rows[0]["name"].ToString();
				this.Address = dt.Rows[0]["address"].ToString();
				this.Phone = dt.Rows[0]["phone"].ToString();
				this.Email = dt.Rows[0]["email"].ToString();
			}
		}

		public void save()
		{
			if(clsRaltato.dbRaltato.IsOpen() == false)
			{
				return;
			}
			clsRaltato.dbRaltato.ExecuteDatabase(
				"UPDATE Company SET name=@name, address=@address, phone=@phone, email=@email WHERE company_id=1",
				new clsDatabaseParameter("name", this.Name),
				new clsDatabaseParameter("address", this.Address),
				new clsDatabaseParameter("phone", this.Phone),
				new clsDatabaseParameter("email", this.Email));
		}
	}
}
