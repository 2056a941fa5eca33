/*
 * Numbers user interface commands: session and port control, communicator edits, package job
 * loading, autoredial and TCP server port changes.
 */
namespace E4CommServer
{
	public enum UI_COMMAND : int
	{
		UI_LOGON				= 1,
		UI_LOGOFF				= 2,
		UI_HANGUP				= 3,
		UI_ABORTJOB				= 4,

		UI_OPENPORT				= 5,
		UI_CLOSEPORT			= 6,

		UI_COMMUNICATOR_ADD		= 7,
		UI_COMMUNICATOR_CHANGE	= 8,
		UI_COMMUNICATOR_DELETE	= 9,

		UI_LOADJOB_FROM_PACKAGE	= 10,

		UI_AUTOREDIAL_CHANGE	= 11,
		UI_TCPSSERVERPORT_ADD	= 12,
		UI_TCPSSERVERPORT_DELETE= 13,
	}
}
