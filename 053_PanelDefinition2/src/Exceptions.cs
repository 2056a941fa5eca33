using System;
using System.Diagnostics;

namespace PanelDefinition2
{
    /// <summary>
    /// Base PD exception that allows the user to change the 
    /// reported message.
    /// </summary>
    public class CCustomException : ApplicationException
    {
        #region --- Members ---

        // The message reported instead of the base message.
        protected string m_MessageOverride = null;

        #endregion

        #region --- Constructors & destructors ---

        /// <summary>
        /// With no message given, Message falls back to the base message because the override stays
        /// null.
        /// </summary>
        public CCustomException()
        {
            m_MessageOverride = null;
        }
        /// <summary>
        /// The message is kept as the override, so Message returns it exactly as passed.
        /// </summary>
        public CCustomException(string message)
            : base(message)
        {
            m_MessageOverride = message;
        }
        public CCustomException(string message, Exception inner)
            : base(message, inner)
        {
            m_MessageOverride = message;
        }

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Get the modified message.
        /// </summary>
        public override string Message
        {
            // A null override means the base ApplicationException message is reported.
            get { return (m_MessageOverride == null) ? base.Message : m_MessageOverride; }
        }

        #endregion
    }
    //CCustomException

    /// <summary>
    /// Trace exceptions when they are thrown.
    /// </summary>
    public class CTraceException : CCustomException
    {
        #region --- Constructors & destructors ---
        /// <summary>
        /// Each constructor traces right away, so the message is written when the exception is
        /// built, even if it is never thrown.
        /// </summary>
        public CTraceException()
        {
            TraceException();
        }
        public CTraceException(string message)
            : base(message)
        {
            TraceException();
        }
        public CTraceException(string message, Exception inner)
            : base(message, inner)
        {
            TraceException();
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        ///     Trace the exception.
        /// </summary>
        /// <remarks>Override this if you need to trace your exceptions
        ///     differently.
        /// </remarks>
        protected virtual void TraceException()
        {
            // Message is read here, so a derived override of Message is already in effect when
            // tracing runs.
            Trace.WriteLine(Message);
        }
        #endregion
    }
    //CTraceException

    /// <summary>
    /// Base exception for a member that must be overriden.
    /// </summary>
    public class CMustOverrideException : CCustomException
    {
        #region --- Constructors & destructors ---
        /// <summary>
        /// This type derives from CCustomException, not CTraceException, so it declares its own
        /// TraceException.
        /// </summary>
        public CMustOverrideException()
        {
            TraceException();
        }
        /// <summary>
        /// For example, "Save" gives the message "Save must be overriden."
        /// </summary>
        public CMustOverrideException(string memberName)
            : base(String.Format("{0} must be overriden.", memberName))
        {
            TraceException();
        }
        public CMustOverrideException(string message, Exception inner)
            : base(message, inner)
        {
            TraceException();
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        ///     Trace the exception.
        /// </summary>
        /// <remarks>Override this if you need to trace your exceptions
        ///     differently.
        /// </remarks>
        protected virtual void TraceException()
        {
            Trace.WriteLine(Message);
        }
        #endregion
    }
    //CMustOverrideException
}
//PanelDefinition2
