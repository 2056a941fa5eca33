/*
 * Enumerates eight communicator states, port closed through logging off, followed by alias names
 * that reuse those same values.
 */
namespace E4CommServer
{
	public enum COMMUNICATOR_STATE
	{
		UNKNOWN,
		PORT_CLOSED,
		PORT_OPEN,
		LOGGING_ON,
		READY,
		PENDING_JOB,
		IN_USE,
		LOGGING_OFF,

		// Names the callers use for the same states.
		UNSET				= UNKNOWN,
		/// <summary>
		/// Aliases share their target's value, so a switch cannot case both.
		/// </summary>
		CH_STATE_UNKNOWN	= UNKNOWN,
		STOPPED				= UNKNOWN,
		STATE_ERROR			= UNKNOWN,
		PORTNOTINITIALIZED	= PORT_CLOSED,
		STATE_NOT_READY		= PORT_CLOSED,
		PORTINITIALIZED		= PORT_OPEN,
		STATE_PORT_OPEN		= PORT_OPEN,
		INITIALIZED			= READY,
		STATE_READY			= READY,
		CONNECTED			= IN_USE,
		STATE_CONNECTED		= IN_USE,
		CALLINWAITING		= IN_USE,
		WAITING_FOR_COMMANDS = IN_USE,
	}
}
