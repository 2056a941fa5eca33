/*
 * Keeps a job's settings as a flat object array whose positions are JOBSETTING_ID values. It
 * mirrors that array as one JobSetting wrapper per position, plus a panel type built from two of
 * those positions. Changes go through the RawData setter: a method fetches the array, edits slots
 * and assigns it back, which rebuilds the wrappers and PanelType. The session constructor lays out
 * the array from panel session settings, and PanelJob.AssignJobSettings reads the same positions
 * back.
 */
using System;

using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels;

namespace BridaFen.Enterprise.Downloader.Jobs
{   
   /// <summary>
   /// Job settings are generic data elements used by a panel job.
   /// Each setting provides for a unique Identifier and an object value.
   /// 
   /// The indices that are used for each job settings element are designated by 
   /// the JOBSETTING_ID enumeration.
   /// </summary>
   public class JobSettings : IJobSettings
   {
      /// <summary>
      /// The RawData getter hands out this same reference, so callers edit it in place.
      /// </summary>
      private object[] m_saRawData;
      /// <summary>
      /// Rebuilt on every RawData assignment; until then its values lag behind edits made to the
      /// array.
      /// </summary>
      private IJobSetting[] m_JobSettings;
      private IPanelTypeInfo m_PanelType = new CPanelTypeInfo();

      public JobSettings()
      {
      }

      /// <summary>
      /// Unused positions hold empty strings so that every later index stays aligned with what
      /// AssignJobSettings reads.
      /// </summary>
      public JobSettings(BridaFen.Enterprise.Downloader.Panels.Session.IPanelSessionSettings settings)
      {
         // The RawData assignment below replaces this with a panel type rebuilt from the
         // JS_PanelNumberName and JS_CPConfigPanelType slots when the array is longer than the
         // JS_PanelNumberName index.
         m_PanelType = settings.PanelID.Type;

         // A single OEM code is stored as a scalar and several as the whole array;
         // AssignJobSettings tells these apart with VariantIsVariantArray and wraps a scalar back
         // into a one-element array.
         this.RawData = new object[] 
         {
            "",                                  // index 0
            settings.PanelID.Type.ID,            // index 1
            settings.PanelID.AccountNumber,      // index 2
            settings.PanelAccessCode,            // index 3
            settings.DealerCode,                 // index 4
            settings.PanelID.AccountExtension,   // index 5
            "",                                  // index 6
            "",                                  // index 7
            settings.PhoneNumber,                // index 8
            settings.AutoReconnectAttempts,      // index 9
            settings.ProgressReportInterval,     // index 10
            1,                                   // index 11 = job status
            "",                                  // index 12
            "",                                  // index 13
            "",                                  // index 14
            "",                                  // index 15
            "",                                  // index 16
            "",                                  // index 17
            settings.HowToCallID,                // index 18
            "",                                  // index 19
            "",                                  // index 20
            settings.StayOnline,                 // index 21
            Convert.ToByte(settings.RingHangRing), // index 22
            settings.NewPanelAccount,            // index 23
            settings.NewAccountExtension,        // index 24
            settings.NewPanelAccessCode,         // index 25 newdlcode    
            settings.NewDealerCode,              // index 26 newdealer code                      
            settings.TimeZone,                   // index 27
            ((settings.SupportedOEMCodes.Length == 1) ? settings.SupportedOEMCodes.GetValue(0) : settings.SupportedOEMCodes), // index 28 recordset of OEM codes
            "",                                  // index 29 wrongverify int data
            "",                                  // index 30
            "",                                  // index 31
            "",                                  // index 32
            "",                                  // index 33
            0,                                   // index 34 saOEMResult
            settings.SetCurrentTime,             // index 35
            Convert.ToByte(settings.SetClearOEMCode),              // index 36
            settings.PanelID.Type.Revision,      // index 37
            settings.DownloadableOEMCode,        // index 38
            settings.PanelID.SerialNumber,       // index 39
            null,                                // index 40
            settings.SetDealerLock,              // index 41
            settings.DealerLockSetting           // index 42                  
         };
      }

