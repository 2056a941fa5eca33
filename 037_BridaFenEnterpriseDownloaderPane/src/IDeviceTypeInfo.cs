namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// interface for conatiner of panel type information
    /// </summary>
    public interface IDeviceTypeInfo
    {
        /// <summary>
        /// Name displayable to the end user 
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// Name
        /// </summary>
        string Name { get;  }
        /// <summary>
        /// ID of the type
        /// </summary>
        string ID { get; set; }
        /// <summary>
        /// Panel family
        /// </summary>
        string Family { get; }
        /// <summary>
        /// Gets/Sets the default dealer code
        /// </summary>
        string DefaultDealerCode { get; set; }
        /// <summary>
        /// Revision of the panel. This does not include the culture code/language.
        /// </summary>
        string Revision { get; set; }
        /// <summary>
        /// Patch revision of panel (NX)
        /// </summary>
        string PatchRevision { get; set; }
        /// <summary>
        /// language or culture code
        /// </summary>
        string CultureCode { get; set; }
        
    }
}
