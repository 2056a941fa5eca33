namespace E4CommServer
{
	/// <summary>
	/// OnMessageReceived
	/// </summary>
	public delegate void OnMessageReceivedDelegate(object message);
}
