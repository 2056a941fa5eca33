/*
 * Declares a job parser contract for clearing and for converting between database values and job
 * properties.
 */
using BridaFen.Enterprise.Downloader.Panels;
using System;
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    [CLSCompliant(false)]
    public interface INXModuleJobParser
    {
        void Clear();

        void ConvertDatabaseValuesToProperties();

        void ConvertPropertiesToDatabaseValues();

        IJobProperties JobProperties { get; set; }

        /// <summary>
        /// Read-only in this contract, unlike JobProperties.
        /// </summary>
        IDeviceTypeInfo DeviceType { get; }
    }
}
