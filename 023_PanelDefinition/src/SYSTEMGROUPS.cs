namespace PanelDefinition;

/// <summary>
/// This is a list of OBJ groups that are built into the system and managed outside
/// of the downloader.
/// </summary>
public enum SYSTEMGROUPS
{
	/// <summary>
	/// Numbers start at 0x1388 so these built-in groups stay apart from the group numbers in loaded
	/// definitions.
	/// </summary>
	grpPanelIdentification = 0x1388,
	grpDownloaderSecurity = 0x1389,
	grpDownloaderCommunication = 0x138A
}
