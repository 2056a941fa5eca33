/*
 * Translates a sensor record between panel form and database form, in both directions. Going to
 * the database, the panel type is converted first, and a field marked as an error stops the
 * conversion through AssignErrorCode. CalculateSensorIDForDatabase then packs SensorID with
 * ExtendedDevice, DeviceType and RFEncryptionKey into one string, or derives HWType and HWLoop
 * when SensorType is 2. Coming back, ParseSensorIDFromDatabase unpacks that string or rebuilds
 * SensorID from HWType and HWLoop, and only after that is the type converted to panel form.
 * ConcordBytePartition remaps Partition in each direction, and a record that cannot be used falls
 * back to one of the blank-sensor setters.
 */
using System;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class Concord3Sensor : ConcordSensor
    {
        public Concord3Sensor()
            : base()
        {
        }

        /// <summary>
        /// The error checks run on Partition, NormalOpen and Group in that order, and the method
        /// returns at the first error found, so a later field's error is never recorded and
        /// SensorID stays untouched.
        /// </summary>
        public override void ConvertSensorPanelValuesToDatabaseValues()
        {

            // The type is converted before anything else because CalculateSensorIDForDatabase
            // reads SensorType and picks its SensorType 2 branch from the converted value.
            ConvertPanelSensorTypeToDBSensorType();
            if(VariantTools.VariantIsSerializableError(this.Partition))
            {
                AssignErrorCode(this.Partition);
                return;
            }
            else if(this.Partition is System.Byte)
            {
                System.Byte tmp = Convert.ToByte(this.Partition);
                // CalculatePartitionForDB works on a local copy passed by ref, and the result is
                // boxed back as a Byte so that later `is System.Byte` checks keep matching.
                ConcordBytePartition.CalculatePartitionForDB(ref tmp);
                this.Partition = tmp;
            }
            if(VariantTools.VariantIsSerializableError(this.NormalOpen))
            {
                AssignErrorCode(this.NormalOpen);
                return;
            }
            if(VariantTools.VariantIsSerializableError(this.Group))
            {
                AssignErrorCode(this.Group);
                return;
            }

            // A SensorID that is not a string leaves the rest of the record as it is. A blank
            // string becomes a blank database sensor without the other fields being looked at.
            if (this.SensorID is String)
            {
                if (VariantTools.VariantIsBlankString(this.SensorID))
                    this.SetToBlankDBSensor();
                else 
                {
                    // DeviceType and RFEncryptionKey must both be present; a null in either one
                    // blanks the sensor instead of reporting an error.
                    if ((this.DeviceType != null) && (this.RFEncryptionKey != null))
                    {
                        if (!VariantTools.VariantIsSerializableError(this.RFEncryptionKey) &&
                            !VariantTools.VariantIsSerializableError(this.ExtendedDevice) &&
                            !VariantTools.VariantIsSerializableError(this.DeviceType) &&
                            !VariantTools.VariantIsSerializableError(this.Programmed))
                        {
                            // An ID is calculated only for a programmed sensor whose four fields
                            // have the expected runtime types. A wrong type, Programmed false, or
                            // a failed calculation (such as a non-type-2 SensorID that is not six
                            // characters long) blanks the sensor.
                            if((this.ExtendedDevice is System.Boolean) && (this.DeviceType is String) &&
                                (this.Programmed is System.Boolean) && (this.RFEncryptionKey is String))
                            {
                                if (Convert.ToBoolean(this.Programmed))
                                {
                                    if (!CalculateSensorIDForDatabase())
                                        SetToBlankDBSensor();
                                }
                                else
                                    SetToBlankDBSensor();
                            }
                            else
                                SetToBlankDBSensor();
                        }
                        else
                        {
                            // Exactly one error is recorded, chosen in the order ExtendedDevice,
                            // DeviceType, RFEncryptionKey, then Programmed, which by elimination
                            // must be the field holding the error.
                            if (VariantTools.VariantIsSerializableError(this.ExtendedDevice))
                                AssignErrorCode(this.ExtendedDevice);
                            else if (VariantTools.VariantIsSerializableError(this.DeviceType))
                                AssignErrorCode(this.DeviceType);
                            else if (VariantTools.VariantIsSerializableError(this.RFEncryptionKey))
                                AssignErrorCode(this.RFEncryptionKey);
                            else
                                AssignErrorCode(this.Programmed);
                        }
                    }
                    else
                        SetToBlankDBSensor();
                }
            }
        }

        public override void ConvertSensorDatabaseValuesToPanelValues()
        {
            // A SensorType that is not a byte blanks the sensor, whereas a Programmed value that
            // is not a Boolean leaves the record unchanged.
            if (this.SensorType is System.Byte)
            {
                if (this.Programmed is System.Boolean)
                {
                    if (!Convert.ToBoolean(Programmed))
                        SetToBlankPanelSensor();
                    else
                    {
                        // Parsing comes before ConvertDBSensorTypeToPanelSensorType, so the
                        // parser's SensorType test sees the value as read from the database,
                        // mirroring the order used in the other direction.
                        if (ParseSensorIDFromDatabase())
                        {
                            ConvertDBSensorTypeToPanelSensorType();
                            if (this.Partition is System.Byte)
                            {
                                System.Byte tmp = Convert.ToByte(this.Partition);
                                ConcordBytePartition.CalculatePartitionForPanel(ref tmp);
                                this.Partition = tmp;
                            }
                        }
                        else
                            SetToBlankPanelSensor();
                    }
                }
            }
            else
                SetToBlankPanelSensor();
        }

        /// <summary>
        /// (1) determines the value of Encrypted 
        /// (2) if this is a hardware panel, determines the values of HWType and HWLoop
        /// (3) calculates and sets the value of SensorID
        /// </summary>
        /// <returns>true iff success</returns>
        protected override bool CalculateSensorIDForDatabase()
        {
            // For SensorType 2 nothing is packed: the ID's fifth and sixth characters must be
            // "FF", and its first and second character pairs are read as hex loop and zone.
            System.Byte tempSensorType = Convert.ToByte(this.SensorType);
            System.String tempSensorIDStr = this.SensorID.ToString();
            System.String newSensorIDStr = "";

            if (tempSensorType == 2)
            {
                if(tempSensorIDStr.Substring(4,2) == "FF")
                {
                    // Worked example: "0305FF" gives zone 5 and loop 3, which become zone 8 and
                    // loop 4, so HWType is 8 and HWLoop is 4. With zone 128, loop "F0" (240) gives
                    // zone 1 and loop 0, then 1; loop "F8" (248) gives 248-247-1 = 0 and zone 2,
                    // then loop 1.
                    System.Byte tempZone = Convert.ToByte(tempSensorIDStr.Substring(2, 2), 16);
                    System.Byte tempLoop = Convert.ToByte(tempSensorIDStr.Substring(0, 2), 16);

                    if (tempZone == 128)
                    {
                        if (tempLoop > 247)
                        {
                            tempLoop = (System.Byte) (tempLoop - 247);
                            tempLoop--;
                            tempZone = 2;
                        }
                        else
                        {
                            tempLoop = (System.Byte)(tempLoop - 240);
                            tempZone = 1;
                        }
                    }
                    else
                        tempZone = (System.Byte) (tempZone + 3);

                    tempLoop++;
                    this.HWLoop = tempLoop;
                    this.HWType = tempZone;
                }
            }
            else
            {
                // Other types need exactly six characters, because the pairs at offsets 0, 2 and 4
                // are rearranged below.
                if (tempSensorIDStr.Length != 6)
                    return false;

                if (VariantTools.VariantIsBlankString(RFEncryptionKey))
                {
                    if(VariantTools.VariantIsBlankString(DeviceType))
                    {
                        // With no key and no device type, the three byte pairs are written in
                        // reverse order after "*" and an extended flag. For example, "123456" with
                        // ExtendedDevice true becomes "*1563412".
                        System.Boolean extendedDevice = Convert.ToBoolean(ExtendedDevice);

                        newSensorIDStr = "*";
                        if(extendedDevice)
                            newSensorIDStr += "1";
                        else 
                            newSensorIDStr += "0";
                        newSensorIDStr += tempSensorIDStr.Substring(4, 2);
                        newSensorIDStr += tempSensorIDStr.Substring(2, 2);
                        newSensorIDStr += tempSensorIDStr.Substring(0, 2);
                    }
                    else
                    {
                        // With a device type but no key, only the first five ID characters are
                        // kept. DeviceType "AB" and "123456" give "JAB12345", and parsing that
                        // back appends "0", giving "123450".
                        newSensorIDStr = "J";
                        newSensorIDStr += DeviceType.ToString();
                        newSensorIDStr += tempSensorIDStr.Substring(0, (tempSensorIDStr.Length - 1));
                    }
                    
                }
                else
                {
                    // With a key, the ID is stored in order between DeviceType and the key, as
                    // "*AB123456" followed by the key. The parser accepts this form only at 13
                    // characters, which means a two-character DeviceType and a four-character key.
                    this.Encrypted = true;
                    newSensorIDStr = "*";
                    newSensorIDStr += DeviceType.ToString();
                    newSensorIDStr += tempSensorIDStr;
                    newSensorIDStr += RFEncryptionKey.ToString();
                }
            }

            SensorID = newSensorIDStr;
            return true;
        }

        /// <summary>
        /// (1) determines the value of Encrypted 
        /// (2) if this is a hardware panel, determines the values of HWType and HWLoop
        /// (3) Determines the value of SensorID
        /// </summary>
        /// <returns>true iff success</returns>
        protected override bool ParseSensorIDFromDatabase()
        {

            // SensorType 2 rebuilds the six-character ID as loop byte, middle byte, then "FF". An
            // HWType or HWLoop that is not a byte fails. HWType below 1, or HWLoop outside 1 to 8,
            // leaves SensorID unchanged and still returns true.
            if (Convert.ToByte(SensorType) == 2)
            {
                if (!(this.HWType is System.Byte) || !(this.HWLoop is System.Byte))
                    return (false);

                System.Byte hwType = Convert.ToByte(this.HWType);
                System.Byte hwLoop = Convert.ToByte(this.HWLoop);

                this.ExtendedDevice = false;

                if ((hwType >= 1) && (hwLoop >= 1) && (hwLoop <= 8))
                {
                    System.Byte zoneNumber = (System.Byte)(hwLoop - 1);
                    System.String sensorByte1;
                    System.String sensorByte2 = "";
                    System.String sensorByte3 = "";
                    sensorByte1 = "FF";
                    // HWType 1 and 2 use the fixed middle byte and offset the zero-based loop.
                    // HWType 1 with HWLoop 1 gives 0+240 = "F0", and HWType 2 with HWLoop 1 gives
                    // 0+1+247 = "F8", the inverse of the zone-128 cases when calculating.
                    if (hwType <= 2)
                    {
                        sensorByte2 = SENSOR_MIDDLE_BYTE_OF_ONBOARDSANPCARD_HW_SENSOR;
                        if (hwType == 2)
                        {
                            zoneNumber++;
                            zoneNumber += 247;
                        }
                        else
                            zoneNumber += 240;
                        sensorByte3 = zoneNumber.ToString("X2");
                    }
                    else
                        if (hwType <= 18)
                        {
                            // HWType 3 through 18 put HWType-3 in the middle byte. For example,
                            // HWType 8 with HWLoop 4 gives "03" + "05" + "FF" = "0305FF", matching
                            // the forward example.
                            System.Byte tempByte = (System.Byte)(hwType - 3);
                            sensorByte2 = tempByte.ToString("X2");
                            sensorByte3 = zoneNumber.ToString("X2");
                        }
                        else
                        {
                            SensorID = SENSOR_NULL_STRING;
                            return (false);
                        }
                    // An ID that already equals SENSOR_NULL_STRING is not overwritten.
                    if (SensorID.ToString().CompareTo(SENSOR_NULL_STRING) != 0)
                    {
                        SensorID = sensorByte3;
                        SensorID = SensorID + sensorByte2 + sensorByte1;
                    }
                    this.DeviceType = "FF";
                    this.RFEncryptionKey = SENSOR_NULL_CON3ENCRYPTION_KEY;
                }
            }
            else
            {
                // For other types the first character selects the layout, and the length must
                // match that layout exactly. Anything else returns false, which makes
                // ConvertSensorDatabaseValuesToPanelValues blank the panel sensor.
                if (SensorID is System.String)
                {
                    int len = SensorID.ToString().Length;
                    if (len <= 0)
                        return (false);
                     else
                     {
                        System.String firstChar = SensorID.ToString().Substring(0, 1);
                        System.String secondChar = SensorID.ToString().Substring(1, 1);
                        System.String tempStr = SensorID.ToString();
                        
                        switch (firstChar)
                        {
                            case "*":
                                // "*" with eight characters reverses the three pairs back, so
                                // "*1563412" becomes "123456" with ExtendedDevice true. Any second
                                // character other than "1" means not extended.
                                if (len == 8)
                                {
                                    switch (secondChar)
                                    {
                                        case "1":
                                            this.ExtendedDevice = true;
                                            break;
                                        case "0":
                                            this.ExtendedDevice = false;
                                            break;
                                        default:
                                            this.ExtendedDevice = false;
                                            break;
                                    }
                                    this.DeviceType = "FF";
                                    this.SensorID = tempStr.Substring(6, 2);
                                    this.SensorID += tempStr.Substring(4, 2);
                                    this.SensorID += tempStr.Substring(2, 2);
                                    this.RFEncryptionKey = SENSOR_NULL_CON3ENCRYPTION_KEY;
                                }
                                else if (len == 13)
                                {
                                    // A 13-character "*" string splits into a two-character
                                    // DeviceType, a six-character ID and a four-character key.
                                    this.DeviceType = tempStr.Substring(1, 2);
                                    this.SensorID = tempStr.Substring(3, 6);
                                    this.RFEncryptionKey = tempStr.Substring(9, 4);
                                    this.ExtendedDevice = false;
                                }
                                else
                                    return (false);
                                break;

                            case "J":
                                if (len == 8)
                                {
                                    this.ExtendedDevice = true;
                                    this.DeviceType = tempStr.Substring(1, 2);
                                    this.SensorID = tempStr.Substring(3, 5);
                                    this.SensorID += "0";
                                    this.RFEncryptionKey = SENSOR_NULL_CON3ENCRYPTION_KEY;
                                }
                                else
                                    return (false);
                                break;
                            default:
                                return (false);
                        }
                    }
                }
                else
                    return (false);
            }
            return (true);
        }

        /// <summary>
        /// Sets all values to default values (only used in error cases)
        /// </summary>
        public override void SetToBlankPanelSensor()
        {
            SensorID = "";

            Programmed = (System.Boolean)false;
            DeviceType = "";
            RFEncryptionKey = "";
            ExtendedDevice = (System.Boolean)false;
            // Numeric fields are boxed as Byte and flags as Boolean, so the `is` type checks
            // elsewhere in this class accept the blanked record.
            HWType = (System.Byte)0;
            HWLoop = (System.Byte)0;
            SensorType = (System.Byte)0;
            SensorRForHWZone = (System.Byte)0;
            NormalOpen = (System.Boolean)false;
            Partition = (System.Byte)0;
            Group = (System.Byte)0;
            Encrypted = (System.Boolean)false;
        }
    }
}
