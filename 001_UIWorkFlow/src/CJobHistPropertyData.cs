/*
 * Plain data holder for one property value recorded in a job's history. It keeps the value as an
 * untyped object, the commit time as text, the job type number, a primary key, and the property's
 * string ID and name. Every property reads and writes its field directly with no checks, so nulls
 * and any numbers pass through unchanged.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobHistPropertyData : IJobHistPropData
    {
        /// <summary>
        /// Typed as object so values of any data type fit here; readers must cast the value
        /// themselves.
        /// </summary>
        private object m_oHistoryValue;
        private string m_sJobCommTime;
        private int m_iJobTypeID;
        private int m_iPKID;
        private string m_sPropStringID;
        private string m_sPropName;

        public object HistoryValue
        {
            get
            {
                return m_oHistoryValue;
            }
            set
            {
                m_oHistoryValue = value;
            }
        }

        public string JobCommTime
        {
            get
            {
                return m_sJobCommTime;
            }
            set
            {
                m_sJobCommTime = value;
            }
        }

        public int JobTypeID
        {
            get
            {
                return m_iJobTypeID;
            }
            set
            {
                m_iJobTypeID = value;
            }
        }

        /// <summary>
        /// CJobHistPropertiesData derives each record's key from this value.
        /// </summary>
        public int PKID
        {
            get
            {
                return m_iPKID;
            }
            set
            {
                m_iPKID = value;
            }
        }

        public string PropertyStringID
        {
            get
            {
                return m_sPropStringID;
            }
            set
            {
                m_sPropStringID = value;
            }
        }

        public string PropName
        {
            get
            {
                return m_sPropName;
            }
            set
            {
                m_sPropName = value;
            }
        }
    }
}
