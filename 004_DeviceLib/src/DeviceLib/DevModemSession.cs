/*
 * Drives one serial port attached to a Hayes-style modem, or a direct RS232 link, as a single
 * device session. DefineSettings picks the port and modem definition, Init opens the port and runs
 * the modem init script, and Connect or Accept then bring the session to CONNECTED. Incoming bytes
 * are gathered by the DataReceived handler into a shared receive buffer and a 20-byte detect
 * window, guarded by a mutex and a lock on the instance, and announced through manual-reset
 * events. A background ring watcher polls those events for RING and result codes, and a
 * termination watcher started after each connection turns a carrier drop into
 * ConnectionTerminated. Callers must run DefineSettings before Init, and Init before Connect or
 * Accept, because each checks the session state first.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Globalization;
using CommonObjects;
using CommonTools.Collections;

namespace DeviceLib
{
    /// <summary>
    /// One instance owns one SerialPort from construction until Destroy, which disposes it and
    /// nulls the field; the helpers that check the field for null then do nothing.
    /// </summary>
    public class DevModemSession : IDevSerialSession
    {
        #region Private data

        /// <summary>
        /// Outcome of the latest dial. WaitForConnect records the failure it saw (busy, no dial
        /// tone, no carrier, no answer or no response), and Connect returns this value when the
        /// call fails.
        /// </summary>
        private ERROR_RESULTS m_ConnectResult;

        private int m_nDevMgrID = -1;
        /// <summary>
        /// Stays -1 until DefineSettings succeeds and then holds the digits of the port name, for
        /// example "COM3" gives 3; Init refuses to run while it is still -1.
        /// </summary>
        private int m_nSessionID = -1;

        /// <summary>
        /// Mostly changed through SetState, which raises SessionStateChanged; DefineSettings and
        /// Accept also assign it directly, and those assignments raise no event.
        /// </summary>
        private CONN_STATE m_State = CONN_STATE.UNKNOWN;
        private string m_LastError = "";
        /// <summary>
        /// True when DirectModem equals "DIRECT" in any case. Direct sessions send no AT commands,
        /// never report rings and start no termination watcher; they only open the port and toggle
        /// DTR.
        /// </summary>
        private bool m_bIsDirect;

        //
        // Kernel objects
        //
        private System.Threading.ManualResetEvent m_evDataSent = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Set by DataReceived whenever bytes are appended, and reset by Read, Flush and
        /// RemoveModemResultFromBuffer once the receive buffer is drained. Every wait loop and the
        /// termination watcher block on it, so it stays set for as long as unread bytes remain.
        /// </summary>
        private System.Threading.ManualResetEvent m_evDataAvailable = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Set by DetectSerialModemCodes when RING appears, consumed by IsRinging, which resets it
        /// as it reads it, and cleared by SetupPort after opening, so a ring from before the open
        /// is not reported.
        /// </summary>
        private System.Threading.ManualResetEvent m_evRingDetectedEvent = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Carrier-detect pair kept mutually exclusive by the PinChanged handler: whenever one is
        /// set the other is reset.
        /// </summary>
        private System.Threading.ManualResetEvent m_evCarrierDetectOffEvent = new System.Threading.ManualResetEvent(false);
        private System.Threading.ManualResetEvent m_evCarrierDetectOnEvent = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Set whenever a link is over or aborted (RunInitScript, Disconnect, a failed Accept, a
        /// callback request, the watchers) and reset when dialling starts and after a connection.
        /// Dialling and WaitForConnect poll it to give up, and the watchers test it so
        /// ConnectionTerminated is raised once.
        /// </summary>
        private System.Threading.ManualResetEvent m_evConnectionTerminatedEvent = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Signalled by StartTerminationWatcher to end the previous termination watcher before a
        /// new one is started, then reset again.
        /// </summary>
        private System.Threading.ManualResetEvent m_evStopTermWatcher = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Set by DataReceived after new bytes arrive; the ring watcher polls and resets it and
        /// then calls DetectSerialModemCodes, so result-code detection runs on the ring watcher
        /// thread rather than in the serial port's event thread.
        /// </summary>
        private System.Threading.ManualResetEvent m_evDetectCodes = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Stops both the ring watcher and any termination watcher. Destroy sets it, and
        /// StartRingWatcherThread sets then resets it when replacing a running ring watcher.
        /// </summary>
        private System.Threading.ManualResetEvent m_hEvStop = new System.Threading.ManualResetEvent(false);
        //
        private System.Threading.Mutex m_mutLockBuffer = new System.Threading.Mutex(false);

        /// <summary>
        /// Receive buffer created with room for 2048 bytes, filled by DataReceived and drained by
        /// Read, Flush and RemoveModemResultFromBuffer. Every change to it takes m_mutLockBuffer
        /// first and then lock(this), always in that order.
        /// </summary>
        private CommonTools.Collections.CByteArray m_ReceivedBuffer = new CByteArray(2048);
        /// <summary>
        /// Sliding window that holds at most the last 20 received bytes. The termination watcher
        /// and DetectSerialModemCodes look here for OK or NO CARRIER instead of scanning the whole
        /// receive buffer.
        /// </summary>
        private CommonTools.Collections.CByteArray m_DetectBuffer = new CByteArray(20);
        /// <summary>
        /// Result-code table looked up by name; each entry supplies verbose, alternate verbose and
        /// terse forms, both as text and as bytes.
        /// </summary>
        private ModemResultCodes m_ModemResultCodes = new ModemResultCodes();
        //
        // Serial Port
        //
        private SerialPort m_serialPort;

        /// <summary>
        /// Definition found by name in DefineSettings. A direct session may keep it null, which is
        /// why Disconnect checks it before reading the init string.
        /// </summary>
        private Modem m_Modem;
        private string m_sPortName;

        private SerialPortSettings m_portSettings;
        private DevSessionSettings m_DevSettings;

        /// <summary>
        /// This is a required *DELAY* (in milliseconds) between the time a modem connection is dropped
        /// (i.e. carrier drop), and the modem goes back to Command mode, ready to accept the next command.
        /// Unfortunately, the only way to detect readiness is this arbitrary delay.
        /// </summary>
        private const int CONST_DELAY_TOGET_DIALTONE = 2000; //Delay after CarrierDetect has gone off before termination thread can exit.

        //
        // Worker threads
        //
        private Thread m_ThreadRing;            // Outside looking in
        /// <summary>
        /// Created by the ring watcher for each accepted ring; it only raises NewConnection, so a
        /// subscriber runs on its own thread and not on the ring watcher's.
        /// </summary>
        private Thread m_ConnectionThread = null;             // Sends the "CCONNECT" message to Connected
        /// <summary>
        /// StartTerminationWatcher keeps at most one of these alive by stopping the previous thread
        /// before replacing it.
        /// </summary>
        private Thread m_ThreadTermination;     // Checks for connection termination
        //
        // Misc
        //
        private bool m_bLastModemResultCodeIsVerbose = true;
        /// <summary>
        /// When true, only the verbose forms of a result code count as a match; when false, the
        /// terse numeric form also matches. RunInitScript clears it when the modem answered the
        /// init string tersely.
        /// </summary>
        private bool m_bUseVerboseOnly = true;
        private bool m_bClearTxOnRx = false;

        /// <summary>
        /// Frame errors counted by ErrorReceived; reset after each logged batch and by OpenPort and
        /// Disconnect.
        /// </summary>
        private int framingErrorCount;

        #endregion Private data

        #region Constructor, Destructor

        /// <summary>
        /// The three port handlers are attached once here, before the port has a name or speed;
        /// DefineSettings must run before the port can be opened, because SetPortSettings is what
        /// configures it.
        /// </summary>
        public DevModemSession()
        {
            m_serialPort = new SerialPort();
            m_serialPort.DataReceived += new SerialDataReceivedEventHandler(m_serialPort_DataReceived);
            m_serialPort.PinChanged += new SerialPinChangedEventHandler(m_serialPort_PinChanged);
            m_serialPort.ErrorReceived += new SerialErrorReceivedEventHandler(m_serialPort_ErrorReceived);
        }

        /// <summary>
        /// Returns false while the state is INITIALISED; in any other state it overwrites the
        /// settings. A modem session fails with "Modem definition not found." unless its name
        /// matches a built-in or user-defined definition, case-insensitively, while a direct
        /// session may go on with no definition.
        /// </summary>
        public bool DefineSettings(DevSessionSettings sessionSettings)
        {
            if (m_State == CONN_STATE.INITIALISED)
                return false;

            m_State = CONN_STATE.PRE_INIT;
            m_LastError = "";

            m_sPortName = sessionSettings.Port;
            // DirectModem must be non-null; this check sits outside the try block, so a null here
            // escapes to the caller as an exception.
            m_bIsDirect = sessionSettings.DirectModem.ToUpper() == "DIRECT";

            m_DevSettings = sessionSettings;
            //
            // Setup port parameters
            //
            m_portSettings = sessionSettings.PortSettings;
            //
            //  Get the modem definition
            //
            try
            {
                // Built-in definitions are searched before user-defined ones, and the first
                // case-insensitive name match wins.
                Modem[] modems = AllModems.Modems;
                if (modems != null)
                    for (int i = 0; i < modems.Length; i++)
                        if (modems[i].Name.ToUpper() == m_DevSettings.ModemName.ToUpper())
                        {
                            m_Modem = modems[i];
                            break;
                        }

                // The user-defined list is only consulted for modem sessions; a direct session
                // whose name is not built in keeps whatever definition it already had.
                if (m_Modem == null)
                    if (m_bIsDirect == false)// This could be a modem which is not first initialised
                    {
                        modems = AllModems.UserDefinedModems;
                        if (modems != null)
                            for (int i = 0; i < modems.Length; i++)
                                if (modems[i].Name.ToUpper() == m_DevSettings.ModemName.ToUpper())
                                {
                                    m_Modem = modems[i];
                                    break;
                                }
                    }

                if (m_Modem == null && m_bIsDirect == false)
                {
                    m_LastError = "Modem definition not found.";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the modem lists leaves the session UNAVAILABLE with
                // the exception message as the last error.
                m_LastError = ex.Message;
                LogManager.Write(LogLevel.Error, "DevModemSession.DefineSettings() exception:: " + ex.Message);
                SetState(CONN_STATE.UNAVAILABLE);
                return false;
            }

            // The session ID is the port name's digits, for example "COM12" gives 12; a name with
            // no digits gives 0, which Init still accepts since it only rejects -1.
            m_nSessionID = RemoveNonDigits(sessionSettings.Port); // Better be greater than 0
            SetState(CONN_STATE.PRE_INIT);
            // Configures the SerialPort straight away; SetupPort applies the same settings again
            // just before opening.
            SetPortSettings();
            return true;
        }

        /// <summary>
        /// Concatenates every decimal digit in order and parses the result, so "a1b2" gives 12 and
        /// "x" gives 0. Digits need not be adjacent, which is how it pulls numbers out of port
        /// names and the comma fields that Connect receives.
        /// </summary>
        private int RemoveNonDigits(string str)
        {
            string strNew = "";

            for (int i = 0; i < str.Length; i++)
                if (Char.IsDigit(str, i))
                    strNew += str.Substring(i, 1);

            if (strNew == "")
                strNew = "0";

            return Convert.ToInt32(strNew);
        }

        // Looks as though this can be called repeatedly by the client, but will only work the first time.
        // Subsequent calls are ingored.
        public void Init(Int32 lParam)
        {
            if (m_State == CONN_STATE.INITIALISED)
                return;

            // Only a successful DefineSettings sets the session ID, so this enforces that it ran
            // first; the last error also names the missing modem definition when there is none.
            if (m_nSessionID == -1)
            {
                if (m_Modem == null)
                    m_LastError = "Modem definition not found.";

                throw new Exception("Invalid device manager id or session id.");
            }

            m_LastError = "";
            Trace.WriteLine("DevModemSession.Init() ");

            bool bInitialised = false;
            if (SetupPort())
            {
                // Byte count taken before the script so a failure can tell a silent modem (count
                // unchanged) from one that answered with something unexpected.
                Int64 nBytesRx = this.BytesReceived;

                if (RunInitScript()) // Modem initialised
                {
                    bInitialised = true;

                    // A direct link has no script to run; its result comes from
                    // SetRXCharNotification, which returns true.
                    if (m_bIsDirect)
                        bInitialised = SetRXCharNotification();
                }
                else
                {
                    Trace.WriteLine("DevModemSession.RunInitScript() failed");
                    if (m_LastError.Length == 0)
                        m_LastError = "Init script failed";

                    // No byte arrived at all during the script, so this message replaces any
                    // earlier error text.
                    if (nBytesRx == this.BytesReceived)
                        m_LastError = "No modem response";

                    // Throwing here leaves the state as it was and the ring watcher unstarted; the
                    // reason is left in GetLastError.
                    throw new Exception("DevModemSession.RunInitScript() failed.");
                }
            }

            // bInitialised is false here only when SetupPort failed; the ring watcher is started
            // in both cases, and it only acts on rings while the state is INITIALISED.
            SetState(bInitialised ? CONN_STATE.INITIALISED : CONN_STATE.UNAVAILABLE);
            StartRingWatcherThread();
        }

        public string GetLastError()
        {
            return m_LastError;
        }

        /// <summary>
        /// Copies the configured values onto the SerialPort. StopBits, Parity and Handshake arrive
        /// as enum names; IsDefined compares names case-sensitively, so "one" falls back to Two
        /// stop bits even though Parse would accept it. Unknown names give Two stop bits, no parity
        /// and no handshake.
        /// </summary>
        private void SetPortSettings()
        {
            m_serialPort.PortName = m_sPortName;
            m_serialPort.BaudRate = m_portSettings.BaudRate;
            m_serialPort.DataBits = m_portSettings.ByteSize;

            if (Enum.IsDefined(typeof(StopBits), m_portSettings.StopBits) == true)
                m_serialPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), m_portSettings.StopBits, true);
            else
                m_serialPort.StopBits = StopBits.Two;

            if (Enum.IsDefined(typeof(Parity), m_portSettings.Parity) == true)
                m_serialPort.Parity = (Parity)Enum.Parse(typeof(Parity), m_portSettings.Parity, true);
            else
                m_serialPort.Parity = Parity.None;

            m_serialPort.DiscardNull = false;
            m_serialPort.RtsEnable = m_portSettings.RtsEnable;

            if (Enum.IsDefined(typeof(Handshake), m_portSettings.Handshake) == true)
                m_serialPort.Handshake = (Handshake)Enum.Parse(typeof(Handshake), m_portSettings.Handshake, true);
            else
                m_serialPort.Handshake = Handshake.None;

            // Direct links never use handshaking, whatever the settings say.
            if (m_bIsDirect) // Override above settings
                m_serialPort.Handshake = Handshake.None;

            // ReadTimeout limits reads on the port itself; a threshold of 1 makes DataReceived
            // fire as soon as a single byte arrives.
            m_serialPort.ReadTimeout = 100;
            m_serialPort.WriteTimeout = 5000;               // As per design spec         
            m_serialPort.ReceivedBytesThreshold = 1;        // Minimum byte threshold to fire serial port receive event.   
        }

        /// <summary>
        /// Reopens the port from scratch under a lock on the SerialPort: closes it if open,
        /// reapplies settings, opens it, waits 250 ms, then discards anything buffered in either
        /// direction and clears a pending ring so nothing from before the open is parsed. Returns
        /// false, with the exception message as last error, if the open fails.
        /// </summary>
        private bool SetupPort()
        {
            lock (m_serialPort)
            {
                if (m_serialPort.IsOpen)
                {
                    m_serialPort.Close();
                    Thread.Sleep(50);
                    GC.Collect();
                    Thread.Sleep(50);
                    GC.Collect();
                }

                SetPortSettings();

                try
                {
                    m_serialPort.Open();

                    Thread.Sleep(250);

                    m_serialPort.DiscardInBuffer();
                    m_serialPort.DiscardOutBuffer();

                    m_evRingDetectedEvent.Reset();
                }
                catch (Exception e)
                {
                    m_LastError = e.Message;
                    LogManager.Write(LogLevel.Error, "DevModemSession.SetupPort() : " + e.Message);
                    return false;
                }
            } // object locked

            return true;
        }

        /// <summary>
        /// For a modem it marks any connection terminated, waits up to 10 s for the configured
        /// modem-on lines, raises DTR and sends commands at 1200 baud. Success depends only on the
        /// init string being answered with OK or NO CARRIER within 10 s; the other replies are
        /// awaited and ignored. A direct link just raises DTR and succeeds.
        /// </summary>
        private bool RunInitScript()
        {
            if (m_bIsDirect == false)
            {
                // Marking the connection terminated first makes IsConnectionTerminated report true
                // until a new connection resets it, and ends any termination watcher that is still
                // running.
                m_evConnectionTerminatedEvent.Set();

                Trace.WriteLine("DevModemSession.RunInitScript(): " + System.DateTime.Now.ToString());
                WaitOn(10);
                Thread.Sleep(250);

                RaiseDTR();
                Thread.Sleep(250);

                Flush();

                // Stuffup at 1200 if speed is 9600 and connection at 300bps
                m_serialPort.BaudRate = 1200;

                // Hayes command asking for result codes, in verbose form, with command echo off,
                // sent at 1200 baud; its reply is awaited only to clear it, since the return value
                // is ignored.
                Write("ATQ0V1E0");
                WaitForAnyModemResultCode(15000);

                Trace.WriteLine("DevModemSession.RunInitScript() OUTPUT: " + m_Modem.ModemInitString);
                Write(m_Modem.ModemInitString);

                // Outcome of the whole script. A reply containing ERROR makes it false at once,
                // unless ERROR was already in the receive buffer when the wait began.
                bool result = WaitForAnyModemResultCode(10000);

                // Back to the configured speed before the speaker command, so that command and
                // everything after it run at the normal rate.
                m_serialPort.BaudRate = m_portSettings.BaudRate;

                // M1 or M0 turns the speaker on or off per the session settings; the reply to it
                // does not affect the result.
                if (m_DevSettings.SpeakerOn)
                    Write("ATQ0V1E0M1");
                else
                    Write("ATQ0V1E0M0");

                WaitForAnyModemResultCode(3000);

                // We finally judge success based on modem response to our init command
                if (result == true)
                {
                    // The flag read here was normally last written while waiting after the speaker
                    // command, so it describes that reply; if nothing arrived then, it still holds
                    // the value from the init-string reply.
                    if (m_bLastModemResultCodeIsVerbose)
                    {
                        m_bUseVerboseOnly = true;
                        return result;
                    }
                    else
                    {
                        m_bUseVerboseOnly = false; // modem is confused whether it's in verbose mode or not coz its response was a terse one
                    }
                }

                return result;
            }
            else // direct connect
            {
                RaiseDTR();
                return true;
            }
        }

        private bool SetRXCharNotification()
        {
            return true; // EvtChar implemented by .NET framework. No need to call SetCommEvent
        }

        /// <summary>
        /// Keeps a single ring watcher: a live one is stopped through m_hEvStop and joined, with no
        /// timeout, before the event is reset and a fresh background thread is started. The join
        /// returns within about one 100 ms poll plus whatever work that pass is doing.
        /// </summary>
        private void StartRingWatcherThread()
        {
            if (m_ThreadRing != null)
                if (m_ThreadRing.IsAlive)
                {
                    m_hEvStop.Set();
                    m_ThreadRing.Join();
                }

            m_hEvStop.Reset();

            m_ThreadRing = new Thread(RingWatcherThread);
            m_ThreadRing.Name = "DevModemSessionRingWatcher";
            m_ThreadRing.IsBackground = true;
            m_ThreadRing.Start();
        }

        /// <summary>
        /// Sets the <code>m_evRingDetectedEvent</code> event when the port has detected a ring.
        /// </summary>
        private void RingWatcherThread()
        {
            // Polls every 100 ms until m_hEvStop is set or the port throws an IOException. Each
            // pass turns a pending ring into an ACCEPTING session and a NewConnection
            // notification, runs result-code detection when new bytes arrived, then reads a few
            // port properties so that a vanished port surfaces as an IOException, which closes the
            // port and ends the thread.
            bool bStop = false;
            while (!bStop)                                              // Wait forever for ring indicator
            {
                // IsRinging resets the ring event as it reads it, so a ring seen while the state
                // is not INITIALISED is dropped rather than kept for later.
                if (IsRinging == true)
                    if (State == CONN_STATE.INITIALISED) // Only notify if free to accept calls
                    {
                        // The buffer, RING text included, is flushed before ACCEPTING, so an
                        // Accept that follows waits for a further RING from the modem.
                        Flush();
                        SetState(CONN_STATE.ACCEPTING);

                        m_ConnectionThread = new Thread(this.ConnectionThreadProc);
                        m_ConnectionThread.Start();
                    }

                if (m_evDetectCodes.WaitOne(0, false))
                {
                    m_evDetectCodes.Reset();
                    DetectSerialModemCodes();
                }

                // Reads the field once for this pass; the values read below are discarded, because
                // reading them is itself the probe that makes a removed port throw.
                SerialPort port = m_serialPort;
                if (port != null)
                    try
                    {
                        // This part of the code won't execute if removing USB modem     
                        // But handles normal cases where port is removed.
                        if (port.IsOpen)
                        {
                            bool cts = port.CtsHolding;
                            bool dtr = port.DtrEnable;
                            int bytesToRead = port.BytesToRead;
                        }
                    }
                    catch (IOException ex)
                    {
                        System.Diagnostics.Trace.WriteLine("DevModemSession.RingWatcherThread()  COM port removed... Destroying port...");
                        // ClosePort reports UNAVAILABLE if the port was still open. The error text
                        // is stored after it because ClosePort clears the last error first; the
                        // loop then exits, so rings go unwatched until Init starts a new watcher.
                        ClosePort();
                        m_LastError = ex.Message;
                        break;
                    }

                // Repeat watch at 100ms interval
                bStop = m_hEvStop.WaitOne(100, false);
                if (bStop == true)
                    break;
            } // Ring Wcher loop
        }

        //
        // Start termination watcher
        //
        private void StartTerminationWatcher()
        {
            // Replaces any earlier termination watcher: it is signalled to stop and given
            // CONST_DELAY_TOGET_DIALTONE (2000 ms) to exit, otherwise aborted. Exceptions raised
            // while stopping it are swallowed and the new watcher is started regardless.
            try
            {
                if (m_ThreadTermination != null)
                {
                    m_evStopTermWatcher.Set();

                    if (m_ThreadTermination.Join(CONST_DELAY_TOGET_DIALTONE) == false)
                        m_ThreadTermination.Abort();

                    m_evStopTermWatcher.Reset();
                    m_ThreadTermination = null;
                }
            }
            catch (Exception)
            {
            }

            // Cleared before the new watcher starts, because a set terminated event would make it
            // exit on its first wait.
            m_evConnectionTerminatedEvent.Reset();

            m_ThreadTermination = new Thread(TerminationWatcher);
            m_ThreadTermination.Name = "DevModem_TerminationWatcher";
            m_ThreadTermination.IsBackground = true;
            m_ThreadTermination.Start();
        }

        //
        // Worker thread main
        //
        private void TerminationWatcher()
        {
            // Waits for a carrier drop while connected. After carrier goes off it allows 60 s:
            // carrier returning goes back to waiting, stop or terminated signals end the thread,
            // and a timeout, or OK or NO CARRIER in the detect window while CONNECTED, marks the
            // connection terminated and raises ConnectionTerminated unless that was already done.
            int iWait = -1;
            bool keepGoing = true;

            Thread.Sleep(100);
            while (keepGoing)
            {
                iWait = WaitHandle.WaitAny(new WaitHandle[] { m_hEvStop,                            // 0
                                                              m_evConnectionTerminatedEvent,        // 1
                                                              m_evStopTermWatcher,                  // 2
                                                              m_evCarrierDetectOffEvent             // 3
                                                            });

                // This first wait has no timeout, so only these four events wake the thread;
                // indexes 0 to 2 all mean stop.
                if (iWait == 0 || iWait == 1 || iWait == 2)
                {
                    break;
                }
                else if (iWait == 3)// CD off
                {
                    Trace.WriteLine("DevModem::TerminationWatcher [Received CD off event]");

                    //  Wait for modem response code: OK/NO CARRIER in the case that our +++ATH sequence worked
                    iWait = WaitHandle.WaitAny(new WaitHandle[] { m_hEvStop,                            // 0   
                                                                  m_evConnectionTerminatedEvent,        // 1  
                                                                  m_evStopTermWatcher,                  // 2   
                                                                  m_evCarrierDetectOnEvent,             // 3                                                                
                                                                  m_evDataAvailable                     // 4                                 
                                                                },
                                                                60000,
                                                                false
                                                               );

                    if (iWait >= (int)Res.WAIT_ABANDONED && iWait != (int)Res.WAIT_TIMEOUT)
                        iWait -= (int)Res.WAIT_ABANDONED;

                    if (iWait == 0 || iWait == 1 || iWait == 2)
                    {
                        break;
                    }
                    else if (iWait == 3)
                    {
                        // Carrier came back: the outer wait blocks again, because PinChanged reset
                        // the carrier-off event.
                        continue;    // We received carrier detect   
                    }
                    else
                        if (iWait == 4) // Analyzed buffer (set by serial port event) contains modem response code                    
                            if (ContainsModemResultCode(m_DetectBuffer.InternalByteArray, m_DetectBuffer.Count))
                            {
                                Trace.WriteLine("TerminationWatcher() iWait==4 ContainsModemResultCode: " + m_DetectBuffer.ToAsciiString());
                                // Only a connected session treats the result code as the end of
                                // the call; in other states the code falls through and the outer
                                // loop resumes.
                                if (m_State == CONN_STATE.CONNECTED)
                            {
                                iWait = (int)Res.WAIT_TIMEOUT;// We simulate a timeout
                            }
                            }
                            else
                            {
                                // Data without a result code: a short pause and round again.
                                // Carrier-off is still set, so the inner wait restarts at once
                                // with a new 60 s limit, and unread data keeps m_evDataAvailable
                                // set, waking it again.
                                Thread.Sleep(25);
                                continue;
                            }

                    // Reached on a real 60 s timeout or on the simulated one set above for a
                    // result code while CONNECTED.
                    if (iWait == (int)Res.WAIT_TIMEOUT)
                    {
                        // If Disconnect or DetectSerialModemCodes already marked the connection
                        // terminated, the thread exits without raising the event a second time.
                        if (m_evConnectionTerminatedEvent.WaitOne(0, false) == true)
                        {
                            break;
                        }

                        m_evConnectionTerminatedEvent.Set();
                        this.OnConnectionTerminated();
                        break;
                    }
                } // m_evCarrierDetectOffEvent
            } // KeepGoing

            Trace.WriteLine("TerminationWatcher thread exits: " + iWait.ToString());
        }

        /// <summary>
        /// A connection is ready to be accepted.<P>
        /// Transition the state from ACCEPTING to CONNECTED
        /// 
        /// Purpose:    Thread procedure to make a connection valid after ringing stops.
        /// Description: When "CONNECT" is received on the modem, we are at this point not QUITE connected to the slave modem.
        /// This routine is to allow some grace period to receive those bytes which identify the slave device.
        /// 
        /// </summary>
        private void ConnectionThreadProc()
        {
            Trace.WriteLine("DevModemSession.ConnectionThreadProc() [State=" + State.ToString() + "]");
            OnNewConnection();
        }

        /// <summary>
        /// Stops the ring watcher and waits for it without a timeout, then closes, unhooks,
        /// disposes and nulls the port. Setting m_hEvStop also ends a running termination watcher.
        /// Removing handlers with new delegate instances works because delegate removal matches on
        /// target and method.
        /// </summary>
        public void Destroy()
        {
            Trace.WriteLine("DevModemSession::Destroy");

            m_hEvStop.Set();

            if (m_ThreadRing != null)
            {
                m_ThreadRing.Join();
                m_ThreadRing = null;
            }

            if (m_serialPort != null)
            {
                try
                {
                    if (m_serialPort.IsOpen == true)
                        m_serialPort.Close();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("DevModemSession.Destroy()  Unexpected exception: " + ex.ToString());
                }

                m_serialPort.DataReceived -= new SerialDataReceivedEventHandler(this.m_serialPort_DataReceived);
                m_serialPort.PinChanged -= new SerialPinChangedEventHandler(this.m_serialPort_PinChanged);
                m_serialPort.ErrorReceived -= new SerialErrorReceivedEventHandler(this.m_serialPort_ErrorReceived);
                m_serialPort.Dispose();
                m_serialPort = null;
            }

            return;
        }

        public int DeviceID
        {
            get { return m_nDevMgrID; }
        }

        public int SessionID
        {
            get { return m_nSessionID; }
        }

        public CONN_STATE State
        {
            get { return m_State; }
        }

        #endregion Constructor, Destructor

        #region Helpers

        /// <summary>
        /// Stores the state and then raises SessionStateChanged synchronously, so subscribers run
        /// on whichever thread made the change, ring watcher included; the event fires even when
        /// the new state equals the old one.
        /// </summary>
        private void SetState(CONN_STATE newState)
        {
            m_State = newState;
            OnSessionStateChanged(this.m_nDevMgrID, this.m_nSessionID, m_State);
        }

        #endregion Helpers

        #region Public properties

        public DEV_TYPE DeviceType
        {
            get
            {
                if (m_bIsDirect)
                    return DEV_TYPE.DEV_RS232;
                else
                    return DEV_TYPE.DEV_MODEM;
            }
        }

        /// <summary>
        /// BytesSent grows only when SerialPort.Write returns normally; BytesReceived counts the
        /// bytes DataReceived added to the receive buffer.
        /// </summary>
        public Int64 BytesSent { get; private set; }
        public Int64 BytesReceived { get; private set; }

        #endregion Public properties

        #region Events

        public event SessionStateChangedEventHandler SessionStateChanged;
        protected virtual void OnSessionStateChanged(Int32 nDevMgrID, Int32 nSessionID, CONN_STATE cs)
        {
            if (SessionStateChanged != null)
                SessionStateChanged(nDevMgrID, nSessionID, cs);
        }

        public event NewConnectionEventHandler NewConnection;
        protected virtual void OnNewConnection()
        {
            if (NewConnection != null)
                NewConnection();
            return;
        }

        public event ConnectionTerminatedEventHandler ConnectionTerminated;
        /// <summary>
        /// Callers set m_evConnectionTerminatedEvent first and raise this only when it was not
        /// already set, which keeps to one notification per connection.
        /// </summary>
        protected virtual void OnConnectionTerminated()
        {
            if (ConnectionTerminated != null)
            {
                Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  OnConnectionTerminated  >>>>>>>>>>>>>>>>>>>");
                ConnectionTerminated();
            }
        }
        #endregion Events

        #region Incoming calls

        public bool IsRinging
        {
            get
            {
                // A direct link never rings. For a modem the read consumes the event, so each
                // detected RING returns true once.
                if (m_bIsDirect == false)
                    if (m_evRingDetectedEvent.WaitOne(0, false))
                    {
                        m_evRingDetectedEvent.Reset();
                        System.Diagnostics.Trace.WriteLine("------------- THE PHONE IS RINGING -------------");
                        return true;
                    }
                return false;
            }
        }

        public bool IsConnectionTerminated
        {
            get
            {
                // Throws until the session has reached a usable state. Otherwise true only for
                // modem sessions whose terminated event is set, which includes the time after
                // RunInitScript or Disconnect until the next connection resets it.
                if ((State == CONN_STATE.UNAVAILABLE) || (State == CONN_STATE.UNKNOWN) || (State == CONN_STATE.UNINITIALISED))
                    throw new InvalidOperationException("Connection is not in correct state.");

                if (m_bIsDirect == false)
                    if (m_evConnectionTerminatedEvent.WaitOne(0, false))
                        return true;

                return false;
            }
        }

        /// <summary>
        /// True when the value's text parses as an integer in the current culture, e.g. "42" or
        /// "-7"; "4.2" fails because NumberStyles.Integer allows no decimal point.
        /// </summary>
        bool IsInteger(object val)
        {
            double x; // just a place holder
            return double.TryParse(val.ToString(), NumberStyles.Integer,
                System.Globalization.CultureInfo.CurrentCulture, out x);
        }

        /// <summary>
        /// Dials a modem or opens a direct link. bstrRemPort is a comma-separated list: field 0
        /// holds the redial count, field 3 for modems or field 2 for direct links a baud rate, and
        /// the text True anywhere asks for the modem's dial suffix. Only the last dial attempt
        /// waits up to 90 s for CONNECT; a redial count of 99 is a callback request that returns
        /// after a single dial and hang-up.
        /// </summary>
        public ERROR_RESULTS Connect(string bstrRemHost, string bstrRemPort)
        {
            if (m_State != CONN_STATE.INITIALISED)
                throw new Exception("Serial port in unexpected state.");

            if (m_bIsDirect == false)
                if (bstrRemHost == null || bstrRemHost.Length == 0)
                    throw new ArgumentNullException("bstrRemHost", "Remote Host cannot be null");

            int nRHR = m_DevSettings.RHRDuration * 1000;
            string[] arrRemPort = { "" };

            if (bstrRemPort != null)
                arrRemPort = bstrRemPort.Split(new char[] { ',' });

            // Case-sensitive match anywhere in the string, so "3,True" and "True" both ask for the
            // dial suffix while "true" does not.
            bool bDialTone = false;
            if (bstrRemPort != null)
                if (bstrRemPort.IndexOf("True") >= 0)
                    bDialTone = true;

            int nBaud = 0;


            Trace.WriteLine("DevModemSession.Connect()");

            if (m_bIsDirect == false)
            {
                string strDial = bstrRemHost;

                if (bDialTone)
                    strDial = strDial + m_Modem.DialSuffix;

                // Each comma in the number adds 2000 ms to the time before hang-up; with
                // RHRDuration 30 and "9,,123" the wait is 30000 + 4000 = 34000 ms.
                for (int i = 0; i < bstrRemHost.Length; i++)
                {
                    if (bstrRemHost[i].ToString() == ",") // To simulate longer dial delay
                        nRHR = nRHR + CONST_DELAY_TOGET_DIALTONE;
                }

                // The fourth field is the modem baud rate, e.g. "2,True,x,9600" sets 9600; zero or
                // a missing field keeps the current speed.
                if (arrRemPort.Length >= 4)
                    nBaud = RemoveNonDigits(arrRemPort[3]);

                if (nBaud > 0)
                    m_serialPort.BaudRate = nBaud;

                // Dial numbers
                int nMaxTimesToDial = 0;
                int iTimes;
                double res;

                // The redial count is the digits of the first field, so "2" gives two extra dials
                // and an empty or non-numeric field gives 0, a single dial.
                if (Double.TryParse(RemoveNonDigits(arrRemPort[0]).ToString(), NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out res))
                    nMaxTimesToDial = (int)res;

                iTimes = 0;
                SetState(CONN_STATE.CONNECTING);
                // Must be cleared here: RunInitScript and Disconnect leave it set, and the check
                // at the top of each attempt would otherwise return ERROR_AT_NO_RESPOND_TIMEOUT at
                // once. Once cleared, a Disconnect from another thread stops the next attempt.
                m_evConnectionTerminatedEvent.Reset();
                m_ConnectResult = ERROR_RESULTS.ERROR_SUCCESS;

                bool bTried = true;

                // Runs nMaxTimesToDial + 1 times; every attempt but the last is followed by a wait
                // of nRHR, a hang-up and a pause, while the last leaves the call in progress for
                // WaitForConnect. A count of 2 gives three dials.
                for (; iTimes <= nMaxTimesToDial; ++iTimes)
                {
                    if (m_evConnectionTerminatedEvent.WaitOne(0, false))
                        return ERROR_RESULTS.ERROR_AT_NO_RESPOND_TIMEOUT;

                    Flush();
                    Write("ATDT" + strDial);
                    Trace.WriteLine("DevModemSession.Connect() [ATDT" + strDial + "]" + System.DateTime.Now.ToString("mm:ss.fffffff"));

                    if (iTimes < nMaxTimesToDial)
                    {
                        // Gives the far end nRHR milliseconds to answer before hanging up; a
                        // callback request (99) waits 4 s more.
                        Thread.Sleep(nRHR);

                        if (nMaxTimesToDial == 99)
                            Thread.Sleep(4000);

                        // The returned text is discarded; the BUSY and NO DIALTONE checks below
                        // look at the receive buffer filled by DataReceived, not at this text.
                        m_serialPort.ReadExisting();

                        // These codes reach the caller only for a callback request (99); otherwise
                        // WaitForConnect sets m_ConnectResult on every failure path.
                        if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "BUSY"))
                            m_ConnectResult = ERROR_RESULTS.ERROR_BUSY_SIGNAL_DETECTED;

                        if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "NO DIALTONE"))
                            m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_DIALTONE;

                        Flush();
                        Write("ATH");
                        Trace.WriteLine("DevModemSession.Connect() [ATH]" + System.DateTime.Now.ToString("mm:ss.fffffff"));

                        // bTried ends up holding whether the last hang-up got OK or NO CARRIER; it
                        // stays true when no hang-up was sent. False later triggers a plain AT
                        // probe to tell a silent modem from a failed call.
                        bTried = WaitForAnyModemResultCode(6000);

                        System.Threading.Thread.Sleep(m_DevSettings.PauseBetweenCall * 1000);
                    }

                    // A callback request returns during the first pass: the session goes back to
                    // INITIALISED, the connection is marked over, and the caller gets
                    // ERROR_WILL_CALLBACK unless BUSY or NO DIALTONE was seen.
                    if (nMaxTimesToDial == 99)
                    {
                        SetState(CONN_STATE.INITIALISED);
                        m_evConnectionTerminatedEvent.Set();

                        if (m_ConnectResult == ERROR_RESULTS.ERROR_SUCCESS)// Nobody called back
                            return ERROR_RESULTS.ERROR_WILL_CALLBACK;

                        return m_ConnectResult;
                    }
                } // repeat

                // With a dial suffix of ";" the modem returns to command mode after dialling, so
                // once it answers OK or NO CARRIER within 5 s, ATA completes the call.
                if (bDialTone && m_Modem.DialSuffix == ";")
                    if (WaitForAnyModemResultCode(5000))
                        Write("ATA"); // Complete the connection      

                // Success resets the terminated event and starts a fresh termination watcher;
                // failure hangs up through Disconnect, returns to INITIALISED and returns the code
                // WaitForConnect recorded.
                if (WaitForConnect(90000))
                {
                    Trace.WriteLine("DevModemSession.Connect() SUCCESS");
                    SetState(CONN_STATE.CONNECTED);
                    m_evConnectionTerminatedEvent.Reset();
                    StartTerminationWatcher();
                }
                else
                {
                    Trace.WriteLine("DevModemSession.Connect() FAILED!! " + m_ConnectResult.ToString());
                    LogManager.Write(LogLevel.Violation, "DevModemSession.Connect() FAILED");

                    Disconnect();
                    SetState(CONN_STATE.INITIALISED);

                    // Only when the last hang-up went unanswered: a bare AT that gets no result
                    // code within 6 s, with nothing left in the buffer, reclassifies the failure
                    // as the modem not responding.
                    if (bTried == false) // Check if administration problem
                    {
                        Flush();
                        Write("AT");
                        if (!WaitForAnyModemResultCode(6000) && m_ReceivedBuffer.Count == 0)
                            m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_RESPOND_TIMEOUT;
                    }

                    return m_ConnectResult;
                }
            } // not direct
            else
            {
                // Direct links take their baud rate from the third field, e.g. "0,x,19200". If the
                // port was closed, OpenPort reports PRE_INIT between CONNECTING and CONNECTED.
                SetState(CONN_STATE.CONNECTING);
                // Dial numbers
                if (arrRemPort.Length >= 3)
                    nBaud = RemoveNonDigits(arrRemPort[2]);

                if (nBaud > 0)
                    m_serialPort.BaudRate = nBaud;

                OpenPort();

                RaiseDTR();
                SetState(CONN_STATE.CONNECTED);
            } // Direct === TRUE

            return ERROR_RESULTS.ERROR_SUCCESS;
        }

        /// <summary>
        /// Waits for any result code from the modem<p>
        /// OK<br>
        /// ERROR<P>
        /// </summary>
        private bool WaitForAnyModemResultCode(int nTimeoutInMilliseconds)
        {
            // Reads the receive buffer through Read, consuming what it reads, and accumulates text
            // until it holds OK or NO CARRIER or the time runs out. Each Read may itself block for
            // the full timeout, so a Read started just before the deadline can stretch the total
            // wait close to twice the timeout.
            bool bFound = false;
            string strInput = "";
            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, nTimeoutInMilliseconds);
            DateTime dtNow = DateTime.Now;
            // Taken on entry because the reads below consume the buffer; when ERROR is already
            // present, no ERROR seen during this wait makes it fail.
            bool bErrorInBuffer = this.m_ReceivedBuffer.ToAsciiString().Contains("ERROR");

            while (bFound == false)
            {
                Thread.Sleep(0);
                byte[] inBuff = new byte[1024]; ;
                int pdwResult = 0;
                int bytesRead = Read(nTimeoutInMilliseconds, inBuff, 0, inBuff.Length, ref pdwResult);
                if (bytesRead > 0 && pdwResult == 0)
                {
                    strInput += Encoding.ASCII.GetString(inBuff, 0, bytesRead);

                    if (ContainsModemResultCode(strInput, "OK") || ContainsModemResultCode(strInput, "NO CARRIER"))
                        bFound = true;

                    if (bErrorInBuffer == false)
                    {
                        // The verbose flag is saved and restored around the ERROR lookup, so it
                        // keeps describing the OK or NO CARRIER check.
                        bool bVerbose = m_bLastModemResultCodeIsVerbose;
                        if (ContainsModemResultCode(strInput, "ERROR"))
                            return false;
                        m_bLastModemResultCodeIsVerbose = bVerbose;
                    }

                }

                if (dtNow.Add(timeout).CompareTo(DateTime.Now) <= 0)
                    break;
            }

            if (!bFound)
            {
                LogManager.Write(LogLevel.Error, "DevModemSession.WaitForAnyModemResultCode() FAILED!!!  Did not receive valid modem result code.");
            }

            return bFound;
        }

        /// <summary>
        /// Waits for a named code in the receive buffer without consuming it, so the caller can
        /// remove it afterwards, as Accept does with RING. While unrelated bytes stay buffered the
        /// data event remains set, so the loop rechecks continually until the deadline.
        /// </summary>
        private bool WaitForModemResultCode(int nTimeoutInMilliseconds, string resultCodeName)
        {
            bool bFound = false;
            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, nTimeoutInMilliseconds);
            DateTime dtNow = DateTime.Now;

            while (bFound == false)
            {
                Thread.Sleep(0);
                if (m_evDataAvailable.WaitOne(nTimeoutInMilliseconds, false))
                {
                    if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, resultCodeName))
                        bFound = true;

                    // Plain substring test that ignores the verbose and terse framing; the 120 ms
                    // pause happens only on this path.
                    if (m_ReceivedBuffer.ToAsciiString().IndexOf(resultCodeName) >= 0)
                    {
                        Thread.Sleep(120);
                        bFound = true;
                    }
                }

                if (dtNow.Add(timeout).CompareTo(DateTime.Now) <= 0)
                    break;

                // Shrinks the next wait: after the first pass, 10000 ms with 3500 ms elapsed
                // leaves a 6500 ms wait. The value never drops below zero.
                nTimeoutInMilliseconds = nTimeoutInMilliseconds - (int)DateTime.Now.Subtract(dtNow).TotalMilliseconds;
                if (nTimeoutInMilliseconds < 0)
                    nTimeoutInMilliseconds = 0;
            }

            if (!bFound)
            {
                LogManager.Write(LogLevel.Error, "DevModemSession.WaitForModemResultCode() FAILED!!!  Did not receive valid modem result code.");
            }

            return bFound;
        }

        /// <summary>
        /// Same reading loop as WaitForAnyModemResultCode but for arbitrary text; the search text
        /// is upper-cased while the input is not, so the device must send it in capitals.
        /// </summary>
        private bool WaitForInput(string sInput, int nTimeoutInMilliseconds)
        {
            bool bFound = false;
            string strInput = "";
            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, nTimeoutInMilliseconds);
            DateTime dtNow = DateTime.Now;

            while (bFound == false)
            {
                Thread.Sleep(0);
                byte[] inBuff = new byte[1024]; ;
                int pdwResult = 0;
                int bytesRead = Read(nTimeoutInMilliseconds, inBuff, 0, inBuff.Length, ref pdwResult);
                if (bytesRead > 0 && pdwResult == 0)
                {
                    strInput += Encoding.ASCII.GetString(inBuff, 0, bytesRead);

                    if (strInput.IndexOf(sInput.ToUpper()) >= 0)
                        bFound = true;
                }

                if (dtNow.Add(timeout).CompareTo(DateTime.Now) <= 0)
                    break;
            }

            if (!bFound)
            {
                LogManager.Write(LogLevel.Error, "DevModemSession.WaitForInput() FAILED!!!   Did not receive required input from device: " + sInput);
            }

            return bFound;
        }

        /// <summary>
        /// Tests the receive buffer against the CONNECT codes in the order listed and takes the
        /// rate paired with the first one that matches; the port is changed only when a match was
        /// found and the rate differs from the current speed.
        /// </summary>
        private void UpdateSerialPortBaudRate()
        {
            int foundConnectBaud = 0;
            if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT"))
                foundConnectBaud = 300;
            else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 1200"))
                foundConnectBaud = 1200;
            else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 2400"))
                foundConnectBaud = 2400;
            else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 4800"))
                foundConnectBaud = 4800;
            else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 9600"))
                foundConnectBaud = 9600;
            else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 14400"))
                foundConnectBaud = 14400;
            else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 19200"))
                foundConnectBaud = 19200;

            if (foundConnectBaud > 0 && m_serialPort != null && foundConnectBaud != m_serialPort.BaudRate)
            {
                Trace.WriteLine(String.Format("DevModemSession.UpdateConnectionBaud(): Updating baud rate of serial port to match connection... [{0}]", foundConnectBaud));
                m_serialPort.BaudRate = foundConnectBaud;
            }
        }

        /// <summary>
        /// Waits for any modem response: OK/ERROR or any of those connection messages NO CARRIER/CONNECT <nnn>	
        /// When we get CONNECT response, we connect to <nnn> baud.
        /// </summary>
        /// <returns>Whether the connection was a success AND we connected to remote modem</returns>
        private bool WaitForConnect(int nTimeoutInMilliseconds)
        {
            // Polls until CONNECT is seen, a failure code arrives, the port is gone, the deadline
            // passes or the connection is marked terminated, recording each failure in
            // m_ConnectResult. On success the port speed is updated and the CONNECT text removed,
            // so it is not later read as data; other bytes are left in the buffer.
            bool success = false;

            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, nTimeoutInMilliseconds);
            DateTime dtNow = DateTime.Now;

            while (success == false)
            {
                Thread.Sleep(0);
                int waitLimit = 1000;

                // The one-second slice makes the deadline, port and terminated checks run at least
                // once a second even with no data; while unmatched bytes stay buffered the event
                // remains set and the loop does not block.
                if (m_evDataAvailable.WaitOne(waitLimit, false))
                {
                    if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT") ||
                                                        ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 1200") ||
                                                        ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 2400") ||
                                                        ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 4800") ||
                                                        ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 9600") ||
                                                        ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 14400") ||
                                                        ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "CONNECT 19200"))
                    {
                        success = true;
                        Thread.Sleep(50); // To make sure we have received all CONNECT <baudrate> response before we jump
                        UpdateSerialPortBaudRate();
                        RemoveModemResultFromBuffer("CONNECT");
                    }

                    // Sometimes what's in buffer isn't what Windows reported
                    if (m_ReceivedBuffer.ToAsciiString().IndexOf("CONNECT") >= 0)
                    {
                        success = true;
                        Thread.Sleep(50); // To make sure we have received all CONNECT <baudrate> response before we jump
                        UpdateSerialPortBaudRate();
                        RemoveModemResultFromBuffer("CONNECT");
                    }

                    // Failure codes are checked on every wake-up in this order: BUSY, NO DIALTONE,
                    // NO CARRIER, NO ANSWER; the first one found decides the result.
                    if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "BUSY"))
                    {
                        m_ConnectResult = ERROR_RESULTS.ERROR_BUSY_SIGNAL_DETECTED;
                        break;
                    }
                    else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "NO DIALTONE"))
                    {
                        m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_DIALTONE;
                        break;
                    }
                    else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "NO CARRIER"))
                    {
                        m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_CARRIER;
                        break;
                    }
                    else if (ContainsModemResultCode(m_ReceivedBuffer.InternalByteArray, m_ReceivedBuffer.Count, "NO ANSWER"))
                    {
                        m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_ANSWER;
                        break;
                    }
                }

                // Between wake-ups a null port, as after Destroy, counts as no response, the
                // deadline as no answer, and a terminated connection, e.g. Disconnect on another
                // thread, as no carrier.
                if (m_serialPort == null)
                {
                    Trace.WriteLine("DevModemSession.WaitForConnect() Failed: SerialPort null");
                    m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_RESPOND_TIMEOUT;
                    break;
                }
                else if (dtNow.Add(timeout).CompareTo(DateTime.Now) <= 0)
                {
                    Trace.WriteLine("DevModemSession.WaitForConnect() AT_NO_ANSWER");
                    m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_ANSWER;
                    break;// timeout
                }
                else
                    if (m_evConnectionTerminatedEvent.WaitOne(0, false))
                    {
                        Trace.WriteLine("DevModemSession.WaitForConnect() AT_NO_RESPOND_TIMEOUT: evConnectionTerminatedEvent");
                        m_ConnectResult = ERROR_RESULTS.ERROR_AT_NO_CARRIER;
                        break;
                    }
            }

            if (!success)
            {
                LogManager.Write(LogLevel.Error, "DevModemSession.WaitForConnect() FAILED!!!  Did not receive valid modem result code.");
            }

            return success;
        }

        /// <summary>
        /// Modes: ATX4 or ATX3  (Verbose Mode is ATV1) <p>
        ///         [<CR><LF>] "OK" [<CR><LF>]  <P>
        /// 	    [<CR><LF>] "CONNECT" [<CR><LF>] <P> 
        /// 	    [<CR><LF>] "RING" [<CR><LF>] <P>
        /// 	    [<CR><LF>] "NO CARRIER" [<CR><LF>] <p>
        /// 	    [<CR><LF>] "ERROR" [<CR><LF>] <P>
        /// 	    [<CR><LF>] "NO DIALTONE" [<CR><LF>] <P>
        /// 	    [<CR><LF>] "BUSY" [<CR><LF>] <P>
        /// 	    [<CR><LF>] "NO ANSWER" [<CR><LF>] <P>	
        /// Modes: ATX0 or ATX1  (Verbose Mode is ATV0)	<P>
        ///         "0" [<CR>] 	    <P>
        ///         "1" [<CR>] 	    <P>
        ///         "3" [<CR>] 	    <P>
        ///         "2" [<CR>] 	    <P>
        ///         "4" [<CR>] 	    <P>
        ///         "6" [<CR>] 	    <P>
        ///         "7" [<CR>] 	    <P>
        ///         "8" [<CR>] 	    <P>
        ///         "5" [<CR>]  <P>
        /// </summary>
        private void RemoveModemResultFromBuffer(string modemResult)
        {
            // For each table entry whose name contains the given text, removes the first verbose
            // and first alternate verbose occurrence from the receive buffer, and the bare name
            // only if nothing at all has been removed yet in this call. The same verbose forms are
            // also taken out of the detect window, and the port speed is updated before each
            // removal.
            m_mutLockBuffer.WaitOne();
            lock (this)
            {

                int prevCount = m_ReceivedBuffer.Count;
                // Every entry is examined, so "CONNECT" covers all the CONNECT variants and one
                // call may remove several different codes.
                ModemResultCode[] array = m_ModemResultCodes.GetAllResultCodes();
                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i].Name.Contains(modemResult))
                    {
                        int index = m_ReceivedBuffer.IndexOf(array[i].VerboseBytes);
                        int length = array[i].VerboseBytes.Length;
                        if (index >= 0)
                        {
                            UpdateSerialPortBaudRate();
                            m_ReceivedBuffer.RemoveRange(index, length);
                            Trace.WriteLine(
                                String.Format("DevModemSession.RemoveModemResultCode({0}) [Removed '{1}']",
                                    modemResult, array[i].Verbose));
                        }

                        index = m_ReceivedBuffer.IndexOf(array[i].VerboseAlternateBytes);
                        length = array[i].VerboseAlternateBytes.Length;
                        if (index >= 0)
                        {
                            UpdateSerialPortBaudRate();
                            m_ReceivedBuffer.RemoveRange(index, length);
                            Trace.WriteLine(
                                String.Format("DevModemSession.RemoveModemResultCode({0}) [Removed alt '{1}']",
                                    modemResult, array[i].Verbose));
                        }

                        if (prevCount == m_ReceivedBuffer.Count)
                        {
                            // Only remove the "not verbose" if nothing at all was removed.
                            index = m_ReceivedBuffer.IndexOf(System.Text.Encoding.ASCII.GetBytes(array[i].Name));
                            length = array[i].Name.Length;
                            if (index >= 0)
                            {
                                UpdateSerialPortBaudRate();
                                m_ReceivedBuffer.RemoveRange(index, length);
                                Trace.WriteLine(
                                    String.Format("DevModemSession.RemoveModemResultCode({0}) [Removed name '{1}']",
                                        modemResult, array[i].Name));
                            }
                        }

                        // The detect window loses the same verbose forms so the termination checks
                        // do not see this code again; the bare name is not removed from it.
                        index = m_DetectBuffer.IndexOf(array[i].VerboseBytes);
                        length = array[i].VerboseBytes.Length;
                        if (index >= 0)
                        {
                            m_DetectBuffer.RemoveRange(index, length);
                        }

                        index = m_DetectBuffer.IndexOf(array[i].VerboseAlternateBytes);
                        length = array[i].VerboseAlternateBytes.Length;
                        if (index >= 0)
                        {
                            m_DetectBuffer.RemoveRange(index, length);
                        }
                    }
                }

                Trace.WriteLine(String.Format("DevModemSession.RemoveModemResultCode({0}) [Removed {1} byte(s)]", modemResult, prevCount - m_ReceivedBuffer.Count));

                // An emptied buffer resets the data event so later waits block instead of waking
                // with nothing to read.
                if (m_ReceivedBuffer.Count == 0)
                    m_evDataAvailable.Reset();
            }
            m_mutLockBuffer.ReleaseMutex();
        }

        #endregion Incoming calls

        #region Outgoing and ongoing calls

        /// <summary>
        /// Marks the connection terminated first, so dialling, WaitForConnect and the termination
        /// watcher stop treating it as live. It then drops DTR, sends escape and hang-up for modems
        /// whose init string has &amp;D0, waits 2750 ms while the port exists, clears input and
        /// raises DTR again. Only a connected, connecting or accepting session passes through
        /// DISCONNECTING back to INITIALISED.
        /// </summary>
        public void Disconnect()
        {
            Trace.WriteLine(String.Format("DevModemSession.Disconnect() [{0}]", Thread.CurrentThread.Name));

            m_evConnectionTerminatedEvent.Set();

            if (State == CONN_STATE.CONNECTED || State == CONN_STATE.CONNECTING || State == CONN_STATE.ACCEPTING)
                SetState(CONN_STATE.DISCONNECTING);

            DropDTR();

            if (m_bIsDirect == false)
                if (m_Modem != null)
                    if (m_Modem.ModemInitString != null)
                        if (m_Modem.ModemInitString.Contains("&D0")) // A few force the modem to return to command state
                        {
                            // Escape sequence and hang-up command, each written with a trailing
                            // carriage return by the string Write.
                            Write("+++");
                            Write("ATH");
                        }

            if (m_serialPort != null)
                Thread.Sleep(2750);

            Flush();
            RaiseDTR();

            framingErrorCount = 0;

            // A session in any other state, such as PRE_INIT, keeps its state.
            if (State == CONN_STATE.DISCONNECTING)
                SetState(CONN_STATE.INITIALISED);

            return; // Do not call init here
        }

        /// <summary>
        /// Copies up to count bytes from the front of the receive buffer into buffer at offset and
        /// removes them, waiting up to the timeout for data. If the port still holds unread bytes
        /// the DataReceived handler is run directly first. Returns 0 when the port is closed or
        /// nothing arrived; pdwResult is left as the caller passed it.
        /// </summary>
        [CLSCompliant(false)]
        public int Read(int nTimeoutInMilliseconds, [In, Out] byte[] buffer,
                int offset, int count, ref int pdwResult)
        {
            int bytesRead = 0;

            if (m_serialPort == null || !m_serialPort.IsOpen)
                return 0;

            if (this.m_serialPort.BytesToRead > 0)
                this.m_serialPort_DataReceived(null, null);

            if (m_evDataAvailable.WaitOne(nTimeoutInMilliseconds, false))
            {
                m_mutLockBuffer.WaitOne();
                lock (this)
                {
                    // The event is reset only when this read empties the buffer, e.g. count 1024
                    // with 300 bytes buffered; with 2000 buffered it stays set for the next read.
                    if (count >= m_ReceivedBuffer.Count)
                        m_evDataAvailable.Reset();

                    int nBytesToRemove = count;
                    if (nBytesToRemove > m_ReceivedBuffer.Count)
                        nBytesToRemove = m_ReceivedBuffer.Count;

                    m_ReceivedBuffer.BlockCopy(0, buffer, offset, nBytesToRemove);
                    Trace.WriteLine(String.Format("SerialPort:Read() [{0}]:",DateTime.Now.ToString("HH:mm:ss.fff"))+ m_ReceivedBuffer.ToAsciiString());

                    m_ReceivedBuffer.RemoveRange(0, nBytesToRemove);

                    bytesRead = nBytesToRemove;
                }
                m_mutLockBuffer.ReleaseMutex();
            }

            return bytesRead;
        }

        /// <summary>
        /// The format is upper-cased to "{0:X2} ", so each byte becomes two capital hex digits and
        /// a space; {10, 255} gives "0A FF ".
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2} ".ToUpper(), b);

            return hex.ToString();
        }

        /// <summary>
        /// Writes synchronously. Any exception, including a timeout after the 5000 ms WriteTimeout
        /// from SetPortSettings, is logged and stored as the last error instead of being thrown,
        /// and then BytesSent is left unchanged.
        /// </summary>
        [CLSCompliant(false)]
        public void Write(int nTimeoutInMilliseconds, byte[] buffer, int offset, int count,
            ref int pdwResult)
        {
            try
            {
                m_serialPort.Write(buffer, offset, count);

                this.BytesSent += count;
            }
            catch (Exception ex)
            {
                m_LastError = ex.Message;
                LogManager.Write(LogLevel.Error, "DevModemSession.Write() : " + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Sends one command line ended by a carriage return, e.g. "ATH" goes out as four bytes.
        /// </summary>
        private void Write(string output)
        {
            Trace.WriteLine("DevModemSession.Write() [" + output + "]");

            byte[] buffer = Encoding.ASCII.GetBytes(output + "\r");
            int nBytesWritten = 0;

            Write(5000, buffer, 0, buffer.Length, ref nBytesWritten);
        }

        public bool IsPortOpen { get { return m_serialPort != null && m_serialPort.IsOpen; } }
        ///<summary>
        /// Open a serial port
        ///</summary>
        public void OpenPort()
        {
            // Opens the port only if it is closed, resetting the framing-error count and reporting
            // PRE_INIT; an open port is left as it is with no state change. Failure reports
            // UNAVAILABLE and keeps the message. Unlike SetupPort it neither reapplies settings
            // nor discards buffers.
            m_LastError = "";
            try
            {
                lock (m_serialPort)
                {
                    if (m_serialPort.IsOpen == false)
                    {
                        m_serialPort.Open();
                        SetState(CONN_STATE.PRE_INIT);
                        framingErrorCount = 0;
                    }
                } // object locked
            }
            catch (Exception e)
            {
                m_LastError = e.Message;
                LogManager.Write(LogLevel.Error, "DevModemSession.OpenPort() : " + e.Message);
                System.Diagnostics.Trace.WriteLine(e.ToString());
                SetState(CONN_STATE.UNAVAILABLE);
            }
        }

        ///<summary>
        /// Close serial port
        ///</summary>			
        public void ClosePort()
        {
            // Closes an open port under the same lock as SetupPort and OpenPort and reports
            // UNAVAILABLE; a closed or destroyed port is left alone. The last error is cleared
            // first, so a caller that wants to keep an error sets it afterwards, as the ring
            // watcher does.
            m_LastError = "";
            try
            {
                if (m_serialPort == null)
                    return;

                lock (m_serialPort)
                {
                    Trace.WriteLine(String.Format("DevModemSession.ClosePort() [{0} {1}]", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));

                    if (m_serialPort.IsOpen == true)
                    {
                        m_serialPort.Close();
                        Thread.Sleep(50);
                        GC.Collect();
                        Thread.Sleep(50);
                        GC.Collect();
                        SetState(CONN_STATE.UNAVAILABLE);
                    }
                }
            }
            catch (Exception e)
            {
                m_LastError = e.Message;
                SetState(CONN_STATE.UNAVAILABLE);
            }
        }

        /// <summary>
        /// Clears the last error and asserts DTR; with no port it does nothing, and failures are
        /// logged and stored rather than thrown.
        /// </summary>
        public void RaiseDTR()
        {
            m_LastError = "";
            try
            {
                if (m_serialPort != null)
                    m_serialPort.DtrEnable = true;
            }
            catch (Exception ex)
            {
                m_LastError = ex.Message;
                LogManager.Write(LogLevel.Error, "DevModemSession.RaiseDTR(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Same contract as RaiseDTR; Disconnect drops DTR before writing anything to the modem.
        /// </summary>
        public void DropDTR()
        {
            m_LastError = "";
            try
            {
                if (m_serialPort != null)
                    m_serialPort.DtrEnable = false;
            }
            catch (Exception ex)
            {
                m_LastError = ex.Message;
                LogManager.Write(LogLevel.Error, "DevModemSession.DropDTR(): " + ex.ToString());
            }
        }

        public void Cancel()
        {
        }

        /// <summary>
        /// Empties both the receive buffer and the SerialPort's input buffer under the buffer locks
        /// and resets the data event, so the next wait sees only replies to commands sent
        /// afterwards. The detect window is not cleared.
        /// </summary>
        public void Flush()
        {
            m_mutLockBuffer.WaitOne();
            lock (this)
            {
                if (m_ReceivedBuffer.Count > 0)
                    m_ReceivedBuffer.RemoveRange(0, m_ReceivedBuffer.Count);

                try
                {
                    if (m_serialPort != null)
                        m_serialPort.DiscardInBuffer();
                }
                catch (Exception e)
                {
                    LogManager.Write(LogLevel.Error, e.ToString());
                }

                m_evDataAvailable.Reset();
            }
            m_mutLockBuffer.ReleaseMutex();
        }

        #endregion Outgoing and ongoing calls

        #region Misc Methods

        /// <summary>
        /// Acts only when ModemOn names lines to check: polls IsModemOn up to nTimeoutInSeconds
        /// times with one-second sleeps between checks, none after the last. With 10 that is about
        /// 9 s at most; zero returns at once, and a negative count keeps polling until the modem is
        /// on.
        /// </summary>
        public void WaitOn(int nTimeoutInSeconds)
        {
            if (m_portSettings.ModemOn != null)
                if (m_portSettings.ModemOn.Length > 0)
                {
                    int iCount = nTimeoutInSeconds;
                    while (!IsModemOn() && iCount != 0)
                    {
                        iCount--;

                        if (iCount > 0) // dont delay at this point
                            Thread.Sleep(1000);
                    }
                }
        }

        /// <summary>
        /// ModemOn is matched case-insensitively for cts, dsr and cd, and every named line must be
        /// asserted, e.g. "CTS+DSR" needs both CtsHolding and DsrHolding. Text naming none of them
        /// counts as on.
        /// </summary>
        private bool IsModemOn()
        {
            bool res = true;

            if (m_portSettings.ModemOn.ToLower().Contains("cts"))
                if (m_serialPort.CtsHolding == false)
                    res = false;

            if (m_portSettings.ModemOn.ToLower().Contains("dsr"))
                if (m_serialPort.DsrHolding == false)
                    res = false;

            if (m_portSettings.ModemOn.ToLower().Contains("cd") == true)
                if (m_serialPort.CDHolding == false)
                    res = false;

            return res;
        }
        #endregion Misc Methods

        #region Accept

        /// <summary>
        /// Wait for connection. <p>
        /// This code is knowingly a little complex. <P>
        /// </summary>
        public void Accept()// Callers of this call Init(). Therefore, should NOT call INIT
        {
            // Modem sessions only: waits up to 10 s for RING, removes it, answers with ATA and
            // waits up to 30 s for CONNECT, then becomes CONNECTED with a fresh termination
            // watcher; any failure returns to INITIALISED. ACCEPTING is set without raising a
            // state event, and a direct link returns at once.
            if (m_State != CONN_STATE.ACCEPTING && m_State != CONN_STATE.INITIALISED)
                throw new Exception("Invalid state.  Not ready to accept.");

            if (m_bIsDirect == false)
            {
                m_State = CONN_STATE.ACCEPTING;
                if (WaitForModemResultCode(10000, "RING") == true)// Would be nice to know boot time of modem
                {
                    RemoveModemResultFromBuffer("RING");
                    // Cleared once RING is seen, because RunInitScript left it set and
                    // WaitForConnect would otherwise stop at its first terminated check.
                    m_evConnectionTerminatedEvent.Reset();

                    Trace.WriteLine("DevModemSession.Accept() [WaitFor RING success]");
                    Write("ATA");
                    if (WaitForConnect(30000) == true)
                    {
                        Trace.WriteLine("DevModemSession.Accept() [WaitForConnect success] buffer=" + m_ReceivedBuffer.ToAsciiString());
                        SetState(CONN_STATE.CONNECTED);
                        m_evConnectionTerminatedEvent.Reset();
                        StartTerminationWatcher();
                    }
                    else
                    {
                        // A failed answer marks the connection over before the state goes back, so
                        // IsConnectionTerminated reports true.
                        m_evConnectionTerminatedEvent.Set();
                        LogManager.Write(LogLevel.Violation, "DevModemSession.Accept() FAILED");
                        SetState(CONN_STATE.INITIALISED);
                    }
                }
                else
                {
                    Trace.WriteLine("DevModemSession.Accept() [WaitFor RING Failed]");
                    SetState(CONN_STATE.INITIALISED);
                }
            } // not direct
            else
            {
                return;
            }
        }

        #endregion Accept

        #region Properties

        /// <summary>
        /// A non-negative session value wins over the modem definition; with a negative session
        /// value and no modem, 0 is returned.
        /// </summary>
        public int Preamble
        {
            get
            {
                if (m_DevSettings.Preamble >= 0)
                    return m_DevSettings.Preamble;

                if (m_Modem == null)
                    return 0;

                return m_Modem.Preamble;
            }
        }
        /// <summary>
        /// When set, empties the xmit-buffer when data is received on serial port.
        /// </summary>
        public bool ClearTxOnRx
        {
            get { return this.m_bClearTxOnRx; }
            set { this.m_bClearTxOnRx = value; }
        }

        #endregion Properties

        #region Event handlers

        /// <summary>
        /// Runs on the SerialPort's event thread and also directly from Read. Appends what the port
        /// holds, up to the buffer's free space, copies at most the last 20 new bytes into the
        /// detect window, counts them and signals both the detection and data events. Read
        /// exceptions are traced and treated as no data.
        /// </summary>
        private void m_serialPort_DataReceived(object source, SerialDataReceivedEventArgs e)
        {
            int addedBytes = 0;
            m_mutLockBuffer.WaitOne();
            lock (this)
            {
                try
                {
                    if (m_serialPort.BytesToRead > 0)
                        addedBytes = m_ReceivedBuffer.ReadSerialPortData(m_serialPort, m_ReceivedBuffer.Capacity - m_ReceivedBuffer.Count);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("SerialPort.Read() - Exception: " + ex.ToString());
                }

                if (addedBytes > 0)
                {
                    if (ClearTxOnRx)
                    {
                        m_serialPort.DiscardOutBuffer();
                        Trace.WriteLine("DevModemSession.DataReceived()  [Tx buffer cleared *****]");
                    }

                    // Keeps the window within 20 bytes: with 15 held and 10 added, 10 old bytes
                    // are dropped and the 10 new ones appended, leaving 15.
                    if (addedBytes + m_DetectBuffer.Count > 20) // 20 bytes should be enough to detect modem result codes above
                        m_DetectBuffer.RemoveRange(0, Math.Min(m_DetectBuffer.Count, addedBytes));

                    // Start of the newest bytes in the receive buffer; when more than 20 arrived
                    // only the last 20 are copied, e.g. 50 new bytes copies positions Count-20 to
                    // Count-1.
                    int insertPos = m_ReceivedBuffer.Count - Math.Min(20, addedBytes);
                    m_DetectBuffer.AddRange(m_ReceivedBuffer.InternalByteArray, insertPos, Math.Min(20, addedBytes));
                }

                this.BytesReceived += addedBytes;
                if (addedBytes > 0)
                {
                    m_evDetectCodes.Set();
                    m_evDataAvailable.Set();
                }
            }


            try
            {
                // The dump is traced only while the buffer holds under 256 bytes, still inside the
                // mutex; tracing errors are ignored.
                if (m_ReceivedBuffer.Count < 256)
                    Trace.WriteLine(String.Format("SerialPort:Received()[{0}] {1} bytes: {2}",
                        DateTime.Now.ToString("HH:mm:ss.fff"), addedBytes, m_ReceivedBuffer.ToString()));
            }
            catch (Exception)
            {

            }
            m_mutLockBuffer.ReleaseMutex();
        }

        ///<summary>
        /// Detects 'OK', 'NO CARRIER' modem response codes as they come
        ///</summary>
        private void DetectSerialModemCodes()
        {
            // Runs on the ring watcher thread. While INITIALISED it scans a copy of the whole
            // receive buffer for RING and sets the ring event once; while CONNECTED, and only
            // after carrier has dropped, OK or NO CARRIER in the detect window ends the connection
            // and raises ConnectionTerminated unless it was already marked terminated.
            string buffer = "";

            if (m_State == CONN_STATE.INITIALISED)
            {
                lock (this)
                {
                    buffer = m_ReceivedBuffer.ToAsciiString();
                } // lock

                if (ContainsModemResultCode(buffer, "RING")
                        && m_evRingDetectedEvent.WaitOne(0, false) == false // Just double-triggering. Not important
                        && m_State != CONN_STATE.ACCEPTING) // Just blocking off serviceable rings
                {
                    Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  'RING' DETECTED  >>>>>>>>>>>>>>>>>>>");
                    m_evRingDetectedEvent.Set();
                }
            }
            else
                if (m_State == CONN_STATE.CONNECTED)
                {
                    if (m_evCarrierDetectOffEvent.WaitOne(0, false))
                        if (ContainsModemResultCode(m_DetectBuffer.InternalByteArray, m_DetectBuffer.Count))
                        {
                            Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  'MODEM RESULT CODE DETECTED (CARRIER DROPPED) >>>>>>>>>>>>>>>>>>>");
                            if (!m_evConnectionTerminatedEvent.WaitOne(0, false))
                            {
                                m_evConnectionTerminatedEvent.Set();
                                OnConnectionTerminated();
                            }
                        }
                }
        }

        #region Termination methods
        /// <summary>
        /// Because || stops at the first hit, the verbose flag afterwards describes OK when OK
        /// matched, otherwise NO CARRIER.
        /// </summary>
        private bool ContainsModemResultCode(string buffer)
        {
            return (ContainsModemResultCode(buffer, "OK") || ContainsModemResultCode(buffer, "NO CARRIER"));
        }

        /*
          *   Check for recipients response: This just wait for either OK or ERROR response code
          *   [<CR><LF>] "OK" [<CR><LF>]  -OR"4" [<CR>] 
          */
        /// <summary>
        /// Checks the buffer for modem result codes: OK/NO CARRIER	
        /// </summary>
        private bool ContainsModemResultCode(string buffer, string resultCodeName)
        {
            // Looks the code up by name, records whether either verbose form is present, then
            // matches: verbose forms always count, the terse form only when m_bUseVerboseOnly is
            // false. The flag is written even when nothing matches, so each call changes shared
            // state.
            ModemResultCode verboseResult = m_ModemResultCodes.Result(resultCodeName);

            if (buffer.IndexOf(verboseResult.Verbose) >= 0 || buffer.IndexOf(verboseResult.VerboseAlternate) >= 0)
                m_bLastModemResultCodeIsVerbose = true;
            else
                m_bLastModemResultCodeIsVerbose = false;

            bool result = false;
            if (m_bUseVerboseOnly)
                result = buffer.IndexOf(verboseResult.Verbose) >= 0 || buffer.IndexOf(verboseResult.VerboseAlternate) >= 0;
            else
                result =buffer.IndexOf(verboseResult.Terse) >= 0 || buffer.IndexOf(verboseResult.Verbose) >= 0 || buffer.IndexOf(verboseResult.VerboseAlternate) >= 0;

            return result;
        }

        private bool ContainsModemResultCode(byte[] byteArray, int length)
        {
            return (ContainsModemResultCode(byteArray, length, "OK") || ContainsModemResultCode(byteArray, length, "NO CARRIER"));
        }

        /// <summary>
        /// Byte form of the same test, bounded by length as described at Contains, and it writes
        /// the same verbose flag.
        /// </summary>
        private bool ContainsModemResultCode(byte[] byteArray, int length, string resultCodeName)
        {
            ModemResultCode verboseResult = m_ModemResultCodes.Result(resultCodeName);

            if (Contains(byteArray, length, verboseResult.VerboseBytes) || Contains(byteArray, length, verboseResult.VerboseAlternateBytes))
                m_bLastModemResultCodeIsVerbose = true;
            else
                m_bLastModemResultCodeIsVerbose = false;

            bool result = false;
            if (m_bUseVerboseOnly)
                result =  Contains(byteArray, length, verboseResult.VerboseBytes) || Contains(byteArray, length, verboseResult.VerboseAlternateBytes);
            else
                result = Contains(byteArray, length, verboseResult.TerseBytes) || Contains(byteArray, length, verboseResult.VerboseBytes) || Contains(byteArray, length, verboseResult.VerboseAlternateBytes);

            return result;
        }

        #endregion Termination methods

        #region Notified CD, DSR events

        /// <summary>
        /// An empty pattern never matches. Start positions 0 up to and including length are tried,
        /// never beyond src.Length - array.Length, and each comparison reads src directly; e.g.
        /// length 3 with a 2-byte pattern tries starts 0 to 3.
        /// </summary>
        private bool Contains(byte[] src, int length, byte[] array)
        {
            if (array.Length == 0)
                return false;
            if (src.Length < array.Length)
                return false;

            for (int i = 0; i <= (src.Length - array.Length); i++)
            {
                bool match = true;
                for (int j = 0; j < array.Length; j++)
                    if (src[i + j] != array[j])
                    {
                        match = false;
                        break;
                    }

                if (match)
                    return true;

                if (i >= length) // Already checked over bytes added to the buffer
                    return false;
            }

            return false;
        }

        private int IndexOf(byte[] src, int length, byte[] array)
        {
            if (array.Length == 0)
                return -1;
            if (src.Length < array.Length)
                return -1;

            for (int i = 0; i < (src.Length - array.Length); i++)
            {
                bool match = true;
                for (int j = 0; j < array.Length; j++)
                    if (src[i + j] != array[j])
                    {
                        match = false;
                        break;
                    }

                if (match)
                    return i;

                if (i >= length) // Already checked over bytes added to the buffer
                    return -1;
            }

            return -1;
        }

        private bool EndsWithModemResultCode(string buffer)
        {
            return (EndsWithModemResultCode(buffer, "OK") || EndsWithModemResultCode(buffer, "NO CARRIER"));
        }

        private bool EndsWithModemResultCode(string buffer, string resultCodeName)
        {
            ModemResultCode verboseResult = m_ModemResultCodes.Result(resultCodeName);

            if (buffer.EndsWith(verboseResult.Verbose) || buffer.EndsWith(verboseResult.VerboseAlternate))
                m_bLastModemResultCodeIsVerbose = true;
            else
                m_bLastModemResultCodeIsVerbose = false;

            bool result = false;
            if (m_bUseVerboseOnly)
                result = buffer.EndsWith(verboseResult.Verbose) || buffer.EndsWith(verboseResult.VerboseAlternate);
            else
                result = buffer.EndsWith(verboseResult.Terse) || buffer.EndsWith(verboseResult.Verbose) || buffer.EndsWith(verboseResult.VerboseAlternate);

            return result;
        }

        private bool EndsWithModemResultCode(byte[] byteArray, int length)
        {
            return (EndsWithModemResultCode(byteArray, length, "OK") || EndsWithModemResultCode(byteArray, length, "NO CARRIER"));
        }

        private bool EndsWithModemResultCode(byte[] byteArray, int length, string resultCodeName)
        {
            ModemResultCode verboseResult = m_ModemResultCodes.Result(resultCodeName);

            if (EndsWith(byteArray, length, verboseResult.VerboseBytes) || EndsWith(byteArray, length, verboseResult.VerboseAlternateBytes))
                m_bLastModemResultCodeIsVerbose = true;
            else
                m_bLastModemResultCodeIsVerbose = false;

            bool result = false;
            if (m_bUseVerboseOnly)
                result = EndsWith(byteArray, length, verboseResult.VerboseBytes) || EndsWith(byteArray, length, verboseResult.VerboseAlternateBytes);
            else
                result = EndsWith(byteArray, length, verboseResult.TerseBytes) || EndsWith(byteArray, length, verboseResult.VerboseBytes) || EndsWith(byteArray, length, verboseResult.VerboseAlternateBytes);

            return result;
        }

        private bool EndsWith(byte[] src, int length, byte[] array)
        {
            if (array.Length == 0 || array.Length > length)
                return false;
            if (src.Length < length)
                return false;

            for (int i = 0; i < array.Length; i++)
                if (src[i + length - array.Length] != array[i])
                    return false;

            return true;
        }
        
        ///<summary>
        /// Detects CARRIER and DSR changes notifications from Com port     
        ///</summary>
        private void m_serialPort_PinChanged(object source, SerialPinChangedEventArgs e)
        {
            try
            {
                if (e.EventType == SerialPinChange.CDChanged)
                {
                    if (m_serialPort.CDHolding)
                    {
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  CARRIER DETECT ON  >>>>>>>>>>>>>>>>>>>");
                        m_evCarrierDetectOffEvent.Reset();
                        m_evCarrierDetectOnEvent.Set();
                    }
                    else
                    {
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  CARRIER DETECT OFF  >>>>>>>>>>>>>>>>>>>");
                        m_evCarrierDetectOnEvent.Reset();
                        m_evCarrierDetectOffEvent.Set();
                    }
                }
                else if (e.EventType == SerialPinChange.DsrChanged)
                {
                    if (m_serialPort.DsrHolding)
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  DSR ON  >>>>>>>>>>>>>>>>>>>");
                    else
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  DSR OFF  >>>>>>>>>>>>>>>>>>>");
                }

                if (e.EventType == SerialPinChange.CtsChanged)
                {
                    Trace.WriteLine(">>>>>>>>>>>>>>>>>>>>>>>>>> CTS " + m_serialPort.CtsHolding.ToString());
                }
            }
            catch (Exception ex)
            {
                LogManager.Write(LogLevel.Error, "Error in serialPort_PinChanged event handler: " + ex.Message);
            }
        }

        ///<summary>
        /// Detects Port errors     
        ///</summary>
        private void m_serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            // Framing errors are only counted and logged once per 21, since the count resets after
            // passing 20; overrun, receive overflow, parity and transmit-full errors are logged
            // each time, and other kinds are ignored.
            switch (e.EventType)
            {
                case SerialError.Frame:
                    {
                        framingErrorCount++;

                        if (framingErrorCount > 20)
                        {
                            framingErrorCount = 0;
                            Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<< ErrorEvent() Framing Error >>>>>>>>>>>>>>>>>>>");
                            LogManager.Write(LogLevel.Error, String.Format("SerialPort_ErrorEvent({0}):  20 Framing errors", m_sPortName));
                        }
                    }
                    break;
                case SerialError.Overrun:
                    {
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<< ErrorEvent() Overrun Error >>>>>>>>>>>>>>>>>>>");
                        LogManager.Write(LogLevel.Error, String.Format("SerialPort_ErrorEvent({0}): Overrun error", m_sPortName));
                    }
                    break;
                case SerialError.RXOver:
                    {
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<< ErrorEvent() RxOver Error >>>>>>>>>>>>>>>>>>>");
                        LogManager.Write(LogLevel.Error, String.Format("SerialPort_ErrorEvent({0}): RxOver error", m_sPortName));
                    }
                    break;
                case SerialError.RXParity:
                    {
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<< ErrorEvent() RxParity Error >>>>>>>>>>>>>>>>>>>");
                        LogManager.Write(LogLevel.Error, String.Format("SerialPort_ErrorEvent({0}): RxParity error", m_sPortName));
                    }
                    break;
                case SerialError.TXFull:
                    {
                        Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<< ErrorEvent() TxFull Error >>>>>>>>>>>>>>>>>>>");
                        LogManager.Write(LogLevel.Error, String.Format("SerialPort_ErrorEvent({0}): TxFull error", m_sPortName));
                    }
                    break;
            }
        }
        #endregion Notified CD, DSR events
        #endregion Event handlers
    }
}
