using System;
using System.Diagnostics;

namespace CommonTools.Exceptions
{
	public class CCustomException : ApplicationException
	{
		public CCustomException()
		{
			m_MessageOverride = null;
		}
		public CCustomException(string message)
			: base(message)
		{
			m_MessageOverride = message;
		}
		public CCustomException(string message,Exception inner )
			: base(message,inner)
		{
			m_MessageOverride = message;
		}

		/// <summary>
		/// Returns m_MessageOverride when it is set; otherwise the base message.
		/// </summary>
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

	/// <summary>
	/// Exception that writes its message to Trace when it is constructed.
	/// </summary>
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

		protected virtual void TraceException()
		{
			Trace.WriteLine(this.Message);
		}
	}

	/// <summary>
	/// Thrown where a base member has to be replaced in a derived class.
	/// </summary>
	public class CMustOverrideException : CCustomException
	{
		public CMustOverrideException()
		{
			TraceException();
		}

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
