/*
 * Reads an Excel workbook through the Jet OLE DB provider and runs a set of checks and queries
 * against one sheet of it. SelectedPath names the file. ValidateInputFile opens the connection and
 * stores the first sheet's name in m_MainTable, and every query method splices that name into its
 * FROM clause, so ValidateInputFile must run first. The query methods share one OleDbConnection
 * and reopen it when it is not open. Each catches any exception, shows a message box, then returns
 * false, null or an empty string.
 */
using System;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using System.Runtime.Remoting;
using System.Data;
using BridaFen.Enterprise.Downloader.Panels;
using Microsoft.VisualBasic;
using System.Data.OleDb;



namespace EDUI
{
    public   class GetDataFromExcel
    {

        /// <summary>
        /// Shared by every query method; Connect (on failure) and Disconnect set it to null.
        /// </summary>
        private System.Data.OleDb.OleDbConnection m_DataConn = new System.Data.OleDb.OleDbConnection();

        /// <summary>
        /// Backs SelectedPath; Connect uses it as the Data Source.
        /// </summary>
        private string m_SelectedPath = "";

        /// <summary>
        /// Backs ConnectionPath only; Connect never reads it.
        /// </summary>
        private string strDataPath;
        /// <summary>
        /// Sheet name from GetMainSheet, placed in brackets in each query's FROM clause; empty
        /// until ValidateInputFile has run.
        /// </summary>
        private string m_MainTable;
        
        //Initializes a New Instance of the GetDataFromExcel
        public GetDataFromExcel()
        {
        }

        //Initializes a New Instance of the GetDataFromExcel
        public GetDataFromExcel(string strDataPath)
        {
            SelectedPath =  strDataPath;
        }

        public bool Connect()
        {
            string strCon;

            #warning Security Review: This code allows for the dynamic construction of connection string. Please review the commands that construct the connection for security (SQL Injection) 
            // HDR=Yes makes the first row supply column names such as ACCOUNT and [PANEL TYPE];
            // IMEX=1 has Jet read mixed-type columns as text. Chr(34) wraps the extended
            // properties in double quotes so their semicolons are not parsed as separate keys.
            strCon  = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source= " + SelectedPath + ";Extended Properties=" + Strings.Chr(34) + "Excel 8.0;HDR=Yes;IMEX=1;" + Strings.Chr(34);
           
            try
            {
                m_DataConn.ConnectionString = strCon;
                m_DataConn.Open();
                return true;
            }
            catch (Exception ex)
            {
                // The exception is dropped and the field cleared, so the caller learns only that
                // the open failed.
                m_DataConn = null;
                return false;
            }
        }

        /// <summary>
        /// Opens the workbook and takes its first sheet as the table the other queries read; false
        /// when the file cannot be opened or has no sheet.
        /// </summary>
        public bool ValidateInputFile()
        {
            if (!Connect())
            {
                return false;
            }
            m_MainTable = GetMainSheet();
            return !string.IsNullOrEmpty(m_MainTable);
        }



        private void GetMainTable()
        {
        }

        public string ConnectionPath
        {
            get
            {
                return strDataPath;
            }
            set
            {
                strDataPath = value;
            }
        }

        public bool CheckForDuplicateAccounts(string strPanelType, ref DataTable dtResult)
        {
            try
            {
                if ((m_DataConn.State != ConnectionState.Open))
                {
                    Connect();
                }
                DataTable dtTest = new DataTable();
                DataTable dtTest1 = new DataTable();
                // The first query finds an account repeated under one panel type with no
                // extension: two rows of account 100 with EXT blank and panel type X give (100,
                // null). The second finds an account and extension pair repeated with EXT present,
                // e.g. two rows of 100 with EXT 2.
                string strSQL = "SELECT ACCOUNT ,[EXT]  FROM [" + m_MainTable + "] GROUP BY ACCOUNT ,[EXT],[PANEL TYPE] HAVING COUNT(ACCOUNT) > 1 AND [EXT] IS NULL AND ACCOUNT IS NOT NULL AND [PANEL TYPE] = ?";
                string StrSQL1 = "SELECT ACCOUNT, [EXT] FROM [" + m_MainTable + "] GROUP BY ACCOUNT ,[EXT],[PANEL TYPE] HAVING COUNT(ACCOUNT) > 1 AND COUNT([EXT]) > 1 AND EXT IS NOT NULL AND ACCOUNT IS NOT NULL AND [PANEL TYPE] = ?";

         
                OleDbDataAdapter adap = new OleDbDataAdapter(strSQL, m_DataConn);
                // OleDb binds ? placeholders by position, so the name is ignored. A null panel
                // type is sent as an empty string.
                adap.SelectCommand.Parameters.AddWithValue("?", strPanelType ?? "");
                adap.Fill(dtTest);



                OleDbDataAdapter adap1 = new OleDbDataAdapter(StrSQL1, m_DataConn);
                adap1.SelectCommand.Parameters.AddWithValue("?", strPanelType ?? "");
                adap1.Fill(dtTest1);
                // Both tables are filled before the test. The second table's rows are merged into
                // the first. When nothing is found, dtResult is left as the caller passed it.
                if (dtTest.Rows.Count > 0 | dtTest1.Rows.Count > 0)
                {
                    dtTest.Merge(dtTest1);
                    dtResult = dtTest;
                    return true;

                }
                else
                    return false;

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
                return false;
            }
        }