      /// <summary>
      /// Gives null rather than throwing for an ID past the end of the array, so callers can probe
      /// for slots that shorter arrays lack, as AssignJobSettings does for serial number and dealer
      /// lock.
      /// </summary>
      public IJobSetting this[JOBSETTING_ID settingID]
      {
         get
         {
            if ((int)settingID < m_JobSettings.Length) return m_JobSettings[(int)settingID];
            else return null;
         }
      }

      public IJobSetting this[int settingID]
      {
         get { return this[(JOBSETTING_ID)settingID]; }
      }

      public void SetJobStatus(JOBSTATUS status, int resultCode)
      {
         // Cancelled and removed statuses always carry the result code, even CP_NONE; other
         // statuses carry it only when it is not CP_NONE and the status is not HANDLE_REQUEST.
         if (status == JOBSTATUS.HANDLED_CANCELED ||
             status == JOBSTATUS.REMOVED_COMPLETE ||
             (status != JOBSTATUS.HANDLE_REQUEST  &&   // dont combine with job status
              resultCode != (int)RESULTCODE.CP_NONE))
         {
            // The status goes above the low eight bits and the result code in them: status 3 with
            // result code 5 stores 3 * 256 + 5 = 773.
            resultCode = ((int)status << 8) | ((int)resultCode);
         }
         else
         {
            resultCode = (int)status;
         }
         object[] a = this.RawData;
         a[(int)JOBSETTING_ID.JS_JobStatusID] = resultCode;
         // Reassigning rebuilds the wrappers so the indexer and JobStatus see the new value.
         this.RawData = a;
      }

      public void UpdateResultJobSettings(BridaFen.Enterprise.Downloader.Panels.Session.IPanelSession jobSessionInfo)
      {
         // update result configuration parameters
         object[] a = this.RawData;
         // Revision and wrong-verification value are written only when not null, so a missing
         // result keeps the slot's previous value.
         if (jobSessionInfo.Results.PanelID.Type.Revision != null)
         {
            a[(int)JOBSETTING_ID.JS_CPConfigPanelType] = jobSessionInfo.Results.PanelID.Type.Revision;
         }
         a[(int)JOBSETTING_ID.JS_OEMCodeResult] = Convert.ToInt32(jobSessionInfo.Results.OEMResult);
         if (jobSessionInfo.Results.WrongVerificationVal != null)
         {
            a[(int)JOBSETTING_ID.JS_WrongVerify] = jobSessionInfo.Results.WrongVerificationVal;
         }
         a[(int)JOBSETTING_ID.JS_StayOnline] = jobSessionInfo.Settings.StayOnline;
         a[(int)JOBSETTING_ID.JS_SerialNumber] = jobSessionInfo.Results.PanelID.SerialNumber;

         this.RawData = a;
         // Set after the RawData assignment, because that assignment can create a new panel type
         // object that would drop a patch revision set earlier.
         PanelType.PatchRevision = jobSessionInfo.Results.PanelID.Type.PatchRevision;
      }

      public void UpdateReturnValForDisplay(string strVal)
      {
         object[] a = this.RawData;
         a[(int)JOBSETTING_ID.JS_WrongVerify] = strVal;
         this.RawData = a;
      }

      /// <summary>
      /// The cast unboxes, so the slot must hold a boxed Int32, as the constructor and SetJobStatus
      /// store; 0 when the array is too short to have the slot.
      /// </summary>
      public int JobStatus
      {
         get
         {
            if (m_JobSettings.Length > (int)JOBSETTING_ID.JS_JobStatusID)
               return (int)m_JobSettings[(int)JOBSETTING_ID.JS_JobStatusID].Value;
            else 
               return 0;
         }
      }

      public IPanelTypeInfo PanelType
      {
         get { return m_PanelType; }
      }

