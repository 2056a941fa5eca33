/*
 * Declares a job parser that moves job data between three forms (database JobData records, panel
 * jobs and its own properties) and exposes the job settings, device properties, device map loader,
 * module list and panel metadata those conversions use.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Jobs
{
    public interface IJobParser
    {
        void Clear();
        IJobSettings JobSettings { get; set; }
        CDeviceJobProperties DeviceJobProperties { get; set; }
        BridaFen.Enterprise.Downloader.Panels.IPanelTypeInfo PanelType { get; }
        void ConvertDatabaseValuesToProperties(RemotingJobServer.JobData safeArray);
        void ConvertPanelValuesToProperties(IPanelJob job);
        RemotingJobServer.JobData ConvertPropertiesToDatabaseValues();
        RemotingJobServer.JobData ConvertPanelValuesToDatabaseValues(IPanelJob job);
        /// <summary>
        /// Takes both a panel job and a JobData record, unlike the one-way conversion methods
        /// above.
        /// </summary>
        void UpdateJobSettings(IPanelJob job, RemotingJobServer.JobData jobData);
        void OverwriteDefaultAccountNumber(DeviceMap.Loader.CDeviceMapLoader DeviceMapLoader);
        string TimeZone { get; }
        BridaFen.Enterprise.Downloader.Panels.NX_Panels.INXModuleList ModuleList { get; set; }
        DeviceMap.Loader.CDeviceMapLoader DeviceMapLoader { get; set; }
        string PanelVersion { get; set; }
        bool IsCallin { get; set; }
        bool BRARANIXInstallerCodeUpdate { get; set; }
    }
}
