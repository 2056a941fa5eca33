/*
 * Exception for a procedure request given the wrong number of parameters. The constructor that
 * takes the procedure info stores the bad count first, then builds a multi-line message into
 * m_MessageOverride through GenerateMessage. The expected bounds are read from ProcedureRequest.
 * The message-only constructors leave the count at zero and build no message of their own.
 */
using System;
using System.Text;

namespace BridaFen.Enterprise.Downloader.Procedures
{
	/// <summary>
	/// CProcedureParamCountException
	/// 
	/// </summary>
  public class CProcedureParamCountException : CProcedureException
	{
    protected int m_InvalidParamCount;

    public CProcedureParamCountException() : base()
    {
    }

    public CProcedureParamCountException(IProcedureInfo proc, int nInvalidCount) : base(proc)
    {
      // This must be set before GenerateMessage runs below, since the message prints
      // InvalidParamCount.
      m_InvalidParamCount = nInvalidCount;

      m_MessageOverride = GenerateMessage();
    }

    public CProcedureParamCountException(string message) : 
      base(message)
    {
    }

    public CProcedureParamCountException(string message, Exception inner) :
      base(message, inner)
    {
    }

    /// <summary>
    /// Both bounds are read from ProcedureRequest on each access rather than stored in this
    /// exception.
    /// </summary>
    public int MaxParams
    {
      get
      {
        return ProcedureRequest.MaxParams;
      }
    }

    public int MinParams
    {
      get
      {
        return ProcedureRequest.MinParams;
      }
    }

    public int InvalidParamCount
    {
      get
      {
        return m_InvalidParamCount;
      }
    }

    protected override string GenerateMessage()
    {
      StringBuilder builder = new StringBuilder();

      builder.Append("\n\n");
      builder.Append(string.Format("{0}\n", GetType().ToString()));
      builder.Append(string.Format("{0}\n", ProcedureRequest.ToString()));
      builder.Append(string.Format("Procedure Name : {0}\n", ProcedureRequest.Name));
      builder.Append(string.Format("Invalid Param Count : {0}\n", InvalidParamCount.ToString()));

      // Equal bounds print one figure, e.g. min 2 and max 2 give "Expecting : 2 parameters", while
      // min 1 and max 3 give "between 1 and 3".
      if (MinParams == MaxParams)
        builder.Append(string.Format("Expecting : {0} parameters\n", MaxParams.ToString()));
      else
        builder.Append(string.Format("Expecting : between {0} and {1} parameters\n", MinParams.ToString(), MaxParams.ToString()));

      builder.Append("\n\n");

      return builder.ToString();
    }

	}
}
