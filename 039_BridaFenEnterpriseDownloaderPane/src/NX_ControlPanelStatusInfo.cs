/*
 * Holds the trouble flags and last action result for an NX control panel, each exposed as a
 * property backed by a protected field. The constructor starts all eleven flags false and
 * ActionResult at -1. No setter derives one flag from another, so AnyFaultConditions, which has no
 * setter, stays false within this class however the other flags are set.
 */
namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
    #region CONTROL PANEL STATUS INFORMATION
    /// <summary>
    /// NX Control Panel Status Information.
    /// </summary>
    public class NX_ControlPanelStatusInfo : INXControlPanelStatus
    {
        /// <summary>
        /// Compared with the compound-module status, this adds phone, ground, auxiliary
        /// communication, communication failure and set-time flags. It uses ACPowerOff in place of
        /// ACPowerTrouble and has no Trouble flag.
        /// </summary>
        protected bool m_AnyFaultConditions;
        protected bool m_LowBattery;
        protected bool m_BoxTamper;
        protected bool m_SirenFault;
        protected bool m_PhoneTrouble;
        protected bool m_GroundFault;
        protected bool m_AuxCommFail;
        protected bool m_OverCurrent;
        protected bool m_FailToComm;
        protected bool m_SetTime;
        protected bool m_ACPowerOff;
        protected int m_ActionResult;

        public NX_ControlPanelStatusInfo()
        {
            m_AnyFaultConditions = false;
            m_LowBattery = false;
            m_BoxTamper = false;
            m_SirenFault = false;
            m_PhoneTrouble = false;
            m_GroundFault = false;
            m_AuxCommFail = false;
            m_OverCurrent = false;
            m_FailToComm = false;
            m_SetTime = false;
            m_ACPowerOff = false;
            // ActionResult reads -1 until a caller assigns a value.
            m_ActionResult = -1;
        }


        /// <summary>
        /// Read-only; none of the ten settable flags feeds into it.
        /// </summary>
        public bool AnyFaultConditions
        {
            get { return m_AnyFaultConditions; }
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

        public bool BoxTamper
        {
            get { return m_BoxTamper; }
            set { m_BoxTamper = value; }
        }

        public bool SirenFault
        {
            get { return m_SirenFault; }
            set { m_SirenFault = value; }
        }

        public bool PhoneTrouble
        {
            get { return m_PhoneTrouble; }
            set { m_PhoneTrouble = value; }
        }

        public bool GroundFault
        {
            get { return m_GroundFault; }
            set { m_GroundFault = value; }
        }

        public bool AuxCommFail
        {
            get { return m_AuxCommFail; }
            set { m_AuxCommFail = value; }
        }

        public bool OverCurrent
        {
            get { return m_OverCurrent; }
            set { m_OverCurrent = value; }
        }

        public bool FailToComm
        {
            get { return m_FailToComm; }
            set { m_FailToComm = value; }
        }

        /// <summary>
        /// Like the other flags, assigning it only stores the boolean; nothing here acts on it.
        /// </summary>
        public bool SetTime
        {
            get { return m_SetTime; }
            set { m_SetTime = value; }
        }

        public bool ACPowerOff
        {
            get { return m_ACPowerOff; }
            set { m_ACPowerOff = value; }
        }
    }
    #endregion
}
