/*
 * Gives callers database access for panels, sub-modules, jobs, job history, preferences, licenses
 * and TAM records, all as one pooled COM+ component. Each public method receives a database server
 * name, turns it into a full connection string with GetConnectionString, and runs either text SQL
 * or a stored procedure through the data helper chosen in the constructor (SQL Server by default,
 * MariaDB when the registry asks for it). Option codes are mapped to stored procedure names by
 * RetrieveStoredProcedureName, and procedure parameters are read from the database and filled by
 * position in GetParameters. The multi-operation methods open one connection, run the first
 * operation to obtain a new panel or job id, and insert that id as the first parameter of the
 * later operations. Failures are written to an XML error log and usually rethrown; query logging
 * is switched on by registry flags read once per instance, and both logs are rotated by size.
 */
using System;
using System.IO;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Diagnostics;
using System.Security;
using System.Collections.Generic;
using Microsoft.Win32;

using GotDotNet.ApplicationBlocks.Data;
using CommonTools;

namespace BridaFen.Enterprise.Downloader.Server
{
	/// <summary>
	/// Pooled COM+ component kept between 2 and 20 instances and activated just in time;
	/// TransactionOption.Supported makes it join a caller's COM+ transaction when there is one
	/// without starting its own, so the explicit IDbTransaction objects used below are the only
	/// transactions these methods start themselves.
	/// </summary>
	[
	ObjectPooling(Enabled=true,MinPoolSize=2,MaxPoolSize=20),
	JustInTimeActivation(true),
	Transaction(TransactionOption.Supported),
	ComVisible(true),
	Guid("BA6FE5CE-DE20-34D9-9AC0-9C8404DDFE0D")
	]
	public class E3TransServer : System.EnterpriseServices.ServicedComponent
	{
		#region routines
		/// <summary>
		/// Cached connection used only by GetConnection below; it is replaced whenever a different
		/// connection string is requested, so at most one connection object is held per instance.
		/// </summary>
		private IDbConnection m_DbConn = null;
		/// <summary>
		/// Data helper for the configured database provider, set in the constructor and shared by
		/// every method; its CommandTimeout is also shared, which is why the methods that raise it
		/// always set it back to 30 in a finally block.
		/// </summary>
		protected AdoHelper m_adoHelper;
		/// <summary>
		/// Returns the cached connection when it was built from the same string, otherwise asks the
		/// helper for a new one; an empty string throws, and a null string fails on the Length
		/// check with a NullReferenceException.
		/// </summary>
		private IDbConnection GetConnection (string connectionString)
		{
			if( connectionString.Length == 0 )
			{
				throw new Exception("Connection String required");
			}
			if( m_DbConn == null ) m_DbConn = m_adoHelper.GetConnection(connectionString);
			// Comparing the connection's own ConnectionString means a second server name gives a
			// fresh connection rather than silently reusing the first one.
			if( m_DbConn.ConnectionString != connectionString ) m_DbConn = m_adoHelper.GetConnection(connectionString);
			return m_DbConn;
		}
		/// <summary>
		/// Builds the connection string for the fixed catalog E3 on the given server and caches it
		/// in m_ConnectionString; the second argument is not read. The password is decrypted on
		/// every call, even when the cached string is returned unchanged.
		/// </summary>
		protected string GetConnectionString(string dbServerName, bool bUseShapeProvider)
		{
			//Get decrypted password for the database
			string strPassword= EncryptFile.GetDecryptedText(EncryptFile.EncryptedDbPassword);
			// The cache is reused only when the stored string ends with "=" plus the server name,
			// and both formats end with "Data Source=<server>". Example: a call with "DB1"
			// followed by another with "DB1" reuses the string, while a later call with "DB2"
			// rebuilds it.
			if(this.m_ConnectionString == null || this.m_ConnectionString.Length == 0 || !this.m_ConnectionString.EndsWith("=" + dbServerName))
			{
				// Reads the 64-bit registry view so a 32-bit process still sees the 64-bit key; a
				// missing key leaves SQL login as the default.
				RegistryKey subKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"Software\BRIVIREN Enterprise");
				string dbName = "E3";
				int authenType=1;
				if(subKey!=null)
				{
					// The registry value must be a DWORD, because the unboxing cast to int throws
					// InvalidCastException for a string value; an absent value gives 1.
					authenType=(int)subKey.GetValue("SQLAuthentication", 1);
				}
				// Only 0 selects Windows integrated security; every other value, including the
				// default 1, selects the fixed SQL login with the decrypted password.
				if(authenType==0)
				{
					this.m_ConnectionString = "Integrated Security=SSPI;" + 
						"Persist Security Info=False;" + 
						"Initial Catalog=" + dbName + ";Data Source=" + dbServerName;
				}
				else
				{
					this.m_ConnectionString = string.Format("Persist Security Info=True;User ID=E3User;Password={0};Initial Catalog={1};Data Source={2}",
						strPassword, dbName, dbServerName);
				}
			}
			return this.m_ConnectionString;
		}
		/// <summary>
		/// Fetches the procedure's parameter list from the database metadata and copies data into
		/// it by position. Example: a procedure with three parameters and five data values sets
		/// only the first three; two data values leave the third parameter unset; null data leaves
		/// every parameter unset.
		/// </summary>
		protected IDataParameter[] GetParameters(string connStr, string spName, object[] data)
		{
		
			IDataParameter[] commandParms = m_adoHelper.GetSpParameterSet(connStr, spName);

			// The loop stops at the shorter of the two arrays, so callers must pass values in the
			// procedure's own declared parameter order, since names are never matched.
			for(int i=0; data!= null && i < data.Length && i < commandParms.Length; ++i)
			{
				commandParms[i].Value = data[i];
			}

			return commandParms;
		}
		
		/// <summary>
		/// Same positional fill as the overload above, but parameter discovery runs on an already
		/// open connection, which is why the multi-operation methods call this form inside their
		/// loop.
		/// </summary>
		protected IDataParameter[] GetParameters(IDbConnection cn, string spName, object[] data)
		{
		
			IDataParameter[] commandParms = m_adoHelper.GetSpParameterSet(cn, spName);

			for(int i=0; data!= null && i < data.Length && i < commandParms.Length; ++i)
			{
				commandParms[i].Value = data[i];
			}

			return commandParms;
		}
		#endregion

