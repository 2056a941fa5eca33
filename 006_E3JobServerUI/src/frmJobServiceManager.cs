/*
 * Runs a tray window that watches and controls the Windows service E3JobServer. The constructor
 * starts two background threads. One receives UIMessage snapshots from a memory-mapped channel and
 * marshals them onto the UI thread to refresh the job list, the comm-server list and the counters.
 * The other polls the service status every 200 ms and passes a code to UpdateStatus, which sets
 * the buttons, menus, icons and status bar. Start and stop call the service controller directly,
 * while cancel, pause and resume go out as UICommand objects on a second channel. The shared
 * bAllowClose flag decides whether closing hides the window or ends it, and it stops both loops.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using ProcessMessaging;
using RemotingJobServer;

namespace E3JobServerUI
{
    /// <summary>
    /// Summary description for frmJobServiceManager.
    /// </summary>
    public class frmJobServiceManager : System.Windows.Forms.Form
    {
        /// <summary>
        /// Icons swapped in by UpdateStatus: the stopped one for status codes 1 and 99, the started
        /// one for code 2; codes 3 and 4 keep whichever icon is already shown.
        /// </summary>
        Icon  m_StopedIcon;
        Icon  m_StartedIcon;

        /// <summary>
        /// Inbound channel read only by MessageThreadProc; each item is cast to UIMessage inside
        /// that loop's try, so anything else sent on it raises an exception that the loop ignores.
        /// </summary>
        MemoryMappedFileChannel msgChannel;
		/// <summary>
		/// Outbound channel used only by SendUICommand to pass job actions to the service.
		/// </summary>
		MemoryMappedFileChannel cmdChannel;
		/// <summary>
		/// Both threads are joined when the form closes or is disposed, so their loops must see
		/// bAllowClose for the window to finish closing.
		/// </summary>
		System.Threading.Thread updateThread;
		/// <summary>
		/// Runs StatusThreadProc, which checks bAllowClose after each 200 ms poll.
		/// </summary>
		System.Threading.Thread statusThread;

		/// <summary>
		/// Shared stop flag, read by both background threads without locking; while it is false, a
		/// close request only hides the window to the tray. Exit, File &gt; Close, Dispose and
		/// WM_QUERYENDSESSION set it.
		/// </summary>
		private bool bAllowClose;
		private StatusBar statusBar1;
		private StatusBarPanel statusBarPanel1;
		private Label lblCommInfoObjCount;
		private Label lblStayOnLineJobCount;
		private Label lblJobInfoObjCount;
		private Label lblProcessingJobCount;
		private Label lblWaitingJobCount;
		private Label lblCommListSize;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenu1;
		private ToolStripMenuItem mnuStartJobServer;
		private ToolStripMenuItem mnuStopJobServer;
		private ToolStripMenuItem mnuOpenJobServer;
		private ToolStripMenuItem mnuExit;
		private ToolStripMenuItem mnuOptions;
		private ToolStripMenuItem mnuAbout;
		private Button btnStart;
		private Button btnStop;
		private ListView lvJobQueue;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private ColumnHeader columnHeader7;
		private ColumnHeader columnHeader8;
		private ColumnHeader columnHeader9;
		private ColumnHeader columnHeader10;
		private ListView lvCommServers;
		private ColumnHeader columnHeader11;
		private ColumnHeader columnHeader12;
		private ColumnHeader columnHeader13;
		private ColumnHeader columnHeader18;
		private ColumnHeader columnHeader19;
		private ColumnHeader columnHeader20;
        private MenuStrip mainMenu1;
        private ToolStripMenuItem mnuFile;
        private ToolStripMenuItem mnuFileStart;
        private ToolStripMenuItem mnuFileStop;
        private ToolStripMenuItem mnuFileOptions;
        private ToolStripMenuItem mnuJobActions;
        private ToolStripMenuItem mnuCancelJob;
        private ToolStripMenuItem mnuPauseJob;
        private ToolStripMenuItem mnuResumeJob;
        private ToolStripMenuItem mnuHelp;
        private ToolStripMenuItem mnuHelpAbout;
        private ToolStripMenuItem mnuFileClose;
        private Label lblCommInfoObjCountText;
        private Label lblStayOnlineJobCountText;
        private Label lblJobInfoObjCountText;
        private Label lblProcessingJobCountText;
        private Label lblWaitingJobCountText;
        private Label lblCommListSizeText;
        private ColumnHeader columnHeader14;
        private ToolStripSeparator mnuSep;
        private ToolStripSeparator mnuSep2;
        private ToolStripSeparator mnuSep3;
        private ToolStripSeparator mnuSep4;
        private Label lblSaveJobCount;
        private Label label2;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Order matters: the controls must exist before SetControlText relabels them. The icons
        /// and both channels must be ready before the threads start, because UpdateStatus assigns
        /// the icons and MessageThreadProc reads msgChannel at once.
        /// </summary>
        public frmJobServiceManager()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            SetControlText();

    		m_StopedIcon = GetIcon("EDIcon1.ico");
            m_StartedIcon = GetIcon("EDIcon2.ico");

			msgChannel = new MemoryMappedFileChannel("JobServerUIChannel");
            cmdChannel = new MemoryMappedFileChannel("JobServerUICommandChannel");

			// The two threads post their updates to this window, and InvokeRequired is false on
			// every thread until its handle exists, so the handle is made before they start.
			CreateHandle();

			updateThread = new System.Threading.Thread(new System.Threading.ThreadStart(MessageThreadProc));
			updateThread.Start();

			statusThread = new System.Threading.Thread(new System.Threading.ThreadStart(StatusThreadProc));
			statusThread.Start();
		}

        /// <summary>
        /// Replaces the designer's English captions with localized strings from E3JobRes. The
        /// column indexes follow the AddRange order in InitializeComponent, not the header field
        /// numbers: job column 6 is columnHeader14 (CommServer), and column 7 is the Job ID that
        /// UpdateJobQueue and SendUICommand read back.
        /// </summary>
        private void SetControlText()
        {
            this.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.CAPTION");
            mnuFile.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUFILE");
            mnuFileStart.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUFILESTART");
            mnuFileStop.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUFILESTOP");
            mnuFileOptions.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUFILEOPTIONS");
            mnuFileClose.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUEXIT");
            mnuJobActions.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUJOBACTIONS");
            mnuCancelJob.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUCANCELJOB");
            mnuPauseJob.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUPAUSEJOB");
            mnuResumeJob.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNURESUMEJOB");
            mnuHelp.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUHELP");
            mnuHelpAbout.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUHELPABOUT");

            // The tray menu items reuse the File and Help menu keys, so both menus show the same
            // captions.
            mnuStartJobServer.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUFILESTART");
            mnuStopJobServer.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUFILESTOP");
            mnuOpenJobServer.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUOPENJOBSERVER");
            mnuExit.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUEXIT");
            mnuAbout.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUHELPABOUT");


            lvJobQueue.Columns[0].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_PANELTYPE");
            lvJobQueue.Columns[1].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_ACCOUNT");
            lvJobQueue.Columns[2].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_JOBSTARTTIME");
            lvJobQueue.Columns[3].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_JOBSTOPTIME");
            lvJobQueue.Columns[4].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_JOBSTATUS");
            lvJobQueue.Columns[5].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_JOBPROGRESS");
            lvJobQueue.Columns[6].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_COMMSERVER");
            lvJobQueue.Columns[7].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_JOBID");
            lvJobQueue.Columns[8].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_JOBOWNER");
            lvJobQueue.Columns[9].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_ANYSERVER");
            lvJobQueue.Columns[10].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVJOBQUEUE_DBNAME");

            lvCommServers.Columns[0].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVCOMMSERVER_USERNAME");
            lvCommServers.Columns[1].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVCOMMSERVER_COMMNUMBER");
            lvCommServers.Columns[2].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVCOMMSERVER_COMMTYPE");
            lvCommServers.Columns[3].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVCOMMSERVER_COMMNAME");
            lvCommServers.Columns[4].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVCOMMSERVER_COOKIE");
            lvCommServers.Columns[5].Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LVCOMMSERVER_JOBCOUNT");

            btnStart.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.BTNSTART");
            btnStop.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.BTNSTOP");
            lblCommInfoObjCountText.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LBLCOMMINFOOBJCOUNTTEXT");
            lblCommListSizeText.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LBLCOMMLISTSIZETEXT");
            lblJobInfoObjCountText.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LBLJOBINFOOBJCOUNTTEXT");
            lblProcessingJobCountText.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LBLPROCESSINGJOBCOUNTTEXT");
            lblStayOnlineJobCountText.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LBLSTAYONLINEJOBCOUNTTEXT");
            lblWaitingJobCountText.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.LBLWAITINGJOBCOUNTTEXT");

        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

			// Setting the flag first lets both loops end. Join then blocks the UI thread until the
			// status thread finishes its current sleep of up to 200 ms and the message thread
			// leaves its current receive call, which has a one-second timeout.
			if( disposing )
			{
				bAllowClose = true;
				statusThread.Join();

				updateThread.Join();

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmJobServiceManager));
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.lblCommInfoObjCount = new System.Windows.Forms.Label();
            this.lblStayOnLineJobCount = new System.Windows.Forms.Label();
            this.lblJobInfoObjCount = new System.Windows.Forms.Label();
            this.lblProcessingJobCount = new System.Windows.Forms.Label();
            this.lblWaitingJobCount = new System.Windows.Forms.Label();
            this.lblCommListSize = new System.Windows.Forms.Label();
            this.lblCommInfoObjCountText = new System.Windows.Forms.Label();
            this.lblStayOnlineJobCountText = new System.Windows.Forms.Label();
            this.lblJobInfoObjCountText = new System.Windows.Forms.Label();
            this.lblProcessingJobCountText = new System.Windows.Forms.Label();
            this.lblWaitingJobCountText = new System.Windows.Forms.Label();
            this.lblCommListSizeText = new System.Windows.Forms.Label();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenu1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuStartJobServer = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStopJobServer = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOpenJobServer = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.lvJobQueue = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.lvCommServers = new System.Windows.Forms.ListView();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader18 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader19 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader20 = new System.Windows.Forms.ColumnHeader();
            this.mainMenu1 = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileStart = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileStop = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileClose = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuJobActions = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCancelJob = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPauseJob = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuResumeJob = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.lblSaveJobCount = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            this.contextMenu1.SuspendLayout();
            this.mainMenu1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
            this.btnStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStart.Location = new System.Drawing.Point(24, 368);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(88, 32);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "    Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(152, 368);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(88, 32);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "     Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 412);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(722, 22);
            this.statusBar1.SizingGrip = false;
            this.statusBar1.TabIndex = 2;
            this.statusBar1.Text = "statusBar1";
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel1.Name = "statusBarPanel1";
            this.statusBarPanel1.Text = "Running";
            this.statusBarPanel1.Width = 722;
            // 
            // lblCommInfoObjCount
            // 
            this.lblCommInfoObjCount.AutoSize = true;
            this.lblCommInfoObjCount.Location = new System.Drawing.Point(672, 344);
            this.lblCommInfoObjCount.Name = "lblCommInfoObjCount";
            this.lblCommInfoObjCount.Size = new System.Drawing.Size(13, 13);
            this.lblCommInfoObjCount.TabIndex = 26;
            this.lblCommInfoObjCount.Text = "0";
            // 
            // lblStayOnLineJobCount
            // 
            this.lblStayOnLineJobCount.AutoSize = true;
            this.lblStayOnLineJobCount.Location = new System.Drawing.Point(672, 320);
            this.lblStayOnLineJobCount.Name = "lblStayOnLineJobCount";
            this.lblStayOnLineJobCount.Size = new System.Drawing.Size(13, 13);
            this.lblStayOnLineJobCount.TabIndex = 25;
            this.lblStayOnLineJobCount.Text = "0";
            // 
            // lblJobInfoObjCount
            // 
            this.lblJobInfoObjCount.AutoSize = true;
            this.lblJobInfoObjCount.Location = new System.Drawing.Point(672, 296);
            this.lblJobInfoObjCount.Name = "lblJobInfoObjCount";
            this.lblJobInfoObjCount.Size = new System.Drawing.Size(13, 13);
            this.lblJobInfoObjCount.TabIndex = 24;
            this.lblJobInfoObjCount.Text = "0";
            // 
            // lblProcessingJobCount
            // 
            this.lblProcessingJobCount.AutoSize = true;
            this.lblProcessingJobCount.Location = new System.Drawing.Point(672, 272);
            this.lblProcessingJobCount.Name = "lblProcessingJobCount";
            this.lblProcessingJobCount.Size = new System.Drawing.Size(13, 13);
            this.lblProcessingJobCount.TabIndex = 23;
            this.lblProcessingJobCount.Text = "0";
            // 
            // lblWaitingJobCount
            // 
            this.lblWaitingJobCount.AutoSize = true;
            this.lblWaitingJobCount.Location = new System.Drawing.Point(672, 248);
            this.lblWaitingJobCount.Name = "lblWaitingJobCount";
            this.lblWaitingJobCount.Size = new System.Drawing.Size(13, 13);
            this.lblWaitingJobCount.TabIndex = 22;
            this.lblWaitingJobCount.Text = "0";
            // 
            // lblCommListSize
            // 
            this.lblCommListSize.AutoSize = true;
            this.lblCommListSize.Location = new System.Drawing.Point(672, 224);
            this.lblCommListSize.Name = "lblCommListSize";
            this.lblCommListSize.Size = new System.Drawing.Size(13, 13);
            this.lblCommListSize.TabIndex = 21;
            this.lblCommListSize.Text = "0";
            // 
            // lblCommInfoObjCountText
            // 
            this.lblCommInfoObjCountText.Location = new System.Drawing.Point(528, 344);
            this.lblCommInfoObjCountText.Name = "lblCommInfoObjCountText";
            this.lblCommInfoObjCountText.Size = new System.Drawing.Size(144, 16);
            this.lblCommInfoObjCountText.TabIndex = 20;
            this.lblCommInfoObjCountText.Text = "CommInfo Obj Count =";
            // 
            // lblStayOnlineJobCountText
            // 
            this.lblStayOnlineJobCountText.Location = new System.Drawing.Point(528, 320);
            this.lblStayOnlineJobCountText.Name = "lblStayOnlineJobCountText";
            this.lblStayOnlineJobCountText.Size = new System.Drawing.Size(144, 16);
            this.lblStayOnlineJobCountText.TabIndex = 19;
            this.lblStayOnlineJobCountText.Text = "StayOnLine Job Count =";
            // 
            // lblJobInfoObjCountText
            // 
            this.lblJobInfoObjCountText.Location = new System.Drawing.Point(528, 296);
            this.lblJobInfoObjCountText.Name = "lblJobInfoObjCountText";
            this.lblJobInfoObjCountText.Size = new System.Drawing.Size(144, 16);
            this.lblJobInfoObjCountText.TabIndex = 18;
            this.lblJobInfoObjCountText.Text = "JobInfo Obj Count =";
            // 
            // lblProcessingJobCountText
            // 
            this.lblProcessingJobCountText.Location = new System.Drawing.Point(528, 272);
            this.lblProcessingJobCountText.Name = "lblProcessingJobCountText";
            this.lblProcessingJobCountText.Size = new System.Drawing.Size(144, 16);
            this.lblProcessingJobCountText.TabIndex = 17;
            this.lblProcessingJobCountText.Text = "Processing Job Count =";
            // 
            // lblWaitingJobCountText
            // 
            this.lblWaitingJobCountText.Location = new System.Drawing.Point(528, 248);
            this.lblWaitingJobCountText.Name = "lblWaitingJobCountText";
            this.lblWaitingJobCountText.Size = new System.Drawing.Size(144, 16);
            this.lblWaitingJobCountText.TabIndex = 16;
            this.lblWaitingJobCountText.Text = "Waiting Job Count =";
            // 
            // lblCommListSizeText
            // 
            this.lblCommListSizeText.Location = new System.Drawing.Point(528, 224);
            this.lblCommListSizeText.Name = "lblCommListSizeText";
            this.lblCommListSizeText.Size = new System.Drawing.Size(144, 16);
            this.lblCommListSizeText.TabIndex = 15;
            this.lblCommListSizeText.Text = "Comm List Size =";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenu1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "E3JobServer";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenu1
            // 
            this.contextMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuStartJobServer,
            this.mnuStopJobServer,
            this.mnuSep3,
            this.mnuOpenJobServer,
            this.mnuSep4,
            this.mnuExit,
            this.mnuOptions,
            this.mnuAbout});
            this.contextMenu1.Name = "contextMenu1";
            this.contextMenu1.Size = new System.Drawing.Size(155, 148);
            // 
            // mnuStartJobServer
            // 
            this.mnuStartJobServer.Name = "mnuStartJobServer";
            this.mnuStartJobServer.Size = new System.Drawing.Size(154, 22);
            this.mnuStartJobServer.Text = "Start Job Server";
            this.mnuStartJobServer.Click += new System.EventHandler(this.mnuStartJobServer_Click);
            // 
            // mnuStopJobServer
            // 
            this.mnuStopJobServer.Name = "mnuStopJobServer";
            this.mnuStopJobServer.Size = new System.Drawing.Size(154, 22);
            this.mnuStopJobServer.Text = "Stop Job Server";
            this.mnuStopJobServer.Click += new System.EventHandler(this.mnuStopJobServer_Click);
            // 
            // mnuSep3
            // 
            this.mnuSep3.Name = "mnuSep3";
            this.mnuSep3.Size = new System.Drawing.Size(151, 6);
            // 
            // mnuOpenJobServer
            // 
            this.mnuOpenJobServer.Name = "mnuOpenJobServer";
            this.mnuOpenJobServer.Size = new System.Drawing.Size(154, 22);
            this.mnuOpenJobServer.Text = "Open Job Server";
            this.mnuOpenJobServer.Click += new System.EventHandler(this.mnuOpenJobServer_Click);
            // 
            // mnuSep4
            // 
            this.mnuSep4.Name = "mnuSep4";
            this.mnuSep4.Size = new System.Drawing.Size(151, 6);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Size = new System.Drawing.Size(154, 22);
            this.mnuExit.Text = "Exit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuOptions
            // 
            this.mnuOptions.Name = "mnuOptions";
            this.mnuOptions.Size = new System.Drawing.Size(154, 22);
            this.mnuOptions.Text = "Options...";
            this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Size = new System.Drawing.Size(154, 22);
            this.mnuAbout.Text = "About...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // lvJobQueue
            // 
            this.lvJobQueue.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader14,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.lvJobQueue.FullRowSelect = true;
            this.lvJobQueue.GridLines = true;
            this.lvJobQueue.HideSelection = false;
            this.lvJobQueue.Location = new System.Drawing.Point(0, 24);
            this.lvJobQueue.Name = "lvJobQueue";
            this.lvJobQueue.Size = new System.Drawing.Size(720, 192);
            this.lvJobQueue.TabIndex = 27;
            this.lvJobQueue.UseCompatibleStateImageBehavior = false;
            this.lvJobQueue.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Panel Type";
            this.columnHeader1.Width = 100;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Account";
            this.columnHeader2.Width = 100;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Job Start Time";
            this.columnHeader3.Width = 100;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Job Stop Time";
            this.columnHeader4.Width = 100;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Job Status";
            this.columnHeader5.Width = 80;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Job Progress";
            this.columnHeader6.Width = 80;
            // 
            // columnHeader14
            // 
            this.columnHeader14.Text = "CommServer";
            this.columnHeader14.Width = 85;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Job ID";
            this.columnHeader7.Width = 75;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Job Owner";
            this.columnHeader8.Width = 80;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Any Server";
            this.columnHeader9.Width = 80;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "DB Name";
            this.columnHeader10.Width = 80;
            // 
            // lvCommServers
            // 
            this.lvCommServers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader11,
            this.columnHeader12,
            this.columnHeader13,
            this.columnHeader18,
            this.columnHeader19,
            this.columnHeader20});
            this.lvCommServers.FullRowSelect = true;
            this.lvCommServers.GridLines = true;
            this.lvCommServers.HideSelection = false;
            this.lvCommServers.Location = new System.Drawing.Point(0, 224);
            this.lvCommServers.Name = "lvCommServers";
            this.lvCommServers.Size = new System.Drawing.Size(512, 128);
            this.lvCommServers.TabIndex = 28;
            this.lvCommServers.UseCompatibleStateImageBehavior = false;
            this.lvCommServers.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Username";
            this.columnHeader11.Width = 75;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "Comm Number";
            this.columnHeader12.Width = 85;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "Comm Type";
            this.columnHeader13.Width = 75;
            // 
            // columnHeader18
            // 
            this.columnHeader18.Text = "Comm Name";
            this.columnHeader18.Width = 115;
            // 
            // columnHeader19
            // 
            this.columnHeader19.Text = "Cookie";
            this.columnHeader19.Width = 65;
            // 
            // columnHeader20
            // 
            this.columnHeader20.Text = "Job Count";
            this.columnHeader20.Width = 75;
            // 
            // mainMenu1
            // 
            this.mainMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuJobActions,
            this.mnuHelp});
            this.mainMenu1.Location = new System.Drawing.Point(0, 0);
            this.mainMenu1.Name = "mainMenu1";
            this.mainMenu1.Size = new System.Drawing.Size(722, 24);
            this.mainMenu1.TabIndex = 29;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileStart,
            this.mnuFileStop,
            this.mnuSep,
            this.mnuFileOptions,
            this.mnuSep2,
            this.mnuFileClose});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(35, 20);
            this.mnuFile.Text = "File";
            // 
            // mnuFileStart
            // 
            this.mnuFileStart.Name = "mnuFileStart";
            this.mnuFileStart.Size = new System.Drawing.Size(150, 22);
            this.mnuFileStart.Text = "Start Job Server";
            this.mnuFileStart.Click += new System.EventHandler(this.mnuFileStart_Click);
            // 
            // mnuFileStop
            // 
            this.mnuFileStop.Name = "mnuFileStop";
            this.mnuFileStop.Size = new System.Drawing.Size(150, 22);
            this.mnuFileStop.Text = "Stop Job Server";
            this.mnuFileStop.Click += new System.EventHandler(this.mnuFileStop_Click);
            // 
            // mnuSep
            // 
            this.mnuSep.Name = "mnuSep";
            this.mnuSep.Size = new System.Drawing.Size(147, 6);
            // 
            // mnuFileOptions
            // 
            this.mnuFileOptions.Name = "mnuFileOptions";
            this.mnuFileOptions.Size = new System.Drawing.Size(150, 22);
            this.mnuFileOptions.Text = "Options...";
            this.mnuFileOptions.Click += new System.EventHandler(this.mnuFileOptions_Click);
            // 
            // mnuSep2
            // 
            this.mnuSep2.Name = "mnuSep2";
            this.mnuSep2.Size = new System.Drawing.Size(147, 6);
            // 
            // mnuFileClose
            // 
            this.mnuFileClose.Name = "mnuFileClose";
            this.mnuFileClose.Size = new System.Drawing.Size(150, 22);
            this.mnuFileClose.Text = "Close";
            this.mnuFileClose.Click += new System.EventHandler(this.mnuFileClose_Click);
            // 
            // mnuJobActions
            // 
            this.mnuJobActions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCancelJob,
            this.mnuPauseJob,
            this.mnuResumeJob});
            this.mnuJobActions.Name = "mnuJobActions";
            this.mnuJobActions.Size = new System.Drawing.Size(74, 20);
            this.mnuJobActions.Text = "Job Actions";
            // 
            // mnuCancelJob
            // 
            this.mnuCancelJob.Name = "mnuCancelJob";
            this.mnuCancelJob.Size = new System.Drawing.Size(133, 22);
            this.mnuCancelJob.Text = "Cancel Job";
            this.mnuCancelJob.Click += new System.EventHandler(this.mnuCancelJob_Click);
            // 
            // mnuPauseJob
            // 
            this.mnuPauseJob.Name = "mnuPauseJob";
            this.mnuPauseJob.Size = new System.Drawing.Size(133, 22);
            this.mnuPauseJob.Text = "Pause Job";
            this.mnuPauseJob.Click += new System.EventHandler(this.mnuPauseJob_Click);
            // 
            // mnuResumeJob
            // 
            this.mnuResumeJob.Name = "mnuResumeJob";
            this.mnuResumeJob.Size = new System.Drawing.Size(133, 22);
            this.mnuResumeJob.Text = "Resume Job";
            this.mnuResumeJob.Click += new System.EventHandler(this.mnuResumeJob_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.mnuHelpAbout});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(41, 20);
            this.mnuHelp.Text = "Help";
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Name = "mnuHelpAbout";
            this.mnuHelpAbout.Size = new System.Drawing.Size(152, 22);
            this.mnuHelpAbout.Text = "About";
            this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
            // 
            // lblSaveJobCount
            // 
            this.lblSaveJobCount.AutoSize = true;
            this.lblSaveJobCount.Location = new System.Drawing.Point(672, 368);
            this.lblSaveJobCount.Name = "lblSaveJobCount";
            this.lblSaveJobCount.Size = new System.Drawing.Size(13, 13);
            this.lblSaveJobCount.TabIndex = 31;
            this.lblSaveJobCount.Text = "0";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(528, 368);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 16);
            this.label2.TabIndex = 30;
            this.label2.Text = "Save Job Count =";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.contentsToolStripMenuItem.Text = "Contents";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // frmJobServiceManager
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(722, 434);
            this.Controls.Add(this.lblSaveJobCount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lvJobQueue);
            this.Controls.Add(this.lvCommServers);
            this.Controls.Add(this.lblCommInfoObjCount);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.lblStayOnLineJobCount);
            this.Controls.Add(this.lblJobInfoObjCount);
            this.Controls.Add(this.lblProcessingJobCount);
            this.Controls.Add(this.lblWaitingJobCount);
            this.Controls.Add(this.lblCommListSize);
            this.Controls.Add(this.lblCommInfoObjCountText);
            this.Controls.Add(this.lblStayOnlineJobCountText);
            this.Controls.Add(this.lblJobInfoObjCountText);
            this.Controls.Add(this.lblProcessingJobCountText);
            this.Controls.Add(this.lblWaitingJobCountText);
            this.Controls.Add(this.lblCommListSizeText);
            this.Controls.Add(this.mainMenu1);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.mainMenu1;
            this.MaximizeBox = false;
            this.Name = "frmJobServiceManager";
            this.Text = "E3 Job Service Manager";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmJobServiceManager_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            this.contextMenu1.ResumeLayout(false);
            this.mainMenu1.ResumeLayout(false);
            this.mainMenu1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// Visual styles are enabled before any form is created; ToolStrip menus then use the
			// Professional renderer with visual styles turned off.
			Application.EnableVisualStyles();
            Application.DoEvents();
            ToolStripManager.RenderMode = ToolStripManagerRenderMode.Professional;
            ToolStripManager.VisualStylesEnabled = false;
			WinFormsEx.SingletonApp.Run(new frmJobServiceManager());
		}

		/// <summary>
		/// Without bAllowClose, a close from the title bar or Alt+F4 is cancelled and the window is
		/// only hidden; the tray item Open Job Server shows it again. With the flag set, the
		/// handler waits for both threads to end before the form goes away.
		/// </summary>
		private void frmJobServiceManager_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!bAllowClose)
			{
				//Should hide
				e.Cancel = true;
				this.Visible = false;
			}
			else
			{
				statusThread.Join();
				updateThread.Join();
			}
		}

		/// <summary>
		/// Receives snapshots until the flag is set or the AppDomain is being unloaded. Each
		/// receive gets a one-second timeout (10,000,000 ticks of 100 ns), which bounds how long a
		/// close waits on this thread. Any exception from Receive or from the cast is ignored and
		/// the loop continues.
		/// </summary>
		void MessageThreadProc()
		{
			UIMessage message = null;
			do
			{
				try
				{
					message = (UIMessage)msgChannel.Receive(new TimeSpan(10000000));
				}
				catch{}
				if(message != null)
				{
					UpdateUI(message);
				}
			}
			while(!System.Threading.Thread.GetDomain().IsFinalizingForUnload() && !bAllowClose);
		}

        delegate void UpdateUIDelegate (UIMessage message);
		/// <summary>
		/// Called on the message thread. BeginInvoke queues this same method on the UI thread and
		/// returns without waiting, so UI work never holds up the receive loop. If any of the three
		/// updates fails, for example on a null ServiceInfo, a message box reports it and the
		/// updates after it are skipped for that message.
		/// </summary>
		void UpdateUI(UIMessage message)
		{
			if(this.InvokeRequired)
			{
                UpdateUIDelegate del = new UpdateUIDelegate(UpdateUI);
				this.BeginInvoke(del, new object[]{message});
				return;
			}
			try
			{
				UpdateJobQueue(message.JobInfoList);
				UpdateCommList(message.CommInfoList);
				UpdateInfo(message.ServiceInfo);
			}
			catch(Exception ex)
			{
				MessageBox.Show(E3JobRes.ResourceStrings.LoadString("MSG_UNKNOWN_EXCEPTION") + ex.ToString(), E3JobRes.ResourceStrings.LoadString("MSG_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Merges the snapshot into the list rather than rebuilding it, so rows keep their place. A
		/// row is keyed by panel type (column 0), account (column 1) and job ID text (column 7):
		/// matching rows get their other columns overwritten, new jobs are appended, and rows
		/// missing from the snapshot are removed. Example: rows A, B, C with snapshot B, C, D end
		/// as B, C, D, with B and C updated in place. A null array removes every row, and null
		/// entries are skipped.
		/// </summary>
		void UpdateJobQueue(UIJobInfo[] jobs)
		{
			/*Save Selected*/
			int iSelected = -1;
            // Selection and scroll position are saved as indexes and restored through
            // SafeSetSelected, so after rows are removed or added they follow positions, not jobs.
            if (lvJobQueue.SelectedItems.Count > 0)
            {
                iSelected = lvJobQueue.SelectedItems[0].Index;            }

            int iTop = -1;
			if(lvJobQueue.Items.Count > 0)
            {
                ListViewItem item = lvJobQueue.TopItem;
                if(item != null)
                {
                    iTop = item.Index;
                }
            }

			// BeginUpdate suppresses repainting until EndUpdate, so the list does not flicker
			// while it is merged.
			lvJobQueue.BeginUpdate();

            if (jobs != null)
            {
                for (int i = 0; i < jobs.Length; i++)
                {
                    bool bFound = false;
                    for (int j = 0; j < lvJobQueue.Items.Count; j++)
                    {
                        ListViewItem lvItem = lvJobQueue.Items[j];
                        // The ID is compared as text, in the same ToString form that is written
                        // when the row is added.
                        if (jobs[i] != null && lvItem.Text == jobs[i].PanelType && lvItem.SubItems[1].Text == jobs[i].Account && lvItem.SubItems[7].Text == jobs[i].ID.ToString())
                        {
                            bFound = true;

                            // Columns 0, 1 and 7 form the key and stay as they are; every other
                            // column is refreshed.
                            lvItem.SubItems[2].Text = jobs[i].StartTime;
                            lvItem.SubItems[3].Text = jobs[i].StopTime;
                            lvItem.SubItems[4].Text = jobs[i].Status;
                            lvItem.SubItems[5].Text = jobs[i].Progress;
                            lvItem.SubItems[6].Text = jobs[i].CommServer;
                            lvItem.SubItems[8].Text = jobs[i].Owner;
                            lvItem.SubItems[9].Text = jobs[i].AnyServer;
                            lvItem.SubItems[10].Text = jobs[i].DBName;
                            break;
                        }
                    }

                    if (!bFound && jobs[i] != null)
                    {
                        ListViewItem lvItem = new ListViewItem();

                        lvItem.Text = Convert.ToString(jobs[i].PanelType);
                        lvItem.SubItems.Add(jobs[i].Account);
                        lvItem.SubItems.Add(jobs[i].StartTime);
                        lvItem.SubItems.Add(jobs[i].StopTime);
                        lvItem.SubItems.Add(jobs[i].Status);
                        lvItem.SubItems.Add(jobs[i].Progress);
                        lvItem.SubItems.Add(jobs[i].CommServer);
                        lvItem.SubItems.Add(jobs[i].ID.ToString());
                        lvItem.SubItems.Add(jobs[i].Owner);
                        lvItem.SubItems.Add(jobs[i].AnyServer);
                        lvItem.SubItems.Add(jobs[i].DBName);

                        lvJobQueue.Items.Add(lvItem);
                    }
                }
            }

			// Rows are removed while moving forward. After RemoveAt(i), the next row shifts into
			// index i, so i-- makes the loop test that row instead of skipping it.
			for(int i = 0; i < lvJobQueue.Items.Count; i++)
            {
                bool bFound = false;
                ListViewItem lvItem = lvJobQueue.Items[i];

                if (jobs != null)
                {
                    for (int j = 0; j < jobs.Length; j++)
                    {
                        if (jobs != null && jobs[j] != null && lvItem.Text == jobs[j].PanelType && lvItem.SubItems[1].Text == jobs[j].Account && lvItem.SubItems[7].Text == jobs[j].ID.ToString())
                        {
                            bFound = true;
                            break;
                        }
                    }
                }

                if(!bFound)
                {
                    lvJobQueue.Items.RemoveAt(i);
                    i--;
                }
            }

            /*Restore*/
            SafeSetSelected(iSelected, iTop, lvJobQueue);

            lvJobQueue.EndUpdate();
        }

        /// <summary>
        /// Unlike the job list, this list is cleared and rebuilt from every snapshot, and selection
        /// and scroll are restored by index afterwards. A null array leaves the list empty; a null
        /// entry inside the array throws, and UpdateUI reports it.
        /// </summary>
        void UpdateCommList(UICommInfo[] commList)
        {
            /*Save Selected*/
            int iSelected = -1;
            if (lvCommServers.SelectedItems.Count > 0)
            {
                iSelected = lvCommServers.SelectedItems[0].Index;
            }

            int iTop = -1;
            if (lvCommServers.Items.Count > 0)
            {
                ListViewItem item = lvCommServers.TopItem;
                if (item != null)
                {
                    iTop = item.Index;
                }
            }

            lvCommServers.BeginUpdate();
            lvCommServers.Items.Clear();

            if (commList != null)
            {
                for (int i = 0; i < commList.Length; i++)
                {
                    ListViewItem lvItem = new ListViewItem();

                    lvItem.Text = commList[i].UserName;
                    lvItem.SubItems.Add(commList[i].CommNumber);
                    lvItem.SubItems.Add(commList[i].CommType);
                    lvItem.SubItems.Add(commList[i].CommName);
                    lvItem.SubItems.Add(commList[i].Cookie.ToString());
                    lvItem.SubItems.Add(commList[i].JobCount.ToString());
                    lvCommServers.Items.Add(lvItem);
                }
            }

            /*Restore*/
            SafeSetSelected(iSelected, iTop, lvCommServers);

            lvCommServers.EndUpdate();
        }

        /// <summary>
        /// Clamps both saved indexes to the last row: a saved selection of 5 in a list that now
        /// holds 3 rows becomes 2. A value of -1 (nothing saved) or an empty list skips that part.
        /// The view first scrolls to the last row and then back up to iTop, so iTop is reached from
        /// below. Exceptions raised here are swallowed.
        /// </summary>
        private void SafeSetSelected(int iSelected, int iTop, ListView lv)
        {
            try
            {
                if (iSelected >= lv.Items.Count)
                {
                    iSelected = (lv.Items.Count - 1);
                }
                if (iTop >= lv.Items.Count)
                {
                    iTop = (lv.Items.Count - 1);
                }

                if (iSelected >= 0)
                {
                    // Focused is set along with Selected, so keyboard navigation resumes from the
                    // restored row.
                    lv.Items[iSelected].Focused = true;
                    lv.Items[iSelected].Selected = true;
                }

                if (iTop >= 0)
                {
                    if (lv.Items.Count > 0)
                    {
                        lv.EnsureVisible(lv.Items.Count - 1);
                    }
                    lv.EnsureVisible(iTop);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the service counters into the value labels; a null serviceInfo throws here, and
        /// UpdateUI reports it.
        /// </summary>
        void UpdateInfo(UIServiceInfo serviceInfo)
        {
            lblCommInfoObjCount.Text = serviceInfo.CommInfoObjectCount.ToString();
            lblCommListSize.Text = serviceInfo.CommListCount.ToString();
            lblJobInfoObjCount.Text = serviceInfo.JobInfoCount.ToString();
            lblProcessingJobCount.Text = serviceInfo.ProcessingJobCount.ToString();
            lblStayOnLineJobCount.Text = serviceInfo.StayOnlineJobCount.ToString();
            lblWaitingJobCount.Text = serviceInfo.WaitingJobCount.ToString();
            lblSaveJobCount.Text = serviceInfo.SaveJobCount.ToString();
        }

        /// <summary>
        /// The flag is set before Close, so the Closing handler lets the form close instead of
        /// hiding it and joins both threads; Application.Exit then ends the message loop.
        /// </summary>
        private void mnuExit_Click(object sender, System.EventArgs e)
        {
            bAllowClose = true;
            Close();
            Application.Exit();
        }

		/// <summary>
		/// Shows the window again after the Closing handler has hidden it.
		/// </summary>
		private void mnuOpenJobServer_Click(object sender, System.EventArgs e)
		{
			this.Visible = true;
		}

        delegate void UpdateStatusDelegate (int status);
		/// <summary>
		/// Runs on the UI thread, and posts itself there with BeginInvoke when called from the
		/// status thread. The status thread calls it on every poll, whether or not the status
		/// changed. A code other than 1, 2, 3, 4 or 99 matches no case. The last lines copy the
		/// button states to the File and tray menu items, so all three stay in step.
		/// </summary>
		void UpdateStatus(int status)
		{
			if(this.InvokeRequired)
			{
				UpdateStatusDelegate del = new UpdateStatusDelegate(UpdateStatus);
				this.BeginInvoke(del, new object[]{status});
				return;
			}
			switch(status)
			{
				case 1: //Stopped
					statusBarPanel1.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.STATUS_STOPPED");
					btnStart.Enabled = true;
					btnStop.Enabled = false;
                    notifyIcon1.Icon = m_StopedIcon;
                    this.Icon = m_StopedIcon;
					notifyIcon1.Text = "E3JobServer - " + statusBarPanel1.Text;
					break;
				case 2: //Running
					statusBarPanel1.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.STATUS_RUNNING");
					btnStart.Enabled = false;
					btnStop.Enabled = true;
                    notifyIcon1.Icon = m_StartedIcon;
                    this.Icon = m_StartedIcon;
					notifyIcon1.Text = "E3JobServer - " + statusBarPanel1.Text;
					break;
				case 3://"Starting..."
					statusBarPanel1.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.STATUS_STARTING");
					notifyIcon1.Text = "E3JobServer - " + statusBarPanel1.Text;
					btnStart.Enabled = false;
					btnStop.Enabled = false;
					break;
				case 4://"Stopping..."
					statusBarPanel1.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.STATUS_STOPPING");
					notifyIcon1.Text = "E3JobServer - " + statusBarPanel1.Text;
					btnStart.Enabled = false;
					btnStop.Enabled = false;
					break;
				case 99: //Service not found
					statusBarPanel1.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.STATUS_SERVICENOTFOUND");
					btnStart.Enabled = false;
					btnStop.Enabled = false;
                    notifyIcon1.Icon = m_StopedIcon;
                    this.Icon = m_StopedIcon;
					notifyIcon1.Text = "E3JobServer - " + statusBarPanel1.Text;
					break;
			}

			mnuFileStart.Enabled = btnStart.Enabled;
			mnuStartJobServer.Enabled = btnStart.Enabled;
			mnuFileStop.Enabled = btnStop.Enabled;
			mnuStopJobServer.Enabled = btnStop.Enabled;
		}

		/// <summary>
		/// Builds a fresh ServiceController on each pass and reads Status. Paused, PausePending and
		/// ContinuePending have no case, so the display keeps its last state. Reading Status throws
		/// when no service of that name is installed, and any exception maps to code 99. The 200 ms
		/// sleep comes before the first read, and the flag is checked after each pass.
		/// </summary>
		void StatusThreadProc()
		{
			System.ServiceProcess.ServiceController serv;
			do
			{
				System.Threading.Thread.Sleep(200);
				try
				{
					serv = new System.ServiceProcess.ServiceController("E3JobServer");

					switch(serv.Status)
					{
						case System.ServiceProcess.ServiceControllerStatus.Stopped:
							UpdateStatus(1);
							break;
						case System.ServiceProcess.ServiceControllerStatus.Running:
							UpdateStatus(2);
							break;
						case System.ServiceProcess.ServiceControllerStatus.StartPending:
							UpdateStatus(3);
							break;
						case System.ServiceProcess.ServiceControllerStatus.StopPending:
							UpdateStatus(4);
							break;
					}
				}
				catch
				{
					UpdateStatus(99);
				}
			}
			while(!bAllowClose);
		}

		/// <summary>
		/// Disables the start controls at once so a second click cannot land before the next poll.
		/// The poll then sets every control from the real service state, which re-enables start if
		/// Start failed. Start returns without waiting for Running, so the starting state shows up
		/// only through polling.
		/// </summary>
		private void btnStart_Click(object sender, System.EventArgs e)
		{
			try
			{
				btnStart.Enabled = false;
				mnuStartJobServer.Enabled = false;
				mnuFileStart.Enabled = false;

				System.ServiceProcess.ServiceController service = new System.ServiceProcess.ServiceController("E3JobServer");
				service.Start();
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(E3JobRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR") + ex.ToString(), E3JobRes.ResourceStrings.LoadString("MSG_ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Mirrors btnStart_Click for stopping; Stop also returns without waiting for the service
		/// to reach Stopped.
		/// </summary>
		private void btnStop_Click(object sender, System.EventArgs e)
		{
			try
			{
				btnStop.Enabled = false;
				mnuStopJobServer.Enabled = false;
				mnuFileStop.Enabled = false;

				System.ServiceProcess.ServiceController service = new System.ServiceProcess.ServiceController("E3JobServer");
				service.Stop();
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(E3JobRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR") + ex.ToString(), E3JobRes.ResourceStrings.LoadString("MSG_ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
		}

        /// <summary>
        /// Loads an icon embedded as a manifest resource named from the assembly name, a dot and
        /// the file name, as in AssemblyName.EDIcon1.ico. GetManifestResourceStream returns null if
        /// no resource has exactly that name.
        /// </summary>
        private Icon GetIcon(string name)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            return new Icon(assembly.GetManifestResourceStream(assembly.GetName().Name + "." + name));
        }

		/// <summary>
		/// The tray and File menu start and stop items share the button handlers, so every path
		/// disables the same controls.
		/// </summary>
		private void mnuStartJobServer_Click(object sender, System.EventArgs e)
		{
			btnStart_Click(sender, e);
		}

		private void mnuStopJobServer_Click(object sender, System.EventArgs e)
		{
			btnStop_Click(sender, e);
		}

		private void mnuFileClose_Click(object sender, System.EventArgs e)
		{
			bAllowClose = true;
			Close();
            Application.Exit();
		}

		/// <summary>
		/// Looks for an Options window this form already owns and brings it forward. Otherwise it
		/// shows a new one modally and disposes it after it closes, since a form shown with
		/// ShowDialog is not disposed on close.
		/// </summary>
		private void mnuFileOptions_Click(object sender, System.EventArgs e)
		{
			frmOptions optFrm = null;
            optFrm = (frmOptions)GetOwnedForm(typeof(frmOptions));
			if(optFrm == null)
			{
				optFrm = new frmOptions();
                optFrm.ShowDialog(this);
                optFrm.Dispose();
                optFrm = null;
			}
			else
			{
				optFrm.BringToFront();
				optFrm.Focus();
			}
		}

        /// <summary>
        /// Returns the first owned form whose runtime type equals the given type exactly, so
        /// subclasses do not match, or null if there is none.
        /// </summary>
        private Form GetOwnedForm(Type type)
        {
            for (int i = 0; i < this.OwnedForms.Length; i++)
            {
                if (OwnedForms[i].GetType().Equals(type))
                {
                    return OwnedForms[i];
                }
            }
            return (null);
        }

		/// <summary>
		/// Uses the same find-or-show-modal pattern as the Options window, here for the About box.
		/// </summary>
		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout aboutFrm = null;
            aboutFrm = (frmAbout)GetOwnedForm(typeof(frmAbout));
            if (aboutFrm == null)
            {
                aboutFrm = new frmAbout();
                aboutFrm.ShowDialog(this);
                aboutFrm.Dispose();
                aboutFrm = null;
            }
            else
            {
                aboutFrm.BringToFront();
                aboutFrm.Focus();
            }
		}

		/// <summary>
		/// Each of the three job actions needs exactly one selected row; with none or several, the
		/// user is asked to pick a job and nothing is sent.
		/// </summary>
		private void mnuCancelJob_Click(object sender, System.EventArgs e)
		{
			if(lvJobQueue.SelectedItems.Count != 1)
			{
				MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_PLEASE_SELECT_JOB"), E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_NOTHING_SELECTED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			SendUICommand((int)UICOMMAND.UICOMMAND_JOBCANCEL);
		}

		private void mnuPauseJob_Click(object sender, System.EventArgs e)
		{
			if(lvJobQueue.SelectedItems.Count != 1)
			{
                MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_PLEASE_SELECT_JOB"), E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_NOTHING_SELECTED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			SendUICommand((int)UICOMMAND.UICOMMAND_JOBPAUSE);
		}

		private void mnuResumeJob_Click(object sender, System.EventArgs e)
		{
			if(lvJobQueue.SelectedItems.Count != 1)
			{
                MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_PLEASE_SELECT_JOB"), E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_NOTHING_SELECTED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			SendUICommand((int)UICOMMAND.UICOMMAND_JOBRESUME);
		}

		/// <summary>
		/// Builds the command from the selected row: panel type from column 0, job ID parsed back
		/// from the column 7 text (written by ID.ToString, so Convert.ToInt32 reads it back), DB
		/// name from column 10, and cookie 0. It repeats the single-selection check, so the rule
		/// holds for any caller.
		/// </summary>
		void SendUICommand(int commandType)
		{
			if(lvJobQueue.SelectedItems.Count != 1)
			{
                MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_PLEASE_SELECT_JOB"), E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MSG_NOTHING_SELECTED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			UICommand uiCmd = new UICommand();
			uiCmd.CommandType = commandType;
			if(lvJobQueue.SelectedItems.Count > 0)
			{
				ListViewItem lvItem = lvJobQueue.SelectedItems[0];
				uiCmd.Cookie = 0;
                uiCmd.DBName = lvItem.SubItems[10].Text;
				uiCmd.JobID = Convert.ToInt32(lvItem.SubItems[7].Text);
				uiCmd.PanelType = lvItem.Text;
			}
			//Clear
			try
			{
				// Receives with a 10-tick (1 microsecond) timeout to take any earlier, unread
				// command off the channel before sending; whatever it returns or throws is
				// discarded.
				cmdChannel.Receive(new TimeSpan(10));
			}
			catch{}
			// Exceptions from Send are not caught here and reach the menu handler that called this
			// method.
			cmdChannel.Send(uiCmd);
		}

		/// <summary>
		/// The tray items Options and About reuse the File and Help handlers.
		/// </summary>
		private void mnuOptions_Click(object sender, System.EventArgs e)
		{
			mnuFileOptions_Click(sender, e);
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			mnuHelpAbout_Click(sender, e);
		}

        private static int WM_QUERYENDSESSION = 0x0011; 
        protected override void WndProc(ref Message m)
        {
            // Windows sends WM_QUERYENDSESSION at logoff or shutdown. Setting the flag here makes
            // the Closing that follows end the form and its threads instead of cancelling the
            // close to hide the window.
            if (m.Msg == WM_QUERYENDSESSION)
            {
                bAllowClose = true;
            }
            base.WndProc(ref m);
        }

		private void mnuFileStart_Click(object sender, System.EventArgs e)
		{
			btnStart_Click(sender, e);
		}

		private void mnuFileStop_Click(object sender, System.EventArgs e)
		{
			btnStop_Click(sender, e);
		}

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the overview topic in the help file named by HelpManager.
            ShowHTMLHelp("JobServer/Jobsrvr_Overview.htm");
        }

        /// <summary>
        /// Only FileNotFoundException is caught and shown; any other exception from the help call
        /// goes back to the click handler.
        /// </summary>
        private void ShowHTMLHelp(string HelpID)
        {
            try
            {
                EDUIHelp.HelpManager objHC = new EDUIHelp.HelpManager();

                Help.ShowHelp(this, objHC.UIFileName, HelpID);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                MessageBox.Show(ex.Message, E3JobRes.ResourceStrings.LoadString("MSG_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
	}
}
