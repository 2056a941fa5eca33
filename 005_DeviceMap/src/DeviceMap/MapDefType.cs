namespace DeviceMap
{
    /// <summary>
    /// How a property's value reaches the device: through its memory blocks or through a
    /// procedure (ProcName).
    /// </summary>
    public enum MapDefType
    {
        Memory,
        Procedure
    }

    /// <summary>
    /// Memory a map location lies in; the name is handed on as the memory blocks' MemoryType.
    /// </summary>
    public enum MemoryType
    {
        EEPROM,
        RAM
    }
}
