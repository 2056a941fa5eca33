/*
 * Defines application exceptions whose Message returns the text passed to the constructor, if one
 * was given. Two of them also write that message to Trace as soon as they are constructed.
 */
using System;
using System.Diagnostics;

namespace PanelDefinition
{
	// ------------------------ Custom application exceptions ------------------
	public class CCustomException : ApplicationException
	{
		public CCustomException()
		{
			m_MessageOverride = null;
		}
		public CCustomException(string message)
			: base(message)
		{
			// Saved so Message returns exactly this text; with the parameterless constructor it
			// stays null and the base message is used.
			m_MessageOverride = message;
		}
		public CCustomException(string message,Exception inner )
			: base(message,inner)
		{
			m_MessageOverride = message;
		}

        public override string Message
        {
            get
            {
                if (m_MessageOverride != null)
                {
                    return m_MessageOverride;
                }
                return base.Message;
            }
        }

		protected string m_MessageOverride;
    }

	public class CTraceException : CCustomException
	{
		public CTraceException()
		{
			TraceException();
		}
		public CTraceException(string message)
			: base(message)
		{
			TraceException();
		}
		public CTraceException(string message, Exception inner )
			: base(message,inner)
		{
			TraceException();
		}

		/// <summary>
		/// Called from every constructor, so an override runs before the derived constructor's body
		/// has set its fields.
		/// </summary>
		protected virtual void TraceException()
		{
			Trace.WriteLine(this.Message);
		}

	}


	public class CMustOverrideException : CCustomException
	{
		public CMustOverrideException()
		{
			TraceException();
		}
		
		/// <summary>
		/// For example, memberName "Load" gives the message "Load must be overriden.".
		/// </summary>
		public CMustOverrideException(string memberName)
			: base(string.Format("{0} must be overriden.",memberName))
		{
			TraceException();
		}

		public CMustOverrideException(string message, Exception inner )
			: base(message,inner)
		{
			TraceException();
		}

		protected virtual void TraceException()
		{
			Trace.WriteLine(this.Message);
		}
	}
}
