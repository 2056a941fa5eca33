using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.MemoryTools;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{   
}
