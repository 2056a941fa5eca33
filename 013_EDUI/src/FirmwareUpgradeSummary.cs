using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.IO;

using EDUIRes;
using EDUIConfig;
using __UIWorkFlow;


namespace EDUI
{
    public delegate void FwUpgradeSummaryEventHandler(object sender, string e);
    public delegate void LoadMoreInfoForSelectedAccountEventHandler(String strAccountId, Dictionary<String, String> dicAdditionalFilterCriteriaForLoadingMoreInfo);


    // Account search results
    public partial class FirmwareUpgradeSummary : UserControl
    {
        public FirmwareUpgradeSummary()
        {
            InitializeComponent();
            SetUIText();

            // Job summary events are routed through this control so the owner sees one event
            // source.
            ctlJobSummary.Event_FwUpgradeJobSummaryEvents += new FwUpgradeJobEventHandler(ctlJobSummary_FwUpgradeJobEvent);
            

            // Runs after InitializeComponent so the button has its text, which selects its image.
            LoadImageIntoToolStrip(ctlJobSummary.ctlJobsToolStrip, this.btnLoadMoreInfoForMainCriteria);            
        }

        /// <summary>
        /// Passes straight through to the job summary control; this control keeps no copy of its
        /// own.
        /// </summary>
        public CSearchCriteria SearchCriteria
        {
            get { return (ctlJobSummary.SearchCriteria); }
            set { ctlJobSummary.SearchCriteria = value; }
        }

        bool JobSummaryTabSelected
        {
            get { return tabFirmwareUpgradeSummary.SelectedTab == tabpageJobSummary; }
        }

        // when a different account tab is selected and no item is selected, disable the previously selected tab's button
        void DisableOtherCtlsButtons()
        {
            // disable button ONLY for account summary
            HideButton(this.btnLoadMoreInfoForMainCriteria);
        }

        void SetUIText()
        {
            this.Text = ResourceStrings.LoadString("ACCTSRCRSLTS");
            tabpageJobSummary.Text = ResourceStrings.LoadString("FIRMWARE_TAB_JOB_SUMMARY_TITLE");
        }

        /// <summary>
        /// Custom image first, then the default file for this strip, then the embedded "Text_png"
        /// resource, so the button always gets an image instead of an error.
        /// </summary>
        private void LoadImageIntoToolStrip(System.Windows.Forms.ToolStrip tbStrip, System.Windows.Forms.ToolStripItem toolStripItem)
        {
            string strImagePath = "";
            ResourceManager rm = new ResourceManager("EDUI.Resources.imglists", Assembly.GetExecutingAssembly());

            if (!EDUIHelp.EDUIHelper_Images.GetButtonImage(toolStripItem.Text, ref strImagePath))
            {
                // We shouldn't error here because we will always have some form of the image. In the worst case we load an empty image.
                // That is better than throwing an error in the user's face and not opening the file.
                string strDefaultImageName = EDUIHelp.EDUIHelper_Images.GetDefaultImageName(toolStripItem.Text, tbStrip.Name);

                if (System.IO.File.Exists(strDefaultImageName))
                {
                    strImagePath = strDefaultImageName;
                }
                else
                {
                    toolStripItem.Image = Image.FromStream(rm.GetStream("Text_png"));
                    return;
                }
            }

            // A custom path can be returned yet no longer exist on disk, so it is checked again
            // before loading.
            if (!System.IO.File.Exists(strImagePath)) // if cant find custom image, load the default one
            {
                toolStripItem.Image = Image.FromStream(rm.GetStream("Text_png"));
            }
            else
            {
                // Image.FromFile keeps the file locked while the image is alive.
                toolStripItem.Image = Image.FromFile(strImagePath);
            }
        }


        /// <summary>
        /// The button is hidden rather than disabled, so it takes no space on the strip.
        /// </summary>
        private void HideButton(System.Windows.Forms.ToolStripItem toolStripItem)
        {
            toolStripItem.Visible = false;
        }


        // main job expanded, reload that particular job if needed (from add/remove job too)
        public void RefreshAccountCtls(string SelectedAccountID, bool bForceReload)
        {
            ctlJobSummary.RefreshAccountCtls(SelectedAccountID, bForceReload);
        }
    }
}
