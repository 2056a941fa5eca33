/*
 * Holds the ATS panel's device values, with the keys that the resolver and its callers read
 * registered in advance.
 */
using BridaFen.Enterprise.Downloader.Panels;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    public class Ats_PanelValues : CPanelValues
    {
        public Ats_PanelValues() : base()
        {
            // Each key starts as null until it is filled; the resolver matches on
            // device.FWID_ProductName.
            this.Add("sysPanelLang", null);
            this.Add("device.name", null);
            this.Add("device.FWID_ProductName", null);
            this.Add("device.FWID_FirmwareVersion", null);
            this.Add("device.FWID_SerialNumber", null);
            this.Add("device.FWID_BuildDate", null);
        }
    }
}
