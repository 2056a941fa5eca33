// Stand-in for the OleDb provider class of the GotDotNet Data Access Application Block, which no
// package registry serves. Written from its callers in Upgrade2E3 (connection, text queries,
// parameters): each hook returns the System.Data.OleDb object, like SqlServer does for SqlClient.
using System;
using System.Data;
using System.Data.OleDb;

namespace GotDotNet.ApplicationBlocks.Data
{
	public class OleDb : AdoHelper
	{
		public override IDbConnection GetConnection(string connectionString)
		{
			return new OleDbConnection(connectionString);
		}

		public override IDbDataAdapter GetDataAdapter()
		{
			return new OleDbDataAdapter();
		}

		public override void DeriveParameters(IDbCommand cmd)
		{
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

		public override IDataParameter GetParameter()
		{
			return new OleDbParameter();
		}

		protected override IDataParameter[] GetDataParameters(int size)
		{
			return new OleDbParameter[size];
		}

		protected override void ClearCommand(IDbCommand command)
		{
			command.Parameters.Clear();
		}

		/// <summary>OLE DB takes the text as written.</summary>
		public override void CleanParameterSyntax(IDbCommand command)
		{
		}
	}
}
