/*
 * Holds the fault flags and last action result reported for a compound module, as plain settable
 * booleans and an integer. The constructor starts every flag false and ActionResult at -1.
 * AnyFaultConditions has no setter, so within this class it keeps its starting false while the
 * other flags change independently.
 */
namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
    #region COMPOUND KEYPAD STATUS INFORMATION
    /// <summary>
    /// NX Compound Module Status Information.
    /// </summary>
    public class NX_CompoundModuleStatusInfo : INXModuleStatus
    {
        /// <summary>
        /// The fields are protected, so apart from the constructor only a derived class can change
        /// m_AnyFaultConditions.
        /// </summary>
        protected bool m_AnyFaultConditions;
        protected bool m_LowBattery;
        protected bool m_BoxTamper;
        protected bool m_SirenFault;
        protected bool m_OverCurrent;
        protected bool m_ACPowerTrouble;
        protected bool m_Trouble;
        protected int m_ActionResult;

        public NX_CompoundModuleStatusInfo()
        {
            m_AnyFaultConditions = false;
            m_LowBattery = false;
            m_BoxTamper = false;
            m_SirenFault = false;
            m_OverCurrent = false;
            m_ACPowerTrouble = false;
            m_Trouble = false;
            // ActionResult reports -1 until a caller assigns a value.
            m_ActionResult = -1;
        }


        /// <summary>
        /// Read-only; setting LowBattery, BoxTamper or any other flag does not update it.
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

        public bool OverCurrent
        {
            get { return m_OverCurrent; }
            set { m_OverCurrent = value; }
        }

        public bool Trouble
        {
            get { return m_Trouble; }
            set { m_Trouble = value; }
        }

        public bool ACPowerTrouble
        {
            get { return m_ACPowerTrouble; }
            set { m_ACPowerTrouble = value; }
        }
    }
    #endregion
}