      /// <summary>
      /// Afterwards the indexer gives null for every ID and JobStatus gives 0.
      /// </summary>
      public void Clear()
      {
         m_PanelType = new CPanelTypeInfo();
         m_JobSettings = new JobSetting[0];
         m_saRawData = new object[0];
      }

      public object[] RawData
      {
         get 
         { 
            return m_saRawData; 
         }
         set
         {
            // An array of any other rank is ignored and the previous data stays.
            if (value.Rank == 1)
            {
               m_saRawData = value;
               m_JobSettings = new JobSetting[m_saRawData.Length];
               // Each wrapper takes its element's index as ID, so position i answers for
               // JOBSETTING_ID value i.
               for (int i = m_saRawData.GetLowerBound(0); i <= m_saRawData.GetUpperBound(0); i++)
               {
                  m_JobSettings[i] = new JobSetting();
                  m_JobSettings[i].ID = (JOBSETTING_ID)i;
                  m_JobSettings[i].Value = m_saRawData[i];
               }

               // A shorter array keeps the previous panel type. Convert.ToString turns a null slot
               // into an empty string.
               if (m_JobSettings.Length > (int)JOBSETTING_ID.JS_PanelNumberName)
               {
                  m_PanelType = new CPanelTypeInfo ();
                  m_PanelType.ID = Convert.ToString(m_JobSettings[(int)JOBSETTING_ID.JS_PanelNumberName].Value);
                  m_PanelType.Revision = Convert.ToString(m_JobSettings[(int)JOBSETTING_ID.JS_CPConfigPanelType].Value);
               }
            }
         }
      }

      public string FileName
      {
         get { return null; }
      }

      /// <summary>
      /// Stores the value's string form; skipped while the wrapper array is null, as it is after
      /// the default constructor until RawData or Clear is called.
      /// </summary>
      public void UpdateVerificationJobSetting(JOBSETTING_ID settingID, object val)
      {
         if ( m_JobSettings != null)
         {
            object[] newdataarray = this.RawData;
            newdataarray[(int)settingID] = val.ToString ();
            this.RawData = newdataarray;
         }     
      }

      /// <summary>
      /// For the four code-changing actions, when propID equals the panel type's property ID for
      /// the matching alias, val becomes the new value from the settings and action becomes DIRECT;
      /// otherwise both references stay unchanged.
      /// </summary>
      public void ProcessVerificationJobSetting(string propID, ref PROPERTYACTION action, ref object val)
      {
         switch (action)
         {
            case PROPERTYACTION.ACCOUNT_NUMBER:
               // The account number action is matched against the PANEL_LETTER alias.
               if (propID == PanelType.GetPropID(PanelPropertyAlias.PANEL_LETTER))
               {
                  val = m_JobSettings[(int)JOBSETTING_ID.JS_NewPanelAccount].Value;
                  action = PROPERTYACTION.DIRECT;
               }
               break;

            case PROPERTYACTION.ACCOUNT_EXTENSION:
               if (propID == PanelType.GetPropID(PanelPropertyAlias.ACCOUNT_EXTENSION))
               {
                  val = m_JobSettings[(int)JOBSETTING_ID.JS_NewExtMappingValue].Value;
                  action = PROPERTYACTION.DIRECT;
               }
               break;

            case PROPERTYACTION.DOWNLOAD_CODE:
               if (propID == PanelType.GetPropID(PanelPropertyAlias.DOWNLOAD_CODE))
               {
                  val = m_JobSettings[(int)JOBSETTING_ID.JS_NewPanelDLCode].Value;
                  action = PROPERTYACTION.DIRECT;
               }
               break;

            case PROPERTYACTION.DEALER_CODE:
               if (propID == PanelType.GetPropID(PanelPropertyAlias.DEALER_CODE))
               {
                  val = m_JobSettings[(int)JOBSETTING_ID.JS_NewPanelDealerCode].Value;
                  action = PROPERTYACTION.DIRECT;
               }
               break;

            default:
               break;
         }
      }
   }
}
