namespace PanelDefinition2
{
    /// <summary>
    /// Process-wide value shared by every caller; one byte, so it holds 0 to 255.
    /// </summary>
    public static class RegionProperty
    {
	    // ReSharper disable UnusedAutoPropertyAccessor.Global
        public static byte RegionPropertyByte { get; set; }
		// ReSharper restore UnusedAutoPropertyAccessor.Global
	}
}
