using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using Mono.Data.Sqlite;
using Npgsql;

namespace Raltato
{
	/// <summary>
	/// The one class that knows the database engine. The stand-alone database (Ole) is a local
	/// SQLite file; the shared database (Sql) is a PostgreSQL server, which stands in for the SQL
	/// Server Express instance of the product. SQL is written once for both engines, with values
	/// passed as @name parameters.
	/// </summary>
	public class clsDatabase
	{
		#region Enums and Constants

		public enum DatabaseTypes { Ole = 0, Sql = 1 }

		public enum SecurityModes { Windows = 0, Sql = 1 }

		/// <summary>
		/// Password of the RaltatoApp login that the server's setup creates.
		/// </summary>
		public const string SQL_PASSWORD = "Raltato.App.Login";

		public const string DATABASE_NAME = "raltato";

		/// <summary>
		/// The installer that the product ships beside the program.
		/// </summary>
		public const string SQL_EXPRESS_INSTALLER = "SQLEXPR32.EXE";

		#endregion

		#region Private Members

		private DbConnection m_conn;
		private DatabaseTypes m_type;

		#endregion

		#region Public Methods

		/// <summary>
		/// Opens the database that Settings name. A database without the tables, such as a missing
		/// local file, gets the schema; firstTime runs the schema on an existing database too. A shared server that answers but
		/// has no Raltato database throws RaltatoDatabaseNotFoundException; any other failure leaves
		/// the database closed.
		/// </summary>
		public void Open(bool firstTime)
		{
			Close();
			m_type = clsRaltato.Settings.DatabaseType;
			try
			{
				if(m_type == DatabaseTypes.Ole)
				{
					string file = LocalFileName();
					if(File.Exists(file) == false)
					{
						firstTime = true;
						Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
					}
					m_conn = new SqliteConnection("Data Source=" + file + ";Version=3");
				}
				else
				{
					NpgsqlConnectionStringBuilder csb = new NpgsqlConnectionStringBuilder();
					// A server named as HOST\INSTANCE, as the network search lists it, is reached
					// by its host.
					csb.Host = clsRaltato.Settings.DatabaseServer.Split('\\')[0];
					csb.Database = DATABASE_NAME;
					csb.Timeout = 5;
					if(clsRaltato.Settings.DatabaseSecurity == SecurityModes.Sql)
					{
						csb.Username = clsRaltato.Settings.DatabaseLogin;
						csb.Password = clsRaltato.Settings.DatabasePassword;
					}
					else
					{
						// Windows security: the account the program runs under.
						csb.Username = Environment.UserName;
					}
					m_conn = new NpgsqlConnection(csb.ConnectionString);
				}
				m_conn.Open();

				if(firstTime || SchemaExists() == false)
				{
					RunFirstTimeScripts();
				}
			}
			catch(PostgresException ex)
			{
				Close();
				if(ex.SqlState == "3D000")
				{
					throw new RaltatoDatabaseNotFoundException(ex.MessageText);
				}
			}
			catch(Exception)
			{
				Close();
			}
		}

		public bool IsOpen()
		{
			return m_conn != null && m_conn.State == ConnectionState.Open;
		}

		public void Close()
		{
			if(m_conn != null)
			{
				m_conn.Close();
				m_conn.Dispose();
				m_conn = null;
			}
		}

		/// <summary>
		/// Runs a query and returns its rows. Every column is typed as object, so values come as the
		/// engine gives them (numbers may be Int32 or Int64) and are read with Convert.
		/// </summary>
		public DataTable QueryDatabase(string sql, params clsDatabaseParameter[] parameters)
		{
			DataTable dt = new DataTable();
			using(DbCommand cmd = CreateCommand(sql, parameters))
			using(DbDataReader reader = cmd.ExecuteReader())
			{
				for(int i = 0; i < reader.FieldCount; i++)
				{
					dt.Columns.Add(reader.GetName(i), typeof(object));
				}
				object[] values = new object[reader.FieldCount];
				while(reader.Read())
				{
					reader.GetValues(values);
					dt.Rows.Add(values);
				}
			}
			return dt;
		}

