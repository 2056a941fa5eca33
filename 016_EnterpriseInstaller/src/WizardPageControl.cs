using System.Drawing;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
    /// <summary>
    /// Base of the wizard pages. frmMain calls ShowPage when a page becomes current, ValidatePage
    /// when Next is pressed, and skips a page whose ShouldShowPage is false.
    /// </summary>
    public class WizardPageControl : UserControl
    {
        private bool shouldShowPage = true;

        /// <summary>
        /// A page starts at the size of frmMain's page panel, so that the anchored group box each
        /// page adds in InitializeComponent keeps its margins when the page is docked there.
        /// </summary>
        public WizardPageControl()
        {
            this.Size = new Size(368, 304);
        }

        /// <summary>
        /// Pages that decide from Common override the getter. The stored value is shown by default.
        /// </summary>
        public virtual bool ShouldShowPage
        {
            get { return this.shouldShowPage; }
            set { this.shouldShowPage = value; }
        }

        public virtual void ShowPage()
        {
        }

        /// <summary>
        /// Returning false keeps the wizard on this page.
        /// </summary>
        public virtual bool ValidatePage()
        {
            return true;
        }
    }
}
