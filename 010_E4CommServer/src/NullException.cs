using System;

namespace E4CommServer
{
	/// <summary>
	/// Thrown by frmNewModem.DialSuffix_Test when the dial suffix is not one of the accepted values.
	/// </summary>
	public class NullException : Exception
	{
		public NullException()
		{
		}
	}
}
