using System;

namespace PanelDefinition
{
	/// <summary>
	/// Raised when the panel definitions cannot be loaded or used; ErrCode tells why.
	/// </summary>
	public class PanelDefinitionsException : CTraceException
	{
		public enum ErrCode
		{
			Unknown = 0,
			DefinitionNotFound,
			InstanceNotCreated
		}

		public PanelDefinitionsException(ErrCode code, string message)
			: base(message)
		{
			m_Code = code;
		}

		public ErrCode Code
		{
			get { return m_Code; }
		}

		protected ErrCode m_Code;
	}
}
