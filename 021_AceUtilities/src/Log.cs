/*
 * Writes timestamped diagnostic text to the Windows debug output or to trace files named in
 * application settings. Trace resolves a settings key to a full path and reuses one append-mode
 * stream per path. Those streams are held through weak references, so one may be collected and
 * reopened later. Errors while tracing go to debug output instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Configuration;

namespace Ace.Utilities
{
	/// <summary>
	/// A simple log facility for testing and debug purpouses.
	/// </summary>
	public static class Log
	{
		#region Native functions

		[DllImport( "kernel32.dll", CharSet = CharSet.Auto )]
		private static extern void OutputDebugString( string text );

		#endregion

		#region TraceOutput

		/// <summary>
		/// Keyed by full file path, so different setting keys that name the same file share one
		/// entry; weak targets let unused streams be collected.
		/// </summary>
		private static readonly IDictionary<string, WeakReference> traceOutputs = new Dictionary<string, WeakReference>();

		private static bool TryGetOutput( string key, out Stream output )
		{
			var filename = ConfigurationManager.AppSettings[key];
			if ( filename == null )
			{
				output = null;
				return false;
			}

			try
			{
				// A relative value resolves against the current directory; a malformed path throws
				// and is reported to debug output.
				filename = Path.GetFullPath( filename );
			}
			catch ( Exception ex )
			{
				OutputDebugString( "TraceLog: invalid key value {0} -> ERROR: {1}", filename, ex );
				output = null;
				return false;
			}

			// Get the stream wrapper.
			bool isNew = false;
			WeakReference weakReference;
			// This lock covers only lookup and insert; opening happens under a per-entry lock, so
			// different files do not block each other.
			lock ( traceOutputs )
			{
				if ( !traceOutputs.TryGetValue( filename, out weakReference ) )
				{
					weakReference = new WeakReference( null, false );
					traceOutputs.Add( filename, weakReference );
					isNew = true;
				}
			}

			// Obtain a valid stream.
			Stream stream;
			lock ( weakReference )
			{
				// The target is null on first use or after collection, and then the file is opened
				// again.
				stream = weakReference.Target as Stream;
				if ( stream == null )
				{
					try
					{
						stream = File.Open( filename, FileMode.Append, FileAccess.Write, FileShare.None );
						// The header is written only on the first open for this path, not when
						// reopening after collection.
						if ( isNew )
						{
							var header = String.Format( "[{0:HH:mm:ss.fff}] Log file open on {0:yyyy/MM/dd}\r\n", DateTime.Now );
							byte[] data = Encoding.Default.GetBytes( header );
							stream.Write( data, 0, data.Length );
						}
						weakReference.Target = stream;
					}
					catch ( Exception ex )
					{
						OutputDebugString( "TraceLog: unable to open trace file {0} -> ERROR {1}", filename, ex );
						output = null;
						return false;
					}
				}
			}

			output = stream;
			return true;
		}

		#endregion

		#region Public interface

		#region Debug help

		/// <summary>
		/// Calls to this and the other level methods are dropped unless the calling build defines
		/// DEBUG.
		/// </summary>
		[Conditional( "DEBUG" )]
		public static void Debug( string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void DebugIf( bool condition, string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void Error( string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void ErrorIf( bool condition, string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void Fatal( string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void FatalIf( bool condition, string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void Info( string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void InfoIf( bool condition, string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void Warn( string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void WarnIf( bool condition, string format, params object[] args )
		{
		}

		[Conditional( "DEBUG" )]
		public static void Print( string message )
		{
		}

		[Conditional( "DEBUG" )]
		public static void Print( string format, params object[] args )
		{
		}

		#endregion

		#region Output helpers

		/// <summary>
		/// Prefixes local time with four fractional digits, e.g. "09:15:02.0417 message", then
		/// passes the line to the native call.
		/// </summary>
		public static void OutputDebugString( string format, params object[] args )
		{
			var output = new StringBuilder();
			output.Append( DateTime.Now.ToString("HH:mm:ss.ffff", CultureInfo.InvariantCulture ) );
			output.Append( ' ');
			output.AppendFormat(format, args);
			OutputDebugString( output.ToString() );
		}

		public static void Trace( string key, Action<TextWriter> printer )
		{
			try
			{
				// Taken before the file is opened, so the stamp reflects the call time.
				DateTime now = DateTime.Now;
				Stream output;
				if ( printer != null && TryGetOutput( key, out output ) )
				{
					string text;
					using ( var stringWriter = new StringWriter() )
					{
						printer( stringWriter );
						text = stringWriter.ToString();
					}
					// Each entry becomes one line such as "[09:15:02.041] text" ending in CR LF.
					var message = String.Format("[{0:HH:mm:ss.fff}] {1}\r\n", now, text);
					var data = Encoding.Default.GetBytes(message);
					output.Write(data, 0, data.Length);
				}
			}
			catch ( Exception ex )
			{
				OutputDebugString( "TRACE ERROR: {0}", ex );
			}
		}

		#endregion

		#endregion
	}
}
