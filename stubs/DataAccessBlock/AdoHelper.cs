// Stand-in for the AdoHelper base class of the GotDotNet Data Access Application Block (v3),
// which no package registry serves. Written from its callers (E3TransServer, the SqlServer helper
// and AdoExtensions in 022, and Upgrade2E3): only the members they use. Compiled into
// BridaFen.Enterprise.Downloader.Server, where the rest of the block's files already are.
using System;
using System.Data;
using System.Data.Common;

namespace GotDotNet.ApplicationBlocks.Data
{
	/// <summary>
	/// Provider-neutral helper: each Execute* builds a command on the provider's connection,
	/// runs it and clears it. Stored procedures called with plain values get their parameters by
	/// discovery and take the values by position.
	/// </summary>
	public abstract class AdoHelper
	{
		public delegate void RowUpdatingHandler(object obj, RowUpdatingEventArgs e);
		public delegate void RowUpdatedHandler(object obj, RowUpdatedEventArgs e);

		protected RowUpdatingHandler m_rowUpdating;
		protected RowUpdatedHandler m_rowUpdated;

		private int m_commandTimeout = 30;

		/// <summary>Seconds each command may run; 30 unless a caller changes it.</summary>
		public int CommandTimeout
		{
			get { return m_commandTimeout; }
			set { m_commandTimeout = value; }
		}

		#region Provider hooks
		public abstract IDbConnection GetConnection(string connectionString);
		public abstract IDbDataAdapter GetDataAdapter();
		public abstract void DeriveParameters(IDbCommand cmd);
		public abstract IDataParameter GetParameter();
		protected abstract IDataParameter[] GetDataParameters(int size);
		protected abstract void ClearCommand(IDbCommand command);
		public abstract void CleanParameterSyntax(IDbCommand command);

		/// <summary>Only SQL Server has an XML reader; nothing here calls it.</summary>
		public virtual System.Xml.XmlReader ExecuteXmlReader(IDbCommand command)
		{
			throw new NotSupportedException("This provider has no XML reader.");
		}

		protected virtual void AddUpdateEventHandlers(IDbDataAdapter dataAdapter, RowUpdatingHandler rowUpdatingHandler, RowUpdatedHandler rowUpdatedHandler)
		{
		}

		protected virtual IDataParameter GetBlobParameter(IDbConnection connection, IDataParameter p)
		{
			return p;
		}

		protected void RowUpdating(object obj, RowUpdatingEventArgs e)
		{
			if (m_rowUpdating != null)
				m_rowUpdating(obj, e);
		}

		protected void RowUpdated(object obj, RowUpdatedEventArgs e)
		{
			if (m_rowUpdated != null)
				m_rowUpdated(obj, e);
		}
		#endregion

		#region Parameters
		public IDataParameter GetParameter(string name, object value)
		{
			IDataParameter parameter = GetParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			return parameter;
		}

		public IDataParameter GetParameter(string name, object value, DbType dbType)
		{
			IDataParameter parameter = GetParameter();
			parameter.ParameterName = name;
			parameter.DbType = dbType;
			parameter.Value = value;
			return parameter;
		}

		public IDataParameter[] GetSpParameterSet(string connectionString, string spName)
		{
			return GetSpParameterSet(connectionString, spName, false);
		}

		public IDataParameter[] GetSpParameterSet(string connectionString, string spName, bool includeReturnValueParameter)
		{
			using (IDbConnection connection = GetConnection(connectionString))
			{
				return DiscoverSpParameterSet(connection, spName, includeReturnValueParameter);
			}
		}

		public IDataParameter[] GetSpParameterSet(IDbConnection connection, string spName)
		{
			return DiscoverSpParameterSet(connection, spName, false);
		}

		/// <summary>
		/// Asks the provider for the procedure's parameters. The return value parameter is dropped
		/// unless asked for; every parameter starts as DBNull.
		/// </summary>
		private IDataParameter[] DiscoverSpParameterSet(IDbConnection connection, string spName, bool includeReturnValueParameter)
		{
			IDbCommand cmd = connection.CreateCommand();
			cmd.CommandText = spName;
			cmd.CommandType = CommandType.StoredProcedure;
			DeriveParameters(cmd);

			if (!includeReturnValueParameter)
			{
				foreach (IDataParameter parameter in cmd.Parameters)
				{
					if (parameter.Direction == ParameterDirection.ReturnValue)
					{
						cmd.Parameters.Remove(parameter);
						break;
					}
				}
			}

			IDataParameter[] discoveredParameters = GetDataParameters(cmd.Parameters.Count);
			cmd.Parameters.CopyTo(discoveredParameters, 0);
			cmd.Parameters.Clear();
			foreach (IDataParameter discoveredParameter in discoveredParameters)
			{
				discoveredParameter.Value = DBNull.Value;
			}
			return discoveredParameters;
		}

		/// <summary>
		/// Values go to the non-return parameters by position; a value that is itself a parameter
		/// gives its Value, null gives DBNull. Parameters beyond the values stay as they are.
		/// </summary>
		private static void AssignParameterValues(IDataParameter[] commandParameters, object[] parameterValues)
		{
			int k = 0;
			for (int i = 0; i < commandParameters.Length && k < parameterValues.Length; i++)
			{
				if (commandParameters[i].Direction == ParameterDirection.ReturnValue)
					continue;
				object value = parameterValues[k++];
				// A return value parameter among the values carries no input; the next value is taken.
				if (value is IDataParameter && ((IDataParameter)value).Direction == ParameterDirection.ReturnValue && k < parameterValues.Length)
					value = parameterValues[k++];
				if (value is IDataParameter)
					value = ((IDataParameter)value).Value;
				commandParameters[i].Value = value ?? DBNull.Value;
			}
		}

