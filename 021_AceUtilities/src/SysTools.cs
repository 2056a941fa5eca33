using System;
using System.Security.Cryptography;
using System.Threading;

namespace Ace.Utilities
{
	/// <summary>
	/// This class provides some system utilities such as random number generator and heap memory management.
	/// </summary>
	public static class SysTools
	{
		#region Private data

		/// <summary>
		/// The singleton random number generator instance.
		/// </summary>
		private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

		#endregion

		#region Utilities

		/// <summary>
		/// Populates an array with a cryptographically strong sequence of random values.
		/// </summary>
		/// <param name="data"> The array to be filled. </param>
		public static void FillRandom( byte[] data )
		{
			random.GetBytes( data );
		}

		/// <summary>
		/// If the specified location contains a non-null object reference, call its method
		/// <see cref="IDisposable.Dispose"/> and then sets it to <b>null</b>.
		/// </summary>
		/// <typeparam name="T"> The reference type. </typeparam>
		/// <param name="location"> The location of the object reference to be freed. </param>
		public static void Free<T>( ref T location ) where T : class, IDisposable
		{
			// Clears the location before disposing, so among threads racing on it only one gets
			// the object to dispose.
			Free( Interlocked.Exchange( ref location, null ) );
		}

		/// <summary>
		/// Calls the method <see cref="IDisposable.Dispose"/> of the specified reference, if it is not <b>null</b>.
		/// </summary>
		/// <param name="instance"> The object reference to be disposed. </param>
		public static void Free( IDisposable instance )
		{
			if ( instance != null )
				instance.Dispose();
		}

		#endregion
	}
}
