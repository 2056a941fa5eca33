namespace Ace.CA {
    using System;
    using System.Globalization;
    using System.Security.Permissions;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class CAFaultException
    /// Exceptions throw when custom action fails.
    /// </summary>
    [Serializable()]
    public class CAFaultException : Exception, ISerializable {
        /// <summary>
        /// Response code was unexpected and it not understood
        /// 
        /// WILL BE USED ONLY LOCALLY!
        /// </summary>
        internal const int UnexpectedResponseCode = -1;
        private readonly int code;

        /// <summary>
        /// Initializes a new instance of the <see cref="CAFaultException" /> class with default error message.
        /// </summary>
        public CAFaultException() : this(PrepareErrorMessage(0, null)) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CAFaultException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public CAFaultException(string message) : this(message, (Exception)null) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CAFaultException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public CAFaultException(string message, Exception innerException) : base(message, innerException) {
            // Every constructor except the serialization one chains here, so each starts with the
            // same generic HResult.
            HResult = unchecked((int)0x80004005);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CAFaultException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="code">The code.</param>
        public CAFaultException(string message, int code) : this(message, (Exception)null) {
            // The raw code is kept even when it is out of range, so Code still reports it.
            this.code = code;

            // Zero, negative codes such as UnexpectedResponseCode, and codes above 0xFFFF keep the
            // 0x80004005 set by the chained constructor.
            if (code > 0 && code <= 0xFFFF) {
                // Codes become 0xA0040000 plus the code in the low 16 bits, so code 5 gives
                // 0xA0040005. The high bit makes the value negative, hence unchecked.
                HResult = unchecked((int)0xA0040000) + code;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CAFaultException" /> class.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="info">The info.</param>
        public CAFaultException(int code, string info) : this(PrepareErrorMessage(code, info), code) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CAFaultException" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected CAFaultException(SerializationInfo info, StreamingContext context): base(info,context){
            code = info.GetInt32("Code");
        }
        /// <summary>
        /// Gets code returned from CA method execution.
        /// </summary>
        /// <value>The code.</value>
        public int Code {
            get {
                return code;
            }
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="info" /> parameter is a null reference (Nothing in Visual Basic).</exception>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);

            info.AddValue("Code", code);
        }

        private static string PrepareErrorMessage(int code, string info) {
            // When info is non-null it replaces the code in the message. Otherwise code 1603 is
            // shown as "1603", and the parameterless constructor shows "0".
            return string.Format(CultureInfo.CurrentCulture, Resources.CAFaultException, info ?? code.ToString(CultureInfo.CurrentCulture));
        }
    }
}
