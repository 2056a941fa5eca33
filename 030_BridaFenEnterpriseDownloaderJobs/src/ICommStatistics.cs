/*
 * Declares a contract for counting bytes sent and received against expected totals, with adders
 * that return an int and a Clear reset.
 */
namespace BridaFen.Enterprise.Downloader.Jobs
{
    public interface ICommStatistics
    {
        int BytesSent { get; }
        int BytesReceived { get; }
        int TotalBytesToSend { get; }
        int TotalBytesToReceive { get; }
        int AddBytesSent(int nByteCount);
        int AddBytesReceived(int nByteCount);
        int AddTotalBytesToSend(int nByteCount);
        int AddTotalBytesToReceive(int nByteCount);
        void Clear();
    }
}
