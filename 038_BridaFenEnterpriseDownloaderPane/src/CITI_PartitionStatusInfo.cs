/*
 * Holds one partition's status flags, its last-user byte and an action result, and is keyed by
 * Index when stored in a BRIVIREN_PartitionStatusList. Every flag has a plain getter and setter.
 * AnyFaultConditions folds five of the flags into one answer, and the list's own
 * AnyFaultConditions ORs that answer over all partitions.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    /// <summary>
    /// partition event info object
    /// </summary>
    public class CITI_PartitionStatusInfo
    {

        /// <summary>
        /// Index must be unique within an BRIVIREN_PartitionStatusList, because it is the key there.
        /// </summary>
        public CITI_PartitionStatusInfo(int Index)
        {
			// Starts with every flag false, last user 0 and ActionResult -1, the same starting
			// result as BRIVIREN_PartitionStatusList.
			m_Armed= false;
			m_Instant= false;
			m_Ready= false;
			m_ExitError= false;
			m_KeypadSounder= false;
			m_Fire= false;
			m_FireTrouble= false;
			m_ExitDelay= false;
			m_EntryDelay= false;
			m_EntryGuard= false;
			m_Chime= false;
			m_RecentClose= false;
			m_Alarm= false;
			m_AudibleAlarm= false;
			m_LastUser = Convert.ToByte(0);
			m_Index = Index;
			m_ActionResult = -1;
		}

        /// <summary>
        /// Read-only after construction, so the key a BRIVIREN_PartitionStatusList derives from it
        /// through GetKeyForItem cannot change while the item is stored.
        /// </summary>
        public int Index
        {
            get
            {
                return m_Index;
            }
        }

        /// <summary>
        /// Plain stored value, -1 until a caller sets it.
        /// </summary>
        public int ActionResult
        {
            get
            {
                return m_ActionResult;
            }
            set
            {
                m_ActionResult = value;
            }
        }

		/// <summary>
		///  Checks public property values for return true if any are set
		/// </summary>
		public bool AnyFaultConditions
		{
			// Only Alarm, AudibleAlarm, ExitError, Fire and FireTrouble count. A partition with
			// just Fire set reports true, while one with only KeypadSounder, Armed or EntryDelay
			// set reports false.
			get
			{
				return (this.Alarm || this.AudibleAlarm || this.ExitError || this.Fire || this.FireTrouble);
			}
		}


	#region	 Event Propertys
        public bool Armed
        {
            get { return m_Armed; }
            set { m_Armed = value; }
		}
        public bool Instant
        {
            get { return m_Instant; }
            set { m_Instant = value; }
		}
        public bool Ready
        {
            get { return m_Ready; }
            set { m_Ready = value; }
		}
        public bool ExitError
        {
            get { return m_ExitError; }
            set { m_ExitError = value; }
		}
        public bool KeypadSounder
        {
            get { return m_KeypadSounder; }
            set { m_KeypadSounder = value; }
		}
        public bool Fire
        {
            get { return m_Fire; }
            set { m_Fire = value; }
		}
        public bool FireTrouble
        {
            get { return m_FireTrouble; }
            set { m_FireTrouble = value; }
		}
        public bool EntryDelay
        {
            get { return m_EntryDelay; }
            set { m_EntryDelay = value; }
		}
        public bool ExitDelay
        {
            get { return m_ExitDelay; }
            set { m_ExitDelay = value; }
		}
        public bool EntryGuard
        {
            get { return m_EntryGuard; }
            set { m_EntryGuard = value; }
		}
        public bool Chime
        {
            get { return m_Chime; }
            set { m_Chime = value; }
		}
        public bool RecentClose
        {
            get { return m_RecentClose; }
            set { m_RecentClose = value; }
		}
        public bool Alarm
        {
            get { return m_Alarm; }
            set { m_Alarm = value; }
		}
        public bool AudibleAlarm
        {
            get { return m_AudibleAlarm; }
            set { m_AudibleAlarm = value; }
		}
        /// <summary>
        /// Stored as a byte, so values are limited to 0–255.
        /// </summary>
        public byte LastUser
        {
            get { return m_LastUser; }
            set { m_LastUser = value; }		
		}
     #endregion
	// Data value placeholders
        protected bool m_Armed;
        protected bool m_Instant;
        protected bool m_Ready;
        protected bool m_ExitError;
        protected bool m_KeypadSounder;
        protected bool m_Fire;
        protected bool m_FireTrouble;
        protected bool m_ExitDelay;
        protected bool m_EntryDelay;
        protected bool m_EntryGuard;
        protected bool m_Chime;
        protected bool m_RecentClose;
        protected bool m_Alarm;
        protected bool m_AudibleAlarm;
        /// <summary>
        /// Set only by the constructor, since Index has no setter.
        /// </summary>
        protected int m_Index;
        protected byte m_LastUser;
        protected int m_ActionResult;
	}
}
