/*
 * Converts one alarm-panel sensor record between a raw six-character ID with separate device type,
 * key and hardware fields, and a single prefixed display ID. Every value is held as an object, so
 * a field can carry a byte, bool, string or an error value. An error in one input is spread across
 * the whole record by AssignErrorCode. CalculateSensorIDForDatabase builds the prefixed form,
 * ParseSensorIDFromDatabase reverses it, and the sensor type codes go through the translator table
 * that the constructor builds. PartitionCount must be set before any reset or error assignment,
 * because those loop over it and its getter throws while it is zero.
 */
using System;
using CommonTools;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;

using RemotingJobServer;
using CommonObjects;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Base record for one sensor. Subclasses supply the two public Convert methods and call the
    /// protected helpers below.
    /// </summary>
    public class ConcordSensor
    {

        /// <summary>
        /// Lengths of the accepted ID forms: 6 for the raw ID, 8 for the short "*", "J" and "H"
        /// forms, 13 for the "*" form that carries a key, and 16 for the "K" form. Keys are 8
        /// characters, split into two 4-character halves.
        /// </summary>
        protected const int SENSOR_DEFAULTLENGTH = 6;
        protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH = 16;
        protected const int SENSOR_LENGTH_8 = 8;
        protected const int SENSOR_ENCRYPTIONKEY_LENGTH = 8;
        protected const int SENSOR_CON3ENCRYPTIONKEY_LENGTH = 4;
        protected const int SENSOR_DEVICETYPE_LENGTH = 2;
        protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_LENGTH = 13;
        /// <summary>
        /// Prefixes and fillers used to build and parse the display ID. "*" serves both the short
        /// and the 13-character form, so ParseSensorIDFromDatabase tells them apart by length
        /// alone. The "FF" values fill device type, key and ID fields that a sensor does not use.
        /// </summary>
        protected const string SENSOR_WEAKLYENCRYPTEDKEY = "77456B48";
        protected const string SENSOR_STRONGLY_ENCRYPTED_ONEWAY = "0000";
        protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX = "*";
        protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX = "K";
        protected const string SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX = "H";
        protected const string SENSOR_80BIT_UNENCRYPTED_PREFIX = "J";
        protected const string SENSOR_63BIT_UNENCRYPTED_PREFIX = "*";
        protected const string SENSOR_FILLER_ZERO = "0";
        protected const string SENSOR_NULL_CON3ENCRYPTION_KEY = "FFFF";
        protected const string SENSOR_NULL_ENCRYPTION_KEY = "FFFFFFFF";
        protected const string SENSOR_NULL_DEVICETYPE = "FF";
        protected const string SENSOR_NULL_STRING = "FFFFFF";
        protected const string SENSOR_LAST_BYTE_OF_HW_SENSOR = "FF";
        protected const string SENSOR_MIDDLE_BYTE_OF_ONBOARDSANPCARD_HW_SENSOR = "80";
        protected const string SENSOR_FIRST_BYTE_OF_ONBOARDSANPCARD_HW_SENSOR = "F";      
        /// <summary>
        /// Database sensor type codes are 1, 2 and 3. The panel uses 0 and 1 plus a separate zone
        /// flag, where 1 in SensorRForHWZone marks a hardwired zone.
        /// </summary>
        protected const byte SENSOR_DBRFSENSORTYPE = 1;
        protected const byte SENSOR_DBHWSENSORTYPE = 2;
        protected const byte SENSOR_DBTPSENSORTYPE = 3;
        protected const byte SENSOR_PANELHWSENSORZONE = 1;
        protected const byte SENSOR_PANELRFSENSORTYPE = 0;
        protected const byte SENSOR_PANELTPSENSORTYPE = 1;
        /// <summary>
        /// Hardware types are 1 for onboard, 2 for snapcard and 3 to 18 for bus modules. Bus module
        /// n is stored as type n+2 and written in the ID's middle byte as n-1.
        /// </summary>
        protected const byte SENSOR_HW_ONBOARD = 1;
        protected const byte SENSOR_HW_SNAPCARD = 2;
        protected const byte SENSOR_HW_BUSMOD_ONE = 3;
        protected const byte SENSOR_HW_BUSMOD_TWO = 4;
        protected const byte SENSOR_HW_BUSMOD_THREE = 5;
        protected const byte SENSOR_HW_BUSMOD_FOUR = 6;
        protected const byte SENSOR_HW_BUSMOD_SIXTEEN = 18;
        /// <summary>
        /// For hardwired IDs, middle byte 0x80 marks onboard or snapcard loops. Onboard loops 1 to
        /// 8 are written as 240 to 247 and snapcard loops as 248 to 255, so a first byte above 247
        /// means snapcard.
        /// </summary>
        protected const byte SENSOR_SNAPCARD_ONBOARD = 0x80;
        protected const byte SENSOR_CEXPRESS_BUS_MODS = 4;
        protected const byte SENSOR_CEXPRESS_LOOPS = 8;
        protected const byte SENSOR_CEXPRESS_MAX_ONBOARD_LOOP = 247;
        protected const byte SENSOR_CEXPRESS_LOOP_HOLDER = 240;


        /// <summary>
        /// Fields are objects so they can hold a byte, bool, string or a serializable error value.
        /// Typed reads go through Convert.
        /// </summary>
        protected object m_Programmed;
        protected object m_Partition;
        protected object m_SensorID;
        protected object m_Group;
        protected object m_Bypassed;
        protected object m_KeyFob;
        protected object m_HWType;
        protected object m_HWLoop;
        protected object m_SensorType;
        protected object m_SensorRForHWZone;
        protected object m_NormalOpen;
        protected object m_ExtendedDevice;
        protected object m_RFEncryptionKey;
        protected object m_RFEncryptionKeyEnd;
        protected object m_DeviceType;
        protected object m_TwoWayDownload;                
        protected object m_TriggerValue;
        protected object m_Encrypted;
        /// <summary>
        /// One entry per partition, sized by the PartitionCount setter. The reset methods fill it
        /// with false or with an error value.
        /// </summary>
        protected object[] m_KeychainTPPartitions;
        /// <summary>
        /// Zero means not yet set, and the PartitionCount getter throws in that case.
        /// </summary>
        protected int m_PartitionCount;
        /// <summary>
        /// Maps database sensor type keys "1", "2" and "3" to panel codes 0, 2 and 1. It is looked
        /// up by key in one direction and searched by value in the other.
        /// </summary>
        [CLSCompliant(false)]
        protected IKeyValuePairs m_SensorTypeTranslator = new CKeyValuePairs();
        
        /// <summary>
        /// Starts with every value null and TriggerValue at "0000", then fills the sensor type
        /// table. PartitionCount stays zero here, so it must be set before any reset or
        /// AssignErrorCode.
        /// </summary>
        public ConcordSensor()
        {
            m_Programmed = null;
            m_Partition = null;
            m_SensorID = null;
            m_Group = null;
            m_Bypassed = null;
            m_KeyFob = null;
            m_HWType = null;
            m_HWLoop = null;
            m_SensorType = null;
            m_SensorRForHWZone = null;
            m_NormalOpen = null;
            m_ExtendedDevice = null;
            m_RFEncryptionKey = null;
            m_RFEncryptionKeyEnd = null;
            m_DeviceType = null;
            m_TwoWayDownload = null;            
            m_TriggerValue = SENSOR_STRONGLY_ENCRYPTED_ONEWAY;
            m_PartitionCount = 0;
            m_Encrypted = null;
            InitSensorTypeKeys();
        }

        /// <summary>
        /// Key "2" maps to 2 so that ConvertPanelSensorTypeToDBSensorType finds it after a
        /// hardwired zone forces the panel type to 2.
        /// </summary>
        public void InitSensorTypeKeys()
        {
            m_SensorTypeTranslator.Add(new CKeyValuePair("1", Convert.ToByte(SENSOR_PANELRFSENSORTYPE)));
            m_SensorTypeTranslator.Add(new CKeyValuePair("2", Convert.ToByte(SENSOR_DBHWSENSORTYPE)));
            m_SensorTypeTranslator.Add(new CKeyValuePair("3", Convert.ToByte(SENSOR_PANELTPSENSORTYPE)));
        }


        /// <summary>
        /// Setting the count replaces KeychainTPPartitions with a new array of that length,
        /// dropping any values stored before. Set it before filling the array.
        /// </summary>
        public int PartitionCount 
        { 
            get 
            {
                // Zero doubles as "never set", so a sensor with no partitions cannot be read
                // through here.
                if (m_PartitionCount == 0)
                {
                    throw new System.ArgumentException("ConcordSensorParser::GetPartitionCount Count never Set");
                }
                return m_PartitionCount; 
            }
            set 
            { 
                m_PartitionCount = value;
                m_KeychainTPPartitions = new object[value];
            } 
        }
        
        /// <summary>
        /// Assigning an array here does not change m_PartitionCount. The array must therefore be at
        /// least PartitionCount long, since the reset loops index it up to that count.
        /// </summary>
        public object[] KeychainTPPartitions
        {
            get
            {
                return m_KeychainTPPartitions;
            }
            set
            {
                m_KeychainTPPartitions = value;
            }
        }

        /// <summary>
        /// Holds either the raw six-character ID or the prefixed display form, depending on which
        /// ID method ran last, or an error value.
        /// </summary>
        public object SensorID
        {
            get
            { 
                return m_SensorID; 
            }
            set
            { 
                m_SensorID = value; 
            }
        }
        public object DeviceType
        {
            get
            {
                return m_DeviceType;
            }
            set
            {
                m_DeviceType = value;
            }
        }
        
        public object RFEncryptionKey
        {
            get
            {
                return m_RFEncryptionKey;
            }
            set
            {
                m_RFEncryptionKey = value;
            }
        }
        public object RFEncryptionKeyEnd
        {
            get
            {
                return m_RFEncryptionKeyEnd;
            }
            set
            {
                m_RFEncryptionKeyEnd = value;
            }
        }

        public object Programmed
        {
            get
            {
                return m_Programmed;
            }
            set
            {
                m_Programmed = value;
            }
        }

        /// <summary>
        /// There is no setter here, so this keeps the "0000" from the constructor unless a subclass
        /// writes m_TriggerValue.
        /// </summary>
        public object TriggerValue
        {
            get
            {
                return m_TriggerValue;
            }
        }

        public object Group
        {
            get
            {
                return m_Group;
            }
            set
            {
                m_Group = value;
            }
        }
        public object KeyFob
        {
            get
            {
                return m_KeyFob;
            }
            set
            {
                m_KeyFob = value;
            }
        }
        public object TwoWayDownload
        {
            get
            {
                return m_TwoWayDownload;
            }
            set
            {
                m_TwoWayDownload = value;
            }
        }
         public object ExtendedDevice
        {
            get
            {
                return m_ExtendedDevice;
            }
            set
            {
                m_ExtendedDevice = value;
            }
        }
        
        public object NormalOpen
        {
            get
            {
                return m_NormalOpen;
            }
            set
            {
                m_NormalOpen = value;
            }
        }
        public object SensorRForHWZone
        {
            get
            {
                return m_SensorRForHWZone;
            }
            set
            {
                m_SensorRForHWZone = value;
            }
        }
        public object SensorType
        {
            get
            {
                return m_SensorType;
            }
            set
            {
                m_SensorType = value;
            }
        }
        public object HWLoop
        {
            get
            {
                return m_HWLoop;
            }
            set
            {
                m_HWLoop = value;
            }
        }
        public object HWType
        {
            get
            {
                return m_HWType;
            }
            set
            {
                m_HWType = value;
            }
        }
        public object Bypassed
        {
            get
            {
                return m_Bypassed;
            }
            set
            {
                m_Bypassed = value;
            }
        }
        public object Partition
        {
            get
            {
                return m_Partition;
            }
            set
            {
                m_Partition = value;
            }
        }

        public object Encrypted
        {
            get
            {
                return m_Encrypted;
            }
            set
            {
                m_Encrypted = value;
            }
        }

        /// <summary>
        /// The base throws ArgumentException, so every usable sensor type must override both
        /// conversions.
        /// </summary>
        public virtual void ConvertSensorPanelValuesToDatabaseValues()
        {
            throw new System.ArgumentException("ConcordSensorParser::ConvertSensorPanelValuesToDatabaseValues base shouldn't be called");
        }
        public virtual void ConvertSensorDatabaseValuesToPanelValues()
        {
            throw new System.ArgumentException("ConcordSensorParser::ConvertSensorDatabaseValuesToPanelValues base shouldn't be called");
        }

        /// <summary>
        /// Turns a prefixed display ID back into the raw six-character SensorID plus DeviceType,
        /// RFEncryptionKey and ExtendedDevice. For hardwired sensors it instead builds the ID from
        /// HWType and HWLoop. It returns false on a type or length it does not accept, and some of
        /// those exits leave fields already changed.
        /// </summary>
        protected virtual bool ParseSensorIDFromDatabase()
        {
            // Database code 2 is a hardwired sensor. Any other code is read as a wireless display
            // ID.
            if (Convert.ToByte(SensorType) == SENSOR_DBHWSENSORTYPE)
            {
                // Both values must already be boxed bytes. An int or a string here returns false
                // without touching anything.
                if (!(HWType is byte) || !(HWLoop is byte))
                {
                    return false;
                }
                byte HWTypeByteValue = Convert.ToByte(HWType);
                byte HWLoopByteValue = Convert.ToByte(HWLoop);
                ExtendedDevice = false;

                // HWType 0, or a loop outside 1 to 8, skips the body and still returns true with
                // SensorID unchanged.
                if ((HWTypeByteValue >= SENSOR_HW_ONBOARD) && (HWLoopByteValue >= 1) && (HWLoopByteValue <= 8))
                {
                    // Loops are numbered from 1 in the database but from 0 in the ID.
                    byte TempHWLoopByteValue = (byte)(HWLoopByteValue - 1);
                    byte TempHWTypeByteValue;
                    string LastByteOfSensorID = "";
                    string MiddleByteOfSensorID = "";
                    string FirstByteOfSensorID = "";

                    LastByteOfSensorID = "FF";
                    // Onboard and snapcard share middle byte 0x80 and are told apart only by the
                    // range of the first byte.
                    if (HWTypeByteValue <= SENSOR_HW_SNAPCARD)
                    {
                        //both 1-2
                        MiddleByteOfSensorID = SENSOR_MIDDLE_BYTE_OF_ONBOARDSANPCARD_HW_SENSOR;
                        // Snapcard example: loop 3 gives 2+1+247 = 250 = "FA", so the ID is
                        // "FA80FF".
                        if (HWTypeByteValue == SENSOR_HW_SNAPCARD)
                        {
                            TempHWLoopByteValue++;
                            TempHWLoopByteValue += SENSOR_CEXPRESS_MAX_ONBOARD_LOOP;
                        }
                        else
                        {
                            // Onboard example: loop 3 gives 2+240 = 242 = "F2", so the ID is
                            // "F280FF".
                            TempHWLoopByteValue += SENSOR_CEXPRESS_LOOP_HOLDER;
                        }
                        FirstByteOfSensorID = TempHWLoopByteValue.ToString("X2");

                    }
                    else if (HWTypeByteValue <= SENSOR_HW_BUSMOD_SIXTEEN)
                    {
                        //converting from 3-18
                        TempHWTypeByteValue = (byte)(HWTypeByteValue - 3);
                        // Bus module types 3 to 18 become middle byte 00 to 0F, and the first byte
                        // is the zero-based loop. Type 5 with loop 3 gives "0202FF".
                        MiddleByteOfSensorID = TempHWTypeByteValue.ToString("X2");
                        FirstByteOfSensorID = TempHWLoopByteValue.ToString("X2");
                    }
                    else
                    {
                        // Types above 18 mark the ID with the null string and fail.
                        SensorID = SENSOR_NULL_STRING;
                        return false;
                    }
                    
                    // An ID already holding "FFFFFF" keeps it. Otherwise the three hex bytes are
                    // joined first, middle, last.
                    if(SensorID.ToString().CompareTo(SENSOR_NULL_STRING) != 0)
                    {
                        SensorID = FirstByteOfSensorID;
                        SensorID = SensorID.ToString() + MiddleByteOfSensorID;
                        SensorID = SensorID.ToString()+ LastByteOfSensorID;
                    }
                    // Hardwired sensors carry no device type or key, so both get their all-F fill
                    // values.
                    DeviceType = SENSOR_NULL_DEVICETYPE;
                    RFEncryptionKey = SENSOR_NULL_ENCRYPTION_KEY;
                }
            }
            else
            {
                if (!(SensorID is string))
                {
                    return false;
                }
                int int_SensorIDLength = SensorID.ToString().Length;
                if(int_SensorIDLength <= 0)
                {
                    return false;
                }
                string str_SensorIDFirstByte = SensorID.ToString().Substring(0, 1);
                string str_SensorIDSecondByte = SensorID.ToString().Substring(1, 1);
                string str_TempSensorID = SensorID.ToString();
                // The first character picks the form. Each form has a fixed length, and a wrong
                // length or an unknown prefix returns false.
                switch (str_SensorIDFirstByte)
                {
                    case SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX:
                        // The eight-character "*" form is "*", an extension flag, then the ID
                        // bytes in reverse order. For example, "*1A1B2C3" gives ExtendedDevice
                        // true and SensorID "C3B2A1".
                        if (int_SensorIDLength == SENSOR_LENGTH_8)
                        {
                            // Any flag other than "1" counts as not extended.
                            switch (str_SensorIDSecondByte)
                            {
                                case "1":
                                    ExtendedDevice = true;
                                    break;
                                case "0":
                                    ExtendedDevice = false;
                                    break;
                                default:
                                    ExtendedDevice = false;
                                    break;
                            }
                            DeviceType = SENSOR_NULL_DEVICETYPE;
                            SensorID = str_TempSensorID.Substring(6, 2);
                            SensorID = SensorID.ToString() + str_TempSensorID.Substring(4, 2);
                            SensorID = SensorID.ToString() + str_TempSensorID.Substring(2, 2);
                            RFEncryptionKey = SENSOR_NULL_ENCRYPTION_KEY;
                        }
                        else if (int_SensorIDLength == SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_LENGTH)
                        {
                            // The thirteen-character "*" form holds the device type, two ID
                            // characters and the 8-character key, and the ID is padded with
                            // "0000". For example, "*05AB12345678" gives DeviceType "05", SensorID
                            // "AB0000" and key "12345678".
                            DeviceType = str_TempSensorID.Substring(1, 2);
                            SensorID = str_TempSensorID.Substring(3, 2);
                            SensorID = SensorID.ToString() + SENSOR_STRONGLY_ENCRYPTED_ONEWAY;
                            RFEncryptionKey = str_TempSensorID.Substring(5, 8);
                            ExtendedDevice = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // The "J" form is the device type followed by five ID characters. The sixth
                    // character, dropped when the ID was built, comes back as "0", so "J05ABCDE"
                    // gives SensorID "ABCDE0". This form always sets ExtendedDevice true.
                    case SENSOR_80BIT_UNENCRYPTED_PREFIX:
                        if (int_SensorIDLength != SENSOR_LENGTH_8)
                        {
                            return false;
                        }
                        ExtendedDevice = true;
                        DeviceType = str_TempSensorID.Substring(1, 2);
                        SensorID = str_TempSensorID.Substring(3, 5);
                        SensorID = SensorID.ToString() + SENSOR_FILLER_ZERO;
                        RFEncryptionKey = SENSOR_NULL_ENCRYPTION_KEY;
                        break;
                    // The "K" form is the device type, five ID characters and the 8-character key,
                    // 16 characters in all. For example, "K05ABCDE12345678" gives SensorID
                    // "ABCDE0" and key "12345678".
                    case SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX:
                        if (int_SensorIDLength != SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH)
                        {
                            return false;
                        }
                        DeviceType = str_TempSensorID.Substring(1, 2);
                        SensorID = str_TempSensorID.Substring(3, 5);
                        SensorID = SensorID.ToString() + SENSOR_FILLER_ZERO;
                        RFEncryptionKey = str_TempSensorID.Substring(8, 8);
                        ExtendedDevice = false;
                        break;
                    // The "H" form has the same layout as "J" but carries no key in the string.
                    // The key is restored as the fixed weak-key constant, which is how
                    // GetEncrypedSensorDisplayValue recognises it on the way back.
                    case SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX:
                        if (int_SensorIDLength != SENSOR_LENGTH_8)
                        {
                            return false;
                        }
                        DeviceType = str_TempSensorID.Substring(1, 2);
                        SensorID = str_TempSensorID.Substring(3, 5);
                        SensorID = SensorID.ToString() + SENSOR_FILLER_ZERO;
                        RFEncryptionKey = SENSOR_WEAKLYENCRYPTEDKEY;
                        ExtendedDevice = false;
                        break;
                    default:
                        return false;
                }
                
            }
            return true;
        }

        /// <summary>
        /// Builds the prefixed display ID from the raw six-character SensorID, the reverse of
        /// ParseSensorIDFromDatabase. For hardwired sensors it instead decodes HWType and HWLoop
        /// from the ID. In that branch SensorID ends as an empty string, because TempSensorID is
        /// never filled there.
        /// </summary>
        protected virtual bool CalculateSensorIDForDatabase()
        {
            byte SensorTypeByteValue = Convert.ToByte(SensorType);
            string str_SensorID = SensorID.ToString();
            string TempSensorID = "";
            
            if (SensorTypeByteValue == SENSOR_DBHWSENSORTYPE)
            {
                // Only IDs whose last byte is "FF" are decoded. Others leave HWType and HWLoop as
                // they were.
                if (str_SensorID.Substring(4, 2) == SENSOR_NULL_DEVICETYPE)
                {
                    byte TempHWType = Convert.ToByte(str_SensorID.Substring(2, 2), 16);
                    byte TempHWLoop = Convert.ToByte(str_SensorID.Substring(0, 2), 16);
                    // "F280FF" has loop byte 242, not above 247, so it is onboard: 242-240 = 2,
                    // then +1 gives loop 3. "FA80FF" has 250, so it is snapcard: 250-247-1 = 2,
                    // then loop 3.
                    if (TempHWType == SENSOR_SNAPCARD_ONBOARD)
                    {
                        if (TempHWLoop > SENSOR_CEXPRESS_MAX_ONBOARD_LOOP)
                        {
                            TempHWLoop = (byte)(TempHWLoop - SENSOR_CEXPRESS_MAX_ONBOARD_LOOP);
                            TempHWLoop--;
                            TempHWType = SENSOR_HW_SNAPCARD;
                        }
                        else
                        {
                            TempHWLoop = (byte)(TempHWLoop - SENSOR_CEXPRESS_LOOP_HOLDER);
                            TempHWType = SENSOR_HW_ONBOARD;
                        }
                    }
                    else
                    {
                        //bug 1487: SD-Busmodules converted wrong
                        TempHWType = (byte)(TempHWType + 3);
                    }
                    //end of bug 1487 fix
                    TempHWLoop++;
                    // The increment above restores the 1-based loop. For a bus module, middle byte
                    // 02 becomes type 5 and first byte 02 becomes loop 3.
                    HWLoop = TempHWLoop;
                    HWType = TempHWType;
                }
            }
            else
            {
                // Wireless IDs must be exactly six characters. Anything else returns false and
                // leaves SensorID unchanged.
                if (SENSOR_DEFAULTLENGTH != str_SensorID.Length)
                {
                    return false;
                }
                
                bool TempExtendedDevice;
                // With no key and no device type, the ID becomes the eight-character "*" form with
                // its bytes reversed. "C3B2A1" with ExtendedDevice true gives "*1A1B2C3".
                if (VariantTools.VariantIsBlankString(RFEncryptionKey))
                {
                    if (VariantTools.VariantIsBlankString(DeviceType))
                    {
                        // A null ExtendedDevice converts to false, which writes flag "0".
                        TempExtendedDevice = Convert.ToBoolean(ExtendedDevice);
                        TempSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX;
                        if (TempExtendedDevice)
                        {
                            TempSensorID = TempSensorID + "1";
                        }
                        else
                        {
                            TempSensorID = TempSensorID + "0";
                        }
                        TempSensorID = TempSensorID + str_SensorID.Substring(4, 2);
                        TempSensorID = TempSensorID + str_SensorID.Substring(2, 2);
                        TempSensorID = TempSensorID + str_SensorID.Substring(0, 2);
                    }
                    else
                    {
                        // A device type without a key gives the "J" form and drops the sixth ID
                        // character. "ABCDE0" with device "05" gives "J05ABCDE".
                        TempSensorID = SENSOR_80BIT_UNENCRYPTED_PREFIX;
                        TempSensorID = TempSensorID + DeviceType.ToString();
                        TempSensorID = TempSensorID + str_SensorID.Substring(0, (str_SensorID.Length - 1));
                    }
                }
                else
                {
                    // Any non-blank key marks the sensor as encrypted before the form is chosen
                    // from the key and the ID.
                    Encrypted = true;
                    TempSensorID = GetEncrypedSensorDisplayValue(str_SensorID);
                }
            }
            SensorID = TempSensorID;
            return true;
        }

        /// <summary>
        /// The fixed weak key gives the "H" form with the key left out. An ID ending in "0000"
        /// gives the thirteen-character "*" form, which keeps only two ID characters; for example,
        /// ID "AB0000" with device "05" and key "12345678" gives "*05AB12345678". Anything else
        /// gives the sixteen-character "K" form. The weak-key test comes first, so such a sensor
        /// gets "H" even when its ID ends in "0000".
        /// </summary>
        protected virtual string GetEncrypedSensorDisplayValue(string strSensorID)
        {
            string TempSensorID;

            if (RFEncryptionKey.ToString() == SENSOR_WEAKLYENCRYPTEDKEY)
            {
                TempSensorID = SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX;
                TempSensorID = TempSensorID + DeviceType.ToString();
                TempSensorID = TempSensorID + strSensorID.Substring(0, (strSensorID.Length - 1));
            }
            else if (strSensorID.Substring(2, 4) == SENSOR_STRONGLY_ENCRYPTED_ONEWAY)
            {
                TempSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX;
                TempSensorID = TempSensorID + DeviceType.ToString();
                TempSensorID = TempSensorID + strSensorID.Substring(0, 2);
                TempSensorID = TempSensorID + RFEncryptionKey.ToString();
            }
            else
            {
                TempSensorID = SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX;
                TempSensorID = TempSensorID + DeviceType.ToString();
                TempSensorID = TempSensorID + strSensorID.Substring(0, (strSensorID.Length - 1));
                TempSensorID = TempSensorID + RFEncryptionKey.ToString();
            }
            return TempSensorID;
        }

        /// <summary>
        /// Database 2 becomes panel 0 with zone flag 1. Database 1 becomes 0 and database 3 becomes
        /// 1, both with zone flag 0. A byte without a table entry passes through unchanged, and a
        /// non-byte SensorType leaves everything untouched.
        /// </summary>
        protected void ConvertDBSensorTypeToPanelSensorType()
        {
            if (SensorType is byte)
            {
                byte ByteSensorType = Convert.ToByte(SensorType);
                if (ByteSensorType == SENSOR_DBHWSENSORTYPE)
                {
                    SensorType = SENSOR_PANELRFSENSORTYPE;
                    SensorRForHWZone = SENSOR_PANELHWSENSORZONE;
                }
                else
                {
                    string TempSensorTypeKeyByteValue = ByteSensorType.ToString();
                    // Table keys are the decimal text of the byte, so byte 3 is looked up as "3".
                    if (m_SensorTypeTranslator.Contains(TempSensorTypeKeyByteValue))
                    {
                        ByteSensorType = Convert.ToByte(m_SensorTypeTranslator.GetKeyValuePair(TempSensorTypeKeyByteValue).Value);
                    }
                    SensorType = ByteSensorType;
                    SensorRForHWZone = SENSOR_PANELRFSENSORTYPE;
                }
            }
        }

        /// <summary>
        /// A hardwired zone flag forces panel type 2, then the first table entry whose value
        /// matches supplies the database key. Panel 0 with flag 0 gives 1, flag 1 gives 2, and
        /// panel 1 gives 3. A panel value with no entry leaves SensorType unchanged.
        /// </summary>
        protected void ConvertPanelSensorTypeToDBSensorType()
        {
            if (SensorType is byte)
            {
                if (SensorRForHWZone is byte)
                {
                    byte PanelSensorType = Convert.ToByte(SensorType);
                    if (Convert.ToByte(SensorRForHWZone) == SENSOR_PANELHWSENSORZONE)
                    {
                        PanelSensorType = SENSOR_DBHWSENSORTYPE;
                    }
                    int m_SensorTypeTranslatorCount = m_SensorTypeTranslator.Count; 
                    // Entries are scanned in insertion order, so if two keys shared a value the
                    // earlier one would win.
                    for(int i = 0; i < m_SensorTypeTranslatorCount; i++)
                    {
                        IKeyValuePair SensorTypeKeyPair = m_SensorTypeTranslator.GetKeyValuePair(i);
                        if (Convert.ToByte(SensorTypeKeyPair.Value) == PanelSensorType)
                        {
                            SensorType = Convert.ToByte(SensorTypeKeyPair.Key.ToString());
                            return;
                        }
                    }
                }
                else if (VariantTools.VariantIsSerializableError(SensorRForHWZone))
                {
                    // An error in either input is copied into the whole record. Any other non-byte
                    // value resets it to a blank database sensor.
                    this.AssignErrorCode(SensorRForHWZone);
                }
                else
                {
                    this.SetToBlankDBSensor();
                }
            }
            else if (VariantTools.VariantIsSerializableError(SensorType))
            {
                this.AssignErrorCode(SensorType);
            }
            else
            {
                this.SetToBlankDBSensor();
            }
        }
        
        /// <summary>
        /// Clears every panel-side field, including device type and key. PartitionCount must be
        /// nonzero, or the loop's getter throws.
        /// </summary>
        public virtual void SetToBlankPanelSensor()
        {
            SensorID = "";
            Programmed = false;
            DeviceType = "";
            RFEncryptionKey = "";
            ExtendedDevice = false;
            HWType = (byte)0;
            HWLoop = (byte)0;
            SensorType = (byte)0;
            SensorRForHWZone = (byte)0;
            NormalOpen = (byte)0;
            KeyFob = false;
            Bypassed = false;
            TwoWayDownload = false;
            Partition = (byte)0;
            Group = (byte)0;
            for(int i = 0; i < this.PartitionCount; i++)
            {
                KeychainTPPartitions[i] = false;
            }
            Encrypted = false;
        }

        /// <summary>
        /// Unlike the panel reset, this sets SensorType to 1 and leaves DeviceType,
        /// RFEncryptionKey, ExtendedDevice and SensorRForHWZone alone. PartitionCount must be set.
        /// </summary>
        protected void SetToBlankDBSensor()
        {
            SensorID = "";
            Programmed = false;
            Group = (byte)0;
            HWType = (byte)0;
            HWLoop = (byte)0;
            SensorType = (byte)1;
            NormalOpen = (byte)0;
            KeyFob = false;
            Bypassed = false;
            Partition = (byte)0;
            Encrypted = false;
            for (int i = 0; i < this.PartitionCount; i++)
            {
                KeychainTPPartitions[i] = false;
            }
        }

        /// <summary>
        /// Spreads one error value over the record so each column reports it. DeviceType,
        /// RFEncryptionKey, ExtendedDevice, SensorRForHWZone and TwoWayDownload keep their values,
        /// and PartitionCount must be set.
        /// </summary>
        public void AssignErrorCode(object error)
        {
            Programmed = error;
            SensorID = error;
            Group = error;
            HWLoop = error;
            HWType = error;
            Partition = error;
            SensorType = error;
            KeyFob = error;
            Bypassed = error;
            NormalOpen = error;
            Encrypted = error;
            for (int i = 0; i < this.PartitionCount; i++)
            {
                KeychainTPPartitions[i] = error;
            }
        }

        /// <summary>
        /// Joins the two stored key halves into one 8-character key and pads a short result with
        /// "FFFF". "1234" with a blank end becomes "1234FFFF", and a blank start with "5678"
        /// becomes "FFFF5678". An empty result stays empty, and an error in either half is spread
        /// with AssignErrorCode.
        /// </summary>
        protected virtual void MergeRFEncryptionKey()
        {
            if (RFEncryptionKey is string)
            {
                if (RFEncryptionKeyEnd is string)
                {
                    RFEncryptionKey = RFEncryptionKey.ToString() + RFEncryptionKeyEnd.ToString();
                    if ((RFEncryptionKey.ToString().Length < SENSOR_ENCRYPTIONKEY_LENGTH) && (RFEncryptionKey.ToString().Length > 0))
                    {
                        if(VariantTools.VariantIsBlankString(RFEncryptionKeyEnd))
                        {
                            RFEncryptionKey = RFEncryptionKey.ToString().Insert(SENSOR_CON3ENCRYPTIONKEY_LENGTH, SENSOR_NULL_CON3ENCRYPTION_KEY);
                        }
                        else
                        {
                            RFEncryptionKey = RFEncryptionKey.ToString().Insert(0, SENSOR_NULL_CON3ENCRYPTION_KEY);
                        }
                    }
                }
                else if(VariantTools.VariantIsSerializableError(RFEncryptionKeyEnd))
                {
                    this.AssignErrorCode(RFEncryptionKeyEnd);
                }
            }
            else if (VariantTools.VariantIsSerializableError(RFEncryptionKey))
            {
                this.AssignErrorCode(RFEncryptionKey);
            }
        }
        
        /// <summary>
        /// Splits the 8-character key into a 4-character head kept in RFEncryptionKey and a
        /// 4-character tail in RFEncryptionKeyEnd, the inverse of MergeRFEncryptionKey. A blank key
        /// gives an empty tail, and a non-blank key needs at least 8 characters or Substring
        /// throws. Non-string values such as errors are left as they are.
        /// </summary>
        protected virtual void DivideRFEncryptionKey()
        {
            if (RFEncryptionKey is string)
            {
                if (VariantTools.VariantIsBlankString(RFEncryptionKey))
                {
                    RFEncryptionKeyEnd = "";
                    return;
                }
                // The tail is read before the head is cut, since the next assignment overwrites
                // the source.
                RFEncryptionKeyEnd = RFEncryptionKey.ToString().Substring(SENSOR_CON3ENCRYPTIONKEY_LENGTH, SENSOR_CON3ENCRYPTIONKEY_LENGTH);
                RFEncryptionKey = RFEncryptionKey.ToString().Substring(0, SENSOR_CON3ENCRYPTIONKEY_LENGTH);
            }
        }
    }
}
