/*
 * Empty abstract CProtocol subclass that adds no members to its base.
 */
namespace BridaFen.Enterprise.Downloader.Communications
{
	public abstract class CProtocol_XmitFirst : CProtocol
	{
	}
}
