/*
 * Forwards the Load button click to the job summary's load-more-info event, with an empty account
 * id and no extra filters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using __UIWorkFlow;
using __UIError;

namespace EDUI
{
    public partial class FirmwareUpgradeSummary : UserControl
    {
        private void OnLoadMoreInfoForMainCriteria_Clicked(Object sender, EventArgs e)
        {
            if (ctlJobSummary.Event_LoadMoreInfo != null)
                ctlJobSummary.Event_LoadMoreInfo("", new Dictionary<String, String>());
        }
    }
}
