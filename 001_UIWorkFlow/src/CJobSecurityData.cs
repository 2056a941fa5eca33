/*
 * Holds one property value for a job in typed slots (bool, date, float, int and string), plus a
 * data type number and the property's string ID. Each property simply stores its field. Nothing
 * here ties DataTypeID to which slot is filled, so readers must choose the slot themselves.
 */
using System;

using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobSecurityData : IJobSecurityData
    {
        private bool m_BoolValue;
        private int m_DataTypeID;
        /// <summary>
        /// Reads as DateTime.MinValue until a date is assigned.
        /// </summary>
        private DateTime m_DateVal;
        private float m_FloatVal;
        /// <summary>
        /// Shared by IntValue and TinyIntValue, so writing either one changes what both return.
        /// </summary>
        private int m_IntVal;
        private string m_StringVal;
        private string m_PropertyID;

        public bool BoolValue
        {
            get
            {
                return m_BoolValue;
            }
            set
            {
                m_BoolValue = value;
            }
        }

        public int DataTypeID
        {
            get
            {
                return m_DataTypeID;
            }
            set
            {
                m_DataTypeID = value;
            }
        }

        public DateTime DateValue
        {
            get
            {
                return m_DateVal;
            }
            set
            {
                m_DateVal = value;
            }
        }

        public float FloatValue
        {
            get
            {
                return m_FloatVal;
            }
            set
            {
                m_FloatVal = value;
            }
        }

        public int IntValue
        {
            get
            {
                return m_IntVal;
            }
            set
            {
                m_IntVal = value;
            }
        }

        public string PropertyStringID
        {
            get
            {
                return m_PropertyID;
            }
            set
            {
                m_PropertyID = value;
            }
        }

        public string StringValue
        {
            get
            {
                return m_StringVal;
            }
            set
            {
                m_StringVal = value;
            }
        }

        /// <summary>
        /// The value is not narrowed to any smaller range; setting 300 here stores 300, and
        /// IntValue then reads 300 too.
        /// </summary>
        public int TinyIntValue
        {
            get
            {
                return  m_IntVal;
            }
            set
            {
                m_IntVal = value;
            }
        }
    }
}
