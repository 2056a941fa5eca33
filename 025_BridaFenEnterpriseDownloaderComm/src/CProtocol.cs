/*
 * Abstract root of the protocol classes that holds only static strings: two protocol category IDs,
 * one for RecvFirst and one for XmitFirst, plus an ID and a name that both return "CProtocol".
 */
namespace BridaFen.Enterprise.Downloader.Communications
{
	public abstract class CProtocol
	{
		#region <ProtocolCategoryIds>

		public static string CATID_E3CommServerProtocol_RecvFirst { get { return @"{1B7C1714-3837-4d29-B52A-54F98FF83D25}"; } }

		public static string CATID_E3CommServerProtocol_XmitFirst { get { return @"{5FC8121C-DD24-4dd4-B6F7-48BCDDFA8994}"; } }
		#endregion

		#region <ProtocolMeta Info statics>
		public static string sID { get { return "CProtocol"; } }
		
		public static string sName { get { return "CProtocol"; } }
		#endregion
	}



}
