namespace E4CommServer
{
	/// <summary>
	/// OnProgressChanged
	/// </summary>
	public delegate void OnProgressChanged();
}