		/// <summary>
		/// Runs a statement that writes and returns the number of rows it touched.
		/// </summary>
		public int ExecuteDatabase(string sql, params clsDatabaseParameter[] parameters)
		{
			using(DbCommand cmd = CreateCommand(sql, parameters))
			{
				return cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Runs an INSERT and returns the new row's auto-numbered key, the column keyColumn.
		/// </summary>
		public int InsertDatabase(string sql, string keyColumn, params clsDatabaseParameter[] parameters)
		{
			if(m_type == DatabaseTypes.Sql)
			{
				using(DbCommand cmd = CreateCommand(sql + " RETURNING " + keyColumn, parameters))
				{
					return Convert.ToInt32(cmd.ExecuteScalar());
				}
			}

			ExecuteDatabase(sql, parameters);
			using(DbCommand cmd = CreateCommand("SELECT last_insert_rowid()"))
			{
				return Convert.ToInt32(cmd.ExecuteScalar());
			}
		}

		/// <summary>
		/// Runs the SQL Server Express installer that ships beside the program and returns whether
		/// it succeeded. Without the installer it returns false.
		/// </summary>
		public static bool InstallSQLExpress()
		{
			string installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SQL_EXPRESS_INSTALLER);
			if(File.Exists(installer) == false)
			{
				return false;
			}

			try
			{
				Process p = Process.Start(installer, "/qb INSTANCENAME=RALTATO");
				p.WaitForExit();
				return p.ExitCode == 0;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The local database file: Settings.DatabaseServer, or Raltato.db in the user's application
		/// data folder when that is empty.
		/// </summary>
		public static string LocalFileName()
		{
			if(clsRaltato.Settings.DatabaseServer != string.Empty)
			{
				return clsRaltato.Settings.DatabaseServer;
			}
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Raltato"), "Raltato.db");
		}

		#endregion

		#region Private Methods

		private DbCommand CreateCommand(string sql, params clsDatabaseParameter[] parameters)
		{
			DbCommand cmd = m_conn.CreateCommand();
			cmd.CommandText = sql;
			foreach(clsDatabaseParameter p in parameters)
			{
				DbParameter dp = cmd.CreateParameter();
				dp.ParameterName = "@" + p.Name;
				if(p.Value == null)
				{
					dp.Value = DBNull.Value;
				}
				else if(p.Value is bool)
				{
					dp.Value = (bool)p.Value ? 1 : 0;
				}
				else
				{
					dp.Value = p.Value;
				}
				cmd.Parameters.Add(dp);
			}
			return cmd;
		}

		/// <summary>
		/// Whether the database already holds the tables, which a new shared database does not.
		/// </summary>
		private bool SchemaExists()
		{
			try
			{
				QueryDatabase("SELECT revision FROM Revision");
				return true;
			}
			catch(DbException)
			{
				return false;
			}
		}

		/// <summary>
		/// Creates what is missing of the schema shipped as Schema.sql, and the first user, an
		/// administrator whose login is the licence key, or "default" without one.
		/// </summary>
		private void RunFirstTimeScripts()
		{
			string schema;
			using(StreamReader reader = new StreamReader(typeof(clsDatabase).Assembly.GetManifestResourceStream("Raltato.Schema.sql")))
			{
				schema = reader.ReadToEnd();
			}
			schema = schema.Replace("{IDENTITY}", m_type == DatabaseTypes.Sql ? "SERIAL PRIMARY KEY" : "INTEGER PRIMARY KEY AUTOINCREMENT");

			string login = clsRaltato.Settings.LicenseKey;
			if(login == string.Empty)
			{
				login = "default";
			}

			System.Text.StringBuilder statement = new System.Text.StringBuilder();
			foreach(string line in schema.Split('\n'))
			{
				if(line.TrimStart().StartsWith("--"))
				{
					continue;
				}
				statement.Append(line).Append('\n');
				if(line.TrimEnd().EndsWith(";"))
				{
					ExecuteDatabase(statement.ToString(), new clsDatabaseParameter("login", login));
					statement.Length = 0;
				}
			}
		}

		#endregion
	}
}
