using Microsoft.Win32;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels;
using CommonObjects;
using CommonTools.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using CommonTools.Collections.Interfaces;
using SerializableErrorWrapper = RemotingJobServer.SerializableErrorWrapper;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Converts Simon 3 job properties between database and panel formats. It covers sensors, event
	/// log and the next phone test timer, and it drops or switches settings by panel version.
	/// </summary>
	public class Simon3JobParser : JobParser
	{
		//CS current sensor values
		protected List<CSimon3Sensor> m_SimonSensors = new List<CSimon3Sensor>();
		protected List<CSimon3Event> m_SimonEvents = new List<CSimon3Event>();

		/// <summary>
		/// One flag per sensor slot, set when a sensor could not be converted to panel format. It
		/// is sized by SensorCount.
		/// </summary>
		protected bool[] m_ErrorSensorProps;
		/// <summary>
		/// Phone mode error flags. Index 0 is CS1, 1 is CS2 and 2 is the pager. CheckIfAddingErr
		/// reads them.
		/// </summary>
		protected bool[] m_ErrorPhoneModeProps = new bool[SIMON3_PHONECOUNT];

		protected Version m_ActualPanelVersion = new Version();
		protected Version m_UIPanelVersion = new Version();
		
		/// <summary>
		/// Fixed Simon 3 sizes. There are 100 events and 24 sensors, and the 24 is also the cap for
		/// the RF timeout.
		/// </summary>
		protected const int SIMON3_EVENTCOUNT = 100;
		protected const int SIMON3_SENSORCOUNT = 24;
		protected const int SIMON3_LIGHTUNITCOUNT = 8;
		protected const int SIMON3_PHONECOUNT = 3;
		
		/// <summary>
		/// These are the action codes passed to the RemoveOrChange methods. Remove deletes the
		/// property, while upload keeps it and asks the panel for its value.
		/// </summary>
		protected const int SIMON3_REMOVEPROPACTION = 0;
		protected const int SIMON3_UPLOADPROPACTION = 1;		

		public const int JAMPATCH_REVISON = 9;

		//Common Simon 3.5/3.6 values
		protected const string SIMON3_2WAYRFTPVOICE = "138";
		protected const string SIMON3_SERIALPORTPROTOCOL = "93";
		protected const string SIMON3_REPORTINGCHANNELS = "20201";
		protected const string SIMON3_COMMCHANNELRPT1 = "215";
		protected const string SIMON3_COMMCHANNELRPT2 = "216";
		protected const string SIMON3_COMMCHANNELRPT3 = "217";
		protected const string SIMON3_DTIMCHANNELRPT1 = "218";
		protected const string SIMON3_DTIMCHANNELRPT2 = "219";
		protected const string SIMON3_REARMTIMER = "166";
		protected const string SIMON3_HWIN2OUTPUTFUNCTION = "237";
		protected const string SIMON3_HWIN1OUTPUTFUNCTION = "238";
		protected const string SIMON3_CUSTOMDEFAULTS = "230";
		protected const string SIMON3_PNLTAMPERALARM = "136";
		protected const string SIMON3_ALARMRPTVERIFY = "137";
		protected const string SIMON3_HEATSETPOINT = "233";
		protected const string SIMON3_COOLSETPOINT = "234";
		protected const string SIMON3_REPORTINGOPTIONS = "20200";
		
		protected const string SIMON3_REPORTINGOPTIONS_SMOKEVERIFY = "211";
		protected const string SIMON3_EUROCOMPLIANCE = "236";

		//Simon 3.5 only values
		protected const string SIMON3_4HOURSMOKESUP = "165";
		protected const string SIMON3_X10RFLIGHTCONTROL = "235";
		protected const string SIMON3_NEXTPHONETESTVER36 = "164";

		/// <summary>
		/// These keys are not panel table numbers. They exist only while the job is being
		/// converted, standing in for "164" on panels below 3.6.
		/// </summary>
		protected const string SIMON3_NEXTPHONETESTVER35 = "NextPhoneTestVER33THRU35";
		protected const string SIMON3_NEXTPHONETESTVER30 = "NextPhoneTestVER30";
		protected const string SIMON3_NEXTPHONETESTVER31 = "NextPhoneTestVER31AND32";
		protected const string SIMON3_RFTXTIMEOUT = "153";
		protected const string SIMON3_ALARMCANCEL = "152";

		//Pager or Modem protocol
		protected const string SIMON3_PAGERMOD = "20201.213";

		//Simon 3.2 - Phone Mode values
		protected const string SIMON3_RINGHANGRING = "90";

		protected const string SIMON3_DLPHONE = "20032.71";

		//Simon3 3.1 Common
		protected const string SIMON3_DLCODE = "110";
		protected const string SIMON3_DEALERCODE = "111";
		protected const string SIMON3_INSTALLERCODE = "112";
		protected const string SIMON3_CODELEN = "20049.74";

		protected const string SIMON3_PANELACCOUNT = "66";
		protected const string SIMON3_PHONELOCK = "114";
		protected const string SIMON3_CSPHONE1 = "52(0).51";
		protected const string SIMON3_CS1_PHONEMOD = "20201.212";
		protected const string SIMON3_CSPHONE2 = "52(1).51";
		protected const string SIMON3_CS2_PHONEMOD = "20201.213";

		//Starting Sensor array
		protected const string DBID_SIMON3_SENSORS = "36";

		//Simon Sensor Table
		protected const string DBID_SIMON3_SENSOR_PROGRAMMED = "20143";

		protected const string DBID_SIMON3_SENSOR_DEVICEGROUP = "38"; //Panel-format Mask or Byte
		protected const string DBID_SIMON3_SENSOR_ID = "39";          //String
		protected const string DBID_SIMON3_SENSOR_X10UNIT = "40";

		protected const string DBID_SIMON3_ENCRYPTIONKEY = "45";
		protected const string DBID_SIMON3_DEVICETYPE = "46";
		protected const string DBID_SIMON3_TRIGGERVALUE = "47";

		//Starting Event array
		protected const string DBID_SIMON3_EVENTS = "20240";

		//Simon Event Log Table
		protected const string DBID_SIMON3_EVENT_DATE = "182";
		protected const string DBID_SIMON3_EVENT_DATEHIGHDAYS = "188";

		protected const string DBID_SIMON3_EVENT_TIME = "181";
		protected const string DBID_SIMON3_EVENT_TIMEHOURS = "189";

		protected const string DBID_SIMON3_EVENT_CS_REPORTED = "186";

		protected const string DBID_SIMON3_EVENT_DESC = "183";

		protected const string DBID_SIMON3_EVENT_CHANNELDATA = "185";

		protected const string DBID_SIMON3_EVENT_CHANNELDATA2 = "187";

		protected const string DBID_SIMON3_EVENT_USERNUMBER = "184";

		/// <summary>
		/// A single job-wide key shared by all events, unlike the per-event keys above.
		/// </summary>
		protected const string DBID_SIMON3_EVENT_DAYSSINCEPOWERUPSTRING = "DaysSincePowerUp";

		public Simon3JobParser()
		{
			InitErrorPhoneModeprops();
			InitErrorSensorprops();
		}

		protected virtual void InitSensorArray()
		{
			CSimon3Sensor cSimonSensor;
			for (int index = 0; index < SensorCount; index++)
			{
				// Each sensor takes the panel version at creation to choose its group table. The
				// version therefore has to be parsed before this runs.
				cSimonSensor = new CSimon3Sensor(VersionToDouble(ActualPanelVersion));
				m_SimonSensors.Add(cSimonSensor);
			}
		}

		[CLSCompliant(false)] //Return Value
		protected Version ActualPanelVersion
		{
			get { return m_ActualPanelVersion; }
		}

		protected Version UIPanelVersion
		{
			get { return m_UIPanelVersion; }
		}

		protected void InitErrorPhoneModeprops()
		{
			for (int i = 0; i < SIMON3_PHONECOUNT; i++)
			{
				m_ErrorPhoneModeProps[i] = false;
			}
		}

		protected void InitErrorSensorprops()
		{
			// This runs from the constructor, so an override of SensorCount must not depend on
			// derived-class fields that are set in a constructor.
			m_ErrorSensorProps = new bool[SensorCount];
			for (int i = 0; i < SensorCount; i++)
			{
				m_ErrorSensorProps[i] = false;
			}
		}

		//CS current sensor array
		protected List<CSimon3Sensor> SimonSensors
		{
			get { return m_SimonSensors; }
		}

		//CS current event array
		protected List<CSimon3Event> SimonEvents
		{
			get { return m_SimonEvents; }
		}

		/// <summary>
		/// Derived parsers can change the slot count. Arrays and loops here follow it, except the
		/// RF timeout cap, which uses the constant.
		/// </summary>
		protected virtual int SensorCount
		{
			get { return SIMON3_SENSORCOUNT; }
		}

		public override void ConvertDatabaseValuesToProperties(JobData safeArray)
		{
			//Convert the base class items
			ConvertDatabaseValuesToBaseProperties(safeArray);

			//Some settings are ignored due to the version
			DeletePropertiesDueToVersion();

			//Delete items protected by oem code if required so that the panel driver
			//doesn't attempt to download them if the oem code is not right
			//This function won't delete any items if the oem code check passes
			if ((Panels.Session.OEMRESULT)JobSettings[JOBSETTING_ID.JS_K_OEM_CODE_RESULT].Value == Panels.Session.OEMRESULT.OEMRESULT_LEVEL1_PASSED)
			{
				DeleteOEMCodeProtectedItems();
			}

			//Convert the Simon 3 sensors and event log
			ConvertSensorDatabaseValuesToBaseProperties();
			ConvertEventDatabaseValuesToBaseProperties();
			ConvertTimerDatabaseValuesToProperties();

			if (BRARANIXInstallerCodeUpdate)
			{
				UpdateBRARANIXInstallerCode();
			}

			if (JobProperties != null)
			{
				Trace.WriteLine(String.Format("ConvertDatabaseValuesToProperties: After conversion prop count: {0}", JobProperties.Count));
			}

			// This runs last because it may clear every property built above and leave only the
			// patch.
			AddSimon3JamDetectPatch();
		}

		public override JobData ConvertPropertiesToDatabaseValues()
		{
			m_JobProperties = null;

			if (JobProperties != null)
			{
				Trace.WriteLine(String.Format("ConvertPropertiesToDatabaseValues:  prop count: {0}", JobProperties.Count));
			}

			//Convert the sensors and event log
			ConvertSensorBasePropertiesToDatabaseValues();
			ConvertEventBasePropertiesToDatabaseValues();
			ConvertTimerPropertiesToDatabaseValues();
			
			//Determine if sending an error is applicable
			CheckIfAddingErr();

			// The patch property is removed before the reverse conversion so it is not treated as
			// a panel setting.
			if (JobProperties != null && JobProperties.Contains("Simon3x.JamDetectPatch"))
			{
				JobProperties.Remove("Simon3x.JamDetectPatch");
			}

			//Convert the base class items and send back the results
			return ConvertBasePropertiesToDatabaseValues();
		}

		protected virtual JobData ConvertBasePropertiesToDatabaseValues()
		{
			return base.ConvertPropertiesToDatabaseValues();
		}

		protected virtual void ConvertDatabaseValuesToBaseProperties(JobData safeArray)
		{
			base.ConvertDatabaseValuesToProperties(safeArray);

			//After the base job calls it conversion method, the job parser has nearly all the JobProperties
			//that it will end up with - hence this is a very good point to log how many it has.
			if (JobProperties != null)
			{
				Trace.WriteLine(String.Format("ConvertDatabaseValuesToProperties: Starting conversion prop count: {0}", JobProperties.Count));
			}
		}

		public void UpdateBRARANIXInstallerCode()
		{
			//No need for this conversion if it isn't a call-in installer action
			if (IsCallin)
			{
				JobProperty jpTemp;
				IJobProperty jobPropTemp;
				int iCodeLen = 0;
				string strCode = "";
				string strTempKey = "";

				object keyTemp = null;

				//Need to search for the DL code length
				strTempKey = PanelType.ID + "." + SIMON3_CODELEN;
				if (JobProperties.Contains(strTempKey))
				{
					jobPropTemp = JobProperties[strTempKey];

					//Only supporting PNL -> appropriate upload client code
					if (jobPropTemp.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
					{
						//Value stored in this property may be a string
						if ((jobPropTemp.Value != null) && !Int32.TryParse(jobPropTemp.Value.ToString(), out iCodeLen))
						{
							iCodeLen = 0;
						}
					}
				}

				//Any error in the attempt to get the code length will take the
				//job setting code length value.
				if (iCodeLen == 0)
				{
					//Job setting has the length
					if (!Int32.TryParse(JobSettings[JOBSETTING_ID.JS_I_INSTALLERCODELENGTH].Value.ToString(), out iCodeLen))
					{
						iCodeLen = 0;
					}
				}

				//One level more awkward than just setting the return value since a setting the proper return
				//value would imply mucking around with codelength logic that the driver already does before
				//sending a code back - so some amount of sloppy logic is unavoidable
				if (iCodeLen == 0)
				{
					//Default to 4 here
					iCodeLen = 4;
				}

				//Find out what the panel reported as the panel account if it is available
				strTempKey = PanelType.ID + "." + SIMON3_PANELACCOUNT;
				if (JobProperties.Contains(strTempKey))
				{
					jobPropTemp = JobProperties[strTempKey];

					//Only supporting PNL -> appropriate upload client code
					if (jobPropTemp.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
					{
						//Value stored in this property may be a string
						if ((jobPropTemp.Value != null))
						{
							strCode = jobPropTemp.Value.ToString();
						}
					}
				}

				//Install code is only taken from the Pro app failing any attempt to get it from the panel
				if (strCode == "")
				{
					strCode = JobSettings[JOBSETTING_ID.JS_A_LOGINID].Value.ToString();
				}

				//Construct a null code - corrected for the required code length
				if (strCode.Length < iCodeLen)
				{
					int iZeros = iCodeLen - strCode.Length;
					if (iZeros > 0 )
					{
						for (int i = 0; i < iZeros; i++)
						{
							strCode = "0" + strCode;
						}
					}
				}
				else if (strCode.Length > iCodeLen)
				{
					strCode = strCode.Substring(0, iCodeLen);
				}

				//Prepare the DPC codes for Simon 3 by fixing A-F values.
				strCode = strCode.Replace("A", "0");
				strCode = strCode.Replace("B", "1");
				strCode = strCode.Replace("C", "2");
				strCode = strCode.Replace("D", "3");
				strCode = strCode.Replace("E", "4");
				strCode = strCode.Replace("F", "5");

				strTempKey = PanelType.ID + "." + SIMON3_INSTALLERCODE;
				if (JobProperties.Contains(strTempKey))
				{
					IJobProperty jp = JobProperties[strTempKey];
					
					//Check to make sure the action hasn't been modified elsewhere
					if (jp.Action != PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
					{
						jp.Value = strCode;
						jp.Action = PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT;
					}
				}
				//We need to add the code to the properties
				else
				{
					keyTemp = strCode;

					jpTemp = new JobProperty(strTempKey, keyTemp, PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT);
					JobProperties.Add(jpTemp);
				}
			}
		}

		protected virtual void AddSimon3JamDetectPatch()
		{
			RegistryKey oKey = Registry64Bit.LocalMachine.OpenSubKey("SOFTWARE\\TorriTec\\E4CommServer");
			if (oKey != null)
			{
				// The patch is considered only when this registry value is exactly 1. A missing
				// key or a missing value skips it.
				if (Convert.ToInt32(oKey.GetValue("SendConcExpDialToneFix", 0)) == 1)
				{
					string strPanVer;
					string strPatchFileName;
					string strPath;
					// 255 stands for an unknown revision, either missing or not a byte. Unknown
					// revisions are patched.
					byte byRevision = 255;

					// Major.minor only. For example, version 3.6.2 gives "3.6" and the file
					// "Simon3_3.6Patch.bin", looked up next to the running executable.
					strPanVer = ActualPanelVersion.ToString(2);
					if (!String.IsNullOrEmpty(PanelType.PatchRevision))
					{
						if (!Byte.TryParse(PanelType.PatchRevision, out byRevision))
						{
							byRevision = 255;
						}
					}
					Trace.WriteLine("\nSimon3JobParser.AddJamPatch(): Panelversion: " + strPanVer);
					strPath = Path.GetDirectoryName(global::System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
					strPatchFileName = "Simon3_" + strPanVer + "Patch.bin";

					if (File.Exists(Path.Combine(strPath, strPatchFileName)))
					{
						bool patchPanel = false;

						switch (strPanVer)
						{
							case "3.6":
								// Revisions below 9 (JAMPATCH_REVISON), or an unknown revision,
								// get the patch. Versions other than 3.6, 4.1 and 4.4 never do,
								// even when a file exists.
								if ((byRevision < 9) || (byRevision == 255))
							{
									patchPanel = true;
							}
							break;

							case "4.1":
								if ((byRevision < 9) || (byRevision == 255))
							{
									patchPanel = true;
							}
							break;

							case "4.4":
								if ((byRevision < 9) || (byRevision == 255))
							{
									patchPanel = true;
							}
							break;

							default:
							break;
						}

						if (patchPanel == true)
						{
							Trace.WriteLine("\nSending Simon3 JamDetectPatch...\n");

							// When the patch is sent, all other properties are dropped, so this
							// job carries nothing but the patch file name.
							JobProperties.Clear();
							JobProperties.Add(new JobProperty("Simon3x.JamDetectPatch", strPatchFileName, PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT));
						}
					}
					else
					{
						Trace.WriteLine("Not sending JamPatch. File not found: " + strPatchFileName);
					}
				}
				else
				{
					Trace.WriteLine("Not sending JamPatch. Registry not set.");
				}
			}
			Trace.WriteLine("");
		}

		private void DeletePropertiesDueToVersion()
		{
			if (JobProperties == null)
			{
				return;
			}

			m_ActualPanelVersion = VersionTryParse(PanelType.Revision);
			m_UIPanelVersion = VersionTryParse(UIPanelType.Revision);

			// Remove all Simon 4.0 version items if the panel version is below 4.0

			if (ActualPanelVersion.CompareTo(new Version(4, 0)) < 0)
			{
				RemoveOrChangeVER40MiscItems(SIMON3_REMOVEPROPACTION);
				if (ActualPanelVersion.CompareTo(new Version(3, 6)) < 0)
				{
					RemoveOrChangeVER36MiscItems(SIMON3_REMOVEPROPACTION);	
					if (ActualPanelVersion.CompareTo(new Version(3, 2)) <= 0)
					{
						RemoveOrChangeVER33MiscItems(SIMON3_REMOVEPROPACTION);
						if (ActualPanelVersion.CompareTo(new Version(3, 1)) <= 0)
						{
							RemoveOrChangeVER32MiscItems(SIMON3_REMOVEPROPACTION);
						}
						else
						{
							CheckAndChangeDownloadItemsToUpload();
						}
					}
					else
					{
						CheckAndChangeDownloadItemsToUpload();
					}
				}
				else
				{
					CheckAndChangeDownloadItemsToUpload();
				}
			}
			else
			{
				CheckAndChangeDownloadItemsToUpload();
			}
		}

		private void CheckAndChangeDownloadItemsToUpload()
		{
			if (JobProperties == null)
			{
				return;
			}

			//If the user interface panel is greater than the actual panel download then
			// some of the properties can't be downloaded.
			// The setting must be changed to upload and removal is required if they can't
			// be uploaded.
			if (UIPanelVersion < ActualPanelVersion)
			{
				// Only major.minor is compared. UI versions outside 3.0–3.6 fall to default and
				// change nothing.
				switch (UIPanelVersion.ToString(2))
				{
					case "3.0":
					case "3.1":
						if (ActualPanelVersion.CompareTo(new Version(3, 2)) >= 0)
						{
							RemoveOrChangeVER40MiscItems(SIMON3_UPLOADPROPACTION);
							RemoveOrChangeVER36MiscItems(SIMON3_UPLOADPROPACTION);
							RemoveOrChangeVER33MiscItems(SIMON3_UPLOADPROPACTION);
							RemoveOrChangeVER32MiscItems(SIMON3_UPLOADPROPACTION);
							if (ActualPanelVersion.CompareTo(new Version(3, 6)) >= 0)
							{
								UpdateOrChangeIllegalVersion36Items();
							}
							else
							{
								UpdateOrChangeIllegalVersion32Items();
								UpdateOrChangeIllegalVersion35Items();
							}
						}
						break;

					case "3.2":
                        if (ActualPanelVersion.CompareTo(new Version(3, 3)) >= 0)
						{
							RemoveOrChangeVER40MiscItems(SIMON3_UPLOADPROPACTION);
							RemoveOrChangeVER36MiscItems(SIMON3_UPLOADPROPACTION);
							RemoveOrChangeVER33MiscItems(SIMON3_UPLOADPROPACTION);
							if (ActualPanelVersion.CompareTo(new Version(3, 6)) >= 0)
							{
								UpdateOrChangeIllegalVersion36Items();
							}
							else
							{
								UpdateOrChangeIllegalVersion35Items();
							}
						}
						break;

					case "3.3":
					case "3.4":
					case "3.5":
						if (ActualPanelVersion.CompareTo(new Version(3, 6)) >= 0)
						{
							RemoveOrChangeVER40MiscItems(SIMON3_UPLOADPROPACTION);
							RemoveOrChangeVER36MiscItems(SIMON3_UPLOADPROPACTION);	
							UpdateOrChangeIllegalVersion36Items();
						}
						else
						{
							UpdateOrChangeIllegalVersion35Items();
						}
						break;

					case "3.6":
						RemoveOrChangeVER40MiscItems(SIMON3_UPLOADPROPACTION);
						UpdateOrChangeIllegalVersion36Items();
						break;

					default:
						break;
				}
			}
			else
			{
				// When the UI is not older than the panel, only the value corrections apply.
				// Panels up to 3.5 get the 3.5 fixes, panels up to 3.2 also get the 3.2 fix, and
				// later panels get the 3.6 fix.
				if (ActualPanelVersion.CompareTo(new Version(3, 5)) <= 0)
				{
					UpdateOrChangeIllegalVersion35Items();
					
					if (ActualPanelVersion.CompareTo(new Version(3, 2)) <= 0)
					{
					UpdateOrChangeIllegalVersion32Items();
					}
				}
				
				else
				{
					UpdateOrChangeIllegalVersion36Items();
				}
			}
		}

		private void RemoveOrChangeVER32MiscItems(int actionToProp)
		{
			if (JobProperties == null)
			{
				return;
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_PNLTAMPERALARM))
			{
				// With any action code other than 0 or 1, the property is left as it is.
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_PNLTAMPERALARM);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_PNLTAMPERALARM].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_PNLTAMPERALARM].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_ALARMRPTVERIFY))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_ALARMRPTVERIFY);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_ALARMRPTVERIFY].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_ALARMRPTVERIFY].Value = null;
				}
			}
		}

		private void RemoveOrChangeVER33MiscItems(int actionToProp)
		{
			if (JobProperties == null)
			{
				return;
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_HEATSETPOINT))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_HEATSETPOINT);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_HEATSETPOINT].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_HEATSETPOINT].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_COOLSETPOINT))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_COOLSETPOINT);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_COOLSETPOINT].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_COOLSETPOINT].Value = null;
				}
			}
		}

		private void RemoveOrChangeVER36MiscItems(int actionToProp)
		{
			if (JobProperties == null)
			{
				return;
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_EUROCOMPLIANCE))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_EUROCOMPLIANCE);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_EUROCOMPLIANCE].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_EUROCOMPLIANCE].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_4HOURSMOKESUP))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_4HOURSMOKESUP);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_4HOURSMOKESUP].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_4HOURSMOKESUP].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_X10RFLIGHTCONTROL))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_X10RFLIGHTCONTROL);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_X10RFLIGHTCONTROL].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_X10RFLIGHTCONTROL].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_REPORTINGOPTIONS + "." + SIMON3_REPORTINGOPTIONS_SMOKEVERIFY))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_REPORTINGOPTIONS + "." + SIMON3_REPORTINGOPTIONS_SMOKEVERIFY);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGOPTIONS + "." + SIMON3_REPORTINGOPTIONS_SMOKEVERIFY].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGOPTIONS + "." + SIMON3_REPORTINGOPTIONS_SMOKEVERIFY].Value = null;
				}
			}
		}

		private void UpdateOrChangeIllegalVersion32Items()
		{
			if (JobProperties == null)
			{
				return;
			}

			//For Ring-Hang-Ring
			IJobProperty cUsProps = null;

			//Now get the Ring-Hang-Ring setting
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_RINGHANGRING))
			{
				cUsProps = JobProperties[PanelType.ID + "." + SIMON3_RINGHANGRING];
				if (cUsProps.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
				{
					if ((cUsProps.Value) is byte)
					{
						// On panels up to 3.2, ring-hang-ring values above 4 are lowered by 4, so
						// 6 becomes 2. The value 255 is kept as it stands. Only byte values queued
						// for download are touched.
						if (Convert.ToByte(cUsProps.Value) > 4 && Convert.ToByte(cUsProps.Value) != 255)
						{
							cUsProps.Value = (byte)(Convert.ToByte(cUsProps.Value) - 4);
						}
					}
				}
			}
		}

		private void UpdateOrChangeIllegalVersion36Items()
		{
			if (JobProperties == null)
			{
				return;
			}

			//For SIMON3_ALARMCANCEL
			IJobProperty cUsProps = null;

			//Now get the Alarm Cancel setting
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_ALARMCANCEL))
			{
				cUsProps = JobProperties[PanelType.ID + "." + SIMON3_ALARMCANCEL];
				if (cUsProps.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
				{
					if ((cUsProps.Value) is byte)
					{
						// Before this step, Alarm Cancel value 5 becomes 6. Other values and
						// non-byte values pass through unchanged.
						if (Convert.ToByte(cUsProps.Value) == 5)
						{
							cUsProps.Value = Convert.ToByte(6);
						}
					}
				}
			}
		}

		private void UpdateOrChangeIllegalVersion35Items()
		{
			if (JobProperties == null)
			{
				return;
			}

			//For the RF transmitter timeout
			IJobProperty cUsProps = null;

			// For the phone modes
			IJobProperty cJpProps = null;

			//Now get the RF transmitter timeout setting
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_RFTXTIMEOUT))
			{
				cUsProps = JobProperties[PanelType.ID + "." + SIMON3_RFTXTIMEOUT];
				if (cUsProps.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
				{
					if ((cUsProps.Value) is byte)
					{
						// The RF transmitter timeout is capped at SIMON3_SENSORCOUNT (24), so 30
						// becomes 24.
						if (Convert.ToByte(cUsProps.Value) > SIMON3_SENSORCOUNT)
						{
							cUsProps.Value = (byte)SIMON3_SENSORCOUNT;
						}
					}
				}
			}

			//Now get the central station 1 phone mode setting
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CS1_PHONEMOD))
			{
				cJpProps = JobProperties[PanelType.ID + "." + SIMON3_CS1_PHONEMOD];
				if (cJpProps.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
				{
					if ((cJpProps.Value) is byte)
					{
						// A CS1 phone mode above 3 is not sent. The property is switched to upload
						// with a null value so the panel's own value is read back, and slot 0 of
						// the phone mode error flags is set.
						if (Convert.ToByte(cJpProps.Value) > 3)
						{
							JobProperties[PanelType.ID + "." + SIMON3_CS1_PHONEMOD].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
							JobProperties[PanelType.ID + "." + SIMON3_CS1_PHONEMOD].Value = null;

							//Record the error
							m_ErrorPhoneModeProps[0] = true;
						}
					}
				}
			}

			//Now get the central station 2 phone mode setting
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CS2_PHONEMOD))
			{
				cJpProps = JobProperties[PanelType.ID + "." + SIMON3_CS2_PHONEMOD];
				if (cJpProps.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
				{
					if ((cJpProps.Value) is byte)
					{
						//The 255 value is from a non-existent pager protocol
						if (Convert.ToByte(cJpProps.Value) == 255)
						{
							JobProperties[PanelType.ID + "." + SIMON3_CS2_PHONEMOD].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
							JobProperties[PanelType.ID + "." + SIMON3_CS2_PHONEMOD].Value = null;

							//Record the error
							m_ErrorPhoneModeProps[1] = true;
						}
					}
				}
			}

			//Now get the pager phone mode setting
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_PAGERMOD))
			{
				cJpProps = JobProperties[PanelType.ID + "." + SIMON3_PAGERMOD];
				if (cJpProps.Action == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
				{
					if ((cJpProps.Value) is byte)
					{
						//The 255 value is from a non-existent pager protocol
						if (Convert.ToByte(cJpProps.Value) == 255)
						{
							JobProperties[PanelType.ID + "." + SIMON3_PAGERMOD].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
							JobProperties[PanelType.ID + "." + SIMON3_PAGERMOD].Value = null;

							//Record the error
							m_ErrorPhoneModeProps[2] = true;
						}
					}
				}
			}
		}

		private void RemoveOrChangeVER40MiscItems(int actionToProp)
		{
			if (JobProperties == null)
			{
				return;
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_2WAYRFTPVOICE))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_2WAYRFTPVOICE);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_2WAYRFTPVOICE].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_2WAYRFTPVOICE].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CUSTOMDEFAULTS))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_CUSTOMDEFAULTS);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_CUSTOMDEFAULTS].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_CUSTOMDEFAULTS].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_SERIALPORTPROTOCOL))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_SERIALPORTPROTOCOL);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_SERIALPORTPROTOCOL].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_SERIALPORTPROTOCOL].Value = null;
				}
			}

			//Remove the comm channel report1 property - don't have association but is a fixed number
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT1))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT1);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT1].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT1].Value = null;
				}
			}

			//Remove the comm channel report2 property - don't have association but is a fixed number
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT2))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT2);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT2].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT2].Value = null;
				}
			}

			//Remove the comm channel report3 property - don't have association but is a fixed number
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT3))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT3);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT3].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_COMMCHANNELRPT3].Value = null;
				}
			}

			//Remove the comm channel report1 property - don't have association but could be a table
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT1))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT1);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT1].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT1].Value = null;
				}
			}

			//Remove the comm channel report1 property - don't have association but could be a table
			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT2))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT2);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT2].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_REPORTINGCHANNELS + "." + SIMON3_DTIMCHANNELRPT2].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_REARMTIMER))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_REARMTIMER);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_REARMTIMER].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_REARMTIMER].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_HWIN2OUTPUTFUNCTION))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_HWIN2OUTPUTFUNCTION);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_HWIN2OUTPUTFUNCTION].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_HWIN2OUTPUTFUNCTION].Value = null;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_HWIN1OUTPUTFUNCTION))
			{
				if (actionToProp == SIMON3_REMOVEPROPACTION)
				{
					JobProperties.Remove(PanelType.ID + "." + SIMON3_HWIN1OUTPUTFUNCTION);
				}
				else if (actionToProp == SIMON3_UPLOADPROPACTION)
				{
					JobProperties[PanelType.ID + "." + SIMON3_HWIN1OUTPUTFUNCTION].Action = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
					JobProperties[PanelType.ID + "." + SIMON3_HWIN1OUTPUTFUNCTION].Value = null;
				}
			}
		}

		private void CheckIfAddingErr()
		{
			if (JobProperties == null)
			{
				return;
			}

			bool bAnyErrors = false;
			int i;
			SerializableErrorWrapper swError;
			JobProperty cErrProp;

			//Check the phone modes for possible error responses
			//These items aren't included in a job status update
			for (i = 0; i <= 2; i++)
			{
				if (m_ErrorPhoneModeProps[i])
				{
					swError = new SerializableErrorWrapper((int)REQUESTSERRORCODES.ERROR_PHONEMODE);
					cErrProp = new JobProperty("Test", swError, PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT);

					// Errors change the job status only while the job is pending or active. This
					// prevents a status that has already ended from being overwritten.
					if ((JOBSTATUS)JobSettings[JOBSETTING_ID.JS_L_JOB_STATUS].Value == JOBSTATUS.JS_B_PENDING
						|| (JOBSTATUS)JobSettings[JOBSETTING_ID.JS_L_JOB_STATUS].Value == JOBSTATUS.JS_A_ACTIVE)
					{
						//Set some flags to know where in the upload sequence the errors should be set
						bAnyErrors = true;
						JobSettings.SetJobStatus(JOBSTATUS.JS_F_ERRORRESPONSE, (int)REQUESTSERRORCODES.ERROR_PHONEMODE);
						JobSettings.UpdateReturnValForDisplay(E4CSRes.ResourceStrings.LoadString("WrongVerifyVal_RPTCHANNELS"));
					}

					// One phone mode error is enough. The flags after the first are not examined.
					break;
				}
			}
		
			//Check the sensors for errors that need further processing
			//These items ARE included in a job status update
			for (i = 0; i < SensorCount; i++)
			{
				if (m_ErrorSensorProps[i])
				{
					swError = new SerializableErrorWrapper((int)REQUESTSERRORCODES.ERROR_PHONEMODE);
					cErrProp = new JobProperty("Test", swError, PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT);
					// Sensor errors are also reported once a phone mode error has already set the
					// status, and the message then covers both channels and sensors.
					if (((JOBSTATUS)JobSettings[JOBSETTING_ID.JS_L_JOB_STATUS].Value == JOBSTATUS.JS_B_PENDING
						|| (JOBSTATUS)JobSettings[JOBSETTING_ID.JS_L_JOB_STATUS].Value == JOBSTATUS.JS_A_ACTIVE)
						|| bAnyErrors)
					{
						//Set some flags to know where in the upload sequence the errors should be set
						JobSettings.SetJobStatus(JOBSTATUS.JS_F_ERRORRESPONSE, (int)REQUESTSERRORCODES.ERROR_PHONEMODE);
						if (bAnyErrors)
						{
							JobSettings.UpdateReturnValForDisplay(E4CSRes.ResourceStrings.LoadString("WrongVerifyVal_RPTCHANNELSANDSENSORS"));
						}
						else
						{
							JobSettings.UpdateReturnValForDisplay(E4CSRes.ResourceStrings.LoadString("WrongVerifyVal_SENSORS"));
						}
					}

					// Only the first failing sensor is reported.
					break;
				}
			}
		}

		/// <summary>
		/// Removes the dealer, download and reporting items so the panel driver does not send them.
		/// </summary>
		protected virtual void DeleteOEMCodeProtectedItems()
		{
			if (JobProperties == null)
			{
				return;
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_DLPHONE))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_DLPHONE);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_DLCODE))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_DLCODE);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_DEALERCODE))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_DEALERCODE);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_PANELACCOUNT))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_PANELACCOUNT);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_PHONELOCK))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_PHONELOCK);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CSPHONE1))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_CSPHONE1);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CSPHONE2))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_CSPHONE2);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CS1_PHONEMOD))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_CS1_PHONEMOD);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CS2_PHONEMOD))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_CS2_PHONEMOD);
			}

			if (JobProperties.Contains(PanelType.ID + "." + SIMON3_CUSTOMDEFAULTS))
			{
				JobProperties.Remove(PanelType.ID + "." + SIMON3_CUSTOMDEFAULTS);
			}
		}

		protected virtual void ConvertTimerDatabaseValuesToProperties()
		{
			if (JobProperties == null)
			{
				return;
			}

			//The next phone test is handled a little different due to IPV6 move and the version
			if (ActualPanelVersion.CompareTo(new Version(3, 6)) < 0)
			{
				IJobProperty tempProp = null;
				JobProperty jpTestTime;

				switch (ActualPanelVersion.ToString(2))
				{
					case "3.5":
					case "3.4":
					case "3.3":
					if (JobProperties.Contains(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36))
					{
						tempProp = JobProperties[PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36];
						// The new key is added before the old one is removed. Value and action are
						// copied over, and the keys differ, so the add cannot collide.
						jpTestTime = new JobProperty(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER35, tempProp.Value, tempProp.Action);
						JobProperties.Add(jpTestTime);

						JobProperties.Remove(tempProp.Key);
					}
					break;

					case "3.2":
					case "3.1":
					if (JobProperties.Contains(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36))
					{
						tempProp = JobProperties[PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36];
						jpTestTime = new JobProperty(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER31, tempProp.Value, tempProp.Action);
						JobProperties.Add(jpTestTime);

						JobProperties.Remove(tempProp.Key);
					}
					break;
					
					case "3.0":
					if (JobProperties.Contains(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36))
					{
						tempProp = JobProperties[PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36];
						jpTestTime = new JobProperty(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER30, tempProp.Value, tempProp.Action);
						JobProperties.Add(jpTestTime);

						JobProperties.Remove(tempProp.Key);
					}
					break;

					default:
					break;
				}
			}
		}

		protected virtual void ConvertTimerPropertiesToDatabaseValues()
		{
			if (JobProperties == null)
			{
				return;
			}

			//The next phone test is handled a little different due to IPV6 move and the version
			if (ActualPanelVersion.CompareTo(new Version(3, 6)) < 0)
			{
				IJobProperty tempProp = null;
				JobProperty jpTestTime;

				switch (ActualPanelVersion.ToString(2))
				{
					case "3.5":
					case "3.4":
					case "3.3":
					if (JobProperties.Contains(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER35))
					{
						tempProp = JobProperties[PanelType.ID + "." + SIMON3_NEXTPHONETESTVER35];
						jpTestTime = new JobProperty(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36, tempProp.Value, tempProp.Action);
						JobProperties.Add(jpTestTime);

						JobProperties.Remove(tempProp.Key);
					}
					break;

					case "3.2":
					case "3.1":
					if (JobProperties.Contains(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER31))
					{
						tempProp = JobProperties[PanelType.ID + "." + SIMON3_NEXTPHONETESTVER31];
						jpTestTime = new JobProperty(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36, tempProp.Value, tempProp.Action);
						JobProperties.Add(jpTestTime);

						JobProperties.Remove(tempProp.Key);
					}
					break;

					case "3.0":
					if (JobProperties.Contains(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER30))
					{
						tempProp = JobProperties[PanelType.ID + "." + SIMON3_NEXTPHONETESTVER30];
						jpTestTime = new JobProperty(PanelType.ID + "." + SIMON3_NEXTPHONETESTVER36, tempProp.Value, tempProp.Action);
						JobProperties.Add(jpTestTime);

						JobProperties.Remove(tempProp.Key);
					}
					break;

					default:
					break;
				}
			}
		}

		//Simon 3 event log retrieval
		protected virtual void ConvertEventDatabaseValuesToBaseProperties()
		{
			//Grab all the event log events.
			for (int i = 0; i < SIMON3_EVENTCOUNT; i++)
			{
				ConvertEventSpecificDBValuesToProperties(i);
			}
		}

		/// <summary>
		/// The days-since-power-up value starts null. The first event that finds the shared
		/// property supplies it for all events after it.
		/// </summary>
		protected virtual void ConvertEventBasePropertiesToDatabaseValues()
		{
			object oDaysSincePowerUp = null;

			//Send the basic Simon 3 event log back down the pipe
			for (int i = 0; i < SIMON3_EVENTCOUNT; i++)
			{
				ConvertEventSpecificPropertiesToDBValues(i, ref oDaysSincePowerUp);
			}
		}

		protected virtual void ConvertEventSpecificDBValuesToProperties(int eventnum)
		{
			if (JobProperties == null)
			{
				return;
			}

			//Make sure there is an event description property for this event
			if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DESC))
			{
				IJobProperty propsTemp = null;

				//Create a blank event
				CSimon3Event cTempEvent = new CSimon3Event();

				//Insert what's missing to be able to convert the values..
				// a. Date High Days
				if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DATEHIGHDAYS))
				{
					// Missing date and time parts are added as upload with the blank event's
					// values. The panel fills them in, and the reverse conversion needs them.
					propsTemp = new JobProperty(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DATEHIGHDAYS, cTempEvent.DateHighDays, PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT);
					JobProperties.Add(propsTemp);
				}

				// b. Time
				if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_TIME))
				{
					propsTemp = new JobProperty(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_TIME, cTempEvent.Time, PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT);
					JobProperties.Add(propsTemp);
				}

				// c. Days Since Power Up
				if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENT_DAYSSINCEPOWERUPSTRING))
				{
					// DaysSincePowerUp is a single job-wide key, not per event, so it is added
					// only once.
					propsTemp = new JobProperty(PanelType.ID + "." + DBID_SIMON3_EVENT_DAYSSINCEPOWERUPSTRING, cTempEvent.DaysSincePowerUp, PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT);
					JobProperties.Add(propsTemp);
				}
				
				SimonEvents.Add(cTempEvent);
			}
		}

		protected virtual void ConvertEventSpecificPropertiesToDBValues(int eventnum, ref object dayssincepower)
		{
			if (JobProperties == null)
			{
				return;
			}

			//Make sure there is an event description property for this event
			if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DESC))
			{
				CSimon3Event cExistingEvent = SimonEvents[eventnum];

				IJobProperty cDBProps = null;

				//Event Description always be existing in a event
				bool bChanList = false;
				bool bDateExisting = false;
				bool bUserNumber = false;
				bool bCSReport = false;

				//Store data for later creation of corresponding table in panel.
				cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DESC];
				cExistingEvent.EventDesc = cDBProps.Value;

				//Store data for later creation of corresponding table in panel.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_CHANNELDATA))
				{
					bChanList = true;
					cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_CHANNELDATA];
					cExistingEvent.ChannelData = cDBProps.Value;
				}

				//Store date in event array for later
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DATE))
				{
					bDateExisting = true;
					cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DATE];
					cExistingEvent.Date = cDBProps.Value;
				}

				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_USERNUMBER))
				{
					bUserNumber = true;
					cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_USERNUMBER];
					cExistingEvent.UserNumber = cDBProps.Value;
				}

				// Store report to central station data for later.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_CS_REPORTED))
				{
					bCSReport = true;
					cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_CS_REPORTED];
					cExistingEvent.CSReport = cDBProps.Value;
				}

				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DATEHIGHDAYS))
				{
					cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DATEHIGHDAYS];
					// The date-high-days and time parts exist only for conversion. They are
					// removed so they do not go back to the database.
					cExistingEvent.DateHighDays = cDBProps.Value;

					// Don't send this down.
					JobProperties.Remove(cDBProps.Key);
				}

				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_TIME))
				{
					cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_TIME];
					cExistingEvent.Time = cDBProps.Value;

					// Don't send this down.
					JobProperties.Remove(cDBProps.Key);
				}

				//Store Simon 3 power up value
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_EVENT_DAYSSINCEPOWERUPSTRING))
				{
					cDBProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENT_DAYSSINCEPOWERUPSTRING];
					cExistingEvent.DaysSincePowerUp = cDBProps.Value;
					// The value is kept through the ref argument. After the first event removes
					// the shared property, the events after it get the same value at 1415.
					dayssincepower = cDBProps.Value;

					// Don't send this down.
					JobProperties.Remove(cDBProps.Key);
				}
				else
				{
					cExistingEvent.DaysSincePowerUp = dayssincepower;
				}

				//Now have all the event items - convert them
				cExistingEvent.ConvertEventPanelValuesToDatabaseValues();

				//Set the values into the job properties
				JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DESC].Value = cExistingEvent.EventDesc;
				if (bChanList)
				{
					JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_CHANNELDATA].Value = cExistingEvent.ChannelData;
				}
				if (bDateExisting)
				{
					JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_DATE].Value = cExistingEvent.Date;
				}
				if (bUserNumber)
				{
					JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_USERNUMBER].Value = cExistingEvent.UserNumber;
				}
				if (bCSReport)
				{
					JobProperties[PanelType.ID + "." + DBID_SIMON3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_SIMON3_EVENT_CS_REPORTED].Value = cExistingEvent.CSReport;
				}

				//Change the object data
				SimonEvents.RemoveAt(eventnum);
				SimonEvents.Insert(eventnum, cExistingEvent);		
			}
		}

		protected virtual void ConvertSensorBasePropertiesToDatabaseValues()
		{
			//Convert all the sensors in the list of user interface sensors.
			for (int i = 0; i < SensorCount; i++)
			{
				ConvertSensorSpecificPropertiesToDBValues(i);
			}
		}

		protected virtual void ConvertSensorDatabaseValuesToBaseProperties()
		{
			//Create array of sensors
			InitSensorArray();

			//Convert each sensor in the array
			for (int i = 0; i < SensorCount; i++)
			{
				ConvertSensorSpecificDBValuesToProperties(i);
			}
		}

		protected virtual void ConvertSensorSpecificDBValuesToProperties(int i)
		{
			if (JobProperties == null)
			{
				return;
			}

			IJobProperty tProps = null;

			// A slot past the sensor list is skipped without error.
			if ((SimonSensors == null) || (SimonSensors.Count <= i))
			{
				return;
			}

			CSimon3Sensor cSensor = SimonSensors[i];

			//Sensor ID is always going to be in the template.
			if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_ID))
			{
				PROPERTYACTION iSensorAct = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
				bool bX10Unit = false;
				bool bGroup = false;

				tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_ID];
				cSensor.SensorID = tProps.Value;
				iSensorAct = tProps.Action;

				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_PROGRAMMED))
				{
					tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_PROGRAMMED];
					// The programmed flag is not a panel table item, so it is read into the sensor
					// and then dropped from the job.
					cSensor.Programmed = tProps.Value;

					// Don't send this down.
					JobProperties.Remove(tProps.Key);
				}

				// Only sensors being downloaded are converted to panel format. Upload sensors keep
				// their values and only get the extra properties below.
				if (iSensorAct == PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT)
				{
					//Store group data in sensor class.  It can be several fields or nothing
					if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_DEVICEGROUP))
					{
						bGroup = true;
						tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_DEVICEGROUP];
						cSensor.DBGroup = tProps.Value;
					}

					//Store X10 unit number data in sensor class.  It can be several fields or nothing
					if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_X10UNIT))
					{
						bX10Unit = true;
						tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_X10UNIT];
						cSensor.X10Unit = tProps.Value;
					}

					//Now have all the sensor items
					if (!cSensor.ConvertSensorDatabaseValuesToPanelValues(VersionToDouble(UIPanelVersion), VersionToDouble(ActualPanelVersion), PanelType.ID))
					{
						// On a failed conversion the sensor is read back instead of written, and
						// every property of the sensor switches to upload so the error can go into
						// the job.
						iSensorAct = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;
						m_ErrorSensorProps[i] = true;

						//The error will need to go in the job, make sure
						//all properties of the sensors have that action set
						JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_ID].Action = iSensorAct;
						if (bGroup)
						{
							JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_DEVICEGROUP].Action = iSensorAct;
						}

						if (bX10Unit)
						{
							JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_X10UNIT].Action = iSensorAct;
						}
					}

					//Set the values into the job properties
					JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_ID].Value = cSensor.SensorID;

					if (bGroup)
					{
						JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_DEVICEGROUP].Value = cSensor.PanelGroupMask;
					}

					if (bX10Unit)
					{
						JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_X10UNIT].Value = cSensor.X10Unit;
					}
				}

				//Need to add new sections
				if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_TRIGGERVALUE))
				{
					// The trigger value is always added as download, whatever the sensor action.
					// Device type and key follow the sensor's action.
					tProps = new JobProperty(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_TRIGGERVALUE, cSensor.TriggerValue, PROPERTYACTION.PROPACTION_DOWNLOADPANELVALUETOCLIENT);
					JobProperties.Add(tProps);
				}

				if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_DEVICETYPE))
				{
					tProps = new JobProperty(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_DEVICETYPE, cSensor.DeviceType, iSensorAct);
					JobProperties.Add(tProps);
				}

				if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_ENCRYPTIONKEY))
				{
					tProps = new JobProperty(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_ENCRYPTIONKEY, cSensor.EncryptionKey, iSensorAct);
					JobProperties.Add(tProps);
				}

				//Change the object data
				SimonSensors.RemoveAt(i);
				SimonSensors.Insert(i, cSensor);		
			}
		}

		protected virtual void ConvertSensorSpecificPropertiesToDBValues(int i)
		{
			IJobProperty tProps = null;

			if (JobProperties == null)
			{
				return;
			}

			if ((SimonSensors == null) || (SimonSensors.Count <= i))
			{
				return;
			}

			CSimon3Sensor cSensor = SimonSensors[i];

			PROPERTYACTION act = PROPERTYACTION.PROPACTION_UPLOADPANELVALUETOCLIENT;

			//Sensor ID is always going to be in the template.
			if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_ID))
			{
				bool bGroup = false;
				bool bX10Unit = false;

				tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_ID];
				cSensor.SensorID = tProps.Value;
				act = tProps.Action;

				//Store group data in sensor class.  It can be several fields or nothing
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_DEVICEGROUP))
				{
					bGroup = true;
					tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_DEVICEGROUP];
					cSensor.PanelGroupMask = tProps.Value;
				}

				//Store X10 unit number data in sensor class.  It can be several fields or nothing
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_X10UNIT))
				{
					bX10Unit = true;
					tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_X10UNIT];
					cSensor.X10Unit = tProps.Value;
				}

				//Trigger value is a calculated value for Simon
				//Kill off what was sent down and used for calculation to be replaced later
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_TRIGGERVALUE))
				{
					tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_TRIGGERVALUE];
					JobProperties.Remove(tProps.Key);
				}

				//Kill off the gear code used for calculation of trigger value
				//This may also be recorded as part of a type field, but that record item will
				//cleanly replace it if present.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_DEVICETYPE))
				{
					tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_DEVICETYPE];
					cSensor.DeviceType = tProps.Value;
					JobProperties.Remove(tProps.Key);
				}

				//If there is an encrytion key - use it to calculate the trigger value
				//Kill the encryption key off after it has been used.
				//Sensor ID is always going to be in the encryption key field when present.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_ENCRYPTIONKEY))
				{
					tProps = JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_ENCRYPTIONKEY];
					cSensor.EncryptionKey = tProps.Value;
					JobProperties.Remove(tProps.Key);
				}


				//Convert from the incoming panel values to the values this converter uses to track database values
				cSensor.ConvertSensorPanelValuesToDatabaseValues();

				//Add back in the programmed property that won't have been in the panel table
				if (!JobProperties.Contains(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_PROGRAMMED))
				{
					tProps = new JobProperty(PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_PROGRAMMED, cSensor.Programmed, act);
					JobProperties.Add(tProps);
				}

				//Set the values into the job properties
				JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_ID].Value = cSensor.SensorID;

				if (bGroup)
				{
					JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_DEVICEGROUP].Value = cSensor.DBGroup;
				}

				if (bX10Unit)
				{
					JobProperties[PanelType.ID + "." + DBID_SIMON3_SENSORS + "(" + i.ToString() + ")." + DBID_SIMON3_SENSOR_X10UNIT].Value = cSensor.X10Unit;
				}

				//Change the object data
				SimonSensors.RemoveAt(i);
				SimonSensors.Insert(i, cSensor);
			}
		}

		///<summary>
		/// Class holds information regarding a Simon 3 Sensor.
		///</summary>
		protected class CSimon3Sensor
		{
			//Panel Software Version
			private double PanelVersion;

			//Defaults to just the the 6 digit sensor id
			protected const int SENSOR_DEFAULTLENGTH = 6;
			//Uses the 8 digit encryption key
			protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH = 16; //8 byte sensor + 8 byte key
			//Has an 8 digit block of xxxx00xx that is where the sensor ID usually would appear.
			//two optional models have that information blocked out
			protected const int SENSOR_LENGTH_8 = 8;
			protected const int SENSOR_ENCRYPTIONKEY_LENGTH = 8;
			protected const int SENSOR_DEVICETYPE_LENGTH = 2;
			//Long form of strongly encryption uses an 10 character string
			protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_LENGTH = 13;

			//Simon Sensor Weakly Encryption Key
			protected const string SENSOR_WEAKLYENCRYPTEDKEY = "77456B48";
			//Simon 3 Strongly Encrypted One Way identifying string
			protected const string SENSOR_STRONGLY_ENCRYPTED_ONEWAY = "0000";
			protected const string SENSOR_STRONGLY_ENCRYPTED_ONEWAY_EMEA = "000";

			//Simon 3 Start Digits for 8 digit database verions of sensors.
			protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX = "*";
			protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX = "K";
			protected const string SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX = "H";
			protected const string SENSOR_80BIT_UNENCRYPTED_PREFIX = "J";

			//Simon 3 Start Digits for 6 digit database sensors and the filler zero
			protected const string SENSOR_63BIT_UNENCRYPTED_PREFIX = "*";
			protected const string SENSOR_FILLER_ZERO = "0";

			//Simon 3 encryption keys for ranges of v3 sensors and where appropriate, the null type
			protected const string SESNOR_NULL_ENCRYPTION_KEY = "00000000";
			protected const string SENSOR_NULL_DEVICETYPE = "00";

			//Trigger null zero integer
			protected const int SENSOR_NULLZERO_INT = 0;

			//Null byte value
			protected const byte SENSOR_NULL0XFF_BYTE = 255;
			//Null translator value (group to mask)
			protected const byte SENSOR_NULL0X00_BYTE = 0;

			protected Dictionary<byte, int> m_GroupTranslator = new Dictionary<byte, int>();

			//Actual values that are downloaded from the panel to the panel.
			protected object m_Programmed;
			protected object m_SensorID;
			protected object m_EncryptionKey;
			protected object m_DeviceType;
			protected object m_DBGroup;
			protected object m_PanelGroupMask;
			protected object m_X10Unit;
			protected object m_TriggerValue;
			protected object m_AlarmInput;

			#region PublicFuncs
			public CSimon3Sensor()
			{
				InitSensor();
			}

			/// <summary>
			/// Only this constructor fills the group table. With the parameterless one the table is
			/// empty and every group conversion fails.
			/// </summary>
			public CSimon3Sensor(double panelVersion)
			{
				PanelVersion = panelVersion;
				InitSensor();
				InitGroups();
			}

			protected virtual void InitSensor()
			{
				m_Programmed = null;
				m_SensorID = null;
				m_EncryptionKey = null;
				m_DeviceType = null;
				m_X10Unit = null;
				m_DBGroup = null;
				m_PanelGroupMask = null;
				// The trigger value is always this constant, because TriggerValue has no setter.
				m_TriggerValue = SENSOR_STRONGLY_ENCRYPTED_ONEWAY;
				m_AlarmInput = null;
			}

			public virtual void InitGroups()
			{
				// Below 3.6 the 3.5 table is used. The two tables differ only in groups 2 and 3.
				if (PanelVersion < 3.6)
				{
					InitVER35Groups();
				}
				else
				{
					InitVER36Groups();
				}
			}

			protected void InitVER35Groups()
			{
				// Values obtained from table of sensors in IRM SIMON version 
				// Release 3.5
				// document number 12-0018
				m_GroupTranslator.Add(0, 6899);
				m_GroupTranslator.Add(1, 2803);
				m_GroupTranslator.Add(2, 4848);
				m_GroupTranslator.Add(3, 752);
				m_GroupTranslator.Add(4, 6897);
				m_GroupTranslator.Add(5, 6901);
				m_GroupTranslator.Add(6, 2801);
				m_GroupTranslator.Add(7, 2805);
				m_GroupTranslator.Add(8, 7155);
				m_GroupTranslator.Add(9, 39923);
				m_GroupTranslator.Add(10, 47955);
				m_GroupTranslator.Add(13, 15187);
				m_GroupTranslator.Add(14, 23411);
				m_GroupTranslator.Add(15, 23155);
				m_GroupTranslator.Add(16, 23347);
				m_GroupTranslator.Add(17, 23091);
				m_GroupTranslator.Add(18, 154163);
				m_GroupTranslator.Add(19, 39731);
				m_GroupTranslator.Add(20, 39475);
				m_GroupTranslator.Add(21, 6643);
				m_GroupTranslator.Add(22, 39411);
				m_GroupTranslator.Add(23, 6641);
				m_GroupTranslator.Add(24, 6649);
				m_GroupTranslator.Add(25, 5120);
				m_GroupTranslator.Add(26, 7154);
				m_GroupTranslator.Add(27, 4592);
				m_GroupTranslator.Add(28, 4336);
				m_GroupTranslator.Add(29, 7152);
				m_GroupTranslator.Add(32, 240);
				m_GroupTranslator.Add(34, 7153);
				m_GroupTranslator.Add(35, 39539);
				m_GroupTranslator.Add(36, 72691);
				m_GroupTranslator.Add(37, 266240);
				m_GroupTranslator.Add(38, 531440);
				// Mask 0 maps back to group 255, the null group. This matches SetToBlankSensor's
				// mask of 0.
				m_GroupTranslator.Add(0xFF, 0);
			}
			
			protected void InitVER36Groups()
			{
				// Values obtained from table of sensors in IRM SIMON version 
				// Release 3.6
				// document number 12-0019
				m_GroupTranslator.Add(0, 6899);
				m_GroupTranslator.Add(1, 2803);
				m_GroupTranslator.Add(2, 1053424);
				m_GroupTranslator.Add(3, 1049328);
				m_GroupTranslator.Add(4, 6897);
				m_GroupTranslator.Add(5, 6901);
				m_GroupTranslator.Add(6, 2801);
				m_GroupTranslator.Add(7, 2805);
				m_GroupTranslator.Add(8, 7155);
				m_GroupTranslator.Add(9, 39923);
				m_GroupTranslator.Add(10, 47955);
				m_GroupTranslator.Add(13, 15187);
				m_GroupTranslator.Add(14, 23411);
				m_GroupTranslator.Add(15, 23155);
				m_GroupTranslator.Add(16, 23347);
				m_GroupTranslator.Add(17, 23091);
				m_GroupTranslator.Add(18, 154163);
				m_GroupTranslator.Add(19, 39731);
				m_GroupTranslator.Add(20, 39475);
				m_GroupTranslator.Add(21, 6643);
				m_GroupTranslator.Add(22, 39411);
				m_GroupTranslator.Add(23, 6641);
				m_GroupTranslator.Add(24, 6649);
				m_GroupTranslator.Add(25, 5120);
				m_GroupTranslator.Add(26, 7154);
				m_GroupTranslator.Add(27, 4592);
				m_GroupTranslator.Add(28, 4336);
				m_GroupTranslator.Add(29, 7152);
				m_GroupTranslator.Add(32, 240);
				m_GroupTranslator.Add(34, 7153);
				m_GroupTranslator.Add(35, 39539);
				m_GroupTranslator.Add(36, 72691);
				m_GroupTranslator.Add(37, 266240);
				m_GroupTranslator.Add(38, 531440);
				m_GroupTranslator.Add(0xFF, 0);
			}

			protected Dictionary<byte, int> GroupTranslator
			{
				get { return m_GroupTranslator; }
			}

			public object SensorID
			{
				get { return m_SensorID; }
				set { m_SensorID = value; }
			}

			public object DeviceType
			{
				get { return m_DeviceType; }
				set { m_DeviceType = value; }
			}

			public object EncryptionKey
			{
				get { return m_EncryptionKey; }
				set { m_EncryptionKey = value; }
			}

			public object X10Unit
			{
				get { return m_X10Unit; }
				set { m_X10Unit = value; }
			}

			public object AlarmInput
			{
				get { return m_AlarmInput; }
				set { m_AlarmInput = value; }
			}
			
			public object Programmed
			{
				get { return m_Programmed; }
				set { m_Programmed = value; }
			}
			
			public object TriggerValue
			{
				get { return m_TriggerValue; }
			}

			public object DBGroup
			{
				get { return m_DBGroup; }
				set { m_DBGroup = value; }
			}

			public object PanelGroupMask
			{
				get { return m_PanelGroupMask; }
				set { m_PanelGroupMask = value; }
			}

			//Simon 3 Sensor retrieval
			public virtual void ConvertSensorPanelValuesToDatabaseValues()
			{
				//Convert the group - panel format back to the database value
				ConvertToDBGroupFromPanelGroupMask();

				//Convert the X10 unit - if there is an error
				if (VariantTools.VariantIsSerializableError(X10Unit))
				{
					// An X10 error is recorded, but conversion continues. A later error or blank
					// check can still overwrite it.
					AssignErrorCode(X10Unit);
				}

				if (VariantTools.VariantIsSerializableError(SensorID))
				{
					AssignErrorCode(SensorID);
					return;
				}

				//If the sensor ID is blank - no further conversion need assume a blank sensor
				if (VariantTools.VariantIsBlankString(SensorID))
				{
					SetToBlankSensor();
					return;
				}

				if (SensorID is string)
				{
					// Both key and type must be strings to rebuild the ID. Otherwise the sensor is
					// blanked, or the first error found is copied to all fields.
					if (!VariantTools.VariantIsSerializableError(EncryptionKey) && !VariantTools.VariantIsSerializableError(DeviceType))
					{
						if ((EncryptionKey is string) && (DeviceType is string))
						{
							if (!CalculateSensorIDForDatabase())
							{
								SetToBlankSensor();
								return;
							}
							else
							{
								// The sensor is marked programmed only after a successful rebuild.
								Programmed = Convert.ToBoolean(true);
							}
						}
						else
						{
							SetToBlankSensor();
						}
					}
					else
					{
						//Since the key or type value is missing - read this as an error
						if (VariantTools.VariantIsSerializableError(EncryptionKey))
						{
							AssignErrorCode(EncryptionKey);
						}
						else 
						{
							AssignErrorCode(DeviceType);
						}
					}
				}
				else
				{
					SetToBlankSensor();
				}
			}

			public virtual void ConvertSensorDatabaseValuesToPanelValues()
			{
				// Zero versions and type "0" skip the ring-hang-ring and version-specific group
				// checks.
				ConvertSensorDatabaseValuesToPanelValues(0, 0, "0");
			}

			public virtual bool ConvertSensorDatabaseValuesToPanelValues(double UIVer, double panelVer, string panelTypeID)
			{
				//Convert programmed values - but only convert them for Ring-hang-ring
				if (Programmed is bool)
				{
					if (Convert.ToBoolean(Programmed))
					{
						//Skip all killer calculations if the sensor isn't valid
						if (VariantTools.VariantIsBlankString(SensorID))
						{
							SetToBlankSensor();					
						}
						else if (VariantTools.VariantIsString(SensorID))
						{
							//Only ring-hang-ring seems to raise the legacy sensor to 80bit issue
							if (panelVer <= 3.5 && panelTypeID == "90" && !VerifiedSensorID())
							{
								InitSensor();
								return false;						
							}

							if ((ParseSensorIDFromDatabase()))
							{
								//Convert the group value for the sensor over from the db to the panel format
								if (!ConvertToPanelGroupMaskFromDBGroup(panelVer, panelTypeID))
								{
									InitSensor();
									return false;
								}
							}
							else
							{
								InitSensor();
								return false;
							}
						}
						else
						{
							//Simply can't convert this - no sensor ID available
							InitSensor();
							return false;
						}
					}
					else
					{
						//Skip all killer calculations
						SetToBlankSensor();
					}
				}
				return true;
			}
			#endregion

			#region Helper Funcs
			private bool VerifiedSensorID()
			{
				// This needs a non-empty ID. The caller has already excluded blank IDs.
				string stream1 = SensorID.ToString().Substring(0, 1);
				if (stream1 == SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX || stream1 == SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX)
				{
					return false;
				}
				return true;
			}

			//If the codes have been converted incorrectly, a sensor ID will be generated that can connect
			//to wrongly determine the panel uses 80bit sensors.
			//If the code has been encoded correctly, it will either be unencrypted or with a strongly
			//encrypted key
			protected virtual bool ParseSensorIDFromDatabase()
			{
				int iDBSensorLen = SensorID.ToString().Length;

				//Nothing to parse
				if (iDBSensorLen <= 0) return false;

				string stream1 = SensorID.ToString().Substring(0, 1);
				string fullSensorID = SensorID.ToString();

				switch (stream1)
				{
	                case SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX:
		                if (iDBSensorLen == SENSOR_LENGTH_8)
		                {
			                DeviceType = SENSOR_NULL_DEVICETYPE;
			                // Undoes the byte reversal in CalculateSensorIDForDatabase. For
			                // example "*0563412" takes the pairs at 6, 4 and 2, giving "12", "34"
			                // and "56", so the sensor ID is "123456". The "*0" prefix is dropped.
			                SensorID = fullSensorID.Substring(6, 2);
			                SensorID = SensorID + fullSensorID.Substring(4, 2);
			                SensorID = SensorID + fullSensorID.Substring(2, 2);
			                EncryptionKey = SESNOR_NULL_ENCRYPTION_KEY;
		                }
		                else if (iDBSensorLen == SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_LENGTH)
		                {
			                // This 13-character form is "*" + 2-character device type + 2 ID
			                // characters + 8-character key. For example, a type "TT", ID "AB" and
			                // key "KKKKKKKK" become SensorID "AB0000", with the "0000" marking it
			                // as strongly encrypted one-way.
			                DeviceType = fullSensorID.Substring(1, 2);
			                SensorID = fullSensorID.Substring(3, 2);
			                SensorID = SensorID + SENSOR_STRONGLY_ENCRYPTED_ONEWAY;
			                EncryptionKey = fullSensorID.Substring(5, 8);
		                }
		                else
		                {
			                return false;
		                }
		                break;
	                case SENSOR_80BIT_UNENCRYPTED_PREFIX:
		                if (iDBSensorLen == SENSOR_LENGTH_8)
		                {
			                // The 8-character "J" form is "J" + 2-character type + 5 ID
			                // characters. The sixth ID character is restored as the filler zero,
			                // so "J0212345" gives type "02" and ID "123450".
			                DeviceType = fullSensorID.Substring(1, 2);
			                SensorID = fullSensorID.Substring(3, 5);
			                SensorID = SensorID + SENSOR_FILLER_ZERO;
			                EncryptionKey = SESNOR_NULL_ENCRYPTION_KEY;
		                }
		                else
		                {
			                return false;
		                }
		                break;
	                case SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX:
		                if (iDBSensorLen == SENSOR_LENGTH_8)
		                {
			                // Same layout as the "J" form, but the key is always the fixed weakly
			                // encrypted key and is not taken from the string.
			                DeviceType = fullSensorID.Substring(1, 2);
			                SensorID = fullSensorID.Substring(3, 5);
			                SensorID = SensorID + SENSOR_FILLER_ZERO;
			                EncryptionKey = SENSOR_WEAKLYENCRYPTEDKEY;
		                }
		                else
		                {
			                return false;
		                }
		                break;
	                case SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX:
		                if (iDBSensorLen == SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH)
		                {
			                // This 16-character form is "K" + 2-character type + 5 ID characters +
			                // 8-character key. The filler zero is appended to the ID, as in the
			                // "J" and "H" cases.
			                DeviceType = fullSensorID.Substring(1, 2);
			                SensorID = fullSensorID.Substring(3, 5);
			                SensorID = SensorID + SENSOR_FILLER_ZERO;
			                EncryptionKey = fullSensorID.Substring(8, 8);

		                }
		                else
		                {
			                return false;
		                }
		                break;
	                // An unknown first character, or a length that does not match its prefix,
	                // leaves the sensor unparsed. The caller then resets it and reports failure.
	                default:
		                return false;
                }

                return true;
            }

            /// <summary>
            /// Builds the database form of the ID from the 6-character panel ID, device type and
            /// key. The prefix it picks depends on which of them are present.
            /// </summary>
            protected virtual bool CalculateSensorIDForDatabase()
            {
                string newSensorID = "";

                // Only a 6-character panel ID can be converted. Any other length makes the caller
                // blank the sensor.
                if (SENSOR_DEFAULTLENGTH != SensorID.ToString().Length)
                {
                    return false;
                }

                string sensorID = SensorID.ToString();

                //key of 00000000 is often not in the panel db if sensor is unencrypted
                //Reverse the sensor based - note that this doesn't convert to the panel format of the byte array
                if (VariantTools.VariantIsBlankString(EncryptionKey))
                {
                    // A blank key with a blank type is the short unencrypted form. It reverses the
                    // byte pairs, so "123456" becomes "*0563412", which ParseSensorIDFromDatabase
                    // turns back into "123456".
                    if (VariantTools.VariantIsBlankString(DeviceType))
                    {
                        newSensorID = SENSOR_63BIT_UNENCRYPTED_PREFIX + SENSOR_FILLER_ZERO;
                        newSensorID = newSensorID + sensorID.Substring(4, 2);
                        newSensorID = newSensorID + sensorID.Substring(2, 2);
                        newSensorID = newSensorID + sensorID.Substring(0, 2);
                    }
                    else    // sensor is 80-bit unencrypted
                    {
                        // Drops the last ID character, which is the filler zero. For example, type
                        // "02" with ID "123450" becomes "J0212345".
                        newSensorID = SENSOR_80BIT_UNENCRYPTED_PREFIX;
                        newSensorID = newSensorID + DeviceType.ToString();
                        newSensorID = newSensorID + sensorID.Substring(0, sensorID.Length - 1);
                    }
                }
                else if (EncryptionKey.ToString() == SENSOR_WEAKLYENCRYPTEDKEY)
                {   // this is an weakly encrypted 80 bit value, so convert special
                    newSensorID = SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX;
                    newSensorID = newSensorID + DeviceType.ToString();
                    newSensorID = newSensorID + sensorID.Substring(0, sensorID.Length - 1);
                }
                else if (sensorID.Substring(2, 4) == SENSOR_STRONGLY_ENCRYPTED_ONEWAY)
                {
                    //Strongly Encrypted One Way with No Device Type and no Key
                    newSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX;
                    newSensorID += DeviceType.ToString();
                    newSensorID += sensorID.Substring(0, 2);
                    newSensorID += EncryptionKey.ToString();
                    
                }
                else
                {
                    //Strongly encrypted 2-way 80 bit sensors - not sure how they appear
                    newSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX;
                    newSensorID = newSensorID + DeviceType.ToString();
                    newSensorID = newSensorID + sensorID.Substring(0, sensorID.Length - 1);
                    newSensorID = newSensorID + EncryptionKey.ToString();
                }

                //All cases are computed, set the sensor ID
                SensorID = newSensorID;
                return true;
            }

            protected void AssignErrorCode(object error)
            {
                Programmed = error;
                SensorID = error;
                X10Unit = error;
                DBGroup = error;
                AlarmInput = error;

                //Make sure the 80bit to 63 bit assignments won't
                //overwrite error by having those values become error
                DeviceType = error;
                EncryptionKey = error;
            }

            protected void SetToBlankSensor()
            {
                SensorID = "";
                Programmed = false;
                DeviceType = "";
                EncryptionKey = "";
                // A blank sensor uses 255 for X10 unit and group, and 0 for the mask and alarm
                // input.
                X10Unit = SENSOR_NULL0XFF_BYTE;
                DBGroup = SENSOR_NULL0XFF_BYTE;
                PanelGroupMask = SENSOR_NULLZERO_INT;
                AlarmInput = SENSOR_NULL0X00_BYTE;
            }
            #endregion

            #region Group Helpers
            /// <summary>
            /// Fills PanelGroupMask from DBGroup using the version table. It returns false for a
            /// non-byte group, the null group, a refused group or a group not in the table.
            /// </summary>
            protected bool ConvertToPanelGroupMaskFromDBGroup(double panelVer, string panelTypeID)
            {
                if (DBGroup is byte)
                {
                    // Group 255 is the null group and cannot be sent as a programmed sensor.
                    if (Convert.ToByte(DBGroup) == SENSOR_NULL0XFF_BYTE)
                    {
                        return false;
                    }

                    //Initialize the group mask
                    PanelGroupMask = SENSOR_NULLZERO_INT;

                    //V3.2 - do not allow Sensors 35(Gas Detector #1) and 36(Gas Detector #2) to be programmed as Ring-Hang-Ring
                    if (panelVer <= 3.2 && panelTypeID == SIMON3_RINGHANGRING)
                    {
                        // On ring-hang-ring panels up to 3.2, groups 35 and above, other than 255,
                        // are refused.
                        if (Convert.ToByte(DBGroup) >= 35 && Convert.ToByte(DBGroup) != 255)
                        {
                            return false;
                        }
                    }
                    // Panel type 50 before version 1.4
                    else if (panelVer < 1.4 && panelTypeID == "50" && Convert.ToByte(DBGroup) == 43)
                    {
                        return false;
                    }

                    // A group missing from the table fails the conversion, for example 11, 12, 30,
                    // 31 or 33.
                    if (m_GroupTranslator.ContainsKey(Convert.ToByte(DBGroup)))
                    {
                        PanelGroupMask = m_GroupTranslator[Convert.ToByte(DBGroup)];
                        return true;
                    }  
                }
                return false;
            }

            /// <summary>
            /// This is the reverse lookup of the group table. An error in the mask spreads to every
            /// sensor field.
            /// </summary>
            protected void ConvertToDBGroupFromPanelGroupMask()
            {
                if (!VariantTools.VariantIsSerializableError(PanelGroupMask))
                {
                    if (PanelGroupMask is int)
                    {
                        // A mask not found in the table falls back to group 255. Because the
                        // search stops at the first match, duplicate mask values map to the first
                        // key enumerated.
                        DBGroup = SENSOR_NULL0XFF_BYTE;

                        int i = Convert.ToInt32(PanelGroupMask);
                        foreach(KeyValuePair<byte, int> kvp in m_GroupTranslator)
                        {
                            if (kvp.Value == i)
                            {
                                DBGroup = kvp.Key;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A mask that is neither an error nor an int blanks the whole sensor.
                        SetToBlankSensor();
                    }
                }
                else
                {
                    AssignErrorCode(PanelGroupMask); 
                }
            }

            #endregion
        }
	}
}
