/*
 * Exposes user lookup by position or string key, with membership and index queries.
 */
namespace E4CommServer
{
	public interface ICommUsers
	{
		ICommUser this[int index] {get;}
		ICommUser this[string key] {get;}
		bool Contains(ICommUser value);
		bool Contains(string key);
		int IndexOf(ICommUser value);
	}
}
