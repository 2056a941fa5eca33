/*
 * Reads identity data for one device from EEPROM, asks the device session for a version string,
 * and sets up a session key with the module. ReadTraceability makes three reads at consecutive
 * EEPROM addresses through TransferMemory and stores the decoded fields in the caller's
 * ITraceability. It marks that object successful only when all three reads succeed.
 * Get590FlashVersion sends a three-byte request and accepts a reply only if its first two bytes
 * echo the request. SendKey sends an encoded random key and picks the encryption mode from the
 * module's reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Jobs;
using DeviceLib;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Communications;
using DeviceMap;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.DeviceData;
using RemotingJobServer;
using CommonTools;
using CommonTools.Collections.Interfaces;
using CommonObjects;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol;
using BridaFen.Enterprise.Downloader.Communications.NX_Protocol;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;
using System.Runtime.CompilerServices;
using BridaFen.Enterprise.Downloader.Security;
using System.Security.Cryptography;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    public interface INXDataConnection
    {
        TransferMemoryDelegate TransferMemory { get; }
    }
    /// <summary>
    /// Returns whether the memory block action completed; ReadTraceability treats false as a failed
    /// read.
    /// </summary>
    public delegate bool TransferMemoryDelegate(IMemoryBlockAction memoryBlockAction);

    public partial class CNX_JobProcessor : CJobProcessor
    {
        #region PUBLIC METHODS
        private void ReadTraceability(ITraceability trcVals, int deviceNumber)
        {
            // Does nothing unless no result is recorded yet, so a set result is never overwritten.
            // A failed attempt leaves NONE, so a later call reads again.
            if (trcVals.ActionResult == ACTIONRESULT.NONE)
            {
                int startAddress = 0x7FD8;

                CMemoryAddress memAddr1 = new CMemoryAddress(this.NXPanelInfo.BitAddressing, startAddress);
                // The device number stays on this address object for all three reads, because only
                // BitAddress is changed afterwards.
                memAddr1.ExtAddress = deviceNumber;
                string value;
                bool readFailed = false;

                CMemoryBlockAction action = new CMemoryBlockAction(memAddr1, 64, CONST_EEPROM, MemoryAction.Read);
                if (this.TransferMemory(action))
                {
                    // Byte 0 becomes SiteID as a decimal number, and bytes 1 to 4 become
                    // SerialNumber as two-digit hex.
                    value = action[0].ToString();
                    trcVals["SiteID"] = value;
                    value = action.SubArray(1, 4).ToString("X2");
                    trcVals["SerialNumber"] = value;
                }
                else
                {
                    readFailed = true;
                }

                // Reuses the same address object and moves it to the block holding the
                // manufacturing timestamp.
                memAddr1.BitAddress = 0x7FE0;
                action = new CMemoryBlockAction(memAddr1, 64, CONST_EEPROM, MemoryAction.Read);
                if (this.TransferMemory(action))
                {
                    try
                    {
                        // Each byte is read as BCD: its hex digits are parsed as a decimal number.
                        // For example, bytes 0x24 0x12 0x31 0x23 0x59 0x00 give 2024-12-31
                        // 23:59:00. A byte with a letter digit, such as 0x1A, or an impossible
                        // date throws.
                        DateTime date = new DateTime(2000 + Convert.ToInt32(action[0].ToString("X")), Convert.ToInt32(action[1].ToString("X")), Convert.ToInt32(action[2].ToString("X")), Convert.ToInt32(action[3].ToString("X")), Convert.ToInt32(action[4].ToString("X")), Convert.ToInt32(action[5].ToString("X")));
                        value = date.ToString();
                    }
                    catch (Exception)
                    {
                        // As a fallback, shows the raw digits as a date using the current
                        // culture's date separator, so an invalid date is still recorded.
                        value = "20" + action[0].ToString("X2") + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator + action[1].ToString("X2") + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator + action[2].ToString("X2") + " " + action[3].ToString("X2") + ":" + action[4].ToString("X2") + ":" + action[5].ToString("X2");
                    }

                    trcVals["MfgDate"] = value;
                }
                else
                {
                    readFailed = true;
                }

                memAddr1.BitAddress = 0x7FE8;
                action = new CMemoryBlockAction(memAddr1, 64, CONST_EEPROM, MemoryAction.Read);
                if (this.TransferMemory(action))
                {
                    // Bytes 0-1 are the device type. Bytes 2-4 and 5-7 are three-character
                    // versions that get a dot after the first character, so "123" becomes "1.23".
                    value = action.SubArray(0, 2).ToAsciiString();
                    trcVals["DevType"] = value;
                    value = action.SubArray(2, 3).ToAsciiString();
                    trcVals["TesterCodeVersion"] = value.Insert(1, ".");
                    value = action.SubArray(5, 3).ToAsciiString();
                    trcVals["Revision"] = value.Insert(1, ".");
                }
                else
                {
                    readFailed = true;
                }

                // Fields from the reads that succeeded stay in trcVals even when another read
                // failed; only the overall result is withheld.
                if (!readFailed)
                {
                    trcVals.ActionResult = ACTIONRESULT.SUCCESS;
                }
            }
        }

        private string Get590FlashVersion()
        {
            string sVersion;
            // The reply must start with the same two bytes, 0x92 0x56.
            byte[] bMessage = new byte[3] { 0x92, 0x56, (byte)0x00 };
            Int32 bytesSent = 0;
            Int32 bytesRecvd;

            m_DevSession.Write(5000, bMessage, 0, bMessage.Length, ref bytesSent);

            CByteArray baRecvBuf = new CByteArray(1024);

            bytesRecvd = m_DevSession.Read(10000, baRecvBuf.InternalByteArray, 0, baRecvBuf.Capacity, ref bytesSent);

            // Adds the received bytes so that Count and the index checks below reflect only the
            // data that was read.
            baRecvBuf.AddRange(baRecvBuf.InternalByteArray, 0, (int)bytesRecvd);

            Trace.WriteLine(baRecvBuf.ToAsciiString());

            // The reply needs more than the two echo bytes. For example, 0x92 0x56 '1' '.' '0'
            // gives "1.0". A short reply or a wrong echo gives an empty string.
            if (baRecvBuf.Count > 2)
            {
                if (baRecvBuf[0] == 0x92 && baRecvBuf[1] == 0x56)
                {
                    sVersion = baRecvBuf.ToAsciiString(2, baRecvBuf.Count - 2);
                }
                else
                    return "";
            }
            else
                return "";

            return sVersion;
        }

        public bool SendKey()
        {
            IProcedureResponse result = null;
            IProcedureRequest procReq = new CNXDCProc_SendKey();
            IByteArray toSend = new CByteArray();
            byte[] data = new byte[24];
            byte[] rawData = new byte[24];
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            // Fills 24 random nonzero bytes. The raw bytes are kept as SecurityKey, and only the
            // encoded copy is sent.
            rng.GetNonZeroBytes(rawData);
            EncryptionWrapper.EncodeRandomKey(rawData, data, 1);
            this.SecurityKey = rawData;
            Trace.WriteLine("SecureKey generated");
            toSend.AddRange(24, data);
            procReq.Add(toSend);
            
            result = m_PanelCommManager.CallProcedure(procReq, "", 1);

            // A module with the newer ethernet firmware answers with a positive acknowledge.
            if (result != null && result.Succeeded && result.Name == "PositiveAcknowledge")
            {
                Trace.WriteLine("UseOldEncryption = false");
                this.UseOldEncryption = false;
                return true;
            }
            else
            {
                // Any other outcome, including a null or failed response, falls back to the old
                // encryption, so the method returns true on both paths.
                Trace.WriteLine("UseOldEncryption = true");
                this.UseOldEncryption = true;
                return true;
            }
        }
        #endregion
    }
}
