using System;
using System.Data;
using System.Runtime.InteropServices;

namespace BridaFen.Enterprise.Downloader.Server
{
	/// <summary>
	/// Setup, lookup, search, login and scheduling calls of the database, beside the panel and job
	/// calls of E3TransServer, whose connection, helper and logging it shares. Stored procedures
	/// take their values by position in the order given.
	/// </summary>
	[ComVisible(true)]
	public class TransServer : E3TransServer
	{
		public TransServer() : base()
		{
		}

		#region Setup
		/// <summary>Adds one setup row and returns its new ID (0 when none comes back).</summary>
		public int SetupAdd(string scConnect, SetupType icSetupType, params object[] sData)
		{
			string bstrSpName = RetrieveStoredProcedureName((int)icSetupType, TransData.Setup, TransDataAction.Add).Trim();
			return FirstValue(ExecuteSp(scConnect, bstrSpName, "SetupAdd", sData));
		}

		/// <summary>
		/// Adds every operation on one connection. Returns the first operation's ID, or the first
		/// result that is not positive, at which point the rest are skipped.
		/// </summary>
		public int SetupAdd(string scConnect, SetupOperation[] operations)
		{
			int iRet = 0;
			IDbConnection cn = m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			cn.Open();
			try
			{
				for (int i = 0; i < operations.Length; i++)
				{
					string bstrSpName = RetrieveStoredProcedureName((int)operations[i].SetupType, TransData.Setup, TransDataAction.Add).Trim();
					DumpQuery(bstrSpName, scConnect, "SetupAdd", "", operations[i].GetParameters());
					int iRetT = 0;
					try
					{
						IDataParameter[] parameters = GetParameters(cn, bstrSpName, operations[i].GetParameters());
						iRetT = FirstValue(m_adoHelper.ExecuteDataset(cn, CommandType.StoredProcedure, bstrSpName, parameters));
					}
					catch (Exception e)
					{
						DumpException(e, bstrSpName, scConnect, "SetupAdd", operations[i].GetParameters());
						throw;
					}
					if (iRetT <= 0)
						return iRetT;
					if (i == 0)
						iRet = iRetT;
				}
			}
			finally
			{
				cn.Close();
			}
			return iRet;
		}

		public DataSet SetupGet(string scConnect, SetupType icSetupType, params object[] sData)
		{
			string bstrSpName = RetrieveStoredProcedureName((int)icSetupType, TransData.Setup, TransDataAction.Get).Trim();
			return ExecuteSp(scConnect, bstrSpName, "SetupGet", sData);
		}

		/// <summary>Returns the number of rows changed.</summary>
		public int SetupChange(string scConnect, SetupType icSetupType, params object[] sData)
		{
			string bstrSpName = RetrieveStoredProcedureName((int)icSetupType, TransData.Setup, TransDataAction.Change).Trim();
			return ExecuteSpNonQuery(scConnect, bstrSpName, "SetupChange", sData);
		}

		/// <summary>
		/// Changes every operation in one transaction and returns the rows changed; a result that
		/// is not positive is returned at once and the rest are skipped.
		/// </summary>
		public int SetupChange(string scConnect, SetupOperation[] operations)
		{
			int iRet = 0;
			IDbConnection cn = m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			cn.Open();
			IDbTransaction transaction = cn.BeginTransaction();
			try
			{
				for (int i = 0; i < operations.Length; i++)
				{
					string bstrSpName = RetrieveStoredProcedureName((int)operations[i].SetupType, TransData.Setup, TransDataAction.Change).Trim();
					DumpQuery(bstrSpName, scConnect, "SetupChange", "", operations[i].GetParameters());
					int iRetT = 0;
					try
					{
						IDataParameter[] parameters = GetParameters(cn, bstrSpName, operations[i].GetParameters());
						iRetT = m_adoHelper.ExecuteNonQuery(transaction, CommandType.StoredProcedure, bstrSpName, parameters);
					}
					catch (Exception e)
					{
						DumpException(e, bstrSpName, scConnect, "SetupChange", operations[i].GetParameters());
						throw;
					}
					if (iRetT <= 0)
						return iRetT;
					iRet += iRetT;
				}
			}
			catch
			{
				transaction.Rollback();
				transaction = null;
				throw;
			}
			finally
			{
				if (transaction != null)
					transaction.Commit();
				cn.Close();
			}
			return iRet;
		}

		/// <summary>Returns the number of rows deleted.</summary>
		public int SetupDelete(string scConnect, SetupType icSetupType, params object[] sData)
		{
			string bstrSpName = RetrieveStoredProcedureName((int)icSetupType, TransData.Setup, TransDataAction.Delete).Trim();
			return ExecuteSpNonQuery(scConnect, bstrSpName, "SetupDelete", sData);
		}
		#endregion

