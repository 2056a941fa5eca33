using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.DL_Protocol;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.ElvaZa;
using DeviceMap;
using BridaFen.Enterprise.Downloader.Security;
using BridaFen.Enterprise.Downloader.MemoryTools;
using System.Xml.Serialization;
using CommonTools.Collections;
using Microsoft.Win32;
using System.IO;
using System.Xml;
using System.Security.Cryptography;


namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    /// <summary>
    /// Specific job processor for BRIVIREN Protocol panels. 
    /// 
    /// Responsible for executing a job list that contains BRIVIREN specific procedures.
    /// </summary>
    public partial class CTaltaTec : CJobProcessor
    {
        /// <summary>
        /// Struct used for storing account info
        /// </summary>
		public struct AcctResponseStruct
        {
			public byte PanelType;
			public byte PanelVersion;
			public byte PanelMinorVersion;
			public byte PanelPatchRevision;
			public CITIProc_AccountResponse.ACCOUNTACTION JobType;
			public string AccountNumber;
			private AcctResponseStruct(byte paneltype, byte panelversion, CITIProc_AccountResponse.ACCOUNTACTION jobtype, string account)
			{
				PanelType = paneltype;
				PanelVersion = panelversion;
				JobType = jobtype;
				AccountNumber = account;
				PanelPatchRevision = 0;
				PanelMinorVersion = 0;
			}
		}

        /// <summary>
        /// This method deals with the the older 3.x panels that need the jam detect bug fix
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        protected bool TransferSimon3xJamDetectPatch(IProcedureDeviceProperty prop)
        {
            // Read file into memory
            string path = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            if (File.Exists(Path.Combine(path, (prop.Value as string))))
            {
                IByteArray bytesFromFile = new CByteArray();
                this.GetBytesFromFile(Path.Combine(path, (prop.Value as string)), bytesFromFile);

                ushort crc;
                int initial_address;

                crc = BitConverter.ToUInt16(bytesFromFile.InternalByteArray, 0); // 1st 2-bytes are CRC.
                initial_address = BitConverter.ToUInt16(bytesFromFile.InternalByteArray, 2); // 2nd 2-bytes are starting address.
                bytesFromFile.RemoveRange(0, 2); // Remove the CRC.

                CDLMsg dlmsg = new CDLMsg();
                if (dlmsg.StandardCRC_16(bytesFromFile) == crc)
                {
                    // Remove the starting address.
                    bytesFromFile.RemoveRange(0, 2);
                    // Update the progress bar
                    UpdateJobProgress(0, bytesFromFile.Count);
#if TRACE
                    Trace.WriteLine(string.Format("\nSending Simon3x JamDetect patch.   Acct: {0}; Address: 0x{1}; CRC: 0x{2}",
                        PanelSession.Settings.PanelID.AccountNumber,
                        initial_address.ToString("X2"),
                        crc.ToString("X2")));
#endif
                    IMemoryBlockAction memAction = null;

                    //	Disable  patch w/interrupt (EEPROM \ 72 \ 2 \ Write) 
                    memAction = new CMemoryBlockAction(0xE, 0x48, 2, "EEPROM", MemoryAction.Write);
                    memAction.SetRange(0, 1, 0x0);

                    IOptimizedMemoryBlockAction writeeepblock = new COptimizedMemoryBlockAction(memAction, 0x1);
                    writeeepblock.AddBlock(memAction);
                    writeeepblock.Close();
#if TRACE
                    Trace.WriteLine("\nDisabling patch via interupt...");
#endif
                    this.TransferMemory(writeeepblock);


                    //	Send the patch bytes (EEPROM \ initial_address*8 \ Count*8 \ Write) 
                    memAction = new CMemoryBlockAction(0xE, initial_address * 8, bytesFromFile.Count * 8, "EEPROM", MemoryAction.Write);
                    memAction.SetRange(0, bytesFromFile);
#if TRACE
                    Trace.WriteLine("\nSending patch bytes...");
#endif

                    if (this.TransferMemoryLargeBlock(memAction))
                    {
                        // Run the new fuction to kick off the patch
                        //This procedure is neccessary so we will know if the panel is still talking to us 
                        IProcedureRequest procpatch = new CITIProc_RunFunction();
                        procpatch.Add(initial_address);
                        IProcedureResponse respondpatch = PanelCommManager.CallProcedure(procpatch, "ACK", 3);

                        if (respondpatch != null && respondpatch.Name == "ACK")
                        {
                            //Do another extended panel version request and get the patchversion
                            IProcedureRequest extendedversion = new CITIProc_ExtendedPanelVersionRequest();
                            IProcedureResponse extendedresponse = PanelCommManager.CallProcedure(extendedversion);
                            if (extendedresponse != null && extendedresponse.Name == "EXTENDED_PANEL_VERSION_RESPONSE")
                            {
                                IByteArray value = (IByteArray)extendedresponse[1];

                                if (value.Count > 8)
                                    m_AccountInfo.PanelPatchRevision = value[8];
                                else
                                    m_AccountInfo.PanelPatchRevision = 0xFF;

                                if (m_AccountInfo.PanelPatchRevision == 9) // if patch rev equals 9 then success!
                                {
#if TRACE
                                    Trace.WriteLine(string.Format("\nSimon3x JamDetect patch sent SUCCESSFUL."));
#endif
                                    prop.ActionResult = ACTIONRESULT.SUCCESS; // Success!
                                }
                            }
                            if (m_AccountInfo.PanelPatchRevision == 9)
                            {
                                string propbase = this.PanelSession.Results.PanelID.Type.ID;
                                
                                DeviceMap.DeviceMap propDevMap = m_DeviceMapLoader.DeviceMapDefinitions[propbase];

                                //Create a new blank device data map! 
                                var newdevicemap = new CDeviceDataMap(propbase, propbase, propDevMap);
                                newdevicemap.Revision = this.PanelSession.Results.PanelID.Type.Revision;
                                
                                //tell the panel that we no longer need to download/check the jam detect bug or send the patch to it! 
                                newdevicemap[propbase + ".231"] = true;
                                
                                IPanelJob newpaneljob = new PanelJob(newdevicemap);
                                // Try to Download based on the new map! 
                                this.OptimizeMemory(newpaneljob);
                            }
                        }
                    }
                }
            }
#if TRACE

			if (prop.ActionResult != ACTIONRESULT.SUCCESS)
			{
				Trace.WriteLine(string.Format("\n >>>>>>> Simon3x JamDetect patch FAILED. <<<<<<<\n"));
			}
#endif
            return (prop.ActionResult == ACTIONRESULT.SUCCESS);
        }

        /// <summary>
        /// This method converts a file to a byte stream
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="byteArray"></param>
        public void GetBytesFromFile(String filename, IByteArray byteArray)
        {
            using (var instream = new FileStream(
                                        filename,
                                        FileMode.Open,
                                        FileAccess.Read,
                                        FileShare.None))
            {
                var buffer = new byte[256];
                int bytesRead;
                do
                {
                    // Read() returns how many bytes were actually read, which could be
                    // less than the size of the buffer.
                    bytesRead = instream.Read(buffer, 0, buffer.Length);
                    // We only want to pass on the bytes returned: 0, bytesRead
                    if (bytesRead > 0)
                        byteArray.AddRange(bytesRead, buffer);
                } while (bytesRead > 0);
            }
        }

        /// <summary>This method deals with the the simon xt panels that need LCD Fix.</summary>
        /// <param name="prop"> </param>
        protected bool TransferSimonXTSensorGroupLCDFix(IProcedureDeviceProperty prop)
        {
            //Get the EEPROM address of the patch info
            int init_addr = GetMemoryAddressFromPropertyID(string.Format("{0}.37(0).310(1)", BRIVIRENPanelInfo.PanelType.ID), BRIVIRENPanelInfo.PanelType.ID);
            IMemoryBlockAction memAction = new CMemoryBlockAction(0xE, init_addr * 8, 0, @"EEPROM", MemoryAction.Write);
            if (this.TransferMemory(memAction))
            {
                //Patch the panel
                prop.ActionResult = ACTIONRESULT.SUCCESS;
                return true;
            }
            //Something happened, just continue
            return false;
        }

        /// <summary>
        /// Send 24 Byte key
        /// </summary>
        public bool SendKey()
        {
            try
            {
                byte[] keyMessage = new byte[24];
                RNGCryptoServiceProvider rngCryptoServiceProvider = new RNGCryptoServiceProvider();
                rngCryptoServiceProvider.GetNonZeroBytes(keyMessage);

                IByteArray wireBytes = new CByteArray();
                byte[] encryptedKey = new byte[keyMessage.Length];
                byte[] data = new byte[255];
                EncryptionWrapper.EncodeRandomKey(keyMessage, encryptedKey, 1);

                wireBytes.AddRange(encryptedKey); // Added for Trace only 
                Trace.WriteLine(string.Format("Encoded key-- {0} bytes", wireBytes.Count));

                int writtenBytes = 0;

                m_DevSession.Write(10000, encryptedKey, 0, encryptedKey.Length, ref writtenBytes);
                switch (writtenBytes)
                {
                    default:
                        Trace.WriteLine("Successfully send 24 Byte Key to panel");
                        SecurityKey = keyMessage;
                        Trace.WriteLine("Reading ACK...");
                        // Read the 5 ACK Bytes
                        int readBytes = this.m_DevSession.Read(10000, data, 0, data.Length, ref writtenBytes);
                        wireBytes.Clear();
                        wireBytes.AddRange(readBytes, data); // Added for Trace only 
                        Trace.WriteLine(string.Format("ACK-- {0}", wireBytes.ToString()));
                        if (wireBytes.ToString() != "[03][07][41][32]")
                        {
                            return false;
                        }
                        int EnableEnc = 1;
                        RegistryKey keyMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer");
                        if (keyMachine != null)
                        {
                            EnableEnc = Convert.ToInt32(keyMachine.GetValue("EnableEnc", 1));// 1 encrypt Default(no entry) or null
                        }
                        if (EnableEnc == 0)
                        {
                            SecurityKey = null;
                        }
                        return true;
                }

            }
            catch (Exception ex)
            {

                Trace.WriteLine(string.Format("Failed to send the 24 key...ERROR:-{0}", ex.Message));
                return false;
            }
        }

        #region iTunnel Phone List
            /// <summary>
            /// Identity Response from the iTunnel
            /// </summary>
            [XmlRoot("")]
            [Serializable]
            public class identityresponse
            {
                [XmlElement("param")]
                public List<param> properties;
            }
            /// <summary>
            /// Paramaters used in the param element of the iTunnel Identity Check
            /// </summary>
            [Serializable]
            public class param
            {

                /// <summary>
                /// Default constructor
                /// </summary>
                public param() { }

                [XmlAttribute]
                public string name;

                [XmlAttribute]
                public string value;
            }
        #endregion
    }
}
