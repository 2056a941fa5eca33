namespace Ace.Messages {
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using Ace.Utilities;

    /// <summary>
    /// Dynamic property.
    /// </summary>
    internal sealed class PropTextDynamic : PropText {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ace.Messages.PropTextDynamic"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="decoder">The decoder.</param>
        /// <param name="type">The type.</param>
        internal PropTextDynamic(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type) : base(driver, decoder, type) { }

        /// <summary>
        /// Gets the info.
        /// </summary>
        internal override void Info(Attributes result, ClassicReader data) {
            // Dynamic text has no minimum. The maximum is whatever the decoder maps for this data.
            base.Info(result, 0, ClassicDecoder.MapDynamic(data, null));
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns>Message void or member not found.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override PropertyStatus GetStatus(ClassicReader reader, int index) {
            // A mapping result of -1 means the field is absent from this message. Mapping works on
            // a clone, and the original reader is the one the data is read from.
            if (MapDynamic(reader.Clone()) == -1) {
                return PropertyStatus.NotFound;
            }
            return Status(this.GetDynamicData(reader));
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override object GetValue(ClassicReader reader, int index, object aux) {
            // Dynamic text has only index 0.
            if (index != 0) {
                throw new ArgumentException(Resources.TheValueIsNotSupported, "index");
            }
            return GetTextValueByAux(this.GetDynamicData(reader), aux);
        }

        /// <summary>
        /// Sets the value as bytes.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Lazy coder.")]
        protected internal override void SetData(ClassicReader reader, int index, byte[] value) {
            // Writing to a field that is absent is treated as an internal error, not as bad input.
            if (MapDynamic(reader.Clone()) == -1) {
                throw new InternalErrorException(0x00C7_0211);
            }
            // Check input
            int int_map = ClassicDecoder.MapDynamic(reader.Clone(), null);
            // Only a value longer than the mapped capacity is rejected. A shorter value is passed
            // on as it is.
            if (int_map < value.Length) {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.LengthOfDataIsInvalid, value.Length));
            }
            if (index != 0) {
                throw new ArgumentException(Resources.TheValueIsNotSupported, "index");
            }
            this.SetDynamicData(reader.Clone(), value);
        }
    }

    /// <summary>
    /// Normal property.
    /// </summary>
    internal sealed class PropTextFixed : PropText {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ace.Messages.PropTextFixed"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="decoder">The decoder.</param>
        /// <param name="type">The type.</param>
        internal PropTextFixed(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type) : base(driver, decoder, type) { }

        /// <summary>
        /// Gets the info.
        /// </summary>
        internal override void Info(Attributes result, ClassicReader data) {
            int int_map = MapBytes(data);
            // Fixed text always uses the whole field, so the minimum and maximum are the same.
            base.Info(result, int_map, int_map);
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns>Message void or member not found.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override PropertyStatus GetStatus(ClassicReader reader, int index) {
            if (MapBytes(reader.Clone()) == -1) {
                return PropertyStatus.NotFound;
            }
            return Status(this.GetDataBytes(reader, index));
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override object GetValue(ClassicReader reader, int index, object aux) {
            byte[] bytes = this.GetDataBytes(reader, index);
            return GetTextValueByAux(bytes, aux);
        }

        /// <summary>
        /// Sets the value as bytes.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Lazy coder.")]
        protected internal override void SetData(ClassicReader reader, int index, byte[] value) {
            int int_map = MapBytes(reader.Clone());
            if (int_map == -1) {
                throw new InternalErrorException(0x00C7_0212);
            }
            // Check input
            if (int_map != value.Length) {
                // The length must match exactly and nothing is padded, so a 5-byte value for an
                // 8-byte field is rejected.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.LengthOfDataIsInvalid, value.Length));
            }
            // Set value
            this.SetDataBytes(reader, index, value);
        }
    }

    /// <summary>
    /// Nullterminated string.
    /// </summary>
    internal sealed class PropTextNullterminated : PropText {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ace.Messages.PropTextNullterminated"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="decoder">The decoder.</param>
        /// <param name="type">The type.</param>
        internal PropTextNullterminated(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type) : base(driver, decoder, type) { }

        /// <summary>
        /// Gets the info.
        /// </summary>
        internal override void Info(Attributes result, ClassicReader data) {
            // There is no minimum. The maximum is the full field width, because a value that fills
            // the field exactly is stored without a terminator.
            base.Info(result, 0, MapBytes(data));
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns>Message void or member not found.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override PropertyStatus GetStatus(ClassicReader reader, int index) {
            if (MapBytes(reader.Clone()) == -1) {
                return PropertyStatus.NotFound;
            }
            // Status is decided on the text up to the first zero, not on the padded field.
            return Status(GetTrimedDataBytes(reader, index));
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override object GetValue(ClassicReader reader, int index, object aux) {
            return GetTextValueByAux(GetTrimedDataBytes(reader, index), aux);
        }

        /// <summary>
        /// Sets the value as bytes.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Lazy coder.")]
        protected internal override void SetData(ClassicReader reader, int index, byte[] value) {
            // Check exist
            int mapBytes = MapBytes(reader.Clone());
            if (mapBytes == -1) {
                // Unlike the other layouts, a missing field here is reported as an operation
                // error, not as an internal error.
                throw new InvalidOperationException(Resources.OutOfData);
            }
            // Check length
            if (mapBytes < value.Length) {
                throw new ArgumentException(Resources.TheInputStringIsTooLong);
            }
            // Add zero
            if (mapBytes > value.Length) {
                // Shorter text is padded with zeros up to the full width: 3 bytes into an 8-byte
                // field are followed by 5 zero bytes, and the first of them ends the text.
                byte[] array = new byte[mapBytes];
                Buffer.BlockCopy(value, 0, array, 0, value.Length);
                value = array;
            }
            // Set data
            this.SetDataBytes(reader, index, value);
        }

        /// <summary>
        /// Gets the trimed data bytes.
        /// </summary>
        /// <returns>Trimed bytes.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Lazy coder.")]
        private byte[] GetTrimedDataBytes(ClassicReader reader, int index) {
            byte[] bytes = this.GetDataBytes(reader, index);
            for (int i = 0; i < bytes.Length; ++i) {
                if (bytes[i] == 0) {
                    // A zero in the first byte gives empty text.
                    byte[] trimedBytes = new byte[i];
                    // The guard skips the copy when there is nothing to copy.
                    if (i > 0) { Buffer.BlockCopy(bytes, 0, trimedBytes, 0, i); }
                    return trimedBytes;
                }
            }
            // When no zero byte is found, which happens when a value filled the field exactly, the
            // whole buffer is the text.
            return bytes;
        }
    }

    /// <summary>
    /// String with length.
    /// </summary>
    internal sealed class PropTextVariable : PropText {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropTextVariable"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="decoder">The decoder.</param>
        /// <param name="type">The type.</param>
        internal PropTextVariable(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type) : base(driver, decoder, type) { }

        /// <summary>
        /// Gets the info.
        /// </summary>
        internal override void Info(Attributes result, ClassicReader data) {
            int int_map = MapBytes(data);
            // The field must be 2 to 256 bytes, so that it holds the one-byte length prefix plus
            // at least one text byte, and so that the capacity of at most 255 still fits in that
            // prefix byte.
            if (int_map < 2 || int_map > 256) {
                throw new InternalErrorException(0x0092_0B02);
            }
            // One byte goes to the length prefix, so an 11-byte field holds at most 10 text bytes.
            base.Info(result, 0, int_map - 1);
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns>Message void or member not found.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override PropertyStatus GetStatus(ClassicReader reader, int index) {
            int int_map = MapBytes(reader.Clone());
            if (int_map == -1) {
                return PropertyStatus.NotFound;
            }
            byte[] bytes = GetDataBytes(reader, index);
            if (bytes.Length <= 0) {
                // Even empty text has its prefix byte, so a zero-length buffer cannot be a valid
                // field.
                throw new InternalErrorException(0x0092_0B03);
            }
            int length = bytes[0] & 0xFF;
            // A prefix that points past the stored bytes reports Conditional here, while GetValue
            // throws for the same data.
            if (length >= bytes.Length) {
                return PropertyStatus.Conditional;
            }
            // Copy local data
            byte[] localBytes = new byte[length];
            if (length > 0) {
                Buffer.BlockCopy(bytes, 1, localBytes, 0, length);
            }
            return Status(localBytes);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        internal override object GetValue(ClassicReader reader, int index, object aux) {
            byte[] bytes = GetDataBytes(reader, index);
            if (bytes.Length <= 0) {
                throw new InternalErrorException(0x0092_0B04);
            }
            // Get length
            int length = bytes[0];
            // Every prefix from 0 to 255 is accepted, as long as it stays within the stored bytes:
            // a prefix of 3 needs at least 4 bytes.
            if (length >= bytes.Length) {
                throw new InvalidOperationException(
                    string.Format(Resources.ThePropertyValueIsInvalid, length));
            }
            // Copy local data
            byte[] localBytes = new byte[length];
            if (length > 0) {
                Buffer.BlockCopy(bytes, 1, localBytes, 0, length);
            }
            return GetTextValueByAux(localBytes, aux);
        }

        /// <summary>
        /// Sets the value as bytes.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Need to pass a clone.")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Lazy coder.")]
        protected internal override void SetData(ClassicReader reader, int index, byte[] value) {
            int int_map = MapBytes(reader.Clone());
            if (int_map == -1) {
                throw new InternalErrorException(0x00C7_0242);
            }
            if (int_map < 2 || int_map > 256) {
                throw new InternalErrorException(0x0092_0B05);
            }
            // The equal case is rejected as well, because the prefix takes one byte: a 10-byte
            // value fits an 11-byte field, but an 11-byte value does not.
            if (int_map <= value.Length) {
                throw new ArgumentException(Resources.TheInputStringIsTooLong);
            }
            // Set data
            byte[] local = new byte[int_map];
            // The cast cannot truncate, because value.Length is at most int_map - 1, which is 255
            // at most.
            local[0] = (byte)value.Length;
            // Bytes after the text stay zero, so an old, longer value is not left behind after the
            // new one.
            Buffer.BlockCopy(value, 0, local, 1, value.Length);
            SetDataBytes(reader, index, local);
        }
    }
}
