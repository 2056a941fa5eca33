using System.Collections.Generic;

namespace EDSPanelsProxy
{
	/// <summary>
	/// Where the string tables of the panel definitions are found: the resource file name
	/// (e.g. "NX8Strings.resources") maps to the path of that file. The definition loader
	/// registers the files it finds beside the definitions.
	/// </summary>
	public class EdsPanelsProxy
	{
		private static readonly EdsPanelsProxy s_Instance = new EdsPanelsProxy();

		public static EdsPanelsProxy Instance
		{
			get { return s_Instance; }
		}

		public Dictionary<string, string> ResxDictionary
		{
			get { return m_ResxDictionary; }
		}

		private readonly Dictionary<string, string> m_ResxDictionary = new Dictionary<string, string>();
	}
}
