using System;

namespace CommonObjects
{
    /// <summary>
    /// One modem definition of the modem lists (Modems.xml, UserDefinedModems.xml).
    /// </summary>
    [Serializable]
    public class Modem
    {
        public Modem()
        {
        }

        public string Name = String.Empty;
        public string ModemInitString = String.Empty;
        /// <summary>
        /// Expected replies to the init string, separated by ';'.
        /// </summary>
        public string ModemResponseString = String.Empty;
        public string DialSuffix = String.Empty;
        public int PauseBetweenCall;
        public int Preamble;
        public int RHRDuration;
        /// <summary>
        /// 0 means the SerialPortSettings default.
        /// </summary>
        public int DefaultBaudRate;

        /// <summary>
        /// The name, as the modem lists show it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
