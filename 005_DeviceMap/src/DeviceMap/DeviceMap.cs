/*
 * Builds an in-memory map of one panel from a parsed type definition. The constructor qualifies
 * alias names, copies the panel attributes, and then walks each top-level field through nested
 * typedefs, creating one DeviceMapProperty per leaf value; Bit and Byte arrays are split into one
 * property per element. GetFieldData and GetChildField call each other and build dotted ids that
 * start with the panel's DataBaseID, such as P.Z(2).A, passing inherited settings and a sibling
 * group down the path. AddProperty turns each leaf into a property and resolves its message,
 * procedure, sibling and memory-variable settings, and GeneratePropertyMemory computes bit
 * addresses from the Offset, Bit, Step and Location data along the id. Most helpers read the panel
 * definition from m_panelTypeDef, which is set only while the constructor runs, so they work only
 * during construction.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using CommonTools;
using CommonTools.Collections;
using CommonTools.DataTypes;
using System.Resources;
using System.Linq;

namespace DeviceMap
{
    /// <summary>
    /// This class represents a device map object that represents a physical panel.
    /// An ExternalProperties property is available that references the helper object DeviceMapProperties.
    /// A convenience method is provided to find the siblings of a property.
    /// </summary>
    public class DeviceMap
    {
        /// <summary>
        /// All of these are filled during construction; the getters only return the stored fields.
        /// </summary>
        public string Name { get { return m_Name; } }
        public string Description { get { return m_Desc; } }
        /// <summary>
        /// The panel's DataBaseID, which also begins every property id.
        /// </summary>
        public string PanelID { get { return m_PanelID; } }
        public int ChunkSize { get { return m_ChunkSize; } }
        public byte DeviceID { get { return m_DeviceID; } }
        public byte InitialPanelVersion { get { return m_InitialPanelVersion; } }
        public byte LatestPanelVersion { get { return m_LatestPanelVersion; } }
        public SupportedVersions SupportedVersions { get { return m_SupportedVersions; } }
        public string Protocol { get { return m_Protocol; } }
        public bool SupportsOEM { get { return m_SupportsOEM; } }
        public bool OriginateAnswerMode { get { return m_OriginateAnswerMode; } }
        public bool EnhancedPanel { get { return m_EnhancedPanel; } }
        public DeviceMapProperties ExternalProperties { get { return m_externalProperties; } }
        /// <summary>
        /// Alias fields here already carry the panel-name prefix added by the constructor.
        /// </summary>
        public tAliases Aliases { get { return m_Aliases; } }
        /// <summary>
        /// Holds only the groups built for typedefs marked Siblings; GetSiblings searches this
        /// list.
        /// </summary>
        public List<DmapSiblings> Siblings { get { return m_siblings; } }

        #region Memory Fields
        private string m_Name = string.Empty;
        private string m_Desc = string.Empty;
        /// <summary>
        /// Starts empty and stays empty when the panel definition has no SupportedVersions.
        /// </summary>
        private SupportedVersions m_SupportedVersions = new SupportedVersions();
        /// <summary>
        /// Filled by GetChildField with one DmapSiblings group per structure instance whose typedef
        /// has Siblings set.
        /// </summary>
        private List<DmapSiblings> m_siblings = new List<DmapSiblings>();
        #endregion

        #region Constructor & Init
        /// <summary>
        /// Runs the whole build in order: aliases, then panel attributes, then properties. The
        /// property walk reads m_panelTypeDef, including the panel's DataBaseID and Name. Errors
        /// from the alias loop and from setPanelSpecificProperties reach the caller, while
        /// GenerateProperties traces and swallows its own.
        /// </summary>
        public DeviceMap(tTypeDef dmap)
        {
            // Any failure is passed on to the caller.
            try
            {
                m_Aliases = dmap.ALIAS;
                for (int i = 0; i < m_Aliases.Count; i++)
                {
                    // Aliases are qualified with the panel name so they match full property names.
                    // The check upper-cases both the alias and the panel name.
                    if (!m_Aliases[i].Field.ToUpper().StartsWith(dmap.Name.ToUpper() +
                        "."))
                    {
                        // Example: panel Name "P1" and alias Field "Zone1" becomes "P1.Zone1";
                        // "p1.Zone1" passes the upper-cased check and is left as it is.
                        m_Aliases[i].Field = dmap.Name + "." +
                            m_Aliases[i].Field;
                    }
                }
                // Must be set before the two calls below, since they and every helper they reach
                // read the panel definition from it.
                m_panelTypeDef = dmap;
                setPanelSpecificProperties();
                GenerateProperties();
                // After this point the private helpers that read m_panelTypeDef would throw, so
                // they are only usable from within the constructor.
                m_panelTypeDef = null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        //need to set all the properties that are from the panel tag
        private void setPanelSpecificProperties()
        {
            // Numeric texts below are read as hex when they start with 0x in either case, and as
            // decimal otherwise, e.g. ChunkSize "0x40" and "64" both give 64. A null text throws
            // at ToLower and stops construction.
            m_PanelID = m_panelTypeDef.DataBaseID;

            if (m_panelTypeDef.ChunkSize.ToLower().StartsWith("0x"))
            {
                m_ChunkSize = Convert.ToInt32(m_panelTypeDef.ChunkSize, 16);
            }
            else
            {
                m_ChunkSize = Convert.ToInt32(m_panelTypeDef.ChunkSize);
            }

            if (m_panelTypeDef.DeviceID.ToLower().StartsWith("0x"))
            {
                // Convert.ToByte throws OverflowException above 255, e.g. for "0x100" or "300",
                // and that exception reaches the constructor's caller.
                m_DeviceID = Convert.ToByte(m_panelTypeDef.DeviceID, 16);
            }
            else
            {
                m_DeviceID = Convert.ToByte(m_panelTypeDef.DeviceID);
            }

            m_Name = m_panelTypeDef.Name;
            m_Desc = m_panelTypeDef.Desc;

            if (m_panelTypeDef.InitialPanelVersion.ToLower().StartsWith("0x"))
            {
                m_InitialPanelVersion = Convert.ToByte(m_panelTypeDef.InitialPanelVersion, 16);
            }
            else
            {
                m_InitialPanelVersion = Convert.ToByte(m_panelTypeDef.InitialPanelVersion);
            }


            if (m_panelTypeDef.LatestPanelVersion.ToLower().StartsWith("0x"))
            {
                m_LatestPanelVersion = Convert.ToByte(m_panelTypeDef.LatestPanelVersion, 16);
            }
            else
            {
                m_LatestPanelVersion = Convert.ToByte(m_panelTypeDef.LatestPanelVersion);
            }

            if (m_panelTypeDef.SupportedVersions != null)
            {
                // Each supported version entry is wrapped in a SupportedVersion and added to the
                // list created by the field initializer.
                foreach (tSupportedVersion tsv in m_panelTypeDef.SupportedVersions)
                {
                    m_SupportedVersions.Add(new SupportedVersion(tsv));
                }
            }

            m_Protocol = m_panelTypeDef.Protocol;
            m_SupportsOEM = m_panelTypeDef.SupportsOEM;
            m_OriginateAnswerMode = m_panelTypeDef.OriginateAnswerMode;
            m_EnhancedPanel = m_panelTypeDef.EnhancedPanel;

        }


        //need to go through all the "fields"
        private void GenerateProperties()
        {
            try
            {
                // Created before any field is visited because AddProperty adds to it and
                // GetFieldData looks up sibling flags in it.
                m_externalProperties = new DeviceMapProperties(this);

                // A missing or empty FIELD list leaves the properties collection empty. Each
                // top-level field starts a path with the DataBaseID as id, the panel Name as
                // display name, index -1 for no array index, and no parent or sibling group.
                if (m_panelTypeDef.FIELD != null && m_panelTypeDef.FIELD.Count > 0)
                {
                    for (int i = 0; i < m_panelTypeDef.FIELD.Count; i++)
                    {
                        //send in the field object and the property path
                        GetFieldData(m_panelTypeDef.FIELD[i], m_panelTypeDef.DataBaseID, -1, m_panelTypeDef.Name, null,null,null);
                    }
                }
            }
            catch (Exception XmlLoadException)
            {
                // An exception here ends the walk for the remaining fields; errors inside a single
                // field are already caught in GetFieldData.
                System.Diagnostics.Trace.WriteLine(XmlLoadException.ToString());
            }
        }

        /// <summary>
        /// Handles one field on a property path. It first fills MapType, ProcName and MessageDef
        /// from the parent field, then MessageDef from the parent typedef, so the parent field's
        /// MessageDef wins when both exist. A field whose type leads to a typedef with child fields
        /// goes to GetChildField; any other field becomes one or more properties through
        /// AddProperty, and the ids of properties flagged IsSibling join the current sibling group.
        /// Exceptions are traced and swallowed, so an error ends work on this field only.
        /// </summary>
        private void GetFieldData(tField field, string sPropertyId, int intIndex, string sPropertyName, tField parentField, tTypeDef parentTypedef, DmapSiblings siblings)
        {
            try
            {
                if (parentField != null)
                {
                    // MapType, ProcName and MessageDef are set on a clone, so that one parent's
                    // value is not left on a type that is used in other places.
                    if (string.IsNullOrEmpty(field.MapType) && !string.IsNullOrEmpty(parentField.MapType))
                    {
                        field = (tField)field.Clone();
                        field.MapType = parentField.MapType;
                    }

                    if (string.IsNullOrEmpty(field.ProcName) && !string.IsNullOrEmpty(parentField.ProcName))
                    {
                        field = (tField)field.Clone();
                        field.ProcName = parentField.ProcName;
                    }

                    if (string.IsNullOrEmpty(field.MessageDef) && !string.IsNullOrEmpty(parentField.MessageDef))
                    {
                        field = (tField)field.Clone();
                        field.MessageDef = parentField.MessageDef;
                    }
                }
                if (parentTypedef != null)
                {
                    if (string.IsNullOrEmpty(field.MessageDef) && !string.IsNullOrEmpty(parentTypedef.MessageDef))
                    {
                        field = (tField)field.Clone();
                        field.MessageDef = parentTypedef.MessageDef;
                    }
                }

                // Unknown type names make HasAnyChildField return false, so they take the leaf
                // path below; there GetFieldTypeName throws on the missing typedef, and the catch
                // here handles it.
                if (HasAnyChildField(field.Type))
                {
                    GetChildField(field, field.Type, sPropertyId, intIndex, sPropertyName, siblings);
                }
                else
                {
                    // Follows alias typedefs to a simple type and writes it back onto field, so
                    // AddProperty, InternalBitSize and CalcAddress later read e.g. "Byte(4)"
                    // rather than the alias name.
                    field.Type = GetFieldTypeName(field.Type);

                    int iArraySize = 0;
                    string sType = field.Type;
                    // A suffix such as "(4)" marks an array: "Byte(4)" gives iArraySize 4 and
                    // sType "Byte".
                    if (sType.EndsWith(")"))
                    {
                        iArraySize = getArraySize(field.Type);
                        sType = sType.Substring(0, sType.IndexOf("("));
                    }
                    
                    // Only Bit and Byte arrays are split: with id P and field ID F, Byte(3) yields
                    // P.F(0), P.F(1) and P.F(2). Other arrays such as Char(16) stay one property
                    // covering the whole array.
                    if ((sType == "Bit" || sType == "Byte") && iArraySize > 0)
                    {
                        for (int i = 0; i < iArraySize; i++)
                        {
                            string fid = AddProperty(field, sPropertyId + "." + field.ID + "(" + i + ")", sPropertyName + "." + field.Name + "(" + i + ")", parentField, parentTypedef);
                            // AddProperty returns the id it actually stored, which differs from
                            // the one passed in when SwapArrayItems moves the index, so the lookup
                            // uses the returned id.
                            if (m_externalProperties.Contains(fid) && m_externalProperties[fid].IsSibling)
                            {
                                siblings.Add(fid);
                            }
                        }
                    }
                    else
                    {
                        string fid = AddProperty(field, sPropertyId + "." + field.ID, sPropertyName + "." + field.Name, parentField, parentTypedef);
                        if (m_externalProperties.Contains(fid) && m_externalProperties[fid].IsSibling)
                        {
                            siblings.Add(fid);
                        }
                    }
                }
            }
            catch (Exception XmlLoadException)
            {
                System.Diagnostics.Trace.WriteLine(XmlLoadException.ToString());
            }
        }

        /// <summary>
        /// Starts at the named typedef and walks up through FindParent until one has the requested
        /// setting: Siblings set to true, or a non-empty MessageDef. Any other propertyName never
        /// matches, so the walk reaches the top and returns null; null is also returned when the
        /// name is not found.
        /// </summary>
        private tTypeDef FindTypeDefWithProperty(string typeDefName, string propertyName, string value)
        {
            tTypeDef typeDef = m_panelTypeDef.TYPEDEF.FindTypeDef(typeDefName);
            while (typeDef != null)
            {
                switch (propertyName)
                {
                    case "Siblings":
                        if (typeDef.Siblings)
                        {
                            return typeDef;
                        }
                        break;
                    case "MessageDef":
                        if (!string.IsNullOrEmpty(typeDef.MessageDef))
                        {
                            return typeDef;
                        }
                        break;
                    default:
                        break;
                }
                typeDef = m_panelTypeDef.TYPEDEF.FindParent(typeDef.Name);
            }
            return null;
        }

        /// <summary>
        /// Expands a field whose type is a structure typedef into its child fields and passes the
        /// extended id and name to GetFieldData for each. strTypeName may carry an array size, e.g.
        /// "Zone(8)", and then every child is visited once per element, with ids running from Z(0)
        /// to Z(7). A typedef without fields of its own is an alias, and the call repeats with that
        /// typedef's Type. Exceptions are traced and swallowed.
        /// </summary>
        private void GetChildField(tField tfield, string strTypeName, string sPropertyId, int intIndex, string sPropertyName, DmapSiblings siblings)
        {
            try
            {
                tTypeDef typeDef = getTypeDef(strTypeName);
                int iArraySize = getArraySize(strTypeName);
                bool bContructSiblings = false;

                // siblings is null only when no structure level above has made a group; once a
                // group exists it is passed down, so groups never nest and nested structures add
                // to the outer group.
                if (siblings == null)
                {
                    bContructSiblings = true;
                }

                if (iArraySize > 0)
                {
                    for (int i = 0; i < iArraySize; i++)
                    {
                        if (typeDef.FIELD != null && typeDef.FIELD.Count > 0)
                        {
                            if (bContructSiblings)
                            {
                                // A fresh group per array element, named by the element's id, e.g.
                                // P.Z(2). The flag does not change inside the loop, so each
                                // iteration replaces the previous group.
                                siblings = new DmapSiblings(string.Format("{0}.{1}({2})", sPropertyId, tfield.ID, i));
                            }
                            foreach (tField field in typeDef.FIELD)
                            {
                                int index = -1;
                                string sFullPropertyId = string.Format("{0}.{1}({2})", sPropertyId, tfield.ID, i);
                                string sFullPropertyName = string.Format("{0}.{1}({2})", sPropertyName, tfield.Name, i);

                                GetFieldData(field, sFullPropertyId, index, sFullPropertyName, tfield, typeDef, siblings);
                            }
                            // A group is kept only when this typedef has Siblings set; otherwise
                            // it is dropped, even if child properties were added to it.
                            if (bContructSiblings && typeDef.Siblings)
                            {
                                TraceSiblings(siblings);
                                m_siblings.Add(siblings);
                            }
                        }
                        else
                        {
                            // The typedef is only an alias here, so the element index i travels
                            // down as intIndex and is appended to the field id by the non-array
                            // branch of the inner call.
                            GetChildField(tfield, typeDef.Type, sPropertyId, i, sPropertyName, siblings);
                        }
                    }
                }
                else
                {
                    if (typeDef.FIELD != null && typeDef.FIELD.Count > 0)
                    {
                        if (bContructSiblings)
                        {
                            // intIndex is -1 when no array index applies; otherwise it came from
                            // an outer alias array, e.g. intIndex 2 gives P.Z(2).
                            if (intIndex == -1)
                            {
                                siblings = new DmapSiblings(string.Format("{0}.{1}", sPropertyId, tfield.ID));
                            }
                            else
                            {
                                siblings = new DmapSiblings(string.Format("{0}.{1}({2})", sPropertyId, tfield.ID, intIndex));
                            }
                        }
                        for (int i = 0; i < typeDef.FIELD.Count; i++)
                        {
                            string FullPropertyId;
                            string FullPropertyName;
                            if (intIndex == -1)
                            {
                                FullPropertyId = sPropertyId + "." + tfield.ID;
                                FullPropertyName = sPropertyName + "." + tfield.Name;
                            }
                            else
                            {
                                FullPropertyId = sPropertyId + "." + tfield.ID + "(" + intIndex.ToString() + ")";
                                FullPropertyName = sPropertyName + "." + tfield.Name + "(" + intIndex.ToString() + ")";
                            }
                            int childIndex = -1;
                            GetFieldData(typeDef.FIELD[i], FullPropertyId, childIndex, FullPropertyName, tfield, typeDef, siblings);
                        }
                        if (bContructSiblings && typeDef.Siblings)
                        {
                            TraceSiblings(siblings);
                            m_siblings.Add(siblings);
                        }
                    }
                    else
                    {
                        // The index is reset before the alias is followed. An index from an outer
                        // alias array is therefore not applied when another alias without fields
                        // sits between it and the structure.
                        intIndex = -1;
                        GetChildField(tfield, typeDef.Type, sPropertyId, intIndex, sPropertyName, siblings);
                    }
                }
            }
            catch (Exception XmlLoadException)
            {
                System.Diagnostics.Trace.WriteLine(XmlLoadException.ToString());
            }
        }

        private void TraceSiblings(DmapSiblings siblings)
        {
        }
        #endregion

        #region Construct DeviceMap Proeprties
        /// <summary>
        /// Builds one DeviceMapProperty for a leaf value and adds it to m_externalProperties.
        /// Values come from the field first and fall back to the parent field, the parent typedef
        /// or a MessageDef. The map type is then derived from whether a procedure name was found,
        /// and memory maps are computed last from the unswapped id. Returns the stored FullID.
        /// </summary>
        private string AddProperty(tField tfield, string sPropertyID, string sPropertyName, tField parentField, tTypeDef parentTypeDef)
        {
            DeviceMapProperty dmap = new DeviceMapProperty();

            //we need to convert the Prop Path to datafields
            dmap.FullID = sPropertyID;
            dmap.FullName = sPropertyName;
            // VarType wins when CSimpleDataType recognizes it; otherwise the simple type decides,
            // e.g. Type "Word" gives "int".
            dmap.ExternalDataType = GetExternalTypeName(tfield.VarType, tfield.Type);
            dmap.VarType = tfield.VarType;
            // The array suffix is removed, e.g. "Byte(4)" gives "Byte".
            dmap.DataType = GetSimpleDataType(tfield.Type);
            dmap.Attributes = getAttributes(tfield);
            dmap.ProcName = tfield.ProcName;
            dmap.ProcPropertyIndex = tfield.ProcPropertyIndex;
            dmap.ProcPropertyName = tfield.ProcPropertyName;
            // ProcPropertyName is inherited from the parent field only when the field has none of
            // its own.
            if (string.IsNullOrEmpty(tfield.ProcPropertyName) && (parentField != null) && (!string.IsNullOrEmpty(parentField.ProcPropertyName)))
            {
                dmap.ProcPropertyName = parentField.ProcPropertyName;
            }
            dmap.MinVersion = tfield.MinVersion;
            dmap.MaxVersion = tfield.MaxVersion;

            dmap.Versions = tfield.Version;
            dmap.MemVarName = tfield.MemVarName;

            // bool.Parse accepts only true or false in any case and throws FormatException
            // otherwise; GetFieldData catches that, and the property is not added.
            if (!string.IsNullOrEmpty(tfield.IsSibling))
            {
                dmap.IsSibling = bool.Parse(tfield.IsSibling);
            }
            else if (parentTypeDef != null)
            {
                dmap.IsSibling = parentTypeDef.Siblings;
            }
            else
            {
                dmap.IsSibling = false;
            }

            // The parent's MemVarName goes to a single child: the one at the lowest bit address in
            // the parent typedef (see getFirstMemoryField), and only in the id whose last index is
            // 0. For example, P.Z(0).A qualifies, but P.Z(1).A does not, and neither does an id
            // with no index.
            if ((parentField != null) && string.IsNullOrEmpty(dmap.MemVarName) && (!string.IsNullOrEmpty(parentField.MemVarName)) && (getFieldArrayIndex(sPropertyID) == 0))
            {
                if ((parentTypeDef.FIELD != null) && (parentTypeDef.FIELD.Count > 0))
                {
                    tField firstMemoryField = getFirstMemoryField(parentTypeDef.FIELD);
                    if (firstMemoryField != null)
                    {
                        if (firstMemoryField.Name == tfield.Name)
                        {
                            dmap.MemVarName = parentField.MemVarName;
                        }
                    }
                }
            }

            tMessageDef msgDef;
            // A MessageDef from the parent typedef, or from the nearest typedef above it that has
            // one, is applied first; its Read procedure fills ProcName only when the field names
            // no procedure.
            if (parentTypeDef != null)
            {
                // parentMsgDefTypedef is looked up through the typedef parents when
                // parentTypeDef has no MessageDef of its own.
                tTypeDef parentMsgDefTypedef = parentTypeDef;

                if (string.IsNullOrEmpty(parentMsgDefTypedef.MessageDef))
                {
                    parentMsgDefTypedef = FindTypeDefWithProperty(parentMsgDefTypedef.Name, "MessageDef", "");
                }

                if (parentMsgDefTypedef != null && !string.IsNullOrEmpty(parentMsgDefTypedef.MessageDef))
                {
                    msgDef = m_panelTypeDef.MessageDefs[parentMsgDefTypedef.MessageDef];
                }
                else
                {
                    msgDef = null;
                }

                if (msgDef != null)
                {
                    if (string.IsNullOrEmpty(tfield.ProcName))
                    {
                        dmap.ProcName = msgDef.Read;
                    }
                    dmap.MessageDef = msgDef;
                }
            }

            // The field's own MessageDef, possibly copied from its parent in GetFieldData,
            // replaces the typedef's one in dmap.MessageDef even when the lookup gives null. Its
            // Read fills ProcName only when that is still empty, so when both messages exist
            // ProcName keeps the typedef message's non-empty Read.
            if (!string.IsNullOrEmpty(tfield.MessageDef))
            {
                msgDef = m_panelTypeDef.MessageDefs[tfield.MessageDef];
                if (msgDef != null)
                {
                    if (string.IsNullOrEmpty(dmap.ProcName))
                    {
                        dmap.ProcName = msgDef.Read;
                    }
                }
                dmap.MessageDef = msgDef;
            }

            // With no explicit MapType, a property that has a procedure name maps as Procedure and
            // one without maps as Memory. Enum.Parse is case-sensitive and throws
            // ArgumentException for a name MapDefType lacks.
            MapDefType defaultMapType = string.IsNullOrEmpty(dmap.ProcName) ? MapDefType.Memory : MapDefType.Procedure;
            if (string.IsNullOrEmpty(tfield.MapType))
            {
                dmap.MapType = defaultMapType;
            }
            else
            {
                dmap.MapType = (MapDefType)Enum.Parse(typeof(MapDefType), tfield.MapType);
            }

            // A Procedure-mapped property without a ProcPropertyName falls back to the field's
            // Name.
            if ((dmap.MapType == MapDefType.Procedure) && string.IsNullOrEmpty(dmap.ProcPropertyName))
            {
                dmap.ProcPropertyName = tfield.Name;
            }

            // Swaps each even index with the next odd one: P.F(2) is stored as P.F(3), and P.F(3)
            // as P.F(2). The index used is the last one in the id, wherever it sits. An id with no
            // parenthesis gives -1, which takes the odd branch, and getSwappedField then leaves
            // the text unchanged.
            if (tfield.SwapArrayItems)
            {
                int arrayIndex = getFieldArrayIndex(sPropertyID);
                if (arrayIndex % 2 == 0)
                {
                    dmap.FullID = getSwappedField(sPropertyID, arrayIndex + 1);
                    dmap.FullName = getSwappedField(sPropertyName, arrayIndex + 1);
                }
                else
                {
                    dmap.FullID = getSwappedField(sPropertyID, arrayIndex - 1);
                    dmap.FullName = getSwappedField(sPropertyName, arrayIndex - 1);
                }
            }

            // Memory is computed from the original sPropertyID, so after a swap the property named
            // P.F(3) carries the memory address of element 2.
            dmap.MemoryMaps = GeneratePropertyMemory(tfield, sPropertyID);

            //add the property
            m_externalProperties.Add(dmap);

            // Returned so GetFieldData can check the sibling flag under the stored id.
            return dmap.FullID;
        }

        /// <summary>
        /// Returns the field with the lowest bit address, computed as Offset times 8 plus Bit:
        /// Offset "0x02" with Bit "3" gives 19. Fields without an Offset are ignored, ties keep the
        /// earlier field, and null is returned when no field has an Offset. Only a lowercase 0x
        /// prefix selects hex here.
        /// </summary>
        private tField getFirstMemoryField(tFields fields)
        {
            tField firstField = null;
            int minAddress = Int32.MaxValue;
            for (int i = 0; i < fields.Count; i++)
            {
                int fieldOffsetBits = 0;
                if (!string.IsNullOrEmpty(fields[i].Offset) && fields[i].Offset.Length > 0)
                {
                    fieldOffsetBits = fields[i].Offset.StartsWith("0x") ? Convert.ToInt32(fields[i].Offset, 16) : Convert.ToInt32(fields[i].Offset);
                    fieldOffsetBits *= 8;
                    if (fields[i].Bit != null && fields[i].Bit.Length > 0)
                    {
                        fieldOffsetBits += Convert.ToInt32(fields[i].Bit);
                    }
                    if (fieldOffsetBits < minAddress)
                    {
                        firstField = fields[i];
                        minAddress = fieldOffsetBits;
                    }
                }
            }
            return firstField;
        }
        /// <summary>
        /// Replaces the number in the last parenthesis: "P.Z(0).F(2)" with newIndex 3 becomes
        /// "P.Z(0).F(3)". Text with no parenthesis after position 0 is returned unchanged.
        /// </summary>
        private string getSwappedField(string field, int newIndex)
        {
            int idOpenParen = field.LastIndexOf("(");
            if (idOpenParen > 0)
            {
                int idCloseParen = field.IndexOf(")", idOpenParen);
                return field.Substring(0, idOpenParen + 1) + newIndex.ToString() + field.Substring(idCloseParen);
            }
            return field;
        }

        /// <summary>
        /// Builds the memory maps for one property from the per-element data of
        /// CalculateStepValues. A field with an empty LOCATION list gets one map sized by
        /// InternalBitSize. A field with locations gets one map per location, each moving the last
        /// path element to that location's offset, bit and step. When CalculateStepValues gives
        /// null, the returned list is empty.
        /// </summary>
        private MemoryMaps GeneratePropertyMemory(tField tfield, string sPropertyID)
        {
            MemoryMaps mapList = new MemoryMaps();
            FieldMemory[] arrFieldsMemory = null;

            arrFieldsMemory = CalculateStepValues(sPropertyID);
            if (tfield.LOCATION != null && tfield.LOCATION.Count == 0)
            {
                if (arrFieldsMemory == null)
                {
                    //no memory data
                    return mapList;
                }
                MemoryMap map = CalcAddress(sPropertyID, tfield, arrFieldsMemory);

                // A missing MemoryType leaves the enum's zero value; an unknown name makes
                // Enum.Parse throw.
                map.MemType = (tfield.MemoryType != null) ? (MemoryType)Enum.Parse(typeof(MemoryType), tfield.MemoryType) : 0;
                map.ExtAddress = 0x08;
                map.BitAddressing = 0x10;
                map.BitSize = InternalBitSize(tfield);

                mapList.Add(map);
            }
            else
            {
                // This branch also runs when LOCATION is null, and then adds no map.
                if (arrFieldsMemory == null)
                {
                    //no memory data
                    return mapList;
                }
                // Read once before the loop, so each location offset is added to the field's own
                // offset, not to the previous location's: with a field offset of 4 and locations
                // "0x02" and "0x10", the last element gets 6 and then 20.
                int LastFieldAddresss = arrFieldsMemory[arrFieldsMemory.Length - 1].OffSet;
                if (tfield.LOCATION != null && tfield.LOCATION.Count > 0)
                {
                    //this is a field with Locations, using the base CalculateStepValues it is impossible to know
                    //the actual field offset, we have to take this into account when generting the BASE Address
                    for (int LocCounter = 0; LocCounter < tfield.LOCATION.Count; LocCounter++)
                    {
                        tLocation curLoc = tfield.LOCATION[LocCounter];
                        // Only a 0x-prefixed location offset is parsed, as hex after the prefix;
                        // any other text adds 0.
                        arrFieldsMemory[arrFieldsMemory.Length - 1].OffSet = LastFieldAddresss + (curLoc.Offset.StartsWith("0x") ? int.Parse(curLoc.Offset.Substring(2), System.Globalization.NumberStyles.HexNumber) : 0);
                        // The same array is reused for every location, which works because all
                        // three values of the last element are set before each CalcAddress call.
                        arrFieldsMemory[arrFieldsMemory.Length - 1].BitValue = curLoc.Bit != null ? byte.Parse(curLoc.Bit) : (byte)0;
                        arrFieldsMemory[arrFieldsMemory.Length - 1].StepValue = int.Parse(curLoc.Step);
                        MemoryMap map = CalcAddress(sPropertyID, tfield, arrFieldsMemory);

                        map.MemType = (tfield.MemoryType != null) ? (MemoryType)Enum.Parse(typeof(MemoryType), tfield.MemoryType) : 0;
                        map.ExtAddress = 0x08;
                        map.BitAddressing = 0x10;
                        // Without a Size the map gets -1, rather than the InternalBitSize fallback
                        // used in the branch above.
                        map.BitSize = curLoc.Size != null ? int.Parse(curLoc.Size) : -1;

                        mapList.Add(map);
                    }
                }
            }
            return mapList;
        }
        /// <summary>
        /// Sums a bit address over the path elements that follow the panel id at index 0. Each
        /// element adds its Offset times 8 plus its Bit, and an element with an index k also adds k
        /// times a step. For the last element the step is ItemStep, or 1 for Bit and 8 for Byte
        /// arrays; for an inner element it is the StepValue of the next element.
        /// </summary>
        private MemoryMap CalcAddress(string FullPropId, tField field, FieldMemory[] FieldsMemory)
        {
            MemoryMap objMap = new MemoryMap();
            string[] arrProperties = FullPropId.Split('.');
            for (int i = 1; i < arrProperties.Length; i++)
            {
                // Clearing the low three bits and adding Bit again gives Offset*8+Bit whenever Bit
                // is below 8, e.g. Offset 2 and Bit 3 give 16 and then 19.
                int OffSet = (FieldsMemory[i].OffSet * 8) + FieldsMemory[i].BitValue;
                int BaseOffSet = OffSet & ~7;
                int PropCalcOffSet = (BaseOffSet + FieldsMemory[i].BitValue);

                if (arrProperties[i].EndsWith(")"))
                {
                    int iSize = 0;
                    int iArraySize = 0;

                    // getArraySize reads the element's index from the id here, not a size: "F(2)"
                    // gives 2. The last element has an index only when GetFieldData split a Bit or
                    // Byte array.
                    if (i == arrProperties.Length - 1)
                    {
                        //GetArraySize of the last element in Id
                        iArraySize = getArraySize(arrProperties[i]);

                        //the attribute ItemStep has not been specified
                        if (string.IsNullOrEmpty(field.ItemStep))
                        {
                            // field.Type still holds its suffix, e.g. "Byte(4)". Element F(2) of a
                            // Byte array at Offset 0x10 gives 128 + 2*8 = 144.
                            string type = field.Type.Substring(0, field.Type.IndexOf("("));
                            if (type == "Bit")
                            {
                                //1 because it's a Bit, the value is going to be represented in the first bit
                                iSize = 1;
                            }
                            else if (type == "Byte")
                            {
                                iSize = 8;
                            }
                            else
                            {
                                throw new System.InvalidOperationException("Invalid SimpleTypeName in memory map: " + type);
                            }
                        }
                        else
                        {
                            iSize = Convert.ToInt32(field.ItemStep);
                        }
                    }
                    else
                    {
                        iArraySize = getArraySize(arrProperties[i]);

                        if (iArraySize > 0)
                        {
                            // For Z(3) in P.Z(3).A the step is A's StepValue; with A stepping 16
                            // bits and Z at Offset 0x20, Z contributes 256 + 3*16 = 304.
                            iSize = FieldsMemory[i + 1].StepValue;
                        }
                    }
                    objMap.BitAddress += PropCalcOffSet + (iSize * iArraySize);
                }
                else
                {
                    objMap.BitAddress += PropCalcOffSet;
                }
            }
            // BitStep is the last element's StepValue, set by CalculateStepValue or, for a
            // location, by the location's Step.
            objMap.BitStep = Convert.ToInt32(FieldsMemory[FieldsMemory.Length - 1].StepValue);
            return objMap;
        }
        /// <summary>
        /// Resolves each element of a dotted id to its field and records its byte Offset, Bit and
        /// step. Element 0 is the panel id and is only split; element 1 is looked up among the
        /// panel's top-level fields; each later element is found inside the previous field's type.
        /// It returns null, meaning no memory, when the top field or any later field lacks an
        /// Offset, so memory maps exist only when every field on the path has one.
        /// </summary>
        private FieldMemory[] CalculateStepValues(string FullPropId)
        {
            string[] arrProperties = FullPropId.Split('.');
            // FieldMemory is a struct, so the array elements are changed in place through
            // arrFieldsMemory[i]; changing a copy held in a local would leave the array as it was.
            FieldMemory[] arrFieldsMemory = new FieldMemory[arrProperties.Length];

            //Fill up SpecifiedIndexValue
            for (int i = 0; i < arrProperties.Length; i++)
            {
                // The index is stripped, so "Z(3)" is stored as "Z"; CalcAddress reads the index
                // from the id itself.
                string PropId = (arrProperties[i].EndsWith(")") ? (arrProperties[i].Substring(0, arrProperties[i].IndexOf("("))) : arrProperties[i]);
                arrFieldsMemory[i].sFieldId = PropId;
                arrFieldsMemory[i].StepValue = -1;
            }

            // Element 1 is a top-level field of the panel, because GenerateProperties starts every
            // id with the DataBaseID followed by a top-level field ID.
            tField tfield = m_panelTypeDef.FIELD[arrFieldsMemory[1].sFieldId];
            int nSpecifiedStepValue = -1;
            if (tfield.Offset != null)
            {
                // Offsets written with "0x" are read as hex and others as decimal, as
                // getFirstMemoryField does.
                arrFieldsMemory[1].OffSet = tfield.Offset.StartsWith("0x") ? int.Parse(tfield.Offset.Substring(2), System.Globalization.NumberStyles.HexNumber) : (tfield.Offset.Length > 0 ? int.Parse(tfield.Offset) : 0);
            }
            if (tfield.Offset == null && arrProperties.Length == 2)
            {
                //return empty FieldsMemory
                return null;
            }

            // Bit is parsed as a decimal byte; a Step, when given, seeds nSpecifiedStepValue for
            // the fields below.
            arrFieldsMemory[1].BitValue = tfield.Bit != null ? byte.Parse(tfield.Bit) : (byte)0;
            nSpecifiedStepValue = (tfield.Step != null ? int.Parse(tfield.Step) : -1);


            tField ChildField = tfield;

            //Calculate the Offset & BitValue for each field on property path
            for (int i = 2; i < arrProperties.Length; i++)
            {
                // Each later element is looked up inside the type of the element before it,
                // following alias typedefs in GetSpecificField_ID.
                ChildField = GetSpecificField_ID(ChildField.Type, arrFieldsMemory[i].sFieldId);
                if (tfield.Offset != null)
                {
                    if (ChildField.Offset != null)
                    {
                        // Child offsets are read only when written with 0x; any other non-null
                        // text counts as 0.
                        arrFieldsMemory[i].OffSet = ChildField.Offset.StartsWith("0x") ? int.Parse(ChildField.Offset.Substring(2), System.Globalization.NumberStyles.HexNumber) : 0;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                arrFieldsMemory[i].BitValue = ChildField.Bit != null ? byte.Parse(ChildField.Bit) : (byte)0;
                // A child with its own Step replaces nSpecifiedStepValue, so later children
                // without one inherit that step.
                arrFieldsMemory[i].StepValue = CalculateStepValue(arrFieldsMemory, i, i, arrFieldsMemory[i].sFieldId, ChildField, ref nSpecifiedStepValue);
            }

            // Computed after the loop, so a top field without a Step or Location inherits the last
            // Step set on the path: if a child has Step "16", the top field also gets 16.
            arrFieldsMemory[1].StepValue = CalculateStepValue(arrFieldsMemory, 1, 1, arrFieldsMemory[1].sFieldId, tfield, ref nSpecifiedStepValue);

            return arrFieldsMemory;
        }
        /// <summary>
        /// Picks a step in bits for one field, taking the first that applies: the first Location's
        /// Step, the field's own Step, the step inherited through nSpecifiedValue, the Size or type
        /// size of a leaf, and otherwise the step of the next element on the path. Only a Step
        /// found at the starting level, where nBaseIndex equals nChildIndex, is written back to the
        /// caller; deeper levels work on a copy.
        /// </summary>
        private int CalculateStepValue(FieldMemory[] FieldsMemory, int nBaseIndex, int nChildIndex, string PropID, tField Field, ref int nSpecifiedValue)
        {
            if (Field.LOCATION != null && Field.LOCATION.Count > 0)
            {
                return int.Parse(Field.LOCATION[0].Step);
            }

            if (Field.Step != null)
            {
                if (nBaseIndex == nChildIndex)
                {
                    nSpecifiedValue = int.Parse(Field.Step);
                }
                return int.Parse(Field.Step);
            }

            if (nSpecifiedValue != -1)
            {
                return nSpecifiedValue;
            }

            if (IsLeafElement(Field.Type))
            {
                //Look for Size Attribute
                if (Field.Size != null)
                {
                    return int.Parse(Field.Size);
                }
                // E.g. "Word" gives 16 and "Byte(4)" gives 32.
                return GetTypeSize(Field.Type);
            }

            // A structure field takes its step from the next path element, so the path must have
            // an element below it.
            tField ChildField = GetSpecificField_ID(Field.Type, FieldsMemory[nChildIndex + 1].sFieldId);
            int nChildSpecifiedValue = nSpecifiedValue;
            return CalculateStepValue(FieldsMemory, nBaseIndex, nChildIndex + 1, FieldsMemory[nChildIndex + 1].sFieldId, ChildField, ref nChildSpecifiedValue);
        }
        /// <summary>
        /// Gives the bit size of a whole field for a map without locations: the first Location's
        /// Size, then the field's Size, then the type's bit size times the array length, e.g.
        /// "Char(16)" gives 128. Bit and Byte arrays that have an Offset count as one element, so
        /// "Byte(4)" gives 8, the size of one property split off by GetFieldData. Unknown types
        /// give 0.
        /// </summary>
        private int InternalBitSize(tField tfield)
        {
            int nSize = -1;
            if (tfield.LOCATION != null && tfield.LOCATION.Count > 0)
            {
                nSize = tfield.LOCATION[0].Size != null ? int.Parse(tfield.LOCATION[0].Size) : -1;
            }
            if (nSize == -1)
            {
                nSize = tfield.Size != null ? int.Parse(tfield.Size) : -1;
            }
            if (nSize == -1)
            {
                string sType = tfield.Type;
                int iArraySize = 1;
                if (sType.EndsWith(")"))
                {
                    iArraySize = Convert.ToInt32(sType.Substring(sType.IndexOf("(") + 1, (sType.IndexOf(")") - sType.IndexOf("(")) - 1));
                    sType = sType.Substring(0, sType.IndexOf("("));
                }

                if (sType == "Bit" || sType == "Byte")
                {
                    if (!string.IsNullOrEmpty(tfield.Offset))
                    {
                        iArraySize = 1;
                    }
                }

                nSize = GetTypeBitSize(sType) * iArraySize;
            }

            return nSize;
        }
        #endregion

        #region Help Getters
        /// <summary>
        /// Finds the child field with the given ID in a type, following alias typedefs until one
        /// has fields; an unknown type name makes objtField null, and the access to its FIELD
        /// throws.
        /// </summary>
        private tField GetSpecificField_ID(string typeName, string fieldID)
        {
            tTypeDef objtField = getTypeDef(typeName);
            if (objtField.FIELD != null && objtField.FIELD.Count > 0)
            {
                return objtField.FIELD[fieldID];
            }
            return GetSpecificField_ID(objtField.Type, fieldID);
        }

        #endregion

        #region Data Helpers
        /// <summary>
        /// Compares the base name, without an array suffix, against a fixed list while ignoring
        /// case, so "byte(4)" and "Byte" both count. A null name throws at ToLower; IsLeafElement
        /// catches that and reports false.
        /// </summary>
        private bool isSimpleType(string fieldType)
        {
            bool isSimple = false;
            string simpleFieldType = fieldType;

            int loc = 0;
            if (!string.IsNullOrEmpty(fieldType))
            {
                loc = fieldType.IndexOf('(');
            }

            if (loc > 0)
            {
                simpleFieldType = fieldType.Substring(0, loc);
            }

            string compareString = simpleFieldType.ToLower();

            switch (compareString)
            {
                case "bit":
                case "byte":
                case "char":
                case "date":
                case "hexadecimal":
                case "ulong":
                case "int":
                case "nibble":
                case "phonenumber":
                case "time":
                case "word":
                case "string":
                case "float":
                case "datetime":
                case "boolean":
                    isSimple = true;
                    break;
                default:
                    isSimple = false;
                    break;
            }

            return isSimple;
        }

        /// <summary>
        /// True when the type resolves through alias typedefs to a simple type; false when it
        /// reaches a typedef with fields or one with no Type. A name that cannot be resolved throws
        /// inside, and that is traced and reported as false.
        /// </summary>
        private bool IsLeafElement(string TypeName)
        {
            bool Result;
            try
            {
                if (isSimpleType(TypeName))
                {
                    return true;
                }

                tTypeDef tTypeDef = getTypeDef(TypeName);
                if (tTypeDef.FIELD != null && tTypeDef.FIELD.Count > 0)
                {
                    return false;
                }

                if (tTypeDef.Type == null)
                {
                    return false;
                }

                return IsLeafElement(tTypeDef.Type);
            }
            catch (Exception XmlLoadException)
            {
                System.Diagnostics.Trace.WriteLine(XmlLoadException.ToString());
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// True when the type resolves through alias typedefs to a typedef with fields. Empty
        /// names, leaf types and unresolvable names give false, so GetFieldData treats them as
        /// leaves.
        /// </summary>
        private bool HasAnyChildField(string typeName)
        {
            bool Result;
            try
            {
                if (string.IsNullOrEmpty(typeName))
                {
                    return false;
                }
                if (IsLeafElement(typeName))
                {
                    return false;
                }

                tTypeDef tTypeDef = getTypeDef(typeName);
                if (tTypeDef.FIELD != null && tTypeDef.FIELD.Count > 0)
                {
                    return true;
                }

                return HasAnyChildField(tTypeDef.Type);
            }
            catch (Exception XmlLoadException)
            {
                System.Diagnostics.Trace.WriteLine(XmlLoadException.ToString());
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Follows alias typedefs to the first simple type name. An array suffix on an alias name
        /// is not kept: if alias "Pins" has Type "Bit(8)", "Pins(2)" resolves to "Bit(8)".
        /// </summary>
        private string GetFieldTypeName(string sTypeName)
        {
            if (isSimpleType(sTypeName))
            {
                return sTypeName;
            }

            tTypeDef tTypeDef = getTypeDef(sTypeName);

            return GetFieldTypeName(tTypeDef.Type);
        }

        /// <summary>
        /// Returns the bit size of a simple type times its array length, after following alias
        /// typedefs: "Word" gives 16, and "Byte(4)" gives 8*4 = 32. The length is read on the
        /// assumption that the closing parenthesis is the last character.
        /// </summary>
        private int GetTypeSize(string sTypeName)
        {
            if (isSimpleType(sTypeName))
            {
                int nTypeLength = sTypeName.Length;

                int nCharStart = sTypeName.IndexOf("(");
                int nArraySize = 1;
                string sSimpleTypeName = sTypeName;
                if (nCharStart >= 0)
                {
                    //its an array, need to get array size
                    nArraySize = Convert.ToInt32(sTypeName.Substring(nCharStart + 1, nTypeLength - nCharStart - 2));
                    sSimpleTypeName = sTypeName.Substring(0, nCharStart);
                }

                return GetTypeBitSize(sSimpleTypeName) * nArraySize;
            }

            tTypeDef tTypeDef = getTypeDef(sTypeName);
            return GetTypeSize(tTypeDef.Type);
        }

        /// <summary>
        /// Names match case-sensitively, so "byte" gives 0 here even though isSimpleType accepts
        /// it. Int, String, Float and PhoneNumber also give 0.
        /// </summary>
        private int GetTypeBitSize(string strType)
        {
            switch (strType)
            {
                case "Bit":
                    return 1;
                case "Byte":
                    return 8;
                case "Char":
                    return 8;
                case "Date":
                    return 16;
                case "Hexadecimal":
                    return 4;
                case "Nibble":
                    return 4;
                case "PhoneNumber":
                    return 0;
                case "Time":
                    return 16;
                case "Word":
                    return 16;

                case "ulong":
                    return 32;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads the number in the first parenthesis: "Zone(8)" gives 8. Returns 0 when there is no
        /// parenthesis or the text starts with one; non-numeric text throws FormatException.
        /// </summary>
        private int getArraySize(string arrayString)
        {
            int iCharStart = arrayString.IndexOf("(");
            if (iCharStart > 0)
            {
                int iEndChar = arrayString.IndexOf(")", iCharStart);
                return Convert.ToInt32(arrayString.Substring(iCharStart + 1, iEndChar - iCharStart - 1));
            }
            return 0;
        }
        /// <summary>
        /// Reads the number in the last parenthesis, or returns -1 when there is none:
        /// "P.Z(2).F(5)" gives 5, and "P.Z(2).F" gives 2.
        /// </summary>
        private int getFieldArrayIndex(string arrayString)
        {
            int iCharStart = arrayString.LastIndexOf("(");
            if (iCharStart > 0)
            {
                int iEndChar = arrayString.IndexOf(")", iCharStart);
                return Convert.ToInt32(arrayString.Substring(iCharStart + 1, iEndChar - iCharStart - 1));
            }
            return -1;

        }

        /// <summary>
        /// Strips any array suffix and searches the panel's typedef tree by name, returning null
        /// when the name is absent.
        /// </summary>
        private tTypeDef getTypeDef(string strTypeDef)
        {
            int CharStart = strTypeDef.IndexOf("(");
            if (CharStart >= 0)
            {
                strTypeDef = strTypeDef.Substring(0, CharStart);
            }
            return findTypeDef(m_panelTypeDef, strTypeDef);

        }

        /// <summary>
        /// Depth-first search: the direct children of typeDefs are checked by name before any
        /// subtree, and subtrees are then searched in child order, with the first match winning.
        /// </summary>
        private tTypeDef findTypeDef(tTypeDef typeDefs, string strTypeDef)
        {
            if (typeDefs.TYPEDEF.Contains(strTypeDef))
            {
                return typeDefs.TYPEDEF[strTypeDef];
            }

            foreach (tTypeDef childTypeDef in typeDefs.TYPEDEF)
            {
                tTypeDef Result = findTypeDef(childTypeDef, strTypeDef);
                if (Result != null)
                {
                    return Result;
                }
            }

            return null;
        }
        #endregion

        #region Data Mappers
        /// <summary>
        /// Copies the field's formatting attributes into a new CMapAttributes. BackPad, Mask,
        /// Default and Null are kept only when they parse as byte arrays, while a FrontPad that
        /// does not parse is kept as text in NoPadding instead. A missing CustomMemoryMapping means
        /// false, and a value other than true or false throws FormatException.
        /// </summary>
        private static IMapAttributes getAttributes(tField tfield)
        {
            IMapAttributes attributes = new CMapAttributes();

            attributes.Byte = tfield.Byte;
            attributes.Shortcut = tfield.Shortcut;
            string param = tfield.BackPad;
            if (param != null)
            {
                IByteArray arr = new CByteArray();
                if (arr.Parse(param))
                {
                    attributes.BackPad = arr;
                }
            }

            param = tfield.FrontPad;
            if (param != null)
            {
                IByteArray arr = new CByteArray();
                if (arr.Parse(param))
                {
                    attributes.FrontPad = arr;
                }
                else
                {
                    attributes.NoPadding = param;
                }
            }

            attributes.IncludePad = tfield.IncludePad;
            param = tfield.Mask;
            if (param != null)
            {
                IByteArray arr = new CByteArray();
                if (arr.Parse(param))
                {
                    attributes.Mask = arr;
                }
            }

            param = tfield.MemStorage;
            if (param != null)
            {
                attributes.MemStorage = param;
            }

            param = tfield.Format;
            if (param != null)
            {
                attributes.Format = param;
            }

            param = tfield.Default;
            if (param != null)
            {
                IByteArray arr = new CByteArray();
                if (arr.Parse(param))
                {
                    attributes.Default = arr;
                }
            }

            param = tfield.Null;
            if (param != null)
            {
                IByteArray arr = new CByteArray();
                if (arr.Parse(param))
                {
                    attributes.NullAttr = arr;
                }
            }

            param = tfield.CustomMemoryMapping;
            if (param != null)
            {
                attributes.CustomMemoryMapping = bool.Parse(param);
            }
            else
            {
                attributes.CustomMemoryMapping = false;
            }

            return attributes;
        }

        /// <summary>
        /// An unrecognised VarType falls through to the simple type, e.g. "Byte(4)" gives "Byte"
        /// and then "unsignedByte".
        /// </summary>
        private string GetExternalTypeName(string sVarType, string sType)
        {
            string type = CSimpleDataType.VariantTypeToDataType(sVarType);
            if (!string.IsNullOrEmpty(type))
            {
                return new CSimpleDataType(type).Name;
            }
            return GetExternalSimpleDataType(GetSimpleDataType(sType));
        }

        /// <summary>
        /// Case-sensitive; types not listed, including String, Float and DateTime, map to an empty
        /// string.
        /// </summary>
        private string GetExternalSimpleDataType(string sType)
        {
            switch (sType)
            {
                case "Bit":
                    return "boolean";
                case "Word":
                case "ulong":
                    return "int";
                case "Byte":
                case "Char":
                case "Hexadecimal":
                case "Nibble":
                    return "unsignedByte";
                case "Date":
                case "Time":
                    return "dateTime";
                case "PhoneNumber":
                    return "string";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Cuts at the first parenthesis: "Byte(4)" gives "Byte".
        /// </summary>
        private string GetSimpleDataType(string sSimpleType)
        {
            int CharStart = sSimpleType.IndexOf("(");
            if (CharStart >= 0)
            {
                return sSimpleType.Substring(0, CharStart);
            }
            return sSimpleType;
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Non-null only while the constructor runs.
        /// </summary>
        private tTypeDef m_panelTypeDef;
        private tAliases m_Aliases;
        private string m_PanelID;
        private int m_ChunkSize;
        private byte m_DeviceID;
        private byte m_InitialPanelVersion;
        private byte m_LatestPanelVersion;
        private string m_Protocol;
        private bool m_SupportsOEM;
        private bool m_OriginateAnswerMode;
        private bool m_EnhancedPanel;

        /// <summary>
        /// Created in GenerateProperties before any field is visited, then filled by AddProperty.
        /// </summary>
        private DeviceMapProperties m_externalProperties;

        /// <summary>
        /// One entry per path element: the field ID without its index, its step in bits (-1 until
        /// computed), its byte offset, and its bit within that offset.
        /// </summary>
        private struct FieldMemory
        {
            public string sFieldId;
            public int StepValue;
            public int OffSet;
            public byte BitValue;
        };
        #endregion

        /// <summary>
        /// Returns the first sibling group that contains the exact, case-sensitive property id, or
        /// null. It reads only m_siblings, so it works after construction; the id must be the
        /// stored FullID, i.e. the id after any swap.
        /// </summary>
        public DmapSiblings GetSiblings(string propStringID)
        {
            foreach (DmapSiblings siblings in m_siblings)
            {
                foreach (string propID in siblings)
                {
                    if (propID.Equals(propStringID))
                    {
                        return siblings;
                    }
                }
            }
            return null;
        }
    }

}
