/*
 * Implements a pooled COM+ serviced component whose ChangePanel method takes a SAFEARRAY passed as
 * an object, copies it into a zero-based object array, decodes it into either a batch of
 * PanelOperation objects or one operation with its properties, and hands the work to
 * E3TransServer. On success the by-reference argument is replaced with a 1x1 array holding the
 * panel key. On failure the exception is written to an XML log, with password keys stripped from
 * the connection string, and then rethrown. The serializable operation classes below carry an
 * option type plus an ordered parameter list.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

namespace BridaFen.Enterprise.Downloader.Server
{
	/// <summary>
	/// The pool holds between 2 and 20 instances, so per-instance state such as the log path field
	/// is shared by successive callers of the same pooled object.
	/// </summary>
	[ObjectPooling(Enabled=true, MinPoolSize=2, MaxPoolSize=20),JustInTimeActivation(true),Transaction(TransactionOption.Supported),ClassInterface(ClassInterfaceType.None),ComVisible(true),Guid("73807D2E-1079-457d-880D-DD374473C232")]
	public class SafeArrayTransServer : ServicedComponent, ISafeArrayTransServer
	{
		private string m_bstrErrorLog = @"C:\ERRLOG_SATRANSERVER.xml";

		#region ISafeArrayTransServer Members

		public bool AddChangePanelOptions(string scConnect, PanelOptionType icOptionType, object inData)
		{
			return false;
		}

		public bool AddNewPanel(string scConnect, ref object sData)
		{
			return false;
		}

		public bool AddPanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, object inData)
		{
			return false;
		}

		public bool ChangePanel(string scConnect, ref object sData)
		{
			try 
			{
				// COM arrays may use lower bounds other than zero, so each dimension's length is
				// taken as upper minus lower plus one and a new zero-based array of that shape is
				// built.
				int[] dimensionLengths = new int[((System.Array) sData).Rank];
				for (int i = 0; i < dimensionLengths.Length; i++) 
				{
					dimensionLengths[i] = ((System.Array) sData).GetUpperBound(i) - ((System.Array) sData).GetLowerBound(i) + 1;
				}
				System.Array dataArray = Array.CreateInstance(typeof(object), dimensionLengths);
				// Array.Copy walks both arrays in row-major order by total element count, so this
				// only rebases the indices and keeps every element in the same relative position.
				Array.Copy((System.Array) sData, dataArray, ((System.Array) sData).Length);

				// A 2-D array is a batch: row 0 holds each operation's option type as an int and
				// row 1 holds that operation's parameter array, one column per operation, so a 2x3
				// input yields three PanelOperation objects.
				if (dataArray.Rank == 2) 
				{
					PanelOperation[] panelOperations = new PanelOperation[dataArray.GetUpperBound(1) + 1];
					for (int i = 0; i < dataArray.GetUpperBound(1) + 1; i++) 
					{
						PanelOptionType panelType = (PanelOptionType) (int) dataArray.GetValue(0, i);
						panelOperations[i] = new PanelOperation(panelType);
						System.Array paramArray = (System.Array) dataArray.GetValue(1, i);
						for (int j = 0; j < paramArray.GetUpperBound(0) + 1; j++) 
						{
							panelOperations[i].AddParameter(paramArray.GetValue(j));
						}
					}

					E3TransServer e3Server = new E3TransServer();
					// The batch call returns the panel id that is sent back to the caller.
					int panelID = e3Server.ChangePanel(scConnect, panelOperations); //CHANGE PANEL (multiple ops)
					object[,] returnObj = new object[1,1];
					returnObj[0,0] = panelID;
					// The caller's array is replaced outright with a 1x1 result, so the input data
					// is no longer reachable through sData after a successful call.
					sData = null;
					sData = returnObj;
				}
				else 
				{
					//1 operation format
					ChangePanelProperty[] props = new ChangePanelProperty[0];
					// In the one-dimensional format, element 0 is the option type and element 1 is
					// the panel primary key, and both are unboxed as int.
					PanelOptionType opType = (PanelOptionType) (int) dataArray.GetValue(0);
					int iPanelPK = (int) dataArray.GetValue(1);
					Array propArray = new object[0];
					// A third element is optional; when present it must be a 2-D property grid
					// whose rows are property id, data type and value, one column per property.
					if (dataArray.GetUpperBound(0) >= 2) 
					{
						propArray = null;
						propArray = (System.Array) dataArray.GetValue(2);
						if (propArray.Rank != 2) 
						{
							throw new Exception("Incorrect property query format.  Must be 2 dimensions.");
						}
						props = new ChangePanelProperty[propArray.GetUpperBound(1) + 1];
					}
					if (opType == PanelOptionType.SetProperties) 
					{
						// With no property grid, props stays empty and SetProperties is sent with
						// zero properties.
						for (int i = 0; i < props.Length; i++) 
						{
							props[i].PropertyID = (string) propArray.GetValue(0, i);
							props[i].PropertyType = (PanelDataType) (int) propArray.GetValue(1, i);
							props[i].Value = propArray.GetValue(2, i);
						}
						E3TransServer e3Server = new E3TransServer();
						e3Server.ChangePanel(scConnect, opType, iPanelPK, props); //CHANGE PANEL (single op)
					}
					else if (opType == PanelOptionType.UpdatePanelData) 
					{
						E3TransServer e3Server = new E3TransServer();
						// UpdatePanelData passes the whole flattened input, including the type and
						// key in elements 0 and 1, as its arguments.
						object[] opArgs = new object[dataArray.Length];
						for (int i = 0; i < dataArray.Length; i++) 
						{
							opArgs[i] = dataArray.GetValue(i);		
						}
						e3Server.ChangePanel(scConnect, opType, opArgs);
					}
					// For option types other than the two handled above, no server call is made,
					// but the panel key is still returned.
					object[,] returnObj = new object[1,1];
					returnObj[0,0] = iPanelPK;
					sData = null;
					sData = returnObj;
				}
				return true;
			} //end try
			catch(Exception e) 
			{
				DumpException(e, e.ToString(), MaskConnection(scConnect), "SafeArrayTransServer.ChangePanel");
				// The exception is rethrown after logging, so this method never reports failure by
				// returning false.
				throw;
			}
		}

		public bool ChangePanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, object inData)
		{
			return false;
		}

		public bool DeletePanelFully(string scConnect, PanelOptionType icOptionType, int lPKID)
		{
			return false;
		}

		public bool DeletePanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, object inData)
		{
			return false;
		}

		public bool GetJobHistoryData(string scConnect, int lJobHistID, int iDataType, ref object sData)
		{
			return false;
		}

		public bool GetJobHistPropData(string scConnect, int lPanelID, string PropertyName, int iDataType, ref object sData)
		{
			return false;
		}

		public bool GetPanel(string scConnect, int lPKID, ref object sData)
		{
			return false;
		}

		public bool GetPanelMultiValueOptions(string scConnect, PanelOptionType icOptionType, ref object sData)
		{
			return false;
		}

		public bool GetPanelOptions(string scConnect, PanelOptionType icOptionType, ref object sData)
		{
			return false;
		}

		public bool GetPanelUpload(string scConnect, string scPanelAccount, int lAccountExtID, ref object sData)
		{
			return false;
		}

		public bool GetPanelWithDataType(string scConnect, int lPKID, PanelDataType lDataType, ref object sData)
		{
			return false;
		}

		public bool GetParameters(string scConnect, ParamType icParamType, ref object sData)
		{
			return false;
		}

		public bool JobAdd(string scConnect, JobOptionType icJobType, ref object sData)
		{
			return false;
		}

		public bool JobChange(string scConnect, JobOptionType icJobType, ref object sData)
		{
			return false;
		}

		public bool JobDelete(string scConnect, JobOptionType icJobType, object inData)
		{
			return false;
		}

		public bool JobGet(string scConnect, JobOptionType icJobType, ref object sData)
		{
			return false;
		}

		private void Trace(string message) 
		{
			// The message is wrapped in a throwaway exception so that its ToString text fills the
			// query slot of the shared XML log format.
			XmlDump.DumpException(m_bstrErrorLog, new Exception("Trace"), new Exception(message).ToString(), "Trace", ""); 
		}
		private void DumpException(Exception e, string bstrQuery, string bstrConnection, string bstrCaller)
		{
			XmlDump.DumpException(m_bstrErrorLog, e, bstrQuery, bstrConnection, bstrCaller);
		}

		private void DumpException(Exception e, string spName, string bstrConnection, string bstrCaller, params object[] sData) 
		{
			XmlDump.DumpException(m_bstrErrorLog, e, spName, bstrConnection, bstrCaller, sData);
		}

		private static string MaskConnection(string connection)
		{
			try
			{
				// DbConnectionStringBuilder parses the string into keys, and Remove does nothing
				// when a key is absent, so both spellings can be removed unconditionally.
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = connection;
				builder.Remove("Password");
				builder.Remove("Pwd");
				return builder.ConnectionString;
			}
			catch (ArgumentException)
			{
				// A string that cannot be parsed raises ArgumentException and is logged as empty
				// rather than unmasked.
				return "";
			}
		}

		private object[,] FillArray(DataSet ds)
		{
			object[,] result = null;
			// Only the first table's row count is checked, so a data set whose first table is
			// empty gives the placeholder result even if later tables have rows.
			if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
			{
				if (ds.Tables.Count == 1) result = FillArray(ds.Tables[0]);
				else
				{
					// With several tables, the result is a 1xN array whose cells each hold that
					// table's own 2-D array.
					result = new object[1, ds.Tables.Count];
					for (int i=0; i < ds.Tables.Count; i++)
					{
						result[0, i] = FillArray(ds.Tables[i]);
					}
				}
			}
			else
			{
				// Empty or missing data is signalled by a 1x1 array holding an empty string
				// instead of null.
				result = new object[1,1];
				result[0,0] = "";
			}
			return result;
		}

		private object[,] FillArray(DataTable dt)
		{
			object[,] result = null;
			int j;
			if ((dt != null) && (dt.Rows.Count > 0))
			{
				//loop
				int ln = dt.Rows.Count;
                // The layout is column-major, result[column, row], so 3 rows of 2 columns give a
                // [2,3] array.
                result = new object[dt.Columns.Count, ln];
				for (j = 0; j < dt.Rows.Count; j ++)
				{
					for (int k=0; k < dt.Columns.Count; k++)
					{
						if (dt.Rows[j].IsNull(k))
						{
							// Database nulls become empty strings.
							result[k, j] = "";
						}
						else
						{
							result[k, j] = dt.Rows[j][k];
						}
					}
				}    
			}
			else
			{
				result = new object[1,1];
				result[0,0] = "";
			}
			return result;
		}
	}

	#endregion

	#region Operation Classes for UI to Server Communication
	/// <summary>
	/// QueryOption class.  For server option execution.
	/// </summary>
	[Serializable]
	public class ServerOperation 
	{
		/// <summary>
		/// The list keeps parameters in the order they were added or inserted, and this order is
		/// the positional argument order the receiver reads.
		/// </summary>
		private System.Collections.ArrayList parameters = new ArrayList();
		
		public void AddParameter(object param) 
		{
			parameters.Add(param);
		}

		public void InsertParameter(int index, object param) 
		{
			parameters.Insert(index, param);
		}

		public void RemoveParameterAt(int index) 
		{
			parameters.RemoveAt(index);
		}

		public object[] GetParameters() 
		{
			// A new array is built on each call, so resizing it does not change the list, though
			// the parameter objects themselves are shared.
			object[] paramArray = new object[parameters.Count];
			for (int i = 0; i < parameters.Count; i++) 
			{
				paramArray[i] = parameters[i];
			}
			return paramArray;
		}
	}

	[Serializable]
	public class JobOperation : ServerOperation 
	{
		/// <summary>
		/// The option type is set only by the constructor and exposed read-only, so it cannot
		/// change after construction.
		/// </summary>
		private JobOptionType jobType;

		public JobOperation(JobOptionType jobOptionType) 
		{
			jobType = jobOptionType;
		}

		public JobOptionType JobOptionType 
		{
			get 
			{
				return jobType;
			}
		}
	}

	[Serializable]
	public class PanelOperation : ServerOperation 
	{
		private PanelOptionType panelType;

		public PanelOperation(PanelOptionType panelOptionType) 
		{
			panelType = panelOptionType;
		}

		public PanelOptionType PanelOptionType 
		{
			get 
			{
				return panelType;
			}
		}
	}

	[Serializable]
	public class TAMOperation : ServerOperation
	{
		private TAMOptionType tamType;
	
		public TAMOperation(TAMOptionType tamOptionType)
		{
			tamType = tamOptionType;
		}

		public TAMOptionType TAMOptionType 
		{
			get 
			{
				return tamType;
			}
		}
	}

	/// <summary>
	/// This class does not derive from ServerOperation; it keeps its own parameter list alongside a
	/// data kind and an action, and it has no remove method.
	/// </summary>
	[Serializable]
	public class TransDataOperation 
	{

		private TransData transData;
		private TransDataAction transDataAction;
		/// <summary>
		/// Parameters are kept in insertion order, as in ServerOperation.
		/// </summary>
		private System.Collections.ArrayList parameters = new ArrayList();

		public TransDataOperation(TransData transDataOption, TransDataAction transDataActionOption) 
		{
			transData = transDataOption;
			transDataAction = transDataActionOption;
		}

		public TransData TransData 
		{
			get 
			{
				return transData;
			}
		}

		public TransDataAction TransDataAction 
		{
			get 
			{
				return transDataAction;
			}
		}

		public void AddParameter(object param) 
		{
			parameters.Add(param);
		}

		public void InsertParameter(int index, object param) 
		{
			parameters.Insert(index, param);
		}

		public object[] GetParameters() 
		{
			object[] paramArray = new object[parameters.Count];
			for (int i = 0; i < parameters.Count; i++) 
			{
				paramArray[i] = parameters[i];
			}
			return paramArray;
		}


	}

	[Serializable]
	public class SetupOperation : ServerOperation 
	{
		/// <summary>
		/// The setup type is set only by the constructor and exposed read-only.
		/// </summary>
		private SetupType setupType;

		public SetupOperation(SetupType setupTypeOption) 
		{
			setupType = setupTypeOption;
		}

		public SetupType SetupType 
		{
			get 
			{
				return setupType;
			}
		}
	}
	#endregion
}
