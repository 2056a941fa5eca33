using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.ElvaZa;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels.Session;
using DeviceLib;
using CommonTools.Collections;
using RemotingJobServer;
using CommonObjects;

namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
	/// <summary>
	/// Wrapper for procedures that are common to BRIVIREN Panels.
	/// </summary>
	public partial class CTaltaTec : CJobProcessor
	{
		#region Public

		protected int SetPreamble()
		{	
			if (BRIVIRENPanelInfo.EnhancedPanel)
			{
				IProcedureRequest lProcReq = new CITIProc_AdjustPreamble();
				ushort lwpreamble = 100; 

				//get the preamble to use
				if (m_DevSession is IDevSerialSession)
				{
					// For serial sessions the session preamble replaces the default of 100;
					// Convert.ToUInt16 throws if it is outside 0 to 65535.
					lwpreamble = Convert.ToUInt16(((IDevSerialSession)m_DevSession).Preamble);
				}

				// set the preamble.  Preamble has to be set on both panel and driver.
				if (lwpreamble > 0 && lwpreamble <= 65535)	// legal preamble range
				{
					//Add new preamble
					((IList)lProcReq).Add(lwpreamble);

					//Call Preamble procedures 
					IProcedureResponse lProcRes = null;
					// A missing or failed response is only traced; the method always returns 0, so
					// the job continues.
					lProcRes = PanelCommManager.CallProcedure(lProcReq, "", 2);	// shorter timeout OK here

					if (lProcRes == null)
					{
						System.Diagnostics.Trace.WriteLine(
							string.Format("CTaltaTec.SetPreamble() Account[{0}] FAILED with no response ",
										PanelSession.Results.PanelID.AccountNumber));
					}

					if (lProcRes != null && lProcRes.Result != 0)
					{
						System.Diagnostics.Trace.WriteLine(
							string.Format("CTaltaTec.SetPreamble() Account[{0}] FAILED with response {1} ",
										PanelSession.Results.PanelID.AccountNumber, lProcRes.Result));
					}
				}
				else
				{
					System.Diagnostics.Trace.WriteLine(
							string.Format("CTaltaTec.SetPreamble() Account[{0}] Preamble not set, outside of range {1} ",
										PanelSession.Results.PanelID.AccountNumber, lwpreamble));
				}
			}
			return 0;
		}

		/// <summary>
		/// The call-in or call-out trace is the only effect of IsCallin here; both paths request
		/// codes the same way, and both parameters go unused.
		/// </summary>
		private Array DLCode(IPanelID PaneID, CITIProc_AccountResponse.ACCOUNTACTION CallinJobType)
		{
			string[] lDLs = null;
			if (IsCallin)
			{
				System.Diagnostics.Trace.WriteLine("CTaltaTec.DLCode() IsCall-in");
			}
			else  //call-out job
			{
				System.Diagnostics.Trace.WriteLine("CTaltaTec.DLCode() IsCall-out");
			}

			// If the callback is missing, null is returned after a critical log entry; callers
			// must allow for a null array.
			if (Callbacks != null && Callbacks.GetDownloaderAccessCodes != null)
			{
				Callbacks.GetDownloaderAccessCodes(PanelSession.Results.PanelID, ref lDLs);
			}
			else
			{
				LogManager.Write(LogLevel.Critical, string.Format("CTaltaTec.DLCode() [{0}]",
					Callbacks == null ? "CTaltaTec.Callbacks  == null" : "CTaltaTec.Callbacks.GetDownloaderAccessCodes == null"));
			}

			return lDLs;
		}

		/// <summary>
		/// Validate the Account and PanelType resolved by the JobProcessor with the
		/// contents of IJobResults.  This check is performed when we are making a call to a panel
		/// because the expectation is that the panel should report the same AccountID and
		/// PanelType that access selected in the OEM database.
		/// </summary>
		protected int IsCompatiblePanelType()
		{
			// Only bother making compatibility checks if this is an outgoing call. Since an
			// incoming call may "buy" an account from one of the account pools, it may have
			// an account in Access which is different from what was originally programmed.
			if (!IsCallin && PanelSession.Results.PanelID.Type.Name != PanelSession.Settings.PanelID.Type.Name)
			{
				// Results indicate that we are on the wrong panel type
				// Save whatever we find for the error log
				PanelSession.Results.WrongVerificationVal = PanelSession.Results.PanelID.Type.Name;

				// stop - indicate and log the failure
				return 30;
			}

			// check that the current version of the panel is backwards compatible with
			// the Access panel that we are expecting
			DeviceMap.DeviceMap deviceMap = null;
			// See if a device map definition exists
			if (m_DeviceMapLoader.DeviceMapDefinitions.Contains(PanelSession.Results.PanelID.Type.ID))
				deviceMap = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Results.PanelID.Type.ID];
			// A panel type with no device map is refused with 6, just as incompatible versions
			// are.
			if (deviceMap != null)
			{
				// put the device map versions into the value collection
				PanelTypeResolver.PanelValues["InitialPanelVersion"] = deviceMap.InitialPanelVersion;
				// Both version limits are stored in the shared PanelValues before the
				// compatibility check reads them.
				PanelTypeResolver.PanelValues["LatestPanelVersion"] = deviceMap.LatestPanelVersion;

				// check the compatibility of these two panel versions
				if (!PanelTypeResolver.ValuesAreCompatible(PanelSession.Settings.PanelID.Type, PanelTypeResolver.PanelValues))
					// stop - indicate and log the failure
					return 6;
			}
			else
			{
				// we didn't find a device map so we definitely don't have what we need to compare
				return 6;
			}

			// We get here, we are GO for launch
			return 0;
		}

		/// <summary>
		/// Once we have access to the partition 3 account number information,
		/// compare with the account number stored in Access (from elsewhere). 
		/// If the stored OEM code is 255, then replace it with this one and continue on
		/// If they don't match, flag as failure and return.
		/// This needs to be done after the readin of the panel account code memory with the DLs
		/// and before the DLs are checked
		/// </summary>
		protected void CompareOEMCodes()
		{
			// Only do this if the panel is running an applicable version = 
			if (!OEMCodeInPanelExists)	// might have not existed on earlier panels
			{
				// Panels without an OEM code count as success, so no dealer code check takes
				// place.
				PanelSession.Results.OEMResult = OEMRESULT.Success;
			}
			else
			{
				// point OEM code verification flag to "false" since we are doing it here
				PanelSession.Settings.VerifyDealerCode = false;

				// Default to a OEMCode byte = 1 it doesn't exist or hasn't been readin yet
				// if the callin panel supports DLCodes
				if (!OEMCodeInPanelRetrieved)
				{
					LogManager.Write(LogLevel.Warning, string.Format("CTaltaTec.CompareOEMCodes() Account[{0}] assigned default OEMCode.",
						PanelSession.Results.PanelID.AccountNumber));
					// invalid OEMcode because it has never been read in
					PanelSession.Results.OEMCode = 1;
				}

				// see if at least one of these dealer codes match
				if (PanelSession.Settings.SupportedOEMCodes.GetUpperBound(0) >= 0)
				{
					// The result is written for each code tried; it ends as SuccessMatch on the
					// first match, otherwise as Failure after the last code.
					for (int i = 0; i <= PanelSession.Settings.SupportedOEMCodes.GetUpperBound(0); i++)
					{
						// Convert.ToInt16 throws for codes outside the Int16 range.
						int lOEMCodeToTest = Convert.ToInt16(PanelSession.Settings.SupportedOEMCodes.GetValue(i));
						System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec.CompareOEMCodes() PanelOEMCode:[{0}]  firstDBOEMCode:{1} ",
										PanelSession.Results.OEMCode, lOEMCodeToTest));

						// if we haven't matched one of the codes yet
						if (PanelSession.Results.OEMCode != lOEMCodeToTest)
						{
							PanelSession.Results.OEMResult = OEMRESULT.Failure;// no match yet
						}
						else
						{
							PanelSession.Results.OEMResult = OEMRESULT.SuccessMatch;
							break;	// drop out at first match
						}
					}
				}
				else
				{
					// An empty code list always fails, even when a default OEM code was assigned
					// above.
					PanelSession.Results.OEMResult = OEMRESULT.Failure;	//*it* doesn't match because there were no codes
				}
			}
			System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec.CompareOEMCodes() OEMCodeResult:[{0}] ", PanelSession.Results.OEMResult));
		}
		#region Preamble

		/// <summary>
		/// Default panel preamble is 0
		/// </summary>
		private int Preamble { get { return 0; } }
		#endregion

		/// <summary>
		/// Call a property that corresponds to a procedure.
		/// </summary>
		/// <param name="prop">The property whose procedure to call.</param>
		protected override bool CallTransferProcedure(IProcedureDeviceProperty prop)
		{
			string sProcName = prop.ProcName;

			// Names not listed here return false, which leaves the property to the base handling.
			switch (sProcName)
			{
				case ("TransferNXExtendedZoneStatus"): return TransferNXExtendedZoneStatus(prop);
				case ("TransferNXExtendedSystemStatus"): return TransferNXExtendedSystemStatus(prop);
				case ("TransferNXExtendedPartitionStatus"): return TransferNXExtendedPartitionStatus(prop);
				case ("TransferStatusDateTime"): return TransferStatusDateTime(prop);
				case ("TransferArmDisarmStatus"): return TransferArmDisarmStatus(prop);
				case ("TransferArmDisarmCommand"): return TransferArmDisarmCommand(prop);	// CC Arm/Disarm
				case ("TransferNXExtendedArmDisarmCommand"): return TransferNXExtendedArmDisarmCommand(prop);	// CC Arm/Disarm
				case ("TransferNXExtendedZoneBypassCommand"): return TransferNXExtendedZoneBypassCommand(prop);
				case ("TransferPremisesConnectKey"): return TransferPremisesConnectKey(prop);
				// Simon XT Procedures:
				case ("TransferSimonXTZoneStatus"): return TransferSimonXTZoneStatus(prop);
				case ("TransferSimonXTPartitionStatus"): return TransferSimonXTPartitionStatus(prop);
				case ("TransferSimonXTSensorGroupLCDFix"): return TransferSimonXTSensorGroupLCDFix(prop);
				case ("TransferSimon3xJamDetectPatch"): return TransferSimon3xJamDetectPatch(prop);
				default: return false;
			}
		}

		protected bool TransferPremisesConnectKey(IProcedureDeviceProperty prop)
		{
			// LotNumber is answered locally with the value 2 and never reaches the panel.
			if (prop.Name == "LotNumber")
			{
				prop.Value = (byte)2;
				prop.ActionResult = ACTIONRESULT.SUCCESS;
				return true;
			}

			// Success is set up front, so every path returns true with SUCCESS even when the read
			// or write below fails.
			prop.ActionResult = ACTIONRESULT.SUCCESS;

			if (prop.Action == PROPERTYACTION.WriteToPanel)
			{
				DeviceMap.MemoryMap mmap = GetMemoryMapFromProperty(prop);
				IMemoryAddress Address = new CMemoryAddress((byte)14, mmap.BitAddress);	// PC program block
				int BlockSize = mmap.BitSize;

				/// reads panel programmer block in an attempt to detect local PC connect
				/// Note the size is 2 bytes larger then what is needed to determine if the panel
				/// is ready or NOT.  We don't want to write back the last 2 bytes because we will
				/// get a CS error the panel is ready to be programmed.  We will write just the premises
				/// connect key without the 2 byte.  This will tell the panel that the programmer is done.
				CMemoryBlockAction memAction = new CMemoryBlockAction(Address, BlockSize + 8, "EEPROM",
					MemoryAction.Read);
				if (ReadMemory(memAction) == 1)
				{
					// If all bits are set 0xff.  This is the normal (not ready for programming) panel response)
					if (memAction.AllBitsSet)	
					{
						/// 4.ff.ff - Panel is ready to take the premises connect key.
						/// Write the Premises Connect Key (0x12) to the Panel
						memAction = new CMemoryBlockAction(Address, BlockSize, "EEPROM", MemoryAction.Write);
						prop.ValueToMemory(prop.Value, memAction);	// Note always writes a value of 2 (defined by BRIVIREN)

						if (WriteMemory(memAction) == 1)	// Write a value of 0x12
						{
							/// 4.13.14 - Premises Connect Accepted
							// Enter Programming Mode was fully accepted
							prop.ActionResult = ACTIONRESULT.SUCCESS;

							// Read the program block to confirm out connect sequence was accepted
							object value = null;
							prop.ValueFromMemory(memAction, ref value);
							prop.Value = value;

							// power down programming mode
							Address.BitAddress = Address.BitAddress + BlockSize;
							memAction = new CMemoryBlockAction(Address, 8, "EEPROM", MemoryAction.Write);
							memAction[0] = (byte)0x02;
							WriteMemory(memAction);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Transfers a value to control the armed state of the panel.
		/// </summary>
		/// <param name="prop">An IProcedureProperty object that implements 
		/// memory normalization functions.</param>
		protected bool TransferArmDisarmCommand(IProcedureDeviceProperty prop)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("TransferArmDisarmCommand {0}", prop.ID));

			if (prop.Action == PROPERTYACTION.WriteToPanel &&
				prop.Name.EndsWith(PROPNAME_ARMDISARMCMD))
			{
				byte lCmd = 0;

				// get partition and command information
				if (!(prop.Value is System.DBNull))
				{
					lCmd = Convert.ToByte(prop.Value);
				}

				string sPropID = prop.ID;
				int idx = 0;
				byte lPartition = 0;

				// get partition number
				idx = sPropID.LastIndexOf(")");
				if (idx > 0)
				{
					sPropID = sPropID.Substring(0, idx);
					idx = sPropID.LastIndexOf("(");
					sPropID = sPropID.Substring(idx + 1, sPropID.Length - idx - 1);
					// Convert.ToByte throws if the text between the brackets is not a number from
					// 0 to 255.
					lPartition = Convert.ToByte(sPropID);
				}

				// call and report
				if (this.SetArmDisarmCommand(prop, lCmd, lPartition))
				{
					return true;
				}
			}
			// Cannot return previously read arm state
			prop.Value = Convert.ToByte(0);
			return false;
		}

		/// <summary>
		/// Set the armed state of a BRIVIREN panel using key fob press.
		/// </summary>
		/// <param name="prop">Procedure Device Property</param>
		/// <param name="armCommand">Arm Disarm command</param>
		/// <returns>Success/failure</returns>
		protected bool SetArmDisarmCommand(IProcedureDeviceProperty prop, byte armCommand, byte partition)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("SetArmDisarmCommand"));

			byte ArmingStatus = 0;

			BridaFen.Enterprise.Downloader.DeviceData.IProcedureDeviceProperty pdp = GetReadArmDisarmStatusProp(partition);

			if ((pdp != null) && (ReadArmDisarmStatus(pdp)) && (pdp.ActionResult == BridaFen.Enterprise.Downloader.DeviceData.ACTIONRESULT.SUCCESS))
			{
				ArmingStatus = Convert.ToByte(pdp.Value);

				System.Diagnostics.Trace.WriteLine(string.Format("SetArmDisarmCommand() Current arming status: {0}", ArmingStatus));

				bool lCmdWritten = false;

				// Commands: 0 = arm safe, 1 = disarm, 2 = arm away, 3 = arm stay, 4 = arm night
				// Status:   1 = disarmed, 2 = armed stay, 3 = armed night, 4 = armed away
				switch (armCommand)
				{
					case 1:	// disarm
						switch (ArmingStatus)
						{
							case 1:	// Already disarmed
								prop.ActionResult = ACTIONRESULT.SUCCESS;
								return true;
							default:
								lCmdWritten = WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.DisarmByKeyFobKeyPress, true);
								break;
						}
						break;

					case 3: // arm stay
						switch (ArmingStatus)
						{
							case 2:	// Already armed stay 
								prop.ActionResult = ACTIONRESULT.SUCCESS;
								return true;
							case 3:	// power to arm stay from arm night
							case 4:	// power to arm stay from arm away
								// Moving between armed modes goes through disarm first; each later
								// press passes false so the last-user write happens once per
								// sequence.
								if (this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.DisarmByKeyFobKeyPress, true))
								{
									lCmdWritten = this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmStayByKeyFobKeyPress, false);
								}
								else
								{
									return false;
								}
								break;
							default:
								lCmdWritten = this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmStayByKeyFobKeyPress, true);
								break;
						}
						break;
					case 2: // arm away
						switch (ArmingStatus)
						{
							case 4:	// Already armed away
								prop.ActionResult = ACTIONRESULT.SUCCESS;
								return true;
							case 2:	 // power to arm away from arm stay
							case 3:   // power to arm away from arm night
								// Going from stay or night to away presses disarm, then stay, then
								// away; the chain stops at the first write that fails.
								if (this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.DisarmByKeyFobKeyPress, true) &&
									this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmStayByKeyFobKeyPress, false))
								{
									lCmdWritten = this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmAwayKeyPress, false);
								}
								else
								{
									return false;
								}
								break;
							default:
								if (this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmStayByKeyFobKeyPress, true))
								{
									lCmdWritten = this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmAwayKeyPress, false);
								}
								else
								{
									return false;
								}
								break;
						}
						break;
					case 4: // arm night
						switch (ArmingStatus)
						{
							case 3:	// Already armed night
								prop.ActionResult = ACTIONRESULT.SUCCESS;
								return true;
							case 2:	// power to arm night from arm stay
							case 4:	// power to arm night from arm away
								// Night is reached by the arm-away key press, here after a disarm;
								// the status check further down expects status 3 for command 4.
								if (this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.DisarmByKeyFobKeyPress, true))
								{
									lCmdWritten = this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmAwayKeyPress, false);
								}
								else
								{
									return false;
								}
								break;
							default:
								lCmdWritten = this.WriteArmDisarmCommand(prop, BRIVIRENPanelInfo.ArmAwayKeyPress, true);
								break;
						}
						break;

					// Arm safe sets ActionResult to 0 and returns success without reading or
					// writing anything more.
					case 0: // arm safe
						prop.ActionResult = 0;
						return true;

					default:
						return false;
				}

				if (lCmdWritten)
				{
					prop.Value = Convert.ToByte(armCommand);
					// Do not change the Value of written memory back

					if (BRIVIRENPanelInfo.PanelType.ID == "70")	// Simon 3
					{
						prop.ActionResult = ACTIONRESULT.SUCCESS;
						return true;
					}
					else if (ReadArmDisarmStatus(pdp))
					{
						if (pdp.ActionResult == ACTIONRESULT.SUCCESS)
						{
							ArmingStatus = Convert.ToByte(pdp.Value);
							// Commands and status use different numbers, so this pairs them
							// explicitly: stay is command 3 and status 2, away is command 2 and
							// status 4, night is command 4 and status 3.
							if ((ArmingStatus == ARMDISARMSTATUS_DISARM && armCommand == ARMDISARMCMD_DISARM) ||
								(ArmingStatus == ARMDISARMSTATUS_ARMSTAY && armCommand == ARMDISARMCMD_ARMSTAY) ||
								(ArmingStatus == ARMDISARMSTATUS_ARMAWAY && armCommand == ARMDISARMCMD_ARMAWAY) ||
								(ArmingStatus == ARMDISARMSTATUS_ARMMOTIONSONLY && armCommand == ARMDISARMCMD_ARMMOTIONSONLY))
							{
								System.Diagnostics.Trace.WriteLine(
									string.Format("SetArmDisarmCommand After Last Status Read Matches Command() : ProcedureProp {0} Value {1} ActionResult {2} \n",
									prop.Name,
									prop.Value.ToString(),
									prop.ActionResult.ToString()));
								return true;
							}

							System.Diagnostics.Trace.WriteLine(
								string.Format("SetArmDisarmCommand Status Read Mismatch of Command() : ProcedureProp {0} Command {1} Status {2} \n",
								prop.Name,
								armCommand.ToString(),
								ArmingStatus.ToString()));
							prop.ActionResult = 34;	// failed
						}
						else if ((pdp.ActionResult == 24) ||	// code rejected
								(pdp.ActionResult == 39))	// command ignored
						{
							return true;
						}
					}
				}
			}
			System.Diagnostics.Trace.WriteLine(
				string.Format("SetArmDisarmCommand FAILED() : Command {0}  Status {1} \n",
				armCommand.ToString(),
				ArmingStatus.ToString()));
			return false;
		}

		/// <summary>
		/// Function to write arm/disarm command in to the panel by toggling alarm bit.
		/// </summary>
		/// <param name="prop">Procedure device property whose procedure to call.</param>
		/// <param name="armCommand">Arm/Disarm command to send.</param>
		/// <param name="writeLastUserProperty">Parameter to write last user property. if set and the first memory map is written then the last user property is set.</param>
		/// <returns>Returns readback value.</returns>
		/// Added this function as part of SPR 30961/30962
		protected bool WriteArmDisarmCommand(IProcedureDeviceProperty prop, byte armCommand, bool writeLastUserProperty)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec::WriteArmDisarmCommand: [{0}] armCommand: [{1}]",
				prop.ID, armCommand));

			DeviceMap.MemoryMaps mmaps = prop.ProcMemory;

			bool bReadValue = false;

			if (writeLastUserProperty)
			{
				// Write Last User Property.
				// This memory address must be written whenever the first memory map is written.
				DeviceMap.DeviceMap dm = m_DeviceMapLoader.DeviceMapDefinitions[BRIVIRENPanelInfo.PanelType.ID];
				DeviceMap.DeviceMapProperty dmp = null;

				// A missing device map or last-user property skips this write without error and
				// the key press still goes ahead.
				if (dm != null)
				{
					dmp = dm.ExternalProperties[String.Format("{0}.C_PartitionStatus.PartLastUser", BRIVIRENPanelInfo.PanelType.Name)];
				}

				if (dmp != null)
				{
					DeviceMap.MemoryMap lastUserPropertyAddress = dmp.MemoryMaps.GetByIndex(0);

					CMemoryBlockAction actionLastUserCode =
						new CMemoryBlockAction(lastUserPropertyAddress.BitAddressing, lastUserPropertyAddress.BitAddress, lastUserPropertyAddress.BitSize,
							"EEPROM", MemoryAction.Write);
					// The value 44 is written to the last-user location before the first key press
					// of a sequence; later presses in the same sequence skip it.
					actionLastUserCode[0] = (byte)44; //unclear but the magic number 44 is pressed.

					this.WriteMemory(actionLastUserCode);
				}
			}

			// Only the first memory map is used: both the return and the break below leave the
			// loop after one pass.
			foreach (DeviceMap.MemoryMap mmap in mmaps)
			{
				try
				{
					// write attempt first, verify afterwards
					Object oValue = armCommand;
					CMemoryBlockAction action =
						new CMemoryBlockAction(mmap, mmap.BitSize,
							"EEPROM", MemoryAction.Write);

					//value will be converted from bit to byte value inside ValueToMemory
					if (prop.ValueToMemory(oValue, action))
					{
						// Optimization
						IOptimizedMemoryBlockAction OptMemoryBlockAction =
							new COptimizedMemoryBlockAction(action, MaxMemoryTransfer);

						// If the block cannot be added whole, the optimized action is written
						// without it, and the readback below then comes from an action that was
						// never sent.
						if (OptMemoryBlockAction.CanAddEntireBlock(action))
						{
							OptMemoryBlockAction.AddBlock(action);
							OptMemoryBlockAction.Close();
						}

						this.WriteMemory(OptMemoryBlockAction);
						OptMemoryBlockAction.TransferDataToContainedBlocks();

						bReadValue = prop.ValueFromMemory(action, ref oValue);
						prop.Value = oValue;
						prop.ActionResult = action.ActionResult;

						System.Diagnostics.Trace.WriteLine(
							string.Format("WriteArmDisarmCommand() : ProcedureProp {0} Value {1} ActionResult {2} \n",
							prop.Name,
							prop.Value.ToString(),
							prop.ActionResult.ToString()));
						//This wait allows the panel enough time to act on the key press.
						//Waits for two seconds.
						System.Threading.Thread.Sleep(2000);
						return true;

					}
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine("Failed to read arm/disarm memory status: " + prop.ID);
					throw;
				}

				break;	// first one is all we need to use.
			}
			// This point is reached only when ValueToMemory refuses the value or there are no
			// maps, so bReadValue is still false.
			prop.Value = (byte)0;
			return bReadValue;
		}

		/// <summary>
		/// Transfers a value to control the armed state of the panel using Arm/Disarm with pin
		/// </summary>
		/// <param name="prop">An IProcedureProperty object that implements 
		/// memory normalization functions.</param>
		protected bool TransferNXExtendedArmDisarmCommand(IProcedureDeviceProperty prop)
		{
			if (prop.Action == PROPERTYACTION.WriteToPanel)
			{
				byte lCmd = 0;
				try
				{
					// get partition and command information
					if (!(prop.Value is System.DBNull))
					{
						lCmd = Convert.ToByte(prop.Value);
					}

					// The extended path always targets partition 0, whatever the property ID
					// contains.
					byte lPartition = Convert.ToByte(0);

					UpdateJobProgress(1, 0);

					// call and report
					if (this.SetNXExtendedArmDisarmCommand(prop, lCmd, lPartition))
					{
						return true;
					}
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine("Failed to Arm/Disarm Panel CMD: " + lCmd.ToString());
					// Rethrowing keeps the original stack; the trace only records which command
					// was being sent.
					throw;
				}
			}
			// Cannot return previously read arm state
			prop.Value = Convert.ToByte(0);
			return false;
		}

		/// <summary>
		/// Set the armed state of an BRIVIREN panel using the user's code
		/// </summary>
		/// <param name="prop">Procedure Device Property</param>
		/// <param name="armCommand">Arm Disarm command</param>
		/// <returns>Success/failure</returns>
		protected bool SetNXExtendedArmDisarmCommand(IProcedureDeviceProperty prop, byte armCommand, byte partition)
		{
			CommonObjects.LogManager.Write(CommonObjects.LogLevel.Warning, string.Format("CTaltaTec.SetNXExtendedArmDisarmCommand(): Arming/Disarming panel"));

			byte ArmingStatus = 0;

			// read arming status, partition will be set to 0 by default
			if (!GetArmingStatus(ref ArmingStatus, partition))
			{
				prop.Value = Convert.ToByte(0);
				prop.ActionResult = PartitionStatusList.ActionResult;
				return false;
			}

			System.Diagnostics.Trace.WriteLine(string.Format(
				"SetNXExtendedArmDisarmCommand() Checking Partition: Command {0} Actual Partition {1} Partition Checked {2} Actual Status {3}\n",
				armCommand, partition, partition, ArmingStatus));

			// Command 0 and a command equal to the current status both succeed with nothing sent
			// to the panel.
			if (ArmingStatus == armCommand || armCommand == ARMDISARM_NONE)	// 0 = do nothing
			{
				prop.Value = Convert.ToByte(armCommand);
				prop.ActionResult = ACTIONRESULT.SUCCESS;
				return true;
			}

			int lCmdWritten = SendNXExtendedArmDisarmCommandWithNoPin(armCommand, partition);

			prop.ActionResult = lCmdWritten;

			if (lCmdWritten == 0)
			{
				prop.Value = Convert.ToByte(armCommand);
				// The cached status is cleared here so the next GetArmingStatus reads the panel
				// again and sees the new state rather than the one from before the command.
				PartitionStatusList.ActionResult = ACTIONRESULT.NONE;

				// do a read pause only if there is a panel access code to verify
				if (!GetArmingStatus(ref ArmingStatus, partition))
				{
					// this could happen if AccessCode Wrongcode accessed here with failure status in DeviceProperty
					if (PartitionStatusList.ActionResult == 24 ||	// code rejected
						PartitionStatusList.ActionResult == 39)	// command ignored
					{
						return true;
					}
					prop.Value = Convert.ToByte(0);
					prop.ActionResult = PartitionStatusList.ActionResult;
					return false;
				}
				else
				{
					if (ArmingStatus == armCommand)
					{
						System.Diagnostics.Trace.WriteLine(
							string.Format("SetNXExtendedArmDisarmCommand After Last Status Read Matches Command() : ProcedureProp {0} Value {1} ActionResult {2} \n",
							prop.Name,
							prop.Value.ToString(),
							prop.ActionResult.ToString()));
						return true;
					}

					System.Diagnostics.Trace.WriteLine(
						string.Format("SetNXExtendedArmDisarmCommand Status Read Mismatch of Command() : ProcedureProp {0} Command {1} Status {2} \n",
						prop.Name,
						armCommand.ToString(),
						ArmingStatus.ToString()));
				}
			}
			System.Diagnostics.Trace.WriteLine(
				string.Format("SetNXExtendedArmDisarmCommand FAILED() : Command {0}  Status {1} \n",
				armCommand.ToString(),
				ArmingStatus.ToString()));

			prop.Value = Convert.ToByte(0);
			return false;
		}

		/// <summary>
		/// Get the CC arming status from the panel.
		/// </summary>
		/// <param name="armStatus">armed status of the CC Panel.</param>
		/// <returns>true/false.</returns>
		protected bool GetArmingStatus(ref byte armStatus, byte partition)
		{
			// read the whole partition status list block if we haven't read it sucessfully
			// already during this job
			if (PartitionStatusList.ActionResult == ACTIONRESULT.NONE)
				PartitionStatusList.ActionResult = ReadNXExtendedPartitionStatus();

			// if we weren't successfull then bail
			if (PartitionStatusList.ActionResult != ACTIONRESULT.SUCCESS)
			{
				return false;
			}

			// set out armed status
			if (PartitionStatusList[partition].Armed)
			{
				// Armed with entry guard maps to 3 and armed without it maps to 2; alarm maps to 5
				// and anything else to 1, so a requested command of 5 can only match while in
				// alarm.
				if (PartitionStatusList[partition].EntryGuard)
					armStatus = 3; // (architecturally incorrect, so needed hard code)STAY; 
				else
					armStatus = 2; // (architecturally incorrect, so needed hard code)AWAY; 
			}
			else if (PartitionStatusList[partition].Alarm)
			{
				armStatus = 5; // (architecturally incorrect, so needed hard code) Alarm
			}
			else
			{
				armStatus = 1;  // OFF
			}
			return true;
		}

		/// <summary>
		/// Function to send Arm or Disarm command with no pin
		/// </summary>
		/// <param name="armCommand"></param>
		/// <param name="partition"></param>
		/// <returns></returns>
		protected int SendNXExtendedArmDisarmCommandWithNoPin(byte armCommand, byte partition)
		{
			// The five-byte payload is 0, command, partition, 0, 0; the position of command and
			// partition is what SendNXExtendedCommand(189) receives.
			IByteArray lBytes = new CByteArray();

			// Load Data buffer with command info		
			lBytes.Add((byte)0);
			lBytes.Add(armCommand);
			lBytes.Add(partition);
			lBytes.Add((byte)0);
			lBytes.Add((byte)0);

			// Send panel command (arm/disarm with no pin)
			int lErrCode = SendNXExtendedCommand(NXEXTENDEDCMD_ARMWITHNOPIN, lBytes);

			// Results from 1 to 999 pass through unchanged as the return value; zero means the
			// command was sent.
			if (lErrCode != 0 && lErrCode >= 1000)	// If hundreds were set then reported  
			{
				// Only codes of 1000 or more are reduced: integer division keeps the thousands
				// part, so 24000 becomes 24 before mapping, and any remainder below 1000 is
				// dropped.
				lErrCode = lErrCode / 1000;			// shift by three to get error code
				lErrCode = this.ErrorForHunhReasonCode(lErrCode);
			}
			return lErrCode;
		}
		#endregion
	}
}
