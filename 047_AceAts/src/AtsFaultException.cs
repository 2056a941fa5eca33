using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ace.Utilities;

namespace Ace.Ats
{
    /// <summary>
    /// The exception that is thrown when some error occurs on ACE side. Has an error code.
    /// </summary>
    [Serializable]
    public class AtsFaultException : Exception, ISerializable
    {
        /// <summary>
        /// Stays 0 unless a constructor taking a code sets it or deserialization restores it.
        /// </summary>
        private readonly Int32 code;

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsFaultException"/> class.
        /// </summary>
        public AtsFaultException() : this(PrepareErrorMessage(0, null))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsFaultException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public AtsFaultException(String message) : this(message, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsFaultException"/> class with an error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public AtsFaultException(String message, Exception innerException) : base(message, innerException)
        {
            // Every instance starts with the generic failure HRESULT (E_FAIL); only the code
            // constructor may replace it.
            HResult = unchecked((Int32) 0x80004005);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsFaultException"/> class with the specified error message and code.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="code">Error code.</param>
        public AtsFaultException(String message, Int32 code) : this(message, null)
        {
            this.code = code;
            // Only codes 1 through 0xFFFF fit the low 16 bits of an HRESULT. Zero, negative or
            // larger codes would spill into the facility bits, so they keep the generic HRESULT.
            if (code > 0 && code <= 0xffff)
            {
                // The high word sets the severity and customer bits with facility 4, and the code
                // fills the low word. For example, code 5 gives 0xA0040005 and code 0xFFFF gives
                // 0xA004FFFF.
                HResult = unchecked((Int32) (0xA0040000 + code));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsFaultException"/> class with the specified error code and information on error.
        /// </summary>
        /// <param name="code">Error code.</param>
        /// <param name="info">Information on error.</param>
        public AtsFaultException(Int32 code, String info) : this(PrepareErrorMessage(code, info), code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsFaultException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exceptio being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected AtsFaultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData. Data without it makes GetInt32
            // throw, so deserialization fails.
            code = info.GetInt32("Code");
        }

        /// <summary>
        /// Gets a error code of current exception.
        /// </summary>
        public Int32 Code
        {
            get { return code; }
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exceptio being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Added after the base data so the serialization constructor can read it back under
            // the same key.
            info.AddValue("Code", code);
        }

        /// <summary>
        /// Non-null info takes precedence, and the code appears in the message only when info is
        /// null. An empty info string is still used, so the code is then left out.
        /// </summary>
        private static String PrepareErrorMessage(Int32 code, String info)
        {
            return String.Format(CultureInfo.CurrentCulture, Resources.AtsFaultException, info 
                ?? code.ToString(CultureInfo.CurrentCulture));
        }
    }
}
