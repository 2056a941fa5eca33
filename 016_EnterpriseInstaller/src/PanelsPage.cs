using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
    /// <summary>
    /// This class implement the PanelsPage
    /// </summary>
    public class PanelsPage : WizardPageControl
    {
        private IContainer components;
        /// <summary>
        /// Keyed by panel directory name and filled by FillUsedPanels. Hashtable.Add throws on a
        /// duplicate key, so the table must be empty before each fill; both delete methods clear it
        /// afterwards.
        /// </summary>
        private Hashtable htUnUsedPanels = new Hashtable();
        private GroupBox grpPanels;
        private Label label3;
        private TreeView clbPanels;
        
        /// <summary>
        /// The constructor
        /// </summary>
        public PanelsPage()
        {
            InitializeComponent();
            // The tree is built once, in the constructor, from whatever is under DestinationPath
            // at that moment.
            PopulatePanelsList();
        }

        /// <summary>
        /// Return if this page should be shown
        /// </summary>
        public override bool ShouldShowPage
        {
            get
            {
                // Visibility depends only on these two component flags. The getter never reads the
                // value stored through the setter.
                if (Common.InstallComponentUI || Common.InstallComponentCommServer)
                    return true;
                else
                    return false;
             }
            set
            {
                base.ShouldShowPage = value;
            }
        }

        /// <summary>
        /// This method populates the tree with the directory names under /Install/XML/Panels/ directory.
        /// </summary>
        private void PopulatePanelsList()
        {
            DirectoryInfo dir;
            String strPanels = Common.DestinationPath + "\\Install\\XML\\Panels";
            
            if (strPanels.Length > 0)
                dir = new DirectoryInfo(strPanels);
            else
                throw new DirectoryNotFoundException("The system cannot find the specified directory.");

            DirectoryInfo[] PanelsDirs = null;
            // A missing directory leaves PanelsDirs null, so the tree stays empty and no exception
            // is thrown.
            if (Directory.Exists(strPanels))
                PanelsDirs = dir.GetDirectories("*");
            if (PanelsDirs != null && PanelsDirs.Length > 0)
            {
                Hashtable htPanels = new Hashtable(PanelsDirs.Length - 1);

                // Suppresses redraw while nodes are added. It is paired with EndUpdate below.
                clbPanels.BeginUpdate();

                //Creat father nodes
                TreeNode treeNode = new TreeNode("All");
                treeNode.Checked = true;
                clbPanels.Nodes.Add(treeNode);

                TreeNode treeNodeBRIVIREN = new TreeNode("BRIVIREN");
                treeNodeBRIVIREN.Checked = true;
                clbPanels.Nodes[0].Nodes.Add(treeNodeBRIVIREN);

                TreeNode treeNodeNX = new TreeNode("NX");
                treeNodeNX.Checked = true;
                clbPanels.Nodes[0].Nodes.Add(treeNodeNX);

                foreach (DirectoryInfo panelDir in PanelsDirs)
                {
                    // get the CPD*.XML file, else the CPD*.EXML one (as the definition loader picks
                    // them), add it to the hash table, add node to the display tree
                    FileInfo[] panelDefinitionFiles = panelDir.GetFiles("CPD*.xml");
                    if (panelDefinitionFiles.Length == 0)
                        panelDefinitionFiles = panelDir.GetFiles("CPD*.exml");
                    foreach (FileInfo panelDefinitionFile in panelDefinitionFiles)
                    {
                        // Keyed by directory name, so a directory holding two definition files
                        // makes Add throw.
                        htPanels.Add(panelDir.Name, panelDefinitionFile.Name);
                        TreeNode panelNode = new TreeNode(panelDir.Name);
                        panelNode.Checked = true;

                        // This is to distinguish between XTable and NXTable at NX
                        if (!panelDir.Name.StartsWith("NX"))
                            clbPanels.Nodes[0].Nodes[0].Nodes.Add(panelNode);
                        else
                            clbPanels.Nodes[0].Nodes[1].Nodes.Add(panelNode);
                    }
                }

                clbPanels.EndUpdate();

                // Expanding everything and then collapsing the two groups leaves only All, BRIVIREN and
                // NX visible.
                clbPanels.ExpandAll();
                clbPanels.Nodes[0].Nodes[0].Collapse();
                clbPanels.Nodes[0].Nodes[1].Collapse();
            }
        }

        /// <summary>
        /// if user deselected any panels, delete their panel directories from the installed directory
        /// </summary>
        public void DeleteUnusedPanelFiles()
        {
            // GetNodeCount(true) counts the whole tree, including the three fixed group nodes.
            // More than 3 means at least one panel node exists.
            if (clbPanels.GetNodeCount(true) > 3)
            {
                // find where all unused panels are
                foreach (TreeNode node in clbPanels.Nodes)
                {
                    FillUsedPanels(node);
                }

                // delete panel directory
                string panelFolderLocation = Common.DestinationPath + "\\E3UI\\XML\\Panels";
                foreach (DictionaryEntry de in htUnUsedPanels)
                {
                    // de.Value is the node text, which is the panel directory name.
                    CommonUtils.DeleteTree(panelFolderLocation + "\\" + de.Value);
                }

                // Cleared so a later fill starts empty and Add does not hit duplicate keys.
                htUnUsedPanels.Clear();
            }
        }

        /// <summary>
        /// Delete the DMAP files for the panels that the user deselected
        /// </summary>
        public void DeleteUnusedDMAPFiles()
        {
            //find where all unused panels are
            foreach (TreeNode node in clbPanels.Nodes)
            {
                FillUsedPanels(node);
            }

            // delete panel DMAP file
            foreach (DictionaryEntry de in htUnUsedPanels)
            {
                // Declared outside the try so the catch message can name the file.
                string strPanelsDirs = string.Empty;
                try
                {
                    // For example, the panel "XTable" maps to "DMAP_XTable.exml".
                    strPanelsDirs = GetDMAPFileForCPD(de.Value.ToString());

                    FileInfo fi = new FileInfo(Common.DestinationPath
                                               + "\\E4CommServer\\XML\\Panels\\MemoryMaps\\"
                                               + strPanelsDirs);
                    //If the readonly attribute is set, remove it.
                    if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly;
                    }
                    //If the hidden attribute is set, remove it.
                    if ((fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        fi.Attributes = fi.Attributes & ~FileAttributes.Hidden;
                    }

                    File.Delete(fi.FullName);
                    Trace.WriteLine(fi.FullName);
                }
                catch (Exception ex)
                {
                    string msg = String.Format(": Failed to delete file or path '{0}', error was: {1}", strPanelsDirs, ex.Message);
                    Trace.WriteLine(DateTime.Now + msg);
                }
            }

            htUnUsedPanels.Clear();
        }

        /// <summary>
        /// Collect the panel directories the user deselected
        /// </summary>
        private void FillUsedPanels(TreeNode treeNode)
        {
            if (!treeNode.Checked && 
                treeNode.Text != "All" &&
                treeNode.Text != "BRIVIREN" &&
                treeNode.Text != "NX")
                htUnUsedPanels.Add(treeNode.Text, treeNode.Text);

            foreach (TreeNode childNode in treeNode.Nodes)
            {
                FillUsedPanels(childNode);
            }
        }

        /// <summary>
        /// Builds the DMAP file name from the given name, e.g. "XTable" gives "DMAP_XTable.exml".
        /// </summary>
        private string GetDMAPFileForCPD(string cpdFileName)
        {
            return "DMAP_" + cpdFileName + ".exml";
        }

        /// <summary>
        /// Verify whether selected panels depends on other panels. 
        /// If they do, these panels are marked as mandatory and 
        /// user cannot unselect the panels
        /// </summary>
        /// <param name="tn">TreeNode to verify</param>
        private void DetermineGreyState(TreeNode tn)
        {
            Trace.WriteLine("DetermineGreyState");
            if (tn.Nodes.Count > 0)
            {
                for (int i = 0; i < tn.Nodes.Count; i++)
                {
                    if (tn.Nodes[0].Nodes.Count > 0)
                    {
                        DetermineGreyState(tn.Nodes[0]);
                    }
                    else
                    {
                        CheckParentsState(tn.Nodes[0]);
                        break;
                    }
                }
            }
            else
                CheckParentsState(tn);
        }

        /// <summary>
        /// Maps the ParentShouldBeGrey bits to colour and check state. 1 means unchecked white, 2
        /// checked white, 3 and 7 checked grey. 6 greys and checks tn itself rather than its
        /// parent. 0 and 5 change nothing.
        /// </summary>
        private void CheckParentsState(TreeNode tn)
        {
            const int PARENTALLUNCHECKED = 1;
            const int PARENTPARTIALCHECKED = 2;
            const int UNCHECKEDLIGHTGREY = 6;
            const int CHECKEDLIGHTGREY = 7;
            const int LIGHTGREY = 3;

            if (tn.Parent != null)
            {
                switch (ParentShouldBeGrey(tn.Parent))
                {
                    case PARENTALLUNCHECKED:
                        {
                            tn.Parent.BackColor = Color.White;
                            tn.Parent.Checked = false;
                            break;
                        }
                    case PARENTPARTIALCHECKED:
                        {
                            tn.Parent.BackColor = Color.White;
                            tn.Parent.Checked = true;
                            break;
                        }
                    case LIGHTGREY:
                        {
                            tn.Parent.BackColor = Color.LightGray;
                            tn.Parent.Checked = true;
                            break;
                        }
                    case UNCHECKEDLIGHTGREY:
                        {
                            tn.BackColor = Color.LightGray;
                            tn.Checked = true;
                            break;
                        }
                    case CHECKEDLIGHTGREY:
                        {
                            tn.Parent.BackColor = Color.LightGray;
                            tn.Parent.Checked = true;
                            break;
                        }
                    default:
                        break;
                }

                //Check parent's parent if they are not null
                if (tn.Parent.Parent != null)
                {
                    // Recurses on the grandparent. At the top this reaches the root branch, which
                    // sets the root from its own children.
                    CheckParentsState(tn.Parent.Parent);
                }
            }
            else //Root node
            {
                switch (ParentShouldBeGrey(tn))
                {
                    case PARENTALLUNCHECKED:
                        {
                            tn.BackColor = Color.White;
                            tn.Checked = false;
                            break;
                        }
                    case PARENTPARTIALCHECKED:
                        {
                            tn.BackColor = Color.White;
                            tn.Checked = true;
                            break;
                        }
                    case LIGHTGREY:
                        {
                            tn.BackColor = Color.LightGray;
                            tn.Checked = true;
                            break;
                        }
                    case UNCHECKEDLIGHTGREY:
                        {
                            tn.BackColor = Color.LightGray;
                            tn.Checked = true;
                            break;
                        }
                    case CHECKEDLIGHTGREY:
                        {
                            tn.BackColor = Color.LightGray;
                            tn.Checked = true;
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the whole subtree. Each change raises AfterCheck with Action Unknown, which the
        /// handler ignores, so this does not re-enter.
        /// </summary>
        private void SetNodeValues(TreeNode tn, bool bSelectedVal)
        {
            tn.Checked = bSelectedVal;
            foreach (TreeNode node in tn.Nodes)
            {
                SetNodeValues(node, bSelectedVal);
            }
        }

        /// <summary>
        /// Returns a bit set: 1 if some child is unchecked, 2 if some child is checked, 4 if some
        /// child is light grey. For example, two checked and one unchecked child with none grey
        /// gives 1|2 = 3. A node with no children gives 0.
        /// </summary>
        public int ParentShouldBeGrey(TreeNode tn)
        {
            //All Unchecked
            const int ALLUNCHECKED = 1;
            //Partial checked
            const int PARTIALCHECKED = 2;
            //All White
            const int ALLWHITE = 4;

            byte uncheckedBit = 0, checkedBit = 0, greyBit = 0;

            //Evaluate check status
            bool boolPartialChecked = true;
            bool boolAllChecked = true;
            bool boolAllLightGrey = true;

            foreach (TreeNode node in tn.Nodes)
            {
                // Each flag turns false on the first matching child. A checked child clears
                // boolAllChecked, an unchecked one clears boolPartialChecked, and a grey one
                // clears boolAllLightGrey.
                if (node.Checked)
                    boolAllChecked = false;
                else
                    boolPartialChecked = false;

                //Evaluate light grey
                if (node.BackColor == Color.LightGray)
                    boolAllLightGrey = false;
            }

            if (!boolPartialChecked)
                uncheckedBit = ALLUNCHECKED;

            if (!boolAllChecked)
                checkedBit = PARTIALCHECKED;

            if (!boolAllLightGrey)
                greyBit = ALLWHITE;

            //Light grey values
            //PARENTALLUNCHECKED=1,
            //PARENTPARTIALCHECKED=2,
            //PARENTALLLIGHTGREY=4,
            return (byte)(uncheckedBit | checkedBit | greyBit);
        }

        /// <summary>
        /// When a node is checked, set all child subnodes to the same value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clbPanels_KeyPress(object sender, KeyPressEventArgs e)
        {
            //When a key is pressed on a checked or unchecked item, 
            //select it's immediate children
            TreeView tv = (TreeView)sender;

            // Runs on any key press and pushes the selected node's current check state down to its
            // subtree.
            SetNodeValues(tv.SelectedNode, tv.SelectedNode.Checked);
        }

        /// <summary>
        /// Wheh a node is checked/unchecked by mouse, set all child and parent node to the same value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clbPanels_AfterCheck(object sender, TreeViewEventArgs e)
        {
            Trace.WriteLine("clbPanels_AfterCheck" + e.Action.ToString());
            //iterate through child and parent nodes,
            //depending on the check state
            //only if user is on the item
            if (e.Action.ToString() != "Unknown")
            {
                SetNodeValues(e.Node, e.Node.Checked);

                for (int i = 0; i < e.Node.Nodes.Count; i++)
                {
                    CheckParentsState(e.Node);
                }

                DetermineGreyState(e.Node);//For child nodes
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpPanels = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.clbPanels = new System.Windows.Forms.TreeView();
            this.grpPanels.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpPanels
            // 
            this.grpPanels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPanels.Controls.Add(this.label3);
            this.grpPanels.Controls.Add(this.clbPanels);
            this.grpPanels.Location = new System.Drawing.Point(0, 0);
            this.grpPanels.Name = "grpPanels";
            this.grpPanels.Size = new System.Drawing.Size(369, 304);
            this.grpPanels.TabIndex = 16;
            this.grpPanels.TabStop = false;
            this.grpPanels.Text = "Select Panels";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(46, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(204, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Deselect currently unsupported panels...";
            // 
            // clbPanels
            // 
            this.clbPanels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.clbPanels.CheckBoxes = true;
            this.clbPanels.Location = new System.Drawing.Point(46, 46);
            this.clbPanels.Name = "clbPanels";
            this.clbPanels.Size = new System.Drawing.Size(306, 241);
            this.clbPanels.TabIndex = 0;
            this.clbPanels.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.clbPanels_AfterCheck);
            this.clbPanels.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clbPanels_KeyPress);
            // 
            // PanelsPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.grpPanels);
            this.Name = "PanelsPage";
            this.grpPanels.ResumeLayout(false);
            this.grpPanels.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
