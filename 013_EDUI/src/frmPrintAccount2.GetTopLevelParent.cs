using System.Windows.Forms;
#if V6_HACKS
using System.Management;
#endif
using PanelDefinition;
using Xml = System.Xml;
using Microsoft.VisualBasic;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Server;
using BridaFen.Enterprise.Downloader.Panels;
#nullable disable
namespace EDUI
{
	public partial class frmPrintAccount2 : System.Windows.Forms.Form
	{
        private PrintItemGroup GetTopLevelParent(PrintItemGroup subGroup)
		{
            if (subGroup.Parent == null)
			{
				return subGroup;
			}
			return GetTopLevelParent(subGroup.Parent);
		}
    }
}