		#region variables
		private string m_ConnectionString = "";
        #region logging path private logging path
        /// <summary>
        /// Query log in the machine-wide application data folder; written only when query logging
        /// is switched on and rotated at 10 MB by EnsureFileSize.
        /// </summary>
        private string m_bstrDBAccessLog = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"BRIVIREN Enterprise\DBACCESS_LOG.xml");
        
        /// <summary>
        /// Error log written by DumpException and Trace on every failure, whatever the logging
        /// flags say; it is rotated at 1 MB.
        /// </summary>
        private string m_bstrErrorLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"BRIVIREN Enterprise\ERRLOG_E3TRANSERVER.xml");
		#endregion
        #endregion

		/// <summary>
		/// Picks the data helper and reads both logging flags once; because the flags are cached in
		/// fields, a registry change only affects instances created afterwards.
		/// </summary>
		public E3TransServer() : base()
		{
			m_adoHelper	= new GotDotNet.ApplicationBlocks.Data.SqlServer();
			// DBProvider "MariaDB" beside SQLAuthentication: MariaDB stands in for SQL Server.
			RegistryKey subKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"Software\BRIVIREN Enterprise");
			// The provider check is case-insensitive, so "mariadb" also switches helpers; a
			// missing key or any other value keeps the SQL Server helper assigned just above.
			if(subKey!=null && string.Equals(Convert.ToString(subKey.GetValue("DBProvider", "")), "MariaDB", StringComparison.OrdinalIgnoreCase))
			{
				m_adoHelper	= new GotDotNet.ApplicationBlocks.Data.MariaDb();
			}
			m_bShouldDumpData = ShouldDumpData();
			m_bShouldLogQueries = ShouldLogQueries();
		}

		/// <summary>
		/// Runs caller-supplied SQL text against the server named by scConnect and returns every
		/// result set; errors are logged with the SQL text and then rethrown with their original
		/// stack trace.
		/// </summary>
		public DataSet ExecuteDataset(string scConnect, string sqlQuery)
		{
			DataSet dsReturn = null;
			try
			{
				dsReturn = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, sqlQuery);
			}
			catch (Exception e)
			{
				DumpException(e, sqlQuery, scConnect, "E3TransServer.ExecuteDataset");
				throw;
			}
			return dsReturn;
		}

		/// <summary>
		/// Converts parallel name and value arrays into provider parameters through the helper, so
		/// callers can build parameters for the text-query overload below.
		/// </summary>
		public IDataParameter[] PrepareParameters(string[] parameterNames, params object[] parameterValues)
		{
			return m_adoHelper.PrepareParameters(parameterNames, parameterValues);
		}

		/// <summary>
		/// Parameterised text query; names and values are paired by position when the helper
		/// prepares them, and the query text refers to them by name.
		/// </summary>
		public DataSet ExecuteDataset(string scConnect, string query, string[] parameterNames,
			params object[] parameterValues)
		{
			DataSet dsReturn = null;
			try
			{
				IDataParameter[] parameters = m_adoHelper.PrepareParameters(
					parameterNames, parameterValues);
				dsReturn = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false),
					CommandType.Text, query, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, query, scConnect, "E3TransServer.ExecuteDataset");
				throw;
			}
			return dsReturn;
		}

		/// <summary>
		/// Like the overload above but runs spName as a stored procedure, so the prepared parameter
		/// names must match the procedure's own parameter names.
		/// </summary>
		public DataSet ExecuteSpDataset(string scConnect, string spName, 
			string[] parameterNames, params object[] parameterValues)
		{
			DataSet dsReturn = null;
			try
			{
				IDataParameter[] parameters = m_adoHelper.PrepareParameters(
					parameterNames, parameterValues);
				dsReturn = m_adoHelper.ExecuteDataset(
					GetConnectionString(scConnect, false), 
					CommandType.StoredProcedure, spName, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, spName, scConnect, "E3TransServer.ExecuteSpDataset");
				throw;
			}
			return dsReturn;
		}

		/// <summary>
		/// The helper receives the raw values and a procedure name, so value order must follow the
		/// procedure's parameters; the returned number is the helper's affected-row count.
		/// </summary>
		public int ExecuteNonQuery(string scConnect, string spName, params object[] parameterValues)
		{
			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), spName, parameterValues);
			}
			catch (Exception e)
			{
				DumpException(e, spName, scConnect, "E3TransServer.ExecuteNonQuery", parameterValues);
				throw;
			}
		}

		/// <summary>
		/// Adds an archived account using only operations[0]; the procedure name comes from
		/// RetrieveStoredProcedureName with the operation's option code and the Add action, and the
		/// result is read from the first cell of the first table.
		/// </summary>
		public int AddArchiveAccount(string scConnect, PanelOperation[] operations, int iPKID)
		{
			int iRet = 0;
			string bstrSpName = "";
			int nextPanelId = 0;
			try
			{
				//Operation[0] doesnt have pkid Other all operatiomns should have panelId field situated at first place
				bstrSpName = RetrieveStoredProcedureName((int)operations[0].PanelOptionType, TransData.Panel, TransDataAction.Add);
				bstrSpName = bstrSpName.Trim();
				DumpQuery(bstrSpName, scConnect, "AddArchivedPanel", "", operations[0].GetParameters());
				// The helper receives the operation's raw values rather than prepared parameters,
				// so GetParameters is not used here.
				DataSet ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), bstrSpName, operations[0].GetParameters());
				object retVal = null;
				if(ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{
					retVal = ds.Tables[0].Rows[0][0];
				}
				// Only a boxed int counts as an id; when the first cell is missing or has another
				// numeric type such as decimal or long, the method returns 0.
				if(retVal is int)
				{
					nextPanelId = Convert.ToInt32(retVal);
					iRet = nextPanelId;
				}
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "AddArchiveAccount", operations[0].GetParameters());
				iRet = -1;
				throw;
			}
			// Return the number of rows inserted..
			return iRet;
		}

        /// <summary>
        /// Stores a license value for a domain through E3_AddLicense; domainName and licenseBlob
        /// fill the first two procedure parameters in that order, and true is returned whenever no
        /// exception occurs.
        /// </summary>
        public bool UpdateDatabaseLicense(string scConnect, string domainName, Object licenseBlob)
        {
            string bstrSpName = "E3_AddLicense";
            try
            {
                // The connection string is built twice, but the second call returns the cached
                // value because the server name is unchanged.
                IDataParameter[] parameters = GetParameters(GetConnectionString(scConnect, false), bstrSpName, new object[] { domainName, licenseBlob });
                m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
            }
            catch (Exception e)
            {
                DumpException(e, bstrSpName, scConnect, "GetDatabaseLicense", new object[] { domainName });
                throw;
            }
            return true;
        }
		
        /// <summary>
        /// Returns the license data set only when its first table has at least one row; an empty
        /// result gives null instead of an empty data set.
        /// </summary>
        public DataSet GetDatabaseLicense(string scConnect)
        {
            string bstrSpName = "E3_GetLicense";
            try
            {
                DataSet ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName);
                if(ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
                {
                    return ds;
                }
            }
            catch (Exception e)
            {
                DumpException(e, bstrSpName, scConnect, "GetDatabaseLicense", null);
                throw;
            }
            return null;
        }

		/// <summary>
		/// Sets a panel's key through E3_SetPanelEncryptionKey, returning the affected-row count,
		/// or -1 after logging when anything fails, because this method does not rethrow.
		/// </summary>
		public int UpdateEncryptionKey(string scConnect,int panelId,string encryptionKey)
		{
			string bstrSpName = "E3.dbo.E3_SetPanelEncryptionKey";
			try
			{
				object[] inDat = new object[2];
				inDat[0]= panelId;
				inDat[1]= encryptionKey;
				// Parameters are passed as raw values in procedure order: panel id first, then the
				// key.
				int retVal = m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), bstrSpName, inDat);
				
				//Delete all records that Dealer Locks may have placed on this panel.
				if(retVal>0)
				{
					// Runs only when the key update touched at least one row, so a missing panel
					// leaves its job security values in place.
					inDat = new object[2];
					inDat[0]=panelId;
					inDat[1]="DealerLockSetting";
					bstrSpName = "E3.dbo.E3_DeleteFromJobSecurityVal";
					m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), bstrSpName, inDat);
				}
				return retVal;
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "ChangeEncryptionKey");
				return -1;
			}
		}
		
		/// <summary>
		/// Sets a panel's revision text through E3_SetPanelRevision; like UpdateEncryptionKey it
		/// logs failures and returns -1 instead of throwing.
		/// </summary>
		public int UpdateRevision(string scConnect,int panelId,string revision)
		{
			string bstrSpName = "E3.dbo.E3_SetPanelRevision";
			try
			{
				object[] inDat = new object[2];
				inDat[0]= panelId;
				inDat[1]= revision;
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), bstrSpName, inDat);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "ChangePanelRevision");
				return -1;
			}
		}

		/// <summary>
		/// Looks up the key column for a serial number, narrowing by panel type only when
		/// panelTypeId is positive; a zero or negative type id matches the serial number across
		/// every panel type.
		/// </summary>
		public DataSet GetEncryptionKey(string scConnect,int panelTypeId,string serialNumber)
		{
			string sqlQuery="";
			try
			{
				// Single quotes are stripped from the serial number before it is bound, so a
				// stored serial number that contains a quote cannot be matched here.
				serialNumber = serialNumber.Replace("'", "");

				IDataParameter[] parameters;
				if (panelTypeId <= 0)
				{
					// Now construct the Query Command..
					parameters = m_adoHelper.PrepareParameters(new string[] {"sn"},
						new object[] {serialNumber});
					sqlQuery = "SELECT EncryptionKey FROM tblPanels where SerialNumber = @sn";
					return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, sqlQuery, parameters); 
				}
				else
				{
					// Now construct the Query Command..
					parameters = m_adoHelper.PrepareParameters(new string[] { "sn", "pti"},
						new object[] { serialNumber, panelTypeId });

					sqlQuery = "SELECT EncryptionKey FROM tblPanels where PanelTypeID = @pti AND SerialNumber = @sn";
					return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, sqlQuery, parameters); 
				}
			}
			catch (Exception e)
			{
				DumpException(e, sqlQuery, scConnect, "GetEncryptionKey");
				throw;
			}
		}

		/// <summary>
		/// Returns the TAM account joined with its inventory row for one account key, or null when
		/// the table tbl_TAM_Account does not exist in this database.
		/// </summary>
		public DataSet GetTAMAccount(string scConnect, int lPKID)
		{
			string bstrSpName = "";
			try
			{
				
				// check for table, for backward compliance.
				bstrSpName = "SELECT * from dbo.sysobjects WHERE OBJECTPROPERTY(id, N'IsUserTable') = 1 AND name = 'tbl_TAM_Account'";
				// The sysobjects query yields a row only when a user table with that name exists,
				// so an empty result means the schema has no TAM tables.
				DataSet dsQ = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
				if(dsQ == null || dsQ.Tables.Count <= 0 || dsQ.Tables[0].Rows.Count <= 0)
				{
					return null;
				}
				bstrSpName = "";
				bstrSpName += "Select A.*, I.* from tbl_TAM_Account as A ";
				bstrSpName += "left outer join tbl_TAM_T1M_Inventory as I on A.T1M_InventoryID = I.T1M_InventoryID ";
				// The key is appended as an integer, so the text stays numeric; the left join
				// keeps accounts that have no inventory row.
				bstrSpName += "where A.EDSAccountPKID = " + lPKID;

				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetTAMAccount");
				throw;
			}
		}

		/// <summary>
		/// Returns the configuration rows for one group id; the integer is concatenated straight
		/// into the query text.
		/// </summary>
		public DataSet GetTAMConfig(string scConnect, int nGroupID)
		{
			string bstrSpName = "";
			try
			{
				bstrSpName = "Select * from tbl_TAM_Configurations where GroupID = " + nGroupID;
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetTAMAccount");
				throw;
			}
		}

		/// <summary>
		/// Adds one panel record through the Add procedure mapped from icOptionType; sData supplies
		/// parameter values in procedure order.
		/// </summary>
		public int AddNewPanel(string scConnect, PanelOptionType icOptionType, params object[] sData)
		{
			int iRet = 0;
			string bstrSpName = RetrieveStoredProcedureName((int)icOptionType, TransData.Panel, TransDataAction.Add);
			bstrSpName = bstrSpName.Trim();
			DumpQuery(bstrSpName, scConnect, "AddNewPanel", "", sData);
			DataSet ds;
			IDataParameter[] parameters;
			try
			{
				parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
				ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "AddNewPanel", sData);
				throw e;
			}
			// Return the number of rows inserted..
			if(ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
			{
				// A procedure that selects its new id returns it in the first cell of the first
				// table, which takes priority over an output parameter.
				iRet = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
			}
			else
			{
				// Without a result row the id is read from the last parameter, which these
				// procedures are expected to declare as output; a null value converts to 0.
				iRet = Convert.ToInt32(parameters[parameters.Length-1].Value);
			}
			return iRet;
		}
		
		/// <summary>
		/// Runs a chain of panel operations on one open connection without a transaction. Root
		/// operations create the panel and yield its id; every later non-root operation receives
		/// that id inserted as its first parameter. Example: [Panel, X] where Panel returns 57 runs
		/// X with 57 prepended to its values. The returned value is the id of the last root
		/// operation run.
		/// </summary>
		public int AddNewPanel(string scConnect, PanelOperation[] operations)
		{
			int iRet = 0;
			int nextPanelId = 0;
			//parameter 0 of operation may not have a panelId field of int type
			IDbConnection cn = null;
			try
			{
				
				// One connection serves the whole chain, and the finally block below closes it
				// even when an operation throws.
				cn=m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
				//To Speed-up things on E3 and EDS side
				//Right after inserting new panel info, We connect back to E3 for registry settings(Every time)
				cn.Open();
					for(int i=0; i<operations.Length; i++)
					{
						// The id is inserted only for non-root types; PanelTemplate is not in this
						// list, so it also receives the previous id as its first parameter.
						if(operations[i].PanelOptionType != PanelOptionType.Panel
							&& operations[i].PanelOptionType != PanelOptionType.TemplatePanel
							&& operations[i].PanelOptionType != PanelOptionType.PanelViaTemplate
							&& operations[i].PanelOptionType != PanelOptionType.PanelUpload
							&& operations[i].PanelOptionType != PanelOptionType.SavePDO2Account)
						{
							// InsertParameter changes the caller's operation object, so a second
							// call with the same array would prepend the id again.
							operations[i].InsertParameter(0, nextPanelId);
						}	
						//Operation[0] doesnt have pkid Other all operatiomns should have panelId field situated at first place
						string bstrSpName = RetrieveStoredProcedureName((int)operations[i].PanelOptionType, TransData.Panel, TransDataAction.Add);
						bstrSpName = bstrSpName.Trim();

						int iRetT = 0;
						// Root types and PanelTemplate run as data-set queries so the id can be
						// read back; every other type runs as a non-query whose row count decides
						// whether the chain goes on.
						if(operations[i].PanelOptionType == PanelOptionType.Panel 
							|| operations[i].PanelOptionType == PanelOptionType.TemplatePanel
							|| operations[i].PanelOptionType == PanelOptionType.PanelViaTemplate
							|| operations[i].PanelOptionType == PanelOptionType.PanelTemplate
							|| operations[i].PanelOptionType == PanelOptionType.PanelUpload
							|| operations[i].PanelOptionType == PanelOptionType.SavePDO2Account)
						{
							DataSet ds;
							IDataParameter[] parameters;
							DumpQuery(bstrSpName, scConnect, "AddNewPanel", "", operations[i].GetParameters());
							try
							{
								parameters= GetParameters(cn, bstrSpName, operations[i].GetParameters());
								// Output parameter values are available once the helper has
								// executed the command on the open connection.
								ds = m_adoHelper.ExecuteDataset(cn, bstrSpName, parameters);
								
								//Return the ID in case the "Output" value is set with returned Param index
								if(parameters[parameters.Length -1].Direction == ParameterDirection.Output ||
									parameters[parameters.Length -1].Direction == ParameterDirection.InputOutput)
								{
									// The output value is read first; a result row below then
									// overrides it.
									iRetT = Convert.ToInt32(parameters[parameters.Length -1].Value);
								}
							}
							catch (Exception e)
							{
								DumpException(e, bstrSpName, scConnect, "AddNewPanel", operations[i].GetParameters());
								throw e;
							}
							// Return the number of rows inserted..
							if(ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
							{
								iRetT = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
							}
							else if(iRetT <=0)
							{
								// When neither an output value nor a result row gave a positive
								// id, 1 is used so the check at the end of the loop does not stop
								// the chain.
								iRetT =1;
							}
							if (operations[i].PanelOptionType == PanelOptionType.Panel 
								|| operations[i].PanelOptionType == PanelOptionType.TemplatePanel
								|| operations[i].PanelOptionType == PanelOptionType.PanelViaTemplate
								|| operations[i].PanelOptionType == PanelOptionType.PanelTemplate
								|| operations[i].PanelOptionType == PanelOptionType.PanelUpload
								|| operations[i].PanelOptionType == PanelOptionType.SavePDO2Account)
							{
								//Modifeis to get Key main account num, instead of search key
								iRet=iRetT;
							}
							// An id of -1 ends the loop, and the method then returns iRet, which
							// for root types has just been set to -1.
							if(iRetT == -1)
							{
								break;
							}
							// A PanelTemplate result is kept in iRet but not used as the id for
							// later operations, so the following operations still receive the
							// earlier panel's id.
							if(operations[i].PanelOptionType != PanelOptionType.PanelTemplate)
							{
								nextPanelId = iRetT;
							}
						}
						else
						{
							iRetT=m_adoHelper.ExecuteNonQuery(cn, bstrSpName, operations[i].GetParameters());
						}
						// Zero or a negative result stops the chain at once and is returned to the
						// caller; operations already run stay applied, because no transaction was
						// started.
						if (iRetT <= 0)
							return iRetT;
					} // for
			}
			catch(Exception )
			{
				throw;
			}
			finally
			{
				// cn stays null only if connection creation failed, in which case there is nothing
				// to close.
				if(cn!=null)
				{
					cn.Close();
				}
			}
			// Return the number of rows inserted..
			return iRet;
		}
		/// <summary>
		/// Converts the list to an array and delegates to the array overload; a null list throws
		/// before any database work.
		/// </summary>
		public int ChangeSubDevice(string scConnect, PanelOptionType varQueryDataID, int varPanelID, System.Collections.Generic.List<ChangePanelProperty> varProperties)
		{
			ChangePanelProperty[] arr = varProperties.ToArray();
			return ChangeSubDevice(scConnect, varQueryDataID, varPanelID, arr);
		}
		/// <summary>
		/// Writes sub-device properties one at a time on one connection, only for SetProperties;
		/// any other option code returns 0 without touching the database. Each property is routed
		/// to a stored procedure chosen by the runtime type of its value.
		/// </summary>
		public int ChangeSubDevice(string scConnect, PanelOptionType varQueryDataID,
			int varPanelID, ChangePanelProperty[] varProperties)
		{

			// Variable declarations
			//
			int iRet = 0;
			string bstrSpName = "";

			//Check the operation and split accordingly
			//Sub mods are being sent separately
			if(varQueryDataID == PanelOptionType.SetProperties)
			{
				// The connection is created and opened outside the try block, so a failure to open
				// propagates without being logged here.
				IDbConnection cn = m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
				//To Speed-up things on E3 and EDS side
				//Right after inserting new sub dev info, E3 connects back to EDS for temp panel data
				cn.Open();
				try
				{
					Exception exLastException = null;
					// Returns the row count of the first property only; later properties affect
					// the database but not the returned value.
					for(int i=0; i<varProperties.Length; i++)
					{
						int iRetT=0;
						// Throws for value types with no matching procedure, such as long or
						// decimal, and that exception is not caught by the inner handler, so the
						// loop ends there.
						string spName = GetSubDevicePropertySPName(varProperties[i].Value);
						//Get the parameters in correct order, 
						object[] sData = new object[] {varPanelID, varProperties[i].PropertyID, varProperties[i].ModuleTypeID,
										  (int)varProperties[i].PropertyType, null, varProperties[i].Value};
						//PropString specific
						if(spName.Trim().EndsWith("PropString")) 
						{
							// The string procedure receives the value in text form;
							// VariantValToString turns booleans into "0" or "1" and null or DBNull
							// into an empty string.
							sData[5] = this.VariantValToString(sData[5]);		
						}
							
						// The six values follow the sub-device procedures' parameter order: panel
						// id, property id, module type id, property type as int, an unset fifth
						// parameter, then the value.
						IDataParameter[] parameters = GetParameters(cn, spName, sData);
							try
							{
								// A failing property is logged and skipped so the remaining
								// properties are still written.
								iRetT = m_adoHelper.ExecuteNonQuery(cn, CommandType.StoredProcedure, spName, parameters);
							}
							catch (Exception e)
							{
								DumpException(e, bstrSpName, scConnect, "E3_ChangeSubDevice");
								//Keep going until all the properties are set but only return the first catch
								if(exLastException==null) exLastException = e;
							}
						// The first property's count is kept even when it was 0 because that
						// property failed.
						if (i == 0)
							iRet = iRetT;
					}
					// After every property has been tried, only the first failure is rethrown.
					if(exLastException!=null) throw exLastException;
				}
				catch(Exception )
				{
					throw;
				}
				finally
				{
					// Closing here runs on both success and failure.
					cn.Close();
				}
			} //if(varQueryDataID == PanelOptionType.SetProperties)

			// Return the number of rows inserted..
			return iRet;
		}
		public int ChangePanel(string scConnect, PanelOptionType varQueryDataID, int varPanelID, System.Collections.Generic.List<ChangePanelProperty> varProperties)
		{
			ChangePanelProperty[] arr = varProperties.ToArray();
			return ChangePanel(scConnect, varQueryDataID, varPanelID, arr);
		}
		/// <summary>
		/// Writes panel or sub-device properties for SetProperties or PanelAccount inside one
		/// IDbTransaction; other option codes return 0. A property with a ModuleTypeID goes to the
		/// sub-device procedures, and one without goes to the panel procedures. Individual failures
		/// are logged and collected, the transaction is committed in the finally block, so
		/// properties that succeeded stay written even when another failed, and then the first
		/// failure is rethrown.
		/// </summary>
		public int ChangePanel(string scConnect, PanelOptionType varQueryDataID,
			int varPanelID, ChangePanelProperty[] varProperties)
		{

			// Variable declarations
			//
			int iRet = 0;
			string bstrSpName = "";
			IDbConnection cn = null;
			IDbTransaction tx = null;

			//Check the operation and split accordingly
			//Sub mods are being sent separately
			if(varQueryDataID == PanelOptionType.SetProperties || varQueryDataID == PanelOptionType.PanelAccount)
			{
				//to Get the time taken for these operation
				DateTime beginTime = DateTime.Now;
				// The connection and transaction are opened before the try block, so an open
				// failure leaves no transaction to commit.
				cn=m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
				//To Speed-up things on E3 and EDS side
				//Right after inserting new sub dev info, E3 connects back to EDS for temp panel data
				cn.Open();
				tx = cn.BeginTransaction();
				string spName = "";
				try
				{
					Exception exLastException = null;
					for(int i=0; i<varProperties.Length; i++)
					{
						try
						{
							// Default four-value layout for panel properties: panel id, property
							// id, property type as int, then the value.
							object[] sData= {varPanelID, varProperties[i].PropertyID, (int)varProperties[i].PropertyType,
											varProperties[i].Value};
							int iRetT = 0;
							IDataParameter[] parameters;
							if(!string.IsNullOrEmpty(varProperties[i].ModuleTypeID))
							{
								// Sub-device properties replace the array with the six-value
								// layout, so the value moves from index 3 to index 5, matching the
								// conversion indexes used below.
								spName = GetSubDevicePropertySPName(varProperties[i].Value);
								//Get the parameters in correct order, 
								sData =	new object[] {varPanelID, varProperties[i].PropertyID, varProperties[i].ModuleTypeID,
												  (int)varProperties[i].PropertyType, null, varProperties[i].Value};
								//PropString specific
								if(spName.Trim().EndsWith("PropString")) 
								{
									sData[5] = this.VariantValToString(sData[5]);		
								}
								parameters = GetParameters(cn, spName, sData);
							}
							else
							{	
								// Panel properties pick a procedure by value type; for the string
								// procedure the value at index 3 is converted to text.
								spName = GetPanelPropertySPName(varProperties[i].Value);
								if(spName.Trim().EndsWith("PropString")) 
								{
									sData[3] = VariantValToString(sData[3]);
								}
								parameters = GetParameters(cn, spName, sData);
							}
							DumpQuery(spName, scConnect, "E3_ChangePanel", "", sData);
							// Execution goes through the transaction, so every property write
							// belongs to the same transaction.
							iRetT = m_adoHelper.ExecuteNonQuery(tx, CommandType.StoredProcedure, spName, parameters);
							// As in ChangeSubDevice, only the first property's count is returned.
							if (i == 0) iRet = iRetT;
						}
						catch(Exception e)
						{
							DumpException(e, bstrSpName, scConnect, "E3_ChangePanel");
							//Keep going until all the properties are set but only return the first catch
							if(exLastException==null) exLastException = e;
						}
					}
					// Rethrown from inside the try, so the finally block still commits before the
					// exception leaves the method.
					if(exLastException!=null) throw exLastException;
				}
				catch(Exception )
				{
					throw;
				}
				finally
				{
					if(tx!=null)
					{
						// Commit runs on both success and failure because nothing sets tx to null.
						tx.Commit();
					}
					if(cn!=null)
					{
						cn.Close();
					}
					//for checking
					TimeSpan ts = DateTime.Now.Subtract(beginTime);
					// Writes the property count and total elapsed seconds to the query log when
					// logging is on; for example 12 properties taking 0.8 seconds are logged as
					// "E3_ChangePanel_TOTAL(12) ; seconds:0.8".
					DumpQuery((("E3_SetPanelPropXXXX" )  + " ..."), scConnect, ("E3_ChangePanel_TOTAL(" + varProperties.Length + ") ; seconds:"
						+ ts.TotalSeconds) , "");
				}

			} //if(varQueryDataID == PanelOptionType.SetProperties)
			return iRet;
		}
		
		/// <summary>
		/// Runs the Change procedure mapped from varQueryDataID with positional values and returns
		/// its affected-row count; only codes 1, 2, 25 and 50 have a Change mapping for panels.
		/// </summary>
		public int ChangePanel(string scConnect, PanelOptionType varQueryDataID, params object[] sData)
		{
			int iRet = 0;
			// Procedure names carry a trailing space, which is trimmed before the name is used for
			// parameter discovery.
			string bstrSpName = RetrieveStoredProcedureName((int)varQueryDataID, TransData.Panel, TransDataAction.Change);
			bstrSpName = bstrSpName.Trim();
			DumpQuery(bstrSpName, scConnect, "E3_ChangePanel2", "", sData);
			try
			{
				IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
				iRet = m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "E3_ChangePanel2", sData);
				throw e;
			}
			return iRet;
		}

		/// <summary>
		/// Stamps the account of the given panel with the server's current time; the subquery picks
		/// the account through tblPanels, so an unknown panel updates no rows and 0 is returned.
		/// </summary>
		public int SetPanelContacted(string scConnect, int PanelID)
		{
			string bstrSpName = @"UPDATE tblPanelAccountInfo SET LastPanelContact = GETDATE() WHERE PKID = (SELECT AccountInfoID from tblPanels WHERE PanelID = {0})";
			bstrSpName = string.Format(bstrSpName, PanelID);
			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "E3_SetPanelContacted", new object[]{PanelID});
				throw;
			}
		}
		/// <summary>
		/// Cancels a job inside an explicit transaction: the procedure mapped from JobCancel for
		/// the Change action receives iPKID as its only parameter. Exceptions roll back and
		/// rethrow; every other exit commits in the finally block.
		/// </summary>
		public int CancelBatchJob(string scConnect, int iPKID)
		{
			int iRet = 0;
			IDbConnection cn = m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			cn.Open();
			// The transaction is begun before the try block, so it exists whenever the catch or
			// finally runs.
			IDbTransaction transaction = cn.BeginTransaction();
			try
			{
				// Resolved through the JobOptionType overload, which casts the enum to int before
				// the lookup.
				string bstrSpName = RetrieveStoredProcedureName(JobOptionType.JobCancel, TransData.Job, TransDataAction.Change);
				bstrSpName = bstrSpName.Trim();
				DumpQuery(bstrSpName, scConnect, "CancelBatchJob", "");
				try
				{
					IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, new object[]{iPKID});
					iRet = m_adoHelper.ExecuteNonQuery(transaction, CommandType.StoredProcedure, bstrSpName, parameters);
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "CancelBatchJob");
					throw e;
				}
				// A zero or negative count returns early; the finally block still commits, since
				// the transaction was not cleared.
				if (iRet <= 0)
					return iRet;
				iRet += iRet;
			}
			catch(Exception )
			{
				// A rollback failure is logged and does not replace the original exception, which
				// is rethrown below.
				try
				{
					transaction.Rollback();
				}
				catch(Exception exRollback)
				{
					DumpException(exRollback, "?", scConnect, "CancelBatchJob_Rollback");
				}
				// Clearing the reference tells the finally block that the transaction was already
				// rolled back and must not be committed.
				transaction = null;
				throw;
			}
			finally
			{
				if(transaction!=null)
				{
					transaction.Commit();
				}
				cn.Close();
			}
			// Return the number of rows inserted..
			return iRet;
		}
		/// <summary>
		/// Runs a list of panel change operations on one connection without a transaction, passing
		/// each operation's raw values to its mapped Change procedure. It stops at the first
		/// operation that affects no rows and returns that count; otherwise it returns the first
		/// operation's count.
		/// </summary>
		public int ChangePanel(string scConnect, PanelOperation[] operations)
		{
			int iRet = 0;
			IDbConnection cn = m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			//To Speed-up things on E3 and EDS side
			//Right after inserting new panel info, We connect back to E3 for registry settings(Every time)
			cn.Open();
			try
			{
				for(int i=0; i<operations.Length; i++)
				{
					string bstrSpName = RetrieveStoredProcedureName((int)operations[i].PanelOptionType, TransData.Panel, TransDataAction.Change);
					bstrSpName = bstrSpName.Trim();
					DumpQuery(bstrSpName, scConnect, "E3_ChangePanel", "", operations[i].GetParameters());
					int iRetT = 0;
					try
					{
						iRetT=m_adoHelper.ExecuteNonQuery(cn, bstrSpName,
							operations[i].GetParameters());
					}
					catch(Exception e)
					{
						DumpException(e, bstrSpName, scConnect, "SetupChange", operations[i].GetParameters());
						throw;
					}
					if (iRetT <= 0)
						return iRetT;
					// Only the first operation adds to iRet, so later successes do not change the
					// returned number.
					if (i == 0)
						iRet += iRetT; 
				} // for
			}
			catch(Exception )
			{
				throw;
			}
			finally
			{
				cn.Close();
			}
			// Return the number of rows inserted..
			return iRet;
		}
		
		/// <summary>
		/// Deletes a panel, an archived account or, for any other option code, a data template,
		/// appending the key as an integer to the command text.
		/// </summary>
		public int DeletePanelFully(string scConnect, PanelOptionType icOptionType, int lPKID)
		{
			//Run the following..
			string cmd = "";

			if ( icOptionType == PanelOptionType.Panel)
			{
				cmd = "Execute E3.dbo.E3_DeletePanel ";
			}
			else if ( icOptionType == PanelOptionType.ArchiveAccount)
			{
				cmd = "DELETE FROM E3.dbo.tblArchivePanels where PKID = ";
			}
			else
			{
				cmd += "Execute E3.dbo.E3_DeleteDataTemplate ";
			}

			// The key is appended to every form, so the archive DELETE ends with "PKID = <key>"
			// and the EXECUTE forms take it as their only argument.
			cmd += lPKID;
			DumpQuery(cmd, scConnect, "DeletePanelFully", "");

			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, cmd);
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "DeletePanelFully");
				throw e;
			}
	    }

		/// <summary>
		/// Calls the job history procedure with the history id and data type as its two integer
		/// arguments and returns every result set.
		/// </summary>
		public DataSet GetJobHistoryData(string scConnect, int lJobHistID, int iDataType)
		{
			//Run the following..
			string cmd = "EXECUTE E3.dbo.E3_GetJobHistoryData ";
			cmd += lJobHistID;
			cmd += ", ";
			cmd += iDataType;
			DumpQuery(cmd, scConnect, "GetJobHistoryData", "");

			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, cmd); 
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "GetJobHistoryData");
				throw e;
			}
		}
	
		/// <summary>
		/// Builds a text call with the panel id, the property name as a quoted string, and the data
		/// type.
		/// </summary>
		public DataSet GetJobHistPropData(string scConnect, int lPanelID, string PropertyName, int iDataType)
		{
			//Run the following..
			string cmd = "EXECUTE E3.dbo.E3_GetJobHistoryForProperty ";
			cmd += lPanelID;
			cmd += ", '";
			// Doubling single quotes keeps a quote inside the name from ending the SQL string
			// literal; a null name is sent as an empty string.
			cmd += (PropertyName ?? "").Replace("'", "''");
			cmd += "', ";
			cmd += iDataType;
			DumpQuery(cmd, scConnect, "GetJobHistPropData", "");
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, cmd);
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "GetJobHistPropData");
				throw e;
			}
		}
	
		/// <summary>
		/// Returns the job security data for one job id through a text EXECUTE call.
		/// </summary>
		public DataSet GetJobSecurityData(string scConnect, int lJobID)
		{
			//Run the following..
			string cmd = "EXECUTE E3.dbo.E3_GetJobSecurityData ";
			cmd += lJobID;
			DumpQuery(cmd, scConnect, "GetJobSecurityData", "");
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, cmd); 
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "GetJobSecurityData");
				throw e;
			}
		}
	
		/// <summary>
		/// Runs the old-history cleanup procedure and returns the affected-row count reported by
		/// the helper.
		/// </summary>
		public int CleanOldJobHistories(string scConnect)
		{
			//Run the following..
			string cmd = "EXECUTE E3.dbo.E3_DeleteOldJobHistories";
			DumpQuery(cmd, scConnect, "CleanOldJobHistories", "");
			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, cmd); 
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "CleanOldJobHistories");
				throw e;
			}
		}
	
		/// <summary>
		/// Deletes one job's history through its procedure and returns the affected-row count.
		/// </summary>
		public int DeleteJobHistory(string scConnect, int lJobID)
		{
			//Run the following..
			string cmd = "EXECUTE E3.dbo.E3_DeleteJobHistory ";
			cmd += lJobID;
			DumpQuery(cmd, scConnect, "DeleteJobHistory", "");
			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, cmd); 
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "DeleteJobHistory");
				throw e;
			}
		}

		/// <summary>
		/// Returns the preference rows from E3_GetPreferences; the procedure takes no arguments.
		/// </summary>
		public DataSet GetPreferences(string scConnect)
		{
			string bstrSpName = "EXECUTE E3.dbo.E3_GetPreferences ";
			DumpQuery(bstrSpName, scConnect, "GetPreferences", "");
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetPreferences");
				throw e;
			}
		}

		/// <summary>
		/// Saves preferences with values filled by position into E3_SetPreferences's parameters and
		/// returns the affected-row count.
		/// </summary>
		public int SetPreferences(string scConnect, params object[] sData)
		{
			string bstrSpName = "E3.dbo.E3_SetPreferences";
			DumpQuery(bstrSpName, scConnect, "E3.dbo.E3_SetPreferences", "", sData);
			try
			{
				IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), bstrSpName, parameters); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "SetPreferences", sData);
				throw e;
			}
		}

		/// <summary>
		/// Only PanelOptionType.Security builds a command; for every other code the command text
		/// stays empty when it reaches the helper.
		/// </summary>
		public DataSet GetPanel(string scConnect, int lPKID, PanelOptionType icOptionType)
		{
			//Run the following..
			string cmd = "";
			if ( icOptionType == PanelOptionType.Panel)
			{
			}
			else if ( icOptionType == PanelOptionType.Security)
			{
				cmd += "Execute E3.dbo.E3_GetSecurity ";
				cmd += lPKID;
			}
			DumpQuery(cmd, scConnect, "GetPanel", "");
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, cmd); 
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "GetPanel");
				throw e;
			}
		}

		/// <summary>
		/// Runs the Get procedure mapped from icOptionType with positional values; a zero option
		/// code throws NotSupportedException before any lookup.
		/// </summary>
		public DataSet GetPanelOptions(string scConnect, PanelOptionType icOptionType, params object[] sData)
		{
			//Run the following..
			string bstrSpName;
			// Comparing the enum with 0 works because C# lets the literal 0 convert to any enum
			// type.
			if ( icOptionType == 0)
			{
				throw new NotSupportedException();
			}
			bstrSpName = RetrieveStoredProcedureName((int)icOptionType, TransData.Panel, TransDataAction.Get);
			bstrSpName = bstrSpName.Trim();
			// Parameter discovery happens before the try block, so a missing or unmapped procedure
			// fails here without being written to the error log.
			IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
			DumpQuery(bstrSpName, scConnect, "GetPanelOptions", "", sData);
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), bstrSpName, parameters); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetPanelOptions", sData);
				throw e;
			}
		}
		/// <summary>
		/// Sends one batch made of a general panel query followed by six property-data calls with
		/// indexes 0 to 5, all for the same panel and data type. The helper collects the result
		/// sets in the order the calls appear in the batch.
		/// </summary>
		public DataSet GetPanelWithDataType(string scConnect, int lPKID, PanelDataType lDataType)
		{
			int iDataType = (int)lDataType;
			//Run the following..
			string bstrSpName = "Execute E3.dbo.E3_GetPanelGeneral ";
			bstrSpName += lPKID;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetPanelPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 0 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetPanelPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 1 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetPanelPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 2 ,";
			bstrSpName += iDataType;
			bstrSpName += ";";
			bstrSpName += "Exec E3.dbo.E3_GetPanelPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 3 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetPanelPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 4 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetPanelPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 5 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			
			DateTime bgnTime = DateTime.Now;
			try
			{
				// The finally block logs the batch text and elapsed seconds when query logging is
				// on, whether the call succeeds or not.
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetPanelWithDataType");
				throw e;
			}
			finally
			{
				//Timetaken, temp
				TimeSpan ts = DateTime.Now.Subtract(bgnTime);
				DumpQuery(bstrSpName, scConnect, "GetPanelWithDataType; seconds:" + ts.TotalSeconds, "");
			}
		}

		/// <summary>
		/// Same six-call batch layout as GetPanelWithDataType, but for sub-module headers and
		/// sub-module property data.
		/// </summary>
		public DataSet GetSubModsWithDataType(string scConnect, int lPKID, PanelDataType lDataType)
		{
			int iDataType = (int)lDataType;
			//Run the following..
			string bstrSpName = "Execute E3.dbo.E3_GetSubModHeaders ";
			bstrSpName += lPKID;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetSubModPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 0 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetSubModPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 1 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetSubModPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 2 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetSubModPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 3 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetSubModPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 4 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";
			bstrSpName += "Exec E3.dbo.E3_GetSubModPropData ";
			bstrSpName += lPKID;
			bstrSpName += ", 5 ,";
			bstrSpName += iDataType;
			bstrSpName += " ; ";

			DateTime bgnTime = DateTime.Now;
			try
			{
				// The timeout is raised on the shared helper for this batch only; the finally
				// block sets it back to 30 seconds so later calls on this pooled instance are not
				// affected.
				m_adoHelper.CommandTimeout = 120; // 2 min
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetSubModsWithDataType");
				throw e;
			}
			finally
			{
				m_adoHelper.CommandTimeout = 30; // default
				//Timetaken, temp
				TimeSpan ts = DateTime.Now.Subtract(bgnTime);
				DumpQuery(bstrSpName, scConnect, "GetSubModsWithDataType; seconds:" + ts.TotalSeconds, "");
			}
		}

		/// <summary>
		/// Returns the panel row joined with its account info row for one panel id; the left join
		/// keeps panels that have no account info.
		/// </summary>
		public DataSet GetPanelWithBlob(string scConnect, int lPKID)
		{
			//Run the following..
			string bstrSpName = string.Format(@"SELECT P.*, A.* FROM tblPanels P LEFT OUTER JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID WHERE P.PanelID = {0}", lPKID);
			DateTime bgnTime = DateTime.Now;
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetPanelWithBlob");
				throw;
			}
			finally
			{
				//Timetaken, temp
				TimeSpan ts = DateTime.Now.Subtract(bgnTime);
				DumpQuery(bstrSpName, scConnect, "GetPanelWithBlob; seconds:" + ts.TotalSeconds, "");
			}
		}
		/// <summary>
		/// Resolves the panel id from a serial number, or failing that from an account number,
		/// before running the same joined query. The serial number takes priority; when neither
		/// lookup finds a row, or a lookup throws, the lPKID passed in is used.
		/// </summary>
		public DataSet GetPanelWithBlob(string scConnect, int lPKID, string strSerialNumber="", 
			string strAcctNum="")
		{
			//Get pkid for serial number if serial number is passed
			string bstrSpName = "";
			// An account number is consulted only when no serial number is given, even if the
			// serial lookup finds nothing.
			if(!string.IsNullOrEmpty(strSerialNumber))
			{
				try
				{
					//Get the pkid for serial number
					bstrSpName = "SELECT PanelID FROM E3.dbo.tblPanels WHERE SerialNumber = @sn";
					//Now Construct the query Command..
					IDataParameter[] parameters = m_adoHelper.PrepareParameters(new string[] {"sn"}, new object[] {strSerialNumber});
					DataSet ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName, parameters);
					if(E3TransServer.IsValidDataSet(ds))
					{
						lPKID = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
					}
				}
				catch(Exception ex)
				{
					// Lookup errors only go to the trace listeners and are not written to the XML
					// error log, so the method goes on with the original id.
					System.Diagnostics.Trace.WriteLine(ex.Message);
				}
			}
			else if((!string.IsNullOrEmpty(strAcctNum)) )
			{
				try
				{
					//Get the pkid for account number
					bstrSpName = "SELECT PanelID FROM E3.dbo.tblPanels WHERE Account = @acnt";
					//Now Construct the query Command..
					IDataParameter[] parameters = m_adoHelper.PrepareParameters(new string[] {"acnt"}, new object[] {strAcctNum});
					DataSet ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName, parameters); 
					if(E3TransServer.IsValidDataSet(ds))
					{
						lPKID = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
					}
				}
				catch(Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message);
				}
			}
			//Run the following..
			bstrSpName = string.Format(@"SELECT P.*, A.* FROM tblPanels P LEFT OUTER JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID WHERE P.PanelID = {0}", lPKID);
			// Timing starts after the optional lookup, so the logged seconds cover only the final
			// query.
			DateTime bgnTime = DateTime.Now;
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetPanelWithBlob");
				throw;
			}
			finally
			{
				//Timetaken, temp
				TimeSpan ts = DateTime.Now.Subtract(bgnTime);
				DumpQuery(bstrSpName, scConnect, "GetPanelWithBlob; seconds:" + ts.TotalSeconds, "");
			}
		}

		/// <summary>
		/// True only when the data set has a first table with at least one row; null, no tables and
		/// an empty first table all give false.
		/// </summary>
		public static bool IsValidDataSet(DataSet ds)
		{
			bool retVal = false;
			if(ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
			{
				return true;
			}
			return retVal;
		}

		/// <summary>
		/// Updates panel details through E3_UpdatePanelDetails with values in procedure order;
		/// error and timing entries are logged under the caller name "GetPanelWithBlob".
		/// </summary>
		public void SetPanelWithBlob(string scConnect, object[] param)
		{
			//Run the following..
			string bstrSpName = "E3.dbo.E3_UpdatePanelDetails";
			DateTime bgnTime = DateTime.Now;
			try
			{
				//Prepare Parameters
				IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, param);
				//Execute the query
				m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "GetPanelWithBlob");
				throw;
			}
			finally
			{
				//Timetaken, temp
				TimeSpan ts = DateTime.Now.Subtract(bgnTime);
				DumpQuery(bstrSpName, scConnect, "GetPanelWithBlob; seconds:" + ts.TotalSeconds, "");
			}
		}
		/// <summary>
		/// Updates a panel's serial number through its procedure with positional values and logs
		/// the elapsed time in the finally block.
		/// </summary>
		public void UpdatePanelSerialNumber(string scConnect, object[] param)
		{
			//Run the following..
			string bstrSpName = "E3.dbo.E3_UpdatePanelSerialNumber";
			DateTime bgnTime = DateTime.Now;
			try
			{
				//Prepare Parameters
				IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, param);
				//Execute the query
				m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "UpdatePanelSerialNumber");
				throw;
			}
			finally
			{
				//Timetaken, temp
				TimeSpan ts = DateTime.Now.Subtract(bgnTime);
				DumpQuery(bstrSpName, scConnect, "UpdatePanelSerialNumber; seconds:" + ts.TotalSeconds, "");
			}
		}
		/// <summary>
		/// Returns the job row for one key with all its columns; the integer key is formatted into
		/// the query text.
		/// </summary>
		public DataSet GetJobWithBlob(string scConnect, int lPKID)
		{
			//Run the following..
			string cmd = string.Format(@"SELECT * FROM tblJob WHERE PKID = {0}", lPKID);
			DateTime bgnTime = DateTime.Now;
			try
			{
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, cmd); 
			}
			catch (Exception e)
			{
				DumpException(e, cmd, scConnect, "GetJobWithBlob");
				throw;
			}
			finally
			{
				//Timetaken, temp
				TimeSpan ts = DateTime.Now.Subtract(bgnTime);
				DumpQuery(cmd, scConnect, "GetJobWithBlob; seconds:" + ts.TotalSeconds, "");
			}
		}
		/// <summary>
		/// Returns the default sub-module values for one module type as six result sets, in table
		/// order Boolean, DateTime, Float, Int, String, UByte. Only sub-modules flagged IsDefault =
		/// 1 are included; lDataTable is not read.
		/// </summary>
		public DataSet GetDefaultSubMod(string scConnect, string lModTypeID, int lDataTable)
		{
			//Run the following..
			string cmd = "";
				// All six statements share the one @mt parameter, which is bound once below.
				cmd = "SELECT M.SubModID, M.FullObjectID, M.SavedValue, M.UploadedValue, S.ModuleType FROM dbo.tblModPropBoolean AS M JOIN tblSubModules As S on M.SubModID = S.PKID WHERE M.SubModID IN (Select PKID from dbo.tblSubModules Where ModuleType = @mt AND IsDefault = 1);";

				cmd += "SELECT M.SubModID, M.FullObjectID, M.SavedValue, M.UploadedValue, S.ModuleType FROM dbo.tblModPropDateTime AS M JOIN tblSubModules As S on M.SubModID = S.PKID WHERE M.SubModID IN (Select PKID from dbo.tblSubModules Where ModuleType = @mt AND IsDefault = 1);";

				cmd += "SELECT M.SubModID, M.FullObjectID, M.SavedValue, M.UploadedValue, S.ModuleType FROM dbo.tblModPropFloat AS M JOIN tblSubModules As S on M.SubModID = S.PKID WHERE M.SubModID IN (Select PKID from dbo.tblSubModules Where ModuleType = @mt AND IsDefault = 1);";

				cmd += "SELECT M.SubModID, M.FullObjectID, M.SavedValue, M.UploadedValue, S.ModuleType FROM dbo.tblModPropInt AS M JOIN tblSubModules As S on M.SubModID = S.PKID WHERE M.SubModID IN (Select PKID from dbo.tblSubModules Where ModuleType = @mt AND IsDefault = 1);";

				cmd += "SELECT M.SubModID, M.FullObjectID, M.SavedValue, M.UploadedValue, S.ModuleType FROM dbo.tblModPropString AS M JOIN tblSubModules As S on M.SubModID = S.PKID WHERE M.SubModID IN (Select PKID from dbo.tblSubModules Where ModuleType = @mt AND IsDefault = 1);";

				cmd += "SELECT M.SubModID, M.FullObjectID, M.SavedValue, M.UploadedValue, S.ModuleType FROM dbo.tblModPropUByte AS M JOIN tblSubModules As S on M.SubModID = S.PKID WHERE M.SubModID IN (Select PKID from dbo.tblSubModules Where ModuleType = @mt AND IsDefault = 1)";

				DateTime bgnTime = DateTime.Now;
				try
				{
					// The timeout is raised to 120 seconds for this batch and set back to 30 in
					// the finally block.
					IDataParameter[] parameters = m_adoHelper.PrepareParameters(new string[] {"mt"}, new object[] {lModTypeID});
					m_adoHelper.CommandTimeout = 120; // in sec
					return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, cmd, parameters); 
				}
				catch (Exception e)
				{
					DumpException(e, cmd, scConnect, "GetDefaultSubMod");
					throw e;
				}
				finally
				{
					m_adoHelper.CommandTimeout = 30; // default
					//Timetaken, temp
					TimeSpan ts = DateTime.Now.Subtract(bgnTime);
					DumpQuery(cmd, scConnect, "GetDefaultSubMod; seconds:" + ts.TotalSeconds, "");
				}
		}

		/// <summary>
		/// Returns the distinct descendant ids for an object id, or null when none exist.
		/// </summary>
		public DataSet GetAllSubModDescendentIDs(string scConnect,
			string sObjectID)
		{
			string bstrSpName = "";
			DataSet ds = null;
			bstrSpName = "Select Distinct DescendentID from ";
			// Quotes are doubled so an object id containing a single quote stays inside the SQL
			// string literal; null becomes an empty string.
			bstrSpName += "E3.dbo.tblPropHierarchyLU where ObjectID = '" + (sObjectID ?? "").Replace("'", "''") + "'";
			DumpQuery(bstrSpName, scConnect, "Public Dataset GetAllSubModDescendentIDs", "");
			try
			{
				m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "Public Dataset GetAllSubModDescendentIDs");
				throw;
			}
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);

			// An empty result is turned into null, so callers must check for null instead of an
			// empty table.
			if(ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
			{
				return null;
			}
			return ds;
		}
		/// <summary>
		/// Saves a sub-module through E3_SetSubModule with positional values and returns the
		/// affected-row count.
		/// </summary>
		public int SetSubModule(string scConnect, params object[] sData)
		{
			int iRet = 0;
			string bstrSpName = "";
			string sqlStmt = "E3.dbo.E3_SetSubModule";
			DumpQuery(bstrSpName, scConnect, sqlStmt, "", sData);
			try
			{
				//Prepare the parameters
				IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), sqlStmt, sData);
				//Execute the sp
				iRet = m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.StoredProcedure, sqlStmt, parameters); 
				
			}
			catch (Exception e)
			{
				DumpException(e, sqlStmt, scConnect, "E3TransServer.cs_SetSubModule", sData);
				throw;
			}
			return iRet;
		}
		/// <summary>
		/// Runs E3_ReplicateSubModuleData with positional values; the procedure name has no
		/// database prefix, so it resolves in the connection's default catalog, which
		/// GetConnectionString sets to E3.
		/// </summary>
		public void SetSubModuleData(string scConnect, params object[] sData)
		{
			string bstrSpName = "";
			string sqlStmt = "E3_ReplicateSubModuleData";
			DumpQuery(bstrSpName, scConnect, sqlStmt, "", sData);
			try
			{
				//Prepare the parameters
				IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), sqlStmt, sData);
				//Execute the sp
				 m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.StoredProcedure, sqlStmt, parameters); 
				
			}
			catch (Exception e)
			{
				DumpException(e, sqlStmt, scConnect, "E3TransServer.cs_SetSubModuleData", sData);
				throw;
			}
		}
		
		/// <summary>
		/// Deletes the sub-module at a given index of a panel, then the panel string properties
		/// whose id matches a pattern built from that index, and returns the row count of the first
		/// delete only.
		/// </summary>
		public int SubModuleDelete(string scConnect, int panelID, int moduleIndex)
		{
			string bstrSpName = @"DELETE FROM dbo.tblSubModules WHERE PanelID = {0} AND ModIndex = {1}";
			try
			{
				bstrSpName = string.Format(bstrSpName, panelID, moduleIndex);
				int retVal = m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
				// The second delete runs only if the first did not throw; neither delete is in a
				// transaction, so a failure here leaves the sub-module row already removed.
				bstrSpName = string.Format("DELETE FROM dbo.tblPanelPropString where PanelID = {0} AND PropStringID like '%.5480({1}).5490'", panelID, moduleIndex);
				m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
				return retVal;
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "E3TransServer.SubModuleDelete");
				throw;
			}
		}
		
		/// <summary>
		/// Returns all sub-module rows of a panel, binding the panel id as a typed Int32 parameter.
		/// </summary>
		public DataSet SubModuleGet(string scConnect, int panelID)
		{
			//Run the following..
			string bstrSpName = "SELECT * FROM tblSubModules WHERE PanelID = @PanelID";
			DataSet ds = null;
			DumpQuery(bstrSpName, scConnect, "", "", panelID);
			try
			{
				// The helper is given the name with its @ prefix, so it must match the @PanelID
				// placeholder in the query exactly.
				IDataParameter newDataRow = m_adoHelper.GetParameter("@PanelID", panelID, DbType.Int32);
				ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName, new IDataParameter[1]{newDataRow}); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "E3TransServer.SubModuleGet");
				throw;
			}
			return ds;
		}
		
		/// <summary>
		/// Returns the job detail rows that reference a property string id, or null when none
		/// exist; unlike the other readers this one has no error logging.
		/// </summary>
		public DataSet GetAllSubModDetails(string scConnect, string sObjectID)
		{
			string bstrSpName = "";
			DataSet ds = null;
			bstrSpName = "Select JobID, PropertyStringID, JobTypeID from ";
			bstrSpName += "E3.dbo.tblJobDetail where PropertyStringID = @psid";
			IDataParameter[] parameters = m_adoHelper.PrepareParameters(new string[] {"psid"}, new object[] {sObjectID});
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName, parameters);

			if(ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
			{
				return null;
			}

			return ds;
		}
		
		/// <summary>
		/// Adds a job through the Add procedure mapped from icJobType and returns the first cell of
		/// the first result table, or 0 when no row comes back; a zero job type throws.
		/// </summary>
		public int JobAdd(string scConnect, JobOptionType icJobType,
			params object[] sData)
		{
			int iRet = 0;
			string bstrSpName = "";

			// The literal 0 converts to the enum, so a caller passing the default JobOptionType
			// value is rejected here.
			if ( icJobType == 0)
			{
				// If'f this is default then don't use..
				throw new Exception("Not supported.  Use new methods.");
			}
			else
			{
				bstrSpName = RetrieveStoredProcedureName(icJobType, TransData.Job, TransDataAction.Add);
				bstrSpName = bstrSpName.Trim();

				DumpQuery(bstrSpName, scConnect, "JobAdd", "", sData);
				try
				{
					IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
					DataSet ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.StoredProcedure, bstrSpName, parameters);
					iRet = 0;
					if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
					{
						iRet = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
						return iRet;
					}
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "JobAdd", sData);
					throw e;
				}
			}
			// Return the number of rows inserted..
			return iRet;
		}
		
		/// <summary>
		/// Runs a chain of job operations on one open connection without a transaction. Job,
		/// TemplateJob and PDO2Job create the job and set its id; later operations receive that id
		/// inserted as their first parameter. A JobTemplate result is returned to the caller
		/// through iNewTemplateID.
		/// </summary>
		public int JobAdd(string scConnect, JobOperation[] operations, ref int iNewTemplateID)
		{
			int iRet = 0;
			int iJobID = 0;
			IDbConnection cn = null;
			cn=m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			//To Speed-up things on E3 and EDS side
			//Right after inserting new job info, We connect back to E3 for registry settings(Every time)
			cn.Open();
			try
			{
				int iRetT=0;
				for(int i=0; i<operations.Length; i++)
				{
					//Reset value each time.
					iRetT=0;
					// The value is reset for each operation so a failed lookup cannot carry over
					// the previous operation's result.
					string bstrSpName = RetrieveStoredProcedureName(operations[i].JobOptionType, TransData.Job, TransDataAction.Add);
					bstrSpName = bstrSpName.Trim();
					// JobTemplate is not in this list, so it receives the current job id as its
					// first parameter before it runs.
					if(operations[i].JobOptionType != JobOptionType.Job 
						&& operations[i].JobOptionType != JobOptionType.TemplateJob
						&& operations[i].JobOptionType != JobOptionType.PDO2Job)
					{
						// InsertParameter changes the caller's operation object, so each operation
						// array is meant to go through this method once.
						operations[i].InsertParameter(0, iJobID);
					}
					IDataParameter[] parameters= GetParameters(cn, bstrSpName, operations[i].GetParameters());
					DumpQuery(bstrSpName, scConnect, "JobAdd", "", operations[i].GetParameters());
					// These four types return an id in their first result cell; all other types
					// return an affected-row count.
					if(operations[i].JobOptionType == JobOptionType.Job 
						|| operations[i].JobOptionType == JobOptionType.TemplateJob
						|| operations[i].JobOptionType == JobOptionType.JobTemplate
						|| operations[i].JobOptionType == JobOptionType.PDO2Job)
					{
						try
						{
							DataSet ds = m_adoHelper.ExecuteDataset(cn, CommandType.StoredProcedure, bstrSpName, parameters);
							if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
							{
								iRetT = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
							}
						}
						catch (Exception e)
						{
							DumpException(e, bstrSpName, scConnect, "JobAdd", operations[i].GetParameters());
							throw e;
						}
						// Example: a Job operation returning 120 makes 120 the first parameter of
						// every later detail operation.
						if(operations[i].JobOptionType == JobOptionType.Job 
							|| operations[i].JobOptionType == JobOptionType.PDO2Job
							|| operations[i].JobOptionType == JobOptionType.TemplateJob)
						{
							iJobID = iRetT;
						}
						// iNewTemplateID is changed only when a JobTemplate operation runs, so
						// otherwise it keeps the caller's value.
						if(operations[i].JobOptionType == JobOptionType.JobTemplate)
						{
							iNewTemplateID = iRetT;
						}
					}
					else
					{
						try
						{
							iRetT = m_adoHelper.ExecuteNonQuery(cn, CommandType.StoredProcedure, bstrSpName, parameters); 
						}
						catch (Exception e)
						{
							DumpException(e, bstrSpName, scConnect, "JobAdd", operations[i].GetParameters());
							throw;
						}
					}
					// A root operation that returns no row gives 0 and stops the chain here,
					// returning 0.
					if (iRetT <= 0)
						return iRetT;
					// The value returned is the first operation's result, normally the new job id.
					if (i == 0)
						iRet = iRetT; 
				} // end for
			}
			catch
			{
				throw;
			}
			finally
			{
				cn.Close();
			}
			// Return the number of rows inserted..
			return iRet;
		}
		
		/// <summary>
		/// Changes a job in one of three ways: a zero code throws, JobSetAnyJobServer sets the
		/// AnyJobServer flag with a direct UPDATE, and every other code runs its mapped Change
		/// procedure.
		/// </summary>
		public int JobChange(string scConnect, JobOptionType icJobType, params object[] sData)
		{
			int iRet = 0;
			string bstrSpName = "";

			if ( icJobType == 0)
			{
				// HARD-CODED..this is default then don't use..
				throw new Exception("Not supported.  Must use new method for multiple operations.");
			}
			else if(icJobType == JobOptionType.JobSetAnyJobServer)
			{
				//Run the following..
				bstrSpName = "Update E3.dbo.tblJob Set AnyJobServer = 1 Where PKID = ";
				// Only sData[0] is read, converted to int, so the key appended to the UPDATE is
				// always numeric.
				try
				{
					int iPK = Convert.ToInt32(sData[0]);
					bstrSpName += iPK.ToString();
					return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "JobSetAnyJobServer");
					throw;
				}
			}
			else
			{
				bstrSpName = RetrieveStoredProcedureName(icJobType, TransData.Job, TransDataAction.Change);
				iRet = 0;
				DumpQuery(bstrSpName, scConnect, "JobChange", "", sData);
				try
				{
					IDataParameter[] parameters= GetParameters(GetConnectionString(scConnect, false), bstrSpName, sData);
					//To get job pkid when job template is being changed
					if(icJobType == JobOptionType.JobTemplate || icJobType == JobOptionType.Job)
					{
						// Job and JobTemplate changes return the first cell of the result, which
						// the procedure uses to report the job key.
						DataSet ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), bstrSpName, parameters);
						if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
						{
							iRet = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
						}
					}
					else
					{
						//To avoid timeout when query runs longer
						//because of strange devices
						m_adoHelper.CommandTimeout = 240; //4 min
						// Other change procedures run as non-queries with a 240-second timeout and
						// return their affected-row count.
						iRet = m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), bstrSpName, parameters); 
					}
					return iRet;
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "JobChange", sData);
					throw e;
				}
				finally
				{
					// The timeout is set back to 30 seconds for every branch that reaches this
					// block, including the two data-set branches.
					m_adoHelper.CommandTimeout = 30;
				}
			}
		}
		/// <summary>
		/// Applies job change operations inside one transaction and returns the sum of their
		/// affected counts. An operation that returns zero or less ends the loop early and that
		/// value is returned, while the work already done is still committed in the finally block;
		/// an exception rolls everything back.
		/// </summary>
		public int JobChange(string scConnect, JobOperation[] operations)
		{
			int iRet = 0;
			IDbConnection cn = m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			cn.Open();
			// The transaction is begun before the try block, so both the catch and the finally
			// blocks can rely on it.
			IDbTransaction transaction = cn.BeginTransaction();
			string bstrSpName="";
			try
			{
				for(int i=0; i<operations.Length; i++)
				{
					//Reset value each time.
					int iRetT=0;
					bstrSpName = RetrieveStoredProcedureName(operations[i].JobOptionType, TransData.Job, TransDataAction.Change);
					bstrSpName = bstrSpName.Trim();
					DumpQuery(bstrSpName, scConnect, "JobChange", "", operations[i].GetParameters());
					// These three types return their result in the first cell; a missing row
					// leaves 0, which stops the loop below.
					if(operations[i].JobOptionType == JobOptionType.Job 
						|| operations[i].JobOptionType == JobOptionType.JobTemplate
						|| operations[i].JobOptionType == JobOptionType.JobTemplate2)
					{
						try
						{
							IDataParameter[] parameters= GetParameters(cn, bstrSpName, operations[i].GetParameters());
							DataSet ds = m_adoHelper.ExecuteDataset(transaction, CommandType.StoredProcedure, bstrSpName, parameters);
							if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
							{
								iRetT = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
							}
						}
						catch (Exception e)
						{
							DumpException(e, bstrSpName, scConnect, "JobChange", operations[i].GetParameters());
							throw e;
						}
					}
					else
					{
						try
						{
							IDataParameter[] parameters= GetParameters(cn, bstrSpName, operations[i].GetParameters());
							iRetT=m_adoHelper.ExecuteNonQuery(transaction, CommandType.StoredProcedure, bstrSpName,
								parameters);
						}
						catch (Exception e)
						{
							DumpException(e, bstrSpName, scConnect, "JobChange", operations[i].GetParameters());
							throw e;
						}
					}
					if (iRetT <= 0)
						return iRetT;
					// Example: three operations returning 1, 4 and 2 give a total of 7.
					iRet += iRetT; 
				} // for
			}
			catch(Exception )
			{
				// The rollback is tried in its own handler so a rollback failure is logged without
				// hiding the original exception.
				try
				{
					transaction.Rollback();
				}
				catch(Exception exRollback)
				{
					DumpException(exRollback, "?", scConnect, "JobChange_Rollback");
				}
				// Cleared so the finally block does not commit a transaction that was already
				// rolled back.
				transaction = null;
				throw;
			}
			finally
			{
				if(transaction!=null)
				{
					transaction.Commit();
				}
				cn.Close();
			}
			// Return the number of rows inserted..
			return iRet;
		}

		/// <summary>
		/// Deletes a job or job template through the mapped Delete procedure, handing the raw
		/// values to the helper; only codes 1 and 3 have a Delete mapping for jobs.
		/// </summary>
		public int JobDelete(string scConnect, JobOptionType icJobType, params object[] inData)
		{
			string bstrSpName = RetrieveStoredProcedureName(icJobType, TransData.Job, TransDataAction.Delete);
			bstrSpName = bstrSpName.Trim();
			DumpQuery(bstrSpName, scConnect, "JobDelete", "", inData);
			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), bstrSpName, inData); 
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "JobDelete", inData);
				throw e;
			}
		}

		/// <summary>
		/// Reads job data. JobFull and PDO2Job build text batches from sData, where sData[0] is a
		/// format code and sData[1] the key, and sData[2] a second key for format 3. Every other
		/// type runs its mapped Get procedure with positional values and a 240-second timeout.
		/// </summary>
		public DataSet JobGet(string scConnect, JobOptionType icJobType, params object[] sData)
		{
			if(icJobType == JobOptionType.JobFull	//hard-coded for Job get old..
				|| icJobType == JobOptionType.PDO2Job)
			{
				//Job Data..
				int iFormat = (int)sData[0];
				// The unboxing casts need boxed int values; any other numeric type in sData throws
				// InvalidCastException before any query runs.
				int lPKID1 = (int)sData[1];
				string bstrSpName=null;
				// For JobFull only formats 1, 8 and 3 are accepted; any other format throws.
				if (icJobType == JobOptionType.JobFull)
				{
					// HARD-CODED..don't use this default, but we'll leave it the same for now..
					if (iFormat == 1) // full format
					{
						//Run the following..
						bstrSpName = "EXEC E3.dbo.E3_GetJob " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobDetail " + lPKID1;
					}
					else if (iFormat == 8) // Special one for the server
					{
						//Run the following..
						bstrSpName = "EXEC E3.dbo.E3_GetJobForServer " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobDetailBoolean " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobDetailDateTime " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobDetailFloat " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobDetailInt " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobDetailString " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobDetailUByte " + lPKID1;
					}
					else if (iFormat == 3) // Job Template..
					{
						//Run the following..
						int lPKID2 = (int)sData[2];
						// Format 3 reads the template by the first key and its details by the
						// second key from sData[2].
						bstrSpName = "EXEC E3.dbo.E3_GetJobTemplate " + lPKID1;
						bstrSpName += Environment.NewLine;
						bstrSpName += "EXEC E3.dbo.E3_GetJobTemplateDetails " + lPKID2;
					}
					else
						throw new Exception("Invalid Job format, Cannot get full job.");
				}
				else if (icJobType == JobOptionType.PDO2Job && iFormat == 3)
				{
					//Run the following..
					int lPKID2 = (int)sData[2];
					// PDO2Job with format 3 uses the second template details procedure instead of
					// the first.
					bstrSpName = "EXEC E3.dbo.E3_GetJobTemplate " + lPKID1;
					bstrSpName += Environment.NewLine;
					bstrSpName += "EXEC E3.dbo.E3_GetJobTemplateDetails2 " + lPKID2;
				}
				else if (icJobType == JobOptionType.PDO2Job) // Special one fOR THE PDO server
				{
					//Run the following..
					lPKID1 = Convert.ToInt32(sData[1]);
					// Every other PDO2Job format uses the server job query and reads template
					// details by the same key.
					bstrSpName = "EXEC E3.dbo.E3_GetJobForServer " + lPKID1;
					bstrSpName += Environment.NewLine;
					bstrSpName += "EXEC E3.dbo.E3_GetJobTemplateDetails2 " + lPKID1;
				}

				DataSet ds = null;
				DateTime bgnTime = DateTime.Now;
				try
				{
					// Raised for this batch and set back to 30 seconds in the finally block, which
					// also logs the elapsed time.
					m_adoHelper.CommandTimeout = 120; // 2 mins
					ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "JobGet");
					throw e;
				}
				finally
				{
					m_adoHelper.CommandTimeout = 30; // default
					//Timetaken, temp
					TimeSpan ts = DateTime.Now.Subtract(bgnTime);
					DumpQuery(bstrSpName, scConnect, "JobGet; seconds:" + ts.TotalSeconds, "");
				}
				return ds;
			}
			else
			{
				// The name is not trimmed here, so parameter discovery receives it with its
				// trailing space.
				string bstrSpName = RetrieveStoredProcedureName((int)icJobType, TransData.Job, TransDataAction.Get);
				DateTime bgnTime = DateTime.Now;
				// The opened connection is used only for parameter discovery; the query itself
				// runs on a new connection made from the connection string.
				IDbConnection cn = m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
				cn.Open();
				try
				{
					IDataParameter[] parameters= GetParameters(cn, bstrSpName, sData);
					//To avoid timeout when query runs longer
					//because of strange devices
					m_adoHelper.CommandTimeout = 240; //4 min
					return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), 
						CommandType.StoredProcedure, bstrSpName, parameters); 
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "JobGet", sData);
					throw e;
				}
				finally
				{
					m_adoHelper.CommandTimeout = 30; // default
					//for checking (Either "Net work timeout" or "query timeout")
					cn.Close();
					DateTime endTime = DateTime.Now;
					TimeSpan ts = endTime.Subtract(bgnTime);
					DumpQuery(bstrSpName, scConnect, "JobGet; seconds:" + ts.TotalSeconds, "", sData);
				}
			}
		}
		
		/// <summary>
		/// Gathers the data for one job and its panel, writes it as a single text batch, then sets
		/// the job's status to 3. It finds the panel and the panel type's default template panel,
		/// reads script and dealer codes from the panel's string properties (falling back to the
		/// default panel), reads four security values, and builds a select followed by the six job
		/// detail calls.
		/// </summary>
		private DataSet GetJobForServer(string scConnect, int lPKID1) 
		{
			string bstrSpName="";
			DataSet ds = null;

			//First Job Data..
			bstrSpName = "SELECT E3.dbo.tblPanels.PanelID, E3.dbo.tblPanels.PanelTypeID, E3.dbo.tblPanels.AccountExtID, E3.dbo.tblPanelTemplates.PanelID AS DefaultPanelID";
			bstrSpName += " FROM E3.dbo.tblPanels INNER JOIN";
			bstrSpName += " E3.dbo.tblPanelAccountInfo ON E3.dbo.tblPanels.AccountInfoID = E3.dbo.tblPanelAccountInfo.PKID INNER JOIN";
			bstrSpName += " E3.dbo.tblPanelTemplates ON E3.dbo.tblPanels.PanelTypeID = E3.dbo.tblPanelTemplates.PanelTypeID";
			bstrSpName += " WHERE E3.dbo.tblPanelAccountInfo.JobID = " + lPKID1 + " AND E3.dbo.tblPanelTemplates.IsDefault = 1";

			// Uses the first panel whose account info points at this job and whose type has a
			// default template; no match returns null before anything is written.
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
			if(ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
			{
				return null;
			}

			// Columns are read by position in the order of the select list: panel id, panel type
			// id, extension id, default panel id.
			int iPanelID = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
			int iPanelTypeID = Convert.ToInt32(ds.Tables[0].Rows[0][1]);
			int iExtension = Convert.ToInt32(ds.Tables[0].Rows[0][2]);
			int iDefaultPanelID = Convert.ToInt32(ds.Tables[0].Rows[0][3]);

			// Get the default script alias...
			string bstrScriptDefaultAlias = "NULL";
			// An extension id of 0 keeps the literal NULL; otherwise the alias property id is
			// quoted for use as a string literal in the final select.
			if (iExtension != 0)
			{
				bstrSpName = "SELECT PropID FROM E3.dbo.tblPropertyAliasesLU WHERE Alias = 'AccountExtension' AND PanelTypeID = " + iPanelTypeID;
				ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName); 
				bstrScriptDefaultAlias = "'" + Convert.ToString(ds.Tables[0].Rows[0][0]).Replace("'", "''") + "'";
			}
	
			// Script
			string bstrScriptCode = "", bstrScriptDealerCode = "";
			bstrSpName = "SELECT E3.dbo.tblPanelPropString.SavedValue";
			bstrSpName += " FROM E3.dbo.tblPanelPropString INNER JOIN";
			bstrSpName += " E3.dbo.tblPropertyAliasesLU ON E3.dbo.tblPanelPropString.PropStringID = E3.dbo.tblPropertyAliasesLU.PropID";
			bstrSpName += " WHERE E3.dbo.tblPropertyAliasesLU.PanelTypeID = " + iPanelTypeID + " AND E3.dbo.tblPropertyAliasesLU.Alias = N'DownloaderCode' AND E3.dbo.tblPanelPropString.PanelID = ";
			
			// The panel id is appended to the shared query prefix, so the same text is reused with
			// the default panel id when the panel has no own value.
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iPanelID);
			// The fallback query runs only when the panel's own lookup returned no rows.
			if(ds.Tables[0].Rows.Count == 0)
			{
				ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iDefaultPanelID);
			}
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				bstrScriptCode = Convert.ToString(ds.Tables[0].Rows[0][0]);
	
			bstrSpName = "SELECT E3.dbo.tblPanelPropString.SavedValue";
			bstrSpName += " FROM E3.dbo.tblPanelPropString INNER JOIN";
			bstrSpName += " E3.dbo.tblPropertyAliasesLU ON E3.dbo.tblPanelPropString.PropStringID = E3.dbo.tblPropertyAliasesLU.PropID";
			bstrSpName += " WHERE E3.dbo.tblPropertyAliasesLU.PanelTypeID = " + iPanelTypeID + " AND E3.dbo.tblPropertyAliasesLU.Alias = N'DealerCode' AND E3.dbo.tblPanelPropString.PanelID = ";
	
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iPanelID);
			if(ds.Tables[0].Rows.Count == 0)
			{
				ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iDefaultPanelID);
			}
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				bstrScriptDealerCode = Convert.ToString(ds.Tables[0].Rows[0][0]);
			}
			
			// Each value starts as the literal NULL and becomes a quoted, quote-doubled string
			// only when a security value is found, so it can be placed directly into the select
			// list.
			string bstrAccount = "NULL", bstrExt = "NULL", bstrDownloaderCode = "NULL", bstrDealerCode = "NULL";
			bstrSpName = "SELECT E3.dbo.tblJobSecurityPropValues.StringValue";
			bstrSpName += " FROM E3.dbo.tblJobSecurityPropValues INNER JOIN";
			bstrSpName += " E3.dbo.tblPropertyAliasesLU ON E3.dbo.tblJobSecurityPropValues.PropStringID = E3.dbo.tblPropertyAliasesLU.PropID";
			bstrSpName += " WHERE E3.dbo.tblPropertyAliasesLU.PanelTypeID = " + iPanelTypeID + " AND E3.dbo.tblPropertyAliasesLU.Alias = N'AccountNumber' AND E3.dbo.tblJobSecurityPropValues.PanelID = ";
			
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iPanelID);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				bstrAccount = "'" + Convert.ToString(ds.Tables[0].Rows[0][0]).Replace("'", "''") + "'";
			}
	
			bstrSpName = "SELECT E3.dbo.tblJobSecurityPropValues.StringValue";
			bstrSpName += " FROM E3.dbo.tblJobSecurityPropValues INNER JOIN";
			bstrSpName += " E3.dbo.tblPropertyAliasesLU ON E3.dbo.tblJobSecurityPropValues.PropStringID = E3.dbo.tblPropertyAliasesLU.PropID";
			bstrSpName += " WHERE E3.dbo.tblPropertyAliasesLU.PanelTypeID = " + iPanelTypeID + " AND E3.dbo.tblPropertyAliasesLU.Alias = N'AccountExtension' AND E3.dbo.tblJobSecurityPropValues.PanelID = ";

			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iPanelID);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				bstrExt = "'" + Convert.ToString(ds.Tables[0].Rows[0][0]).Replace("'", "''") + "'";
			}

			bstrSpName = "SELECT E3.dbo.tblJobSecurityPropValues.StringValue";
			bstrSpName += " FROM E3.dbo.tblJobSecurityPropValues INNER JOIN";
			bstrSpName += " E3.dbo.tblPropertyAliasesLU ON E3.dbo.tblJobSecurityPropValues.PropStringID = E3.dbo.tblPropertyAliasesLU.PropID";
			bstrSpName += " WHERE E3.dbo.tblPropertyAliasesLU.PanelTypeID = " + iPanelTypeID + " AND E3.dbo.tblPropertyAliasesLU.Alias = N'DownloaderCode' AND E3.dbo.tblJobSecurityPropValues.PanelID = ";
	
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iPanelID);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				bstrDownloaderCode = "'" + Convert.ToString(ds.Tables[0].Rows[0][0]).Replace("'", "''") + "'";
			}
	
			bstrSpName = "SELECT E3.dbo.tblJobSecurityPropValues.StringValue";
			bstrSpName += " FROM E3.dbo.tblJobSecurityPropValues INNER JOIN";
			bstrSpName += " E3.dbo.tblPropertyAliasesLU ON E3.dbo.tblJobSecurityPropValues.PropStringID = E3.dbo.tblPropertyAliasesLU.PropID";
			bstrSpName += " WHERE E3.dbo.tblPropertyAliasesLU.PanelTypeID = " + iPanelTypeID + " AND E3.dbo.tblPropertyAliasesLU.Alias = N'DealerCode' AND E3.dbo.tblJobSecurityPropValues.PanelID = ";

			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName + iPanelID);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				bstrDealerCode = "'" + Convert.ToString(ds.Tables[0].Rows[0][0]).Replace("'", "''") + "'";
			}
			
			// Now get the new PDO format...
            bstrSpName =  "\tSelect\t'ITIED'," +
                    "\t" + iPanelTypeID + "," +
                    "\tP.Account," +
                    "\t'" + bstrScriptCode.Replace("'", "''") + "'," +
                    "\t'" + bstrScriptDealerCode.Replace("'", "''") + "'," +
                    "\tE.MappingValue," +
                    "\t" + bstrScriptDefaultAlias + "," +
                    "\tNULL, " +
                    "\tJ.JobCalloutPhone," +
                    "\t3," +
                    "\t20," +
                    "\tJ.JobStatusID," +
                    "\tP.PanelID AS PanelPKID," +
                    "\t" + iPanelID + " AS UploadPKID," +
                    "\tP.AccountExtID," +
                    "\tA.FolderID," +
                    "\tA.PanelStatusID," +
                    "\tJ.PKID," +
                    "\tJ.HowToCallID," +
                    "\tJ.JobTypeID," +
                    "\tJ.AllowEarlyCallin," +
                    "\tJ.StayOnLine," +
                    "\tJ.DoHangupRedial," +
                    "\t" + bstrAccount + "," +
                    "\t" + bstrExt + "," +
                    "\t" + bstrDownloaderCode + "," +
                    "\t" + bstrDealerCode + "," +
                    "\tJ.TimeOffset," +
                    "\tNULL," +
                    "\tNULL," +
                    "\tJ.AnyJobServer," +
                    "\tJ.JobCommDateTime," +
                    "\tJ.JobOwner," +
                    "\tE.Extension," +
                    "\t0," + //PDO0FX
                    "\tJ.SetCurrentTime," +
                    "\tJ.OEMOption," +
                    "\tP.Revision," +
        			//Fourth bit For revision checking set to 'no', default
        			"\t0 ";
			// Several of the selected values are literals built above, so quotes in the script
			// codes are doubled to keep the generated text valid.
			bstrSpName += " from \tE3.dbo.tblJob AS J ";
			bstrSpName += "\tRight outer Join E3.dbo.tblPanels AS P on P.PanelID = " + iPanelID;
			bstrSpName += "\tLeft Outer Join ITIED.dbo.tblAccountExtension As E on E.PKID = P.AccountExtID";
			bstrSpName += "\tLeft Outer Join ITIED.dbo.tblMappingField As M on M.PKID = E.MappingFieldID and E.PKID =P.AccountExtID";
			bstrSpName += "\tLeft Outer Join E3.dbo.tblPanelAccountInfo As A on A.PKID = " + iPanelID;
			bstrSpName += " where \tJ.PKID = " + lPKID1;
			bstrSpName += Environment.NewLine;
			// The six detail procedures follow the main select in a fixed order, so the helper
			// returns the main row first and then one set per detail call.
			bstrSpName += "EXEC E3.dbo.E3_GetJobDetailBoolean " + lPKID1;
			bstrSpName += Environment.NewLine;
			bstrSpName += "EXEC E3.dbo.E3_GetJobDetailDateTime " + lPKID1;
			bstrSpName += Environment.NewLine;
			bstrSpName += "EXEC E3.dbo.E3_GetJobDetailFloat " + lPKID1;
			bstrSpName += Environment.NewLine;
			bstrSpName += "EXEC E3.dbo.E3_GetJobDetailInt " + lPKID1;
			bstrSpName += Environment.NewLine;
			bstrSpName += "EXEC E3.dbo.E3_GetJobDetailString " + lPKID1;
			bstrSpName += Environment.NewLine;
			bstrSpName += "EXEC E3.dbo.E3_GetJobDetailUByte " + lPKID1;
			ds = m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);

			// Set the hold job status...
			bstrSpName = "Update  E3.dbo.tblJob";
			// The status is set after the data has been read and the update is not in a
			// transaction with the read.
			bstrSpName +=" Set \tJobStatusID = 3 ";
			bstrSpName += " where\tPKID = " + lPKID1;
			m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, bstrSpName);
			
			return ds;
		}
		
		/// <summary>
		/// Changes a panel's phone number inside a job through E3_ChangePanelPhoneInJob and returns
		/// the procedure's return value.
		/// </summary>
		public int ChangeJobPhone(string scConnect, params object[] sData)
		{
			string bstrSpName = "";
			string connStr = GetConnectionString(scConnect, false);
			bstrSpName = "E3.dbo.E3_ChangePanelPhoneInJob";
			DumpQuery(bstrSpName, scConnect, "ChangeJobPhone", "", sData);
			try
			{
				// The final argument asks the helper to include the return value parameter, which
				// it places at index 0, so the data values start at index 1.
				IDataParameter[] parameters= m_adoHelper.GetSpParameterSet(connStr, bstrSpName, true);
				// The return value is the first entry in list..fill in rest..
				for(int i=0; i<sData.Length && i<parameters.Length; ++i)
				{
					// Example: two data values fill parameters 1 and 2; parameter 0 stays reserved
					// for the return value.
					parameters[i+1].Value = sData[i];
				}
				m_adoHelper.ExecuteNonQuery(connStr, bstrSpName, parameters); 
				// The unboxing cast needs the return value to be a boxed int, as is usual for a
				// stored procedure return value.
				return (int)parameters[0].Value;
			}
			catch (Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "ChangeJobPhone", sData);
				throw e;
			}
		}
		
		#region helpers
		/// <summary>
		/// Casts the job option type to int and delegates, so job codes share the integer lookup
		/// tables below.
		/// </summary>
		private string RetrieveStoredProcedureName(JobOptionType lQueryDataId, TransData lQueryDataType, TransDataAction lQueryAction)
		{
			return RetrieveStoredProcedureName((int)lQueryDataId, lQueryDataType, lQueryAction);
		}

		/// <summary>
		/// Maps an action, a data area and a numeric option code to a stored procedure name. Codes
		/// with no case give an empty string, and callers only find out when the empty name fails
		/// later. Every name ends with a space, so callers trim it before use.
		/// </summary>
		protected string RetrieveStoredProcedureName(int lQueryDataId, TransData lQueryDataType, TransDataAction lQueryAction)
		{
			string bstrSpName = "";
			try
			{
				// The action is checked first, so the same code can mean different procedures; for
				// example job code 1 gives E3_AddNewJob for Add, E3_ChangeJob for Change and
				// E3_DeleteJob for Delete.
				if (lQueryAction == TransDataAction.Get)
				{
					switch (lQueryDataType)
					{
						case TransData.Job:
							switch (lQueryDataId)
							{
								case 2:		//	JobOptionType.JobDetail: one job and its details
									bstrSpName = "E3.dbo.E3_GetJobWithDetails ";
									break;
								case 3:		//	EDWCJob::WC_GET_PANELTEMPLATE	
									bstrSpName = "E3.dbo.E3_GetJobTemplate ";
									break;
								case 4:       //	EDWCJobHist::WC_GET_PANELHIST	
									bstrSpName = "E3.dbo.E3_GetJobHistories ";
									break;
								case 9://EDWCJobView::WC_GET_VIEWDATA == 9
									bstrSpName = "E3.dbo.E3_HandleCallinJob ";		
									break;
								default:
									break;
							}
							break;
						case TransData.Panel:
							switch (lQueryDataId)
							{
								case 39: // EDWCPanel::WC_GET	
									bstrSpName = "E3.dbo.E3_GetPanelData ";
									break;
								case 2:  // EDWCPanel::WC_GET_PANELTEMPLATE
									bstrSpName = "E3.dbo.E3_GetPanelTemplate ";
									break;
								case 12: // EDWCPanelSec::WC_GET_ONE	
									bstrSpName = "E3.dbo.E3_GetSecurity ";
									break;
								case 24:  // EDWCPanelSec::WC_GET
									bstrSpName = "E3.dbo.E3_GetSecurityCodes ";
									break;
								default:
									break;
							}
							break;
						case TransData.TAM:
							switch (lQueryDataId)
							{
								case 1:  
									bstrSpName = "E3.dbo.TAM_GetUser ";
									break;
								case 2:  
									bstrSpName = "E3.dbo.TAM_GetAccount ";
									break;
								case 3:  
									bstrSpName = "E3.dbo.TAM_GetT1MInventory ";
									break;
								case 4:  
									bstrSpName = "E3.dbo.TAM_GetTAMConfigurations ";
									break;
								default:
									break;
							}
							break;
						case TransData.Param:
							switch (lQueryDataId)
							{
								case 1:		// ParamType.PanelType
									bstrSpName = "E3.dbo.E3_GetPanelTypes ";
									break;
								case 2:		// ParamType.PanelStatus
									bstrSpName = "E3.dbo.E3_GetPanelStatuses ";
									break;
								case 6:		// ParamType.JobTodoType
									bstrSpName = "E3.dbo.E3_GetJobTypes ";
									break;
								case 7:		// ParamType.JobToCallType
									bstrSpName = "E3.dbo.E3_GetHowToCallTypes ";
									break;
								case 8:		// ParamType.JobStatus
									bstrSpName = "E3.dbo.E3_GetJobStatuses ";
									break;
								case 9:		// ParamType.MappingField
									bstrSpName = "E3.dbo.E3_GetMappingFields ";
									break;
								case 10:	// ParamType.SearchField
									bstrSpName = "E3.dbo.E3_GetSearchFields ";
									break;
								case 11:	// ParamType.SearchType
									bstrSpName = "E3.dbo.E3_GetSearchTypes ";
									break;
								case 12:	// ParamType.UserRights
									bstrSpName = "E3.dbo.E3_GetUserRights ";
									break;
								case 13:	// ParamType.UserGroup
									bstrSpName = "E3.dbo.E3_GetUserGroups ";
									break;
								case 29:	// ParamType.RingHangNumber
									bstrSpName = "E3.dbo.E3_GetRingHangRingTypes ";
									break;
								case 35:	// ParamType.AccountExtension
									bstrSpName = "E3.dbo.E3_GetAccountExtensions ";
									break;
								case 37:	// ParamType.Folder
									bstrSpName = "E3.dbo.E3_GetFolders ";
									break;
								case 41:	// ParamType.PanelTemplate
									bstrSpName = "E3.dbo.E3_GetPanelTemplate ";
									break;
								case 43:	// ParamType.SearchTypeField
									bstrSpName = "E3.dbo.E3_GetSearchTypeFields ";
									break;
								case 44:	// ParamType.Operator
									bstrSpName = "E3.dbo.E3_GetOperators ";
									break;
								default:
									break;
							}
							break;
						case TransData.Setup:
							switch (lQueryDataId)
							{
								case 4:		// SetupType.GroupRight
									bstrSpName = "E3.dbo.E3_GetGroupRights ";
									break;
								case 9:		// SetupType.OperatorGroup
									bstrSpName = "E3.dbo.E3_GetOperatorGroups ";
									break;
								case 13:	// SetupType.MappingField
									bstrSpName = "E3.dbo.E3_GetMappingFields ";
									break;
								case 15:	// SetupType.CommServer
									bstrSpName = "E3.dbo.E3_GetCommServers ";
									break;
								case 16:	// SetupType.PropertyAlias
									bstrSpName = "E3.dbo.E3_GetPropertyAliases ";
									break;
								default:
									break;
							}
							break;
						default:
							break;
					}
				} // TransDataAction.Get
				else if (lQueryAction == TransDataAction.Add)
				{
					switch (lQueryDataType)
					{
						case TransData.Job:
							switch (lQueryDataId)
							{
								case 1: //	EDWCJob::WC_ADD
									bstrSpName = "E3.dbo.E3_AddNewJob ";
									break;
								case 12: //	EDWCJob2::WC_ADD OVER-riDE Middle tier should be the only one calling this?
									bstrSpName = "E3.dbo.E3_AddNewJob2 ";
									break;
								case 2: //	EDWCJobDetail::WC_ADD
									bstrSpName = "E3.dbo.E3_AddNewJobDetail ";
									break;	
								case 3: //	EDWCJob::WC_ADDTEMPLATE
									bstrSpName = "E3.dbo.E3_AddNewJobTemplate ";
									break;
								case 4: //	EDWCJobHist::WC_ADD should never get called
									break;	
								case 6: //	EDWCJob2::WC_ADD_TEMPLATE
									bstrSpName = "E3.dbo.E3_SetupJobTemplate ";
									break;
								case 5: //	EDWCJobStatus::WC_ADD_CHANGE
									bstrSpName = "E3.dbo.E3_ChangeJobStatus ";
									break;
								default:
									break;
							}
							break;
						case TransData.Panel:
							switch (lQueryDataId)
							{
								case 3:		//	EDWCPanelTemplate PANELVIATEMPLATE
								case 6:		//	EDWCPanel::WC_ADD_TEMPLATE_PANEL	
								case 7:		//	PDO Specific Account Add
									break;
								case 8:  //  EDWCPanel::WC_ADD_TEMPLATE	old
								case 38: //	EDWCPanel::WC_ADD_TEMPLATE	new
									bstrSpName = "E3.dbo.E3_AddNewCustomer ";
									break;
								case 5:  //  EDWCPanel::WC_ADD	old
								case 36:  //	PanelOptionType.OptionsDownload (Upgrade2E3)
								case 37:  //	EDWCPanel::WC_ADD	new
									bstrSpName = "E3.dbo.E3_AddNewAccount ";
									break;
								case 2:  //  EDWCPanel::WC_ADD_PANELTEMPLATE
									bstrSpName = "E3.dbo.E3_AddNewPanelTemplate ";
									break;
								case 4:  // EDWCPanelTemplate::WC_ADD	
									bstrSpName = "E3.dbo.E3_SetupPanelTemplate ";
									break;
								case 39:  //EDWCPanel::WC_ADD_ARCHIVE_PANEL
									bstrSpName = "E3.dbo.E3_AddArchivedAccount ";
									break;
								case 50:
									bstrSpName = "E3.dbo.E3_AddNewAccount2 ";
									break;
								default:
									break;
							}
							break;
						case TransData.TAM:
							switch (lQueryDataId)
							{
								case 2:  
									bstrSpName = "E3.dbo.TAM_AddT1MAccount ";
									break;
								case 1:  
									bstrSpName = "E3.dbo.TAM_AddUser ";
									break;
								case 3:  
									bstrSpName = "E3.dbo.TAM_AddT1MDetails ";
									break;
								case 6:  
									bstrSpName = "E3.dbo.TAM_AddGroups ";
									break;
							default:
								break;
							}
							break;
						case TransData.Setup:
							switch (lQueryDataId)
							{
								case 1:		// SetupType.AccountExtension
									bstrSpName = "E3.dbo.E3_AddAccountExtension ";
									break;
								case 3:		// SetupType.Folder
									bstrSpName = "E3.dbo.E3_AddFolder ";
									break;
								case 4:		// SetupType.GroupRight
									bstrSpName = "E3.dbo.E3_AddGroupRight ";
									break;
								case 5:		// SetupType.JobServer
									bstrSpName = "E3.dbo.E3_AddJobServer ";
									break;
								case 7:		// SetupType.Operator
									bstrSpName = "E3.dbo.E3_AddOperator ";
									break;
								case 9:		// SetupType.OperatorGroup
									bstrSpName = "E3.dbo.E3_AddOperatorGroup ";
									break;
								case 12:	// SetupType.Customer
									bstrSpName = "E3.dbo.E3_AddNewCustomer ";
									break;
								case 14:	// SetupType.UserGroup
									bstrSpName = "E3.dbo.E3_AddUserGroup ";
									break;
								case 15:	// SetupType.CommServer
									bstrSpName = "E3.dbo.E3_AddCommServer ";
									break;
								default:
									break;
							}
							break;
						default:
							break;
					}
				} // TransDataAction.Add
				else if (lQueryAction == TransDataAction.Change)
				{
					switch (lQueryDataType)
					{
						case TransData.Panel:
							switch (lQueryDataId)
							{
								case 1:  //  EDWCPanel::WC_CHANGE
									bstrSpName = "E3.dbo.E3_ChangeAccount ";
									break;
								case 2:  //  EDWCPanel::WC_CHANGE_PANELTEMPLATE
									bstrSpName = "E3.dbo.E3_ChangePanelTemplate ";
									break;
								case 25:  // EDWCPanel::WC_UPDATE_DIFFERENCES
									bstrSpName = "E3.dbo.E3_UpdateDifferences ";
									break;
								case 50:
									bstrSpName = "E3.dbo.E3_ChangeAccount2 ";
									break;
								default:
									break;
							}
							break;
						case TransData.Job:
							switch (lQueryDataId)
							{
								case 1:  //	EDWCJob::WC_CHANGE
									bstrSpName = "E3.dbo.E3_ChangeJob ";
									break;
								case 2:  //	EDWCJobDetail::WC_CHANGE
									bstrSpName = "E3.dbo.E3_AddNewJobDetail ";
									break;	
								case 3:  //	EDWCJob::WC_CHANGE_TEMPLATE
									bstrSpName = "E3.dbo.E3_ChangeJobTemplate ";
									break;
								case 13:  //	EDWCJob::WC_CHANGE_TEMPLATE2
									bstrSpName = "E3.dbo.E3_ChangeJobTemplate2 ";
									break;
								case 5:  //	EDWCJobStatus::WC_ADD_CHANGE
									bstrSpName = "E3.dbo.E3_ChangeJobStatus ";
									break;			
								case 12: //	EDWCJob2::WC_CHANGE Middle tier should be the only one calling this?
									bstrSpName = "E3.dbo.E3_ChangeJob2 ";
									break;
								case 10: //	EDWCJob2::POST_UPLOAD_OPERATIONS
									bstrSpName = "E3.dbo.E3_ChangeJobStatusToCancel ";
									break;
								// Should never use these 2...
								case 4: //	EDWCJobHist::WC_CHANGE		
								default:
									break;
							}
							break;
						case TransData.TAM:
							switch (lQueryDataId)
							{
								case 2:   
									bstrSpName = "E3.dbo.TAM_UpdateAccount ";
									break;
								case 3:   
									bstrSpName = "E3.dbo.TAM_UpdateT1MDetails ";
									break;
								case 4:   
									bstrSpName = "E3.dbo.TAM_AddUpdateConfigurations ";
									break;
								case 1:   
									bstrSpName = "E3.dbo.TAM_UpdateUser ";
									break;
								case 5:
									bstrSpName = "E3.dbo.TAM_UpdateSMSStatus ";
									break;
								default:
									break;
							}
							break;
						case TransData.Setup:
							switch (lQueryDataId)
							{
								case 1:		// SetupType.AccountExtension
									bstrSpName = "E3.dbo.E3_ChangeAccountExtension ";
									break;
								case 3:		// SetupType.Folder
									bstrSpName = "E3.dbo.E3_ChangeFolder ";
									break;
								case 7:		// SetupType.Operator
									bstrSpName = "E3.dbo.E3_ChangeOperator ";
									break;
								case 9:		// SetupType.OperatorGroup
									bstrSpName = "E3.dbo.E3_ChangeOperatorGroup ";
									break;
								case 12:	// SetupType.Customer
									bstrSpName = "E3.dbo.E3_ChangeCustomer ";
									break;
								case 14:	// SetupType.UserGroup
									bstrSpName = "E3.dbo.E3_ChangeUserGroup ";
									break;
								default:
									break;
							}
							break;
						default:
							break;
					}
				} // TransDataAction.Change
				else if (lQueryAction == TransDataAction.Delete)
				{
					switch (lQueryDataType)
					{
						case TransData.Job:
							switch (lQueryDataId)
							{
								case 1:  //	EDWCJob::WC_DELETE
									bstrSpName = "E3.dbo.E3_DeleteJob ";
									break;
								case 3:  //	EDWCJob::WC_DELETE_TEMPLATE
									bstrSpName = "E3.dbo.E3_DeleteJobTemplate ";
									break;
								default:
									break;
							}
							break;
						case TransData.Setup:
							switch (lQueryDataId)
							{
								case 1:		// SetupType.AccountExtension
									bstrSpName = "E3.dbo.E3_DeleteAccountExtension ";
									break;
								case 3:		// SetupType.Folder
									bstrSpName = "E3.dbo.E3_DeleteFolder ";
									break;
								case 4:		// SetupType.GroupRight
									bstrSpName = "E3.dbo.E3_DeleteGroupRight ";
									break;
								case 5:		// SetupType.JobServer
									bstrSpName = "E3.dbo.E3_DeleteJobServer ";
									break;
								case 7:		// SetupType.Operator
									bstrSpName = "E3.dbo.E3_DeleteOperator ";
									break;
								case 9:		// SetupType.OperatorGroup
									bstrSpName = "E3.dbo.E3_DeleteOperatorGroup ";
									break;
								case 12:	// SetupType.Customer
									bstrSpName = "E3.dbo.E3_DeleteCustomer ";
									break;
								case 14:	// SetupType.UserGroup
									bstrSpName = "E3.dbo.E3_DeleteUserGroup ";
									break;
								case 15:	// SetupType.CommServer
									bstrSpName = "E3.dbo.E3_DeleteCommServer ";
									break;
								default:
									break;
							}
							break;
						default:
							break;
					}
				} // TransDataAction.Delete
				
			}
			catch (Exception e)
			{
				// Any exception is logged and whatever name had been set so far is returned
				// instead of throwing.
				DumpException(e, bstrSpName, "", "RetrieveStoredProcedureName", new object[]{lQueryDataId, lQueryDataType, lQueryAction});
			}
			return bstrSpName;
		}
		
		/// <summary>
		/// Chooses the panel property procedure from the runtime type of the value: bool, DateTime,
		/// float or double, the short, ushort, int and uint integer types, null, DBNull or string,
		/// and byte. Any other type, such as long, decimal or sbyte, throws.
		/// </summary>
		private string GetPanelPropertySPName(object varPropVal)
		{
			string bstrSpName="";
			// The is checks are false for null, so null falls through to its own branch below
			// instead of reaching the GetType call in the else branch.
			if( varPropVal is bool )
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropBoolean ";
			}
			else if( varPropVal is DateTime )
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropDateTime ";
			}
			else if( varPropVal is float)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropFloat ";
			}
			else if( varPropVal is double)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropFloat ";
			}
			else if( varPropVal is short)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if( varPropVal is ushort)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if( varPropVal is Int32)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if( varPropVal is uint/*ui4*/)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if( null == varPropVal )
			{
				// Null and DBNull are sent to the string procedure, where VariantValToString turns
				// them into an empty string.
				bstrSpName = "E3.dbo.E3_SetPanelPropString ";
			}
			else if( varPropVal == System.DBNull.Value )
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropString ";
			}
			else if( varPropVal is System.DBNull )
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropString ";
			}
			else if( varPropVal is string)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropString ";
			}
			else if( varPropVal is byte)
			{
				bstrSpName = "E3.dbo.E3_SetPanelPropUByte ";
			}
			else
			{
				//Error
				throw new Exception(string.Format("GetPanelPropertySPName() Unhandled variant type : VT={0}",
					varPropVal.GetType().FullName));
			}
			// The name is returned trimmed, without the trailing space the literals carry.
			bstrSpName = bstrSpName.Trim();
			return bstrSpName;
		}
		
		/// <summary>
		/// Builds a text call to the panel property procedure with four quoted arguments; only the
		/// value has its single quotes doubled, so the other three must not contain quotes.
		/// </summary>
		private string CreatePanelPropertyQuery(object varPanelID,
			object varPropStringID, object varPropValueType, object varPropVal)
		{
			string bstrSpName="";

			// The procedure name comes back trimmed, so the space before the first quote is added
			// here.
			string query = GetPanelPropertySPName(varPropVal) + " '";
			query += VariantValToString(varPanelID);
			query += "', '";
			query += VariantValToString(varPropStringID);
			query += "', '";
			query += VariantValToString(varPropValueType);
			query += "', '";
			bstrSpName = VariantValToString(varPropVal);
			query += bstrSpName.Replace("'", "''");
			query += "' ";
			
			return query;

		} // private CreatePanelPropertyQuery(bstrQuery)
		
		/// <summary>
		/// Same type dispatch as GetPanelPropertySPName but for the sub-device property procedures;
		/// unsupported types throw the same way.
		/// </summary>
		private string GetSubDevicePropertySPName(object varPropVal)
		{
			string bstrSpName="";
			if( varPropVal is bool )
			{
				bstrSpName = "E3.dbo.E3_SetModPropBoolean ";
			}
			else if( varPropVal is DateTime )
			{
				bstrSpName = "E3.dbo.E3_SetModPropDateTime ";
			}
			else if( varPropVal is float)
			{
				bstrSpName = "E3.dbo.E3_SetModPropFloat ";
			}
			else if( varPropVal is double)
			{
				bstrSpName = "E3.dbo.E3_SetModPropFloat ";
			}
			else if( varPropVal is short)
			{
				bstrSpName = "E3.dbo.E3_SetModPropInt ";
			}
			else if( varPropVal is ushort)
			{
				bstrSpName = "E3.dbo.E3_SetModPropInt ";
			}
			else if( varPropVal is Int32)
			{
				bstrSpName = "E3.dbo.E3_SetModPropInt ";
			}
			else if( varPropVal is uint/*ui4*/)
			{
				bstrSpName = "E3.dbo.E3_SetModPropInt ";
			}
			else if( null == varPropVal )
			{
				bstrSpName = "E3.dbo.E3_SetModPropString ";
			}
			else if( varPropVal == System.DBNull.Value )
			{
				bstrSpName = "E3.dbo.E3_SetModPropString ";
			}
			else if( varPropVal is System.DBNull )
			{
				bstrSpName = "E3.dbo.E3_SetModPropString ";
			}
			else if( varPropVal is string)
			{
				bstrSpName = "E3.dbo.E3_SetModPropString ";
			}
			else if( varPropVal is byte)
			{
				bstrSpName = "E3.dbo.E3_SetModPropUByte ";
			}
			else
			{
				//Error
				throw new Exception(string.Format("GetSubDevicePropertySPName() Unhandled variant type : VT={0}",
					varPropVal.GetType().FullName));
			}
			bstrSpName = bstrSpName.Trim();
			return bstrSpName;
		}
		/// <summary>
		/// Builds a text call to a sub-device property procedure: panel id, property id, module
		/// type id and property type, then an unset fifth argument, then the value with its quotes
		/// doubled.
		/// </summary>
		private string CreateSubDevicePropertyQuery(object varPanelID,
			object varPropStringID, object varPropValueType, object varPropVal, object varModuleTypeID)
		{
			string bstrSpName="";
			string strValue = "";
			
			string query = GetSubDevicePropertySPName(varPropVal);
			bstrSpName = query;
			bstrSpName += " '";
			bstrSpName += VariantValToString(varPanelID);
			bstrSpName += "', '";
			bstrSpName += VariantValToString(varPropStringID);
			bstrSpName += "', '";
			bstrSpName += VariantValToString(varModuleTypeID);
			bstrSpName += "', '";
			bstrSpName += VariantValToString(varPropValueType);
			if(query == "E3.dbo.E3_SetModPropString ")
			{
				bstrSpName += "', NULL, N'";
			}
			else
			{
				bstrSpName += "', NULL, '";
			}
			strValue = VariantValToString(varPropVal);
			strValue = strValue.Replace("'", "''");
			bstrSpName += strValue;
			bstrSpName +=  "' ";
			
			return bstrSpName;

		} // private CreateSubDevicePropertyQuery(bstrQuery)

		/// <summary>
		/// Converts a value to the text form used for string properties: booleans become "1" or
		/// "0", numbers and dates use their ToString results under the current culture, and null or
		/// DBNull become an empty string. Any other type throws with the value in the message.
		/// </summary>
		private string VariantValToString(object varPropVal)
		{
			// Example: true gives "1", 3.5f gives the float's ToString text, and DBNull.Value
			// gives "".
			if( varPropVal is bool )
			{
				if(!((bool)varPropVal))
				{
					return "0";
				}
				return "1";
			}
			if( varPropVal is DateTime )
			{
				return varPropVal.ToString();
			}
			if( varPropVal is float)
			{
				return varPropVal.ToString();
			}
			if( varPropVal is double)
			{
				return varPropVal.ToString();
			}
			if( varPropVal is int || varPropVal is uint)
			{
				return varPropVal.ToString();
			}
			if( varPropVal is short || varPropVal is ushort)
			{
				return varPropVal.ToString();
			}
			if( varPropVal is string)
			{
				return varPropVal.ToString();
			}
			if( varPropVal is byte || varPropVal is sbyte)
			{
				return varPropVal.ToString();
			}
			// The null and DBNull checks come after the type tests, because is returns false for
			// null and no earlier branch can match it.
			if( null == varPropVal )
			{
				return "";
			}
			if( varPropVal == System.DBNull.Value )
			{
				return "";
			}
			if( varPropVal is System.DBNull )
			{
				return "";
			}
			throw new Exception(string.Format("Unhandled variant type : VT={0}",
				varPropVal));

		}
		#endregion

		#region debugging/logs

		/// <summary>
		/// Read once in the constructor from the registry; when false DumpData returns at once.
		/// </summary>
		private bool m_bShouldDumpData = false;
		/// <summary>
		/// Read once in the constructor; when false both DumpQuery overloads write nothing.
		/// </summary>
		private bool m_bShouldLogQueries= false;
		private void DumpData(string fileName, params object[] sData)
		{
			if(!m_bShouldDumpData) return;
		}

		/// <summary>
		/// Writes a query entry only when query logging is on, rotating the log first once it
		/// reaches 10 MB.
		/// </summary>
		private void DumpQuery(string bstrQuery, string bstrConnection, string bstrCaller, 
			string bstrErrorDesc) 
		{
			if(!m_bShouldLogQueries) return;
			EnsureFileSize(m_bstrDBAccessLog, 10485760 /*10Mb*/);	
			XmlDump.DumpQuery(m_bstrDBAccessLog, bstrQuery, bstrConnection, bstrCaller, bstrErrorDesc);
		}
		/// <summary>
		/// Variant that also records the parameter values; callers use it to see what a procedure
		/// received.
		/// </summary>
		protected void DumpQuery(string spName, string bstrConnection, string bstrCaller, 
			string bstrErrorDesc, params object[] sData)
		{
			if(!m_bShouldLogQueries) return;
			EnsureFileSize(m_bstrDBAccessLog, 10485760 /*10Mb*/ );	
			XmlDump.DumpQuery(m_bstrDBAccessLog, spName, bstrConnection, bstrCaller, bstrErrorDesc, sData);
		}

		/// <summary>
		/// Writes a message to the error log in the exception format, passing an exception built
		/// from the message as the query text.
		/// </summary>
		private void Trace(string message) 
		{
			EnsureFileSize(m_bstrErrorLog, 1048576/*1mb*/);	
			XmlDump.DumpException(m_bstrErrorLog, new Exception("Trace"), new Exception(message).ToString(),  "Trace", "");
		}
		/// <summary>
		/// Always writes, whatever the logging flags say, so errors are recorded even when query
		/// logging is off.
		/// </summary>
		private void DumpException(Exception e, string bstrQuery, string bstrConnection, 
			string bstrCaller) 
		{
			EnsureFileSize(m_bstrErrorLog, 1048576/*1mb*/);	
			XmlDump.DumpException(m_bstrErrorLog, e, bstrQuery, bstrConnection, bstrCaller);
		}
		/// <summary>
		/// Same as the overload above but with the parameter values that were being sent when the
		/// error happened.
		/// </summary>
		protected void DumpException(Exception e, string spName, string bstrConnection, 
			string bstrCaller, params object[] sData)
		{
			EnsureFileSize(m_bstrErrorLog, 1048576/*1mb*/);	
			XmlDump.DumpException(m_bstrErrorLog, e, spName, bstrConnection, bstrCaller, sData);
		}

		/// <summary>
		/// Moves a log aside once it reaches maxSize so the next write starts a new file. The
		/// backup name keeps the full file name and adds the extension again; for example
		/// DBACCESS_LOG.xml becomes DBACCESS_LOG.xml_Backup.xml.
		/// </summary>
		private void EnsureFileSize(string path, long maxSize)
		{
			if(File.Exists(path))
			{
				FileInfo file = new FileInfo(path);
				if(file.Length >= maxSize)//if file size exceeds upper limit
				{
					string newName = Path.Combine(file.DirectoryName, (file.Name + "_Backup" + file.Extension));
					// File.Move fails when the target exists, so the previous backup is deleted
					// first; only one backup generation is kept.
					if(File.Exists(newName))
					{
						File.Delete(newName);
					}
					File.Move(path, newName);
				}
			}
		}
		
		/// <summary>
		/// Returns true only when the DumpData value under the job server registry key is a DWORD
		/// equal to 1; a missing key or value, or a value of another type, gives false.
		/// </summary>
		private bool ShouldDumpData()
		{
			//Check for registry on local machine here
			RegistryKey rKey;
			rKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\TorriTec\EDJobServer", false);
			if (rKey != null)
			{
				//check "DumpData" value in registry
				try
				{
					// A non-DWORD value makes the unboxing cast throw, and the empty catch below
					// turns that into false.
					Int32 dataToDump = (Int32) rKey.GetValue("DumpData", 0);
					//Make sure it is 1 then only dump data
					if(dataToDump==1)
					{
						return true;
					}
				}
				catch(Exception ){}
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the LogQueries value under the database access registry key is a
		/// DWORD equal to 1; every other case gives false.
		/// </summary>
		private bool ShouldLogQueries()
		{
			//Check for registry on local machine here
			RegistryKey rKey;
			rKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise\DBAccess", false);
			if (rKey != null)
			{
				//check "LogQueries" value in registry
				try
				{
					Int32 logQuery = (Int32) rKey.GetValue("LogQueries", 0);
					//Make sure it is 1 then only log queries
					if(logQuery==1)
					{
						return true;
					}
				}
				catch(Exception ){}
			}
			return false;
		}
		#endregion

		#region TAM

		/// <summary>
		/// Runs the TAM Get procedure for operations[0] only and returns its data set; the
		/// remaining operations are not read.
		/// </summary>
		public DataSet GetTAMData(string scConnect, TAMOperation[] operations)
		{
			IDbConnection cn = null;
			cn=m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			string bstrSpName = "";
			cn.Open();
			DataSet ds= null;
			try
			{
				//Operation[0] doesnt have pkid Other all operations should have T1MInventoryID field situated at first place
				bstrSpName = RetrieveStoredProcedureName((int)operations[0].TAMOptionType, TransData.TAM, TransDataAction.Get);
				bstrSpName = bstrSpName.Trim();
				DumpQuery(bstrSpName, scConnect, "GetTAMData", "", operations[0].GetParameters());
				try
				{
					IDataParameter[] parameters= GetParameters(cn, bstrSpName, operations[0].GetParameters());
					ds = m_adoHelper.ExecuteDataset(cn, bstrSpName, parameters);
					// The output value is converted but not stored, so the returned data set is
					// the only result.
					if (parameters.Length > 0) // should at least be the return value
					{
						// The last one should be the return value
						if(parameters[parameters.Length -1].Direction == ParameterDirection.Output ||
							parameters[parameters.Length -1].Direction == ParameterDirection.InputOutput)
						{
							Convert.ToInt32(parameters[parameters.Length -1].Value);
						}
					}
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "GetTAMData", operations[0].GetParameters());
					throw e;
				}
			}
			catch(Exception )
			{
				throw;
			}
			finally
			{
				if(cn!=null)
				{
					cn.Close();
				}
			}
			// Return the number of rows updated.
			return ds;
		}

		/// <summary>
		/// Runs the TAM Add procedure for operations[0] and returns the value of its last parameter
		/// when that parameter is an output parameter.
		/// </summary>
		public int AddTAMData(string scConnect, TAMOperation[] operations)
		{
			// Stays -1 when the procedure has no output parameter at the end of its list.
			int iRet = -1;
			IDbConnection cn = null;
			string bstrSpName = "";
			cn=m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			cn.Open();
			try
			{
				//Operation[0] doesnt have pkid Other all operations should have T1MInventoryID field situated at first place
				bstrSpName = RetrieveStoredProcedureName((int)operations[0].TAMOptionType, TransData.TAM, TransDataAction.Add);
				bstrSpName = bstrSpName.Trim();

				IDataParameter[] parameters= GetParameters(cn, bstrSpName, operations[0].GetParameters());
				m_adoHelper.ExecuteDataset(cn, bstrSpName, parameters);
				if (parameters.Length > 0) // should at least be the return value
				{
					// The last one should be the return value
					if(parameters[parameters.Length -1].Direction == ParameterDirection.Output ||
						parameters[parameters.Length -1].Direction == ParameterDirection.InputOutput)
					{
						iRet = Convert.ToInt32(parameters[parameters.Length -1].Value);
					}
				}
			}
			catch(Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "UpdateTAMData", operations[0].GetParameters());
				throw e;
			}
			finally
			{
				if(cn!=null)
				{
					cn.Close();
				}
			}
			// Return the number of rows inserted..
			return iRet;
		}

		/// <summary>
		/// Runs the TAM Change procedure for operations[0] with its raw values and returns the
		/// affected-row count; a failure is logged twice, once by each handler.
		/// </summary>
		public int UpdateTAMData(string scConnect, TAMOperation[] operations)
		{
			int iRet = 0;
			string bstrSpName = "";
			IDbConnection cn=m_adoHelper.GetConnection(GetConnectionString(scConnect, false));
			//To Speed-up things on E3 and EDS side
			//Right after inserting new account info, We connect back to E3 for registry settings(Every time)
			cn.Open();
			try
			{
				//Operation[0] doesnt have pkid Other all operations should have T1MInventoryID field situated at first place
				bstrSpName = RetrieveStoredProcedureName((int)operations[0].TAMOptionType, TransData.TAM, TransDataAction.Change);
				bstrSpName = bstrSpName.Trim();
				DumpQuery(bstrSpName, scConnect, "UpdateTAMData", "", operations[0].GetParameters());
				try
				{
					iRet=m_adoHelper.ExecuteNonQuery(cn, bstrSpName, operations[0].GetParameters()); 
				}
				catch (Exception e)
				{
					DumpException(e, bstrSpName, scConnect, "UpdateTAMData", operations[0].GetParameters());
					throw;
				}
			}
			catch(Exception e)
			{
				DumpException(e, bstrSpName, scConnect, "UpdateTAMData", operations[0].GetParameters());
				throw e;
			}
			finally
			{
				cn.Close();
			}
			// Return the number of rows updated.
			return iRet;
		}

		/// <summary>
		/// Sets one status column of the TAM account linked to a MAC address; nType 1 to 4 picks
		/// the column, and both the status and the address are bound as parameters.
		/// </summary>
		public int UpdateTAMAccountStatus(string scConnect, string strMacAddress, int nStatus, int nType)
		{
			string strField = "";
			// Any nType outside 1 to 4 leaves the column name empty when it is formatted into the
			// statement.
			switch(nType)
			{
				case 1:
					strField = "TAMSMSStatus";
					break;
				case 2:
					strField = "EDSSMSStatus";
					break;
				case 3:
					strField = "TAMTCPStatus";
					break;
				case 4:
					strField = "EDSTCPStatus";
					break;
			}

			// The {0} placeholder is filled with the column name after the parameters are
			// prepared, because a column name cannot be bound as a parameter.
			string strSqlStmt = "UPDATE tbl_TAM_Account SET {0} = @status WHERE T1M_InventoryID = ";
			strSqlStmt += "(SELECT T1M_InventoryID FROM tbl_TAM_T1M_Inventory WHERE MACAddress = @macaddr)";
			IDataParameter[] parameters = m_adoHelper.PrepareParameters(new string[] {"status", "macaddr"}, new object[] {nStatus, strMacAddress});
			strSqlStmt = string.Format(strSqlStmt, strField);
			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "UpdateTAMAccountStatus", new object[]{strMacAddress});
				throw e;
			}
		}

		/// <summary>
		/// Sets the activation status of the inventory row with the given MAC address and returns
		/// the affected-row count.
		/// </summary>
		public int UpdateTAMActivationStatus(string scConnect, string strMacAddress, int nStatus)
		{
			IDataParameter[] parameters = m_adoHelper.PrepareParameters(new string[] {"actstat", "macaddr"}, new object[] {nStatus, strMacAddress});
			string strSqlStmt = "UPDATE tbl_TAM_T1M_Inventory SET T1MActivationStatus = @actstat WHERE MACAddress = @macaddr";
			try
			{
				return m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt, parameters);
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "UpdateTAMActivationStatus", new object[]{strMacAddress});
				throw e;
			}
		}

		/// <summary>
		/// Returns the TAM account rows for one inventory id; the integer is appended to the query
		/// text.
		/// </summary>
		public DataSet GetCentralStationValues(string scConnect, int nInventoryID)
		{
			string strSqlStmt = "";
			try
			{
				strSqlStmt += "SELECT * FROM tbl_TAM_Account WHERE T1M_InventoryID = ";
				strSqlStmt += nInventoryID;
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt); 
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "GetTAMAccount");
				throw;
			}
		}
		/// <summary>
		/// Deletes one inventory row by id and returns the affected-row count.
		/// </summary>
		public int DeleteT1M(string scConnect, int nT1MInventoryID)
		{
			int iRet = 0;
			string strSqlStmt = "";
			strSqlStmt = "DELETE FROM E3.dbo.tbl_TAM_T1M_Inventory WHERE T1M_InventoryID = " + nT1MInventoryID;
			try
			{
				iRet = m_adoHelper.ExecuteNonQuery(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt);
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "DeleteT1M");
				throw e;
			}
			return iRet;
		}
		/// <summary>
		/// Returns the id and name of every configured TAM group.
		/// </summary>
		public DataSet GetTAMGroups(string scConnect)
		{
			string strSqlStmt = "";
			try
			{
				strSqlStmt += "SELECT GroupID,GroupName FROM tbl_TAM_Configurations";
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt); 
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "GetTAMGroups");
				throw e;
			}
		}
		public DataSet GetTAMServiceProviderList(string scConnect)
		{
			string strSqlStmt = "";
			try
			{
				strSqlStmt += "SELECT * FROM tbl_TAM_Service_Provider_Master";
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt); 
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "GetTAMServiceProviderList");
				throw e;
			}
		}

		/// <summary>
		/// Returns the group row for one group id, with the integer concatenated into the query.
		/// </summary>
		public DataSet GetTAMGroup(string scConnect, int nGroupID)
		{
			string strSqlStmt = "";
			try
			{
				strSqlStmt = "select * from tbl_TAM_Groups where GroupId = " +  nGroupID;
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt); 
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "GetTAMGroups");
				throw e;
			}
		}
		/// <summary>
		/// Returns only groups that also have a configuration row, through an inner join on
		/// GroupID.
		/// </summary>
		public DataSet GetConfiguredTAMGroups(string scConnect)
		{
			string strSqlStmt = "";
			try
			{
				strSqlStmt += "select grp.GroupID,GroupName,Description,IsDefault ";
				strSqlStmt += " from tbl_TAM_Configurations conf, tbl_TAM_Groups grp ";
				strSqlStmt += " where conf.GroupID = grp.GroupID ";
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt); 
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "GetTAMGroups");
				throw e;
			}
		}
		/// <summary>
		/// Returns the configuration rows for one group id, the same query as GetTAMConfig with its
		/// own caller name in the error log.
		/// </summary>
		public DataSet GetTAMConfig_Group(string scConnect, int nGroupID)
		{
			string strSqlStmt = "";
			try
			{
				strSqlStmt = "select * from tbl_TAM_Configurations where GroupId = " +  nGroupID;
				return m_adoHelper.ExecuteDataset(GetConnectionString(scConnect, false), CommandType.Text, strSqlStmt); 
			}
			catch (Exception e)
			{
				DumpException(e, strSqlStmt, scConnect, "GetTAMConfig_Group");
				throw e;
			}
		}

		#endregion TAM
	}
}
