/*
 * Converts source database tables into the E3 database, either through the interactive frmMain
 * form or in a command mode chosen by command-line arguments. In command mode, Main reads
 * connection settings from DBConversion.ini through ConfigCmdParams, one section per conversion
 * type, and passes them to frmMain's conversion methods together with one ErrorHandler; that
 * handler's flags and log counter then pick the closing message. ITIDBFConverter does the
 * table-level work for one source database. ConvertAccounts creates destination panels and records
 * each converted account and prefix in an Accounts collection. ConvertSimon, ConvertAccCode and
 * ConvertPhones reach panels only through that collection, so ConvertAccounts must run first on
 * the same instance. Each NumXxx method counts rows using the same source filter as its matching
 * Convert method.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GotDotNet.ApplicationBlocks.Data;
using BridaFen.Enterprise.Downloader.UI.Panels;

namespace Upgrade2E3
{
    /// <summary>
    /// Upgrade2E3 provides the tool kit console to import Toolbox databases and BRIVIREN databases into the
    /// new E3 database using DOS commands
    /// </summary>
    public class General
    {
          /// <summary>
          /// Shared by Main's command path and its catch block; the catch replaces it with a new
          /// handler marked ValidAccount before writing the exception message to the log.
          /// </summary>
          static ErrorHandler objErrHandle;

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, which this attribute
        /// gives Main.
        /// </summary>
        [STAThread]
        public static void Main(string [] args)
        {
            // Stays null until command mode picks one of the four result messages below.
            string strMsg = null;
            try
            {    // /a or /t or /e or /i - methods should have either one these parameters or All four of them
                // One switch selects a conversion, and four arguments give explicit BRIVIREN connection
                // values. Any other count, including none, falls through to the interactive form.
                // A single argument that is not a known switch does nothing and exits with no
                // message.
                if (args.Length == 1 || args.Length == 4)
                {
                    // Any call with exactly four arguments enters command mode, whatever the first
                    // one is. With four arguments those values are taken as source server, source
                    // database, destination server and destination database, but only when the
                    // BRIVIREN22 section of the INI file is incomplete.
                    if (args[0] == "/a" || args[0] == "/t" || args[0] == "/e" || args[0] == "/i" || args.Length == 4)
                    {
                        // In command mode the form is shown without Application.Run; the
                        // conversion calls below run synchronously on this thread, and Main
                        // returns after the closing message box.
                        frmMain mainForm = new frmMain();
                        mainForm.Show();
                        // A fresh handler is made for the run with both result flags false and
                        // CommandMode true; the same instance is passed to every conversion call
                        // and inspected afterwards.
                        objErrHandle = new ErrorHandler();
                        objErrHandle.ValidAccount = false;
                        objErrHandle.InValidPanel = false;
                        objErrHandle.CommandMode = true;

                        // Removes a DBConversion.log found in the current working directory before
                        // any conversion writes to the log.
                        if (File.Exists("DBConversion.log"))
                        {
                            File.Delete("DBConversion.log");
                        }
                        
                        // One ConfigCmdParams instance is reused for every section. Setting
                        // SourceType and then reading IsValidParamData rereads DBConversion.ini
                        // and, when that section is complete, overwrites the matching properties.
                        // Values from an earlier section stay in place when a later section is
                        // incomplete.
                        ConfigCmdParams objCmdPrms = new ConfigCmdParams();
                        // BRIVIREN conversion runs for /a, /i and any four-argument call. It runs
                        // before the Toolbox and Excel conversions, which is the order /a uses.
                        if (args[0] == "/a" || args[0] == "/i" || args.Length ==4)
                        {
                            // SourceType must be set before IsValidParamData is read, because the
                            // getter uses it to choose the INI section.
                            objCmdPrms.SourceType = ConfigCmdParams.CONST_BRIVIREN22;

                            if (objCmdPrms.IsValidParamData == true)
                            {
                                mainForm.ConvertBRIVIRENData(objCmdPrms.SourceServer, objCmdPrms.SourceDB, objCmdPrms.DestinationServer, objCmdPrms.DestinationDB, objErrHandle);
                            }
                            else if (args.Length == 4)
                            {
                                mainForm.ConvertBRIVIRENData(args[0], args[1], args[2], args[3], objErrHandle);
                            }
                        }

                        // For /t or /a the TOOLBOX section needs both SOURCEPATH and
                        // DESTINATIONSERVER; if either is blank this conversion is skipped and
                        // nothing here writes a log entry.
                        if (args[0] == "/a" || args[0] == "/t")
                        {
                            objCmdPrms.SourceType = ConfigCmdParams.CONST_TOOLBOX;

                            if (objCmdPrms.IsValidParamData == true)
                            {
                                mainForm.ConvertToolBox(objCmdPrms.SourcePath, objCmdPrms.DestinationServer, objErrHandle);
                            }
                        }

                        // The EXCEL section is read the same way. Under /a, DestinationServer is
                        // replaced by the EXCEL value only if this section is complete; otherwise
                        // it keeps the value from the last complete section.
                        if (args[0] == "/a" || args[0] == "/e")                        
                        {
                            objCmdPrms.SourceType = ConfigCmdParams.CONST_EXCEL;

                            if (objCmdPrms.IsValidParamData == true)
                            {
                                mainForm.ConvertExcel(objCmdPrms.SourcePath, objCmdPrms.DestinationServer, objErrHandle);
                            }
                        }

                        // Writing to log file or not
                        if (objErrHandle.LogCounter >= 1)
                        {
                            // With LogCounter at one or more, InValidPanel without ValidAccount
                            // means some accounts were skipped, a set ValidAccount means a flagged
                            // failure, and anything else gets a generic error notice. Example:
                            // InValidPanel true and ValidAccount true selects the failure message,
                            // because the first test needs ValidAccount false.
                            if (objErrHandle.InValidPanel == true && objErrHandle.ValidAccount == false)
                            {
                                strMsg = string.Format("Database conversion completed. There are some accounts which are not converted!. Please see the log file '" + Application.StartupPath + "\\DBConversion.log' for details");
                            }
                            else if (objErrHandle.ValidAccount == true)
                            {
                                strMsg = string.Format("Failed to complete the Database Conversion. Please see the log file '" + Application.StartupPath + "\\DBConversion.log' for details");
                            }
                            else
                            {
                                strMsg = "Errors occured during conversion.   See '" + Application.StartupPath + "\\DBConversion.log'  file for details.";
                            }
                        }
                        else
                        {
                            // With no logged entries the run is reported as complete, whatever the
                            // flags say.
                            strMsg = string.Format("Database conversion completed.");
                        }

                        // Command mode always ends with exactly one information box, even when the
                        // text reports a failure.
                        MessageBox.Show(strMsg, "E3Conversion", MessageBoxButtons.OK, MessageBoxIcon.Information);                      
                    }
                }
                else
                {
                    // Application.Run blocks here until the interactive form closes.
                    Application.Run(new frmMain());
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                // A failure anywhere in the try block lands here. A new handler is flagged
                // ValidAccount and the exception message goes to the log; this path shows no
                // message box.
                objErrHandle = new ErrorHandler();
                objErrHandle.ValidAccount = true;
                objErrHandle.WriteErrorLog("DBConversion", "NA", ex.Message);
            }
       }
            

           
    }

    /// <summary>
    /// Holds the connection settings for one conversion type at a time, read from the
    /// DBConversion.ini section named by SourceType. Callers set SourceType and then read
    /// IsValidParamData, which does the read and fills the properties; the plain properties never
    /// touch the file.
    /// </summary>
    public class ConfigCmdParams
    {
        /// <summary>
        /// Section names in DBConversion.ini, and the values SourceType is compared with in
        /// CheckforValidCnfgData.
        /// </summary>
        public const string CONST_TOOLBOX = "TOOLBOX";
        public const string CONST_BRIVIREN22 = "BRIVIREN22";
        public const string CONST_EXCEL = "EXCEL";

        /// <summary>
        /// Match the switches Main tests for: /a runs all three conversions, /i only the BRIVIREN22
        /// one, /t the TOOLBOX one and /e the EXCEL one.
        /// </summary>
        public const string COMMAND_ALL = "/a";
        public const string COMMAND_BRIVIREN22 = "/i";
        public const string COMMAND_TOOLBOX = "/t";
        public const string COMMAND_EXCEL = "/e";

        private bool blnValid;

        public string path;
        /// <summary>
        /// All settings start as empty strings, so an incomplete section leaves them empty rather
        /// than null.
        /// </summary>
        private string sSourceType = "";
        private string sSrcPath = "";
        private string sSrcServer = "";
        private string sDestServer = "";
        private string sSourceDB = "";
        private string sDestDB = "";

        public string SourceType
        {
            get { return sSourceType; }
            set { sSourceType = value; }
        }

        /// <summary>
        /// Every read of the getter rereads the INI file for the current SourceType and may update
        /// the other properties as a side effect; two reads mean two file reads.
        /// </summary>
        public bool IsValidParamData
        {
            get
            { return CheckforValidCnfgData(); }
            set
            { blnValid = value; }
        }

        public string SourcePath
        {
            get
            { return sSrcPath; }
            set
            { sSrcPath = value; }
        }

        public string SourceServer
        {
            get
            { return sSrcServer; }
            set
            { sSrcServer = value; }
        }

        public string DestinationServer
        {
            get
            { return sDestServer; }
            set
            { sDestServer = value; }
        }

        public string SourceDB
        {
            get
            { return sSourceDB; }
            set
            { sSourceDB = value; }
        }

        public string DestinationDB
        {
            get
            { return sDestDB; }
            set
            { sDestDB = value; }
        }
        
        /// <summary>
        /// Win32 INI reader, bound under a different managed name so the wrapper below can keep the
        /// Win32 name and choose a path by platform.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileStringWin32(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// The Win32 reader on Windows; where there is no kernel32 (Mono on Linux) the INI file is
        /// read here the same way: section and key without regard to case, the value trimmed.
        /// </summary>
        private static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            // Win32NT covers the Windows NT family; every other platform takes the managed parser
            // below.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return GetPrivateProfileStringWin32(section, key, def, retVal, size, filePath);

            string value = def;
            // Backslashes become the platform separator, so the backslash that
            // CheckforValidCnfgData joins onto StartupPath still resolves on other platforms.
            string path = filePath.Replace('\\', Path.DirectorySeparatorChar);
            string current = null;
            // A missing file yields no lines, so the default value is returned.
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string text = line.Trim();
                int equals = text.IndexOf('=');
                // A bracketed line switches the current section. Lines before the first header
                // leave current null, so they never match a section name.
                if (text.StartsWith("[") && text.EndsWith("]"))
                    current = text.Substring(1, text.Length - 2).Trim();
                else if (equals > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(text.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    // Only lines with text before '=' count, so a line starting with '=' is
                    // ignored. Section and key match without regard to case, and the first
                    // matching key wins. Example: under [toolbox], the line 'SourcePath = x '
                    // matches section TOOLBOX and key SOURCEPATH and yields 'x'.
                    value = text.Substring(equals + 1).Trim();
                    break;
                }
            }
            // Keeps at most size - 1 characters, matching the Win32 buffer that reserves one slot
            // for the terminating null; with size 255 a longer value is cut to 254 characters.
            if (value.Length > size - 1)
                value = value.Substring(0, size - 1);
            // The builder is cleared first so it holds only this value; the return is the copied
            // length, zero for an empty or missing value.
            retVal.Length = 0;
            retVal.Append(value);
            return value.Length;
        }
        
        /// Validate ini config data
        /// <returns>valid or not</returns>
        public bool CheckforValidCnfgData()
        {
            // The INI file is always taken from beside the executable, not from the working
            // directory.
            string iniPath = Application.StartupPath.ToString() + "\\" + "DBConversion.ini";
            StringBuilder strBDef = new StringBuilder(255);

            StringBuilder strBSrcpath = null;
            StringBuilder strBDstsvr = null;
            StringBuilder strBSrcServer = null;
            StringBuilder strBSrcDB = null;
            StringBuilder strBDstDB = null;

            bool blnValidCnfgData = false;

            // An unknown or empty SourceType matches no case, and the method returns false without
            // touching any property.
            switch (SourceType)
            {
                case CONST_TOOLBOX:
                    strBSrcpath = new StringBuilder(255);
                    strBDstsvr = new StringBuilder(255);

                    GetPrivateProfileString(CONST_TOOLBOX, "SOURCEPATH", string.Empty, strBSrcpath, 255, iniPath);
                    GetPrivateProfileString(CONST_TOOLBOX, "DESTINATIONSERVER", string.Empty, strBDstsvr, 255, iniPath);

                    // Only the emptiness test trims; the stored SourcePath and DestinationServer
                    // keep the text exactly as read. Both keys must be non-blank, or neither
                    // property changes.
                    if (strBSrcpath.ToString().Trim() != "" && strBDstsvr.ToString().Trim() != "")
                    {
                        blnValidCnfgData = true;

                        SourcePath = strBSrcpath.ToString();
                        DestinationServer = strBDstsvr.ToString();
                    }

                    break;

                case CONST_BRIVIREN22:
                    strBSrcServer = new StringBuilder(255);
                    strBDstsvr = new StringBuilder(255);
                    strBSrcDB = new StringBuilder(255);
                    strBDstDB = new StringBuilder(255);

                    // For BRIVIREN22, the source database comes from the ITIEDTEMPDB key and the
                    // destination database comes from the ITIEDDB key.
                    GetPrivateProfileString(CONST_BRIVIREN22, "SOURCESERVER", string.Empty, strBSrcServer, 255, iniPath);
                    GetPrivateProfileString(CONST_BRIVIREN22, "DESTINATIONSERVER", string.Empty, strBDstsvr, 255, iniPath);
                    GetPrivateProfileString(CONST_BRIVIREN22, "ITIEDTEMPDB", string.Empty, strBSrcDB, 255, iniPath);
                    GetPrivateProfileString(CONST_BRIVIREN22, "ITIEDDB", string.Empty, strBDstDB, 255, iniPath);

                    // All four BRIVIREN keys must be present, or none of the BRIVIREN properties are set.
                    if (strBSrcServer.ToString().Trim() != "" && strBDstsvr.ToString().Trim() != "" && strBSrcDB.ToString().Trim() != "" && strBDstDB.ToString().Trim() != "")
                    {
                        blnValidCnfgData = true;

                        SourceServer = strBSrcServer.ToString();
                        DestinationServer = strBDstsvr.ToString();
                        SourceDB = strBSrcDB.ToString();
                        DestinationDB = strBDstDB.ToString();
                    }

                    break;

                case CONST_EXCEL:
                    strBSrcpath = new StringBuilder(255);
                    strBDstsvr = new StringBuilder(255);

                    GetPrivateProfileString(CONST_EXCEL, "SOURCEPATH", string.Empty, strBSrcpath, 255, iniPath);
                    GetPrivateProfileString(CONST_EXCEL, "DESTINATIONSERVER", string.Empty, strBDstsvr, 255, iniPath);


                    // Same two-key rule as TOOLBOX, read from the EXCEL section; a complete
                    // section replaces any DestinationServer left by an earlier read.
                    if (strBSrcpath.ToString().Trim() != "" && strBDstsvr.ToString().Trim() != "")
                    {
                        blnValidCnfgData = true;

                        SourcePath = strBSrcpath.ToString();
                        DestinationServer = strBDstsvr.ToString();
                    }

                    break;
            }

            strBSrcpath = null;
            strBDstsvr = null;
            strBSrcServer = null;
            strBDstDB = null;
            strBSrcDB = null;

            // Reports only whether the section chosen by SourceType was complete.
            return blnValidCnfgData;
        }
    }

    /// <summary>
    /// Converts the tables of an BRIVIREN database into the E3 database
    /// </summary>
    public class ITIDBFConverter
    {
        /// <summary>
        /// Optional; when it is unset, progress updates are skipped, so the converter can run
        /// without a form.
        /// </summary>
        private frmMain m_mainForm;
        /// <summary>
        /// Source reads go through the helper supplied by the caller; destination reads use an
        /// OleDb helper created in the constructor.
        /// </summary>
        private AdoHelper m_adoSource;
        private AdoHelper m_adoDest;

        private string m_sourceConnectionStr;
        private string m_destServer;
        private string m_destConnectionString;
        private BridaFen.Enterprise.Downloader.Server.TransServer transServer;
        private BridaFen.Enterprise.Downloader.Server.E3TransServer e3TransServer;
        /// <summary>
        /// Filled by ConvertAccounts with each converted account and prefix, its panel ID and its
        /// panel type. The later Convert methods resolve accounts only through it, so it stays null
        /// until ConvertAccounts has run with a panel data set that passes the validity check.
        /// </summary>
        private Accounts m_accounts;
        /// <summary>
        /// Turns property aliases such as DownloaderCode into property IDs per panel type on the
        /// destination server.
        /// </summary>
        private PropertyAliasesLookup m_PropAliasLU;

        /// <summary>
        /// Builds all destination-side helpers at construction, so the destination server is fixed
        /// for the life of the instance; every panel add and property change goes through
        /// e3TransServer.
        /// </summary>
        public ITIDBFConverter(AdoHelper adoSource, string sourceConnStr, string destServer)
        {
            m_adoSource = adoSource;
            m_adoDest = new OleDb();

            m_sourceConnectionStr = sourceConnStr;
            m_destServer = destServer;
            m_destConnectionString = Common.GetConnectionString(m_destServer, false, "ITIED");
            transServer = new BridaFen.Enterprise.Downloader.Server.TransServer();
            e3TransServer = new BridaFen.Enterprise.Downloader.Server.E3TransServer();

            m_PropAliasLU = new PropertyAliasesLookup(m_destServer);
        }

        public void SetMainForm(frmMain mainForm)
        {
            // Call this before a conversion to send progress to the form; without it the converter
            // works silently.
            m_mainForm = mainForm;
        }

        private void IncrementProgressBar()
        {
            // Each Convert method advances the progress bar one step for every source row it
            // walks.
            if (m_mainForm != null)
            {
                m_mainForm.IncrementProgressBar();
            }
        }

        /// <summary>
        /// Counts PANEL rows that have an ACCOUNT, the same filter ConvertAccounts applies before
        /// its customer join; the result is zero when the validity check rejects the data set.
        /// </summary>
        public int NumAccounts()
        {
            string strSql;

            System.Data.DataSet dsPanel = null;
            int numAccounts = 0;
            try
            {
                strSql = "SELECT LOADSTATE, ACCOUNT, ACCNTPRE, DLCODE FROM PANEL WHERE ACCOUNT IS NOT NULL";
                strSql = strSql + " ORDER BY ACCOUNT, ACCNTPRE, LOADSTATE";

                dsPanel = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql); ;

                if (Common.IsValidDataSet(dsPanel))
                {
                    numAccounts = Convert.ToInt32(dsPanel.Tables[0].Rows.Count);
                }

                return numAccounts;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (Common.IsValidDataSet(dsPanel))
                {
                    dsPanel.Dispose();
                    dsPanel = null;
                }
            }
        }

        /// <summary>
        /// Creates one destination panel per distinct trimmed account and prefix, together with its
        /// account extension and customer, and records it in m_accounts. Later rows for the same
        /// pair are skipped. Query failures propagate to the caller, while a failure on one row is
        /// logged and the loop moves on.
        /// </summary>
        public void ConvertAccounts(ErrorHandler objErrHandle)
        {
            string strSql;
            System.Data.DataSet dsPanel = null;
            System.Data.DataSet dsPremisesPhones = null;

            try
            {
                // The LEFT OUTER JOIN keeps panels that have no CUSTOMER row. Ordering by ACCOUNT,
                // ACCNTPRE and LOADSTATE puts repeats of a pair together with the lowest LOADSTATE
                // first, so that row is the one converted.
                strSql = "SELECT     PANEL.LOADSTATE, PANEL.ACCOUNT, PANEL.ACCNTPRE, PANEL.PANELTYPE, PANEL.DLCODE,";
                strSql = strSql + " CUSTOMER.NAME, CUSTOMER.ADDR1, CUSTOMER.ADDR2, CUSTOMER.CITY, CUSTOMER.STATE, CUSTOMER.ZIP,";
                strSql = strSql + " CUSTOMER.INSTDATE, CUSTOMER.PHONE, CUSTOMER.FOLDER, CUSTOMER.COMMENT";
                strSql = strSql + " FROM PANEL LEFT OUTER JOIN";
                strSql = strSql + " CUSTOMER ON PANEL.ACCOUNT = CUSTOMER.ACCOUNT AND PANEL.ACCNTPRE = CUSTOMER.ACCNTPRE";
                strSql = strSql + " WHERE     (PANEL.ACCOUNT IS NOT NULL)";
                strSql = strSql + " ORDER BY PANEL.ACCOUNT, PANEL.ACCNTPRE, PANEL.LOADSTATE";

                dsPanel = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

                // Only 'Premises' phone rows are loaded; below they supply each panel's site key.
                strSql = "SELECT LOADSTATE, ACCOUNT, ACCNTPRE, ID, DIGITS FROM PHONES";
                strSql = strSql + " WHERE LTRIM(RTRIM(ID)) = 'Premises' AND ACCOUNT IS NOT NULL AND DIGITS IS NOT NULL";
                dsPremisesPhones = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            if (Common.IsValidDataSet(dsPanel))
            {
                // Fetch the list of accounts that are already converted
                strSql = "SELECT E3.dbo.tblPanels.*, ITIED.dbo.tblAccountExtension.Extension";
                strSql = strSql + " FROM E3.dbo.tblPanels LEFT OUTER JOIN";
                strSql = strSql + " ITIED.dbo.tblAccountExtension ON E3.dbo.tblPanels.AccountExtID = ITIED.dbo.tblAccountExtension.PKID";
                // Loaded once before the loop, so it reflects panels that existed before this run
                // and not the panels added below. The query joins a table in E3 with the extension
                // table in ITIED.
                System.Data.DataSet dsE3Panels = m_adoDest.ExecuteDataset(Common.GetConnectionString(m_destServer, false, "E3"),
                                                            System.Data.CommandType.Text, strSql);

                // A fresh collection per call, so a second ConvertAccounts call on the same
                // instance starts with no recorded accounts.
                m_accounts = new Accounts();

                foreach (System.Data.DataRow drPanel in dsPanel.Tables[0].Rows)
                {
                    IncrementProgressBar();

                    string acct = "";
                    string accntPre = "";

                    try
                    {
                        // Account and prefix are trimmed, so ' 1001' and '1001' count as the same
                        // pair.
                        acct = drPanel["ACCOUNT"].ToString().Trim();
                        accntPre = drPanel["ACCNTPRE"].ToString().Trim();

                        // A pair is skipped only if an earlier row was recorded; a row that failed
                        // leaves the pair open for the next row.
                        if (m_accounts.Contains(acct, accntPre))
                        {
                            // already converted
                            continue;
                        }


                        // 0- Exception Acct Information

                        int accExtID = 0;
                        int iPK_AccountExtension = 0;
                        string siteKey = "";

                        int panel_type_id = 0;
                        int ID = 0;

                        string DLCode = "";


                        // A blank prefix gets extension ID 0; otherwise ConvertAccountExt creates
                        // or finds the extension.
                        if (accntPre != null && accntPre.Length > 0)
                        {
                            iPK_AccountExtension = this.ConvertAccountExt(accntPre);
                        }


                        if (Common.IsValidDataSet(dsPremisesPhones))
                        {
                            // Builds a DataTable.Select expression, not SQL, matching rows on
                            // account and trimmed prefix.
                            string filter = string.Format("ACCOUNT = '{0}' AND TRIM(ACCNTPRE) = '{1}'", acct, accntPre);
                            // A blank prefix also matches NULL ACCNTPRE, because DBNull reads as
                            // an empty string in the panel row. Example: account 1001 with no
                            // prefix gives ACCOUNT = '1001' AND (TRIM(ACCNTPRE) = '' OR ACCNTPRE
                            // IS NULL).
                            if (string.IsNullOrEmpty(accntPre))
                                filter = string.Format("ACCOUNT = '{0}' AND (TRIM(ACCNTPRE) = '{1}' OR ACCNTPRE IS NULL)", acct, accntPre);

                            // Rows are sorted by LOADSTATE and the first one with DIGITS becomes
                            // the site key; with no match siteKey stays empty.
                            foreach (System.Data.DataRow dr in dsPremisesPhones.Tables[0].Select(filter, "LOADSTATE"))
                            {
                                if (!dr.IsNull("DIGITS"))
                                {
                                    siteKey = dr["DIGITS"].ToString();
                                    break;
                                }
                            }
                        }

                        // A NULL PANELTYPE becomes 0, which no case lists, so such panels take the
                        // default branch.
                        int panelType = 0;
                        if (!drPanel.IsNull("PANELTYPE"))
                        {
                            panelType = Convert.ToInt32(drPanel["PANELTYPE"]);
                        }

                        //Translating panel type
                        switch (panelType)
                        {
                            case 21:	// Cimarron
                                panel_type_id = 1;
                                ID = 13;        //ID For Software Downloaders >>CIMARRON
                                break;
                            case 29:	// Central Station Radio 
                                panel_type_id = 90;
                                ID = 9;			//Module Downloaders >>Radio
                                break;
                            case 37:	// Central Station 
                                panel_type_id = 90;
                                ID = 9;			//Module Downloaders >>Radio
                                break;
                            case 38:	// SMARTNODE
                                panel_type_id = 90;
                                ID = 9;			//Module Downloaders >>Radio
                                break;
                            case 30:	//  DX
                                panel_type_id = 5;
                                ID = 15;		//Hardware Downloaders >> DLX
                                break;
                            case 25:	// DCM
                                panel_type_id = 2;
                                ID = 17;		//Module Downloaders >>DCM
                                break;
                            case 33:	// Altos
                                panel_type_id = 6;
                                ID = 1;			//Hardware Downloaders
                                break;
                            default:	// Not sure what panel this is - skip it
                                objErrHandle = new ErrorHandler();
                                string sPanelType;
                                // Enum.GetName returns null for a number that DeviceType does not
                                // define, so the log text then ends right after the colon.
                                sPanelType = System.Enum.GetName(typeof(DeviceType), panelType);

                                // This row is skipped before any customer or panel is created, and
                                // later rows in this call log through the new handler.
                                objErrHandle.InValidPanel = true;
                                objErrHandle.WriteErrorLog("DBFConverter", acct, "Not converting panel type :" + sPanelType);
                                continue;
                        }

                        // Default revision text for the mapped panel type, passed to AddNewPanel.
                        string sEnorPanel = BridaFen.Enterprise.Downloader.UI.Panels.PanelConstants.GetDefaultRevision(panel_type_id);

                        // ConvertCustomer runs next, before AddNewPanel, so the customer ID can go
                        // into the new panel; the ID is 0 when the row has no name, and a customer
                        // failure throws into this row's catch with no panel added.
                        DLCode = drPanel["DLCODE"].ToString();

                        //*******************************************

                        // 1- Add Customer if available
                        int iPK_Customer = this.ConvertCustomer(acct, accntPre, drPanel, objErrHandle);

                        // 2- Add Panel Information
                        int iPK_Panel = e3TransServer.AddNewPanel(m_destServer, BridaFen.Enterprise.Downloader.Server.PanelOptionType.OptionsDownload,
                                                    panel_type_id, acct, iPK_AccountExtension, null, sEnorPanel, ID, iPK_Customer, 0, 0, "CONVERTED",
                                                    DateTime.Now.ToString(), siteKey, "");

                        // A positive ID means the panel was created; zero or less sends the row to
                        // the snapshot lookup below.
                        if (iPK_Panel > 0)
                        {
                            // Add to our Collection of accounts found in E3 DB
                            m_accounts.Add(acct, accntPre, iPK_Panel, panel_type_id);
                        }
                        else if (Common.IsValidDataSet(dsE3Panels))
                        {
                            //Do lookup if adding of the panel failed and add panel to Accounts collection class
                            System.Data.DataRow[] drPanels = dsE3Panels.Tables[0].Select("Account = '" + drPanel["ACCOUNT"].ToString() + "'" +
                                                                                         " AND AccountExtID = " + iPK_AccountExtension +
                                                                                         " AND PanelTypeID = " + panel_type_id);
                            // Exactly one snapshot panel with the same account, extension ID and
                            // mapped type is accepted. None or several means the account is logged
                            // and skipped, and the pair stays unrecorded.
                            if (drPanels.Length == 1)
                            {
                                // Add to our Collection of accounts found in E3 DB
                                m_accounts.Add(acct, accntPre,
                                                Convert.ToInt32(drPanels[0]["PanelID"]),
                                                Convert.ToInt32(drPanels[0]["PanelTypeID"]));
                            }
                            else
                            {
                                objErrHandle.WriteErrorLog("DBFConverter", acct + "-" + accntPre,
                                        "Account not added to Enterprise database.  Most likely due to invalid AccntPre in Toolbox database.");
                                continue;
                            }
                        }

                        // *************************************************************************
                        // Update the Downloader Code for the account just converted
                        // *************************************************************************
                        string strPropertyID = "";

                        // An empty ID means the panel type has no DownloaderCode alias, and the
                        // downloader code is not written.
                        strPropertyID = m_PropAliasLU.FindPropID(panel_type_id, "DownloaderCode");
                        if (strPropertyID.Length > 0)
                        {
                            BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] propertyArray = {
                                new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty()
                            };
                            propertyArray[0].PropertyID = strPropertyID;
                            propertyArray[0].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.dtTEXT;
                            // The DLCODE text is written as is, and is empty when the column is
                            // NULL.
                            propertyArray[0].Value = DLCode;

                            // The panel to change is found by account and prefix in m_accounts.
                            e3TransServer.ChangePanel(m_destServer, BridaFen.Enterprise.Downloader.Server.PanelOptionType.OptionsDownload,
                                                        m_accounts.Lookup(acct, accntPre), propertyArray);
                        }
                        // *************************************************************************


                    }
                    catch (Exception ex)
                    {
                        // A step that throws, including the customer, extension or panel calls,
                        // ends this row only; the pair stays unrecorded unless Add had already
                        // run.
                        if (objErrHandle == null)
                        {
                            objErrHandle = new ErrorHandler();
                        }
                        objErrHandle.WriteErrorLog("DBFConverter", acct, "Error converting Accounts: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Converts an account prefix into an account extension and returns its ID
        /// </summary>
        public int ConvertAccountExt(string sAccountPre)
        {
            string strSql;
            System.Data.DataSet dsAcctPre = null;
            int iFK_AccountExtension = 0;
            try
            {
                // Matches the ACCNTPRE row on trimmed text, with single quotes doubled for the SQL
                // literal. Example: the prefix O'K becomes 'O''K'.
                strSql = "SELECT ACCNTPRE.* FROM ACCNTPRE WHERE RTRIM(LTRIM(ACCNTPRE)) =  '" + sAccountPre.Trim().Replace("'", "''") + "'";
                dsAcctPre = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

                //Insert AccPre into the AccountExtension table if not already exists.
                if (Common.IsValidDataSet(dsAcctPre))
                {
                    // Each matching row adds an extension with the untrimmed prefix, the CSPHONE
                    // value and the COMMENT; with several rows the last row's ID is returned.
                    foreach (System.Data.DataRow drAcctPre in dsAcctPre.Tables[0].Rows)
                    {
                        EDUIWorkflowInterfaces.IAccountExtension objAccPre = new __UIWorkFlow.CAccountExtension();
                        objAccPre.Extension = sAccountPre;
                        objAccPre.PanelExtensionValue = drAcctPre["CSPHONE"].ToString();
                        objAccPre.Description = drAcctPre["COMMENT"].ToString();
                        iFK_AccountExtension = __UIWorkFlow.__UIWorkFlow.Instance.AddAccountExtension(objAccPre);
                        // When AddAccountExtension returns -1, the existing extensions are
                        // searched by CSPHONE rather than by prefix; if none matches, -1 is
                        // returned.
                        if (iFK_AccountExtension == -1)
                        {
                            for (int i = 0; i < __UIWorkFlow.__UIWorkFlow.Instance.AccountExtensions.Count; i++)
                            {
                                if (__UIWorkFlow.__UIWorkFlow.Instance.AccountExtensions[i].PanelExtensionValue == drAcctPre["CSPHONE"].ToString())
                                {
                                    iFK_AccountExtension = __UIWorkFlow.__UIWorkFlow.Instance.AccountExtensions[i].ID;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    //Get the Primary Key ID of the tblExceptionAccounts for existing record
                    for (int i = 0; i < __UIWorkFlow.__UIWorkFlow.Instance.AccountExtensions.Count; i++)
                    {
                        // With no ACCNTPRE row, the prefix must equal an existing extension's text
                        // exactly; otherwise the result is 0, which ConvertAccounts passes to
                        // AddNewPanel.
                        if (__UIWorkFlow.__UIWorkFlow.Instance.AccountExtensions[i].Extension == sAccountPre)
                        {
                            iFK_AccountExtension = __UIWorkFlow.__UIWorkFlow.Instance.AccountExtensions[i].ID;
                            break;
                        }
                    }
                }

                return iFK_AccountExtension;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (Common.IsValidDataSet(dsAcctPre))
                {
                    dsAcctPre.Dispose();
                    dsAcctPre = null;
                }
            }
        }

        /// <summary>
        /// Counts SIMON rows that have both ACCOUNT and RNGCOUNT, the same query ConvertSimon
        /// walks.
        /// </summary>
        public int NumSimon()
        {
            string strSql = "";

            System.Data.DataSet dsSimon = null;
            strSql = "SELECT LOADSTATE, ACCOUNT, ACCNTPRE, RNGCOUNT FROM SIMON";
            strSql = strSql + " WHERE ACCOUNT IS NOT NULL AND RNGCOUNT IS NOT NULL";
            strSql = strSql + " ORDER BY ACCOUNT, ACCNTPRE, LOADSTATE";

            dsSimon = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

            if (Common.IsValidDataSet(dsSimon))
            {
                return dsSimon.Tables[0].Rows.Count;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Writes each recorded account's RingHangRing property from the SIMON table. Any failure
        /// outside the per-row update, including a null m_accounts when ConvertAccounts has not
        /// run, is logged as a table-level error instead of being thrown.
        /// </summary>
        public void ConvertSimon(ErrorHandler objErrHandle)
        {
            string strSql = "";
            try
            {
                strSql = "SELECT LOADSTATE, ACCOUNT, ACCNTPRE, RNGCOUNT FROM SIMON";
                strSql = strSql + " WHERE ACCOUNT IS NOT NULL AND RNGCOUNT IS NOT NULL";
                strSql = strSql + " ORDER BY ACCOUNT, ACCNTPRE, LOADSTATE";

                System.Data.DataSet dsSimon = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

                if (Common.IsValidDataSet(dsSimon))
                {
                    foreach (System.Data.DataRow drSimon in dsSimon.Tables[0].Rows)
                    {
                        // Keys are used as read, without trimming, and must match exactly the pair
                        // recorded by ConvertAccounts.
                        string acct = drSimon["ACCOUNT"].ToString();
                        string accntPre = drSimon["ACCNTPRE"].ToString();

                        IncrementProgressBar();

                        // IsSimonConverted makes the first row per pair win. Rows come in
                        // LOADSTATE order, and once one update succeeds, later rows for that pair
                        // are skipped. A failed update leaves the pair open, so the next row
                        // retries it.
                        if (m_accounts.Contains(acct, accntPre) && !m_accounts.IsSimonConverted(acct, accntPre))
                        {
                            int nSimonHangRings = 0;
                            if (!drSimon.IsNull("RNGCOUNT"))
                            {
                                nSimonHangRings = Convert.ToInt32(drSimon["RNGCOUNT"]);
                            }

                            // A ring count of 0 is replaced by 0xFF (255); other values pass
                            // through unchanged. Example: an RNGCOUNT of 6 stays 6.
                            if (nSimonHangRings == 0)
                                nSimonHangRings = 0xFF;

                            //add simon hang ring values
                            string strPropertyID = "";
                            strPropertyID = m_PropAliasLU.FindPropID(m_accounts.GetE3PanelTypeId(acct, accntPre), "RingHangRing");

                            BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] propertyArray = {
                                new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty()
                            };
                            propertyArray[0].PropertyID = strPropertyID;
                            propertyArray[0].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.dtTEXT;
                            // Convert.ToByte throws OverflowException for counts above 255 or
                            // below 0; the catch below logs it and the pair stays unconverted.
                            propertyArray[0].Value = Convert.ToByte(nSimonHangRings);
                            try
                            {
                                e3TransServer.ChangePanel(m_destServer, BridaFen.Enterprise.Downloader.Server.PanelOptionType.OptionsDownload,
                                                            m_accounts.Lookup(acct, accntPre), propertyArray);
                                // The pair is marked only after ChangePanel returns without
                                // throwing.
                                m_accounts.SetSimonConverted(acct, accntPre);
                            }
                            catch (Exception ex)
                            {
                                if (objErrHandle == null)
                                {
                                    objErrHandle = new ErrorHandler();
                                }
                                objErrHandle.WriteErrorLog("DBFConversion", acct, "Error occurred while updating RingHangRing value. " + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (objErrHandle == null)
                {
                    objErrHandle = new ErrorHandler();
                }
                objErrHandle.WriteErrorLog("DBFConversion", "N/A", "Error occurred while converting SIMON table. " + ex.Message);
            }
        }

        /// <summary>
        /// Creates a customer from the joined CUSTOMER columns and returns its ID. When the add
        /// returns -1, it returns the ID of an identical existing customer instead. It returns 0
        /// when NAME is blank or no identical customer exists. Failures are logged and rethrown.
        /// </summary>
        private int ConvertCustomer(string sAcct, string sAccntPre, System.Data.DataRow drCustomer, ErrorHandler objErrHandle)
        {
            int iCustomer = 0;
            try
            {
                string name;
                string last;
                string first;
                string mi;
                string street;
                string city;
                string state;
                string zip;
                string country;
                string phone;
                string fax;
                string customerAcct;
                string customerClass;
                string userDefined;

                iCustomer = 0;
                // A missing CUSTOMER row reads as DBNull, so its empty name ends the method with 0
                // before anything is created.
                name = drCustomer["NAME"].ToString();
                if (name.Trim() == "")
                {
                    return 0;	// No customer information
                }

                // The whole NAME goes into LastName, with an empty first name and middle initial.
                // ADDR1 fills Street, ADDR2 fills Country, and the customer account is the source
                // account.
                first = "";
                last = name;
                mi = "";
                street = drCustomer["ADDR1"].ToString();
                city = drCustomer["CITY"].ToString();
                state = drCustomer["STATE"].ToString();
                zip = drCustomer["ZIP"].ToString();
                country = drCustomer["ADDR2"].ToString();
                phone = drCustomer["PHONE"].ToString();
                fax = "";
                customerAcct = sAcct;
                customerClass = "";
                userDefined = "";

                EDUIWorkflowInterfaces.ICustomer objCust = new __UIWorkFlow.CCustomer();
                objCust.LastName = last;
                objCust.FirstName = first;
                objCust.MiddleInitial = mi;
                objCust.Street = street;
                objCust.City = city;
                objCust.State = state;
                objCust.ZipCode = zip;
                objCust.Country = country;
                objCust.Phone = phone;
                objCust.Fax = fax;
                objCust.CustomerAccount = customerAcct;
                objCust.CustomerClass = customerClass;
                objCust.UserDefined = userDefined;
                iCustomer = __UIWorkFlow.__UIWorkFlow.Instance.AddCustomer(objCust);
                // On -1 the existing customers are scanned for one that is equal on all ten name,
                // address and contact fields. CustomerAccount is not compared, so the same
                // customer under another account still matches.
                if (iCustomer == -1)
                {
                    EDUIWorkflowInterfaces.ISearchCriteria objSearch = new __UIWorkFlow.CSearchCriteria();

                    for (int i = 0; i < __UIWorkFlow.__UIWorkFlow.Instance.Customers.Count; i++)
                    {
                        EDUIWorkflowInterfaces.ICustomer pobj = __UIWorkFlow.__UIWorkFlow.Instance.Customers[i];
                        if (pobj.FirstName == first
                            && pobj.LastName == last
                            && pobj.MiddleInitial == mi
                            && pobj.Street == street
                            && pobj.City == city
                            && pobj.State == state
                            && pobj.ZipCode == zip
                            && pobj.Country == country
                            && pobj.Phone == phone
                            && pobj.Fax == fax)
                        {
                            return pobj.ID;
                        }
                    }
                    return 0;
                }
                return iCustomer;
            }
            catch (Exception ex)
            {
                // Logged with ValidAccount set, then rethrown, so ConvertAccounts also logs the
                // row and skips its panel.
                objErrHandle = new ErrorHandler();
                objErrHandle.ValidAccount = true;
                objErrHandle.WriteErrorLog("DBFConversion", sAcct.ToString(), "Failed to convert customer. " + ex.Message);
                throw ex;
            }
        }

        public int NumAccCodes()
        {
            string strSql;
            System.Data.DataSet dsAccCodes = null;
            try
            {
                // Selects ACCCODE rows whose USER is 'DL' and that have both DIGITS and ACCOUNT,
                // the same rows ConvertAccCode walks. USER is bracketed because it is a reserved
                // word in SQL.
                strSql = "SELECT * FROM ACCCODE WHERE [USER] = 'DL'";
                strSql = strSql + " AND DIGITS IS NOT NULL AND ACCOUNT IS NOT NULL";
                dsAccCodes = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

                if (Common.IsValidDataSet(dsAccCodes))
                {
                    return Convert.ToInt32(dsAccCodes.Tables[0].Rows.Count);
                }

                return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void ConvertAccCode(ErrorHandler objErrHandle)
        {
            string strSql;
            System.Data.DataSet dsAccCodes = null;

            strSql = "SELECT * FROM ACCCODE WHERE [USER] = 'DL'";
            strSql = strSql + " AND DIGITS IS NOT NULL AND ACCOUNT IS NOT NULL";
            // The query runs outside any try, so a failure here reaches the caller.
            dsAccCodes = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

            if (Common.IsValidDataSet(dsAccCodes))
            {
                foreach (System.Data.DataRow drAccCodes in dsAccCodes.Tables[0].Rows)
                {
                    IncrementProgressBar();

                    string acct = "";
                    string accntPre = "";
                    string accessCode = "";

                    try
                    {
                        // Each row has its own try, so a row whose lookup or update throws is
                        // logged and the remaining rows continue.
                        acct = drAccCodes["ACCOUNT"].ToString();
                        accntPre = drAccCodes["ACCNTPRE"].ToString();
                        accessCode = drAccCodes["DIGITS"].ToString();

                        //
                        // Update the Dealer Code
                        //
                        string strPropertyID = "";
                        // The property ID depends on the panel type recorded for the pair, so
                        // DealerCode can map to a different property for each panel type.
                        strPropertyID = m_PropAliasLU.FindPropID(m_accounts.GetE3PanelTypeId(acct, accntPre), "DealerCode");
                                                
                        BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] propertyArray = {
                                new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty()
                        };
                        propertyArray[0].PropertyID = strPropertyID;
                        propertyArray[0].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.dtTEXT;
                        // The row's DIGITS text becomes the DealerCode value.
                        propertyArray[0].Value = accessCode;

                        e3TransServer.ChangePanel(m_destServer, BridaFen.Enterprise.Downloader.Server.PanelOptionType.OptionsDownload,
                                                    m_accounts.Lookup(acct, accntPre), propertyArray);
                    }
                    catch (Exception ex)
                    {
                        if (objErrHandle == null)
                        {
                            objErrHandle = new ErrorHandler();
                        }
                        objErrHandle.WriteErrorLog("DBFConverter", acct, "Error converting ACCCODE table: " + ex.Message);
                    }
                }
            }
        }

        public int NumPhones()
        {
            string strSql;
            System.Data.DataSet dsPhones = null;
            try
            {
                // Counts 'CS1' phone rows that have DIGITS and ACCOUNT, the same rows
                // ConvertPhones walks.
                strSql = "SELECT * FROM PHONES WHERE RTRIM(LTRIM(ID)) = 'CS1'";
                strSql = strSql + " AND DIGITS IS NOT NULL AND ACCOUNT IS NOT NULL";
                dsPhones = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

                if (Common.IsValidDataSet(dsPhones))
                {
                    return Convert.ToInt32(dsPhones.Tables[0].Rows.Count);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (Common.IsValidDataSet(dsPhones))
                {
                    dsPhones.Dispose();
                    dsPhones = null;
                }
            }
        }

        public void ConvertPhones(ErrorHandler objErrHandle)
        {
            string strSql;
            System.Data.DataSet dsPhones = null;

            try
            {
                // Copies each CS1 phone number into the AccountExtension property of the recorded
                // panel for its account and prefix. Query failures are rethrown, while per-row
                // failures are logged.
                strSql = "SELECT * FROM PHONES WHERE RTRIM(LTRIM(ID)) = 'CS1'";
                strSql = strSql + " AND DIGITS IS NOT NULL AND ACCOUNT IS NOT NULL";
                strSql = strSql + " ORDER BY ACCOUNT, ACCNTPRE, LOADSTATE";
                dsPhones = m_adoSource.ExecuteDataset(m_sourceConnectionStr, System.Data.CommandType.Text, strSql);

                if (Common.IsValidDataSet(dsPhones))
                {
                    foreach (System.Data.DataRow drPhone in dsPhones.Tables[0].Rows)
                    {
                        IncrementProgressBar();

                        string acct = drPhone["ACCOUNT"].ToString();
                        string accntPre = drPhone["ACCNTPRE"].ToString();
                        try
                        {
                            // Rows for pairs that ConvertAccounts did not record are skipped with
                            // a progress step but no log entry.
                            if (m_accounts.Contains(acct, accntPre))
                            {
                                int panelId = m_accounts.GetE3PanelTypeId(acct, accntPre);

                                string strPropertyID = "";
                                // The AccountExtension alias is resolved for the pair's panel
                                // type, and the DIGITS text is written as the value.
                                strPropertyID = m_PropAliasLU.FindPropID(m_accounts.GetE3PanelTypeId(acct, accntPre), "AccountExtension");

                                string RecvPrem = drPhone["DIGITS"].ToString();

                                BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] propertyArray = {
                                        new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty()
                                };
                                propertyArray[0].PropertyID = strPropertyID;
                                propertyArray[0].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.dtTEXT;
                                propertyArray[0].Value = RecvPrem;

                                e3TransServer.ChangePanel(m_destServer, BridaFen.Enterprise.Downloader.Server.PanelOptionType.OptionsDownload,
                                                            m_accounts.Lookup(acct, accntPre), propertyArray);

                            }
                        }
                        catch (Exception ex)
                        {
                            if (objErrHandle == null)
                            {
                                objErrHandle = new ErrorHandler();
                            }
                            objErrHandle.WriteErrorLog("DBFConverter", acct, "Error converting Phones: " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-row try, such as the query itself, reach the caller.
                throw ex;
            }
        }
    }
}
