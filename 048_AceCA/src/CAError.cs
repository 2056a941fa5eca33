namespace Ace.CA {
    /// <summary>
    /// Error codes carried by <see cref="CAFaultException.Code"/> for failures detected on this side.
    /// </summary>
    public static class CAError {
        /// <summary>
        /// The response was not the one the request expects.
        /// </summary>
        public const int InternalError = CAFaultException.UnexpectedResponseCode;
    }
}
