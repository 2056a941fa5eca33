/*
 * Holds preference values as plain properties with no validation. Until something is set, they
 * keep the type defaults: 0 for the numbers, null for the text, and false for the flags.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPreference : IPreferences
    {
        private int m_HistorySpan;
        private string m_DBVersion;
        private bool m_LateToTest, m_CheckFireSensor;
        private int m_PhoneTestFrequency;


        #region IPreferences Members

        public int HistorySpan
        {
            get
            {
                return m_HistorySpan;
            }
            set
            {
                m_HistorySpan = value;
            }
        }

        /// <summary>
        /// CXmlJobDetails.GetXmlJobDetailsDocument writes the DBVersion read from
        /// __UIWorkFlow.Instance.Preferences into the JobDetails root attribute, so an unset
        /// version produces an empty attribute there.
        /// </summary>
        public string DBVersion
        {
            get
            {
                return m_DBVersion;
            }
            set
            {
                m_DBVersion = value;
            }
        }

        public bool LateToTest
        {
            get
            {
                return m_LateToTest;
            }
            set
            {
                m_LateToTest = value;
            }
        }

        public bool CheckFireSensor
        {
            get
            {
                return m_CheckFireSensor;
            }
            set
            {
                m_CheckFireSensor = value;
            }
        }

        public int PhoneTestFrequency
        {
            get
            {
                return m_PhoneTestFrequency;
            }
            set
            {
                m_PhoneTestFrequency = value;
            }
        }
        #endregion
    }
}
