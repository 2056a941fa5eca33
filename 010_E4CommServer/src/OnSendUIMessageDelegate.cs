namespace E4CommServer
{
	/// <summary>
	/// OnSendUIMessage
	/// </summary>
	public delegate void OnSendUIMessageDelegate();
}