		private IDataParameter[] GetSpParameters(IDbConnection connection, string spName, object[] parameterValues)
		{
			IDataParameter[] commandParameters = GetSpParameterSet(connection, spName);
			AssignParameterValues(commandParameters, parameterValues);
			return commandParameters;
		}
		#endregion

		#region Commands
		/// <summary>
		/// Opens the connection if it is closed (mustCloseConnection then tells the caller to
		/// close it again) and attaches the parameters, null values as DBNull.
		/// </summary>
		private void PrepareCommand(IDbCommand command, IDbConnection connection, IDbTransaction transaction,
			CommandType commandType, string commandText, IDataParameter[] commandParameters, out bool mustCloseConnection)
		{
			if (connection.State != ConnectionState.Open)
			{
				mustCloseConnection = true;
				connection.Open();
			}
			else
			{
				mustCloseConnection = false;
			}

			command.Connection = connection;
			command.CommandText = commandText;
			command.CommandTimeout = m_commandTimeout;
			command.CommandType = commandType;
			if (transaction != null)
				command.Transaction = transaction;

			if (commandParameters != null)
			{
				foreach (IDataParameter p in commandParameters)
				{
					if (p == null)
						continue;
					if ((p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input) && p.Value == null)
						p.Value = DBNull.Value;
					command.Parameters.Add(p);
				}
			}
			CleanParameterSyntax(command);
		}

		private int ExecuteNonQuery(IDbConnection connection, IDbTransaction transaction, CommandType commandType, string commandText, IDataParameter[] commandParameters)
		{
			IDbCommand cmd = connection.CreateCommand();
			bool mustCloseConnection;
			PrepareCommand(cmd, connection, transaction, commandType, commandText, commandParameters, out mustCloseConnection);
			try
			{
				return cmd.ExecuteNonQuery();
			}
			finally
			{
				ClearCommand(cmd);
				if (mustCloseConnection)
					connection.Close();
			}
		}

		private DataSet ExecuteDataset(IDbConnection connection, IDbTransaction transaction, CommandType commandType, string commandText, IDataParameter[] commandParameters)
		{
			IDbCommand cmd = connection.CreateCommand();
			bool mustCloseConnection;
			PrepareCommand(cmd, connection, transaction, commandType, commandText, commandParameters, out mustCloseConnection);
			try
			{
				IDbDataAdapter da = GetDataAdapter();
				da.SelectCommand = cmd;
				DataSet ds = new DataSet();
				da.Fill(ds);
				return ds;
			}
			finally
			{
				ClearCommand(cmd);
				if (mustCloseConnection)
					connection.Close();
			}
		}
		#endregion

		#region ExecuteNonQuery
		public int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText)
		{
			return ExecuteNonQuery(connectionString, commandType, commandText, (IDataParameter[])null);
		}

		public int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			using (IDbConnection connection = GetConnection(connectionString))
			{
				return ExecuteNonQuery(connection, null, commandType, commandText, commandParameters);
			}
		}

		public int ExecuteNonQuery(string connectionString, string spName, params object[] parameterValues)
		{
			using (IDbConnection connection = GetConnection(connectionString))
			{
				return ExecuteNonQuery(connection, spName, parameterValues);
			}
		}

		public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			return ExecuteNonQuery(connection, null, commandType, commandText, commandParameters);
		}

		/// <summary>Parameters given as such are used as they are (a return value comes back in them).</summary>
		public int ExecuteNonQuery(IDbConnection connection, string spName, params object[] parameterValues)
		{
			if (parameterValues is IDataParameter[])
				return ExecuteNonQuery(connection, null, CommandType.StoredProcedure, spName, (IDataParameter[])parameterValues);
			IDataParameter[] commandParameters = null;
			if (parameterValues != null && parameterValues.Length > 0)
				commandParameters = GetSpParameters(connection, spName, parameterValues);
			return ExecuteNonQuery(connection, null, CommandType.StoredProcedure, spName, commandParameters);
		}

		public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			return ExecuteNonQuery(transaction.Connection, transaction, commandType, commandText, commandParameters);
		}
		#endregion

		#region ExecuteDataset
		public DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText)
		{
			return ExecuteDataset(connectionString, commandType, commandText, (IDataParameter[])null);
		}

		public DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			using (IDbConnection connection = GetConnection(connectionString))
			{
				return ExecuteDataset(connection, null, commandType, commandText, commandParameters);
			}
		}

		public DataSet ExecuteDataset(string connectionString, string spName, params object[] parameterValues)
		{
			using (IDbConnection connection = GetConnection(connectionString))
			{
				return ExecuteDataset(connection, spName, parameterValues);
			}
		}

		public DataSet ExecuteDataset(IDbConnection connection, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			return ExecuteDataset(connection, null, commandType, commandText, commandParameters);
		}

		public DataSet ExecuteDataset(IDbConnection connection, string spName, params object[] parameterValues)
		{
			IDataParameter[] commandParameters = null;
			if (parameterValues != null && parameterValues.Length > 0)
				commandParameters = GetSpParameters(connection, spName, parameterValues);
			return ExecuteDataset(connection, null, CommandType.StoredProcedure, spName, commandParameters);
		}

		public DataSet ExecuteDataset(IDbTransaction transaction, CommandType commandType, string commandText, params IDataParameter[] commandParameters)
		{
			return ExecuteDataset(transaction.Connection, transaction, commandType, commandText, commandParameters);
		}
		#endregion
	}
}