        public bool CheckForBlankKeyColumnValues(string strPanelType, ref DataTable dtResult)
        {
            try
            {
                if ((m_DataConn.State != ConnectionState.Open))
                {
                    Connect();
                }

                DataTable dtTable = new DataTable();

                // Reads the accounts whose panel type cell is empty. The strPanelType argument
                // plays no part in the query.
                OleDbDataAdapter adap = new OleDbDataAdapter("SELECT ACCOUNT FROM [" + m_MainTable + "] WHERE [PANEL TYPE] IS NULL", m_DataConn);
                adap.Fill(dtTable);
                
                string filterExpression = "ACCOUNT IS NOT NULL";
                // Drops rows whose ACCOUNT is also empty and sorts the rest by account. The result
                // lists accounts that have no panel type.
                DataView dv = new DataView(dtTable,filterExpression,"ACCOUNT",DataViewRowState.CurrentRows);

                if (dv.Count > 0)
                {
                    // dtResult is replaced only when at least one account is found.
                    dtResult = dv.ToTable();
                    return true;
                }
                return false;
     
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
                return false;
            }
        }

        public System.Data.DataTable GetAllFields()
        {

            try
            {
                if ((m_DataConn.State != ConnectionState.Open))
                {
                    Connect();
                }

                DataTable dTable = new DataTable();
                

                OleDbDataAdapter adap = new OleDbDataAdapter("SELECT * FROM [" + m_MainTable + "]", m_DataConn);
                adap.Fill(dTable);

                // Rows are cleared after the fill, so only the column layout taken from the header
                // row is returned.
                dTable.Rows.Clear();
                return dTable;
                
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
                m_DataConn.Close();
                return null;
            }
        }


         public string GetMainSheet()
        {

            string[] mSheets = null;
            int i = 0;

            try
            {

                if ((m_DataConn.State != ConnectionState.Open))
                {
                    Connect();
                }

                
                DataTable dtSchemas = null;
                DataRow dr = null;
                // Each worksheet, and any named range, appears as a row whose TABLE_NAME can be
                // used in brackets in a FROM clause.
                dtSchemas = m_DataConn.GetOleDbSchemaTable
                                        (OleDbSchemaGuid.Tables, null);

                
                //Error if worksheet is empty
                if (dtSchemas != null && dtSchemas.Rows.Count > 0)
                {
                    // The array holds one more slot than there are rows, so its last entry stays
                    // null. Only index 0 is ever returned.
                    mSheets = new string[dtSchemas.Rows.Count+1];
                    foreach (DataRow tempLoopVarDr in dtSchemas.Rows)
                    {
                        dr = tempLoopVarDr;
                        mSheets[i] = dr["TABLE_NAME"].ToString();
                        i++;
                    }
                }

                if (mSheets.Length > 0)
                {
                    // The first name in the order the provider lists them becomes the main table.
                    return mSheets[0].ToString();
                }


            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
            }

            // Also reached after the catch, so a failure gives an empty string, which
            // ValidateInputFile treats as invalid.
            return "";
        
        }

        public System.Data.DataTable GetAllAccounts()
        {
            try
            {

                if ((m_DataConn.State != ConnectionState.Open))
                {
                    Connect();
                }


                DataTable dTable = new DataTable();

                // Returns complete rows, but only those where both key columns hold a value.
                OleDbDataAdapter adap = new OleDbDataAdapter("SELECT * FROM [" + m_MainTable + "] WHERE [ACCOUNT] IS NOT NULL AND [PANEL TYPE] IS NOT NULL", m_DataConn);
                adap.Fill(dTable);

                return dTable;

            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
                // The connection is closed only when it still exists.
                if (m_DataConn != null)
                {
                    m_DataConn.Close();
                }
                return null;
            }
        }

        public System.Data.DataTable GetSeletedFields(string strSelectedFields, string strPanelType, string strFolderName="")
        {

            try
            {
                if ((m_DataConn.State != ConnectionState.Open))
                {
                    Connect();
                }

                DataTable dTable = new DataTable();
                // strSelectedFields is inserted verbatim into the column list and must be valid
                // Jet column syntax. For example, "NAME" with a folder gives SELECT
                // ACCOUNT,EXT,NAME FROM [sheet] WHERE [PANEL TYPE] = ? AND ACCOUNT IS NOT NULL AND
                // FOLDER = ?.
                string strSQL = "SELECT ACCOUNT,EXT," + strSelectedFields + " FROM [" + m_MainTable + "]";

                strSQL += " WHERE [PANEL TYPE] = ? AND ACCOUNT IS NOT NULL" ;
                // A folder name made only of spaces counts as no folder, so no FOLDER filter is
                // added.
                bool filterByFolder = !(string.IsNullOrEmpty(strFolderName.Trim()));
                if (filterByFolder)
                {
                    strSQL +=  " AND FOLDER = ?";    
                }

                OleDbDataAdapter adap = new OleDbDataAdapter(strSQL, m_DataConn);
                // Parameters must be added in the same order as the ? marks: panel type first,
                // then folder.
                adap.SelectCommand.Parameters.AddWithValue("?", strPanelType ?? "");
                if (filterByFolder)
                {
                    adap.SelectCommand.Parameters.AddWithValue("?", strFolderName);
                }
                adap.Fill(dTable);
                return dTable;


            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FAILEDTOREAD"), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
                m_DataConn.Close();
                return null;
            }
        }


       
        /// <summary>
        /// Must be set before Connect runs, either directly or through the one-argument
        /// constructor.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                return m_SelectedPath;
            }
            set
            {
                m_SelectedPath = value;
            }
        }


        public void Disconnect()
        {
            // Closes an open connection and then releases the field. Calling it again does nothing
            // because of the null check.
            if (m_DataConn != null)
            {
                if (m_DataConn.State == ConnectionState.Open)
                {
                    m_DataConn.Close();
                }
                m_DataConn = null;
            }
        }
    }
}
