namespace DeviceMap
{
    /// <summary>
    /// One property of a device map, as DeviceMap builds it from a field: its full ID and name,
    /// data types, attributes, procedure and memory locations.
    /// </summary>
    public class DeviceMapProperty
    {
        public string FullID { get; set; }
        public string FullName { get; set; }
        public string ExternalDataType { get; set; }
        public string VarType { get; set; }
        public string DataType { get; set; }
        public IMapAttributes Attributes { get; set; }
        public string ProcName { get; set; }
        public int ProcPropertyIndex { get; set; }
        public string ProcPropertyName { get; set; }
        public string MinVersion { get; set; }
        public string MaxVersion { get; set; }
        public tVersions Versions { get; set; }
        public string MemVarName { get; set; }
        public bool IsSibling { get; set; }
        public tMessageDef MessageDef { get; set; }
        public MapDefType MapType { get; set; }
        public MemoryMaps MemoryMaps { get; set; }
    }
}
