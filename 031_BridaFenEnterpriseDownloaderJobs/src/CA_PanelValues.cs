/*
 * Defines a panel-values collection whose constructor registers eleven keys, from "name" and
 * "model" through "language", each with a null value so that later code can fill them in by key.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    public class CA_PanelValues : BridaFen.Enterprise.Downloader.Panels.CPanelValues
    {
        public CA_PanelValues() : base()
        {
            base.Add("name", null);
            base.Add("model", null);
            base.Add("version", null);
            base.Add("serial", null);
            base.Add("MAC", null);
            base.Add("encryption", null);
            base.Add("dst", null);
            base.Add("tz", null);
            base.Add("customer", null);
            base.Add("region", null);
            base.Add("language", null);
        }
    }
}
