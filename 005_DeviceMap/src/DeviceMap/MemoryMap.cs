using System.Collections.ObjectModel;
using BridaFen.Enterprise.Downloader.MemoryTools;

namespace DeviceMap
{
    /// <summary>
    /// One memory location of a property: its address, bit size, item step and memory type.
    /// </summary>
    public class MemoryMap : CMemoryAddress
    {
        public MemoryType MemType { get; set; }

        public int BitSize { get; set; }

        public int BitStep { get; set; }

        /// <summary>
        /// Bytes the location touches, counted from the byte holding its first bit.
        /// </summary>
        public int ByteSize
        {
            get { return CMemoryBlock.Bit2ByteCount(BitSize + Bit); }
        }
    }

    public class MemoryMaps : Collection<MemoryMap>
    {
        public MemoryMap GetByIndex(int index)
        {
            return this[index];
        }
    }
}
