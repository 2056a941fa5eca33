/*
 * Per-request state passed as the async state to BeginGetResponse. AdvisorSync fills in request
 * and responseDoneEvent, and FinishWebRequest sets the event to release the waiting caller.
 */
using System.Text;
using System.IO;
using System.Net;
using System.Threading;


namespace EDUI
{
    public class RequestState
    {
        const int BUFFER_SIZE = 1024;
        public StringBuilder requestData;
        public byte[] BufferRead;
        public System.Net.HttpWebRequest request;
        public System.Net.HttpWebResponse response;
        public Stream streamResponse;
        public ManualResetEvent responseDoneEvent;

        public RequestState()
        {
            BufferRead = new byte[BUFFER_SIZE];
            requestData = new StringBuilder("");
            request = null;
            streamResponse = null;
        }
    }
}
