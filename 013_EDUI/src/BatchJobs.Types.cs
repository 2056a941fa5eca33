/*
 * Declares the nested types of the BatchJobs control: two event delegates that carry a string, an
 * action enum, a column index enum, and AccountsData. AccountsData copies one IPanelAccount into
 * flat text fields for a single row and also keeps the source object.
 */
using EDUIHelp;
using EDUIWorkflowInterfaces;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EDUI
{
    public partial class BatchJobs : UserControl
    {
        public delegate void CloseControlEventHandler(object sender, string e);

        public delegate void OpenSearchEventHandler(object sender, string e);

        private enum ChangeExtensionAction
        {
            DROPCURRENT_EXT_AND_ASSIGN_NEWEXT = 0,
            DROPCURRENT_EXT_DOWNLOADCSPHONE = 1,
            ASSIGN_ACCT_TO_NEWEXT = 2,
            DOWNLOAD_CSPHONEVALUE = 3,
            DOWNLOAD_NEWACCOUNT = 4,
            IGNORE = 5
        }

        public enum ACCOUNTCOLID
        {
            DOJOBS,
            ACCOUNTNUMBER,
            ACCOUNTEXT,
            PANELTYPE,
            PHONENUMBER,
            STATUSOFJOB,
            FOLDER,
            /// <summary>
            /// Implicit values start at 0, so COLCOUNT is 7, one past FOLDER, and equals the number
            /// of members before it.
            /// </summary>
            COLCOUNT
        }

        private partial class AccountsData
        {
            public AccountsData(IPanelAccount objAcct)
            {
                // When AccountExtension is null, the null-conditional yields null and string
                // concatenation treats that as empty, leaving only the account number; extension
                // "12" with number "3456" gives "123456".
                AccountNumber = objAcct.AccountExtension?.Extension + objAcct.AccountNumber;
                if (objAcct.AccountExtension != null)
                {
                    ExtMappingValue = objAcct.AccountExtension.PanelExtensionValue;
                }

                // A Panel or Type that is null throws here and the row is not built.
                PanelType = objAcct.Panel.Type.Name;
                PhoneNumber = objAcct.PanelPhone;
                // JobStatus is the ToString text of JobStatusID, so the two agree only as set
                // here; changing one later does not update the other.
                JobStatus = objAcct.JobStatusID.ToString();
                JobStatusID = objAcct.JobStatusID;
                if (objAcct.Folder != null)
                {
                    // Folder stays null when the account has no folder.
                    Folder = objAcct.Folder.Name;
                }

                PanelAccount = objAcct;
            }

            /// <summary>
            /// Starts false for every new row.
            /// </summary>
            public bool ProcessProperty { get; set; } = false;
            public string AccountNumber { get; set; }
            public string ExtMappingValue { get; set; }
            public string PanelType { get; set; }
            public string PhoneNumber { get; set; }
            public string JobStatus { get; set; }
            public string Folder { get; set; }
            public int JobStatusID { get; set; }
            public IPanelAccount PanelAccount { get; set; }
        }
    }
}