		#region Lookups and searches
		/// <summary>The lookup rows of one ParamType; sData filters where its procedure takes values.</summary>
		public DataSet GetParameters(string scConnect, ParamType icParamType, params object[] sData)
		{
			string bstrSpName = RetrieveStoredProcedureName((int)icParamType, TransData.Param, TransDataAction.Get).Trim();
			return ExecuteSp(scConnect, bstrSpName, "GetParameters", sData);
		}

		/// <summary>
		/// searchIDs lists search field IDs and lookFor the texts to match, both comma separated in
		/// the same order; at most maxRecords rows come back.
		/// </summary>
		public DataSet SearchSummary(string scConnect, SearchType icSearchType, string searchIDs, string lookFor, int maxRecords)
		{
			string bstrSpName = "";
			switch (icSearchType)
			{
				case SearchType.Account:
					bstrSpName = "E3.dbo.E3_SearchAccounts";
					break;
				case SearchType.Customer:
					bstrSpName = "E3.dbo.E3_SearchCustomers";
					break;
				case SearchType.Job:
					bstrSpName = "E3.dbo.E3_SearchJobs";
					break;
				case SearchType.ActiveJob:
					bstrSpName = "E3.dbo.E3_SearchActiveJobs";
					break;
				case SearchType.ArchivedAccounts:
					bstrSpName = "E3.dbo.E3_SearchArchivedAccounts";
					break;
				case SearchType.AccountExtensions:
					bstrSpName = "E3.dbo.E3_SearchAccountExtensions";
					break;
			}
			return ExecuteSp(scConnect, bstrSpName, "SearchSummary", searchIDs, lookFor, maxRecords);
		}

		/// <summary>
		/// Jobs waiting for this job server; sData holds the job server name, the job owner and the
		/// comm type ID.
		/// </summary>
		public DataSet GetScheduledJobs(string scConnect, params object[] sData)
		{
			return ExecuteSp(scConnect, "E3.dbo.E3_GetScheduledJobs", "GetScheduledJobs", sData);
		}
		#endregion

		#region Operators and customers
		/// <summary>
		/// Table 0 holds the active operator with this user name and password (none if they do not
		/// match), table 1 its group IDs, table 2 its right IDs.
		/// </summary>
		public DataSet GetLoginOperator(string scConnect, string sUserName, string sPassword)
		{
			return ExecuteSp(scConnect, "E3.dbo.E3_GetLoginOperator", "GetLoginOperator", sUserName, sPassword);
		}

		/// <summary>sData: login time, user name, computer name, description. Returns the new login's ID.</summary>
		public int SetLoginTime(string scConnect, params object[] sData)
		{
			return FirstValue(ExecuteSp(scConnect, "E3.dbo.E3_SetLoginTime", "SetLoginTime", sData));
		}

		/// <summary>sData: the login's ID, logout time. Returns the rows changed.</summary>
		public int SetLogoutTime(string scConnect, params object[] sData)
		{
			return ExecuteSpNonQuery(scConnect, "E3.dbo.E3_SetLogoutTime", "SetLogoutTime", sData);
		}

		public int AttachCustomer(string scConnect, int lPanelID, int lCustomerID)
		{
			return ExecuteSpNonQuery(scConnect, "E3.dbo.E3_AttachCustomer", "AttachCustomer", lPanelID, lCustomerID);
		}

		public int DetachCustomer(string scConnect, int lPanelID)
		{
			return ExecuteSpNonQuery(scConnect, "E3.dbo.E3_DetachCustomer", "DetachCustomer", lPanelID);
		}
		#endregion

		#region helpers
		private DataSet ExecuteSp(string scConnect, string bstrSpName, string bstrCaller, params object[] sData)
		{
			DumpQuery(bstrSpName, scConnect, bstrCaller, "", sData);
			try
			{
				IDataParameter[] parameters = GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, bstrCaller, sData);
				throw;
			}
		}

		private int ExecuteSpNonQuery(string scConnect, string bstrSpName, string bstrCaller, params object[] sData)
		{
			DumpQuery(bstrSpName, scConnect, bstrCaller, "", sData);
			try
			{
				IDataParameter[] parameters = GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, bstrCaller, sData);
				throw;
			}
		}

		private static int FirstValue(DataSet ds)
		{
			if (IsValidDataSet(ds) && !(ds.Tables[0].Rows[0][0] is DBNull))
			{
				return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
			}
			return 0;
		}
		#endregion
	}
}
