/*
 * Logs in to a panel session for the job processor. ReadPanelInfo gets the account number, panel
 * type and version in one of two ways: for direct connections to types "50"/"51" it reads them
 * from memory through the device map, and otherwise it calls an account request procedure.
 * ResolvePanelType removes OEM flags from those values and passes them to the panel type resolver.
 * LogIntoPanel then tries each download code, reads the extended version and OEM code, and
 * verifies the account extension and dealer code by memory peeks. The methods share m_AccountInfo
 * and the PanelSession results, so ReadPanelInfo must run before ResolvePanelType, and type
 * resolution before peek verification, which looks up device maps by the resolved type ID.
 */
using CommonObjects;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Procedures;
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
	public partial class CTaltaTec : CJobProcessor
	{
		/// <summary>
		/// Returns a COMMRESULT code as an int, with 0 meaning success. Direct connections to types
		/// "50" or "51" read the account from memory instead of calling a procedure. Every other
		/// type or connection falls through to the account request procedure.
		/// </summary>
		protected int ReadPanelInfo()
		{
			int nRes = 1;
			if (ConnectionType == CONNECTION_TYPE.CONNECTION_DIRECT)
			{
				if ((PanelSession.Settings.PanelID.Type.ID == "50") || (PanelSession.Settings.PanelID.Type.ID == "51"))
				{
					if (null != m_DeviceMapLoader)
					{
						BRIVIRENPanelInfo.PanelType = new CPanelTypeInfo(PanelSession.Settings.PanelID.Type);
						SendTestHead();

						// The map is keyed by the configured type ID. The account number is the
						// map's ACCOUNT_ID external property, read through ReadSingleProperty.
						DeviceMap.DeviceMap devMap = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Settings.PanelID.Type.ID];
						string sAccountPropID = devMap.ExternalProperties[DeviceMap.PROPERTY_ALIAS.ACCOUNT_ID].FullID;
						IJobProperty propAccount = ReadSingleProperty(PanelSession.Settings.PanelID.Type.ID, sAccountPropID);
						// No loader inside ReadSingleProperty, a failed memory read, or a value
						// that is not a string all end in JOBNODATAFOUND below.
						if ((null != propAccount) && (propAccount.Value is string))
						{
							m_AccountInfo.AccountNumber = propAccount.Value as string;
							m_AccountInfo.PanelType = devMap.DeviceID;

							bool bRetrieveRevFromPanel = false;

							// Reads 24 bytes at a fixed address tagged 24 and "EEPROM". The first
							// four bytes give an index used to find the version byte.
							IMemoryBlockAction memAction = new CMemoryBlockAction(
								new CMemoryAddress((byte)24, 0x7FF890),
								24, "EEPROM", MemoryAction.Read);

							if (1 == ReadMemory(memAction))
							{
								// Short reads are padded with zeros so BitConverter.ToInt32 always
								// has four bytes; a 2-byte read [b0][b1] becomes [b0][b1][00][00].
								if (memAction.Count < 4) // pad any shortages
								{
									memAction.AddRange(4 - memAction.Count, 0x00);
								}

								byte[] bytes = memAction.ToArray();
								// The stored value is incremented and then multiplied by 8 to give
								// the second address. A stored value of 5 gives pos 6 and an
								// 8-byte read at address 48; the version is the first byte of that
								// block.
								int pos = 1 + BitConverter.ToInt32(bytes, 0);

								memAction = new CMemoryBlockAction(
									new CMemoryAddress((byte)24, pos * 8),
									8, "EEPROM", MemoryAction.Read);

								if (1 == ReadMemory(memAction))
								{
									m_AccountInfo.PanelVersion = memAction[0];
									bRetrieveRevFromPanel = true;
								}
							}

							// If either memory read failed, the version falls back to the device
							// map default. That default is overridden by the configured revision
							// string when the string parses as a dotted Version.
							if (false == bRetrieveRevFromPanel)
							{
								// get default from map
								string sRev = PanelSession.Settings.PanelID.Type.Revision;
								byte initialPanelVersion = devMap.InitialPanelVersion;
								Version testrev = null;
								// new Version throws on null, empty or malformed text. The catch
								// turns that into null so the check below keeps the map default.
								try
								{
									testrev = new Version(sRev);
								}
								catch
								{
									testrev = null;
								}

								if ((!string.IsNullOrEmpty(sRev)) && (false != sRev.Contains(".")) && (testrev != null))
								{
									// Packs the major number into the high nibble and the minor
									// into the low nibble: revision "2.3" gives 0x20 | 0x03 =
									// 0x23. Only the low four bits of each part survive, so a
									// minor of 18 contributes just 0x02.
									initialPanelVersion = (byte)((byte)(((byte)testrev.Major << 4) & 0xF0) | ((byte)testrev.Minor & 0x0F));
								}
								m_AccountInfo.PanelVersion = initialPanelVersion;
							}

							return (int)COMMRESULT.COMMRESULT_NOERROR; // success
						}
					}
					// Reached when the loader is missing or the account property is absent or not
					// a string.
					return (int)COMMRESULT.COMMRESULT_JOBNODATAFOUND;
				}
			}

			// Waits for either an account response or a goodbye from the panel.
			IProcedureRequest proc = new CITIProc_AccountRequest();
			IProcedureResponse recProc = null;
			recProc = PanelCommManager.CallProcedure(proc, "ACCT_RESPONSE", "GOODBYE_FROM_PANEL");

			// Needs a zero result and a named reply. The name then decides between unpacking the
			// four account fields and mapping a goodbye code.
			if ((null != recProc) && (recProc.Result == 0) && (false == string.IsNullOrEmpty(recProc.Name)))
			{
				if (recProc.Name == "ACCT_RESPONSE")
				{
					// Response fields are positional: type, version, job type, then account
					// number.
					m_AccountInfo.PanelType = (byte)recProc[0];
					m_AccountInfo.PanelVersion = (byte)recProc[1];
					m_AccountInfo.JobType = (CITIProc_AccountResponse.ACCOUNTACTION)recProc[2];
					m_AccountInfo.AccountNumber = (string)recProc[3];
					return (int)COMMRESULT.COMMRESULT_NOERROR; // Response is fine
				}
				else if (recProc.Name == "GOODBYE_FROM_PANEL")
				{
					int nGoodByeCode = (int)recProc[0];

					return ErrorForGoodByeCode(nGoodByeCode);
				}
				return (int)COMMRESULT.COMMRESULT_BADMSG;
			}

			#region ITS-419278 :: In-Service panels do not login if an erase EEPROM command is executed using the Panel Tester
			// Runs only when the procedure did not succeed. The raw last response is scanned for
			// two byte patterns. If the first occurrence of the second pattern lies after the last
			// occurrence of the first, the call returns in-service programming and also records it
			// as the job termination code.
			CByteArray bloodMissingPattern = new CByteArray();
			bloodMissingPattern.AddRange("[55][55][55][55][55][55][55][55]");
			CByteArray recv = new CByteArray();
			if (null != PanelCommManager)
			{
				recv.AddRange(PanelCommManager.LastResponse);
			}
			int nIndex = recv.LastIndexOf(bloodMissingPattern.ToArray());
			if(nIndex > 0)
			{
				// Parse loads the second pattern into the same CByteArray, replacing the first.
				bloodMissingPattern.Parse("[40][41][4D][43][44][58]");
				int nFootPrintIndex = recv.IndexOf(bloodMissingPattern.ToArray());
				if (nFootPrintIndex > nIndex)
				{
					JobTerminationCode = COMMRESULT.COMMRESULT_PANEL_IN_SERVICE_PROGRAMMING;
					return (int)COMMRESULT.COMMRESULT_PANEL_IN_SERVICE_PROGRAMMING;
				}
			}
			#endregion //ITS-419278

			// The remaining failures map as follows: no reply means the panel is not talking, a
			// nameless reply means a line timeout, and otherwise the procedure's own result code
			// is returned.
			if (recProc == null)
			{
				return (int)COMMRESULT.COMMRESULT_PANELNOTTALKING;
			}

			if (recProc.Name == null)
			{
				return (int)COMMRESULT.COMMRESULT_SESSION_WAIT_ON_LINE_TIMEOUT;
			}

			nRes = recProc.Result;
			return nRes;
		}

		/// <summary>
		/// Runs ReadPanelInfo, normalises OEM-flagged values, then asks PanelTypeResolver for a
		/// type from PanelType and PanelVersion. m_PanelTypeResolved is set only when a type is
		/// found and IsCompatiblePanelType returns 0.
		/// </summary>
		protected int ResolvePanelType()
		{
			int nRes = 1;
			nRes = ReadPanelInfo();
			if (nRes != 0)
			{
				return nRes;
			}

			// Must come before the resolver assignments so the resolver sees values with the OEM
			// offset removed.
			ChangeAccountInfoIfOEMCodeExists();

			Trace.WriteLine("CTaltaTec.ResolvePanelType()");
			PanelSession.Results.PanelID.AccountNumber = m_AccountInfo.AccountNumber;
			PanelTypeResolver.PanelValues["PanelType"] = m_AccountInfo.PanelType;
			PanelTypeResolver.PanelValues["PanelVersion"] = m_AccountInfo.PanelVersion;

			// A null PanelTypeInfo means no type matched the type/version pair, which is reported
			// as JOBDEVICENOTPRIMARY.
			if (PanelTypeResolver.PanelTypeInfo != null)
			{
				PanelSession.Results.PanelID.Type = PanelTypeResolver.PanelTypeInfo;
				// These events fire before the compatibility check, so listeners see the type even
				// when it is then rejected.
				OnPanelTypeResolved(PanelSession.Results.PanelID.Type);
				OnPanelRevisionResolved(PanelSession.Results.PanelID.Type.Revision);
				BRIVIRENPanelInfo.PanelType = PanelSession.Results.PanelID.Type;

				nRes = IsCompatiblePanelType();
				if (nRes == 0)
				{
					m_PanelTypeResolved = true;
				}
			}
			else
			{
				return (int)COMMRESULT.COMMRESULT_JOBDEVICENOTPRIMARY;
			}
			return nRes;
		}

		/// <summary>
		/// Values strictly above 0x80 are treated as carrying an OEM offset: 0x85 becomes 0x05 and
		/// OEMCodeInPanelExists is set. Exactly 0x80 stays unchanged because the test is
		/// greater-than. This method only sets the flag and never clears it.
		/// </summary>
		protected void ChangeAccountInfoIfOEMCodeExists()
		{
			const int OEM_MASK = 0x80;
			byte panelType = m_AccountInfo.PanelType;
			byte panelVersion = m_AccountInfo.PanelVersion;

			if (panelType > OEM_MASK)
			{
				panelType = (byte)(panelType - OEM_MASK);
				m_AccountInfo.PanelType = panelType;
				OEMCodeInPanelExists = true;
				LogManager.Write(LogLevel.MSG_BASIC, String.Format("CTaltaTec.ChangeAccountInfoIfOEMCodeExists(): OEMCode exists in panel type."));
			}

			if (panelVersion > OEM_MASK)
			{
				panelVersion = (byte)(panelVersion - OEM_MASK);
				m_AccountInfo.PanelVersion = panelVersion;
				OEMCodeInPanelExists = true;
				LogManager.Write(LogLevel.MSG_BASIC, String.Format("CTaltaTec.ChangeAccountInfoIfOEMCodeExists(): OEMCode exists in panel version."));
			}
		}

		/// <summary>
		/// Always returns NOERROR. An aborted direct job returns before any procedure is sent and
		/// without raising the terminated event.
		/// </summary>
		protected int TerminateSession(bool bValidSession)
		{
			int nRes = (int)COMMRESULT.COMMRESULT_NOERROR;

			LogManager.Write(LogLevel.MSG_BASIC, String.Format("CTaltaTec.TerminateSession(): Ending panel communication. ValidSession : {0}", bValidSession));

			if ((true == m_AbortJob) && (CONNECTION_TYPE.CONNECTION_DIRECT == ConnectionType))
			{
				return nRes;
			}

			// Direct connections send as PRIMARY, all others as INITIATING.
			int calltype = (int)DeviceLib.CALLER_TYPE.INITIATING;
			if (CONNECTION_TYPE.CONNECTION_DIRECT == ConnectionType)
			{
				calltype = (int)DeviceLib.CALLER_TYPE.PRIMARY;
			}

			if (null != PanelCommManager)
			{
				// An invalid session first sends an invalid-load procedure. Both valid and invalid
				// sessions then send the goodbye with CLOSE_CONNECTION, and no reply is examined.
				if (false == bValidSession)
				{
					IProcedureRequest proc1 = new CITIProc_InvalidLoad();
					PanelCommManager.CallProcedure(proc1, "", calltype);
				}
				IProcedureRequest proc = new CITIProc_GoodbyeToPanel();
				((IList)proc).Add(CITIProc_GoodbyeToPanel.GOODBYECALLBACKCODES.CLOSE_CONNECTION);
				if (null != PanelCommManager)
				{
					PanelCommManager.CallProcedure(proc, "", calltype);
				}
			}

			OnPanelSessionTerminated(PanelSession);

			return nRes;
		}

		/// <summary>
		/// Only outgoing calls (IsCallin false) are checked. The account read from the panel must
		/// equal the configured one or the panel default. On a mismatch, the panel's value is
		/// optionally reported through WrongVerificationVal; call-ins always pass.
		/// </summary>
		protected virtual int ResolvePanelAccount()
		{
			if (IsCallin == false)
			{
				if (PanelSession.Results.PanelID.AccountNumber == PanelSession.Settings.PanelID.AccountNumber)
				{
					return (int)COMMRESULT.COMMRESULT_NOERROR;
				}
				else if (PanelSession.Results.PanelID.AccountNumber == BRIVIRENPanelInfo.DefaultAccountNumber)
				{
					return (int)COMMRESULT.COMMRESULT_NOERROR;
				}
				else
				{
					if (PanelSession.Settings.ReturnValidAccountNumber == true)
					{
						PanelSession.Results.WrongVerificationVal = PanelSession.Results.PanelID.AccountNumber;
					}
					return (int)COMMRESULT.COMMRESULT_VERIFICATION_ACCOUNT_NUMBER;
				}
			}
			return (int)COMMRESULT.COMMRESULT_NOERROR;
		}

		protected int ResolvePanelAccountExtension()
		{
			// Runs for call-ins or when an account extension is configured, and then only on
			// enhanced panels. A non-enhanced panel returns NOERROR and leaves
			// m_PanelAccountResolved as it was. When neither condition holds, the extension counts
			// as resolved.
			if ((IsCallin == true) || (PanelSession.Settings.PanelID.AccountExtension.CompareTo("") != 0))
			{
				if (BRIVIRENPanelInfo.EnhancedPanel)
				{
					int nRes = 1;
					IProcedureRequest proc1 = new CITIProc_CSPhoneRequest();
					IProcedureResponse recProc = null;
					recProc = PanelCommManager.CallProcedure(proc1);

					// nRes starts at 1, so no reply or a nameless reply counts as a failure below.
					if (recProc == null)
					{
						Trace.WriteLine(String.Format("CTaltaTec.ResolvePanelAccountExtension() Account[{0}] FAILED no response  ",
														PanelSession.Results.PanelID.AccountNumber));
					}
					else if (recProc.Name == null)
					{
						Trace.WriteLine(String.Format("CTaltaTec.ResolvePanelAccountExtension() Account[{0}] FAILED with response null name  ",
														PanelSession.Results.PanelID.AccountNumber));
					}
					else
					{
						nRes = recProc.Result;
					}

					// A failed request is not fatal: the extension is cleared, left unresolved,
					// and NOERROR is still returned.
					if (nRes != 0)
					{
						Trace.WriteLine(String.Format("CTaltaTec.ResolvePanelAccountExtension() Account[{0}] FAILED with bad response result {1} ",
														PanelSession.Results.PanelID.AccountNumber, (recProc == null) ? "<null>" : recProc.Name));

						PanelSession.Results.PanelID.AccountExtension = "";
						m_PanelAccountResolved = false;
					}
					else if ((recProc != null) && (recProc.Name == "CSPHONE_RESPONSE"))
					{
						if (null != m_DeviceMapLoader)
						{
							DeviceMap.DeviceMap devMap = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Results.PanelID.Type.ID];
							string sAcctExtPropID = PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.ACCOUNT_EXT);
							DeviceMap.DeviceMapProperty mapProp = null;
							// The extension bytes from the response are decoded with the map
							// property's attributes and data type. If the property is missing or
							// decoding fails, the extension stays unresolved and NOERROR is still
							// returned.
							if (devMap.ExternalProperties.Contains(sAcctExtPropID))
							{
								mapProp = devMap.ExternalProperties[sAcctExtPropID];

								CMemoryDeviceProperty memProp = new CMemoryDeviceProperty(mapProp);
								CByteArray memory = new CByteArray();
								memory.AddRange((IByteArray)recProc[0]); // the arraydata
								object value = "";
								if (memProp.CopyFromMemory(memory, ref value, mapProp.Attributes, memory.BitCount, mapProp.DataType))
								{
									Trace.WriteLine("CTaltaTec.ResolvePanelAccountExtension():  CSPhoneResponse = " + value.ToString());
									PanelSession.Results.PanelID.AccountExtension = value.ToString();
									m_PanelAccountResolved = true;
								}
							}
						}
					}
					else if ((recProc != null) && (recProc.Name == "GOODBYE_FROM_PANEL"))
					{
						int nGoodByeCode = (int)recProc[0];
						return ErrorForGoodByeCode(nGoodByeCode);
					}
					else
					{
						return (int)COMMRESULT.COMMRESULT_BADMSG;
					}
				}
			}
			else
			{
				m_PanelAccountResolved = true;
			}
			return (int)COMMRESULT.COMMRESULT_NOERROR;
		}
		/// <summary>
		/// Builds a temporary data map holding only the properties that still need a check. These
		/// are the account extension when unresolved, and the dealer code when verification is on
		/// and a job exists. It reads them through OptimizeMemory and checks the values, returning
		/// NOERROR when nothing needs reading.
		/// </summary>
		protected int GetVerificationValuesByPeekCommands(IPanelJob job)
		{
			object val = null;
			DeviceMap.DeviceMap devMap = null;
			IDeviceDataMap dataMap = null;

			int nRes = (int)COMMRESULT.COMMRESULT_NOERROR;

			if (null != m_DeviceMapLoader)
			{
				devMap = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Results.PanelID.Type.ID];

				dataMap = new CDeviceDataMap(PanelSession.Results.PanelID.Type.ID,
											PanelSession.Results.PanelID.Type.ID,
											devMap);
				dataMap.Revision = PanelSession.Results.PanelID.Type.Revision;
				Trace.WriteLine(String.Format("Verification Data Map created for: Device {0}", PanelSession.Results.PanelID.Type.ID));

				if (false == PanelAccountResolved)
				{
					// Assigning a null value registers the property in the map so OptimizeMemory
					// reads it.
					dataMap[devMap.ExternalProperties[DeviceMap.PROPERTY_ALIAS.ACCOUNT_EXT].FullID] = val;
				}
			   

				if (PanelSession.Settings.VerifyDealerCode)
				{
					if (null != job)
					{
						dataMap[PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE)] = val;
					}
				}

				if (dataMap.Properties.Count > 0)
				{
					IPanelJob lclPanelJob = new PanelJob(dataMap);

					nRes = OptimizeMemory(lclPanelJob);  // gather the command descriptors

					// A zero-partition-length result is tolerated; the comparison uses only the
					// low byte of each code.
					if (nRes != (int)COMMRESULT.COMMRESULT_NOERROR)
					{
						if ((byte)nRes != (byte)COMMRESULT.COMMRESULT_ZERO_PARTITION_LENGTH)
						{
							return nRes;
						}
					}

					dataMap = null; // make sure memory for the data map passed to Optim is freed/cleared...
					// The values read come back in the job's first data map, not in the map built
					// above.
					dataMap = lclPanelJob.DeviceDataMaps[0];
					

					if (false == PanelAccountResolved)
					{
						// The extension is marked resolved before its type is checked, so a
						// non-string value fails verification with the flag already set.
						IJobProperty propAcct = new JobProperty(
													PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.ACCOUNT_EXT),
													val, RemotingJobServer.PROPERTYACTION.READONLY, true, true);
						propAcct.Value = dataMap.Properties[PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.ACCOUNT_EXT)].Value;
						m_PanelAccountResolved = true;

						if (propAcct.Value is string)
						{
							PanelSession.Results.PanelID.AccountExtension = propAcct.Value.ToString();
							Trace.WriteLine(String.Format("CTaltaTec.GetVerificationValuesByPeekCommands() AccountExt[{0}] Succeeded with Acct Ext  ", PanelSession.Results.PanelID.AccountExtension));
						}
						else
						{
							return (int)COMMRESULT.COMMRESULT_VERIFICATION_ACCOUNT_EXTENSION;
						}
					}

					if ((PanelSession.Settings.VerifyDealerCode) && (null != job))
					{
						IJobProperty propDlr = new JobProperty(
														PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE),
														val, RemotingJobServer.PROPERTYACTION.READONLY, true, true);

						// The dealer code may be stored under its plain ID or with a "()" suffix.
						// Either is accepted, and the plain ID is checked first.
						bool bPropOKToCheck = false;
						if (false == dataMap.Properties.Contains(PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE)))
						{
							if (false == dataMap.Properties.Contains(PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE) + "()"))
							{
								#region Debugging Code
								Trace.WriteLine(String.Format("CTaltaTec.GetVerificationValuesByPeekCommands() Dealercode[{0}] prop non-existent  ", PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE)));
								#endregion
							}
							else
							{
								bPropOKToCheck = true;
							}
						}
						else
						{
							bPropOKToCheck = true;
						}

						if (bPropOKToCheck)
						{
							if (dataMap.Properties.Contains(PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE)))
							{
								propDlr.Value = dataMap.Properties[PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE)].Value;
							}
							else
							{
								if (dataMap.Properties.Contains(PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE) + "()"))
								{
									propDlr.Value = dataMap.Properties[PanelSession.Results.PanelID.Type.GetPropID(PanelPropertyAlias.DEALER_CODE) + "()"].Value;
								}
							}
							
							if (propDlr.Value is string)
							{
								string sVal = propDlr.Value.ToString();
								// GetDealerCode may rewrite sVal by ref before the comparison. A
								// value matching neither the configured nor the default dealer
								// code fails, unless OEMCodeInPanelExists, in which case the
								// mismatch is ignored.
								BRIVIRENPanelInfo.GetDealerCode(ref sVal);

								if ((sVal != PanelSession.Settings.DealerCode) && (sVal != PanelSession.Results.PanelID.Type.DefaultDealerCode))
								{
									nRes = (int)COMMRESULT.COMMRESULT_VERIFICATION_DEALER_CODE;

									if (OEMCodeInPanelExists)
									{
										nRes = (int)COMMRESULT.COMMRESULT_NOERROR;
									}
								}
							}
							else
							{
								// A missing or non-string dealer value fails verification.
								nRes = (int)COMMRESULT.COMMRESULT_VERIFICATION_DEALER_CODE;
							}
						}
						else
						{
							nRes = (int)COMMRESULT.COMMRESULT_VERIFICATION_DEALER_CODE;
						}

						return nRes;
					}
				}
			}
			return (int)COMMRESULT.COMMRESULT_NOERROR;
		}

		/// <summary>
		/// Continues only if the session is open or error-free. Download codes are tried in order
		/// until access is granted, which fires OnPanelAccessGranted. For a real job it then reads
		/// the extended version, compares OEM codes and versions, runs peek verification, and sets
		/// the preamble on direct devices. m_LoggedIntoPanel is set when access is granted and
		/// reset only if verification fails.
		/// </summary>
		protected int LogIntoPanel(IPanelJob job)
		{
			Trace.WriteLine(String.Format("CTaltaTec.LogIntoPanel() Session Result: [{0}] ", PanelSession.Results.SessionResult));
			if ((PanelSession.Results.SessionResult != COMMRESULT.COMMRESULT_DEVICEOPEN)
				&& (PanelSession.Results.SessionResult != COMMRESULT.COMMRESULT_NOERROR))	// because we already had to open device to get this far.
			{
				return (int)PanelSession.Results.SessionResult;
			}
			int nRes = 1;
			IProcedureRequest proc = new CITIProc_DLAccess();
			// DLCode picks the codes from the configured panel ID and the job type read by
			// ReadPanelInfo.
			Array dlCodes = DLCode(PanelSession.Settings.PanelID, m_AccountInfo.JobType);
			if ((dlCodes == null) || (dlCodes == null))
			{
				return (int)COMMRESULT.COMMRESULT_JOBDLCODE;
			}
			// rc starts as no access, so an empty code list ends in SESSION_BADLOGIN.
			CITIProc_DLAccessResult.DLRESULTCODES rc = CITIProc_DLAccessResult.DLRESULTCODES.DL_NOACCESS;

			//
			// Special Download authentication for Dove panels
			// Dove panels do not support hacker code lockout.
			// Despite .dl4 output and the fact that panel info records indicate that it's "Download" code through the downloader is the Dealer code
			// the R-code for dove panels is in fact the download code for que010.     Our jobs have been supplying R-code as well and even though a real
			// downloader does not send a login message, the Dove panels will allow the data to flow. 
			// However, Device Map Manager is sending the StupidDove sequence which DOES lock out dove panels.  So in the case that it is DMM
			//  we want to authenticate against the download code, not the Dealer code.
			IJobProperty propAcct2 = null;
			// For direct connections to types "50"/"51", the download code property is read from
			// memory once, before the loop. Codes are then compared against it locally instead of
			// being sent to the panel.
			if (ConnectionType == CONNECTION_TYPE.CONNECTION_DIRECT)
			{
				if ((PanelSession.Settings.PanelID.Type.ID == "50") || (PanelSession.Settings.PanelID.Type.ID == "51"))
				{
					string sDLCdPropId = PanelSession.Settings.PanelID.Type.GetPropID(PanelPropertyAlias.DL_ENTRY);
					propAcct2 = ReadSingleProperty(PanelSession.Settings.PanelID.Type.ID, sDLCdPropId);
				}
			}

			foreach (string sDLCode in dlCodes)
			{
				Trace.WriteLine("CTaltaTec.LogIntoPanel() DlCode for loop ");
				if (null == PanelCommManager)
				{
					return (int)COMMRESULT.COMMRESULT_PANELNOTTALKING;
				}
				//
				// DOVE panel tweakage 
				// we check the dl code that this job was opened with against the download code read from the panel.
				// No login message is sent to these panels.
				if (ConnectionType == CONNECTION_TYPE.CONNECTION_DIRECT)
				{
					if ((PanelSession.Settings.PanelID.Type.ID == "50") || (PanelSession.Settings.PanelID.Type.ID == "51"))
					{
						// A match sets DL_ACCESSLOCKED, which this method treats as access
						// granted. No DL_ACCESS procedure is sent for these types; without a match
						// the loop moves to the next code.
						if ((propAcct2 != null)
							&& (((propAcct2.Value as string) == sDLCode)))
						{
							rc = CITIProc_DLAccessResult.DLRESULTCODES.DL_ACCESSLOCKED;
							break;
						}
						else if (Assembly.GetEntryAssembly().FullName.ToLower().StartsWith("devicemapmanager") && job.SessionInfo.Settings.VerifyDealerCode == false)
						{
							//
							// THIS IS A DOVE PANEL WITHOUT DOWNLOAD CODE IN ENCRYPT13...  in whcih case the download code is the R-CODE...
							// and we don't really rely on this window for any security, so...
							Trace.WriteLine("ACCESS GRANTED via Dove setting.");
							rc = CITIProc_DLAccessResult.DLRESULTCODES.DL_ACCESSLOCKED;
						}
						continue;
					}
				}

				((IList)proc).Add(sDLCode);
				// The same request object is reused: after a DL_NOACCESS reply its list is
				// cleared, so the next code is sent on its own.
				IProcedureResponse recProc = null;
				recProc = PanelCommManager.CallProcedure(proc);
				if (recProc == null)
				{
					return (int)COMMRESULT.COMMRESULT_PANELNOTTALKING;
				}
				if (recProc.Name == null)
				{
					LogManager.Write(LogLevel.MSG_BASIC, "LogIntoPanel failed with no response or garbage data.  Returning COMMRESULT_SESSION_WAIT_ON_LINE_TIMEOUT");
					return (int)COMMRESULT.COMMRESULT_SESSION_WAIT_ON_LINE_TIMEOUT;
				}

				// Any non-zero result ends the login at once, even if later codes might succeed.
				nRes = recProc.Result;
				if (nRes != (int)COMMRESULT.COMMRESULT_NOERROR)
				{
					return nRes;
				}

				if (recProc.Name == "DL_ACCESS_RESULT")
				{
					rc = (CITIProc_DLAccessResult.DLRESULTCODES)recProc[0];
					// Any reply other than DL_NOACCESS stops the loop. Only DL_ACCESSLOCKED counts
					// as success below; the other results map to login errors.
					if (rc != CITIProc_DLAccessResult.DLRESULTCODES.DL_NOACCESS) 
					{
						break;
					}
					else
					{
						((IList)proc).Clear();  // clear the procedure request to recycle it.
					}
				}
				else if (recProc.Name == "GOODBYE_FROM_PANEL")
				{
					int nGoodByeCode = (int)recProc[0];
					return ErrorForGoodByeCode(nGoodByeCode);
				}
				else
				{
					return (int)COMMRESULT.COMMRESULT_BADMSG;
				}
			}
			if (rc != CITIProc_DLAccessResult.DLRESULTCODES.DL_ACCESSLOCKED)
			{
				switch (rc)
				{
				case CITIProc_DLAccessResult.DLRESULTCODES.DL_NOACCESS:
					return (int)COMMRESULT.COMMRESULT_SESSION_BADLOGIN;
				case CITIProc_DLAccessResult.DLRESULTCODES.DL_ACCESSLIMITED:
					return (int)COMMRESULT.COMMRESULT_LOGIN_ACCT_LIMITED;
				case CITIProc_DLAccessResult.DLRESULTCODES.DL_WRONGCODE:
					return (int)COMMRESULT.COMMRESULT_LOGGED_IN_CREDENTIAL_CHECK_FAILED;
				default:
					return (int)COMMRESULT.COMMRESULT_JOBDLCODE;
				}
			}
			m_LoggedIntoPanel = true;
			OnPanelAccessGranted();    // fire the event for any waiting accessories so they can say whatever they want to say
			if (null != job)
			{
				// needs to come first because it determines the OEM code, and CompareSupportedVersions uses it.
				nRes = GetExtendedPanelVersion();
				if (nRes != (int)COMMRESULT.COMMRESULT_NOERROR)
				{
					return nRes;
				}
				// OEM codes are compared only for outgoing calls.
				if (IsCallin == false)
				{
					CompareOEMCodes();
				}

				nRes = CompareSupportedVersions();
				if (nRes != (int)COMMRESULT.COMMRESULT_NOERROR)
				{
					return nRes;
				}
			}
			// Also runs when job is null; in that case only the account extension can be read,
			// because the dealer code check needs a job.
			nRes = GetVerificationValuesByPeekCommands(job);
			if (nRes != (int)COMMRESULT.COMMRESULT_NOERROR)
			{
				// Uses the same low-byte tolerance for zero partition length as the peek method.
				if ((byte)nRes != (byte)COMMRESULT.COMMRESULT_ZERO_PARTITION_LENGTH)
				{
					m_LoggedIntoPanel = false;
					return nRes;
				}
			}

			// At this point nRes is NOERROR or the tolerated zero-partition code, unless
			// SetPreamble replaces it.
			if (CommunicationType == DeviceLib.DEV_TYPE.DIRECT)
			{
				nRes = SetPreamble();
			}

			return nRes;
		}

		/// <summary>
		/// Reads one property through a one-entry data map and OptimizeMemory. Returns null when
		/// there is no loader or the read fails, otherwise a read-only JobProperty. The map
		/// revision comes from the session results, not from the type ID passed in.
		/// </summary>
		protected IJobProperty ReadSingleProperty(string panelTypeID, string propStringID)
		{
			object val = null;
			if (null == m_DeviceMapLoader)
			{
				return null;
			}

			DeviceMap.DeviceMap devMap = m_DeviceMapLoader.DeviceMapDefinitions[panelTypeID];

			IDeviceDataMap dataMap = new CDeviceDataMap(panelTypeID, panelTypeID, devMap);
			dataMap.Revision = PanelSession.Results.PanelID.Type.Revision;

			dataMap[propStringID] = val;
			IPanelJob lclPanelJob = new PanelJob(dataMap);
			if (OptimizeMemory(lclPanelJob) != (int)COMMRESULT.COMMRESULT_NOERROR)
			{
				return null;
			}

			dataMap = null; // make sure memory for the data map passed to OptimizeMemory is freed/cleared...
			dataMap = lclPanelJob.DeviceDataMaps[0];

			JobProperty prop = new JobProperty(propStringID,
													val, RemotingJobServer.PROPERTYACTION.READONLY);
			prop.Value = dataMap.Properties[propStringID].Value;

			return prop;
		}

		/// <summary>
		/// Only enhanced panels are queried; others return NOERROR with OEMCodeInPanelRetrieved set
		/// to false. A nameless reply fails only when OEMCodeInPanelExists. A NAK with a non-zero
		/// result is tolerated and stores OEM code 0.
		/// </summary>
		protected int GetExtendedPanelVersion()
		{
			if (BRIVIRENPanelInfo.EnhancedPanel)
			{
				IProcedureRequest proc1 = new CITIProc_ExtendedPanelVersionRequest();
				IProcedureResponse recProc = null;
				// "HUNH" is passed as an accepted reply name. A HUNH reply with a zero result
				// passes the checks below and stores OEM code 0.
				recProc = PanelCommManager.CallProcedure(proc1, "", PanelCommManager.NumberOfTries, "HUNH");
				if (recProc == null)
				{
					LogManager.Write(LogLevel.MSG_BASIC, String.Format("CTaltaTec.GetExtendedPanelVersion() Account[{0}] FAILED with no response ",
																		PanelSession.Results.PanelID.AccountNumber));
					return (int)COMMRESULT.COMMRESULT_PANELNOTTALKING;
				}

				// Stays 0 unless the extended response supplies a code. An empty response from an
				// OEM-flagged panel defaults it to 1.
				byte nOemCodeOrMinVer = 0;
				if (recProc.Name == null)
				{
					LogManager.Write(LogLevel.MSG_BASIC, String.Format("CTaltaTec.GetExtendedPanelVersion() Account[{0}] FAILED with response but no name  ",
																		PanelSession.Results.PanelID.AccountNumber));
					if (OEMCodeInPanelExists)
					{
						return (int)COMMRESULT.COMMRESULT_SESSION_WAIT_ON_LINE_TIMEOUT;
					}
				}
				else
				{
					int nRes = recProc.Result;
					if (nRes != 0)
					{
						LogManager.Write(LogLevel.MSG_BASIC, String.Format("CTaltaTec.GetExtendedPanelVersion() Account[{0}] FAILED with response and name {1} ",
																		PanelSession.Results.PanelID.AccountNumber,
																		recProc.Name));
						if (recProc.Name != "NAK")
						{
							return nRes;
						}
					}
					else if (recProc.Name == "EXTENDED_PANEL_VERSION_RESPONSE")
					{
						if (recProc.Count > 0)
						{
							nOemCodeOrMinVer = (byte)recProc[0];
						}
						else
						{
							if (OEMCodeInPanelExists)
							{
								nOemCodeOrMinVer = 0x01;
							}
						}
						IByteArray byteArray = (recProc.Count > 1) ? (IByteArray)recProc[1] : null;
						// Needs at least 9 bytes: index 8 is the patch revision and index 2 the
						// minor version. Otherwise both are set to 0xFF.
						if ((byteArray != null) && (byteArray.Count > 8))
						{
							m_AccountInfo.PanelPatchRevision = byteArray[8];
							m_AccountInfo.PanelMinorVersion = byteArray[2];
						}
						else
						{
							// set to 0xFF if the panel response was short, to indicate invalid panel patch revision
							m_AccountInfo.PanelPatchRevision = 0xFF;
							m_AccountInfo.PanelMinorVersion = 0xFF;
						}

						// set the patch revision in the panel info and recheck
						if ((m_AccountInfo.PanelPatchRevision > 0) && (m_AccountInfo.PanelPatchRevision < 0xFF))
						{
							IPanelTypeInfo panelInfo = PanelSession.Results.PanelID.Type;
							panelInfo.Revision = panelInfo.Revision + "." + m_AccountInfo.PanelPatchRevision;
						}
						// Stored as two hex digits, so 10 becomes "0A" and the invalid marker
						// becomes "FF". Versions are then rechecked against the updated revision.
						PanelSession.Results.PanelID.Type.PatchRevision = m_AccountInfo.PanelPatchRevision.ToString("X2");
						nRes = CompareSupportedVersions();
						if (nRes != (int)COMMRESULT.COMMRESULT_NOERROR)
						{
							return nRes;
						}
					}
					else if (recProc.Name == "GOODBYE_FROM_PANEL")
					{
						int nGoodByeCode = (int)recProc[0];
						return ErrorForGoodByeCode(nGoodByeCode);
					}
					else if (recProc.Name != "HUNH")
					{
						LogManager.Write(LogLevel.MSG_BASIC, String.Format("CTaltaTec.GetExtendedPanelVersion() Account[{0}] FAILED with response and name {1} ",
																		PanelSession.Results.PanelID.AccountNumber,
																		recProc.Name));
						return (int)COMMRESULT.COMMRESULT_BADMSG;
					}
					// A nameless reply on a non-OEM panel skips this and leaves Results.OEMCode
					// unchanged, yet still counts as retrieved.
					PanelSession.Results.OEMCode = nOemCodeOrMinVer;
				}
				OEMCodeInPanelRetrieved = true;
				return (int)COMMRESULT.COMMRESULT_NOERROR;

			}
			OEMCodeInPanelRetrieved = false;
			return (int)COMMRESULT.COMMRESULT_NOERROR;
		}
	}
}
