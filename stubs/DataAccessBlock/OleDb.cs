// Stand-in for the OleDb provider class of the GotDotNet Data Access Application Block, which no
// package registry serves. Written from its callers in Upgrade2E3 (connection, text queries,
// parameters): each hook returns the System.Data.OleDb object, like SqlServer does for SqlClient.
// Where MariaDB stands in for SQL Server (registry DBProvider = "MariaDB", as for E3TransServer),
// connections to SQL Server (Provider=SQLOLEDB, or MSDataShape over it) go to the MariaDb helper;
// other providers (Jet for DBF and Excel files) stay OLE DB.
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.Win32;
using MySqlConnector;

namespace GotDotNet.ApplicationBlocks.Data
{
	public class OleDb : AdoHelper
	{
		/// <summary>Set where MariaDB stands in for SQL Server.</summary>
		private readonly MariaDb m_mariaDb;
		/// <summary>Whether the last connection made went to MariaDB; the adapter follows it.</summary>
		private bool m_onMariaDb;

		public OleDb()
		{
			RegistryKey subKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"Software\BRIVIREN Enterprise");
			if (subKey != null && string.Equals(Convert.ToString(subKey.GetValue("DBProvider", "")), "MariaDB", StringComparison.OrdinalIgnoreCase))
			{
				m_mariaDb = new MariaDb();
			}
		}

		private static bool IsSqlServer(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			object provider;
			if (builder.TryGetValue("Provider", out provider) && Convert.ToString(provider).StartsWith("MSDataShape", StringComparison.OrdinalIgnoreCase))
				builder.TryGetValue("Data Provider", out provider);
			return provider != null && Convert.ToString(provider).StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase);
		}

		public override IDbConnection GetConnection(string connectionString)
		{
			m_onMariaDb = m_mariaDb != null && IsSqlServer(connectionString);
			if (m_onMariaDb)
				return m_mariaDb.GetConnection(connectionString);
			return new OleDbConnection(connectionString);
		}

		public override IDbDataAdapter GetDataAdapter()
		{
			if (m_onMariaDb)
				return m_mariaDb.GetDataAdapter();
			return new OleDbDataAdapter();
		}

		public override void DeriveParameters(IDbCommand cmd)
		{
			if (cmd is MySqlCommand && m_mariaDb != null)
			{
				m_mariaDb.DeriveParameters(cmd);
				return;
			}
			if (!(cmd is OleDbCommand))
				throw new ArgumentException("The command provided is not an OleDbCommand instance.", "cmd");

			bool mustCloseConnection = false;
			if (cmd.Connection.State != ConnectionState.Open)
			{
				cmd.Connection.Open();
				mustCloseConnection = true;
			}
			OleDbCommandBuilder.DeriveParameters((OleDbCommand)cmd);
			if (mustCloseConnection)
				cmd.Connection.Close();
		}

		/// <summary>
		/// Callers make parameters before the connection; where MariaDB stands in, only the SQL
		/// Server queries take parameters.
		/// </summary>
		public override IDataParameter GetParameter()
		{
			if (m_mariaDb != null)
				return m_mariaDb.GetParameter();
			return new OleDbParameter();
		}

		protected override IDataParameter[] GetDataParameters(int size)
		{
			if (m_onMariaDb)
				return new MySqlParameter[size];
			return new OleDbParameter[size];
		}

		protected override void ClearCommand(IDbCommand command)
		{
			command.Parameters.Clear();
		}

		/// <summary>OLE DB takes the text as written; MariaDB gets it as the MariaDb helper does.</summary>
		public override void CleanParameterSyntax(IDbCommand command)
		{
			if (command is MySqlCommand && m_mariaDb != null)
				m_mariaDb.CleanParameterSyntax(command);
		}
	}
}
