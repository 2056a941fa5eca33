/*
 * Keeps four running byte counters for one communication: bytes sent, bytes received, and the
 * totals expected to be sent and received. Each Add method rejects a negative count, adds the rest
 * to its counter and returns the new running value. The read-only properties expose those
 * counters, and Clear, which the constructor also runs, sets all four back to zero.
 */
namespace BridaFen.Enterprise.Downloader.Jobs
{
    public class CCommStatistics :  ICommStatistics
    {
        protected int m_BytesSent;
        protected int m_BytesReceived;
        protected int m_TotalBytesToSend;
        protected int m_TotalBytesToReceive;

        public CCommStatistics()
        {
            // Construction and reset both go through Clear, so a new object starts in the same
            // state as one that has just been cleared.
            Clear();
        }

        public int AddBytesSent(int nByteCount)
        {
            // Zero is accepted and leaves the count unchanged. A negative count throws before the
            // field is touched, so the running sum never goes down; for example, 100 sent plus
            // AddBytesSent(50) returns 150.
            if (nByteCount >= 0)
            {
                m_BytesSent += nByteCount;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("nByteCount", nByteCount, "ByteCount must be positive.");
            }
            return m_BytesSent;
        }

        public int AddBytesReceived(int nByteCount)
        {
            if (nByteCount >= 0)
            {
                m_BytesReceived += nByteCount;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("nByteCount", nByteCount, "ByteCount must be positive.");
            }
            return m_BytesReceived;
        }

        public void Clear()
        {
            m_BytesSent = 0;
            m_BytesReceived = 0;
            // The expected totals are reset as well, so a caller that reuses the object must add
            // them again after clearing.
            m_TotalBytesToReceive = 0;
            m_TotalBytesToSend = 0;
        }

        public int BytesSent
        {
            get
            {
                return m_BytesSent;
            }
        }

        public int BytesReceived
        {
            get
            {
                return m_BytesReceived;
            }
        }

        public int TotalBytesToSend
        {
            get
            {
                return m_TotalBytesToSend;
            }
        }

        public int TotalBytesToReceive
        {
            get
            {
                return m_TotalBytesToReceive;
            }
        }

        public int AddTotalBytesToSend(int nByteCount)
        {
            // Expected totals accumulate rather than being replaced: calls with 300 and then 200
            // give an expected total of 500.
            if (nByteCount >= 0)
            {
                m_TotalBytesToSend += nByteCount;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("nByteCount", nByteCount, "ByteCount must be positive.");
            }
            return m_TotalBytesToSend;
        }

        public int AddTotalBytesToReceive(int nByteCount)
        {
            if (nByteCount >= 0)
            {
                m_TotalBytesToReceive += nByteCount;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("nByteCount", nByteCount, "ByteCount must be positive.");
            }
            return m_TotalBytesToReceive;
        }
    }
}
