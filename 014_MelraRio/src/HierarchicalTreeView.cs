/*
 * TreeView with check boxes, where a check cascades to all descendants and parents are shaded to
 * show partial selection. When the user checks or unchecks a node, AfterCheck gives the whole
 * subtree the same state and then recomputes the ancestors. ParentShouldBeGrey summarises a node's
 * children as a bit mask, and CheckParentsState turns that mask into a Checked value and a white
 * or light-gray background, level by level up to the top. Light gray marks a partly selected node,
 * and the mask reads gray children too, so shading carries up several levels. Checked changes made
 * in code arrive with action Unknown and are ignored by the handler.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

namespace MelraRio
{
    public class HierarchicalTreeView : TreeView
    {
        public HierarchicalTreeView() : base()
        { 
            InitializeComponent();
        }

        public HierarchicalTreeView(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Recolours tn's parent from that parent's children, then repeats one level up until the
        /// parent is top-level. A top-level tn is recoloured from its own children instead.
        /// </summary>
        private void CheckParentsState(TreeNode tn)
        {
            if (tn.Parent != null)
            {
                // Mask 1 (all children unchecked) clears the parent, and 2 (all checked, none
                // gray) checks it on white. Masks 3, 6 and 7 check it and shade it gray. Masks 0
                // and 5 leave it unchanged.
                switch (ParentShouldBeGrey(tn.Parent))
                {
                    case 1:
                        tn.Parent.BackColor = Color.White;
                        tn.Parent.Checked = false;
                        break; 
                    case 2:
                        tn.Parent.BackColor = Color.White;
                        tn.Parent.Checked = true;
                        break;
                    case 3:
                        tn.Parent.BackColor = Color.LightGray; 
                        tn.Parent.Checked = true;
                        break;
                    case 6:
                        tn.Parent.BackColor = Color.LightGray;
                        tn.Parent.Checked = true;
                        break;
                    case 7:
                        tn.Parent.BackColor = Color.LightGray; 
                        tn.Parent.Checked = true;
                        break; 
                    default:
                        break;
                }

                // Continues upward with the parent, which recolours the grandparent, and stops once a
                // node has no grandparent.
                if (tn.Parent.Parent != null)
                {
                    CheckParentsState(tn.Parent);
                }
            }
            else
            {
                switch (ParentShouldBeGrey(tn))
                {
                    case 1:
                        tn.BackColor = Color.White;
                        tn.Checked = false;
                        break;
                    case 2:
                        tn.BackColor = Color.White;
                        tn.Checked = true;
                        break;
                    case 3:
                        tn.BackColor = Color.LightGray; 
                        tn.Checked = true;
                        break;
                    case 6:
                        tn.BackColor = Color.LightGray;
                        tn.Checked = true;
                        break; 
                    case 7:
                        tn.BackColor = Color.LightGray;
                        tn.Checked = true;
                        break;
                    default:
                        break;
                }
            }
            
        }
        /// <summary>
        /// Each assignment raises AfterCheck with action Unknown, which the handler skips, so the
        /// recursion does the whole cascade itself.
        /// </summary>
        private void SetNodeValues(TreeNode tn, bool bSelectedVal)
        {
            tn.Checked = bSelectedVal;
            foreach (TreeNode tnSubNode in tn.Nodes)
            {
                SetNodeValues(tnSubNode, bSelectedVal);
            }
        }
        /// <summary>
        /// Bit 1 means some child is unchecked, bit 2 some child checked, and bit 4 some child
        /// light gray. For example, children that are checked, unchecked, and gray-checked give
        /// 1|2|4 = 7. A node without children gives 0.
        /// </summary>
        public int ParentShouldBeGrey(TreeNode tn)
        {
            byte uncheckedBit = 0;
            byte checkedBit = 0;
            byte greyBit = 0;
            bool allChecked = true;
            bool noneChecked = true;
            bool noneGrey = true;
            foreach (TreeNode node in tn.Nodes)
            {
                if (node.Checked)
                {
                    noneChecked = false;
                }
                else
                {
                    allChecked = false;
                }
                if (node.BackColor == Color.LightGray)
                {
                   noneGrey = false;
                }
            }
            if (!allChecked)
            {
                uncheckedBit = 1;
            }
            if (!noneChecked)
            {
                checkedBit = 2;
            }
            if (!noneGrey)
            {
                greyBit = 4;
            }
            return (uncheckedBit | checkedBit | greyBit);
        }

        /// <summary>
        /// Descends into every child until it reaches a leaf, then recolours upward from there.
        /// </summary>
        private void DetermineGreyState(TreeNode tn)
        {
            Trace.WriteLine("DetermineGreyState");
            // A childless node is recoloured from itself, which updates its parent chain.
            if (tn.Nodes.Count > 0)
			{
                for (int i = 0; i < tn.Nodes.Count; i++)
                {
                    if (tn.Nodes[i].Nodes.Count > 0)
                    {
                        DetermineGreyState(tn.Nodes[i]);
                    }
                    else
                    {
                        CheckParentsState(tn.Nodes[i]);
                    }
                }
			}
            else
            {
                CheckParentsState(tn);
            }
        }
        private void HierarchicalTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Mouse and keyboard checks pass; the Unknown action from code-driven changes,
            // including those made below, is skipped so the cascade does not re-enter itself.
            if (e.Action.ToString() != "Unknown")
            {
                // The subtree is set first, so the colour pass below reads children that already
                // hold the new state.
                SetNodeValues(e.Node, e.Node.Checked);

                for (int i=0; i< e.Node.Nodes.Count; i++)
                {
                    CheckParentsState(e.Node);
                }
                DetermineGreyState(e.Node);
            }
        }
        /// <summary>
        /// Only top-level nodes are examined; a checked descendant under an unchecked root does not
        /// count.
        /// </summary>
        public bool NodeIsChecked()
        {
            for (int i = 0; i < base.Nodes.Count; i++)
            {
                if (base.Nodes[i].Checked)
                {
                    return true;
                }
            }
            return false;
        }
        #region Selection methods
        /// <summary>
        /// With null, every top-level node and all its descendants are checked; otherwise only tn's
        /// descendants are, not tn itself. Colours are not recomputed, because these changes reach
        /// AfterCheck with action Unknown.
        /// </summary>
        public void SelectAll(TreeNode tn)
        {
            if ((tn == null))
            {
                for (int i = 0; i < this.Nodes.Count; i++)
                {
                    this.Nodes[i].Checked = true;
                    if ((this.Nodes[i].Nodes.Count > 0))
                    {
                        this.SelectAll(this.Nodes[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < tn.Nodes.Count; i++)
                {
                    tn.Nodes[i].Checked = true;
                    if ((tn.Nodes[i].Nodes.Count > 0))
                    {
                        this.SelectAll(tn.Nodes[i]);
                    }
                }
            }            

        }
        /// <summary>
        /// Clears check marks the same way SelectAll sets them, leaving background colours as they
        /// were.
        /// </summary>
        public void DeselectAll(TreeNode tn)
        {
            if ((tn == null))
            {
                for (int i = 0; i < this.Nodes.Count; i++)
                {
                    this.Nodes[i].Checked = false;
                    if ((this.Nodes[i].Nodes.Count > 0))
                    {
                        this.DeselectAll(this.Nodes[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < tn.Nodes.Count; i++)
                {
                    tn.Nodes[i].Checked = false;
                    if ((tn.Nodes[i].Nodes.Count > 0))
                    {
                        this.DeselectAll(tn.Nodes[i]);
                    }
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            
            this.SuspendLayout();
            //
            // HierarchicalTreeView
            //
            this.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.HierarchicalTreeView_AfterCheck);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
