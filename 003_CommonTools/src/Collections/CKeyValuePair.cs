/*
 * Holds one string key and an object value. The parameterless constructor leaves both null, and
 * the setters can replace either. CKeyValuePairs describes its columns with a fresh instance.
 */
using System;
using CommonTools.Collections.Interfaces;

namespace CommonTools.Collections
{
    public class CKeyValuePair : IKeyValuePair
    {
        protected String m_Key;
        protected Object m_Value;

        public CKeyValuePair()
        {
        }

        public CKeyValuePair( string key, object val )
        {
            Key = key;
            Value = val;
        }

        #region IKeyValuePair Members

        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        public Object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        #endregion
    }
}
