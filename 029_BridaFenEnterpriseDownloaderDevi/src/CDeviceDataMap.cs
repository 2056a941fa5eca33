/*
 * Holds the data for one device map instance: a keyed set of property values, the subset of them
 * mapped to procedures, and a flat list of the memory block actions that memory-mapped properties
 * need. Writing through the string indexer resolves the name against the device map definition for
 * the current Revision. It then builds a memory or procedure property, sets its action and value,
 * and files it here. Reading looks the property up by ID, then by name, then by its external
 * alias. Setting OptimizedBlockSize reruns the optimizer over the collected blocks and publishes
 * the result in OptimizedMemoryBlockActions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using DeviceMap;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.MemoryTools;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
    public class CDeviceDataMap : IDeviceDataMap
    {
        /// <summary>
        /// Instance ID. When it differs from m_TypeID the map is treated as nested: its properties
        /// get this as ParentID, and incoming property IDs may carry it as a prefix.
        /// </summary>
        string m_ID;
        string m_TypeID;
        DeviceMap.DeviceMap m_iDeviceMapDef;
        /// <summary>
        /// The memory blocks of every memory-mapped property added here, in the order the
        /// properties were added; this is the optimizer's input.
        /// </summary>
        IMemoryBlockActions m_MemoryBlocks = new CMemoryBlockActions();
        /// <summary>
        /// Null until Optimize succeeds, and reset to null at the start of every Optimize run.
        /// </summary>
        IMemoryBlockActions m_OptimizedMemoryBlockActions;
        /// <summary>
        /// Stays -1 until a size is assigned; only an actual change of value reruns Optimize.
        /// </summary>
        int m_OptimizedBlockSize = -1;
        CDeviceDataProperties m_DeviceDataProperties = new CDeviceDataProperties();
        CDeviceDataProperties m_ProcedureMappedProperties = new CDeviceDataProperties();

        public CDeviceDataMap(string id, string typeID, DeviceMap.DeviceMap deviceMapDefinition)
        {
            m_iDeviceMapDef = deviceMapDefinition;
            m_ID = id;
            m_TypeID = typeID;
        }

        #region IDeviceDataMap Members

        public string ID
        {
            get { return m_ID; }
        }

        public string TypeID
        {
            get { return m_TypeID; }
        }

        /// <summary>
        /// Passed to FindByVersion, so it selects which version of a property definition a write
        /// uses; it is null until assigned.
        /// </summary>
        public string Revision { get; set; }

        public DeviceMap.DeviceMap DeviceMapDefinition
        {
            get { return m_iDeviceMapDef; }
        }

        /// <summary>
        /// Reading returns the property's current Value or null. Writing always creates a fresh
        /// property from the definition and adds it, rather than updating an existing one.
        /// </summary>
        public object this[string ID]
        {
            get
            {
                // Tries the ID key first, then a property whose Name matches (see
                // CDeviceDataProperties); yields null if neither exists.
                IDeviceDataProperty idataProperty = this.Properties[ID];

                // if it doesn't have it, check to see if
                // it is found using non-local naming.
                // if so, use that, since the local name will
                // return null.
                // e.g. use Date_Mon instead of Panel.***.Date_Mon
                if (idataProperty == null)
                {
                    if ((m_iDeviceMapDef != null)
                        && (m_iDeviceMapDef.ExternalProperties.Contains(ID)))
                    {
                        // The alias resolves to a definition whose FullID is the key the property
                        // was stored under.
                        idataProperty = this.Properties[m_iDeviceMapDef.ExternalProperties[ID].FullID];
                    }
                }

                if (idataProperty != null)
                {
                    // For memory properties this rebuilds the value from the memory blocks, and it
                    // throws if the conversion fails.
                    return idataProperty.Value;
                }
                return null;
            }
            set
            {
                // Null when no definition exists for this Revision; the write is then dropped,
                // with only a trace line to show for it.
                DeviceMapProperty mapDef = GetDeviceMapProperty(ID);
                if (mapDef != null)
                {
                    IDeviceDataProperty ddProp
                        = CDeviceDataMap.CreateProperty(mapDef);

                    if (this.ID != this.TypeID)
                    {
                        // if not top level panel, status (property)
                        // has nested info -- e.g. PanelID.PropertyID.
                        ddProp.ParentID = this.ID;
                    }
                    // Action must be set before Value, because the memory property's Value setter
                    // reads it to choose read or write blocks. A null value therefore marks the
                    // property as a read.
                    if (value == null)
                    {
                        ddProp.Action = PROPERTYACTION.Get;
                    }
                    else
                    {
                        ddProp.Action = PROPERTYACTION.Set;
                    }
                    ddProp.Value = value;
                    // Must follow the Value assignment, since that assignment is what allocates
                    // the blocks AddProperty copies. Writing the same property ID twice throws
                    // ArgumentException, because Properties is a KeyedCollection.
                    AddProperty(ddProp);
                }
            }
        }

        protected DeviceMapProperty GetDeviceMapProperty(string PropertyID)
        {
            DeviceMapProperty mapDef = null;

            // take into account that PropertyID might be fully qualified.
            string propertyIDUsed = PropertyID;
            // Example: with ID "P1", TypeID "Panel" and PropertyID "P1.Date_Mon", the result is
            // "Date_Mon"; the +1 drops the dot. For a top-level map, where ID equals TypeID, the
            // name is used unchanged.
            if ((this.ID != this.TypeID) && PropertyID.StartsWith(this.ID))
            {
                // remove ID from front of PropertyID and remove "."
                propertyIDUsed = PropertyID.Substring(this.ID.Length + 1);
            }
            if (this.m_iDeviceMapDef.ExternalProperties.Contains(propertyIDUsed))
            {
                mapDef = this.m_iDeviceMapDef.ExternalProperties.FindByVersion(propertyIDUsed, Revision);
            }
            // Fallback for definitions registered with a trailing "()". Such a match is kept only
            // when its external type is "string"; otherwise a failure is traced and null is
            // returned.
            if (mapDef == null)
            {
                propertyIDUsed = propertyIDUsed + "()";
                if (this.m_iDeviceMapDef.ExternalProperties.Contains(propertyIDUsed))
                {
                    mapDef = this.m_iDeviceMapDef.ExternalProperties.FindByVersion(propertyIDUsed, Revision);
                }
                if ((mapDef == null)
                    || (mapDef.ExternalDataType != "string"))
                {
                    Trace.WriteLine("DO NOT IGNORE THIS!  ***** FAILURE in CDeviceDataMap.  map def not found : " + propertyIDUsed);
                    mapDef = null;
                }
            }
            return mapDef;
        }


        /// <summary>
        /// Uses StringValue, the Value's ToString, so memory properties are decoded from their
        /// blocks here too; unlike the indexer, there is no external-alias fallback.
        /// </summary>
        public string get_StringValue(string ID)
        {
            IDeviceDataProperty idataProperty = this.Properties[ID];

            if (idataProperty != null)
            {
                return idataProperty.StringValue;
            }
            return null;
            
        }

        /// <summary>
        /// Holds the same block objects the memory properties hold, gathered from all of them into
        /// one list.
        /// </summary>
        public IMemoryBlockActions MemoryBlocks
        {
            get { return m_MemoryBlocks; }
        }

        public int OptimizedBlockSize
        {
            get
            {
                return m_OptimizedBlockSize;
            }
            set
            {
                // Assigning the current size again does nothing, so blocks added since the last
                // change are not reoptimized until the size changes.
                if (this.m_OptimizedBlockSize != value)
                {
                    m_OptimizedBlockSize = value;
                    Optimize();
                }
            }
        }

        public IMemoryBlockActions OptimizedMemoryBlockActions
        {
            get 
            { 
                return m_OptimizedMemoryBlockActions; 
            }
        }

        public CDeviceDataProperties Properties
        {
            get { return m_DeviceDataProperties; }
        }

        /// <summary>
        /// Contains only Procedure properties, each of which is also present in Properties.
        /// </summary>
        public CDeviceDataProperties ProcedureMappedProperties
        {
            get { return m_ProcedureMappedProperties; }
        }

        protected IMemoryBlockActions Optimize()
        {
            // Cleared first so that a failed optimization leaves null rather than a stale result.
            m_OptimizedMemoryBlockActions = null;

            CMemoryBlockActionOptimizer memOptimizer = new CMemoryBlockActionOptimizer();

            // Works on the blocks collected so far; blocks added later are not included.
            if (memOptimizer.Optimize(MemoryBlocks, m_OptimizedBlockSize))
            {
                m_OptimizedMemoryBlockActions = memOptimizer.OptimizedBlocks;
            }
            return m_OptimizedMemoryBlockActions;
        }

        /// <summary>
        /// Throws ArgumentException for any MapType other than Memory or Procedure.
        /// </summary>
        public static IDeviceDataProperty CreateProperty(DeviceMapProperty mapDef)
        {
            IDeviceDataProperty property = null;

            switch (mapDef.MapType)
            {
                case MapDefType.Memory:
                    property = new CMemoryDeviceProperty(mapDef);
                    break;

                case MapDefType.Procedure:
                    property = new CProcedureDeviceProperty(mapDef);
                    break;

                default:
                    throw new System.ArgumentException("UnHandled MapType", mapDef.MapType.ToString());
            }
            return property;
        }

        private void AddProperty(IDeviceDataProperty property)
        {
            // Throws ArgumentException on a duplicate ID before any block is copied.
            Properties.Add(property);

            // MapType is exposed as the enum name in string form, hence the ToString comparisons.
            if (property.MapType
                == MapDefType.Procedure.ToString())
            {
                ProcedureMappedProperties.Add(property);
            }
            else if (property.MapType
                == MapDefType.Memory.ToString())
            {
                IMemoryDeviceProperty memoryProperty
                    = property as IMemoryDeviceProperty;
                // Appends the property's current block objects to the shared list. If one Add
                // fails, the failure is traced and rethrown, leaving the property in Properties
                // and any earlier blocks in MemoryBlocks.
                for (int memoryMapIndex = 0; memoryMapIndex < memoryProperty.MemoryBlocks.Count; memoryMapIndex++)
                {
                    try
                    {
                        MemoryBlocks.Add(memoryProperty.MemoryBlocks[memoryMapIndex]);
                    }
                    catch (System.Exception)
                    {
                        Trace.WriteLine("Failed to add memory property to MemoryMap: " + property.ID);
                        throw;
                    }
                }
            }
        }

        public void AddPropertyAndMemory(
            IDeviceDataProperty property,
            PROPERTYACTION action,
            object value
            )
        {
            // Action is set before Value for the same reason as in the indexer setter.
            property.Action = action;
            property.Value = value;
            this.AddProperty(property);

            if (property.MapType ==
                DeviceMap.MapDefType.Procedure.ToString())
            {
                // Procedure properties may have memory elements
                // embedded inside of them.
                // They must now explicitly handle the adding of the memory
                // blocks into the memory def
                for (int j = 0; j < ((IMemoryDeviceProperty)property).MemoryBlocks.Count; j++)
                {
                    // The cast throws InvalidCastException if a procedure property does not
                    // implement IMemoryDeviceProperty. Its blocks go only to MemoryBlocks, since
                    // AddProperty has already placed the property in ProcedureMappedProperties.
                    MemoryBlocks.Add(((IMemoryDeviceProperty)property).MemoryBlocks[j]);
                }
            }
        }

        private void WriteOptimizedData(IMemoryBlockActions m_OptimizedMemoryBlockActions)
        {
            string path = @"C:\Optimized_New.txt";
            StreamWriter streamWriter;

            if (!File.Exists(path))
            {
                streamWriter = File.CreateText(path);
            }
            else
            {
                streamWriter = new StreamWriter(path, true);
            }
            foreach (IMemoryBlockAction blockAction in m_OptimizedMemoryBlockActions)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("BitAddress=[" + blockAction.Address.BitAddress.ToString("X10"));
                sb.Append("]" + "ByteAddress=[" + blockAction.Address.ByteAddress.ToString("X10"));
                sb.Append("]" + "BitCount=[" + blockAction.BitCount.ToString("X10"));
                sb.Append("]" + "BitSize=[" + blockAction.BitSize.ToString("X10"));
                sb.Append("]" + "ByteSize=[" + blockAction.ByteSize.ToString("X10"));
                sb.Append("]" + "Capacity=[" + blockAction.Capacity.ToString("X10"));
                sb.Append("]" + "Count=[" + blockAction.Count.ToString("X10"));
                sb.Append("]" + "EndBitAddress=[" + blockAction.EndBitAddress.ToString("X10"));
                sb.Append("]" + "EndByteAddress=[" + blockAction.EndByteAddress.ToString("X10"));
                sb.Append("]" + "MemoryType=[" + blockAction.MemoryType.ToString());
                sb.Append("]" + "StartBitAddress=[" + blockAction.StartBitAddress.ToString("X10"));
                sb.Append("]" + "StartByteAddress=[" + blockAction.StartByteAddress.ToString("X10"));
                sb.Append("]" + "InternalByteArray=[" + blockAction.ToString());
                sb.Append("]");
                streamWriter.WriteLine(sb.ToString());
            }
            streamWriter.WriteLine("m_OptimizedBlockSize = [" + this.m_OptimizedBlockSize.ToString("X10") +
                "]" + "BitSize =[" + m_OptimizedMemoryBlockActions.BitSize.ToString("X10") +
                "]" + "ByteSize =[" + m_OptimizedMemoryBlockActions.ByteSize.ToString("X10") +
                "]");
            streamWriter.Close();
        }
        #endregion
    }
}
