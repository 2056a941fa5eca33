namespace Ace.CA
{
    /// <summary>
    /// Supported device types.
    /// </summary>
    public enum CADeviceType
    {
        /// <summary>
        /// Unknown device type.
        /// </summary>
        None,

        /// <summary>
        /// CXK all in on device.
        /// </summary>
        AllInOne,
        AIO = AllInOne,

        /// <summary>
        /// Concord 5 series.
        /// </summary>
        Concord5,
        MCM = Concord5
    }
}
