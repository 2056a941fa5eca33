/*
 * Carries a single integer error code in a serializable object; the code is set once in the
 * constructor and can only be read after that.
 */
using System;
using System.Reflection;

namespace CommonObjects
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class SerializableErrorWrapper
    {
        #region Ctors
        public SerializableErrorWrapper(int errorCode)
        {
            m_errorCode = errorCode;
        }
        #endregion


        #region Properties
        public int ErrorCode { get { return m_errorCode; } }
        #endregion

        #region Members
        private int m_errorCode;
        #endregion
    }
}
