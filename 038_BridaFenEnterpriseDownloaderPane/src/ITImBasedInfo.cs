/*
 * Holds status snapshots for a panel: one object of system-wide boolean flags, and one flag set
 * per zone, with the zones gathered in a collection keyed by zone index. Every object starts with
 * all flags false and ActionResult at -1, and callers fill in the flags afterwards through the
 * setters. Each type offers AnyFaultConditions, which ORs a chosen subset of its flags. The zone
 * list's version returns true as soon as any zone it contains reports a fault.
 */
using System;
using System.Linq;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    using System.Collections.ObjectModel;

    public class BRIVIREN_SystemStatusInfo
    {
        protected bool m_LowBattery;
        protected bool m_EnclosureTamper;
        protected bool m_Siren1Fail;
        protected bool m_PhoneLineCut;
        protected bool m_LineSeizure;
        protected bool m_DownloadInSession;
        protected bool m_ListenInActive;
        protected bool m_FailToComm;
        protected bool m_LossOfTime;
        protected bool m_Siren2Fail;
        protected bool m_ACFail;
        protected bool m_ProgramMode;
        protected bool m_SirenOn;
        protected bool m_FireSirenOn;
        protected bool m_SensorWalkTestMode;
        protected bool m_RFInterference;
        protected bool m_CoverOpen;
        /// <summary>
        /// Starts at -1 in the constructor and is otherwise only read and written through the
        /// ActionResult property.
        /// </summary>
        protected int m_ActionResult;

        public BRIVIREN_SystemStatusInfo()
        {
            m_LowBattery = false;
            m_EnclosureTamper = false;
            m_Siren1Fail = false;
            m_Siren2Fail = false;
            m_PhoneLineCut = false;
            m_LineSeizure = false;
            m_DownloadInSession = false;
            m_ListenInActive = false;
            m_FailToComm = false;
            m_LossOfTime = false;
            m_ProgramMode = false;
            m_SirenOn = false;
            m_FireSirenOn = false;
            m_SensorWalkTestMode = false;
            m_RFInterference = false;
            m_CoverOpen = false;
            m_ACFail = false;
            m_ActionResult = -1;
        }

        /// <summary>
        /// ORs 14 of the 17 flags. DownloadInSession, ProgramMode and SensorWalkTestMode are left
        /// out, so an object with only ProgramMode true returns false. A new flag is not counted
        /// here unless it is added to this expression.
        /// </summary>
        public bool AnyFaultConditions
        {
            get
            {
                return ACFail || CoverOpen || EnclosureTamper || FailToComm || FireSirenOn || LineSeizure ||
                       ListenInActive || LossOfTime || LowBattery || PhoneLineCut || RFInterference || Siren1Fail ||
                       Siren2Fail || SirenOn;
            }
        }

        public int ActionResult
        {
            get { return m_ActionResult; }
            set { m_ActionResult = value; }
        }
        public bool LowBattery
        {
            get { return m_LowBattery; }
            set { m_LowBattery = value; }
        }

        public bool EnclosureTamper
        {
            get { return m_EnclosureTamper; }
            set { m_EnclosureTamper = value; }
        }

        public bool Siren1Fail
        {
            get { return m_Siren1Fail; }
            set { m_Siren1Fail = value; }
        }

        public bool Siren2Fail
        {
            get { return m_Siren2Fail; }
            set { m_Siren2Fail = value; }
        }

        public bool PhoneLineCut
        {
            get { return m_PhoneLineCut; }
            set { m_PhoneLineCut = value; }
        }

        public bool LineSeizure
        {
            get { return m_LineSeizure; }
            set { m_LineSeizure = value; }
        }

        public bool DownloadInSession
        {
            get { return m_DownloadInSession; }
            set { m_DownloadInSession = value; }
        }

        public bool ListenInActive
        {
            get { return m_ListenInActive; }
            set { m_ListenInActive = value; }
        }

        public bool FailToComm
        {
            get { return m_FailToComm; }
            set { m_FailToComm = value; }
        }

        public bool LossOfTime
        {
            get { return m_LossOfTime; }
            set { m_LossOfTime = value; }
        }

        public bool ACFail
        {
            get { return m_ACFail; }
            set { m_ACFail = value; }
        }

        public bool ProgramMode
        {
            get { return m_ProgramMode; }
            set { m_ProgramMode = value; }
        }

        public bool SirenOn
        {
            get { return m_SirenOn; }
            set { m_SirenOn = value; }
        }

        public bool FireSirenOn
        {
            get { return m_FireSirenOn; }
            set { m_FireSirenOn = value; }
        }

        public bool SensorWalkTestMode
        {
            get { return m_SensorWalkTestMode; }
            set { m_SensorWalkTestMode = value; }
        }

        public bool RFInterference
        {
            get { return m_RFInterference; }
            set { m_RFInterference = value; }
        }

        public bool CoverOpen
        {
            get { return m_CoverOpen; }
            set { m_CoverOpen = value; }
        }
    }

    /// <summary>
    /// Each zone is keyed by its Index. Adding a second zone with an Index already present throws
    /// ArgumentException. Because the key type is int, list[n] resolves to the key indexer and
    /// looks up the zone whose Index is n, not the nth item. For example, a list holding zones 5
    /// and 9 gives zone 9 for list[9] and throws KeyNotFoundException for list[1].
    /// </summary>
    public class BRIVIREN_ZoneStatusList : KeyedCollection<int, CITI_ZoneStatusInfo>
    {
        /// <summary>
        /// Starts at -1 and is only exposed through ActionResult. Zones keep their own separate
        /// ActionResult values.
        /// </summary>
        protected int m_ActionResult;

        public BRIVIREN_ZoneStatusList()
        {
            m_ActionResult = -1;
        }

        public bool AnyFaultConditions
        {
            get
            {
                // Stops at the first zone with a fault. An empty list falls through and returns
                // false.
                foreach (var i in this)
                {
                    if (i.AnyFaultConditions)
                    {
                        return (true);
                    }
                }

                return (false);
            }
        }

        public int ActionResult
        {
            get { return m_ActionResult; }
            set { m_ActionResult = value; }
        }

        /// <summary>
        /// The key comes from the read-only Index, so it cannot drift from the item after
        /// insertion. A null item cannot be added, because Index is read on it here.
        /// </summary>
        protected override int GetKeyForItem(CITI_ZoneStatusInfo zoneInfo)
        {
            return (zoneInfo.Index);
        }
    }

    public class CITI_ZoneStatusInfo
    {
        protected bool m_NotRestored;
        protected bool m_Bypassed;
        protected bool m_Tamper;
        protected bool m_LowBattery;
        protected bool m_Lost;
        protected bool m_InAlarm;
        protected bool m_PastAlarm;
        protected bool m_IsFireZone;
        protected int m_Index;
        protected int m_ActionResult;

        /// <summary>
        /// PastAlarm and IsFireZone are not assigned here, but as bool fields they still start
        /// false. The Index passed in becomes the zone's permanent key in the zone list.
        /// </summary>
        public CITI_ZoneStatusInfo(int Index)
        {
            m_NotRestored = false;
            m_Bypassed = false;
            m_Tamper = false;
            m_LowBattery = false;
            m_Lost = false;
            m_InAlarm = false;
            m_Index = Index;
            m_ActionResult = -1;
        }

        /// <summary>
        /// Has no setter, so a zone's key stays fixed while it sits in the keyed list.
        /// </summary>
        public int Index
        {
            get { return m_Index; }
        }

        public int ActionResult
        {
            get { return m_ActionResult; }
            set { m_ActionResult = value; }
        }

        /// <summary>
        /// Counts six flags and leaves out PastAlarm and IsFireZone. A zone with only PastAlarm set
        /// reports no fault, and so does a zone list made up of such zones.
        /// </summary>
        public bool AnyFaultConditions
        {
            get { return NotRestored || Bypassed || Tamper || LowBattery || Lost || InAlarm; }
        }

        public bool NotRestored
        {
            get { return m_NotRestored; }
            set { m_NotRestored = value; }
        }

        public bool Bypassed
        {
            get { return m_Bypassed; }
            set { m_Bypassed = value; }
        }

        public bool Tamper
        {
            get { return m_Tamper; }
            set { m_Tamper = value; }
        }

        public bool LowBattery
        {
            get { return m_LowBattery; }
            set { m_LowBattery = value; }
        }

        public bool Lost
        {
            get { return m_Lost; }
            set { m_Lost = value; }
        }

        public bool InAlarm
        {
            get { return m_InAlarm; }
            set { m_InAlarm = value; }
        }

        /// <summary>
        /// Kept and set like the other flags, but AnyFaultConditions ignores it.
        /// </summary>
        public bool PastAlarm
        {
            get { return m_PastAlarm; }
            set { m_PastAlarm = value; }
        }

        /// <summary>
        /// Records whether the zone is a fire zone. It is not a fault, so the fault check never
        /// reads it.
        /// </summary>
        public bool IsFireZone
        {
            get { return m_IsFireZone; }
            set { m_IsFireZone = value; }
        }
    }
}
