/*
 * Keeps a keyed set of communicators built from the saved server settings and passes their
 * info-change events on to one UI callback. Init fills in missing GUIDs and replaces duplicate
 * ones in the settings, saves the settings if anything changed, then adds one communicator per
 * setting and initializes each on its own thread. Later calls add communicators by GUID from the
 * settings or from an accepted TCP or SSL connection, remove them, or reinitialize one after its
 * settings change. The redial count read in Init is shared state, applied whenever a communicator
 * is initialized from settings.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using CommonObjects;
using DeviceMap;
using DeviceMap.Loader;
using BridaFen.Enterprise.Downloader.Communications;
using System.Net.Sockets;
using System.Net.Security;

namespace E4CommServer
{   
    /// <summary>
    /// Items are reached both by index and by GUID key through the base collection, and lock (this)
    /// guards the adds and removes made after start-up.
    /// </summary>
    public class CommunicatorPool : Communicators
    {
        /// <summary>
        /// The pool hands this single loader instance to every communicator it creates.
        /// </summary>
        private CDeviceMapLoader m_DeviceMapLoader = new CDeviceMapLoader();
        /// <summary>
        /// Stays 1 until Init reads the settings or ChangeAutoRedial runs, and communicators
        /// initialized from settings copy the current value.
        /// </summary>
        int m_nRedialAttempts = 1; // <AutoRedial> - redial attempts

        private string m_SetSource;

        public event OnSendUIMessageDelegate OnSendUIMessage;

        #region Constructor

        public CommunicatorPool(OnSendUIMessageDelegate sendUIMessage)
        {
            // The UI delegate fires whenever any communicator reports an info change, and also
            // after a delete or a change.
            OnSendUIMessage += sendUIMessage;
        }

        #endregion

        #region Init/Destroy

        /// <summary>
        /// Returns true even when no settings are found, and in that case no communicators are
        /// created.
        /// </summary>
        public bool Init(string sSetSource)
        {
            CommServerSettings settings = CommServerSettings.GetSettings();
            m_SetSource = sSetSource;

            bool bSaveSettings = false;
            if (settings != null)
            {
                m_nRedialAttempts = settings.RedialAttempts;

                // ensure each communicator's guid filled in and unique
                for (int i = 0; i < settings.Communicators.Count; i++)
                {
                    if (String.IsNullOrEmpty(settings.Communicators[i].Guid))
                    {
                        settings.Communicators[i].Guid = Guid.NewGuid().ToString().ToUpper();
                        bSaveSettings = true;
                    }
                    // Compares this entry's GUID with every other entry, ignoring case, and gives
                    // the other entry a new GUID on a match, so entry i keeps its own. For
                    // example, with "ab" and "AB" and i=0, entry 1 gets a new GUID and no match is
                    // left at i=1. Unique keys are required because the keyed base collection
                    // rejects a duplicate key on Add.
                    for (int j = 0; j < settings.Communicators.Count; j++)
                    {
                        if(i != j && !String.IsNullOrEmpty(settings.Communicators[j].Guid) && settings.Communicators[i].Guid.ToUpper() == settings.Communicators[j].Guid.ToUpper())
                        {
                            settings.Communicators[j].Guid = Guid.NewGuid().ToString().ToUpper();
                            bSaveSettings = true;
                        }
                    }
                }

                // Settings are written back only when a GUID was generated, so an unchanged list
                // is not rewritten.
                if (bSaveSettings)
                {
                    CommServerSettings.SaveSettings(settings);
                }
                CreateCommunicators(sSetSource, settings.Communicators);
            }
            StartThreads();
            return true;
        }

        bool CreateCommunicators(string sSetSource, CommunicatorSettings communicators)
        {
            // create and run all related communicators/threads
            for (int i = 0; i < communicators.Count; i++)
            {
                Communicator communicator = new Communicator(m_DeviceMapLoader, communicators[i].Guid);
                communicator.OnCommunicatorInfoChanged += new OnCommunicatorInfoChangedDelegate(Communicator_OnCommunicatorInfoChanged);
                // The communicator is added before its thread starts, because InitCommunicator
                // finds it in this collection by GUID.
                this.Add(communicator);
                Trace.WriteLine("Starting Communicator " + i);
                // Initialize is a lengthy process. We force it here because we need a running list of communicators on start up
                // for the listview which is accessed later in the other threads. 
                Thread thread = new Thread(new ParameterizedThreadStart(InitCommunicator));
                thread.Name = "Init_" + communicator.Name + ":" + communicators[i].SessionSettings.Port + ":" + communicators[i].Guid;
                thread.Start(new object[] { i, communicators[i] });
                Trace.WriteLine("Started Communicator " + i);
            }
            return true;
        }

        private void InitCommunicator(object param)
        {
            // The index is used only for trace output, and the setting supplies the GUID used for
            // the lookup.
            int i = (int)((object[])param)[0];
            CommunicatorSetting communicatorSetting = (CommunicatorSetting)((object[])param)[1];
            // The lookup succeeds because CreateCommunicators adds the item before starting this
            // thread.
            Communicator communicator = (Communicator)this[communicatorSetting.Guid];
            Trace.WriteLine("Initializing Communicator " + i);
            // AutoRedial is set before Initialize so the pool's redial count is in place when
            // initialization runs.
            communicator.AutoRedial = this.m_nRedialAttempts;
            communicator.Initialize(m_SetSource, communicatorSetting, null);
            Trace.WriteLine("Initialized Communicator " + i);
        }

        void StartThreads()
        {
        }

        public void Destroy()
        {
            // clean up
            // close all the communicator threads
            for (int i = 0; i < Count; i++)
            {
                // Disposes each communicator but leaves it in the collection.
                this[i].Dispose();
            }
        }

        void Communicator_OnCommunicatorInfoChanged()
        {
            // The null check covers the case where no UI handler is subscribed.
            if (this.OnSendUIMessage != null)
            {
                OnSendUIMessage();
            }
        }

        #endregion


        #region Communicator Settings

        public void DeleteCommunicator(string guid)
        {
            if (!Contains(guid))
                return;
            Communicator communicator = (Communicator)this[guid];
            // The communicator is removed under the lock, then unsubscribed and disposed outside
            // it, so after the unsubscribe its events no longer reach the UI.
            lock (this) Remove(communicator);
            communicator.OnCommunicatorInfoChanged -= new OnCommunicatorInfoChangedDelegate(Communicator_OnCommunicatorInfoChanged);
            communicator.Dispose();
            communicator = null;

            OnSendUIMessage();
        }

        /// <summary>
        /// Looks up the GUID in freshly loaded settings, and if no entry matches, nothing is added.
        /// Initialize runs on the caller's thread, unlike at start-up.
        /// </summary>
        public void AddCommunicator(string guid)
        {
            CommServerSettings settings = CommServerSettings.GetSettings();
            for (int i = 0; i < settings.Communicators.Count; i++)
            {
                if (settings.Communicators[i].Guid == guid)
                {
                    Communicator communicator = new Communicator(m_DeviceMapLoader, settings.Communicators[i].Guid);
                    communicator.OnCommunicatorInfoChanged += new OnCommunicatorInfoChangedDelegate(Communicator_OnCommunicatorInfoChanged);
                    communicator.AutoRedial = m_nRedialAttempts;
                    lock (this) this.Add(communicator);
                    communicator.Initialize(m_SetSource, settings.Communicators[i], null);
                    break;
                }
            }
        }

        public void AddCommunicatorTCP(CommunicatorSetting communicatorSetting, TcpClient client)
        {
            Communicator communicator = new Communicator(m_DeviceMapLoader, communicatorSetting.Guid);
            communicator.OnCommunicatorInfoChanged += new OnCommunicatorInfoChangedDelegate(Communicator_OnCommunicatorInfoChanged);
            lock (this) this.Add(communicator);
            // The accepted TCP client is passed as the only element of the extra-argument array.
            communicator.Initialize(m_SetSource, communicatorSetting, new object[] { client });
        }

        public void AddCommunicatorSSL(CommunicatorSetting communicatorSetting, SslStream ssl, TcpClient client)
        {
            Communicator communicator = new Communicator(m_DeviceMapLoader, communicatorSetting.Guid);
            communicator.OnCommunicatorInfoChanged += new OnCommunicatorInfoChangedDelegate(Communicator_OnCommunicatorInfoChanged);
            lock (this) this.Add(communicator);
            // Extra arguments are ordered with the SSL stream first and then the underlying TCP
            // client.
            communicator.Initialize(m_SetSource, communicatorSetting, new object[] { ssl,client });
        }


        /// <summary>
        /// Reloads the settings to get the current entry for this GUID, then reinitializes the
        /// matching communicator.
        /// </summary>
        public void ChangeCommunicator(string guid)
        {
            CommServerSettings settings = CommServerSettings.GetSettings();
            CommunicatorSetting communicatorSetting = null;
            for (int i = 0; i < settings.Communicators.Count; i++)
            {
                if (settings.Communicators[i].Guid == guid)
                {
                    communicatorSetting = settings.Communicators[i];
                    break;
                }
            }
            for (int i = 0; i < Count; i++)
            {
                if (this[i].CommunicatorInfo.Guid == guid)
                {
                    // Only the four idle states allow reconfiguration. In any other state the
                    // communicator keeps running and only the UI is notified.
                    Communicator communicator = (Communicator)this[i];
                    // Do not allow change of COM state if the communicator is currently in the middle of job processing
                    if (communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.READY ||
                        communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.UNSET ||
                        communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.PORT_CLOSED ||
                        communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.PORT_OPEN)
                    {
                        // Logging off and closing the port come before Initialize, so
                        // reinitialization starts from a closed port.
                        communicator.LogOffJobServer();

                        // Take the job processor offline and close the communicator
                        communicator.PortOpen = false;

                        // Re-configure (and initialize) the communicator
                        communicator.AutoRedial = m_nRedialAttempts;
                        communicator.Initialize(m_SetSource, communicatorSetting, null);

                    }
                    OnSendUIMessage();
                    return;
                }
            }
        }

        /// <summary>
        /// Stores the count for communicators created later and pushes it to every current one.
        /// </summary>
        public void ChangeAutoRedial(int nAutoRedial)
        {
            this.m_nRedialAttempts = nAutoRedial;

            foreach (ICommunicator communicator in this)
            {
                ((Communicator)communicator).AutoRedial = nAutoRedial;
            }
        }

        #endregion

    }
}
