/*
 * Base device data property that wraps one device map definition and carries the value, requested
 * action, action result, and protection and verification flags exchanged for it. ID, Name and
 * DataType come straight from the definition, so two properties built from the same definition
 * share an ID. CopyFromMemory and CopyToMemory convert between a bit buffer and a value by
 * dispatching on a data type name to CDataFormats. Memory-backed subclasses override Value to
 * route through them, and StringValue goes through the virtual Value as well.
 */
using System;
using CommonTools;
using CommonTools.Collections;
using CommonTools.DataTypes;
using DeviceMap;
using RemotingJobServer;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
    public class CDeviceDataProperty : IDeviceDataProperty
    {
        /// <summary>
        /// Starts as ACTIONRESULT.NONE and is set by whatever performs the action.
        /// </summary>
        protected int m_ActionResult;
        /// <summary>
        /// Defaults to Get, so a property is treated as a read until told otherwise.
        /// </summary>
        protected RemotingJobServer.PROPERTYACTION m_Action = PROPERTYACTION.Get;
        protected bool m_IsProtected;
        protected bool m_IsVerified;
        protected object m_Value;
        /// <summary>
        /// Assigned once in the constructor; every ID, Name and type lookup reads it.
        /// </summary>
        protected DeviceMapProperty m_MapDefinition;
        /// <summary>
        /// Set only for properties of nested maps, to the owning map's ID.
        /// </summary>
        protected string m_ParentID;

        public CDeviceDataProperty(DeviceMapProperty mapDefinition)
        {
            m_MapDefinition = mapDefinition;
            m_ActionResult = ACTIONRESULT.NONE;
        }

        #region IDeviceDataProperty Members

        public string MapType
        {
            get { return m_MapDefinition.MapType.ToString(); }
        }

        public string ParentID
        {
            get { return m_ParentID; }
            set { m_ParentID = value; }
        }


        /// <summary>
        /// Virtual so that memory-backed subclasses can compute the value from their memory blocks,
        /// and allocate blocks on assignment.
        /// </summary>
        public virtual object Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        public virtual RemotingJobServer.PROPERTYACTION Action
        {
            get
            {
                return m_Action;
            }
            set
            {
                m_Action = value;
            }
        }

        public DeviceMap.DeviceMapProperty DeviceMapProperty
        {
            get { return m_MapDefinition; }
        }

        public virtual int ActionResult
        {
            get
            {
                return m_ActionResult;
            }
            set
            {
                m_ActionResult = value;
            }
        }

        public bool IsProtected
        {
            get
            {
                return m_IsProtected;
            }
            set
            {
                m_IsProtected = value;
            }
        }

        public bool IsVerified
        {
            get
            {
                return m_IsVerified;
            }
            set
            {
                m_IsVerified = value;
            }
        }

        /// <summary>
        /// The getter returns null for a null value and Value.ToString() otherwise. The setter
        /// parses by the definition's external type and assigns through the virtual Value, so on a
        /// memory property it also allocates blocks and writes the bytes.
        /// </summary>
        public string StringValue
        {
            get 
            {
                if (Value == null)
                {
                    return null;
                }
                return Value.ToString();
            }
            set
            {
                Value = CSimpleDataType.Parse(value, m_MapDefinition.ExternalDataType);
            }
        }

        #endregion

        #region IKeyedItem Members

        /// <summary>
        /// Serves as the key in CDeviceDataProperties, so it must be unique within one collection.
        /// </summary>
        public string ID
        {
            get
            {
                return m_MapDefinition.FullID;
            }
        }

        public string Name
        {
            get { return m_MapDefinition.FullName; }
        }

        #endregion

        public string DataType
        {
            get { return m_MapDefinition.ExternalDataType; }
        }

        public bool CopyFromMemory(
            IByteArray memory,
            ref object val,
            IMapAttributes attributes,
            int itemBitSize,
            string strDataTypeName)
        {
            // Matches the definition's internal DataType name exactly and case-sensitively:
            // "Nibble" uses the Nybble converter, "Word" the 16-bit one and "ulong" the 32-bit
            // one. val is passed by reference so the converter can replace the starting value the
            // caller supplies. Any other name returns false without touching val, and the caller
            // decides whether that is an error.
            switch (strDataTypeName)
            {
                case "Bit":
                    return CDataFormats.CopyFromMemory_Bit(memory, ref val, attributes, itemBitSize);

                case "Byte":
                    return CDataFormats.CopyFromMemory_Byte(memory, ref val, attributes, itemBitSize);
                    
                case "Char":
                    return CDataFormats.CopyFromMemory_Char(memory, ref val, attributes, itemBitSize);
                    
                case "Date":
                    return CDataFormats.CopyFromMemory_Date(memory, ref val, attributes, itemBitSize);
                    
                case "Hexadecimal":
                    return CDataFormats.CopyFromMemory_Hexadecimal(memory, ref val, attributes, itemBitSize);
                    
                case "Nibble":
                    return CDataFormats.CopyFromMemory_Nybble(memory, ref val, attributes, itemBitSize);
                   
                case "PhoneNumber":
                    return CDataFormats.CopyFromMemory_PhoneNumber(memory, ref val, attributes, itemBitSize);
                    
                case "Time":
                    return CDataFormats.CopyFromMemory_Time(memory, ref val, attributes, itemBitSize);
                    
                case "Word":
                    return CDataFormats.CopyFromMemory_UInt16(memory, ref val, attributes, itemBitSize);
                    
                case "ulong":
                    return CDataFormats.CopyFromMemory_UInt32(memory, ref val, attributes, itemBitSize);
                default:
                    return false;
            }
        }

        public bool CopyToMemory(
            object val,
            IByteArray memory,
            IMapAttributes attributes,
            int itemBitSize,
            string strDataTypeName)
        {
            // Uses the same name table as CopyFromMemory. itemBitSize is the total bit size of the
            // target blocks, and unknown names return false.
            switch (strDataTypeName)
            {
                case "Bit":
                    return CDataFormats.CopyToMemory_Bit(val, memory, attributes, itemBitSize);

                case "Byte":
                    return CDataFormats.CopyToMemory_Byte(val, memory, attributes, itemBitSize);

                case "Char":
                    return CDataFormats.CopyToMemory_Char(val, memory, attributes, itemBitSize);

                case "Date":
                    return CDataFormats.CopyToMemory_Date(val, memory, attributes, itemBitSize);

                case "Hexadecimal":
                    return CDataFormats.CopyToMemory_Hexadecimal(val, memory, attributes, itemBitSize);

                case "Nibble":
                    return CDataFormats.CopyToMemory_Nybble(val, memory, attributes, itemBitSize);

                case "PhoneNumber":
                    return CDataFormats.CopyToMemory_PhoneNumber(val, memory, attributes, itemBitSize);

                case "Time":
                    return CDataFormats.CopyToMemory_Time(val, memory, attributes, itemBitSize);

                case "Word":
                    return CDataFormats.CopyToMemory_UInt16(val, memory, attributes, itemBitSize);

                case "ulong":
                    return CDataFormats.CopyToMemory_UInt32(val, memory, attributes, itemBitSize);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Starting value handed to CopyFromMemory: an empty string for the "string" external type,
        /// otherwise whatever CSimpleDataType gives for that type name.
        /// </summary>
        protected object DefaultValue
        {
            get
            {
                object defaultValue = null;

                string type = m_MapDefinition.ExternalDataType;

                if (type == "string")
                {
                    defaultValue = "";
                }
                else
                {
                    defaultValue = CSimpleDataType.GetDefaultValue(m_MapDefinition.ExternalDataType);
                }
                return defaultValue;
            }
        }
    }
}
