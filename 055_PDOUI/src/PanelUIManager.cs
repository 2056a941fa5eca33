/*
 * Shows or hides rows of a user-codes grid according to a required-number-of-digits value for the
 * given panel. UpdateUI reads that value from m_GridObjects and picks a starting row for the
 * panel. userCodesVisibleSettings then finds the sheet through the grid object's editor location
 * and sets visibility on every row from that start to the end of the sheet.
 */
using PanelDefinition;
using System;
using System.Windows.Forms;
using MelraRio;
using Validation;



namespace PDOUI
{
    public class PanelUIManager
    {
        public const string USERCODES_TABID = "10020";
        public const string USERCODEREQ_NUMBERDIGITS = "3530.3540";
        public const string USERCODEREQ_NUMBERDIGITS_GRIDID = "3531(0).3581";

        public const string CONTEXTMENU_UpdateCells = "mnuUpdate";
        public const string CONTEXTMENU_CopyCells = "mnuCopy";
        public const string CONTEXTMENU_PasteCells = "mnuPaste";
        public const string CONTEXTMENU_ClearCells = "mnuClear";

        public const string CONTEXTMENU_CopySheet = "mnuCopySheet";
        public const string CONTEXTMENU_PasteSheet = "mnuPasteSheet";

        private CGridObjects m_GridObjects;
        private CDGVSpreads m_fpSpreads;

        public PanelUIManager(ref CDGVSpreads spreads, CGridObjects gridObjects)
        {
            m_GridObjects = gridObjects;
            m_fpSpreads = spreads;
        }

        /// <summary>
        /// UI Updates.
        /// </summary>
        public void UpdateUI(string panelId)
        {
            // Keys are the panel id, a dot and the constant, e.g. "110.3530.3540". If the object
            // or its value is missing, reqNumberOfDigits stays empty and the else branch shows all
            // rows.
            var requiredNumOnUserCodesGrid = m_GridObjects[panelId + "." + USERCODEREQ_NUMBERDIGITS];
            IObjectInstance requiredNumOnUserCoded = null;
            if (requiredNumOnUserCodesGrid != null) { requiredNumOnUserCoded = requiredNumOnUserCodesGrid.ObjectInstance; }

            string reqNumberOfDigits = "";
            if ((requiredNumOnUserCoded != null) && (requiredNumOnUserCoded.Value != null)) { reqNumberOfDigits = Convert.ToString(requiredNumOnUserCoded.Value); }

            switch (panelId)
            {
                case "110":
                case "125":
                case "140":

                    // A value of exactly "1" hides rows 66 onward; any other value shows every row
                    // from 0.
                    if (reqNumberOfDigits == "1")
                        userCodesVisibleSettings(panelId, 66, false);
                    else
                        userCodesVisibleSettings(panelId, 0, true);
                    break;

                // Same rule with row 160 as the start. Panel ids not listed in this switch leave
                // visibility untouched.
                case "103":

                    if (reqNumberOfDigits == "1")
                        userCodesVisibleSettings(panelId, 160, false);
                    else
                        userCodesVisibleSettings(panelId, 0, true);
                    break;
            }
        }

        private void userCodesVisibleSettings(string panelId, int maxRowId, bool isVisible)
        {
            CGridLocation GridLoc = m_GridObjects[panelId + "." + USERCODEREQ_NUMBERDIGITS_GRIDID].EditorLocation;
            int row = 0;

            // The range runs from maxRowId to RowCount - 1 inclusive, so with RowCount 100 and
            // maxRowId 66, rows 66 to 99 change. If maxRowId is at or past RowCount, no row
            // changes.
            for (row = maxRowId; row <= m_fpSpreads[GridLoc.GridID].Sheets[GridLoc.SheetID].RowCount - 1; row++)
                m_fpSpreads[GridLoc.GridID].Sheets[GridLoc.SheetID].Rows[row].Visible = isVisible;
        }
    }
}
