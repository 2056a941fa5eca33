using System;
using System.Diagnostics;

using CommonObjects;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using DeviceLib;

using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;
using BridaFen.Enterprise.Downloader.Jobs.Processor;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
	/// <summary>
	/// The CNX_JobProcessor provide basic data and methods that are needed for Downloading and Uploading to
	/// an NX Panel.
	/// </summary>
	public partial class CNX_JobProcessor : CJobProcessor
	{
		#region NX Methods
		#region Arm/Disarm methods
		/// <summary>
		/// Sends an arm or disarm for the partitions in the mask and then reads back one partition
		/// to confirm. Command 4 disarms, 1 arms with the first arm type, 2 and 3 share a second
		/// arm type, and 0 returns true without sending anything. Returns false if the write fails,
		/// the mask names no single partition, or the read-back state does not match.
		/// </summary>
		protected bool SetArmDisarmCommandStatus( byte armCommand, byte partition )
		{
			Trace.WriteLine( "" );
			Trace.WriteLine( string.Format("SetArmDisarmCommandStatus() [Command: {0}][Partition mask: {1}]", 
				armCommand, Convert.ToString( partition, 2 )) );
			bool enhancedArmDisarm = false;
			bool result = true;
			byte directConnectArmType = 0;
			int msgOffset = 0;
			if ( armCommand != ARMDISARM_DISARMPANEL )
			{
				// Major revision above 8 or an enhanced panel takes the enhanced message layout,
				// where the arm type sits at offset 4.
				if ( ParseMajorRev() > 8 || m_NXPanelInfo.EnhancedPanel )
				{
					enhancedArmDisarm = true;
					msgOffset = 4;
				}
				switch ( armCommand )
				{
					case ARMDISARM_NONE:
						return ( result );
					case ARMDISARM_ARMSTAYPANEL:
						if ( IsDirectConnect )
							directConnectArmType = ARMDISARM_ARMSTAY_DC_CMD;
						else
							directConnectArmType = ARMDISARM_ARMSTAY_CMD;
						break;
					case ARMDISARM_ARMAWAYPANEL:
					case ARMDISARM_ARMNIGHTPANEL:
						if ( IsDirectConnect )
							directConnectArmType = ARMDISARM_ARMAWAY_DC_CMD;
						else
							directConnectArmType = ARMDISARM_ARMAWAY_CMD;
						break;
					default:
						break;
				}
			}
			else
			{
				if ( IsDirectConnect )
					directConnectArmType = ARMDISARM_DISARM_DC_CMD;
				else
					directConnectArmType = ARMDISARM_DISARM_CMD;
			}

			IByteArray data = new CByteArray();
			data.Clear();
			
			if ( IsDirectConnect )
			{
				data.Add( directConnectArmType );
				data.Add( partition );
				data.Add( ARMDISARM_AUTHORITYMASK );
				data.Add( 0x00 );
				// The direct connect message carries the arm type at offset 0, so the offset
				// chosen above is overridden here.
				msgOffset = 0;
			}
			else if ( enhancedArmDisarm )
			{
				data.Add( 0x08 );
				data.Add( ARMDISARM_ENHANCEDBUSSCAN_NUM50 );
				data.Add( ARMDISARM_ENHANCED_BUS );
				data.Add( partition );
				data.Add( directConnectArmType );
				data.Add( ARMDISARM_USERNUMBER );
				data.Add( ARMDISARM_AUTHORITYMASK );
			}
			else
			{
				data.Add( 0x08 );
				data.Add( ARMDISARM_BUSSCAN_NUM51 );
				data.Add( directConnectArmType );
				data.Add( partition );
			}
			if ( WriteNetworxBusFunctionMemory( data ) )
			{
				// Commands 2 and 3 on the enhanced path send a second write, reusing the same
				// buffer with the byte at msgOffset replaced. On direct connect byte 3 is also set
				// to 1 (force arm).
				if ( enhancedArmDisarm )
				{
					switch ( armCommand )
					{
						case ARMDISARM_ARMAWAYPANEL:
							if ( IsDirectConnect )
							{
								data[ msgOffset ] = 0x12;	//arm away
								data[ 3 ] = 0x01;			//force arm
							}
							else
							{
								data[ msgOffset ] = 0x19;
							}
							WriteNetworxBusFunctionMemory( data );
							break;
						case ARMDISARM_ARMNIGHTPANEL:
							if ( IsDirectConnect )
							{
								data[ msgOffset ] = ARMDISARM_ARMNIGHT_DC_CMD;
								data[ 3 ] = 0x01;			//force arm
							}
							else
							{
								data[ msgOffset ] = ARMDISARM_ARMNIGHT_CMD;
							}
							WriteNetworxBusFunctionMemory( data );
							break;
						default:
							break;
					}
				}

				//Determine the partition index
				int partitionIndex = 0;
				// Finds the index whose bit equals the partition mask; a mask with more than one
				// bit set, or none, never matches, so the loop stops at MaxPartitionCount and the
				// check below fails.
				for ( ; TransferPartitionToBit( ( byte )partitionIndex ) != partition 
					&& partitionIndex < m_NXPanelInfo.MaxPartitionCount; partitionIndex++ );

				//Check that the we can find the partition
				if ( TransferPartitionToBit( ( byte )partitionIndex ) == partition )
				{
					//Wait one second for the panel to arm/disarm
					//This logic occurrs on the downloader side because we don't want
					//to hold up the panel communications.
					System.Threading.Thread.Sleep( 1000 );
					// Only the one partition found above is checked. With a zero mask and
					// MaxPartitionCount of 8, the loop ends at index 8 and the match test fails,
					// so the result is false.
					ReadPartitionStatus( partitionIndex );
					bool isArmed = m_PartitionStatusList[ partitionIndex ].Armed;
					// Any command other than 4 counts as an arm request, so success needs the
					// partition to read back as armed.
					if ( armCommand != 4 )
					{
						if ( !isArmed ) 
							result = false;
					}
					else
					{
						if ( isArmed )
							result = false;
					}
					Trace.WriteLine( string.Format("SetArmDisarmStatus() Checking Partition: [Command: {0}] " +
						"[Actual Partition: {1}] [Partition Checked: {2}] [Actual Status: {3}]\n", armCommand, 
						partition, partitionIndex, result ));
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			Trace.WriteLine( string.Format("SetArmDisarmStatus() : [Command: {0}] [Partition: {1}] [Actual Status: {2}]\n",
				armCommand, partition, result ));
			return (result);
		}
		#endregion
		#region Panel Status
		/// <summary>
		/// Builds the status objects and reads them only on the first call; later calls keep the
		/// cached values and still return true.
		/// </summary>
		protected bool ResolveControlPanelStatusList()
		{
			if ( m_ControlPanelStatus != null && m_CompModuleStatus != null )
			{
				return (true);
			}

			m_ControlPanelStatus = new NX_ControlPanelStatusInfo();
			m_CompModuleStatus = new NX_CompoundModuleStatusInfo();
			ReadControlPanelStatus();
			return ( true );
		}
		protected void ReadControlPanelStatus()
		{
			Trace.WriteLine( string.Format( "ReadControlStatus" ));
			if ( m_ControlPanelStatus != null && m_CompModuleStatus != null )
			{
				int			memoryBlockSize;
				int			startAddress;

				//re-Read the Control Panel Status
				memoryBlockSize = 8;
				startAddress = 0;
				// Reads 8 bytes of global status from address 0; the length is passed in bits,
				// here 8 * 8 = 64.
				CMemoryBlockAction readCPStatus = 
					new CMemoryBlockAction( 
						new CMemoryAddress( NXPanelInfo.BitAddressing, startAddress ),
						memoryBlockSize * 8,
						CONST_EEPROM, 
						MemoryAction.Read );
				if ( ReadGlobalStatusMemory( readCPStatus, 0, 1 ))
				{
					m_ControlPanelStatus.ActionResult = (int)SessionResult.Success;;
					m_CompModuleStatus.ActionResult = (int)SessionResult.Success;;
					// The two link types return the block in different layouts. Direct connect
					// carries one leading byte, which is dropped; otherwise the bytes arrive in
					// reverse order and only the last 6 are kept. SetControlStatus indexes data[1]
					// through data[5] of the result.
					if ( this.IsDirectConnect )
					{
						//Remove the extra byte from the beginning of the array
						readCPStatus.RemoveAt( 0 );
					}
					else
					{
						readCPStatus.Reverse();

						if ( readCPStatus.Count > 6 )
						{
							readCPStatus.RemoveRange(0, readCPStatus.Count - 6);
						}
					}
					SetControlStatus( readCPStatus );
				}
				else
				{
					m_ControlPanelStatus.ActionResult = readCPStatus.ActionResult;
					m_CompModuleStatus.ActionResult = readCPStatus.ActionResult;
				}
				// A terminated job overrides the read result on both objects, even after a
				// successful read.
				if ( IsJobTerminated )
				{
					m_ControlPanelStatus.ActionResult = (int)JobTerminationCode;
					m_CompModuleStatus.ActionResult = (int)JobTerminationCode;
				}
				UpdateJobProgress( readCPStatus.ByteSize, readCPStatus.ByteSize );
			}
		}
		protected void SetControlStatus( IByteArray data )
		{
			// Fewer than 6 bytes leaves every flag at its previous value.
			if ( data.Count < 6 )
			{
				return;
			}
			m_ControlPanelStatus.GroundFault = GetBoolFromStatusByte(0, data[1]);
			m_ControlPanelStatus.PhoneTrouble = GetBoolFromStatusByte(1, data[1]);
			m_ControlPanelStatus.FailToComm = GetBoolFromStatusByte(2, data[1]);
			m_ControlPanelStatus.OverCurrent = GetBoolFromStatusByte(3, data[1]);
			m_ControlPanelStatus.BoxTamper = GetBoolFromStatusByte(4, data[1]);
			m_ControlPanelStatus.SirenFault = GetBoolFromStatusByte(5, data[1]);
			m_ControlPanelStatus.LowBattery = GetBoolFromStatusByte(6, data[1]);

			m_CompModuleStatus.BoxTamper = GetBoolFromStatusByte(0, data[2]);
			m_CompModuleStatus.ACPowerTrouble = GetBoolFromStatusByte(1, data[2]);
			m_CompModuleStatus.LowBattery = GetBoolFromStatusByte(2, data[2]);
			m_CompModuleStatus.Trouble = GetBoolFromStatusByte(3, data[2]);
			m_CompModuleStatus.OverCurrent = GetBoolFromStatusByte(4, data[2]);
			// Bit 5 of the module byte is stored on the control panel status, not on the module
			// status.
			m_ControlPanelStatus.AuxCommFail = GetBoolFromStatusByte(5, data[2]);
			m_CompModuleStatus.SirenFault = GetBoolFromStatusByte( 6, data[2] );

			// This bit is set when AC power is present, so the flag is inverted.
			m_ControlPanelStatus.ACPowerOff = !GetBoolFromStatusByte(1, data[4]);

			m_ControlPanelStatus.SetTime = GetBoolFromStatusByte(3, data[5]);
		}
		protected bool GetBoolFromStatusByte( byte bit, byte currentByte )
		{
			// Tests bit 'bit' of the byte; for example, bit 3 gives a mask of 8, and 0x0C & 8 is
			// nonzero, so true.
			if (( currentByte & (int ) Math.Pow( 2, bit )) == 0 )
			{
				return ( false );
			}
			else
			{
				return ( true );
			}
		}
		#endregion
		#region ResolvePanelType and logging onto the panel methods
		protected bool ResolvePanelType()
		{
			Trace.WriteLine("CNXJobProcessor.ResolvePanelType()");
			IProcedureResponse		response = null;			
			IProcedureRequest		request = null;	
			bool					success = false;
           
			// A TCP panel needs a security key before anything else is sent; if the key cannot be
			// sent, resolution stops.
			if ( SecurityKey == null && CommunicationType == DEV_TYPE.DEV_TCP_PANEL )
			{
				if ( !SendKey() )
				{
					return ( false );
				}
			}
			if ( SecurityKey != null && CommunicationType == DEV_TYPE.DEV_TCP_PANEL )
			{
				IProcedureResponse	enchHWResponse = null;
				IProcedureRequest	enchHWRequest = new CNXDCProc_EnhancedInterfaceConfigurationRequest();
				enchHWResponse = CallProcedure( enchHWRequest );

				//Backwards compatibility check; Since encryption is default
				//for Network Modules, when the panel is connected to an XR150/200
				if ( enchHWResponse != null 
					&& enchHWResponse.Succeeded 
					&& UseOldEncryption
					&& !PanelCommManager.UseOldEncryption )
				{
					UseOldEncryption = false;
				}

				// A null response (the call hit an exception) leaves the settings as they are.
				if ( enchHWResponse != null && enchHWResponse.Succeeded && enchHWResponse.Name == "EnhancedInterfaceConfigurationResponse" )
				{
					int panelID = Convert.ToInt32( enchHWResponse[0] );
					string panelSWVer = (string)enchHWResponse[1];
					int sendSize = (int)enchHWResponse[2];
					int readSize = (int)enchHWResponse[3];
					// Products 36 and 44 do not use enhanced read/write, so the fixed buffer sizes
					// set later for direct connect apply to them.
					if ( panelID == 36 || panelID == 44 )
					{
						IsEnhancedReadWrite = false;
					}
					else
					{
						IsEnhancedReadWrite = true;
					}

					Trace.WriteLine( String.Format( "\tProduct ID : {0}", (string)enchHWResponse[0] ));
					Trace.WriteLine( String.Format( "\tProtocol Ver : {0}", (string)enchHWResponse[1] ));
					Trace.WriteLine( String.Format( "\tSendSize : {0}", (int)enchHWResponse[2] ));
					Trace.WriteLine( String.Format( "\tReadSize : {0}", (int)enchHWResponse[3] ));

					//Set the message buffer size for panels that support EnhanceReadWrite
					if ( IsEnhancedReadWrite )
					{
						//Memory Read Overhead : 
						//		PanelAddr[2] + RU_SIZE[1] + MemReadWrite[1] + MemLowDestAddr[1] + MemHighDestAddr[1]
						NXPanelInfo.MemoryReadOverhead = 6;

						//Memory Write Overhead :
						//		PanelAddr[2] + PU_SIZE[1] + MemReadWrite[1] + MemLowDestAddr[1] + MemHighDestAddr[1]
						NXPanelInfo.MemoryWriteOverhead = 6;

						//Determine the min send and read size
						byte minSendRead = Convert.ToByte( Math.Min( sendSize, readSize ));
						// The buffer is the smaller of send and read size plus 6 bytes of
						// overhead, capped at 249. For example, send 64 and read 128 give 64 + 6 =
						// 70. Convert.ToByte throws if the smaller size is above 255.
						NXPanelInfo.MessageBufferSize = Math.Min( 249, minSendRead + 6 );
					}
				}
				else if ( enchHWResponse != null && enchHWResponse.Succeeded && enchHWResponse.Name == "MessageRejected" )
				{
					IsEnhancedReadWrite = false;
					IsAllowModuleToVerifyAccess = false;
				}
			}
			//Use the DC-5xxxM if we're dealing with a direct connect
			if ( IsDirectConnect )
			{
				string productID = null;
				string revisionLevel = null;

				//Since just initiated download mode immediately after configure enhancement H/W successfuly
				if ( CommunicationType == DEV_TYPE.DEV_RS232 )
				{
					// Over RS232 the access codes are verified locally in LoginToPanel rather than
					// by the module.
					IsAllowModuleToVerifyAccess = false;
				}

				// Then Call Standard Procedures to get ProductBusID
				COMMRESULT commResult = getProductBusID( ref productID );
				if ( commResult == COMMRESULT.SUCCESS )
				{
					//We can populate the PanelValues here because ProductID is part of
					//the TargetID calculation.  The TargetID will be validated in 
					//LoginToPanel()
					PanelTypeResolver.PanelValues["ProductBusID"] = productID;
					PanelTypeResolver.PanelValues["RevisionLevel"] = "0.00";
					PanelSession.Results.PanelID.Type = PanelTypeResolver.PanelTypeInfo;
					NXPanelInfo.PanelType = PanelTypeResolver.PanelTypeInfo;

					if ( !IsEnhancedReadWrite )
					{
						NXPanelInfo.MemoryReadOverhead = 5;
						NXPanelInfo.MemoryWriteOverhead = 5;
						NXPanelInfo.MessageBufferSize = 13;
					}

					if ( NXPanelInfo.PanelType != null )
					{
						if ( CommunicationType == DEV_TYPE.DEV_TCP_PANEL 
							&& !LoggedIntoPanel )
						{
							// A TCP direct connect panel has to be logged in before its revision
							// level can be read.
							if ( !LoginToPanel() )
							{
								return ( false );
							}
							OnPanelAccessGranted();
						}
						//Get the revision level
						if ( getRevisionLevel( ref revisionLevel ))
						{
							PanelTypeResolver.PanelValues["ManufacturersCode"] = "";
							PanelTypeResolver.PanelValues["RevisionLevel"] = revisionLevel;
							PanelTypeResolver.PanelValues["BufferSize"] = NXPanelInfo.MessageBufferSize;
							PanelTypeResolver.PanelValues["OEMCode"] = "";
							PanelTypeResolver.PanelValues["CountryCode"] = "";
							success = true;
						}
					}
					else
					{
						LogManager.Write( LogLevel.Warning, "Unable to determine panel type: " + productID );
					}
				}
				else
				{
					PanelSession.Results.SessionResult = commResult;
				}
			}
			else
			{
				//Panels in C COMM Card mode need to get the response first.
				request = new CNXProc_ConfigurationStringRequest();
				response = null;
				response = CallProcedure( request, "ConfigurationString" );
				if ( response != null && response.Succeeded 
					&& response.Name == "ConfigurationString" )
				{
					PanelTypeResolver.PanelValues["ManufacturersCode"] = response[0];
					PanelTypeResolver.PanelValues["ProductCode"] = response[1];
					PanelTypeResolver.PanelValues["RevisionLevel"] = response[2];
					PanelTypeResolver.PanelValues["BufferSize"] = response[3];
					PanelTypeResolver.PanelValues["OEMCode"] = response[4];
					PanelTypeResolver.PanelValues["CountryCode"] = response[5];
					success = response.Succeeded;
				}

				//Get the actual receiver's raw output
				//Note, the StringBuilder resets this
				//Note: As of 3.8.0 we do not include security checks for C-Bus communication cards.
				string responseString = "";
				if ( PanelCommManager != null )
					responseString = PanelCommManager.LastResponse.ToString();

				//Check the raw string to see do not rely on the response.
				string securityError = "[03][08][01][36]";
				// Counts how many times the security error sequence appears in the raw response.
				// Three or more means the receiver is still pushing out security replies, so the
				// session fails with a general error.
				if ( !string.IsNullOrEmpty( responseString ) && responseString.Length > 8 )
				{
					int index = 0;
					while ( responseString.Contains( securityError ))
					{
						index ++;
						int removeIndex = responseString.IndexOf( securityError );
						responseString = responseString.Remove( removeIndex, securityError.Length );
					}
					//Check to see that there are no extra security responses that must
					//be being pushed out by the receiver.
					if ( index >= 3 )
					{
						PanelSession.Results.SessionResult = COMMRESULT.GENERAL_ERROR;
						return ( false );
					}
				}

				// Any non-null response sets the session result to extra long lockout, even if it
				// was not the configuration string.
				if ( response != null )
					PanelSession.Results.SessionResult = COMMRESULT.SUCCESS_XTRALONGLOCKOUT;
				else
					PanelSession.Results.SessionResult = COMMRESULT.FAILED_NO_CONNECTION;

				//NOTE:  Need default values incase a NEW PANEL is a hex2 address panel.
				//This should work okay because we should not be talking to the panel.
				NXPanelInfo.MemoryReadOverhead = 1;
				NXPanelInfo.MemoryWriteOverhead = 5;
			}

			//Finally resolve the panel type from the responses
			if ( success )
			{
				if ( PanelTypeResolver.PanelTypeInfo != null )
				{
					// The buffer size is taken from the resolved values and overrides the sizes
					// set above, so it needs to be stored as a boxed int.
					NXPanelInfo.MessageBufferSize = (int)PanelTypeResolver.PanelValues["BufferSize"];
					OnPanelRevisionResolved(PanelTypeResolver.PanelTypeInfo.Revision);
					PanelSession.Results.PanelID.Type = PanelTypeResolver.PanelTypeInfo;  
					OnPanelTypeResolved(PanelSession.Results.PanelID.Type);
					NXPanelInfo.PanelType = PanelSession.Results.PanelID.Type;
					Trace.WriteLine( String.Format("CNXJobProcessor.ResolvePanelType() Success: " ));
					Trace.WriteLine( String.Format( "\tName : {0}", NXPanelInfo.PanelType.Name ));
					Trace.WriteLine( String.Format( "\tID : {0}", NXPanelInfo.PanelType.ID ));
					Trace.WriteLine( String.Format( "\tRevision : {0}", NXPanelInfo.PanelType.Revision ));
					Trace.WriteLine( String.Format( "\tManufCode : {0}", PanelTypeResolver.PanelValues["ManufacturersCode"] ));
					Trace.WriteLine( String.Format( "\tProductCode : {0}", PanelTypeResolver.PanelValues["ProductCode"] ));
					Trace.WriteLine( String.Format( "\tRevisionLevel : {0}", PanelTypeResolver.PanelValues["RevisionLevel"] ));
					Trace.WriteLine( String.Format( "\tBufferSize : {0}", PanelTypeResolver.PanelValues["BufferSize"] ));
					Trace.WriteLine( String.Format( "\tOEMCode : {0}", PanelTypeResolver.PanelValues["OEMCode"] ));
					Trace.WriteLine( String.Format( "\tCountryCode : {0}", PanelTypeResolver.PanelValues["CountryCode"] ));
					Trace.WriteLine( String.Format( "\tProductBusID : {0}", PanelTypeResolver.PanelValues["ProductBusID"] ));
					Trace.WriteLine( "" );
					m_PanelTypeResolved = true;

					return ( true );
				}
				else 
				{
					Trace.WriteLine( String.Format("CNXJobProcessor.ResolvePanelType() PanelTypeInfo is NULL and failed to resolve", "NX Debug" ));
				}
			}
			return (false);
		}
		protected bool ResolvePanelAccount()
		{
			Trace.WriteLine( ">>>>>>>>>>  CNX_JobProcessor.ResolvePanelAccount()  <<<<<<<<<<<<");
			if ( PanelAccountResolved ) 
				return true;

			IProcedureResponse		response = null;
			string					panelAccount = null;
			bool					success = false;
			int						result = 0;

			//Resolve the panel account
			if ( !IsDirectConnect )
			{
				IProcedureRequest		request = new CNXProc_AccountNumberRequest();
				response = null;
				response = CallProcedure( request, "AccountNumberResponse" );
				// CallProcedure returns a NONE response when no reply arrives, and null after an
				// exception.
				if ( response != null && response.Succeeded && response.Name == "AccountNumberResponse" )
				{
					panelAccount = (string)response[0];
					success = true;
				}
			}
			else
			{
				//For DCB
				if ( getAccountNumber( ref panelAccount ))
				{
					success = true;
				}
			}

			//Add the panelAccount to the panelID.  For METHODS 6 & 7
			//all procedures must occur after  the accound
			if ( success )
			{
				PanelSession.Results.PanelID.AccountNumber = panelAccount;
				// For outbound calls the account read from the panel must match the configured
				// account; a mismatch fails verification before any login is tried.
				if ( !IsCallin && PanelSession.Settings.PanelID.AccountNumber != PanelSession.Results.PanelID.AccountNumber )
				{
					//Send the wrong verification number (METHOD2) if requested,
					//and Stick the panel's account in place of the password
					if ( PanelSession.Settings.ReturnValidAccountNumber )
					{
						PanelSession.Results.WrongVerificationVal = PanelSession.Results.PanelID.AccountNumber;
					}
					PanelSession.Results.SessionResult = COMMRESULT.FAILED_INCORRECT_VERIFICATION;
					result = -1;
				}
				else
				{
					m_PanelAccountResolved = true;
				}
			}
			else
			{
				LogManager.Write( LogLevel.Error, "ResolvePanelAccount FAILED to get panel AccountNumber!");
				PanelSession.Results.SessionResult = COMMRESULT.FAILED_COND_UNABLE_TO_DETERMINE_PANEL_IDENTITY;
				result = -1;
			}

			//Login to the panel.  We need to do it here since we have to call
			//some procedures in the ResolvePanelAccount() depend on 
			//the account number.
			//ATTENTION: do not change the sequence of Login->CallProcedure( CNXProc_ReadData ), 
			//Otherwise, the "Acknowledge" will be received.
			if ( result == 0 && !LoggedIntoPanel )
			{
				if ( LoginToPanel() )
				{
					OnPanelAccessGranted();
				}
				else
				{
					m_PanelAccountResolved = false;
					result = -1;
				}
			}

			//Need panel account we use a range checking procedure to get the panel account info
			if ( result == 0 )
			{
				// Reads 80 bytes from byte address 25. After the nybble swap, the first 14 hex
				// digits become the account extension.
				CMemoryAddress address = new CMemoryAddress( NXPanelInfo.BitAddressing );
				address.ByteAddress = 25;
				int blockSize = 80;
				IMemoryBlockAction readData = new CMemoryBlockAction( address, blockSize, CONST_EEPROM, MemoryAction.Read );

				//This routine cannot be optimized because we are reading from a specified
				//address, rather than from running a memory read
				bool transferResult = false;
				// Panels whose MaxMemoryRead is under 10 need the large block transfer to split
				// the read into pieces.
				if ( NXPanelInfo.MaxMemoryRead < 10 )
				{
					transferResult = TransferMemoryLargeBlock( readData );
				}
				else
				{
					transferResult = TransferMemory( readData );
				}
				if ( transferResult )
				{
					Trace.WriteLine( string.Format("CNXJobProcessor readData SUCCEEDED : ({0} BYTES) : {1} ", 
						readData.Count, readData.ToString() ));
					ByteArrayConverter bac = new ByteArrayConverter();
					readData.SwapNybbles();
					PanelSession.Results.PanelID.AccountExtension = bac.ToHexString( readData, 14 );
					OnPanelAccountResolved( PanelSession.Results.PanelID.AccountNumber, PanelSession.Results.PanelID.AccountExtension );
				}
				else
				{
					LogManager.Write(LogLevel.Error, "ResolvePanelAccount FAILED to get panel CSPhone1!");
					PanelSession.Results.SessionResult = COMMRESULT.FAILED_COND_UNABLE_TO_DETERMINE_PANEL_IDENTITY;
					result = -1;
				}
			}

			return ( result == 0 );
		}
		/// <summary>
		/// If a security key is present, login will compare and determine whether or
		/// not a login is necessary.
		/// </summary>
		protected bool LoginToPanel()
		{ 
			Trace.WriteLine( string.Format( "CNXJobProcessor.LoginToPanel()" ));
			//For DC-5xxxM and direct connect, we have completed
			if ( IsDirectConnect )
			{
				// For direct connect over RS232, or when the module may not verify access, the
				// code is checked locally and the panel is not sent a login request.
				if ( CommunicationType == DEV_TYPE.DEV_RS232
					|| !IsAllowModuleToVerifyAccess )
				{
					if ( verifyDownloaderAccessCodes( PanelSession.Settings.PanelAccessCode ) )
					{
						m_LoggedIntoPanel = true;
						return (true);
					}
					else
					{
						PanelSession.Results.SessionResult = COMMRESULT.FAILED_NO_USER_KEYPAD_CODE;
						Trace.WriteLine( string.Format( "CNXJobProcessor.LoginToPanel() " +
							"Account[{0}] FAILED! *****", 
							PanelSession.Settings.PanelID.AccountNumber ));
						return ( false );
					}
				}
			}

			//If we are dealing with the Network Module use the Callbacks otherwise
			//use the AccessCode in the panelSettings
			object panelType = int.Parse( PanelSession.Results.PanelID.Type.ID );
			string[] accessCodeList = null;
			if ( IsCallin )
			{
				Callbacks.GetDownloaderAccessCodes( PanelSession.Results.PanelID, ref accessCodeList );
			}
			else
			{
				accessCodeList = new string[1];
				accessCodeList[0] = PanelSession.Settings.PanelAccessCode;
			}
			if ( accessCodeList != null && accessCodeList.Length > 0 )
			{
				IProcedureRequest	request;

				//For DCM only
                if (CommunicationType == DEV_TYPE.DEV_TCP_PANEL
					&& IsAllowModuleToVerifyAccess )
				{
					request = new CNXDCProc_DownloadAccessValidation();
					// This sets the panel timeout one period shorter than the request timeout.
					request.Add( (ushort)0x53 );	//Make the panel timeout one period before the request times out
				}
				else
				{
					request = new CNXProc_PinID();
				}
				// The last slot of the request holds the access code and is overwritten for each
				// entry in the list.
				request.Add( "" );
				IProcedureResponse response = null;

				//Walk the list of Access Codes
				for ( int i = 0; i < accessCodeList.Length; i++ ) 
				{
					// Null or empty codes are skipped. Any reply other than acknowledge or session
					// dump moves on to the next code, while a failed call ends the attempt at
					// once.
					if ( accessCodeList[i] != null && accessCodeList[i].Length > 0 )
					{
						request[ request.Count - 1 ] = accessCodeList[i];
						response = null;
						response = CallProcedure( request );
						if ( response != null && response.Succeeded )
						{
							if ( response.Name == "PositiveAcknowledge" )
							{
								Trace.WriteLine( string.Format( "CNXJobProcessor.LoginToPanel() " +
									"Account[{0}] SUCCEEDED", 
									PanelSession.Results.PanelID.AccountNumber ));
								m_LoggedIntoPanel = true;
								return ( true );
							}
							else if ( response.Name == "SessionDump" )
							{
								Trace.WriteLine( string.Format( "CNXJobProcessor.LoginToPanel() " +
									"Account[{0}] SessionDump - Needs Callback", 
									PanelSession.Results.PanelID.AccountNumber ));
								//This should only be the case on a Enhanced Hardware and DCM Call-In
								//NOTE: We're using a code that is convenient but not specific
								PanelSession.Results.SessionResult = COMMRESULT.FAILED_NO_RESPONSE;
								return ( false );
							}
						}
						else
						{
							PanelSession.Results.SessionResult = COMMRESULT.FAILED_TIMEOUT;
							Trace.WriteLine( string.Format( "CNXJobProcessor.LoginToPanel() " +
								"Account[{0}] FAILED!  Timeout...", 
								PanelSession.Settings.PanelID.AccountNumber ));
							return ( false );
						}
					}
				}
			}
			//We will reach here if we exit the previous for-loop without login in.
			PanelSession.Results.SessionResult = COMMRESULT.FAILED_NO_USER_KEYPAD_CODE;
			Trace.WriteLine( string.Format( "CNXJobProcessor.LoginToPanel() " +
				"Account[{0}] FAILED! *****", 
				PanelSession.Settings.PanelID.AccountNumber ));
			return (false);
		}
		protected void StartPingingPanel()
		{
			//We don't need to Ping the Network Module because it does not have the
			//AccountNumber to send back in response and the NetworkModule does have the 2 Minute Idle.
			if ( !IsDirectConnect )
			{
				// Uses the account number request as a keep-alive, with a 5 second ping timeout,
				// only on links that are not direct connect.
				PanelCommManager.PingTimeout = 5;
				PanelCommManager.PingRequest = new CNXProc_AccountNumberRequest();
				PanelCommManager.PingResponse = new CNXProc_AccountNumberResponse();
				PanelCommManager.StartSendingPing();
			}
		}
		#endregion
		protected override void OnPanelSessionStarted( IPanelSession session )
		{
			base.OnPanelSessionStarted( session );
			StartPingingPanel();
		}
		/// <summary>
		/// Calls the procedure without specifying the expected response
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		protected IProcedureResponse CallProcedure( IProcedureRequest request )
		{
			return ( CallProcedure( request, "" ));
		}
		///<SUMMARY>
		///Nx Class Call procedure that forces the CommMgr to use NumberOfTries instead of
		///CallbackWaitForAnswerTimeout when dealing with C-Bus or DC-5xxxM.
		///</SUMMARY>
		protected IProcedureResponse CallProcedure( IProcedureRequest request, string expectedResponse )
		{
			return ( CallProcedure( request, expectedResponse, PanelCommManager.NumberOfTries ));
		}
		///<SUMMARY>
		///NX Class Call procedure that forces the CommMgr to use NumberOfTries instead of
		///CallbackWaitForAnswerTimeout when dealing with C-Bus or DC-5xxxM.
		///</SUMMARY>
		protected IProcedureResponse CallProcedure( IProcedureRequest request, string expectedResponse, int numberOfTries )
		{
			return ( CallProcedure( request, new string[]{expectedResponse}, numberOfTries, "" ));
		}
		///<SUMMARY>
		///NX Class Call procedure that forces the CommMgr to use NumberOfTries instead of
		///CallbackWaitForAnswerTimeout when dealing with C-Bus or DC-5xxxM.
		///</SUMMARY>
		protected IProcedureResponse CallProcedure( IProcedureRequest request, string[] expectedResponse )
		{
			return ( CallProcedure( request, expectedResponse, PanelCommManager.NumberOfTries, "" ));
		}
		///<SUMMARY>
		///NX Class Call procedure that forces the CommMgr to use NumberOfTries instead of
		///CallbackWaitForAnswerTimeout when dealing with C-Bus or DC-5xxxM.
		///</SUMMARY>
		protected IProcedureResponse CallProcedure( IProcedureRequest request, string[] expectedResponse, int numberOfTries, string retryIfResponse )
		{
			IProcedureResponse returnResonse = null;
			//Common
			if ( request != null )
			{
				Trace.WriteLine( string.Format("\n>>>>>>>>>>>> {0}.CallProcedure : [{1}] [{2}] <<<<<<<<<<<<\n", 
					this.GetType().Name, request.Name, DateTime.Now.ToString( "h:mm:ss.fff" ))  );
			}

			try
			{
				if ( PanelCommManager != null )
				{
					returnResonse = PanelCommManager.CallProcedure( request, expectedResponse, numberOfTries, retryIfResponse );
				}
				else
				{
					Trace.WriteLine( "PanelCommManager is null." );
				}
				if ( returnResonse == null )
				{
					returnResonse = new CProcedureResponse_NONE();
					returnResonse.Result = -1;
				}

				//Error level tracing
				TraceResponse( request, returnResonse );

				return ( returnResonse );
			}
			catch( Exception ex )
			{
				Trace.WriteLine( ex.ToString() );
			}
			return ( null );
		}
		#endregion
	}
}
