/*
 * Lists archived panel accounts whose restore ended with an error in a read-only grid and lets the
 * user copy that list to the clipboard. The constructor stores the account collection, builds the
 * designer controls, then swaps captions and headers for localized resource strings. The grid is
 * filled only when the Load event fires. Cells and columns are addressed by their designer Name
 * values, so those names must stay in step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using EDUIRes;
namespace EDUI
{
    public partial class frmAccountRestoreStatus : Form
    {
        /// <summary>
        /// Set once in the constructor and read only when the grid is filled; a null collection
        /// makes the foreach throw at load time.
        /// </summary>
        private IArchivedPanelAccounts m_archivedAccounts = null;

        public frmAccountRestoreStatus(IArchivedPanelAccounts archivedAccounts)
        {
            // Attached before InitializeComponent, but Load fires only when the form is shown, by
            // which time the grid exists.
            Load += new EventHandler(frmAccountRestoreStatus_Load);

            m_archivedAccounts = archivedAccounts;
            InitializeComponent();
            // Overrides the designer's fixed font with the system message font.
            this.Font = SystemFonts.MessageBoxFont;
            setCaptionText();
        }

        private void frmAccountRestoreStatus_Load(object sender, EventArgs e)
        {
            PopulateRestoreStatus();
        }

        private void PopulateRestoreStatus()
        {
            IArchivedPanelAccount account = null;
            DataGridViewRow row = null;
            int dgvRowIndex = 0;

            foreach (IArchivedPanelAccount objAccount in m_archivedAccounts)
            {
                account = objAccount;
                //Load only those panel accounts failed to restore successfully.
                if (account.Status == EDUIObjectStatus.ArchivedPanelAccountStatus.eStatePanelAccReStoredWithError)
                {
                    row = new DataGridViewRow();
                    // Rows.Add returns the new row's index, which addresses its cells below.
                    dgvRowIndex = dgvAccountRestore.Rows.Add(row);
                    dgvAccountRestore.Rows[dgvRowIndex].Cells["AccountNumber"].Value = account.Panel.AccountNumber;
                    dgvAccountRestore.Rows[dgvRowIndex].Cells["AccountExtension"].Value = account.AccountExtension.Extension;
                    dgvAccountRestore.Rows[dgvRowIndex].Cells["PanelType"].Value = account.Panel.Type.Name;
                    dgvAccountRestore.Rows[dgvRowIndex].Cells["Description"].Value = account.Description;
                    // Only accounts with an error status reach this point, so a fixed literal is
                    // used.
                    dgvAccountRestore.Rows[dgvRowIndex].Cells["Status"].Value = "Failed";
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btncopy_Click(object sender, EventArgs e)
        {
            //Copy all listed account information to the clipboard.
            dgvAccountRestore.SelectAll();
            // Returns null when nothing is selected, as with an empty grid, so the clipboard call
            // is skipped.
            DataObject content = dgvAccountRestore.GetClipboardContent();
            if (content != null)
                Clipboard.SetDataObject(content, true);
            // Removes the highlight left by SelectAll.
            dgvAccountRestore.ClearSelection();
        }

        private void setCaptionText()
        {
            this.Text = ResourceStrings.LoadString("RESTORE_TITLE");
            // Lookup is by column Name; renaming a designer column makes this indexer return null.
            dgvAccountRestore.Columns["AccountExtension"].HeaderText = ResourceStrings.LoadString("2103");
            dgvAccountRestore.Columns["AccountNumber"].HeaderText = ResourceStrings.LoadString("600");
            dgvAccountRestore.Columns["PanelType"].HeaderText = ResourceStrings.LoadString("1400");
            dgvAccountRestore.Columns["Status"].HeaderText = ResourceStrings.LoadString("1009");
            dgvAccountRestore.Columns["Description"].HeaderText = ResourceStrings.LoadString("1103");
            btnClose.Text = ResourceStrings.LoadString("1109");
            btnCopy.Text = ResourceStrings.LoadString("RESTORE_COPY");
        }
    }

}
