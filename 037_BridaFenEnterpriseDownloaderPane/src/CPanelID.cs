/*
 * Holds a panel's identity: account number, extension, serial number and type. Null account values
 * are stored as empty strings, and Init gives a default type, so these getters never return null.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Panels
{
    public class CPanelID : IPanelID
    {
        protected string m_AccountNumber;
        protected string m_AccountExtension;
        protected IPanelTypeInfo m_Type;

        public CPanelID()
        {
            Init();
        }

        protected void
        Init()
        {
            m_AccountNumber = "";
            m_AccountExtension = "";
            m_Type = new CPanelTypeInfo();
        }

        public string AccountNumber
        {
            get { return m_AccountNumber; }
            // SerialNumber has no such guard and starts as null.
            set { m_AccountNumber = value == null ? "" : value; }
        }

        public string AccountExtension
        {
            get { return m_AccountExtension; }
            set { m_AccountExtension = value == null ? "" : value; }
        }

        public string SerialNumber
        {
            get;
            set;
        }

        public IPanelTypeInfo Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                // The getter then returns this new object, not the instance that was assigned.
                m_Type = new CPanelTypeInfo(value);
            }
        }
    }
}
