/*
 * Queues SQL statement texts and runs them in order against a destination database over one OLE DB
 * connection, reporting progress to the main form. CreatePanelPropertyQuery builds a call to one
 * of the E3 panel-property stored procedures, chosen by the runtime type of the value.
 * VariantValToString renders each argument as text inside single quotes. SetMainForm must be
 * called before Execute, which calls ResetProgress on the form directly; IncrementProgressBar
 * itself does nothing while no form is set.
 */
using System;
using System.Collections.Specialized;
using GotDotNet.ApplicationBlocks.Data;
using System.Data;
using System.Globalization;

namespace Upgrade2E3
{
	public class ChangePanelCache
	{
		private StringCollection sSqlQueries = new StringCollection();
		private frmMain m_mainForm;

		public ChangePanelCache()
		{
			//Do nothing
		}
		public void SetMainForm(frmMain  mainForm)
		{
			m_mainForm = mainForm;
		}

		public void IncrementProgressBar()
		{
			if(m_mainForm != null)
				m_mainForm.IncrementProgressBar();
		}

		public void Execute(string destinationConnStr)
		{
			// The progress range is the queue length, and one step is taken for each statement.
			m_mainForm.ResetProgress(sSqlQueries.Count, "Saving");
			AdoHelper db = new OleDb();
			IDbConnection conn = db.GetConnection(destinationConnStr);            
			conn.Open();
			// No transaction is opened, so statements that ran before a failing one stay applied.
			// The exception propagates once finally has closed the connection.
			try
			{
				for(int i=0; i<sSqlQueries.Count; ++i)
				{
					IncrementProgressBar();
					db.ExecuteNonQuery(conn,CommandType.Text, sSqlQueries[i]);
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				conn.Close();
			}		
		}

		/// <summary>
		/// Example: a Boolean true with panel 5, property "X" and type 2 yields
		/// E3_SetPanelPropBoolean followed by '5', 'X', '2', '1'. Null, DBNull and strings all go
		/// to the string procedure, and Single and Double share the float one.
		/// </summary>
		private string CreatePanelPropertyQuery( object varPanelID, object varPropStringID, object varPropValueType, object varPropVal )
		{
			string sqlQuery = "";
			if(varPropVal is System.Boolean)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropBoolean ";
			}
			else if(varPropVal is System.DateTime)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropDateTime ";
			}
			else if(varPropVal is System.Single)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropFloat ";
			}
			else if(varPropVal is System.Double)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropFloat ";
			}
			else if(varPropVal is System.Int16)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if(varPropVal is System.UInt16)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if(varPropVal is System.Int32)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if(varPropVal is System.UInt32)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropInt ";
			}
			else if(varPropVal == null)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropString ";
			}
			else if(varPropVal==System.DBNull.Value)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropString ";
			}
			else if(varPropVal is System.DBNull)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropString ";
			}
			else if(varPropVal is System.String)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropString ";
			}
			else if(varPropVal is System.Byte)
			{
				sqlQuery = "E3.dbo.E3_SetPanelPropUByte ";
			}
			else
			{
				// Null values were matched earlier, so GetType here only sees a non-null value,
				// such as a Decimal or an SByte.
				throw new Exception(String.Format("Unhandled variant type : PanelID={0}, PropID={1}, VT={2}", varPanelID, varPropStringID, varPropVal.GetType().FullName));

			}
			sqlQuery += " '" + VariantValToString( varPanelID ) + "', '" +  VariantValToString( varPropStringID )  + "', '" + VariantValToString( varPropValueType ) + "', '" + VariantValToString( varPropVal ) + "' ";

			return sqlQuery;
		}

		/// <summary>
		/// Only strings have single quotes doubled; dates and decimals are formatted with the
		/// invariant culture, so they do not depend on machine settings.
		/// </summary>
		private string VariantValToString( object varPropVal )
		{
			if(varPropVal is System.Boolean)
			{
				return ((bool)varPropVal == false) ? "0" : "1";
			}
			else if(varPropVal is System.DateTime)
			{
				// Year-month-day with a literal T, a 24-hour clock and milliseconds kept.
				return ((DateTime)varPropVal).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
			}
			else if(varPropVal is System.Single)
			{
				return ((float)varPropVal).ToString(CultureInfo.InvariantCulture);
			}
			else if(varPropVal is System.Double)
			{
				return ((double)varPropVal).ToString(CultureInfo.InvariantCulture);
			}
			else if(varPropVal is System.Int32 || varPropVal is System.UInt32)
			{
				return varPropVal.ToString();
			}
			else if(varPropVal is System.Int16 || varPropVal is System.UInt16)
			{
				return varPropVal.ToString();
			}
			else if(varPropVal is System.String)
			{
				return varPropVal.ToString().Replace("'", "''");
			}
			else if(varPropVal is System.Byte || varPropVal is System.SByte)
			{
				return varPropVal.ToString();
			}
			else if(varPropVal == null)
			{
				return "";
			}
			else if(varPropVal==System.DBNull.Value)
			{
				return "";
			}
			else if(varPropVal is System.DBNull)
			{
				return "";
			}
			throw new Exception(String.Format("Unhandled variant type : VT={0}", varPropVal ));
		}
	}
}
