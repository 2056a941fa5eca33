using System;
using System.Text;

namespace PDOManager.DefinitionLoader
{
	/// <summary>
	/// Exception signifies that the device definition directory name was not
	/// registered as a Windows Registry string.
	/// </summary>
	public class DefinitionDirNotRegistered : PanelDefinition.CTraceException
	{
		public DefinitionDirNotRegistered() : base()
		{
			StringBuilder msgString = new StringBuilder();
			msgString.Append(string.Format("Device definition directory not registered."));
			msgString.Append("\n");
			// The message is placed in the override field, so the base constructor receives no
			// message text.
			base.m_MessageOverride = msgString.ToString();
		}

		public DefinitionDirNotRegistered(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception signifies that the device definition directory retrieved
	/// in Windows Registry does not exist (Dir Path Invalid).
	/// </summary>
	public class DefinitionDirDoesNotExist : PanelDefinition.CTraceException
	{
		#region Constructors
		public DefinitionDirDoesNotExist()
			: base()
		{
		}
		public DefinitionDirDoesNotExist(string sDirName)
			: base(sDirName)
		{
			StringBuilder msgString = new StringBuilder();
			// The same text is used even when the path came from the DefinitionDirectory override
			// rather than from the registry.
			msgString.Append(string.Format("Registered device definition directory {0} does not exist.", sDirName));
			msgString.Append("\n");
			base.m_MessageOverride = msgString.ToString();
		}
		public DefinitionDirDoesNotExist(string message, Exception inner)
			: base(message, inner)
		{
		}
		#endregion
	}
	
}
