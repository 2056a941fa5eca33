/*
 * Holds the row types, column indices and event delegates of the BatchJobs2 control, plus its
 * handlers for keys, the import log, import file selection, the job-options dialog and the log
 * indicator. The indicator works through shared state: m_blnLogIndicator, the tmDelay timer,
 * ErrorProvider1 and the second status-bar panel. When the flag is set, the next timer tick shows
 * a blinking error icon with status text, then stops the timer and clears the flag. Opening the
 * log, or starting a new import, clears the icon, stops the timer and resets the flag. A new
 * import also stores the chosen path and calls LoadBatchBasedOnPanelType.
 */
using EDUIRes;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using CommonObjects;
using __UIWorkFlow;
using System.Diagnostics;
using PDOUI2;

namespace EDUI
{
    public partial class BatchJobs2 : UserControl
    {
        #region "Sub-Classes"
        //This class used to update PropertyOption DataGridView
        class JobOptionsData
        {
            /// <summary>
            /// Parameterless constructor leaves every property at its default: false for the flags
            /// and null for the strings and Tag.
            /// </summary>
            public JobOptionsData()
			{}
			 /// <summary>
			 /// Keeps the source instance in Tag so a grid row can be traced back to the object it
			 /// shows; Select and ReadOnly stay false.
			 /// </summary>
			 public JobOptionsData( PanelDefinition2.CObjectInstance iObj )
			 {
				 PropertyName = iObj.FullName;
				 Value = iObj.StringValue;
				 Tag = iObj;
			 }
			 public bool Select {get;set;}
			 public string PropertyName {get;set;}
			 public string Value {get;set;}     
			 public bool ReadOnly {get;set;}
			 public object Tag {get;set;}
         
        }

        /// <summary>
        /// Row model for the accounts grid, built from one IPanelAccount each.
        /// </summary>
        class AccountsData
        {
            /// <summary>
            /// Display fields start as empty strings so grid cells show blank text, while
            /// JobStatusID stays 0 and ProcessProperty stays false.
            /// </summary>
            public AccountsData()
            {
                AccountNumber = "";
                ExtMappingValue = "";
                PanelType = "";
                PhoneNumber = "";
                JobStatus = "";
                Folder = "";
                PanelAccount = null;
            }

            public AccountsData(IPanelAccount objAcct)
            {
                ProcessProperty = false;

                // The shown number is the extension prefix followed by the account number, so
                // extension "12" and number "3456" give "123456"; with no extension it is the
                // number alone.
                AccountNumber = (objAcct.AccountExtension != null ? objAcct.AccountExtension.Extension : "") + objAcct.AccountNumber;
                // This constructor does not chain to the default one, so ExtMappingValue and
                // Folder stay null, not "", when the account has no extension or folder.
                if (objAcct.AccountExtension != null) ExtMappingValue = objAcct.AccountExtension.PanelExtensionValue;
                PanelType = objAcct.Panel.Type.Name;
                PhoneNumber = objAcct.PanelPhone;
                // JobStatus holds the numeric status id as text, and JobStatusID keeps the same
                // value as a number.
                JobStatus = objAcct.JobStatusID.ToString();

                JobStatusID = objAcct.JobStatusID;

                if (objAcct.Folder != null) Folder = objAcct.Folder.Name;
                PanelAccount = objAcct;
            }

            public bool ProcessProperty {get;set;}
            public string AccountNumber { get; set; }
            public string ExtMappingValue { get; set; }
            public string PanelType { get; set; }
            public string PhoneNumber { get; set; }
            public string JobStatus { get; set; }
            public string Folder { get; set; }
            public Int32 JobStatusID { get; set; }
            public IPanelAccount PanelAccount { get; set; }
        }

        #endregion
        #region "Enums"
        /// <summary>
        /// Values 0 to 6 name the accounts grid columns in order, and COLCOUNT, 7, is their count.
        /// </summary>
        public enum ACCOUNTCOLID
        {
            DOJOBS = 0, 
            ACCOUNTNUMBER = 1, 
            ACCOUNTEXT = 2, 
            PANELTYPE = 3, 
            PHONENUMBER = 4, 
            STATUSOFJOB = 5, 
            FOLDER = 6, 
            COLCOUNT = 7
        }
        #endregion

        #region "CloseOpenSearchEvents"
        /// <summary>
        /// Both delegates pass a string in place of EventArgs; handlers such as those in
        /// BatchJobsMod switch on it for commands like "Close" and "Search".
        /// </summary>
        public delegate void CloseControlEventHandler(object sender, string e);
        public delegate void OpenSearchEventHandler(object sender, string e);
        #endregion
        enum ChangeExtensionAction
        {
            DROPCURRENT_EXT_AND_ASSIGN_NEWEXT,
            DROPCURRENT_EXT_DOWNLOADCSPHONE,
            ASSIGN_ACCT_TO_NEWEXT,//IPanelAccount.AccountExtension 
            DOWNLOAD_CSPHONEVALUE,//CS Phone
            DOWNLOAD_NEWACCOUNT, //On export the PN of the OLD will be updated to the New number
            IGNORE //no longer supported
        }


