using System;

namespace CommonTools
{
    /// <summary>
    /// Timer that is (re)started with a number of seconds and then tells whether that time has passed.
    /// </summary>
    public class CTimeout
    {
        protected bool m_IsSet;
        protected DateTime m_Expiry;

        /// <summary>
        /// Starts the timer again, from now. Returns true.
        /// </summary>
        public bool Set(int seconds)
        {
            m_Expiry = DateTime.Now.AddSeconds(seconds);
            m_IsSet = true;
            return true;
        }

        public bool IsSet()
        {
            return m_IsSet;
        }

        /// <summary>
        /// False while the timer is not set.
        /// </summary>
        public bool IsExpired()
        {
            return m_IsSet && DateTime.Now >= m_Expiry;
        }
    }
}
