using CommonTools.Collections;

namespace DeviceMap
{
    /// <summary>
    /// A field's presentation attributes (padding, null value, mask, storage), as CMapAttributes
    /// holds them.
    /// </summary>
    public interface IMapAttributes
    {
        IByteArray BackPad { get; set; }
        string Byte { get; set; }
        IByteArray Default { get; set; }
        string Format { get; set; }
        IByteArray FrontPad { get; set; }
        IByteArray Mask { get; set; }
        string MemStorage { get; set; }
        IByteArray NullAttr { get; set; }
        bool CustomMemoryMapping { get; set; }
        string Shortcut { get; set; }
        string NoPadding { get; set; }
        bool IncludePad { get; set; }
        bool IsEmpty { get; }
        IMapAttributes Clone();
    }
}