        #region"Events"

           
        /// <summary>
        /// F5 in the accounts grid runs the toolbar refresh handler, passing the key event as its
        /// EventArgs.
        /// </summary>
        private void dgvAccounts_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F5)
            {
                tsbRefresh_Click(sender,e);
            }
        }

        /// <summary>
        /// F1 in the options grid runs the toolbar help handler.
        /// </summary>
        private void dgvPropOptions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F1)
            {
                tsbHelp_Click(sender,e);
            }
        }

        /// <summary>
        /// The log path is the common application data folder, a fixed subfolder, and a file name
        /// taken from the resource strings.
        /// </summary>
        private void tsbViewLog_Click(object sender, System.EventArgs e)
        {
            

            //DevTrack 2079: Fail to Open Log File in Notepad
            string strLogFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Example Vendor\\EDUI\\" + ResourceStrings.LoadString("BATCH_IMPORT_LOGFILE"));

           // Opening an existing log counts as acknowledging it. The handler clears the icon and
           // status text, stops the timer and resets the flag so a pending tick cannot raise the
           // indicator again.
           if (File.Exists(strLogFile))
           {
               ErrorProvider1.Clear();
               stbStatus.Panels[1].Text = "";
               tmDelay.Enabled = false;
               tmDelay.Stop();

               m_blnLogIndicator = false;
               // CONST_NOTEPAD is the program started, with the log path as its argument.
               System.Diagnostics.Process.Start(CONST_NOTEPAD, strLogFile);
           }

            else
           {
               // With no log file, only a message is shown and the indicator is left as it is.
               MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_NOLOGDETAILS"), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
           }
        }

        public void tsbtnSelectedPath_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            SelectImportFields ctlSelectPath = new SelectImportFields();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Nothing changes unless SelectDataFile returns true and fills strPath.
        /// </summary>
        public void ImportBatchAccounts()
        {
            string strPath = "";

            if (modMain.SelectDataFile(ref strPath))
            {
                // Stops the timer and clears the flag so an indicator left from an earlier import
                // is not shown for the new file.
                tmDelay.Enabled = false;        
                tmDelay.Stop();
                m_blnLogIndicator = false;
                tstxtPath.Text = strPath;
                tstxtPath.ToolTipText = tstxtPath.Text;
                m_ImportPath = strPath;
                // -1 clears the job-status selection before the batch is reloaded for the new
                // path.
                tsJobStatus.SelectedIndex = -1;
                LoadBatchBasedOnPanelType();
            }
        }
     


        #endregion

        #region "Methods"

        /// <summary>
        /// Having a DataError handler at all keeps DataGridView from showing its default error
        /// dialog, so cell errors in this grid are dropped silently.
        /// </summary>
        private void dgvPropOptions_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// A toolbar button raises MouseDown before Click. That lets a running load see the cancel
        /// flag before the close goes ahead.
        /// </summary>
        private void tsbClose_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_blnLoadJobInprogress == true)
            {
                m_blnCancelCurrentLoad = true;
                m_blnLoadJobInprogress = false;

            }

        }
        #endregion
        /// <summary>
        /// When called off the UI thread, the method runs itself again through Invoke, which waits
        /// for it to finish, and then returns.
        /// </summary>
        private void tmDelay_Tick(object sender, EventArgs e)
        {

            if (InvokeRequired)
            {
                Invoke(new System.Windows.Forms.MethodInvoker(delegate()
                {
                    tmDelay_Tick(sender, e);
                }));
                return;
            }

            // One-shot display: once the flag is handled, the timer is stopped and the flag
            // cleared, so later ticks do nothing until both are set again.
            if (m_blnLogIndicator == true)
            {
                ErrorProvider1.Clear();
                ErrorProvider1.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
                ErrorProvider1.SetError(ToolStrip2, ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG"));
                tmDelay.Stop();
                m_blnLogIndicator = false;
                stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG");
            }
        }

        /// <summary>
        /// Shows the same icon and status text as the timer tick, but leaves the blink style, the
        /// timer and the flag unchanged; it can be called from any thread.
        /// </summary>
        private void SetLogIndicator()
        {
            if (InvokeRequired)
            {
                Invoke(new System.Windows.Forms.MethodInvoker(delegate()
                {
                    SetLogIndicator();
                }));
                return;
            }

            ErrorProvider1.Clear();
            ErrorProvider1.SetError(ToolStrip2, ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG"));
            stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG");
        }

        //This event handles the "Job Options"(Display DropDwon Form) button
        private void btnJobOptions_Click(object sender, EventArgs e)
        {
            // The dialog opens with the control's current settings.
            frmBatchSettings frmJobOptions = new frmBatchSettings(m_RHRValue, m_CallType, m_EnableDiffTracking,m_SetPanelTime,m_TimeOfDayOffset, m_UseUnassigned, m_Start, m_Stop);//DevTrack3683
            if (frmJobOptions.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Settings are copied back only on OK, so a cancelled dialog changes nothing;
                // CallType goes through its property rather than the m_CallType field.
                m_RHRValue = frmJobOptions.RingHangRing;
                CallType = frmJobOptions.CallType;
                m_EnableDiffTracking = frmJobOptions.DiffTracking;

                m_SetPanelTime = frmJobOptions.SetPanelTime;
                m_TimeOfDayOffset = frmJobOptions.TimeOfDayOffset;
                m_UseUnassigned = frmJobOptions.UseUnassigned;
                m_Start = frmJobOptions.StartTime;
                m_Stop = frmJobOptions.StopTime;
            }
            frmJobOptions = null;
        }

        /// <summary>
        /// Marking the wheel event handled stops the grid from scrolling; the cast needs the event
        /// args to be HandledMouseEventArgs.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            //Prevent scrolling up and down when scolling inside cell value.
            ((HandledMouseEventArgs)(e)).Handled = true;
        }

        #region "HourGlassDelegate"
        /// <summary>
        /// Delegate shaped like SetHourGlass, which sets this control's cursor directly with no
        /// thread check.
        /// </summary>
        delegate void SethourGlass(Cursor cursor);
        private void SetHourGlass(Cursor cursor)
        {
            this.Cursor = cursor;
        }
        #endregion
    }


}
