/*
 * Declares a list of job properties that can also be looked up or removed by string key.
 */
namespace BridaFen.Enterprise.Downloader.Jobs
{
    public interface IJobProperties : System.Collections.Generic.ICollection<IJobProperty>, System.Collections.Generic.IList<IJobProperty>
    {
        string DeviceID { get; }
        string DeviceTypeID { get; }
        IJobProperty this[string key] { get; }
        bool Contains(string key);
        bool Remove(string key);
    }
}
