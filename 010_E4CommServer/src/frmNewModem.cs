/*
 * Lets the user pick, edit, test, auto-detect, save and delete modem definitions for one
 * communicator's serial port. The constructor stores the caller's settings and calls LoadControls,
 * which fills the port list, sets the numeric ranges and lists the built-in modems followed by the
 * user-defined ones as Modem objects. Picking an entry copies its fields into the controls and
 * then into the private myModem, and the Validating handlers push single edits into that same
 * object. Every action that opens the port first calls ClosePort so the owner and the Communicator
 * release it. Save retests the initialization string, writes myModem through AllModems, rereads
 * the list and closes the dialog only if the write succeeded.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;

using CommonObjects;
using DeviceLib;

namespace E4CommServer
{
    public partial class frmNewModem : System.Windows.Forms.Form
    {

#region Data

        /// <summary>
        /// Raised by ClosePort with the communicator setting's Guid so the owner can release that
        /// port before the dialog opens it; with no subscriber, only the Communicator's PortOpen
        /// flag is cleared.
        /// </summary>
        public event OnCloseCommPort CloseCommPort;
        private Communicator m_Communicator;
        private CommServerSettings m_CommServerSettings;
        private CommunicatorSetting m_CommunicatorSetting;
        /// <summary>
        /// Backing store for myModem; it stays null until the property is first read.
        /// </summary>
        private CommonObjects.Modem m_Modem;
        /// <summary>
        /// Read and written only through the ModemResponse property; the methods below keep their
        /// responses in locals and in myModem.
        /// </summary>
        private string m_ModemResponse = "";
        /// <summary>
        /// Replaced by the caller's settings in the parameterised constructor; the default
        /// constructor keeps this fresh instance and does not call InitializeComponent.
        /// </summary>
        private SerialPortSettings m_SerialPortSettings = new SerialPortSettings();

#endregion

#region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public frmNewModem()
        {
        } //frmNewModem


        /// <summary>
        /// Constructor
        /// </summary>
        public frmNewModem(CommServerSettings commServerSettings,
            CommunicatorSetting communicatorSetting, Communicator communicator,
            SerialPortSettings portSettings, DevSessionSettings devSettings)
        {
            // Must run first: LoadControls and every handler below use the controls that
            // InitializeComponent creates.
            InitializeComponent();
            // Assigned after InitializeComponent so that it overrides the font the designer sets.
            this.Font = SystemFonts.MessageBoxFont;

            // These fields must be set before LoadControls, which reads
            // m_CommunicatorSetting.SessionSettings.Port when there isn't exactly one port.
            m_CommunicatorSetting = communicatorSetting;
            m_CommServerSettings = commServerSettings;
            m_Communicator = communicator;
            m_SerialPortSettings = portSettings;

            LoadControls();

            this.StartPosition = FormStartPosition.CenterScreen;
            return;
        } //frmNewModem

#endregion

#region Properties

        /// <summary>
        /// Get or set the response message returned by the modem
        /// </summary>
        public string ModemResponse
        {
            get { return m_ModemResponse; }
            set { m_ModemResponse = value; }
        } //ModemResponse


        /// <summary>
        /// Creates a Modem on first read, so UpdateModem and the Validating handlers never see
        /// null. It is a separate object from the combo's items: choosing an entry copies that
        /// entry's values onto this one instance instead of replacing it, so edits never change the
        /// listed Modem objects.
        /// </summary>
        private Modem myModem
        {
            get
            {
                if (m_Modem == null)
                {
                    m_Modem = new Modem();
                }
                return m_Modem;
            }
            set
            {
                m_Modem = value;
            }
        } //myModem
#endregion

#region Methods

        #region Button and Control Events

        /// <summary>
        /// Cancel the adding of the modem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // The designer also makes this button the form's CancelButton with
            // DialogResult.Cancel, so Escape takes the same path.
            this.Close();
        } //btnCancel_Click


        /// <summary>
        /// Load the windows controls
        /// </summary>
        private void LoadControls()
        {            

            // Add the ports if any and if the only one select it
            string[] availablePorts = SerialPort.GetPortNames();
            // One combo entry for each name returned by SerialPort.GetPortNames; none are added if
            // the machine has no ports.
            foreach (string port in availablePorts)
            {
                cboPort.Items.Add(port);
            }
            // there is a bug in c 2005 that requires the sorting to be done after the add
            cboPort.Sorted = true;
            // With exactly one port it is selected outright. With zero or several, the saved
            // session port is put into the text; if that text matches no item, SelectedIndex stays
            // -1, so btnDetectModem_Click will ask for a port while btnTestInitString_Click
            // accepts the text as it is.
            if (cboPort.Items.Count == 1)
            {
                cboPort.SelectedIndex = 0;
            }
            else
            {
                cboPort.Text = m_CommunicatorSetting.SessionSettings.Port;
            }
            // initialize the numeric controls
            numPauseBetweenCalls.Minimum = 5;
            numPauseBetweenCalls.Maximum = 50;
            numPauseBetweenCalls.Value = 8;
            numPreamble.Minimum = 0;
            numPreamble.Maximum = 2000;
            // Preamble steps by 50, as set in the designer, so the arrows move from 500 to 550 or
            // 450.
            numPreamble.Value = 500;
            numRHR.Minimum = 8;
            numRHR.Maximum = 30;
            numRHR.Value = 9;

            // add all of our modems to the drop down
            Populate_cboModemNames();
        } //LoadControls


        private void Populate_cboModemNames()
        {
            // Cleared first so that refilling the list after a save, edit or delete doesn't list
            // any modem twice; clearing also sets SelectedIndex to -1.
            cboModemNames.Items.Clear();
            
            // add all of our modems to the drop down
            for (int i = 0; i < AllModems.Modems.Length; i++)
            {
                // Items are Modem objects, not strings; the casts in AutoDetectModem,
                // PopulateModemFromFile and cboModemNames_SelectedIndexChanged depend on this.
                // Built-in modems come first, so they win any first-match search over the list.
                cboModemNames.Items.Add(AllModems.Modems[i]);
            }

            // add user defineds
            for (int i = 0; i < AllModems.UserDefinedModems.Length; i++)
            {
                cboModemNames.Items.Add(AllModems.UserDefinedModems[i]);
            }
            // Makes the combo show each Modem's Name while still holding the object itself.
            cboModemNames.DisplayMember = "Name";

        } //Populate_cboModemNames

        
        /// <summary>
        /// Auto detect the Modem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetectModem_Click(object sender, System.EventArgs e)
        {
            // Requires a real list selection; a typed port name that matches no item leaves
            // SelectedIndex at -1 and stops here.
            if (cboPort.SelectedIndex < 0)
            {
                MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_SELECTPORTNUM"),
                    E4CSRes.ResourceStrings.LoadString("MSG_DETECTMODEM"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Cursor = Cursors.WaitCursor;
            // Releases the port from the owner and the Communicator before ModemDiagnostics opens
            // it.
            ClosePort();

            string modemResponse = "";
            string ResponseErrMsg = "";
            // Copies every combo item into a Modem array as the candidate list; a non-Modem item
            // would make CopyTo throw.
            Modem[] myModems = new Modem[this.cboModemNames.Items.Count];
            cboModemNames.Items.CopyTo(myModems, 0);
            // Returns the matching candidate or null, and passes back an error text and the raw
            // modem reply through the out parameters.
            Modem detectedModem = ModemDiagnostics.AutoDetect(cboPort.Text, this.m_SerialPortSettings, myModems, out ResponseErrMsg, out modemResponse);
            if (detectedModem == null)
            {
                // Clears the selection so no previous modem looks detected; SelectedIndexChanged
                // ignores -1 and leaves the fields as they are.
                this.cboModemNames.SelectedIndex = -1;
                // Later assignments win. Error "Timeout" with an empty reply gives
                // MSG_SELECTMODEM, two carriage returns, then "Timeout". Empty error and empty
                // reply give MSG_MODEMNOREPLY. Any non-empty reply, such as "ERROR", is shown by
                // itself whatever the error text.
                string msg = string.Format("{0}\r\r{1}", E4CSRes.ResourceStrings.LoadString("MSG_SELECTMODEM"),
                    ResponseErrMsg);
                if (string.IsNullOrEmpty(ResponseErrMsg))
                {
                    msg = E4CSRes.ResourceStrings.LoadString("MSG_MODEMNOREPLY");
                }
                if (!string.IsNullOrEmpty(modemResponse))
                {
                    msg = modemResponse;
                }
                MessageBox.Show(this, msg,
                    E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Selecting the detected object raises SelectedIndexChanged, which loads its
                // values into the controls and myModem; this happens only if Items can find
                // detectedModem among its entries.
                this.cboModemNames.SelectedItem = detectedModem;
                // The detected name is followed by two carriage returns and any error text that
                // AutoDetect still returned.
                string msg = string.Format("{0}\r\r{1}", detectedModem.Name,
                    ResponseErrMsg);
                MessageBox.Show(this, msg,
                    E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            Cursor = Cursors.Default;
            return;
        } //btnDetectModem_Click

        /// <summary>
        /// Detects the modem on the chosen port with a SerialPort of its own instead of through
        /// ModemDiagnostics. It sends one command and waits for OK, flushes, sends a second query
        /// and collects its reply, shows that reply, then searches the listed modems for a matching
        /// response string.
        /// </summary>
        private void AutoDetectModem()
        {
            string Response = "";
            try
            {
                Cursor = Cursors.WaitCursor;
                //check and close port if port is open
                ClosePort();

            
                // attempt to get the connection
                string[] ModemResponses;
                Modem TestedModem;
                // build our own port so that or settings are not lost when the port is closed
                System.IO.Ports.SerialPort myPort = new System.IO.Ports.SerialPort();
                // Uses the port text as typed and a fixed 1200 baud; only parity, stop bits and
                // data bits come from m_SerialPortSettings.
                myPort.PortName = this.cboPort.Text;
                myPort.BaudRate = 1200;
                // Parsing ignores case, so "none" yields Parity.None; a string that names no
                // member throws ArgumentException, which the catch below reports.
                myPort.Parity = (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), m_SerialPortSettings.Parity, true);
                myPort.StopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), m_SerialPortSettings.StopBits, true);
                myPort.DataBits = m_SerialPortSettings.ByteSize;
                // Opening a missing or busy port throws, and the catch below shows the message.
                myPort.Open();
                // turn on the modem first without closing the port
                {
                    // Replies arrive in pieces, so each ReadExisting result is appended and the
                    // whole text is checked for "OK" again. The loop polls without sleeping and
                    // ends on "OK" or once 2 seconds have passed, whichever comes first.
                    myPort.Write("ATQ0E0V1\r");
                    string SomethingInt = "";
                    DateTime TimeTrack = DateTime.Now;
                    DateTime TimeTrackAt = TimeTrack.AddSeconds(2);
                    while (true)
                    {
                        SomethingInt = SomethingInt + myPort.ReadExisting();
                        if (SomethingInt.Contains("OK"))
                        {
                            break;
                        }
                        TimeTrack = DateTime.Now;
                        if (TimeTrack.CompareTo(TimeTrackAt) > 0)
                        {
                            break;
                        }
                    }
                }
                Response = "";
                // Removes whatever the first command left behind so that its "OK" can't end the
                // next loop early.
                myPort.ReadExisting();
                myPort.DiscardInBuffer();
                myPort.DiscardOutBuffer();
                // Short pause after flushing, before the next command is written.
                Thread.Sleep(100);
                myPort.Write("ATI3\r");

                Response = myPort.ReadExisting();
                // read until OK is found, time out after 5 seconds
                DateTime TimeNow = DateTime.Now;
                // Same polling as above with a 5-second limit; Response keeps everything read so
                // far even if "OK" never comes.
                DateTime TimeEnd = TimeNow.AddSeconds(5);
                while (true)
                {
                    Response = Response + myPort.ReadExisting();
                    if (Response.Contains("OK"))
                    {
                        break;
                    }
                    TimeNow = DateTime.Now;
                    if (TimeNow.CompareTo(TimeEnd) > 0)
                    {
                        break;
                    }
                }
                // An empty string means nothing at all arrived within the 5 seconds.
                if (Response == "")
                {
                    MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_MODEMNOREPLY") , E4CSRes.ResourceStrings.LoadString("MSG_COMSERV"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(Response.ToString(), E4CSRes.ResourceStrings.LoadString("CAPTION_MODEMCONNECTION")
                        , MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // The port is closed before matching, so the search below works only on the
                // captured text.
                myPort.Close();

                // attempt to find a matching connection
                bool found = false;
                for (int i = 0; i < cboModemNames.Items.Count; i++)
                {
                    TestedModem = (Modem)cboModemNames.Items[i];

                    if ((!string.IsNullOrEmpty(TestedModem.ModemResponseString.Trim())))
                    {
                        // A modem's ModemResponseString holds alternatives separated by ';'. Each
                        // one is compared, ignoring case, as a substring of the reply: "ABC;DEF"
                        // matches a reply containing "def 1.0" on its second part. An empty part,
                        // as from a trailing ';', is contained in every reply and so matches.
                        ModemResponses = TestedModem.ModemResponseString.Split(";".ToCharArray());
                        for (int ii = 0; ii < ModemResponses.Length; ii++)
                        {
                            if ((Response.ToUpper().Contains(ModemResponses[ii].ToUpper())))
                            {
                                // The matched entry is already in the combo, so this only selects
                                // it; the raw reply then replaces the response string on myModem.
                                PopulateModemFromFile(TestedModem);
                                myModem.ModemResponseString = Response;
                                found = true;
                                break;
                            }

                        }
                    }
                    // Ends the outer search at the first match, so list order decides which modem
                    // is chosen.
                    if (found)
                    {
                        break;
                    }
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_COULDNOTCONNECTTOMODEM") + Environment.NewLine + Environment.NewLine + e.Message
                    , E4CSRes.ResourceStrings.LoadString("MSG_MODEMCONN"), MessageBoxButtons.OK, 
                    MessageBoxIcon.Information);
            }
             Cursor = Cursors.Default;
            return;
        } //AutoDetectModem

        /// <summary>
        /// Closes the port to check if it's available
        /// </summary>
        private void ClosePort()
        {
            // Ask the owner to close the port of this communicator
            if (this.CloseCommPort != null)
            {
                // The owner is told which communicator's port to close through its Guid.
                this.CloseCommPort(this.m_CommunicatorSetting.Guid);
            }

            if (m_Communicator != null)
            {
                try
                {
                    // Any exception is discarded so that a port which is already closed, or can't
                    // be closed, doesn't stop the test that follows.
                    m_Communicator.PortOpen = false;
                }
                catch (Exception)
                {
                }
            }
        }// ClosePort

        /// <summary>
        /// Fills the fields with the works
        /// </summary>
        /// <param name="modem"></param>
        private void PopulateModemFromFile(Modem modem)
        {
            // is this is a previously selected modem?  if so, don't recreate!
            for (int i=0; i < this.cboModemNames.Items.Count; i++)
            {
                // Names are compared exactly, with case, unlike the case-insensitive checks in
                // btnOK_Click. On a match the entry is selected and the method returns; its fields
                // are loaded by SelectedIndexChanged, which fires only if i differs from the
                // current index.
                if (modem.Name == ((Modem)this.cboModemNames.Items[i]).Name)
                {                    
                    this.cboModemNames.SelectedIndex = i;
                    return;
                }
            }


            // Reached only when no listed modem has this name: the values are written to the
            // controls, and UpdateModem then copies them into myModem, taking the name from the
            // combo text rather than from modem.Name.
            this.txtDialSuffix.Text = modem.DialSuffix;
            this.txtInitString.Text = modem.ModemInitString;
            this.numPauseBetweenCalls.Value = modem.PauseBetweenCall;
            this.numPreamble.Value = modem.Preamble;
            this.numRHR.Value = modem.RHRDuration;
            this.UpdateModem(modem.ModemResponseString);
        } //PopulateModemFromFile


        /// <summary>
        /// Save the curret entries.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // bool to indicate that the modem name was found
            bool UserDefinedModemName = false;
            // Set only after a successful save or edit; it alone decides whether the dialog closes
            // at the end.
            bool modemsChanged = false;


            // verify that the modem has a name
            if (this.cboModemNames.Text.Trim().Length < 1)
            {
                // Blocks a name that is empty or only whitespace.
                MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_MODEMNAMEREQUIRED"),
                    E4CSRes.ResourceStrings.LoadString("CAPTION_ADDNEWMODEM"), MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                // Selects the whole text so the user can type a name straight away.
                this.cboModemNames.Select(0, this.cboModemNames.MaxLength);
                return;
            }
            // check to make sure there isn't another non user-defined modem with this name
            foreach (Modem customModem in AllModems.Modems)
            {
                // Trimmed, upper-cased comparison, so " my modem" clashes with a built-in "My
                // Modem". A built-in modem chosen from the list therefore can't be saved
                // unchanged; it has to be renamed first.
                if (this.cboModemNames.Text.ToUpper().Trim() == customModem.Name.ToUpper().Trim())
                {
                    MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_EXISTINGMODEM"),
                        E4CSRes.ResourceStrings.LoadString("CAPTION_ADDNEWMODEM"), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }
            }

            // test the init string to see if it works
            this.Cursor = Cursors.WaitCursor;
            // determine if this is an edit to a user modem but don't call it yet!
            foreach (Modem modem in AllModems.UserDefinedModems)
            {
                // Same comparison against the user-defined names, skipping blank ones; a match
                // means the save edits that entry instead of adding a new one.
                if (!string.IsNullOrEmpty(modem.Name.Trim()))
                {
                    if (this.cboModemNames.Text.ToUpper().Trim() == modem.Name.ToUpper().Trim())
                    {
                        UserDefinedModemName = true;
                        break;
                    }
                }
            }
            string errMsg = "";
            
            string SomeError = "";
            string ModemResponse = "";
            this.Cursor = Cursors.WaitCursor;
            //check and close port if port is open
            this.ClosePort();
            bool testedInit;
            // The initialization string is always tested on the chosen port before anything is
            // written; this path doesn't check the port text itself.
            testedInit = ModemDiagnostics.TestInitString(
                this.txtInitString.Text, this.cboPort.Text, this.m_SerialPortSettings, out ModemResponse, out SomeError);
            // The reply is stored on myModem even when the test fails.
            this.myModem.ModemResponseString = ModemResponse;
            if (testedInit)
            {
                // Copies every control into myModem together with the new reply, so exactly what
                // was tested is what gets saved.
                this.UpdateModem(ModemResponse);

                // if this is a new user modem, or a changed non-user modem, save and change its name
                if (UserDefinedModemName)                
                {
                    // Overwriting a user-defined modem needs confirmation; answering No leaves
                    // modemsChanged false and the dialog open.
                    if (MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_EDITMODEM"),
                        E4CSRes.ResourceStrings.LoadString("CAPTION_EDITMODEM"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {   
                        errMsg = "";
                        AllModems.EditUserDefinedModems(this.myModem, out errMsg);
                        // An empty errMsg is treated as success.
                        if (errMsg != "")
                        {
                            MessageBox.Show(errMsg, E4CSRes.ResourceStrings.LoadString("MSG_ERROR_MODEMEDIT"),
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        else
                        {
                            // Rereads the saved modems and refills the combo so it shows what was
                            // just written.
                            AllModems.ReadSettings();
                            this.Populate_cboModemNames();
                            modemsChanged = true;
                        }
                    }
                }
                else
                {
                    errMsg = "";
                    // A name not found among the built-in or user-defined modems is saved as a new
                    // user-defined modem.
                    AllModems.SaveUserDefinedModems(this.myModem, out errMsg);
                    if (errMsg != "")
                    {
                        MessageBox.Show(
                            errMsg, E4CSRes.ResourceStrings.LoadString("MSG_ERRORSAVINGMODEM"),
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else
                    {
                        AllModems.ReadSettings();
                        this.Populate_cboModemNames();
                        modemsChanged = true;
                    }
                }
            }
            else
            {
                // A failed test with an error text shows that text; a failure without one is shown
                // as no response from the modem.
                if (SomeError != "")
                {
                    MessageBox.Show(
                        E4CSRes.ResourceStrings.LoadString("MSG_COULDNOTCONNECTTOMODEM") + Environment.NewLine + Environment.NewLine + SomeError,
                        E4CSRes.ResourceStrings.LoadString("CAPTION_MODEMCONN"), MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    
                }
                else
                {
                    MessageBox.Show(
                        E4CSRes.ResourceStrings.LoadString("MSG_NOMODEMRESPONSE"),
                        E4CSRes.ResourceStrings.LoadString("CAPTION_INITERROR"), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }

            this.Cursor = Cursors.Default;
            // A failed check, test or write keeps the dialog open so the user can correct the
            // values and try again.
            if (modemsChanged)
            {
                Close();
            }
        } //btnOK_Click


        /// <summary>
        /// Fill the controls in with the selected modem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboModemNames_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The index is -1 after the list is cleared or refilled, and after a failed detection;
            // then the fields are left as they are.
            if (this.cboModemNames.SelectedIndex > -1)
            {                
                Modem newModem = (Modem)this.cboModemNames.SelectedItem;
                this.txtDialSuffix.Text = newModem.DialSuffix;
                this.txtInitString.Text = newModem.ModemInitString;
                // These values must lie within the ranges set in LoadControls or the assignment
                // throws.
                this.numPauseBetweenCalls.Value = newModem.PauseBetweenCall;
                this.numPreamble.Value = newModem.Preamble;
                this.numRHR.Value = newModem.RHRDuration;
                // UpdateModem reads back the controls just filled, so myModem mirrors the chosen
                // entry, including its stored response string.
                this.UpdateModem(newModem.ModemResponseString);

            }
            return;
        } //cboModemNames_SelectedIndexChanged


        /// <summary>
        /// Update the modem object with the latest values
        /// </summary>
        /// <param name="ModemResponse">The response returned by the modem</param>
        private void UpdateModem(string ModemResponse)
        {
            // Copies the whole form into myModem in one step; the name is the combo's text, typed
            // or selected. DefaultBaudRate comes from the port settings, since no control shows
            // it.
            this.myModem.Name = this.cboModemNames.Text;
            this.myModem.DialSuffix = this.txtDialSuffix.Text;
            this.myModem.ModemInitString = this.txtInitString.Text;
            this.myModem.ModemResponseString = ModemResponse;
            this.myModem.PauseBetweenCall = (int)this.numPauseBetweenCalls.Value;
            this.myModem.Preamble = (int)this.numPreamble.Value;
            this.myModem.RHRDuration = (int)this.numRHR.Value;
            this.myModem.DefaultBaudRate = this.m_SerialPortSettings.BaudRate;
        } //UpdateModem


        /// <summary>
        /// Validate the modem setup parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTestInitString_Click(object sender, System.EventArgs e)
        {
            try
            {
                // first make sure all required entries are filled in
                if (this.txtInitString.Text.Trim().Length < 1)
                {
                    // A blank or whitespace-only initialization string is refused before the port
                    // is touched.
                    MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_ENTERINITSTRING"),
                        E4CSRes.ResourceStrings.LoadString("CAPTION_TESTINITSTRING"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Only the port text is checked, so a typed name that isn't in the list can still
                // be tested.
                if (this.cboPort.Text == "")
                {
                    MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_SELECTPORTNUM"),
                        E4CSRes.ResourceStrings.LoadString("CAPTION_TESTINITSTRING"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                this.Cursor = Cursors.WaitCursor;
                //check and close port if port is open
                this.ClosePort();

                // test it using the string
                string ResponseErrMsg = "";
                string Response = "";
                // Branches in order: success shows the reply and stores it on myModem; otherwise
                // an error text wins; otherwise a non-empty reply is shown as invalid; otherwise
                // the modem is reported as silent. A false result with no error and the reply
                // "ERROR" shows MSG_MODEMINVALIDRESPONSE, a newline, then "ERROR".
                if (ModemDiagnostics.TestInitString(
                    this.txtInitString.Text, this.cboPort.Text, this.m_SerialPortSettings, 
                    out Response, out ResponseErrMsg))
                {
                    this.UpdateModem(Response);
                    MessageBox.Show(
                        Response, E4CSRes.ResourceStrings.LoadString("MSG_CONNECT_TITLE"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (!string.IsNullOrWhiteSpace(ResponseErrMsg))
                {
                    MessageBox.Show(
                        E4CSRes.ResourceStrings.LoadString("MSG_COULDNOTCONNECTTOMODEM") + Environment.NewLine + Environment.NewLine + ResponseErrMsg,
                        E4CSRes.ResourceStrings.LoadString("CAPTION_MODEMCONN"), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else if (!string.IsNullOrWhiteSpace(Response))
                {
                    MessageBox.Show(this, 
                        E4CSRes.ResourceStrings.LoadString("MSG_MODEMINVALIDRESPONSE") + Environment.NewLine + Response,
                        E4CSRes.ResourceStrings.LoadString("CAPTION_INITERROR"), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(
                        E4CSRes.ResourceStrings.LoadString("MSG_MODEMNOREPLY"),
                        E4CSRes.ResourceStrings.LoadString("CAPTION_INITERROR"), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(
                    E4CSRes.ResourceStrings.LoadString("MSG_COULDNOTCONNECTTOMODEM") +
                    System.Environment.NewLine + System.Environment.NewLine + ex.Message,
                    E4CSRes.ResourceStrings.LoadString("MSG_MODEMCONN"), MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            } //try-catch
            // Runs after success, after every failure message and after the catch, since none of
            // these paths returns; only the two input checks return earlier, before the wait
            // cursor is set.
            this.Cursor = Cursors.Default;
        } //btnTestInitString_Click


        /// <summary>
        /// Update the modem object with the latest values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtInitString_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A changed initialization string makes the stored reply stale, so the reply is
            // cleared along with the update; an unchanged string keeps it.
            if (this.myModem.ModemInitString != this.txtInitString.Text)
            {
                this.myModem.ModemResponseString = "";
                this.myModem.ModemInitString = this.txtInitString.Text;
            } //if
        } //txtInitString_Validating


        /// <summary>
        /// Update the modem object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboModemNames_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs when the combo loses focus, so a typed name reaches myModem even if UpdateModem
            // is never called.
            this.myModem.Name = this.cboModemNames.Text;
        } //cboModemNames_Validating


        /// <summary>
        /// Update the modem object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numRHR_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Same pattern: the control's value goes to myModem when focus leaves it.
            this.myModem.RHRDuration = (int)this.numRHR.Value;
        } //numRHR_Validating


        /// <summary>
        /// Update the modem object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numPreamble_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stores the preamble value as an int when focus leaves the control.
            this.myModem.Preamble = (int)this.numPreamble.Value;
        } //numPreamble_Validating


        /// <summary>
        /// Update the modem object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numPauseBetweenCalls_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stores the pause value as an int when focus leaves the control.
            this.myModem.PauseBetweenCall = (int)this.numPauseBetweenCalls.Value;
        } //numPauseBetweenCalls_Validating


        /// <summary>
        /// Evaluate the text in the dial suffix for allowed strings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDialSuffix_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Matches exactly, with case, so "R", ";A", ";" and an empty suffix pass, while "r" or
            // " R" are refused.
            switch (this.txtDialSuffix.Text)
            {
                case "R": break;
                case ";A": break;
                case ";": break;
                case "": break;
                default:
                    MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_ACCEPTEDSUFFIXES"),
                        E4CSRes.ResourceStrings.LoadString("CAPTION_DIALSUFFIX"), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    // The text is cleared and focus is held by e.Cancel; the line after the switch
                    // still runs, so myModem then gets the empty suffix.
                    this.txtDialSuffix.Text = "";
                    e.Cancel = true;
                    break;
            } //switch
            this.myModem.DialSuffix = this.txtDialSuffix.Text;
        } //txtDialSuffix_Validating


        /// <summary>
        /// allows deletion of user added modems from the combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteModem_Click(object sender, System.EventArgs e)
        {
            // Only user-defined modems can be deleted; a built-in or unknown name matches nothing
            // here, and the click then does nothing.
            bool modemsChanged = false;
            // check to see if this has been previousy stored
            foreach (Modem customModem in AllModems.UserDefinedModems)
            {
                if (!string.IsNullOrEmpty(customModem.Name.Trim()))
                {
                    if (this.cboModemNames.Text.ToUpper().Trim() == customModem.Name.ToUpper().Trim())
                    {
                        // if user confirms, delete and exit
                        bool delete = (MessageBox.Show(string.Format(E4CSRes.ResourceStrings.LoadString("MSG_DELETEMODEM"), 
                            customModem.Name.Trim()),
                            E4CSRes.ResourceStrings.LoadString("CAPTION_DELETEMODEM"),
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) == DialogResult.Yes);
                        // Answering No returns at once, so the list isn't reread and the dialog
                        // stays open.
                        if (delete)
                        {
                            string errMsg = "";
                            // reload the connection info
                            if(AllModems.DeleteUserDefinedModem(customModem.Name, out errMsg))
                            {
                                MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_MODEMDELETED"),
                                    E4CSRes.ResourceStrings.LoadString("CAPTION_DELETEMODEM"), MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                                modemsChanged = true;
                            }
                            else
                            {
                                if(errMsg != "")
                                {
                                    MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_ERRORDELETINGMODEM") + errMsg,
                                        E4CSRes.ResourceStrings.LoadString("CAPTION_DELETEMODEM"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Stop);
                                }
                                else
                                {
                                    MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_MODEMNOTFOUND"),
                                        E4CSRes.ResourceStrings.LoadString("CAPTION_DELETEMODEM"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                                }
                            }
                            // The list is reread and refilled whether the delete worked or not,
                            // and the search stops at the first name that matches.
                            AllModems.ReadSettings();
                            this.Populate_cboModemNames();
                            break;
                        }
                        else
                        {
                            return;
                        }
                    }

                }
            }

            // The dialog closes only after a successful delete.
            if (modemsChanged)
            {
                this.Close();                
            }
        } //btnDeleteModem_Click
#endregion  // Button and Control Events

#region Other Events
        /// <summary>Show the HTML help</summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            // Opens the topic for the communication properties page.
            this.ShowHTMLHelp("CommServer/CommSrvr Communication Properties.htm");
        } //btnHelp_Click


        private void ShowHTMLHelp(string HelpID)
        {
            try
            {
                // The help file name comes from HelpManager; only FileNotFoundException is caught
                // and shown, and any other exception leaves this method.
                EDUIHelp.HelpManager hm = new EDUIHelp.HelpManager();
                Help.ShowHelp(this, hm.UIFileName, HelpID);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                MessageBox.Show(ex.Message, E4CSRes.ResourceStrings.LoadString("MSG_COMMSERVER"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }//ShowHTMLHelp
#endregion  // Other Events

#region Testing Methods
        /// <summary>Allow testable access to the dialSuffix test function</summary>
        public bool DialSuffix_Test(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Uses the same list of allowed suffixes as txtDialSuffix_Validating but returns true
            // instead of only continuing. It doesn't clear the text or touch myModem.
            switch (this.txtDialSuffix.Text)
            {
                case "R": return true;
                case ";A": return true;
                case ";": return true;
                case "": return true;
            } //switch

            // A refused suffix shows the same warning and then throws NullException rather than
            // returning false, so a caller sees refusal only as that exception.
            MessageBox.Show(E4CSRes.ResourceStrings.LoadString("MSG_ACCEPTEDSUFFIXES"),
                E4CSRes.ResourceStrings.LoadString("CAPTION_DIALSUFFIX"), MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            throw new NullException();
        } //DialSuffix_Test


        /// <summary>Allow testable values for the test setting method</summary>
        public void Test_SetSuffixText(string dialSuffix)
        {
            // Setting Text in code doesn't raise Validating, so the value is checked only when
            // DialSuffix_Test is called or the box loses focus.
            this.txtDialSuffix.Text = dialSuffix;
        } //Test_SetSuffixText
#endregion

#endregion  // Methods

    } //frmNewModem
}
