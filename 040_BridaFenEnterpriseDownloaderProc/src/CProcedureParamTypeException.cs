/*
 * Exception for a procedure parameter that was given a value of the wrong type. The constructor
 * that takes the procedure and parameter info keeps the parameter description and the runtime type
 * of the bad value, then builds the message into m_MessageOverride. CorrectType comes from the
 * parameter description, so ParamInfo must be set. The message-only constructors leave both fields
 * null.
 */
using System;
using System.Text;

namespace BridaFen.Enterprise.Downloader.Procedures
{
	/// <summary>
	/// CProcedureParamTypeException
	/// 
	/// </summary>
  public class CProcedureParamTypeException : CProcedureException
	{
    protected IProcedureParam m_ParamInfo;
    protected Type            m_IncorrectType;

    public CProcedureParamTypeException() : base()
    {
    }

    public CProcedureParamTypeException(IProcedureInfo proc, IProcedureParam paramInfo, object invalidParam) : base(proc)
    {
      m_ParamInfo = paramInfo;

      // A null value has no runtime type, so IncorrectType stays null and the message prints
      // "null" in its place.
      if (invalidParam != null)
        m_IncorrectType = invalidParam.GetType();
      else
        m_IncorrectType = null;

      // This runs only after both fields are set, because the message reads ParamInfo and
      // IncorrectType.
      m_MessageOverride = GenerateMessage();
    }

    public CProcedureParamTypeException(string message) : 
      base(message)
    {
    }

    public CProcedureParamTypeException(string message, Exception inner) :
      base(message, inner)
    {
    }

    public IProcedureParam ParamInfo
    {
      get
      {
        return m_ParamInfo;
      }
      // Replacing ParamInfo later does not rebuild the message stored by the constructor.
      set
      {
        m_ParamInfo = value;
      }
    }

    public Type IncorrectType
    {
      get
      {
        return m_IncorrectType;
      }
    }

    public Type CorrectType
    {
      get
      {
        return m_ParamInfo.ParamType;
      }
    }

    protected override string GenerateMessage()
    {
      StringBuilder builder = new StringBuilder();

      builder.Append("\n\n");
      builder.Append(string.Format("{0}\n", GetType().ToString()));
      builder.Append(string.Format("{0}\n", ProcedureRequest.ToString()));
      builder.Append(string.Format("Procedure Name : {0}\n", ProcedureRequest.Name));
      builder.Append(string.Format("Param ID : {0}\n", ParamInfo.ID));
      builder.Append(string.Format("Param Index : {0}\n", ParamInfo.Index));

      if (IncorrectType == null)
        builder.Append(string.Format("Incorrect ParamType : null\n"));
      else
        builder.Append(string.Format("Incorrect ParamType : {0}\n", IncorrectType.ToString()));
      
      builder.Append(string.Format("Correct ParamType : {0}\n", CorrectType.ToString()));

      builder.Append("\n\n");

      return builder.ToString();
    }
	}
}
