using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.MemoryTools;
using CommonObjects.Remoting;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{   
}
