/*
 * Converts values to and from the raw bytes of device memory fields, with one writer and one
 * reader for each field kind, plus a set of casts between value types. Every copy method first
 * asks CSimpleDataType.GetValueDataType for a type name for val and switches on that name. It then
 * reads layout options from IMapAttributes, such as padding, nybble swapping, a null byte pattern,
 * a mask, a format or a storage mode, and fills or reads the caller's IByteArray; itemBitSize
 * gives the field width. Readers return their result through ref val, so the caller must pass a
 * val whose current type names the wanted result. CastValue tries CSimpleDataType first and
 * otherwise dispatches on the source type name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using CommonTools.DataTypes;
using DeviceMap;
using CommonTools.Collections;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
    #region Classes
    public static partial class CDataFormats
    {
        #region Enumerations
        /// <summary>
        /// Members take the implicit values 0 to 5, matching the range of the integer format
        /// numbers that the Date methods read from attributes.Format.
        /// </summary>
        public enum FORMAT_TYPE
        {
            NONE,
            FORMAT_1,
            FORMAT_2,
            FORMAT_3,
            FORMAT_4,
            FORMAT_5
        }


        /// <summary>
        /// The order matches the integer char_type codes used by the Char methods, where 0 stores
        /// each character as one byte and 1 stores hex digits.
        /// </summary>
        public enum MEMSTORE_TYPE_CHAR
        {
            ASCII,
            HEX
        }


        /// <summary>
        /// The implicit values 0, 1 and 2 match the integer pad codes used by the Char and
        /// Hexadecimal methods, so both styles mean the same thing: no padding, pad before the
        /// data, pad after the data.
        /// </summary>
        public enum PAD_TYPE
        {
            NONE,
            FRONTPAD,
            BACKPAD
        }


        /// <summary>
        /// Selects which hex nybble digits stand for '*', '#', ',' and, in CPLUS_POUND, '+' and 'G'
        /// in phone numbers; C_POUND is used when Format is missing or is not "A", "B" or "C+".
        /// </summary>
        public enum POUND_FORMAT
        {
            C_POUND,
            A_POUND,
            B_POUND,
            CPLUS_POUND
        }


        /// <summary>
        /// HM_FORMAT puts the hour in the first byte and the minute in the second; MH_FORMAT
        /// reverses them.
        /// </summary>
        public enum TIME_FORMAT
        {
            HM_FORMAT,
            MH_FORMAT
        }


        /// <summary>
        /// DECIMAL_FORMAT keeps each decimal digit in its own nybble, so 45 minutes is stored as
        /// 0x45; HEX_FORMAT stores the plain binary number, so 45 minutes is 0x2D.
        /// </summary>
        public enum TIME_STORAGE
        {
            DECIMAL_FORMAT,
            HEX_FORMAT
        }
        #endregion

        #region Constants
        /// <summary>
        /// Upper limit on the byte count of the buffer that CopyToMemory_Date accepts before it
        /// writes.
        /// </summary>
        private const int MAXBYTES = 4;
        /// <summary>
        /// Used both as the 16-bit field size of two-byte dates and as the radix 16 in
        /// Convert.ToByte and Convert.ToInt32 calls that read hex digit text.
        /// </summary>
        private const int TWOBYTES = 16;
        /// <summary>
        /// The 24-bit size of the three-byte date; ElevenBitConversionFromMem also multiplies by it
        /// to turn a day count into hours.
        /// </summary>
        private const int THREEBYTES = 24;
        /// <summary>
        /// The 32-bit size that selects the seconds-based date layout (format 5).
        /// </summary>
        private const int FOURBYTES = 32;
        /// <summary>
        /// The 48-bit size of the six-byte date, and also the character code of '0', which the
        /// nybble, hex and char code subtracts to turn a digit character into its value.
        /// </summary>
        private const int SIXBYTES = 48;

        private const int BITS_11 = 11;
        /// <summary>
        /// Byte count of a time field and of a two-byte date; both time methods refuse a buffer
        /// longer than this.
        /// </summary>
        private const int MAXBYTES_TIME = 2;
        #endregion

        #region Interface: Write Data From a Value Object to Memory Methods 

        /// <summary>
        /// Write data from a Value Object to Memory for a Bit data type.
        /// </summary>
        /// <param name="val">An object of data type Bit.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_Bit(
                                object val,
                                CommonTools.Collections.IByteArray memory,
                                IMapAttributes attributes,
                                int itemBitSize
                                )
        {
            // The switch uses the type name from CSimpleDataType, not the CLR type, so only the
            // names in the cases are handled; any other name, including "null", matches no case,
            // leaves memory untouched and still returns true.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "boolean":
                case "float":
                case "int":
                case "string":
                case "unsignedByte":
                        {
                        // Clearing first makes the field exactly one byte. Convert.ToByte turns
                        // true into 0x01, rounds a float such as 2.6f to 0x03, parses a string
                        // such as "1" as decimal, and throws for anything outside 0 to 255.
                        memory.Clear();
                        memory.Add(Convert.ToByte(val));
                        break;
                    }
                // A date has no bit form, so it is refused with an exception rather than written.
                case "dateTime":
                    {
                        throw new ArgumentException("CTypeDef_Bit::CopyToMemory ",
                            String.Format("Value type of DateTime Error for bit. [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data from Memory to a Value Object Methods 

        /// <summary>
        /// Write data from Memory to a Value Object for a Bit data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type Bit.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_Bit(
                        CommonTools.Collections.IByteArray memory, 
                        ref object val,
                        IMapAttributes attributes,
                        int itemBitSize
                        )
        {

            // Only memory[0] is read, so memory must hold at least one byte. The type of the
            // incoming val only picks the conversion; val is then replaced by the new value.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "boolean":
                    {
                        // Any non-zero byte gives true and 0x00 gives false.
                        val = Convert.ToBoolean(memory[0]);
                        break;
                    }
                case "float":
                    {
                        // The byte goes through its decimal text, so 0x01 becomes 1.0f and 0xFF
                        // becomes 255.0f.
                        val = Convert.ToSingle(memory[0].ToString());
                        break;
                    }
                case "string":
                    {
                        val = memory[0].ToString();
                        break;
                    }
                // Reading a bit into a date is refused, as in the writer.
                case "dateTime":
                    {
                        throw new ArgumentException("CTypeDef_Bit::CopyFromMemory ",
                            String.Format("Value type of DateTime Error for bit.  [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
                // As with float, the decimal text of the byte is parsed, so the result is 0 to
                // 255.
                case "int":
                    {
                        val = Convert.ToInt32(memory[0].ToString());
                        break;
                    }
                case "unsignedByte":
                    {
                        val = Convert.ToByte(memory[0].ToString());
                        break;
                    }
            }
            // Type names not listed above leave val as it came in and still report success.
            return true;
        }
        #endregion

        #region Interface: Write Data From a Value Object to Memory Methods 

        /// <summary>
        /// Write data from a Value Object to Memory for a Byte data type.
        /// </summary>
        /// <param name="val">An object of data type Byte.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_Byte(
                                                object val,
                                                CommonTools.Collections.IByteArray memory,
                                                IMapAttributes attributes,
                                                int itemBitSize
                                            )
        {
            // nullAttr and swap are worked out before the switch because the string and null paths
            // use the null pattern and every writing path ends with the swap.
            String valType = CSimpleDataType.GetValueDataType(val);
            Object nullAttr = null;
            Boolean swap = false;

            // MemStorage "SWAP" makes SwapNybbles run on the finished bytes at the end of the
            // method, after any branch has written.
            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
            {
                swap = true;
            }

            // The null pattern is only taken from a non-empty attribute set; it is written for
            // blank strings and for null values.
            if (!attributes.IsEmpty && attributes.NullAttr != null)
            {
                nullAttr = attributes.NullAttr;
            }

            switch (valType)
            {
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":
                    {
                        //
                        //Set the memory stream with the byte.
                        //
                        memory.Clear();
                        // Booleans, floats, ints and bytes share one conversion: Convert.ToByte,
                        // which rounds floats and throws above 255 or below 0.
                        memory.Add(Convert.ToByte(val));
                        break;
                    }
                case "string":
                    {
                        //
                        //Check if the value is a string.
                        //If so, check if the value is "".  If so, send the null attribute.
                        //Otherwise, convert the value to a byte.
                        //
                        if (VariantTools.VariantIsBlankString(val))
                        {
                            if (nullAttr != null)
                            {
                                memory.Clear();
                                memory.AddRange((IByteArray)nullAttr);
                            }
                        }
                        else
                        {
                            memory.Clear();
                            // A non-blank string must be decimal text in 0 to 255, e.g. "18"
                            // becomes 0x12; anything else makes Convert.ToByte throw.
                            memory.Add(Convert.ToByte(val));
                        }
                        break;
                    }
                // A null value can only be stored when a null pattern exists; without one there is
                // no byte to write, so the method throws.
                case "null":
                    {
                        //
                        //Check if the value is a null.
                        //If so, check if the value has a null attribute.  If so, send the null attribute.
                        //Otherwise, throw an error.
                        //
                        if (nullAttr != null)
                        {
                            memory.Clear();
                            memory.AddRange((IByteArray)nullAttr);
                        }
                        else
                        {
                            // Thrown when val is null and the attributes give no null pattern.
                            throw new ArgumentException("CTypeDef_Byte::CopyToMemory ",
                                String.Format("Value type Error of null for byte. [Type: {0},  Value: {1}]",
                                valType, Convert.ToString(val)));
                        }
                        break;
                    }
                case "dateTime":
                    {
                        // Dates cannot be written to a byte field.
                        throw new ArgumentException("CTypeDef_Byte::CopyToMemory ",
                            String.Format("Value type Error for byte. [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
            }

            // The swap runs after the null pattern has been copied too, so a NullAttr written here
            // is also passed through SwapNybbles.
            if (swap)
            {
                memory.SwapNybbles();
            }
            return true;
        }
        #endregion

        #region Interface: Write Data from Memory to a Value Object Methods 

        /// <summary>
        /// Write data from Memory to a Value Object for a Byte data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type Byte.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_Byte(
            CommonTools.Collections.IByteArray memory,
            ref object val,
            IMapAttributes attributes,
            int itemBitSize)
        {
            
            // Only the unsignedByte branch below uses swap, the mask or the null pattern; the
            // other types read memory[0] directly.
            string valType = CSimpleDataType.GetValueDataType(val);
            bool swap = false;

            // The SWAP flag is read here but applied only in the unsignedByte branch, just before
            // memory[0] is converted.
            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
            {
                swap = true;
            }

            switch (valType)
            {
                case "boolean":
                    {
                        // A non-zero first byte reads as true.
                        val = Convert.ToBoolean(memory[0]);
                        break;
                    }
                case "float":
                    {
                        // The byte goes through its decimal text, so the result is a float from 0
                        // to 255.
                        val = Convert.ToSingle(memory[0].ToString());
                        break;
                    }
                case "dateTime":
                    {
                        // Reading a byte into a date is refused.
                        throw new ArgumentException("CTypeDef_Byte::CopyFromMemory ",
                            String.Format("Value type Error for byte. [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
                case "string":
                    {
                        // The result is the decimal text of the byte, e.g. 0x2A gives "42", not a
                        // character.
                        val = memory[0].ToString();
                        break;
                    }
                case "int":
                    {
                        // The int result is the unsigned byte value, 0 to 255.
                        val = Convert.ToInt32(memory[0].ToString());
                        break;
                    }
                case "unsignedByte":
                    {
                        // With a mask present, the masked byte is returned at once and neither the
                        // null check nor the nybble swap runs.
                        Object nullAttr = null;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //Get the mask.
                            //If so, apply the mask to the memory.
                            //Otherwise, continue on.
                            //
                            if (attributes.Mask != null)
                            {
                                IByteArray theQMask = new CByteArray();
                                theQMask.Clear();
                                // The mask bytes are gathered into their own CByteArray before
                                // being used with AndWithMask.
                                theQMask.AddRange(attributes.Mask);

                                IByteArray memToView = new CByteArray();
                                // The first argument 1 matches this one-byte field; the UInt16
                                // methods pass 2 and the UInt32 methods pass memory.Count in the
                                // same position. The result lands in memToView and memory is not
                                // reassigned.
                                memToView.AndWithMask(1, memory, 0, theQMask, 0);

                                //
                                //Covert the memory to a Byte.
                                //
                                val = Convert.ToByte(memToView[0].ToString());
                                break;
                            }

                            //
                            //Get the null attribute.
                            //It signifies that the value should return a DBNull.
                            //If no null attribute was set, the value won't return a DBNull.
                            //
                            if (attributes.NullAttr != null)
                            {
                                // The null pattern is only picked up when no mask is set, because
                                // the mask path has already left the switch.
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        //
                        //If we have a null attribute, and the memory is equal to it, then return a DBNull.
                        //Otherwise, just convert the memory a byte.
                        //
                        if ((nullAttr != null) && (memory.Equals((IByteArray)nullAttr)))
                        {
                            val = Convert.DBNull;
                        }
                        else
                        {
                            if (swap)
                            {
                                //
                                //Swap nybbles in a byte, but only if the attribute "MemStorage" equals "SWAP"
                                //
                                memory.SwapNybbles();
                            }

                            // After any swap the byte is read through its decimal text, giving 0
                            // to 255.
                            val = Convert.ToByte(memory[0].ToString());
                        }
                        break;
                    }
                default:
                    {
                        // Type names with no case here, including "null", make the method report
                        // failure with false instead of throwing.
                        return false;
                    }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data From a Value Object to Memory Methods 

        /// <summary>
        /// Write data from a Value Object to Memory for a Char data type.
        /// </summary>
        /// <param name="val">An object of data type Char.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_Char(
                        object val,
                        CommonTools.Collections.IByteArray memory,
                        IMapAttributes attributes,
                        int itemBitSize)
        {
            // Only null and string values can be written to a char field; the other listed types
            // throw.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                // Null is handled like a string: Convert.ToString of a null object gives an empty
                // string, and VariantIsBlankString decides whether the null pattern is used.
                case "null":
                case "string":
                    {
                        // Defaults: pad code 1 (front padding) with pad byte 0xFF, char_type 0
                        // (one byte per character), leading zeros kept and no IP conversion.
                        int pad = 1;
                        int char_type = 0;
                        Boolean leadzero = true;
                        Boolean hexip = false;
                        CommonTools.Collections.IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0xFF);
                        object nullAttr = null;

                        //
                        //See if we were given a null string or an empty one.
                        //
                        if (!attributes.IsEmpty)
                        {
                            // Format is compared by exact match, so "NOLEADZERO" and
                            // "HEXIPADDRESS" cannot both be set at once.
                            if (attributes.Format != null)
                            {
                                //
                                //"NOLEADZERO" means the leading zeroes are removed
                                //
                                String format = attributes.Format;
                                if (format.CompareTo("NOLEADZERO") == 0)
                                {
                                    leadzero = false;
                                }

                                //
                                //"HEXIPADDRESS" means the value is an IP address stored in hex.
                                //
                                if (format.CompareTo("HEXIPADDRESS") == 0)
                                {
                                    hexip = true;
                                }
                            }
                            //
                            //The pad is a char value that is between "\0" and "\u00FF".
                            //Set everything else in the value vector that isn't used with the pad value.
                            //
                            if (attributes.BackPad != null)
                            {
                                // BackPad is read first. NoPadding then overrides it, and FrontPad
                                // is only read when NoPadding is absent, so with both pads and no
                                // NoPadding the front pad wins; a NoPadding value other than
                                // "NOPADDING" leaves the back pad in force.
                                pad = 2;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }
                            //
                            //Nopadding is required if the attribute "NoPadding" returns "Non Padded".
                            //If not, pad charactes are added to the value's BackPad or FrontPad unless the FrontPad is null.
                            //
                            if (attributes.NoPadding != null)
                            {
                                //
                                //Performs character checking for "NonPadded".
                                //If no characters are input, values aren't padded and no null string is input.
                                //
                                if (attributes.NoPadding.ToString() == "NOPADDING")
                                {
                                    // Pad code 0 means every position in the field is taken from
                                    // the value, so the value has to fill the whole field.
                                    pad = 0;
                                }
                            }
                            else if (attributes.FrontPad != null)
                            {
                                pad = 1;
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }
                            //
                            //Attempts to find the MemStorage attribute.
                            //
                            if (attributes.MemStorage != null)
                            {
                                String memStore = attributes.MemStorage;
                                if (memStore.CompareTo("HEX") == 0)
                                {
                                    // HEX storage packs hex digit text into bytes instead of
                                    // storing character codes; any other MemStorage text keeps
                                    // ASCII storage.
                                    char_type = 1;
                                }
                            }
                            //
                            //The nullAttr is a string of bytes that represents
                            //the value that should be sent if a blank value is sent.
                            //
                            if (attributes.NullAttr != null)
                            {
                                // The null pattern is written as-is for a blank value, whatever
                                // the padding and storage settings.
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        // valLength is taken here, before any IP conversion changes dataIn.
                        String dataIn = Convert.ToString(val);
                        int valLength = dataIn.Length;
                        // The field size in bytes, e.g. 64 bits give structSize 8.
                        int structSize = itemBitSize >> 3;
                        // The buffer is rebuilt from scratch; outside the null-pattern path the
                        // loop below adds exactly one byte per iteration, so memory ends up
                        // structSize bytes long.
                        memory.Clear();

                        //
                        //If the given value is a blank string and the nullAttr isn't a null, send the 
                        //nullAttr back.
                        //Otherwise, get the value, pad the character array, and send it to memory
                        //
                        if (VariantTools.VariantIsBlankString(val) && nullAttr != null)
                        {
                            // A blank value with a null pattern stores the pattern instead of
                            // padding.
                            memory.AddRange((IByteArray)nullAttr);
                        }
                        else
                        {
                            if (hexip)
                            {
                                //
                                //Convert the dotted IP address to hex.
                                //
                                if (VariantTools.VariantIsBlankString(val))
                                {
                                    // A blank IP address becomes two zero digits per byte, e.g.
                                    // structSize 4 gives "00000000".
                                    dataIn = new String('0',structSize*2);
                                }
                                else
                                {
                                    string[] splitStr = dataIn.Split('.');
                                    int amt = 0;
                                    dataIn = "";

                                    foreach (string octet in splitStr)
                                    {
                                        // Convert.ToByte with radix 10 throws for an octet that is
                                        // not a decimal number from 0 to 255.
                                        byte temp = Convert.ToByte(octet, 10);

                                        dataIn += temp.ToString("X2");
                                        amt++;
                                    }
                                }
                            }
                            
                            // valIndex moves through dataIn separately from iVal, because pad
                            // positions use no characters.
                            byte writeData = 0;
                            byte thecurrPad = padChar[0];
                            int valIndex = 0;

                            //
                            //Compare the amount of bytes needed in the stream against the amount of 
                            //bytes that need to be in the byte array.
                            //If the pad is a character front pad and the size of the value is less
                            //than the size of the struct, pad the value.
                            //If the pad is a character back pad and the index is past the value, pad the value.
                            //If the storage format is ASCII, write the byte to Memory.
                            //If the storage format is HEX, limit the hex values
                            //for the value between 0 and F.
                            //Otherwise, throw an exception for the Invalid storage attribute.
                            //
                            for(int iVal = 0; iVal < structSize; iVal++)
                            {
                                // Front padding fills the first structSize - valLength positions,
                                // e.g. structSize 8 and "ABC" give five pad bytes and then 'A',
                                // 'B', 'C'.
                                if((pad == 1) && (iVal < (structSize - valLength)))
                                {
                                    writeData = thecurrPad;
                                }
                                else if((pad == 2) && (iVal >= valLength))
                                {
                                    writeData = thecurrPad;
                                }
                                else 
                                {
                                    if (char_type == 0)
                                    {
                                        // ASCII storage keeps the low eight bits of each UTF-16
                                        // character, so 'A' becomes 0x41.
                                        writeData = (byte)dataIn[valIndex++];
                                    }
                                    else if (char_type == 1)
                                    {
                                        // Uppercasing lets the digit arithmetic below treat "a" to
                                        // "f" like "A" to "F".
                                        dataIn = dataIn.ToUpper();
                                        // Text longer than the field in bytes is read as hex digit
                                        // pairs: structSize 4 and "C0A8010A" give the bytes C0 A8
                                        // 01 0A.
                                        if (dataIn.Length > (itemBitSize >> 3))
                                        {
                                            if (leadzero)
                                            {
                                                writeData = Convert.ToByte(dataIn.Substring(valIndex, 2), TWOBYTES);
                                                valIndex += 2;
                                            }
                                            else
                                            {
                                                // With NOLEADZERO each byte takes a single hex
                                                // digit, e.g. "A" becomes 0x0A.
                                                writeData = Convert.ToByte(dataIn.Substring(valIndex, 1), TWOBYTES);
                                                valIndex++;
                                            }
                                        }
                                        else
                                        {
                                            // Shorter text puts one digit value in each byte:
                                            // subtracting 48 maps '0' to '9' to 0 to 9, and a
                                            // further 7 maps 'A' (65) to 10 and 'F' to 15.
                                            writeData = (byte)dataIn[valIndex++];
                                            writeData -= SIXBYTES;
                                            if (writeData > 9)
                                            {
                                                writeData -= 7;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Only reachable if char_type holds something other than 0
                                        // or 1.
                                        throw new ArgumentException("CTypeDef_Char::CopyToMemory ",
                                                String.Format("Invalid storage attribute.", char_type.ToString()));
                                    }
                                }
                                // Exactly one byte is added per position, so the loop's count sets
                                // the field length.
                                memory.Add(writeData);
                            }
                        }
                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":
                case "dateTime":
                {
                    // Numeric, boolean and date values have no character form here.
                    throw new ArgumentException("CTypeDef_Char::CopyToMemory ",
                        String.Format("Value type Error for byte. [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data from Memory to a Value Object Methods 

        /// <summary>
        /// Write data from Memory to a Value Object for a Char data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type Char.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_Char(
                        CommonTools.Collections.IByteArray memory, 
                        ref object val,
                        IMapAttributes attributes,
                        int itemBitSize)
        {
            // Only string targets are decoded; the listed other types throw, and any unlisted type
            // name leaves val unchanged.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "string":
                    {
                        // pad uses the same codes as the writer: 0 none, 1 front, 2 back; front
                        // padding with 0xFF is the default.
                        int pad = 1;
                        Boolean leadzero = true;
                        Boolean nullterminate = false;
                        Boolean hexip = false;
                        int char_type = 0;
                        CommonTools.Collections.IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0xFF);
                        Object nullAttr = null;

                        // Each Format test is an exact match, so only one of NOLEADZERO,
                        // NULLTERMINATE and HEXIPADDRESS can apply.
                        if (attributes.IsEmpty == false)
                        {
                            if (attributes.Format != null)
                            {
                                //
                                //"NOLEADZERO" means the leading zeroes are removed
                                //
                                String format = attributes.Format;
                                if (format.CompareTo("NOLEADZERO") == 0)
                                {
                                    leadzero = false;
                                }

                                //
                                //"NULLTERMINATE" 
                                //
                                if (format.CompareTo("NULLTERMINATE") == 0)
                                {
                                    nullterminate = true;
                                }
                                
                                //
                                //"HEXIPADDRESS"
                                //
                                if (format.CompareTo("HEXIPADDRESS") == 0)
                                {
                                    hexip = true;
                                }
                            }

                            //
                            //The pad is a char value that is between "\0" and "\u00FF".
                            //Check if BackPad exists.
                            //
                            if (attributes.BackPad != null)
                            {
                                // The same order as the writer: BackPad first, then NoPadding
                                // overrides, and FrontPad is read only when NoPadding is absent.
                                pad = 2;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }
                            //
                            //Nopadding is required if the attribute "NoPadding" returns "Non Padded".
                            //If not, pad charactes are added to the value's BackPad or FrontPad.
                            //
                            if (attributes.NoPadding != null)
                            {
                                //
                                //Performs character checking for "NonPadded".
                                //If no characters are input, values aren't padded and no null string is input.
                                //
                                if (attributes.NoPadding.ToString() == "NOPADDING")
                                {
                                    // With no padding, padChar is emptied; neither trim loop reads
                                    // it in that case, because both only run for pad codes 1 and
                                    // 2.
                                    pad = 0;

                                    //
                                    //No characters are input in this case.
                                    //Clear the value.
                                    //
                                    padChar.Clear();
                                }
                            }
                            else if (attributes.FrontPad != null)
                            {
                                pad = 1;
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }
                            //
                            //Attempts to find the MemStorage attribute.
                            //
                            if (attributes.MemStorage != null)
                            {
                                String memStore = attributes.MemStorage;
                                if (memStore.CompareTo("HEX") == 0)
                                {
                                    // HEX storage turns each byte into hex digit text instead of a
                                    // character.
                                    char_type = 1;
                                }
                            }
                            //
                            //The nullAttr is a string of bytes that represents
                            //a blank value.
                            //
                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }


                        // currpad -1 means no byte has been compared to the pad yet; 0 means the
                        // last compared byte matched the pad.
                        StringBuilder strValue = new StringBuilder();
                        int currpad = -1;

                        byte tempChar;
                        // structSize is the field length in bytes, e.g. 64 bits give 8.
                        Int32 structSize = (itemBitSize >> 3);

                        if (nullAttr != null)
                        {
                            CommonTools.Collections.IByteArray locNullAttr = (IByteArray)nullAttr;

                            // The null pattern is checked before any decoding and yields an empty
                            // string at once.
                            if (memory.Equals(locNullAttr))
                            {
                                val = Convert.ToString("");
                                break;
                            }
                        }

                        // The loop reads itemBitSize / 8 bytes from memory, so the buffer must
                        // hold at least that many.
                        for (int currChar = 0; currChar < (itemBitSize >> 3); currChar++)
                        {
                            tempChar = memory[currChar];

                            if (pad == 1)
                            {
                                // Leading pad bytes are skipped. currpad is recomputed only at the
                                // first byte or while bytes still match the pad, so after the
                                // first non-pad byte every later byte is kept, e.g. pad 0xFF and
                                // bytes FF FF 41 FF 42 give "A" then char 0xFF then "B".
                                if (currpad == 0 || currChar == 0)
                                {
                                    currpad = tempChar.CompareTo(padChar[0]);
                                }
                            }

                            // NULLTERMINATE stops at the first zero byte, so any bytes after it
                            // are ignored.
                            if (nullterminate && (tempChar == (byte)'\0'))
                            {
                                break;
                            }

                            if (char_type == 0)
                            {
                                if (currpad != 0)
                                {
                                    // Bytes map one-to-one to characters 0 to 255, and no further
                                    // character set is applied.
                                    strValue.Append((char)tempChar);
                                }
                            }
                            else if (char_type == 1)
                            {
                                if (currpad != 0)
                                {
                                    // Each kept byte becomes uppercase hex: 0x1F gives "1F"; 0x0A
                                    // gives "0A" with leading zeros, or "A" with NOLEADZERO.
                                    String hexVal = tempChar.ToString("X");

                                    if (hexVal.Length <= 1 && leadzero)
                                    {
                                        //
                                        //If a hex value is set but is < 2 in length, add a leading '0' 
                                        //to the string
                                        //
                                        hexVal = hexVal.Insert(0, "0");
                                    }

                                    strValue.Append(hexVal);
                                }
                            }
                            else
                            {
                                throw new ArgumentException("CTypeDef_Char::CopyFromMemory ",
                                        String.Format("Invalid storage attribute.", char_type.ToString()));
                            }
                        }

                        //
                        //Pad variable -- 0 - NoPad, 1 - FrontPad, 2 - BackPad
                        //FrontPad is handled while reading; BackPad is trimmed here.
                        //
                        tempChar = 0;
                        // Back padding is trimmed from the end of the text; trimming stops at the
                        // first character whose code differs from the pad byte, e.g. pad 0x20 and
                        // "AB  " give "AB".
                        if (pad == 2)
                        {
                            currpad = -1;

                            for (int iVal = strValue.Length; iVal > 0; iVal--)
                            {
                                // In HEX storage these are hex digit characters, so the pad byte
                                // is compared with a character code such as 'F' (0x46), not with a
                                // byte value.
                                tempChar = (byte)(strValue[iVal - 1]);

                                if ((currpad == 0) || (iVal == strValue.Length))
                                {
	                                currpad = tempChar.CompareTo(padChar[0]);
                                }

                                if (currpad != 0)
                                {
	                                break;
                                }

                                strValue.Remove(iVal - 1,1);
                            }
                        }

                        if (hexip)
                        {
                            String ipparts = strValue.ToString();
                            strValue = new StringBuilder();

	                        for (int iVal = 0; iVal < ipparts.Length; iVal += 2)
	                        {
		                        byte octet = Convert.ToByte(ipparts.Substring(iVal, 2), TWOBYTES);

		                        if (iVal > 0) {
			                        strValue.Append(".");
		                        }
    
		                        strValue.Append(octet.ToString());
	                        }
                        }

                        //
                        //Reading the firmware version half-bytes
                        //without padded characters.
                        //
                        if (attributes.Format == "VERSION_X.XX")
                        {

                            // VERSION_X.XX drops NUL characters and then puts a dot after the
                            // first character, e.g. "123" becomes "1.23"; one character or less is
                            // left without a dot.
                            strValue.Replace("\0", "");
                            if (strValue.Length > 1)
                            {
                                strValue.Insert(1, ".");
                            }
                        }

                        // The result is always a string here, whatever the storage mode.
                        val = Convert.ToString(strValue.ToString());
                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":
                case "dateTime":
                    {
                    // Numeric, boolean and date targets have no decoding from a char field.
                    throw new ArgumentException("CTypeDef_Char::CopyFromMemory ",
                        String.Format("Value type of DateTime Error for bit. [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data From a Value Object to Memory Methods 

        /// <summary>
        /// Write data from a Value Object to Memory for a Date data type.
        /// </summary>
        /// <param name="val">An object of data type Date.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_Date(
                        Object val, 
                        IByteArray memory,
                        IMapAttributes attributes,
                        int itemBitSize)
        {
            //
            // Value is larger than the max allowed by its possible sizes.
            //
            if (memory.Count > MAXBYTES)
            {
                // The check runs on the incoming buffer before it is cleared, so a buffer already
                // holding more than four bytes is refused.
                throw new ArgumentException("CTypeDef_Date::CopyToMemory Value too large for Date.", memory.ToString());
            }

            // Only DateTime values are written; the listed other types throw, and an unlisted name
            // such as "null" writes nothing and returns true.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "dateTime":
                    {
                        // The value must be a DateTime, or the cast throws InvalidCastException.
                        DateTime datetimeVal = (DateTime)val;
                        int iFormat = 0;
                        Object nullAttr = null;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //Convert FormatAttribute from string to int
                            //
                            if (attributes.Format != null)
                            {
                                // The format number is parsed with radix 16; for the digits 1 to 5
                                // used below this gives the same number as the radix 10 parse in
                                // the reader.
                                iFormat = Convert.ToInt32(attributes.Format, TWOBYTES);
                            }

                            //
                            //NullAttribute byte array is assigned to variable
                            //nullAttr
                            //
                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }
                        //
                        //Format types [0], 1, 2, 3, 4, 5
                        //Format type 0 is a invalid format
                        //

                        memory.Clear();

                        // A null date with a null pattern stores the pattern; a null date without
                        // one goes on to the normal encoding.
                        if ((DateTools.IsNullDateTime(val)) && (nullAttr != null))
                        {
                            memory.AddRange((IByteArray)nullAttr);
                        }
                        else
                        {
                            int retVal = -1;

                            // Format 2 is only valid for a 24-bit field; the format and size must
                            // match one of the pairs below, or the final else throws.
                            if ((iFormat == 2) && (itemBitSize == THREEBYTES))
                            {
                                retVal = ThreeByteConversionToMem(ref memory, datetimeVal);

                                if (retVal < 0)
                                {
                                    throw new ArgumentException("CTypeDef_Date::CopyToMemory ",
                                            String.Format("conversion Error for date. Format 2", retVal.ToString()));
                                }
                            }
                            else if (((iFormat == 1) || (iFormat == 4)) && 
                                        (itemBitSize == TWOBYTES))
                            {
                                // Formats 1 and 4 share the two-byte layout and differ only in
                                // their base year, which WordConversionToMem picks.
                                retVal = WordConversionToMem(ref memory, datetimeVal, iFormat);

                                if (retVal < 0)
                                {
                                    throw new ArgumentException("CTypeDef_Date::CopyToMemory ",
                                            String.Format("conversion Error for date. Format 1", retVal.ToString()));
                                }
                            }
                            else if ((iFormat == 5) && 
                                        (itemBitSize == FOURBYTES))
                            {
                                // Format 5 stores seconds counted from the start of 2000; a date
                                // before that makes SecondsConversionToMem return a negative
                                // number, which leads to this throw.
                                retVal = SecondsConversionToMem(ref memory, datetimeVal);

                                if (retVal < 0)
                                {
                                    throw new ArgumentException("CTypeDef_Date::CopyToMemory ",
                                            String.Format("conversion Error for date. Format 5", retVal.ToString()));
                                }
                            }
                            else
                            {
                                // Every other format and size pair is refused, including format 1
                                // with 48 bits, which CopyFromMemory_Date can read but no method
                                // here writes.
                                throw new ArgumentException("CTypeDef_Date::CopyToMemory ",
                                        String.Format("format or byte size Error for date.",
                                        iFormat.ToString(), itemBitSize.ToString()));
                            }
                        }

                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "string":
                case "unsignedByte":
                    {
                    // Non-date values cannot be written to a date field.
                    throw new ArgumentException("CTypeDef_Date::CopyToMemory ",
                        String.Format("Value type Error for date.  [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data from Memory to a Value Object Methods 

        /// <summary>
        /// Write data from Memory to a Value Object for a Date data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type Date.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_Date(CommonTools.Collections.IByteArray memory, ref object val, 
                                                IMapAttributes attributes, Int32 itemBitSize)
        {   
            //
            // Value is larger than the max allowed by its possible sizes.
            //
            if (memory.Count > SIXBYTES)
            {
                // Memory of more than 48 bytes is refused before anything is decoded.
                throw new ArgumentException("CTypeDef_Date::CopyFromMemory Value too large for Date.", memory.ToString());
            }


            // Both string and dateTime targets are decoded; the listed numeric and boolean types
            // throw.
            string valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "string":
                case "dateTime":
                    {
                        int iFormat = 0;
                        Object nullAttr = null;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //Convert FormatAttribute from string to int
                            //
                            if (attributes.Format != null)
                            {
                                // The format number is parsed as decimal here.
                                iFormat = Convert.ToInt32(attributes.Format, 10);
                            }

                            //
                            //NullAttribute byte array is assigned to variable
                            //nullAttr
                            //
                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        //
                        //Format types [0], 1, 2, 3, 4, 5
                        //Format type 0 is a invalid format
                        //
                        if ((nullAttr != null) && (memory.Equals((IByteArray)nullAttr)))
                        {
                            // A null pattern match gives the null date from DateTools instead of
                            // decoding.
                            val = DateTools.ConvertToNullDateTime();
                        }
                        else
                        {
                            if (((iFormat == 1) || (iFormat == 4)) && 
                                    (itemBitSize == TWOBYTES))
                            {
                                // The two-byte path assigns a DateTime even when val held a
                                // string.
                                val = WordConversionFromMem(memory, iFormat);   
                                
                            } 
                            else if ((iFormat == 1) && 
                                        (itemBitSize == SIXBYTES))
                            {
                                DateTime datetimeVal = SixByteConversionFromMem(memory, iFormat);

                                // Only the six-byte path honours a string target, formatting the
                                // date with the general "G" pattern.
                                if (valType == "string")
                                {
                                    val = datetimeVal.ToString("G");
                                }
                                else
                                {
                                    val = datetimeVal;
                                }

                            } 
                            else if ((iFormat == 2) && 
                                        (itemBitSize == THREEBYTES))
                            {
                                // Like the two-byte path, the three-byte path always assigns a
                                // DateTime.
                                val = ThreeByteConversionFromMem(memory, iFormat);
                            }
                        }
                        // When no format and size pair matches, val keeps its incoming value and
                        // true is still returned.
                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":
                    {
                    throw new ArgumentException("CTypeDef_Date::CopyToMemory ",
                        String.Format("Value type Error for date.  [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Convert type methods

        /// <summary>
        /// Byte 0 holds the tens and units of the day of year as two decimal nybbles; the low two
        /// bits of byte 1 hold the hundreds digit and its upper six bits hold the years since the
        /// base year.
        /// </summary>
        private static DateTime WordConversionFromMem(IByteArray memory, int iFormat)
        {
            int iDayOfYear, iYear;
            Int32 ibase_year = 2000;

            if (iFormat == 4)
            {
                // Format 4 counts years from 1998 instead of 2000.
                ibase_year = 1998;
            }
            //
            //The dec equivalent is provided
            //
            iDayOfYear = (memory[0] >> 4) * 10;
            // E.g. byte 0 = 0x45 gives 4 * 10 + 5 = 45.
            iDayOfYear += (memory[0] & 0xF); 
            // E.g. byte 1 = 0x36: 0x36 & 3 = 2 adds 200, giving day 245.
            iDayOfYear += ((memory[1] & 3) * 100);
            // 0x36 >> 2 = 13, so the year is 13 years after the base; six bits allow offsets 0 to
            // 63.
            iYear = (memory[1] >> 2);
            iYear += ibase_year;

            DateTime myDateTimeConversion = new DateTime(iYear, 1, 1);
            // Day 1 gives the first of January; day 0 gives the last day of the year before.
            myDateTimeConversion = myDateTimeConversion.AddDays(iDayOfYear - 1);

            return myDateTimeConversion;
        }

        /// <summary>
        /// Writes the layout that WordConversionFromMem reads: two day digits in byte 0, the
        /// hundreds digit and six bits of year offset in byte 1.
        /// </summary>
        private static int WordConversionToMem(ref IByteArray memory, 
                                                    DateTime datetimeVal, 
                                                    int iFormat)
        {
            Int32 ibase_year = 2000;

            if (iFormat == 4)
            {
                ibase_year = 1998;
            }
            //
            //Storage is hard-limited to
            //two bytes.
            //
            memory.Clear();
            // Adds two zero bytes, giving the slots that the next lines fill by index.
            memory.AddRange(MAXBYTES_TIME, 0);

            //
            //The dec equivalent is provided
            //
            String str = datetimeVal.DayOfYear.ToString("000");

            // The last two digits are parsed as hex, so "45" becomes 0x45 and each digit keeps its
            // own nybble.
            memory[0] = Convert.ToByte(str.Substring(1), TWOBYTES);
            // The hundreds digit, 0 to 3, fills the low two bits of byte 1.
            memory[1] = Convert.ToByte(Convert.ToByte((str.Substring(0,1)), TWOBYTES) & 3);

            // Years before the base year wrap through the mask instead of failing.
            byte bYear = (byte)((datetimeVal.Year - ibase_year) & 0xFF);

            // Shifting up by two and masking keeps only the low six bits of the year offset, e.g.
            // 13 gives 0x34.
            bYear = Convert.ToByte((bYear << 2) & 0xFF);

            // Combining with the hundreds digit gives byte 1, e.g. 0x34 | 2 = 0x36.
            memory[1] |= bYear;

            // Always returns 0, so the caller's error check cannot fire for this layout.
            return 0;

        }

        /// <summary>
        /// Three decimal-nybble bytes: byte 0 holds the last two digits of the day of year, byte 1
        /// the hundreds digit, byte 2 the two-digit year after 2000.
        /// </summary>
        private static DateTime ThreeByteConversionFromMem(IByteArray memory, int iFormat)
        {
            String strMonthDay;
            int iDayOfYear;
            int iYear;

            strMonthDay = memory[0].ToString("X");

            for (int tempChar=(int)'A'; tempChar<(int)'G'; tempChar++)
            {
                // Hex letters in byte 0 are replaced by 0 before the decimal parse, e.g. 0x4A
                // reads as 40.
                strMonthDay = strMonthDay.Replace((char)tempChar, '0');
            }
            //
            //The dec equivalent is provided
            //
            iDayOfYear = 100 * (Convert.ToInt32(memory[1].ToString("X")));

            iDayOfYear += (Convert.ToInt32(strMonthDay, 10));

            iYear = 2000;
            // E.g. byte 2 = 0x13 adds 13 to 2000.
            iYear += Convert.ToInt32(memory[2].ToString("X"));

            DateTime myDateTimeConversion = new DateTime(iYear, 1, 1);
            // The day of year counts from the first of January, so day 1 adds nothing.
            myDateTimeConversion = myDateTimeConversion.AddDays(iDayOfYear - 1);

            return myDateTimeConversion;
        }

        private static int ThreeByteConversionToMem(ref IByteArray memory, DateTime datetimeVal)
        {
            //
            //Storage is hard-limited to
            //24 bits.
            //
            memory.Clear();
            // THREEBYTES / 8 gives three zero slots, filled by index below.
            memory.AddRange(THREEBYTES/8, 0);

            //
            //The dec equivalent is provided
            //
            String str = datetimeVal.DayOfYear.ToString("000");
            // E.g. day 245: "45" parsed as hex gives 0x45.
            memory[0] = Convert.ToByte(str.Substring(1), TWOBYTES);
            // The hundreds digit is parsed as decimal, which for 0 to 3 gives the same byte as a
            // decimal nybble.
            memory[1] = Convert.ToByte(str.Substring(0, 1));


            int iYear = datetimeVal.Year % 100;

            // The two-digit year is parsed as hex, so year 13 becomes 0x13 and year 5 becomes
            // 0x05.
            memory[2] = Convert.ToByte(iYear.ToString(), TWOBYTES);
 
            return 0;
        }

        private static DateTime ElevenBitConversionFromMem(IByteArray memory, int iFormat)
        {
            //
            //Memory[1] & 0xE0
            //
            int iElevenBit = memory[1] & 0xE0;

            iElevenBit <<= 3;

            // Byte 0 fills bits 0 to 7, giving an 11-bit count, e.g. byte 1 = 0x20 and byte 0 =
            // 0x05 give 0x100 | 5 = 261.
            iElevenBit |= (Int32)((memory[0]));

            // The count is taken as days before today and turned into hours: 261 becomes -6264
            // hours.
            long lDayOfTime = (0 - (iElevenBit)) * THREEBYTES;

            //
            //Place Current Date into Date Time
            //
            DateTime myDateTimeConversion = DateTime.Today;
            // The result starts from today's midnight, so it depends on the day the code runs.
            myDateTimeConversion = myDateTimeConversion.AddHours(lDayOfTime);

            return myDateTimeConversion;
        }

        private static int SecondsConversionToMem(ref IByteArray memory, DateTime datetimeVal)
        {
            // The reference point is midnight at the start of 2000, compared by ticks without
            // regard to DateTimeKind.
            DateTime compare = new DateTime(2000, 1, 1, 0, 0, 0);

            TimeSpan timeVal = new TimeSpan(datetimeVal.Ticks - compare.Ticks);

            if (timeVal.TotalSeconds < 0)
            {
                // A date before the reference gives a negative count, which the caller treats as a
                // failure.
                return Convert.ToInt32(timeVal.TotalSeconds);
            }

            // Fractions of a second are dropped by the cast.
            UInt32 value = (UInt32) timeVal.TotalSeconds;
            // BitConverter uses the machine's byte order, little-endian on usual platforms, so one
            // day (86400 = 0x15180) becomes 80 51 01 00.
            Byte[] longVal = BitConverter.GetBytes(value);
            // The bytes are appended, so the caller must clear memory first, as CopyToMemory_Date
            // does.
            memory.AddRange(longVal);

            // Writes the seconds and the memory bytes to the trace listeners.
            System.Diagnostics.Trace.WriteLine(String.Format("SecondsConversionToMem() :  TotalSeconds{0} Memory{1}<<<<<<<<<<<<\n",
                value.ToString(),memory.ToString()));

            return 0;
        }

        private static DateTime SixByteConversionFromMem(IByteArray memory, int format)
        {
            // Any format other than 1 returns DateTime.MinValue.
            DateTime datetimeVal = DateTime.MinValue;

            if (format == 1)
            {
	            datetimeVal = new DateTime(2000, 1, 1);

	            for (int iChar = 0; iChar < 6; iChar++)
	            {
		            // Each byte is rewritten in the caller's memory from decimal nybbles to
		            // binary, e.g. 0x13 becomes 13; a nybble from A to F makes Convert.ToByte
		            // throw, and at least six bytes are needed.
		            memory[iChar] = Convert.ToByte(memory[iChar].ToString("X"));
	            }

	            // Byte 0 is the number of years after 2000.
	            datetimeVal = datetimeVal.AddYears(memory[0]);
	
	            // Month, day, hour, minute and second are each added only when in range; a field
	            // outside its range is ignored and stays at its starting value.
	            if ((memory[1] > 0) && (memory[1] <= 12))
	            {
		            datetimeVal = datetimeVal.AddMonths(memory[1] - 1);
	            }
	
	            if ((memory[2] > 0) && (memory[2] <= 31))
	            {
		            // Days are added from the first of the month, so day 31 in a 30-day month
		            // rolls into the next month.
		            datetimeVal = datetimeVal.AddDays(memory[2] - 1);
	            }
	
	            // An hour of 0 adds nothing, so midnight and an ignored hour look the same.
	            if ((memory[3] > 0) && (memory[3] <= 23))
	            {
		            datetimeVal = datetimeVal.AddHours(memory[3]);
	            }
	
	            if ((memory[4] > 0) && (memory[4] <= 59))
	            {
		            datetimeVal = datetimeVal.AddMinutes(memory[4]);
	            }
	
	            if ((memory[5] > 0) && (memory[5] <= 59))
	            {
                    // E.g. the last three bytes 0x14 0x30 0x00 give 14:30:00.
                    datetimeVal = datetimeVal.AddSeconds(memory[5]);
                }
            }

            return datetimeVal;
        }
        #endregion

        #region Interface: Write Data From a Value Object to Memory Methods (Hexadecimal)

        /// <summary>
        /// Write data from a Value Object to Memory for a Hexadecimal data type.
        /// </summary>
        /// <param name="val">An object of data type Hexadecimal.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_Hexadecimal(
                        object val, 
                        CommonTools.Collections.IByteArray memory,
                        IMapAttributes attributes,
                        int itemBitSize)
        {
            
            // Ints and strings are accepted; an int becomes its uppercase hex text first, so the
            // rest of the method handles only strings.
            String valType = CSimpleDataType.GetValueDataType(val);

            if (valType == "int")
            {
                // E.g. 255 becomes "FF" and -1 becomes "FFFFFFFF".
                val = Convert.ToInt32(val).ToString("X");
                valType = "string";
            }

            switch (valType)
            {
                case "string":
                    {
                        //
                        //Pad type: 0 - NoPad, 1 - FrontPad, 2 - BackPad
                        //
                        int pad = 1;
                        CommonTools.Collections.IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0x0F);
                        Boolean swap = false;
                        Object nullAttr = null;

                        if (attributes.IsEmpty == false)
                        {
                            // The same order as the Char writer: BackPad, then NoPadding
                            // overrides, then FrontPad only when NoPadding is absent.
                            if (attributes.BackPad != null)
                            {
                                pad = 2;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }

                            if (attributes.NoPadding != null)
                            {
                                if (attributes.NoPadding.ToString() == "NOPADDING")
                                {
                                    pad = 0;
                                }
                            }
                            else if (attributes.FrontPad != null)
                            {
                                pad = 1;
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }

                            //
                            //Nybbles are swapped if MemStorage is "SWAP".
                            //
                            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
                            {
                                swap = true;
                            }

                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        String dataIn = val.ToString();
                        int valLength = dataIn.Length;
                        // The field size in nybbles, e.g. 16 bits give 4.
                        Int32 structSize = itemBitSize >> 2;
     
                        memory.Clear();

                        if ((VariantTools.VariantIsBlankString(val)) && (nullAttr != null))
                        {
                            // A blank value with a null pattern stores the pattern and skips both
                            // the loop and the swap.
                            memory.AddRange((IByteArray)nullAttr);
                        }
                        else
                        {
                            byte writeData = 0;
                            byte tempWriteData = 0;
                            byte thePad = padChar[0];
                            //
                            //if pad = 1, the pad nybbles come before the data.
                            //if pad = 2, the pad nybbles come after the data.
                            //

                            int theVal = 0;

                            for (int currSize = 0; currSize < structSize; currSize++) 
                            { 
                                // Front padding fills the first structSize - valLength nybbles,
                                // e.g. 16 bits and "1F" give F, F, 1, F with the default pad.
                                if (pad == 1 && currSize < (structSize - valLength)) 
                                { 
                                    tempWriteData = thePad; 
                                } 
                                else if (pad == 2 && currSize >= valLength) 
                                { 
                                    tempWriteData = thePad; 
                                } 
                                else 
                                {
                                    // With NOPADDING and an empty string this branch is skipped
                                    // and tempWriteData keeps 0, so every nybble stays 0.
                                    if (valLength > 0)
                                    {
	                                    // Subtracting 48 maps '0' to '9' to 0 to 9; the arithmetic
	                                    // assumes digits and uppercase A to F.
	                                    tempWriteData = 
		                                    (byte)(dataIn[theVal++] - SIXBYTES); 
                                     
	                                    if (tempWriteData > 9) 
	                                    {
		                                    // 'A' (65) minus 48 is 17, and minus 7 gives 10.
		                                    tempWriteData -= 7; 
	                                    }
                                    }
                                } 

                                // Even positions go into the high nybble; the low eight bits of
                                // the shifted value are kept, so a pad byte of 0xFF still gives
                                // 0xF0.
                                if ((currSize % 2) == 0) 
                                { 
                                    int nibbleSize = 4;
                                    writeData |= (byte)(tempWriteData << nibbleSize);
                                } 
                                else 
                                { 
                                    // Only the low four bits are kept for the low nybble.
                                    tempWriteData &= 0x0F;
                                    writeData |= tempWriteData; 
                                    // Bytes are completed in order, so inserting at currSize / 2
                                    // appends them: "1F" in 16 bits with the default pad gives FF
                                    // 1F.
                                    memory.Insert(currSize/2, writeData);
                                    writeData = 0;
                                } 
                            }

                            if (swap)
                            {
                                // SwapNybbles is applied to every finished byte of the field.
                                memory.SwapNybbles();
                            }
                        }
                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":

                case "dateTime":
                    {
                    // The int case never gets here, because ints were turned into strings above.
                    throw new ArgumentException("CTypeDef_Hexadecimal::CopyToMemory ",
                        String.Format("Value type Error for hexadecimal. [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data from Memory to a Value Object Methods (Hexadecimal)

        /// <summary>
        /// Write data from Memory to a Value Object for a Hexadecimal data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type Hexadecimal.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_Hexadecimal(
                                            IByteArray memory, 
                                            ref object val, 
                                            IMapAttributes attributes,
                                            Int32 itemBitSize)
        {
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                 case "string":
                    {
                        // Unlike the writer, the default here is no trimming, so leading pad
                        // digits stay unless FrontPad or BackPad is set.
                        int pad = 0;
                        IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0x0F);
                        Boolean swap = false;
                        Object nullAttr = null;
                        StringBuilder strValue = new StringBuilder();
                        int currpad = -1;


                        if (attributes.IsEmpty == false)
                        {
                            // The same attribute order as the writers: BackPad, then NoPadding,
                            // then FrontPad only when NoPadding is absent.
                            if (attributes.BackPad != null)
                            {
                                pad = 2;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }

                            if (attributes.NoPadding != null)
                            {
                                if (attributes.NoPadding.ToString() == "NOPADDING")
                                {
                                    pad = 0;
                                    padChar.Clear();
                                }
                            }
                            else if (attributes.FrontPad != null)
                            {
                                pad = 1;
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }

                            //
                            //For general purpose firmware reading.
                            //Keeps the leading zero.
                            //
                            if (attributes.Format != null && attributes.Format == "LEADZERO")
                            {
                                // LEADZERO cancels trimming when the front pad is 0, so leading
                                // zero digits are kept, e.g. a field holding 0x00 0x12 reads
                                // "0012" instead of "12".
                                if (pad == 1 && padChar[0] == 0)
                                {
                                    pad = 0;
                                    padChar.Clear();
                                }
                            }

                            //
                            //Nybbles are swapped if MemStorage is "SWAP".
                            // 
                            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
                            {
                                swap = true;
                            }

                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }


                        // The null pattern is compared before any swap, so it must match the bytes
                        // as stored.
                        if (nullAttr != null)
                        {
                            IByteArray locNullAttr = (IByteArray)nullAttr;
                            if (memory.Equals(locNullAttr))
                            {
                                val = Convert.ToString("");
                                break;
                            }
                        }

                        if (swap)
                        {
                            // The swap is done on the caller's memory before decoding, so that
                            // buffer changes.
                            memory.SwapNybbles();
                        }

                        // Format "0-0" writes the decimal value of each byte joined with dashes
                        // and ignores padding, e.g. 0x01 0x0A 0xFF gives "1-10-255".
                        if (attributes.Format == "0-0")
                        {
                            //
                            //Format all the bytes with a '-'
                            //into the string to display
                            //
                            for (Int32 currChar = 0; currChar < itemBitSize / 8; currChar++)
                            {
                                strValue.Append(memory[currChar].ToString());

                                if (currChar < ((itemBitSize / 8) - 1))
                                {
                                    strValue.Append("-");
                                }

                            }

                            val = strValue.ToString();
                            break;

                        }

                        byte tempChar = 0;

                        // One hex digit is produced per nybble, high nybble first, for itemBitSize
                        // / 4 nybbles.
                        for (int currChar = 0; currChar < (itemBitSize >> 2); currChar++)
                        {
                            tempChar = memory[currChar/2];

                            if ((currChar % 2) == 0)
                            {
                                //
                                //Even nybble index takes the high nybble.
                                //
                                int nibbleSize = 4;
                                tempChar = (byte)(tempChar >> nibbleSize);
                            }

                            tempChar &= 0x0F;

                            if (pad == 1)
                            {
                                // Leading pad nybbles are skipped until the first non-pad nybble,
                                // after which all nybbles are kept, e.g. pad 0 and bytes 0F 2A
                                // give "F2A".
                                if (currpad == 0 || currChar == 0)
                                {
	                                currpad = tempChar.CompareTo(padChar[0]);
                                }
                            }

                            // With no front padding currpad stays -1, so every nybble is kept.
                            if (currpad != 0)
                            {
                                strValue.Append(tempChar.ToString("X"));
                            }
                        }

                        tempChar = 0;

                        // Back padding is trimmed by turning each trailing hex digit back into its
                        // value and comparing it with the pad, e.g. "12FF" with pad 0x0F becomes
                        // "12".
                        if (pad == 2)
                        {
                            currpad = -1;

                            for (int iVal = strValue.Length; iVal > 0; iVal--)
                            {
                                tempChar = (byte)(strValue[iVal - 1] - SIXBYTES);

                                if (tempChar > 9)
                                {
                                    tempChar -= 7;
                                }

                                if ((currpad == 0) || (iVal == strValue.Length))
                                {
	                                currpad = tempChar.CompareTo(padChar[0]);
                                }

                                if (currpad != 0)
                                {
	                                break;
                                }

                                strValue.Remove(iVal - 1,1);
                            }
                        }

                        // The result is always uppercase hex text, or an empty string.
                        val = Convert.ToString(strValue.ToString());
                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":

                case "dateTime":
                    {
                    throw new ArgumentException("CTypeDef_Hexadecimal::CopyFromMemory ", 
                        String.Format("Value type Error for hexadecimal. [Type: {0},  Value: {1}]", 
                        valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data From a Value Object to Memory Methods (Nybble)

        /// <summary>
        /// Write data from a Value Object to Memory for a Nybble data type.
        /// </summary>
        /// <param name="val">An object of data type Nybble.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_Nybble(
                                object val, 
                                CommonTools.Collections.IByteArray memory,
                                IMapAttributes attributes,
                                int itemBitSize)
        {
            // Ints and strings are written the same way, through the decimal text of the value.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "int":

                case "string":
                    {
                        //
                        //Declared as either NONE = 0, FrontPad = 1 or BackPad = 2
                        //
                        PAD_TYPE pad = PAD_TYPE.FRONTPAD;
                        Boolean swap = false;
                        IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0x0F);
                        object nullAttr = null;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //Pad should be set to PAD_TYPE::FRONTPAD or PAD_TYPE::BACKPAD
                            //depending on the "FrontPad" and "BackPad" attributes
                            //
                            if (attributes.BackPad != null)
                            {
                                // Here FrontPad is read after BackPad and replaces it, and
                                // NOPADDING is read last and overrides both, an order that differs
                                // from the Char and Hexadecimal methods.
                                pad = PAD_TYPE.BACKPAD;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }

                            if (attributes.FrontPad != null)
                            {
                                pad = PAD_TYPE.FRONTPAD;
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }

                            if (attributes.NoPadding != null)
                            {
                                if (attributes.NoPadding.ToString() == "NOPADDING")
                                {
                                    pad = PAD_TYPE.NONE;
                                    padChar.Clear();
                                }
                            }

                            //
                            //Test to see if we need to call SwapNybbles()
                            //
                            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
                            {
                                swap = true;
                            }

                            //
                            //If there's a null attribute, store it in nullAttr
                            //
                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        String dataIn = val.ToString();
                        int valLength = dataIn.Length;
                        // The field size in nybbles, e.g. 16 bits give 4.
                        Int32 structSize = itemBitSize >> 2;

                        memory.Clear();

                        if (VariantTools.VariantIsBlankString(val))
                        {
                            // A blank value with any pad attribute fills the whole field with the
                            // pad nybble; the byte count rounds up, e.g. 12 bits give 2 bytes.
                            // This path leaves without swapping.
                            if ((attributes.BackPad != null) || (attributes.FrontPad != null))
                            {
                                memory.AddRange((itemBitSize + 7) / 8,0);
                                memory.SetAllNybbles(padChar[0]);

                                break;
                            }
                            else if (nullAttr != null)
                            {
                                memory.Clear();
                                // Without pad attributes, a blank value stores the null pattern,
                                // also without swapping.
                                memory.AddRange((IByteArray)nullAttr);

                                break;
                            }

                            //
                            //No nulls.
                            //
                        
                        }

                        // A blank value with neither pads nor a null pattern falls through to the
                        // loop with an empty string.
                        byte writeData = 0;
                        byte tempWriteData;

                        //
                        //if pad = FRONTPAD, the pad nybbles come before the data.
                        //if pad = BACKPAD, the pad nybbles come after the data.
                        //

                        byte thePad = padChar[0];

                        //
                        //theVal is the real counter for the number of values in the dataIn
                        //
                        int theVal = 0;
                        for (int currSize = 0; currSize < structSize; currSize++)
                        {
                            // Front padding fills the first structSize - valLength nybbles, e.g.
                            // "12" in 16 bits gives F, F, 1, 2 and bytes FF 12.
                            if (pad == PAD_TYPE.FRONTPAD && currSize < (structSize - valLength))
                            {
                                tempWriteData = thePad;
                            }
                            else if (pad == PAD_TYPE.BACKPAD && currSize >= valLength)
                            {
                                tempWriteData = thePad;
                            }
                            else
                            {
                                // Subtracting 48 and keeping four bits turns '0' to '9' into 0 to
                                // 9; the value is masked before the range check below.
                                tempWriteData = 
                                    (byte)((dataIn[theVal++] - SIXBYTES) & 0x0F);

                                // Only decimal digits are allowed in a nybble field; a value above
                                // 9 after masking throws.
                                if (tempWriteData > 9)
                                {
                                    throw new ArgumentException("CTypeDef_Nybble::CopyToMemory ",
                                    String.Format("Value out of range. [{0}]", val.ToString() )); 
                                }
                            }

                            int nibbleSize = 4;
                            if ((currSize % 2) == 0)
                            {
                                writeData |= (byte)(tempWriteData << nibbleSize);
                            }
                            else
                            {
                                writeData |= tempWriteData;
                                // Bytes are completed in order, so the insert at currSize / 2
                                // appends them.
                                memory.Insert(currSize / 2, writeData);
                                writeData = 0;
                            }
                        }

                        if (swap)
                        {
                            // SwapNybbles runs on the whole finished field.
                            memory.SwapNybbles();
                        }

                        break;
                    }
                case "boolean":
                case "float":
                case "unsignedByte":
                case "dateTime":
                {

                    // Boolean, float, byte and date values cannot be written to a nybble field.
                    throw new ArgumentException("CTypeDef_Nybble::CopyToMemory ",
                        String.Format("Value type Error for nybble. [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data from Memory to a Value Object Methods (Nybble)

        /// <summary>
        /// Write data from Memory to a Value Object for a Nybble data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type Nybble.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_Nybble(
                                IByteArray memory, 
                                ref object val,
                                IMapAttributes attributes,
                                Int32 itemBitSize)
        {
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "int":

                case "string":
                    {
                        // Front trimming is the default; there is no NOPADDING handling here, so
                        // trimming is off only when BackPad switches to back trimming.
                        Boolean frontPad = true;
                        CommonTools.Collections.IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0x0F);
                        Boolean swap = false;
                        Object nullAttr = null;
                        StringBuilder strValue = new StringBuilder();
                        int currpad = -1;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //If the attribute "BackPad" exists frontPad = false,
                            //otherwise frontPad = true
                            //
                            if (attributes.BackPad != null)
                            {
                                frontPad = false;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }

                            // FrontPad only replaces the pad digit and does not switch back to
                            // front trimming, so with both pads the text is trimmed at the back
                            // using FrontPad's digit.
                            if (attributes.FrontPad != null)
                            {
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }

                            //
                            //Test to see if we need to call SwapNybbles()
                            //
                            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
                            {
                                swap = true;
                            }

                            //
                            //If there's a null attribute, store it in nullAttr
                            //
                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        if (nullAttr != null)
                        {
                            IByteArray locNullAttr = (IByteArray)nullAttr;

                            // A null match yields an empty string even when val held an int.
                            if (memory.Equals(locNullAttr))
                            {
                                val = Convert.ToString("");
                                break;
                            }
                        }

                        if (swap)
                        {
                            // The swap is done on the caller's memory after the null check, so the
                            // null pattern is compared with the bytes as stored.
                            memory.SwapNybbles();
                        }

                        //
                        //Higher nibble   Lower nibble
                        //Even nybble indexes take the high nybble, odd ones the low nybble.
                        //
                        byte tempChar;
                        // One nybble is read per step, high nybble first, for itemBitSize / 4
                        // nybbles.
                        for (int currChar = 0; currChar < (itemBitSize >> 2); currChar++)
                        {
                            tempChar = memory[currChar/2];

                            //
                            //If nybble index is even
                            //
                            if ((currChar % 2) == 0)
                            {
                                //
                                //The nibble size is just 4 bits.
                                //
                                int nibbleSize = 4;
                                tempChar = (byte)(tempChar >> nibbleSize);
                            }
                            tempChar &= 0x0F;

                            if (frontPad)
                            {
                                // Leading pad nybbles are skipped until the first non-pad nybble;
                                // after that all nybbles are kept.
                                if (currpad == 0 || currChar == 0)
                                {
                                    currpad = tempChar.CompareTo(padChar[0]);
                                }
                            }
	            
                            if (currpad != 0)
                            {
                                strValue.Append(tempChar.ToString("X"));
                            }
                        }

                        tempChar = 0;

                        if (!frontPad)
                        {
                            currpad = -1;
                            for (int iVal = strValue.Length; iVal > 0; iVal--)
                            {
                                //
                                //Storage char algorithm calculations require the value to be lowered by '7'
                                //For the data and padding to be displayed correctly.
                                //
                                tempChar = (byte)(strValue[iVal - 1] - SIXBYTES);

                                if (tempChar > 9)
                                {
                                    tempChar -= 7;
                                }

                                if ((currpad == 0) || (iVal == strValue.Length))
                                {
                                    currpad = tempChar.CompareTo(padChar[0]);
                                }

                                // Trimming only stops at a non-pad nybble that is a decimal digit,
                                // so trailing A to F nybbles are removed even when they differ
                                // from the pad, e.g. pad 0x0F and "125AF" give "125".
                                if (currpad != 0 && tempChar <= 9)
                                {
                                    break;
                                }

                                strValue.Remove(iVal - 1,1);
                            }
                        }

                        if (valType == "string")
                        {
                            val = Convert.ToString(strValue.ToString());
                        }
                        else if (valType == "int")
                        {
                            // An int target parses the kept digits as decimal, e.g. "0012" gives
                            // 12; an empty result makes Convert.ToInt32 throw.
                            val = Convert.ToInt32(strValue.ToString(), 10);
                        }

                        break;
                    }
                case "boolean":
                case "float":
                case "unsignedByte":
                case "dateTime":
                    {
                        // Boolean, float, byte and date targets cannot be read from a nybble
                        // field.
                        throw new ArgumentException("CTypeDef_Nybble::CopyFromMemory ",
                            String.Format("Value type of DateTime Error for nybble. [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Write Data From a Value Object to Memory Methods (PhoneNumber)

        /// <summary>
        /// Write data from a Value Object to Memory for a PhoneNumber data type.
        /// </summary>
        /// <param name="val">An object of data type PhoneNumber.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_PhoneNumber(
                                object val, 
                                CommonTools.Collections.IByteArray memory,
                                IMapAttributes attributes,
                                int itemBitSize)
        {
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "string":
                    {
                        //
                        //Declared as either NONE = 0, FrontPad = 1 or BackPad = 2
                        //
                        PAD_TYPE pad = PAD_TYPE.FRONTPAD;
                        IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0x0F);
                        Boolean swap = false;
                        POUND_FORMAT pound = POUND_FORMAT.C_POUND;
                        object nullAttr = null;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //The format decides which nybble values stand for '*', '#' and ','.
                            //
                            if (attributes.Format != null)
                            {
                                // Format picks the symbol mapping by exact match; any other text
                                // keeps C_POUND.
                                String format = attributes.Format;
                                if (format.CompareTo("A") == 0)
                                {
                                    pound = POUND_FORMAT.A_POUND;
                                }
                                else if (format.CompareTo("B") == 0)
                                {
                                    pound = POUND_FORMAT.B_POUND;
                                }
                                else if (format.CompareTo("C+") == 0)
                                {
                                    pound = POUND_FORMAT.CPLUS_POUND;
                                }
                            }

                            //
                            //Pad should be set to PAD_TYPE::FRONTPAD or PAD_TYPE::BACKPAD
                            //depending on the "FrontPad" and "BackPad" attributes
                            //
                            if (attributes.BackPad != null)
                            {
                                // The same pad order as the Char writer: BackPad, then NoPadding,
                                // then FrontPad only when NoPadding is absent.
                                pad = PAD_TYPE.BACKPAD;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }

                            if (attributes.NoPadding != null)
                            {
                                if (attributes.NoPadding.ToString() == "NOPADDING")
                                {
                                    pad = PAD_TYPE.NONE;
                                }
                            }
                            else if (attributes.FrontPad != null)
                            {
                                pad = PAD_TYPE.FRONTPAD;
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }

                            //
                            //Test to see if we need to call SwapNybbles()
                            //
                            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
                            {
                                swap = true;
                            }

                            //
                            //If there's a null attribute, store it in nullAttr
                            //
                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        String dataIn = val.ToString();

                        memory.Clear();


                        // A blank value with a null pattern stores the pattern, swapped if SWAP is
                        // set; without one, the blank is padded like any other value.
                        if (VariantTools.VariantIsBlankString(val))
                        {
                            if (nullAttr != null)
                            {
                                memory.AddRange((IByteArray)nullAttr);

                                if (swap)
                                {
                                    memory.SwapNybbles();
                                }
                                break;
                            }
                        }

                        //
                        //if pad = FRONTPAD, the pad nybbles come before the data.
                        //if pad = BACKPAD, the pad nybbles come after the data.
                        //

                        String thePad = "";
                        // The pad digit is the last hex digit of the pad byte, e.g. 0x0F and 0xFF
                        // both give "F" and 0x05 gives "5".
                        if (padChar.Count > 0)
                        {
                            thePad = padChar[0].ToString("X");
                        }

                        if (thePad.Length > 1)
                        {
                            thePad = thePad.Substring(thePad.Length-1,1);
                        }

                        if (pad == PAD_TYPE.FRONTPAD)
                        {
                            // The text is padded to two digits per byte of the field, e.g. 64 bits
                            // give 16 digits, so "5551234" becomes "FFFFFFFFF5551234"; longer text
                            // is not shortened.
                            dataIn = dataIn.PadLeft(itemBitSize/8*2, thePad[0]);

                        }
                        else if (pad == PAD_TYPE.BACKPAD)
                        {
                            dataIn = dataIn.PadRight(itemBitSize / 8 * 2, thePad[0]);
                        }

                        // Symbols are replaced after padding, so the pad digits can never be
                        // mistaken for symbols.
                        if (pound == POUND_FORMAT.A_POUND)
                        {
	                        dataIn = dataIn.Replace("#", "A");
	                        dataIn = dataIn.Replace("*", "B");
	                        dataIn = dataIn.Replace(",", "D");
                        }
                        else if (pound == POUND_FORMAT.B_POUND)
                        {
	                        dataIn = dataIn.Replace("*", "A");
	                        dataIn = dataIn.Replace("#", "B");
	                        dataIn = dataIn.Replace("C", "C");
	                        dataIn = dataIn.Replace(",", "D");
                        }
                        else if (pound == POUND_FORMAT.C_POUND)
                        {
	                        // In C_POUND, '*' becomes B, '#' becomes C and ',' becomes D.
	                        dataIn = dataIn.Replace("*", "B");
	                        dataIn = dataIn.Replace("#", "C");
	                        dataIn = dataIn.Replace(",", "D");
                        }
                        else if (pound == POUND_FORMAT.CPLUS_POUND)
                        {
	                        // CPLUS_POUND also maps 'G' to A and '+' to D, and moves ',' to F.
	                        dataIn = dataIn.Replace("G", "A");
	                        dataIn = dataIn.Replace("*", "B");
	                        dataIn = dataIn.Replace("#", "C");
	                        dataIn = dataIn.Replace("+", "D");
	                        dataIn = dataIn.Replace(",", "F");
                        }

                        // The finished digit string is added through the string overload of
                        // AddRange.
                        memory.AddRange(dataIn);

                        if (swap)
                        {
                            // The swap runs after the digits are stored, on the whole field.
                            memory.SwapNybbles();
                        }


                        break;
                    }

                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":

                case "dateTime":
                    {

                        // Only strings can be written as phone numbers.
                        throw new ArgumentException("CTypeDef_PhoneNumber::CopyToMemory ",
                            String.Format("Value type Error for PhoneNumber. [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Write Data from Memory to a Value Object Methods (PhoneNumber)

        /// <summary>
        /// Write data from Memory to a Value Object for a PhoneNumber data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type PhoneNumber.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_PhoneNumber(
                                            CommonTools.Collections.IByteArray memory, 
                                            ref object val,
                                            IMapAttributes attributes,
                                            Int32 itemBitSize)
        {
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "string":
                    {
                        //
                        //Declared as either NONE = 0, FrontPad = 1 or BackPad = 2
                        //
                        PAD_TYPE pad = PAD_TYPE.FRONTPAD;
                        CommonTools.Collections.IByteArray padChar = new CByteArray();
                        padChar.Clear();
                        padChar.Add(0x0F);
                        Boolean swap = false;
                        Object nullAttr = null;
                        POUND_FORMAT pound = POUND_FORMAT.C_POUND;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //The format decides which nybble values stand for '*', '#' and ','.
                            //
                            if (attributes.Format != null)
                            {
                                String format = attributes.Format;
                                if (format.CompareTo("A") == 0)
                                {
                                    pound = POUND_FORMAT.A_POUND;
                                }
                                else if (format.CompareTo("B") == 0)
                                {
                                    pound = POUND_FORMAT.B_POUND;
                                }
                                else if (format.CompareTo("C+") == 0)
                                {
                                    pound = POUND_FORMAT.CPLUS_POUND;
                                }
                            }

                            //
                            //Pad should be set to PAD_TYPE::FRONTPAD or PAD_TYPE::BACKPAD
                            //depending on the "FrontPad" and "BackPad" attributes
                            //
                            if (attributes.BackPad != null)
                            {
                                // The same pad order as the writer: BackPad, then NoPadding, then
                                // FrontPad only when NoPadding is absent.
                                pad = PAD_TYPE.BACKPAD;
                                padChar.Clear();
                                padChar.AddRange(attributes.BackPad);
                            }

                            if (attributes.NoPadding != null)
                            {
                                if (attributes.NoPadding.ToString() == "NOPADDING")
                                {
                                    pad = PAD_TYPE.NONE;
                                    padChar.Clear();
                                }
                            }
                            else if (attributes.FrontPad != null)
                            {
                                pad = PAD_TYPE.FRONTPAD;
                                padChar.Clear();
                                padChar.AddRange(attributes.FrontPad);
                            }

                            if (attributes.IncludePad == true)
                            {
                                // IncludePad turns trimming off, so pad digits stay in the
                                // returned text.
                                pad = PAD_TYPE.NONE;
                                padChar.Clear();
                            }

                            //
                            //Test to see if we need to call SwapNybbles()
                            //
                            if (attributes.MemStorage != null && attributes.MemStorage.CompareTo("SWAP") == 0)
                            {
                                swap = true;
                            }

                            //
                            //If there's a null attribute, store it in nullAttr
                            //
                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        if (swap)
                        {
                            // Unlike the hex and nybble readers, the swap happens before the null
                            // check, so NullAttr must match the swapped bytes; the caller's memory
                            // is changed.
                            memory.SwapNybbles();
                        }

                        if ((nullAttr != null) && (memory.Equals((IByteArray)nullAttr)))
                        {
                            val = Convert.ToString("");
                            break;
                        }

                        //
                        //Using subarray, just in case something doesn't line up.
                        //
                        String dataIn = memory.SubArray(0, (itemBitSize + 7) / 8).ToString("X2");
                        // The nybble count rounds up, e.g. 12 bits give 3 nybbles.
                        Int32 structSize = (itemBitSize + 3)/4;

                        if (dataIn.Length > structSize)
                        {
                            // Longer text keeps only its last structSize characters, e.g. "0123"
                            // with 12 bits gives "123".
                            dataIn = dataIn.Substring(dataIn.Length-structSize, structSize);
                        }

                        String thePad = "";

                        if (padChar.Count > 0)
                        {
                            thePad = padChar[0].ToString("X");
                        }

                        if (thePad.Length > 1)
                        {
                            thePad = thePad.Substring(thePad.Length - 1, 1);
                        }

                        if (pad == PAD_TYPE.FRONTPAD)
                        {
                            // Leading pad digits are stripped one at a time, e.g.
                            // "FFFFFFFFF5551234" becomes "5551234".
                            while (dataIn.StartsWith(thePad))
                            {
                                dataIn = dataIn.Substring(1);
                            }
                        }
                        else if (pad == PAD_TYPE.BACKPAD)
                        {
                            // Back padding is stripped from the end in the same way.
                            while (dataIn.EndsWith(thePad))
                            {
                                dataIn = dataIn.Substring(0, dataIn.Length - 1);
                            }
                        }

                        // Digits are mapped back to symbols after trimming, so a trimmed pad digit
                        // never becomes a symbol.
                        if (pound == POUND_FORMAT.A_POUND)
                        {
	                        dataIn = dataIn.Replace("A", "#");
	                        dataIn = dataIn.Replace("B", "*");
	                        dataIn = dataIn.Replace("C", "0");
	                        dataIn = dataIn.Replace("D", ",");
                        }
                        else if (pound == POUND_FORMAT.B_POUND)
                        {
                            dataIn = dataIn.Replace("A", "*");
                            dataIn = dataIn.Replace("B", "#");
                            dataIn = dataIn.Replace("C", "C");
	                        dataIn = dataIn.Replace("D", ",");
                        }
                        else if (pound == POUND_FORMAT.C_POUND)
                        {
	                        // In C_POUND, B becomes '*', C becomes '#' and D becomes ','; A reads
	                        // as '0'.
	                        dataIn = dataIn.Replace("A", "0");
	                        dataIn = dataIn.Replace("B", "*");
	                        dataIn = dataIn.Replace("C", "#");
	                        dataIn = dataIn.Replace("D", ",");
                        }
                        else if (pound == POUND_FORMAT.CPLUS_POUND)
                        {
	                        // CPLUS_POUND reverses its own mapping: A to 'G', D to '+' and F to
	                        // ','.
	                        dataIn = dataIn.Replace("A", "G");
	                        dataIn = dataIn.Replace("B", "*");
	                        dataIn = dataIn.Replace("C", "#");
	                        dataIn = dataIn.Replace("D", "+");
	                        dataIn = dataIn.Replace("F", ",");
                        }

                        // val always becomes the mapped string.
                        val = dataIn;


                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":

                case "dateTime":
                    {
                        // Only string targets can be read from a phone number field.
                        throw new ArgumentException("CTypeDef_PhoneNumber::CopyFromMemory ",
                        String.Format("Value type Error for PhoneNumber. [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Interface: Write Data From a Value Object to Memory Methods (Time)

        /// <summary>
        /// Write data from a Value Object to Memory for a Time data type.
        /// </summary>
        /// <param name="val">An object of data type Time.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_Time(
                        Object val, 
                        CommonTools.Collections.IByteArray memory,
                        IMapAttributes attributes,
                        int itemBitSize)
        {
            //
            // Value is larger than the max allowed by its possible sizes.
            //
            if (memory.Count > MAXBYTES_TIME)
            {
                // The incoming buffer is checked before it is cleared, so a buffer already holding
                // more than two bytes is refused.
                throw new ArgumentException("CTypeDef_Time::CopyFromMemory Value too large for Time.", memory.ToString());
            }


            // Only DateTime values are written; listed other types throw, and an unlisted name
            // such as "null" writes nothing and returns true.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "dateTime":
                    {
                        // timeFormat 0 is hour then minute and 1 is minute then hour; timeStorage
                        // 0 is decimal nybbles and 1 is binary.
                        int timeFormat = 0;
                        int timeStorage = 0;
                        Object nullAttr = null;

                        if(attributes.IsEmpty == false)
                        {
                            
                            //
                            //Set to either HM_FORMAT, MH_FORMAT
                            //
                            if (attributes.Format != null)
                            {
                                if (attributes.Format.CompareTo("MH") == 0)
                                {
                                    timeFormat = 1;
                                }
                            }

                            if (attributes.MemStorage != null)
                            {
                                if (attributes.MemStorage.CompareTo("HEX") == 0)
                                {
                                    timeStorage = 1;
                                }
                            }

                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        // The value must be a DateTime, or the cast throws.
                        DateTime datetimeVal = (DateTime)val;

                        memory.Clear();

                        // A null date with a null pattern stores the pattern; a null date without
                        // one is encoded as a normal time.
                        if ((DateTools.IsNullDateTime(val)) && (nullAttr != null))
                        {
                            memory.AddRange((IByteArray)nullAttr);
                        }
                        else if (timeStorage == 0)
                        {
                            if (timeFormat == 0)
                            {
                                // Decimal storage parses the decimal text as hex, so 9:45 gives
                                // the bytes 0x09 0x45.
                                memory.Add(Convert.ToByte(datetimeVal.Hour.ToString(), TWOBYTES));
                                memory.Add(Convert.ToByte(datetimeVal.Minute.ToString(), TWOBYTES));
                            }
                            else
                            {
                                memory.Add(Convert.ToByte(datetimeVal.Minute.ToString(), TWOBYTES));
                                memory.Add(Convert.ToByte(datetimeVal.Hour.ToString(), TWOBYTES));
                            }
                        }
                        else if (timeStorage == 1)
                        {
                            if (timeFormat == 0)
                            {
                                // Hex storage writes the plain numbers, so 9:45 gives 0x09 0x2D.
                                memory.Add((byte)datetimeVal.Hour);
                                memory.Add((byte)datetimeVal.Minute);

                            }
                            else
                            {
                                memory.Add((byte)datetimeVal.Minute);
                                memory.Add((byte)datetimeVal.Hour);
                            }
                        }
                        break;
                    }

                case "string":
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":

                    // Strings and numbers cannot be written as times.
                    throw new ArgumentException("CTypeDef_Time::CopyToMemory - Value type Error for Time.", valType);
            }
            return true;
        }
        #endregion

        #region Interface: Write Data from Memory to a Value Object Methods (Time)

        /// <summary>
        /// Write data from Memory to a Value Object for a Time data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type Time.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_Time(
            CommonTools.Collections.IByteArray memory, 
            ref object val,
            IMapAttributes attributes,
            Int32 itemBitSize)
        {
            //
            // Value is larger than the max allowed by its possible sizes.
            //
            if (memory.Count > MAXBYTES_TIME)
            {
                // A time field is at most two bytes; longer buffers are refused before reading.
                throw new ArgumentException("CTypeDef_Time::CopyFromMemory Value too large for Time.", memory.ToString());
            }


            // String and dateTime targets are both decoded, but val always becomes a DateTime.
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "string":
                case "dateTime":
                    {
                        TIME_FORMAT timeFormat = TIME_FORMAT.HM_FORMAT;
                        TIME_STORAGE timeStorage = TIME_STORAGE.DECIMAL_FORMAT;
                        Object nullAttr = null;

                        if (attributes.IsEmpty == false)
                        {
                            //
                            //Set to either HM_FORMAT, MH_FORMAT
                            //
                            if (attributes.Format != null)
                            {
                                if (attributes.Format.CompareTo("MH") == 0)
                                {
                                    timeFormat = TIME_FORMAT.MH_FORMAT;
                                }
                            }

                            if (attributes.MemStorage != null)
                            {
                                if (attributes.MemStorage.CompareTo("HEX") == 0)
                                {
                                    timeStorage = TIME_STORAGE.HEX_FORMAT;
                                }
                            }

                            if (attributes.NullAttr != null)
                            {
                                nullAttr = attributes.NullAttr;
                            }
                        }

                        // Both bytes are read, so memory must hold at least two.
                        byte hourByte = memory[0];
                        byte minuteByte = memory[1];

                        //
                        //Switch Byte1 and Byte2
                        //
                        if (timeFormat == TIME_FORMAT.MH_FORMAT)
                        {
                            hourByte = memory[1];
                            minuteByte = memory[0];
                        }
                        
                        // The date part comes from the current day and seconds are set to 0.
                        DateTime myDateTime = DateTime.Now;

                        // A null pattern match gives the null date from DateTools.
                        if ((nullAttr != null) && (memory.Equals((IByteArray)nullAttr)))
                        {
                            myDateTime = DateTools.ConvertToNullDateTime();
                            val = Convert.ToDateTime(myDateTime);
                        }
                        else
                        {

                            //
                            //Set to either DECIMAL_FORMAT or HEX_FORMAT
                            //New boundaries
                            //
                            if (timeStorage == TIME_STORAGE.DECIMAL_FORMAT)
                            {
                                // Decimal storage limits minutes to 0x59 and turns an hour above
                                // 0x23 into 0; a byte under the limit that holds A to F, such as
                                // 0x1A, passes here and then makes Convert.ToInt32 throw.
                                if (minuteByte > 0x59)
                                {
                                    minuteByte = 0x59;
                                }

                                if (hourByte > 0x23)
                                {
                                    hourByte = 0;
                                }
                            }
                            else if (timeStorage == TIME_STORAGE.HEX_FORMAT)
                            {
                                // Binary storage limits minutes to 59 and turns an hour above 23
                                // into 0.
                                if (minuteByte > 59)
                                {
                                    minuteByte = 59;
                                }

                                if (hourByte > 23)
                                {
                                    hourByte = 0;
                                }
                            }

                            //
                            //Set to either DECIMAL_FORMAT or HEX_FORMAT
                            //Convert the stored value to hours and minutes.
                            //
                            if (timeStorage == TIME_STORAGE.DECIMAL_FORMAT)
                            {
                                // The hex text of each byte is read as decimal, so 0x09 0x45 give
                                // 09:45.
                                myDateTime = new DateTime(
                                    myDateTime.Year,
                                    myDateTime.Month,
                                    myDateTime.Day,
                                    Convert.ToInt32(hourByte.ToString("X"), 10),
                                    Convert.ToInt32(minuteByte.ToString("X"), 10),
                                    0
                                    );
                            }
                            else if (timeStorage == TIME_STORAGE.HEX_FORMAT)
                            {
                                // The bytes are used as plain numbers, so 0x09 0x2D give 09:45.
                                myDateTime = new DateTime(
                                    myDateTime.Year,
                                    myDateTime.Month,
                                    myDateTime.Day,
                                    hourByte,
                                    minuteByte,
                                    0
                                    );
                            }
                            val = myDateTime;
                        }
                        break;
                    }
                case "boolean":
                case "float":
                case "int":
                case "unsignedByte":

                {
                    // Numeric and boolean targets cannot be read from a time field.
                    throw new ArgumentException("CTypeDef_Time::CopyFromMemory Value type Error for Time.", valType);
                }
            }
            return true;
        }
        #endregion

        #region Write Data From a Value Object to Memory Methods (UInt16)

        /// <summary>
        /// Write data from a Value Object to Memory for a UInt16 data type.
        /// </summary>
        /// <param name="val">An object of data type UInt16.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_UInt16(
                        Object val, 
                        CommonTools.Collections.IByteArray memory,
                        IMapAttributes attributes,
                        int itemBitSize)
        {
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
 
                case "float":
                case "int":
                    {
                        memory.Clear();
                        

                        // Convert.ToUInt16 rounds a float and throws below 0 or above 65535;
                        // BitConverter uses the machine byte order, little-endian on usual
                        // platforms, so 0x1234 gives 34 12.
                        byte[] memToWrite = BitConverter.GetBytes(Convert.ToUInt16(val));
                        memory.AddRange(memToWrite);

                        // The field size in bytes decides whether bytes are added or removed.
                        int memperBits = (itemBitSize / 8);

                        if (memory.Count == memperBits)
                        {
                              //Do Nothing
                        }
                        else if (memory.Count < memperBits)
                        {
                            // Zero bytes are appended, e.g. a 32-bit field gives 34 12 00 00.
                            memory.AddRange(memperBits - memory.Count, 0);
                        }
                        else if (memory.Count > memperBits)
                        {
                            int removeIndex = memory.Count - memperBits;
                            // Bytes are removed from the end, which on a little-endian machine
                            // drops the high-order byte, e.g. an 8-bit field keeps only 0x34.
                            memory.RemoveRange(memory.Count - removeIndex, removeIndex);
                        }

                        if (!attributes.IsEmpty)
                        {
                            if (attributes.Mask != null)
                            {
                                IByteArray theQMask = new CByteArray();
                                theQMask.Clear();
                                theQMask.AddRange(attributes.Mask);

                                IByteArray memToView = new CByteArray();

                                // The mask is applied over two bytes and the result replaces
                                // memory.
                                memToView.AndWithMask(2, memory, 0, theQMask, 0);
                                memory.Clear();
                                memory.AddRange(memToView);
                                
                            }
                        }
                        break;
                    }
                case "boolean":
                case "unsignedByte":
                case "string":
                case "dateTime":
                    {
                        // Only floats and ints can be written to a 16-bit field.
                        throw new ArgumentException("CTypeDef_UInt16::CopyToMemory ",
                            String.Format("Value type Error for UInt16. [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion

        #region Write Data from Memory to a Value Object Methods (UInt16)

        /// <summary>
        /// Write data from Memory to a Value Object for a UInt16 data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type UInt16.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_UInt16(
            CommonTools.Collections.IByteArray memory, 
            ref object val,
            IMapAttributes attributes,
            Int32 itemBitSize)
        {

            String valType = CSimpleDataType.GetValueDataType(val);

            Object nullAttr = null;

            // The mask is applied before the null check and replaces the caller's memory, so
            // NullAttr must match the masked bytes.
            if (attributes.IsEmpty == false)
            {
                //
                //If a mask is set, apply it to the memory.
                //

                if (attributes.Mask != null)
                {
                    IByteArray theQMask = new CByteArray();
                    theQMask.Clear();
                    theQMask.AddRange(attributes.Mask);

                    IByteArray memToView = new CByteArray();

                    memToView.AndWithMask(2, memory, 0, theQMask, 0);
                    memory.Clear();
                    memory.AddRange(memToView); 
                }

                if (attributes.NullAttr != null)
                {
                    nullAttr = attributes.NullAttr;
                }
            }


            if ((nullAttr != null) && (memory.Equals((IByteArray)nullAttr)))
            {
                
                // A null match gives DBNull, whatever the target type.
                val = Convert.DBNull;
                return true;
            }

            switch (valType)
            {
                case "float":
                    {
                        // Float reads the bytes as signed, so 0xFFFF gives -1.0f, while the int
                        // path reads them unsigned and gives 65535; at least two bytes are needed.
                        int tempInt = BitConverter.ToInt16(memory.ToArray(), 0);
                        
                        val = Convert.ToSingle(tempInt);
                        break;
                    }
                case "int":
                    {
                        // The unsigned 16-bit value always fits an int, giving 0 to 65535.
                        int tempInt = BitConverter.ToUInt16(memory.ToArray(), 0);
                        val = Convert.ToInt32(tempInt);
                        break;
                    }
                case "boolean":
                case "unsignedByte":
                case "string":
                case "dateTime":
                    {
                        // Boolean, byte, string and date targets cannot be read from a 16-bit
                        // field.
                        throw new ArgumentException("CTypeDef_UInt16::CopyFromMemory ",
                            String.Format("Value type Error for UInt16. [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }

            }
            return true;
        }
        #endregion

        #region Write Data From a Value Object to Memory Methods (UInt32)

        /// <summary>
        /// Write data from a Value Object to Memory for a UInt32 data type.
        /// </summary>
        /// <param name="val">An object of data type UInt32.</param>
        /// <param name="memory">The memory representation of the object.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyToMemory_UInt32(
                            Object val, 
                            CommonTools.Collections.IByteArray memory,
                            IMapAttributes attributes,
                            int itemBitSize)
        {
            String valType = CSimpleDataType.GetValueDataType(val);
            switch (valType)
            {
                case "float":
                case "int":
                    {
                        memory.Clear();

                        // Convert.ToUInt32 rounds a float and throws for negative values; the
                        // bytes are in the machine's byte order.
                        Byte[] memToWrite = BitConverter.GetBytes(Convert.ToUInt32(val));
                        memory.AddRange(memToWrite);

                        // As in the 16-bit writer, the bytes are cut from the end or zero-padded
                        // to fit the field size.
                        int memperBits = (itemBitSize / 8);

                        if (memory.Count == memperBits)
                        {
                              //Do Nothing
                        }
                        else if (memory.Count < memperBits)
                        {
                            memory.AddRange(memperBits - memory.Count, 0);
                        }
                        else if (memory.Count > memperBits)
                        {
                            int removeIndex = memory.Count - memperBits;
                            memory.RemoveRange(memory.Count - removeIndex, removeIndex);
                        }

                        if (!attributes.IsEmpty)
                        {
                            if (attributes.Mask != null)
                            {
                                IByteArray theQMask = new CByteArray();
                                theQMask.Clear();
                                theQMask.AddRange(attributes.Mask);

                                IByteArray memToView = new CByteArray();
                                // The mask covers the whole resized buffer and the result replaces
                                // memory.
                                memToView.AndWithMask(memory.Count, memory, 0, theQMask, 0);
                                memory.Clear();
                                memory.AddRange(memToView);
                                
                            }
                        }
                        break;
                    }

                case "boolean":
                case "unsignedByte":
                case "string":
                case "dateTime":
                    {
                        // Only floats and ints can be written to a 32-bit field.
                        throw new ArgumentException("CTypeDef_UInt32::CopyToMemory ",
                            String.Format("Value type Error for UInt32.  [Type: {0},  Value: {1}]",
                            valType, val.ToString()));
                    }
            }
    
            return true;
        }
        #endregion

        #region Write Data from Memory to a Value Object Methods (UInt32)

        /// <summary>
        /// Write data from Memory to a Value Object for a UInt32 data type.
        /// </summary>
        /// <param name="memory">The memory representation of the object.</param>
        /// <param name="val">An object of data type UInt32.</param>
        /// <returns>True if the method was successful; otherwise, false.</returns>
        public static bool CopyFromMemory_UInt32(CommonTools.Collections.IByteArray memory, ref object val, 
                                                    IMapAttributes attributes, Int32 itemBitSize)
        {
            String valType = CSimpleDataType.GetValueDataType(val);
            Object nullAttr = null;

            if (attributes.IsEmpty == false)
            {
                if (attributes.Mask != null)
                {
                    IByteArray theQMask = new CByteArray();
                    theQMask.Clear();
                    theQMask.AddRange(attributes.Mask);

                    IByteArray memToView = new CByteArray();
                    // The mask covers all of memory, and the masked bytes replace the caller's
                    // buffer before the null check.
                    memToView.AndWithMask(memory.Count, memory, 0, theQMask, 0);
                    memory.Clear();
                    memory.AddRange(memToView);
                }

                if (attributes.NullAttr != null)
                {
                    nullAttr = attributes.NullAttr;
                }

                if (nullAttr != null)
                {
                    if (memory.Equals((IByteArray)nullAttr))
                    {
                        // A null match gives DBNull, whatever the target type.
                        val = Convert.DBNull;

                        return true;
                    }
                }
            }

            switch(valType)
            {
                case "float":
                    {
                        // Float reads four bytes as signed, so 0xFFFFFFFF gives -1.0f; fewer than
                        // four bytes make BitConverter throw.
                        int tempInt = BitConverter.ToInt32(memory.ToArray(), 0);
                        val = Convert.ToSingle(tempInt);
                        break;
                    }
                case "int":
                    {
                        // The int path accepts shorter buffers by appending zero bytes to tempMem
                        // rather than to memory, e.g. 34 12 gives 0x1234 = 4660.
                        IByteArray tempMem = new CByteArray(memory);

                        while (tempMem.Count < 4)
                        {
                            tempMem.Add(0); 
                        }

                        uint tempUInt = BitConverter.ToUInt32(tempMem.ToArray(), 0);
                        // Values above int.MaxValue make Convert.ToInt32 throw OverflowException.
                        val = Convert.ToInt32(tempUInt);
                        break;
                    }

                case "boolean":
                case "unsignedByte":
                case "string":
                case "dateTime":
                    {
                    // Boolean, byte, string and date targets cannot be read from a 32-bit field.
                    throw new ArgumentException("CTypeDef_UInt32::CopyFromMemory ",
                        String.Format("Value type Error for UInt32.  [Type: {0},  Value: {1}]",
                        valType, val.ToString()));
                    }
            }
            return true;
        }
        #endregion


        #region Cast values to different types

        /// <summary>
        /// Casts the given value to the desired type, accounting for presentation layer attributes.
        /// </summary>
        /// <param name="val">value to cast</param>
        /// <param name="attributes">attributes for the value</param>
        /// <param name="fromDataTypeName">DataTypeName to cast from</param>
        /// <param name="toDataTypeName">DataTypeName to cast to</param>
        /// <returns>Casted value</returns>
        public static object CastValue(object val, IMapAttributes attributes,
            string fromDataTypeName, string toDataTypeName)
        {
            // A value CSimpleDataType can already cast goes that way, and the source type name is
            // then not used.
            if (CSimpleDataType.ValueCanBeCast(val, toDataTypeName))
            {
                return CSimpleDataType.CastValue(val, toDataTypeName);
            }

            // Otherwise the source type name picks a special cast; each one supports only a few
            // targets and throws for the rest.
            switch (fromDataTypeName)
            {
                case "Bit":
                    return CastValue_Bit(val, attributes, toDataTypeName);
                case "Byte":
                    return CastValue_Byte(val, attributes, toDataTypeName);
                case "Char":
                    return CastValue_Char(val, attributes, toDataTypeName);
                case "Date":
                    return CastValue_Date(val, attributes, toDataTypeName);
                case "Hexadecimal":
                    return CastValue_Hexadecimal(val, attributes, toDataTypeName);
                case "Nibble":
                    return CastValue_Nibble(val, attributes, toDataTypeName);
                case "PhoneNumber":
                    return CastValue_PhoneNumber(val, attributes, toDataTypeName);
                case "Time":
                    return CastValue_Time(val, attributes, toDataTypeName);
                case "Word":
                    return CastValue_UInt16(val, attributes, toDataTypeName);
                case "ulong":
                    return CastValue_UInt64(val, attributes, toDataTypeName);
                default:
                    {
                        // Unknown source names fall back to a plain Convert call chosen by the
                        // target name; an unknown target returns val unchanged.
                        switch (toDataTypeName)
                        {
                            case "boolean":
                                return CastValue_Boolean(val, attributes);
                            case "float":
                                return CastValue_Float(val, attributes);
                            case "int":
                                return CastValue_Int(val, attributes);
                            case "unsignedByte":
                                return CastValue_Byte(val, attributes);
                            case "dateTime":
                                return CastValue_DateTime(val, attributes);
                            case "string":
                                return CastValue_String(val, attributes);
                            case "long":
                                return CastValue_Int64(val, attributes);
                            default:
                                return val;
                        }
                    }
            }
        }
        public static object CastValue_Bit(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // Only boolean targets are supported; any non-zero number gives true.
            if ("boolean".Equals(toDataTypeName))
            {
                return Convert.ToBoolean(val);
            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_Byte(object val, IMapAttributes attributes, string toDataTypeName)
        {
            String valType = GetDataType(val);

            // Only numeric values convert, so a string such as "1" is refused even for a boolean
            // target.
            if (toDataTypeName == "boolean" && ValueIsNumeric(val))
            {
                return Convert.ToBoolean(val);
            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_Char(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // Only string targets are supported.
            if (toDataTypeName == "string")
            {
                return Convert.ToString(val);
            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_Date(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // Only a ulong target with Format "utc" is supported: the date is moved to UTC and
            // counted in seconds from the Unix epoch, and Convert.ToUInt64 rounds to the nearest
            // second and throws for times before the epoch.
            if (toDataTypeName == "ulong" && attributes.Format == "utc")
            {
                DateTime valDateTime = Convert.ToDateTime(val);
                valDateTime = valDateTime.ToUniversalTime();
                DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return Convert.ToUInt64((valDateTime.Subtract(epoch).TotalSeconds));

            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_Time(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // The case is picked by the CLR type name of val, not by toDataTypeName.
            switch (GetDataType(val))
            {
                case "Int64":
                    if (attributes.Format == "seconds")
                    {
                        // Seconds or minutes are added to today's midnight, e.g. 3600 seconds
                        // gives 01:00 today; the count must fit in an int.
                        return DateTime.Today.AddSeconds(Convert.ToInt32(val));
                    }
                    else if (attributes.Format == "minutes")
                    {
                        return DateTime.Today.AddMinutes(Convert.ToInt32(val));
                    }
                    else
                    {
                        throw new NotSupportedException("Cast not supported.");
                    }
                case "String":
                    {
                      // The string is parsed as a date or time; with Format "seconds" and
                      // MemStorage "int" the result is seconds since midnight, e.g. "01:30" gives
                      // 5400.
                      DateTime time = DateTime.Parse(Convert.ToString(val));
                      if (attributes.Format == "seconds" && attributes.MemStorage == "int")
                      {
                        return Convert.ToUInt32(time.TimeOfDay.TotalSeconds);
                      }
                    break;
                    }
            }
            // Every combination not returned above ends here.
            throw new ArgumentException("Invalid type.  No handler defined.", "val");
        }
        public static object CastValue_UInt64(object val, IMapAttributes attributes, string toDataTypeName)
        {
            switch (toDataTypeName)
            {
                case "dateTime":
                    if (attributes.Format == "utc")
                    {
                        // With Format "utc" the value is seconds from the Unix epoch, turned into
                        // local time.
                        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        return epoch.AddSeconds(Convert.ToUInt64(val)).ToLocalTime();
                    }
                    break;
                case "string":
                    if (attributes.Format == "periodInSec")
                    {
                       // With Format "periodInSec" the number becomes its decimal text.
                       return Convert.ToString(val);
                    }
                    break;
            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_Hexadecimal(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // Only string targets are supported.
            if (toDataTypeName == "string")
            {
                return Convert.ToString(val);
            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_Nibble(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // Only numeric values to boolean are supported; non-zero gives true.
            if (toDataTypeName == "boolean" && ValueIsNumeric(val))
            {
                return Convert.ToBoolean(val);
            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_PhoneNumber(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // Only string targets are supported.
            if (toDataTypeName == "string")
            {
                return Convert.ToString(val);
            }
            throw new NotSupportedException("Cast not supported.");
        }
        public static object CastValue_UInt16(object val, IMapAttributes attributes, string toDataTypeName)
        {
            // Only numeric values to boolean are supported; non-zero gives true.
            if (toDataTypeName == "boolean" && ValueIsNumeric(val))
            {
                return Convert.ToBoolean(val);
            }
            throw new NotSupportedException("Cast not supported.");
        }
        /// <summary>
        /// These wrappers serve the fallback branch of CastValue; each is a single Convert call, so
        /// failures surface as Convert's own exceptions, e.g. Convert.ToByte(300) throws
        /// OverflowException.
        /// </summary>
        public static bool CastValue_Boolean(object val, IMapAttributes attributes)
        {
            return Convert.ToBoolean(val);
        }
        public static int CastValue_Int(object val, IMapAttributes attributes)
        {
            return Convert.ToInt32(val);
        }
        public static byte CastValue_Byte(object val, IMapAttributes attributes)
        {
            return Convert.ToByte(val);
        }
        public static Int64 CastValue_Int64(object val, IMapAttributes attributes)
        {
            return Convert.ToInt64(val);
        }
        public static float CastValue_Float(object val, IMapAttributes attributes)
        {
            return Convert.ToSingle(val);
        }
        public static DateTime CastValue_DateTime(object val, IMapAttributes attributes)
        {
            return Convert.ToDateTime(val);
        }
        public static string CastValue_String(object val, IMapAttributes attributes)
        {
            return Convert.ToString(val);
        }

        static private string GetDataType(object val)
        {
            // Returns "null" for a null value and otherwise the short CLR type name such as
            // "Int32" or "String", which differs from the lower-case names used by
            // CSimpleDataType.
            if (val == null)
            {
                return "null";
            }

            return val.GetType().Name;
        }
        static private bool ValueIsNumeric(object val)
        {
            // A null value is never numeric.
            if (val == null)
            {
                return false;
            }

            Type type = val.GetType();
            // Only the integer types and Single count; Double and Decimal are not in the list, so
            // they return false.
            if (type == typeof(Byte) || type == typeof(SByte) ||
                type == typeof(Int16) || type == typeof(UInt16) ||
                type == typeof(Int32) || type == typeof(UInt32) ||
                type == typeof(Single) || type == typeof(Int64) ||
                type == typeof(UInt64))
            {
                return true;
            }

            return false;
        }        
        #endregion
    }
    #endregion
}
