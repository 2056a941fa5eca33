// Stand-in provider class for the GotDotNet Data Access Application Block: MariaDB stands in for
// SQL Server on machines that have no SQL Server (see db/ and the README). It hands on to the NuGet
// package MySqlConnector. E3TransServer picks it by the registry value DBProvider = "MariaDB" beside
// SQLAuthentication; SqlServer stays the default.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace GotDotNet.ApplicationBlocks.Data
{
	/// <summary>
	/// Takes the SqlClient-style connection strings and the T-SQL that the callers give and turns
	/// them into what MySqlConnector and MariaDB run. Sessions run in sql_mode MSSQL, which accepts
	/// [names].
	/// </summary>
	public class MariaDb : AdoHelper
	{
		/// <summary>Debian's MariaDB socket, used for integrated security on this machine.</summary>
		private const string LocalSocket = "/run/mysqld/mysqld.sock";

		public override IDbConnection GetConnection(string connectionString)
		{
			MySqlConnection connection = new MySqlConnection(ToMySqlConnectionString(connectionString));
			connection.StateChange += delegate(object sender, StateChangeEventArgs e)
			{
				if (e.CurrentState == ConnectionState.Open)
				{
					using (MySqlCommand cmd = new MySqlCommand("SET sql_mode = 'MSSQL'", connection))
					{
						cmd.ExecuteNonQuery();
					}
				}
			};
			return connection;
		}

		/// <summary>
		/// Data Source (without a named instance; ",port" kept) becomes Server, Initial Catalog the
		/// database. Integrated security logs on as the OS user, through the local socket when the
		/// server is this machine; otherwise User ID and Password are passed on.
		/// </summary>
		public static string ToMySqlConnectionString(string connectionString)
		{
			DbConnectionStringBuilder source = new DbConnectionStringBuilder();
			source.ConnectionString = connectionString;
			MySqlConnectionStringBuilder target = new MySqlConnectionStringBuilder();
			// The code uses no distributed transactions; Mono's net.tcp leaves an ambient transaction on
			// threads that open WCF channels, which connections must not join.
			target.AutoEnlist = false;

			string server = Value(source, "Data Source", "Server", "Address", "Addr") ?? "";
			if (server.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase))
				server = server.Substring(4);
			int index = server.IndexOf('\\');
			if (index >= 0)
				server = server.Substring(0, index);
			index = server.IndexOf(',');
			if (index >= 0)
			{
				target.Port = uint.Parse(server.Substring(index + 1).Trim());
				server = server.Substring(0, index);
			}
			server = server.Trim();

			string database = Value(source, "Initial Catalog", "Database");
			if (database != null)
				target.Database = database;

			string integrated = (Value(source, "Integrated Security", "Trusted_Connection") ?? "").ToLowerInvariant();
			if (integrated == "sspi" || integrated == "true" || integrated == "yes")
			{
				target.UserID = Environment.UserName;
				if (IsLocal(server))
				{
					target.Server = LocalSocket;
					target.ConnectionProtocol = MySqlConnectionProtocol.UnixSocket;
				}
				else
				{
					target.Server = server;
				}
			}
			else
			{
				target.Server = server;
				target.UserID = Value(source, "User ID", "UID", "User") ?? "";
				target.Password = Value(source, "Password", "PWD") ?? "";
			}

			string timeout = Value(source, "Connect Timeout", "Connection Timeout", "Timeout");
			if (timeout != null)
				target.ConnectionTimeout = uint.Parse(timeout);

			// SqlClient lets a command run on a connection in a transaction without naming it.
			target.IgnoreCommandTransaction = true;
			return target.ConnectionString;
		}

		private static string Value(DbConnectionStringBuilder builder, params string[] keys)
		{
			foreach (string key in keys)
			{
				object value;
				if (builder.TryGetValue(key, out value))
					return Convert.ToString(value);
			}
			return null;
		}

		private static bool IsLocal(string server)
		{
			return server.Length == 0 || server == "." || server == "127.0.0.1"
				|| string.Equals(server, "(local)", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(server, "localhost", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
		}

		public override IDbDataAdapter GetDataAdapter()
		{
			return new MySqlDataAdapter();
		}

		public override void DeriveParameters(IDbCommand cmd)
		{
			if (!(cmd is MySqlCommand))
				throw new ArgumentException("The command provided is not a MySqlCommand instance.", "cmd");

			CleanParameterSyntax(cmd);
			bool mustCloseConnection = false;
			if (cmd.Connection.State != ConnectionState.Open)
			{
				cmd.Connection.Open();
				mustCloseConnection = true;
			}
			MySqlCommandBuilder.DeriveParameters((MySqlCommand)cmd);
			if (mustCloseConnection)
				cmd.Connection.Close();
		}

		public override IDataParameter GetParameter()
		{
			return new MySqlParameter();
		}

		protected override IDataParameter[] GetDataParameters(int size)
		{
			return new MySqlParameter[size];
		}

		/// <summary>Same rule as SqlServer: parameters stay when one of them returns a value.</summary>
		protected override void ClearCommand(IDbCommand command)
		{
			foreach (IDataParameter p in command.Parameters)
			{
				if (p.Direction != ParameterDirection.Input)
					return;
			}
			command.Parameters.Clear();
		}

		/// <summary>
		/// Procedure names lose their dbo schema (E3.dbo.X is E3.X); text gets the same, with
		/// EXEC/EXECUTE name args as CALL name(args), one statement each, and GETDATE() as NOW().
		/// Stream values are sent as their bytes; a date given as text is read as SQL Server reads it.
		/// </summary>
		public override void CleanParameterSyntax(IDbCommand command)
		{
			command.CommandText = ToMariaDbSql(command.CommandText, command.CommandType);
			foreach (IDataParameter p in command.Parameters)
			{
				DateTime date;
				if (p.Value is MemoryStream)
					p.Value = ((MemoryStream)p.Value).ToArray();
				else if (p.Value is string && (p.DbType == DbType.DateTime || p.DbType == DbType.Date) && DateTime.TryParse((string)p.Value, out date))
					p.Value = date;
			}
		}

		public static string ToMariaDbSql(string sql, CommandType commandType)
		{
			sql = Regex.Replace(sql, @"\b(\w+)\.dbo\.", "$1.", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"(?<![\w.])dbo\.", "", RegexOptions.IgnoreCase);
			if (commandType != CommandType.Text)
				return sql.Trim();

			sql = Regex.Replace(sql, @"\bGETDATE\(\)", "NOW()", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"(^|[;\r\n])\s*EXEC(?:UTE)?\s+([\w.\[\]]+)[ \t]*([^;\r\n]*)",
				m => m.Groups[1].Value + ";CALL " + m.Groups[2].Value + "(" + m.Groups[3].Value.Trim() + ");",
				RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @";(\s*;)+", ";");
			return Regex.Replace(sql, @"^\s*;", "");
		}
	}
}
