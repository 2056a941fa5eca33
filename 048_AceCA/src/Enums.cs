namespace Ace.CA {
    /// <summary>
    /// Defines the types of supported services.
    /// </summary>
    public enum CAService : byte {
        /// <summary>
        /// No service.
        /// </summary>
        None = 0,
        /// <summary>
        /// North America Multipoint Protocol.
        /// </summary>
        NMP = 1,
    }

    /// <summary>
    /// User passwords encryption mode.
    /// </summary>
    public enum EncryptionMode {
        /// <summary>
        /// Passwords are not encrypted.
        /// </summary>
        None,
        /// <summary>
        /// Passwords are encrypted with AES 128.
        /// </summary>
        Aes128,
        /// <summary>
        /// Passwords are encrypted with AES 192.
        /// </summary>
        Aes192,
        /// <summary>
        /// Passwords are encrypted with AES 256.
        /// </summary>
        Aes256
    }
}
