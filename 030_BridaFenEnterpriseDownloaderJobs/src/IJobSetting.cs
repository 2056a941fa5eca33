/*
 * Declares a job setting pairing a JOBSETTING_ID with an untyped value.
 */
using DeviceMap.Loader;

namespace BridaFen.Enterprise.Downloader.Jobs
{
    public interface IJobSetting
    {
        JOBSETTING_ID ID { get; set; }
        object Value { get; set; }
    }
}
