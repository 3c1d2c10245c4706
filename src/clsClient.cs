/*
 * Holds one client's record, reads every client from the Clients table through the shared
 * dbRaltato connection, and writes a client back. An Id of -1 marks a client not yet stored. Save
 * inserts such a client and takes the new key; otherwise it updates the row with that id.
 */
using System;
using System.Collections;
using System.Data;

namespace Raltato
{
	/// <summary>
	/// A client that projects are done for, with the details an invoice is addressed with.
	/// </summary>
	public class clsClient
	{
		#region Global Variables

		public int		Id;
		public string	Name;
		public string	Contact;
		public string	Address;
		public string	Phone;
		public string	Email;

		#endregion

		#region Constructors

		public clsClient()
		{
			// Save checks for an Id below zero to choose an INSERT over an UPDATE.
			this.Id = -1;
			this.Name = "";
			this.Contact = "";
			this.Address = "";
			this.Phone = "";
			this.Email = "";
		}

		/// <summary>
		/// Only GetClients builds clients from rows. Convert accepts whichever integer type the
		/// engine returns. A DBNull column's ToString gives an empty string.
		/// </summary>
		private clsClient(DataRow dr)
		{
			this.Id = Convert.ToInt32(dr["client_id"]);
			this.Name = dr["name"].ToString();
			this.Contact = dr["contact"].ToString();
			this.Address = dr["address"].ToString();
			this.Phone = dr["phone"].ToString();
			this.Email = dr["email"].ToString();
		}

		#endregion

		#region Database Methods

		/// <summary>
		/// All clients, by name.
		/// </summary>
		public static ArrayList GetClients()
		{
			ArrayList clients = new ArrayList();
			foreach(DataRow dr in clsRaltato.dbRaltato.QueryDatabase("SELECT * FROM Clients ORDER BY name").Rows)
			{
				clients.Add(new clsClient(dr));
			}
			return clients;
		}

		/// <summary>
		/// Inserts a new client or updates a stored one.
		/// </summary>
		public void Save()
		{
			// One array serves both statements. The INSERT does not name client_id, while the
			// UPDATE uses it in its WHERE clause.
			clsDatabaseParameter[] parameters = new clsDatabaseParameter[] {
				new clsDatabaseParameter("client_id", this.Id),
				new clsDatabaseParameter("name", this.Name),
				new clsDatabaseParameter("contact", this.Contact),
				new clsDatabaseParameter("address", this.Address),
				new clsDatabaseParameter("phone", this.Phone),
				new clsDatabaseParameter("email", this.Email)};

			if(this.Id < 0)
			{
				// Id takes the new auto-numbered key, so a second Save updates this row instead of
				// inserting another.
				this.Id = clsRaltato.dbRaltato.InsertDatabase(
					"INSERT INTO Clients (name, contact, address, phone, email) VALUES (@name, @contact, @address, @phone, @email)",
					"client_id", parameters);
			}
			else
			{
				clsRaltato.dbRaltato.ExecuteDatabase(
					"UPDATE Clients SET name=@name, contact=@contact, address=@address, phone=@phone, email=@email WHERE client_id=@client_id",
					parameters);
			}
		}

		/// <summary>
		/// Deletes the client; its projects are left without a client.
		/// </summary>
		public void Delete()
		{
			// Projects are detached before the client row goes. Their client_id becomes 0, which
			// matches no client when projects are loaded.
			clsRaltato.dbRaltato.ExecuteDatabase("UPDATE Projects SET client_id=0 WHERE client_id=@client_id", new clsDatabaseParameter("client_id", this.Id));
			clsRaltato.dbRaltato.ExecuteDatabase("DELETE FROM Clients WHERE client_id=@client_id", new clsDatabaseParameter("client_id", this.Id));
		}

		#endregion

		public override string ToString()
		{
			return this.Name;
		}
	}
}
