/*
 * Reads a tSupportedVersion's PanelVersion and MinRevision strings into bytes once, at
 * construction, and exposes them read-only.
 */
using System;

namespace DeviceMap
{
    public class SupportedVersion
    {
        #region Data Members

        private Byte panelVer;
        private Byte minRev;

        #endregion Data Members

        #region Constructors

        public SupportedVersion(tSupportedVersion version)
        {
            this.panelVer = SmartConvertToByte(version.PanelVersion);
            this.minRev = SmartConvertToByte(version.MinRevision);
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// "0x1A" or "0X1A" gives 26 through base-16 parsing, and "26" gives 26 as decimal. Values
        /// above 255 throw OverflowException, and a null string throws at ToLower.
        /// </summary>
        private Byte SmartConvertToByte(string str)
        {
            if (str.ToLower().StartsWith("0x"))
            {
                return Convert.ToByte(str, 16);
            }
            return Convert.ToByte(str);
        }

        #endregion Private Methods

        #region Properties

        public Byte PanelVersion
        {
            get { return this.panelVer; }
        }
        public Byte MinRevision
        {
            get { return this.minRev; }
        }

        #endregion Properties
    }
}
