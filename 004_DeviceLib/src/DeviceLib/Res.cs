namespace DeviceLib
{
	/// <summary>
	/// Win32 wait results as WaitHandle.WaitAny returns them: abandoned handles count from
	/// WAIT_ABANDONED, and WAIT_TIMEOUT is WaitHandle.WaitTimeout.
	/// </summary>
	internal enum Res
	{
		WAIT_ABANDONED		= 0x80,
		WAIT_TIMEOUT		= 0x102,
	}
}
