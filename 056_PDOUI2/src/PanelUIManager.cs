/*
 * Declares an internal class holding one public string constant and one private method taking a
 * panel ID, row bound and visibility flag.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using PDOUI2;
using PanelDefinition2;

using MelraRio;

namespace PDOUI2
{
	internal class PanelUIManager
	{
        public const string USERCODEREQ_NUMBERDIGITS = "3530.3540";

        private void userCodesVisibleSettings(String panelId, int maxRowId, bool isVisible)
        {
        }
    }
}
