/*
 * Turns a job's settings into panel session settings and a panel session. It turns per-device
 * property lists into device data maps keyed by device ID. A full job runs AssignJobSettings
 * first, which creates the session and sets the control panel ID. It then runs
 * TransferCurrentPropertiesToDeviceMaps, which reads both of these while building the maps. A job
 * built from one existing data map has no session and serves only for reporting;
 * ControlPanelDataMap looks up the map keyed by the control panel ID.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters;
using System.Threading;

using CommonObjects;
using CommonTools;

using DMap = DeviceMap;
using RemotingJobServer;
using DeviceLib;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;


namespace BridaFen.Enterprise.Downloader.Jobs
{
   /// <summary>
   /// Defines the device job settings for the devices that are handled by the downloader/communications server.
   /// 
   /// The job settings are turned into the panel session settings, and the device job properties
   /// are transferred into the device data maps of the job.
   /// </summary>
   public class PanelJob : IPanelJob
   {
      /// <summary>
      /// Set only by AssignJobSettings, so it stays null for the reporting-only constructor.
      /// </summary>
      private IPanelSession m_panelSessionInfo = null;
      private JOBSTATUS m_JobStatus;
      private string m_ControlPanelID;
      /// <summary>
      /// Keyed by device ID; the control panel's map uses ControlPanelID as its key.
      /// </summary>
      private IDeviceDataMaps m_DeviceDataMaps = new CDeviceDataMaps();

      /// <summary>
      /// Only ever assigned an empty string, so Name returns that.
      /// </summary>
      private string m_Name = "";

      //// GENERAL METHODS
      // Constructor to create the job from the job settings and the device job properties.
      public PanelJob(IJobSettings jobSettings, CDeviceJobProperties jobDeviceProperties, 
                         DMap.DeviceMaps deviceMapDefinitions)
      {
         // Order matters: the transfer reads SessionInfo and ControlPanelID, which
         // AssignJobSettings sets.
         AssignJobSettings (jobSettings, deviceMapDefinitions);
         TransferCurrentPropertiesToDeviceMaps (jobDeviceProperties, deviceMapDefinitions);
      }

      // Constructor to create the job from the job settings only.
      public PanelJob(IJobSettings jobSettings, DMap.DeviceMaps deviceMapDefinitions)
      {
         AssignJobSettings (jobSettings, deviceMapDefinitions);
      }

      // Constructor to create a dummy job which can be used only for reporting purposes.
      // No work will be accomplished by this job.
      public PanelJob(IDeviceDataMap CurrentDataMap)
      {
         // SessionInfo stays null and Status keeps its default on this job.
         DeviceDataMaps.Add(CurrentDataMap);
         this.ControlPanelID = CurrentDataMap.ID;
      }

      protected void AssignJobSettings(IJobSettings jobSettings, DMap.DeviceMaps deviceMapDefinitions)
      {
         // Cleared first and set again from the panel type ID near the end.
         m_ControlPanelID = null;

         //// PANEL HANDLING SESSION SETTINGS
         CPanelSessionSettings panelSessionSettings = new CPanelSessionSettings();
         // Convert.ToString turns a null slot into an empty string and Convert.ToInt32 turns null
         // into 0.
         panelSessionSettings.PanelID.AccountNumber = Convert.ToString(jobSettings[JOBSETTING_ID.JS_PanelAccount].Value);
         panelSessionSettings.PanelID.AccountExtension = Convert.ToString(jobSettings[JOBSETTING_ID.JS_AccountExtFieldValue].Value);
         // Read only when the array is long enough to have this slot, since the indexer gives null
         // past the end.
         if (jobSettings[JOBSETTING_ID.JS_SerialNumber] != null)
            panelSessionSettings.PanelID.SerialNumber = Convert.ToString(jobSettings[JOBSETTING_ID.JS_SerialNumber].Value);
         panelSessionSettings.PanelID.Type = jobSettings.PanelType;
         panelSessionSettings.AutoReconnectAttempts = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_ReTryNumber].Value);
         panelSessionSettings.DealerCode = Convert.ToString(jobSettings[JOBSETTING_ID.JS_DealerCode].Value);
         panelSessionSettings.PanelAccessCode = Convert.ToString(jobSettings[JOBSETTING_ID.JS_PanelAccessCode].Value);
         panelSessionSettings.PhoneNumber = Convert.ToString(jobSettings[JOBSETTING_ID.JS_JobCalloutPhone].Value);
         panelSessionSettings.HowToCallID = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_JobHowToCallID].Value);
         panelSessionSettings.ProgressReportInterval = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_StatusReportInterval].Value);

         int nRingHangRing = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_DoHangupRedial].Value);
         panelSessionSettings.RingHangRing = nRingHangRing;
         // A direct cast, so this slot must hold a boxed bool.
         panelSessionSettings.StayOnline = (bool)jobSettings[JOBSETTING_ID.JS_StayOnline].Value;

         // Several OEM codes arrive as an array and are used as is. A single code arrives as a
         // scalar and is wrapped in a one-element Int32 array, with an empty value becoming 0; a
         // slot holding 7 becomes the array { 7 }.
         if (RemotingJobServer.VariantTools.VariantIsVariantArray(jobSettings[JOBSETTING_ID.JS_OEMCode].Value))
         {
            panelSessionSettings.SupportedOEMCodes = ((Array)jobSettings[JOBSETTING_ID.JS_OEMCode].Value);
         }
         else
         {
            int tempOEM = 0;
            if (!string.IsNullOrEmpty(jobSettings[JOBSETTING_ID.JS_OEMCode].Value.ToString()))
            {
               tempOEM = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_OEMCode].Value);
            }
            Array tmpArray = Array.CreateInstance (typeof (Int32), 1);
            tmpArray.SetValue (tempOEM, 0);
            panelSessionSettings.SupportedOEMCodes = tmpArray;
         }

         panelSessionSettings.TimeZone = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_TimeZone].Value);
         panelSessionSettings.SetCurrentTime = Convert.ToBoolean(jobSettings[JOBSETTING_ID.JS_SetCurrentTime].Value);

         int iSetClear = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_SetClearOEMCode].Value);
         OEMSETCLEAR setClear = (OEMSETCLEAR)iSetClear;
         panelSessionSettings.SetClearOEMCode = setClear;

         panelSessionSettings.NewAccountExtension = Convert.ToString(jobSettings[JOBSETTING_ID.JS_NewExtMappingValue].Value);
         panelSessionSettings.NewDealerCode = Convert.ToString(jobSettings[JOBSETTING_ID.JS_NewPanelDealerCode].Value);
         panelSessionSettings.NewPanelAccessCode = Convert.ToString(jobSettings[JOBSETTING_ID.JS_NewPanelDLCode].Value);
         panelSessionSettings.NewPanelAccount = Convert.ToString(jobSettings[JOBSETTING_ID.JS_NewPanelAccount].Value);
         int iNewOEMCode = Convert.ToInt32(jobSettings[JOBSETTING_ID.JS_NewPanelOEMCode].Value);

         panelSessionSettings.DownloadableOEMCode = Convert.ToInt32(iNewOEMCode);
         // Determine setting for VerifyDealerCode & ReturnValidAccountNumber
         bool VerifyDealerCode = true;
         Microsoft.Win32.RegistryKey rkEntComConfig;
         // Dealer code verification stays on and ReturnValidAccountNumber keeps its default unless
         // this local machine key opens.
         rkEntComConfig = Registry64Bit.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer");
         if (rkEntComConfig != null)
         {
            // GetValue yields 0 for an absent name, and the int cast needs a DWORD value. Only the
            // one exact Dove value turns verification off; any positive ShowAccountNum turns on
            // returning the account number.
            int DealerOverride = (int)rkEntComConfig.GetValue("Dove", 0);
            if (DealerOverride == 0x04032011) VerifyDealerCode = false;
            int ShowAcctNum = (int)rkEntComConfig.GetValue("ShowAccountNum", 0);
            panelSessionSettings.ReturnValidAccountNumber = ShowAcctNum > 0 ? true : false;
         }
         panelSessionSettings.VerifyDealerCode = VerifyDealerCode;

         //Set Dealer Lock
         if ((jobSettings[JOBSETTING_ID.JS_SetDealerLock] != null) &&
             (jobSettings[JOBSETTING_ID.JS_DealerLockSetting] != null))
         {
            // Reached only when both dealer lock slots exist; arrays too short to have them leave
            // both flags false.
            panelSessionSettings.SetDealerLock = Convert.ToBoolean(jobSettings[JOBSETTING_ID.JS_SetDealerLock].Value);
            panelSessionSettings.DealerLockSetting = Convert.ToBoolean(jobSettings[JOBSETTING_ID.JS_DealerLockSetting].Value);
         }
         else
         {
            panelSessionSettings.SetDealerLock = false;
            panelSessionSettings.DealerLockSetting = false;
         }


         // TransferCurrentPropertiesToDeviceMaps later reads this session's settings and results.
         m_panelSessionInfo = new CPanelSession(panelSessionSettings);

         // get the remaining setting from the general job settings
         m_JobStatus = (JOBSTATUS)jobSettings[JOBSETTING_ID.JS_JobStatusID].Value;

         // This is the panel type ID, which JobSettings takes from the JS_PanelNumberName slot.
         ControlPanelID = panelSessionSettings.PanelID.Type.ID;
         // A control panel map is added only when none exists yet and the definitions know the
         // type; it uses the panel type ID as both device ID and type ID.
         if (DeviceDataMaps.Count == 0)
         {
            if (ControlPanelID != null && deviceMapDefinitions.Contains(ControlPanelID))
            {
               IDeviceDataMap CurrentDataMap = new CDeviceDataMap(ControlPanelID, ControlPanelID, deviceMapDefinitions[ControlPanelID]);
               DeviceDataMaps.Add(CurrentDataMap);
            }
         }
      }


      //The jobDeviceProperties are the list of device properties that were read from
      // a device.  Each of the DeviceDataProperties need to be put into the 
      // appropriate DeviceDataMap in the DeviceDataMaps collection.
      // NOTE : The DeviceDataMaps may already contain a collection of DeviceData and
      //        changes to existing properties need to be made.
      //        In addition, new Device properties need to be added.
      public void TransferCurrentPropertiesToDeviceMaps(CDeviceJobProperties jobDeviceProperties ,
                                       DMap.DeviceMaps deviceMapDefinitions)
      {
      string sPerDevDevID = null;
         string sPerDevDevTypeID = null;
         DMap.DeviceMap deviceMap = null;
         IDeviceDataMap CurrentDataMap = null;

         // The map made by AssignJobSettings is dropped so it can be rebuilt from incoming
         // properties, or re-added after the loop.
         if (DeviceDataMaps.Contains (ControlPanelID))
         {
            DeviceDataMaps.Remove(ControlPanelID);
         }
 
         foreach (IJobProperties devicePropertyList in jobDeviceProperties)
         {
            sPerDevDevID = devicePropertyList.DeviceID;
            sPerDevDevTypeID = devicePropertyList.DeviceTypeID;
            // A device is adopted as control panel only when no ID is set and its device ID equals
            // the session's panel type ID, so SessionInfo must exist here.
            if (ControlPanelID == null && sPerDevDevID == SessionInfo.Settings.PanelID.Type.ID)
            {
               ControlPanelID = sPerDevDevID;
            }

            // Create a device data map for each device and set the
            // name value pair for each property that was found in the jobdeviceproperties.
            deviceMap = deviceMapDefinitions[devicePropertyList.DeviceTypeID];
            // A property list whose device type has no map definition is skipped, and none of its
            // properties are kept.
            if (deviceMap != null)
            {
               CurrentDataMap = null;
               CurrentDataMap = new CDeviceDataMap(sPerDevDevID, sPerDevDevTypeID, deviceMap);
               Trace.WriteLine(string.Format("New Device Data Map created for: Device {0}, Type {1}",
                                               sPerDevDevID, sPerDevDevTypeID));
               // Only the control panel's map takes the revision reported in the session results.
               if (CurrentDataMap.ID == this.m_ControlPanelID)
               {
                  CurrentDataMap.Revision = SessionInfo.Results.PanelID.Type.Revision;
               }

               for (int i = 0; i < devicePropertyList.Count; i++)
               {
                  string sProp = devicePropertyList[i].Key;
                  object oVal = devicePropertyList[i].Value;
                  try
                  {
                     // A property the map rejects throws. The error is logged with its name and
                     // value and rethrown, so the transfer fails, and so does any constructor
                     // calling it, before this map is added.
                     CurrentDataMap[sProp] = oVal;
                     if (CurrentDataMap.Properties.Contains(sProp))
                     {
                        //Reset DeviceAction for existing DeviceDataProperty, if
                        //different from incoming job property.  Do not change existing
                        //DeviceDataProperty actions to Direct.
                        if (devicePropertyList[i] != null && CurrentDataMap.Properties[sProp].Action != devicePropertyList[i].Action &&
                           devicePropertyList[i].Action != PROPERTYACTION.DIRECT)
                        {
                           CurrentDataMap.Properties[sProp].Action = devicePropertyList[i].Action;
                        }
                     }
                  }
                  catch (Exception)
                  {
                     LogManager.Write(LogLevel.Error, string.Format("PanelJob.TransferCurrentPropertiesToDeviceMaps() FAILED   [Property: {0}] [Value: {1}]", sProp, oVal != null ? oVal.ToString() : "<null>"));
                     throw;
                  }
               }

               // Added only after every property has been set.
               DeviceDataMaps.Add (CurrentDataMap);
            }
            m_Name = "";
         }

         // Makes sure a control panel map exists even when no property list belonged to the
         // control panel, building a new one from the definitions.
         if (ControlPanelID != null)
         {
            if (!DeviceDataMaps.Contains(ControlPanelID))
            {
               if (deviceMapDefinitions.Contains(ControlPanelID))
               {
                  CurrentDataMap = new CDeviceDataMap(ControlPanelID, ControlPanelID, deviceMapDefinitions[ControlPanelID]);
                  DeviceDataMaps.Add(CurrentDataMap);
               }
            }
         }
      }

      public string Name
      {
         get { return m_Name; }
      }

      public JOBSTATUS Status
      {
         get { return m_JobStatus; }
         // Changes only this field; the job status slot in the settings array is untouched.
         set { m_JobStatus = value; }
      }

      public IPanelSession SessionInfo
      {
         get { return m_panelSessionInfo; }
      }

      public string ControlPanelID
      {
         get { return m_ControlPanelID; }
         set { m_ControlPanelID = value; }
      }

      public IDeviceDataMap ControlPanelDataMap
      {
         get
         {
            // Null when no control panel ID is set; otherwise whatever the maps collection holds
            // for that key.
            if (m_ControlPanelID != null)
            {
               return (DeviceDataMaps[m_ControlPanelID]);
            }
            return (null);
         }
      }


      public IDeviceDataMaps DeviceDataMaps
      {
         get { return m_DeviceDataMaps; }
      }
   }
}
