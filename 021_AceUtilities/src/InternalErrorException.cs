using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ace.Utilities
{
	/// <summary>
	/// This exception indicates that an internal error occurred in ACE.
	/// </summary>
	[Serializable]
	public class InternalErrorException : Exception, ISerializable
	{
		#region Constructions

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalErrorException"/> class with the default constructor.
		/// </summary>
		public InternalErrorException()
			: this( PrepareErrorMessage( 0 ) )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalErrorException"/> class with a reference to the inner
		/// exception that is the cause of this exception.
		/// </summary>
		/// <param name="message"> The error message that explains the reason for this exception. </param>
		public InternalErrorException( string message )
			: this( message, null )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalErrorException"/> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the
		/// innerException parameter is not a null reference (Nothing in Visual Basic), the current exception is
		/// raised in a catch block that handles the inner exception.</param>
		public InternalErrorException( string message, Exception innerException )
			: base( message, innerException )
		{
			// Every constructor chains here, so every instance carries this HResult.
			HResult = -2147023537; // HRESULT_FROM_WIN32( ERROR_INTERNAL_ERROR ).
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalErrorException"/> class with the error code.
		/// </summary>
		/// <param name="code"> The internal error code. </param>
		public InternalErrorException( int code )
			: this( PrepareErrorMessage( code ) )
		{
			// Assigned after the chained constructor, so the message already shows the same code.
			this.code = code;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalErrorException"/> class with the specific error code,
		/// a specific error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="code"> The internal error code. </param>
		/// <param name="innerException"> The inner exception. </param>
		public InternalErrorException( int code, Exception innerException )
			: this( PrepareErrorMessage( code ), innerException )
		{
			this.code = code;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalErrorException"/> class with serialized data.
		/// </summary>
		/// <param name="info"> The <see cref="SerializationInfo"/> that holds the serialized object data about the
		/// exception being thrown. </param>
		/// <param name="context"> The <see cref="StreamingContext"/> that contains contextual information about
		/// the source or destination. </param>
		protected InternalErrorException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			// The key must match the one written in GetObjectData.
			code = info.GetInt32( @"Code" );
		}

		#endregion

		#region Bean properties

		/// <summary>
		/// The internal error code or zero.
		/// </summary>
		public int Code
		{
			get
			{
				return code;
			}
		}

		#endregion

		#region Serialization

		/// <summary>
		/// When overridden in a derived class, sets the <see cref="SerializationInfo"/> with information about the
		/// exception.
		/// </summary>
		/// <param name="info"> The <see cref="SerializationInfo"/> that holds the serialized object data about the
		/// exception being thrown. </param>
		/// <param name="context"> The <see cref="StreamingContext"/> that contains contextual information about the
		/// source or destination. </param>
		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
			// Adds the code after the base fields so it survives a serialization round trip.
			info.AddValue( @"Code", code );
		}

		#endregion

		#region Private data

		private int code;

		private static string PrepareErrorMessage( int code )
		{
			// Resources.InternalError takes the code as format argument {0}.
			return String.Format( CultureInfo.CurrentCulture, Resources.InternalError, code );
		}

		#endregion
	}
}
