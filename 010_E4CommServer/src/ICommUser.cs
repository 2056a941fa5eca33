/*
 * Describes a communicator user identified by a readable and writable name.
 */
namespace E4CommServer
{
	public interface ICommUser
	{
		string Name {get; set;}
	}
}
