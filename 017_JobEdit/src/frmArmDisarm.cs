/*
 * Shows a panel's "command" object group in one grid spread and hands the grid objects back to the
 * caller. The constructor searches the device's object groups for the first one whose type is
 * "command". It then builds a CGridObjects collection and a spread manager around it, and sets up
 * one spread from the group's members. It copies each simple object's panel value into its cell,
 * resetting the object first if asked. OK and Cancel only set DialogResult, and the caller then
 * reads the collection through ArmDisarm.
 */
using EDUIRes;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MelraRio;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using EDUIHelp;

namespace JobEdit
{
    [DesignerGenerated()]
    public class frmArmDisarm : Form
    {
        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If no command group was found, the constructor returned before creating these,
                // so both fields can be null here.
                if (m_GridObjects != null)
                {
                    m_GridObjects.Clear();
                }
                m_GridObjects = null;
                if (m_DeviceSpreads != null)
                {
                    for (int i = m_DeviceSpreads.Spreads.Count - 1; i >= 0; i -= 1)
                    {
                        m_DeviceSpreads.Spreads[0].Dispose();
                    }
                    m_DeviceSpreads.Clear();
                }
                m_DeviceSpreads = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private IPanel m_Panel;
        private PDOUI.CGridObjects m_GridObjects;
        private PDOUI.PDOSpreadManager m_DeviceSpreads;
        private Label _lblNote;
        /// <summary>
        /// After the search loop this is the first "command" group, or the last group enumerated if
        /// none matched, which is why the type is checked again afterwards.
        /// </summary>
        private IObjectGroup m_ObjGroup;
        internal virtual Label lblNote
        {
            get
            {
                return _lblNote;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblNote = value;
            }
        }

        /// <summary>
        /// When resetAllValues is true, each simple object is reset on the panel before its value
        /// is copied, so the grid shows the reset values.
        /// </summary>
        public frmArmDisarm(IPanel panel, bool resetAllValues)
        {
            m_Panel = panel;
            InitializeComponent();

            this.lblNote.Text = ResourceStrings.LoadString("FRMARMDISARM_NOTE");

            // The object groups are reached through the IDevice view of the panel, and a panel
            // that is not an IDevice makes this cast throw.
            IDevice device = (IDevice)panel;

            foreach (IObjectGroup grp in device.Details.ObjectGroups)
            {
                m_ObjGroup = grp;
                // The false argument makes this a binary, case-sensitive comparison, so a type of
                // "Command" does not match.
                if (Operators.CompareString(m_ObjGroup.GroupType, "command", false) == 0)
                {
                    break;
                }
            }

            // Null covers a device with no groups at all, and the type test covers groups where
            // none is "command".
            if (m_ObjGroup == null || Operators.CompareString(m_ObjGroup.GroupType, "command", false) != 0)
            {
                // The grid is never built on this path, so m_GridObjects stays null and ArmDisarm
                // returns null.
                this.btnOK.Enabled = false;
                return;
            }

            // Populate the display grid.
            m_GridObjects = new PDOUI.CGridObjects();
            m_DeviceSpreads = new PDOUI.PDOSpreadManager(m_GridObjects);
            string NewSpreadID = m_DeviceSpreads.AddNewSpread();
            PDOUI.CGridObject GridObject = new PDOUI.CGridObject(new PDOUI.CGridLocation(NewSpreadID), m_ObjGroup);
            m_GridObjects.Add(GridObject);
            PDOUI.CGridLocation location = new PDOUI.CGridLocation(NewSpreadID);
            DataGridViewSpread spread = m_DeviceSpreads.Spreads[NewSpreadID];
            // The manager was built around m_GridObjects, and the loop below reads non-group
            // entries and their editor locations from that collection after this call.
            m_DeviceSpreads.Spread_InitializeWithObjects(ref spread, location, m_ObjGroup.Members);
            foreach (PDOUI.CGridObject obj in m_GridObjects)
            {
                GridObject = obj;
                // Only simple, non-group entries that have an object instance get a value, and
                // every other entry keeps whatever the initialization gave it.
                if (!GridObject.IsGroup && GridObject.ObjectInstance != null && GridObject.ObjectInstance.IsSimple)
                {
                    // The live value is looked up on the panel by the entry's full object ID.
                    var simpleObj = panel.PanelDetails[GridObject.ObjectInstance.FullObjectID];
                    // The cell is found by grid ID, then sheet, then column and row, all taken
                    // from the entry's editor location.
                    var cell = m_DeviceSpreads.Spreads[GridObject.EditorLocation.GridID].Sheets[GridObject.EditorLocation.SheetID][GridObject.EditorLocation.ColID, GridObject.EditorLocation.RowID];
                    // The value is written only when both the cell and the panel object were
                    // found.
                    if (cell != null & simpleObj != null)
                    {
                        if (resetAllValues)
                            simpleObj.Reset();
                        m_DeviceSpreads.PDOCell.SetValue(cell, simpleObj.Value);
                    }
                }
            }
            this.pnlArmDisarm.Controls.Add(m_DeviceSpreads.Spreads[NewSpreadID]);
            // The panel is anchored on all four sides, so filling it makes the grid resize with
            // the form.
            m_DeviceSpreads.Spreads[NewSpreadID].Dock = DockStyle.Fill;
            m_DeviceSpreads.Spreads[NewSpreadID].Refresh();
            this.pnlArmDisarm.Refresh();
        }

        // Required by the Windows Form Designer
        private IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private Button _btnOK;

        internal virtual Button btnOK
        {
            get
            {
                return _btnOK;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnOK != null)
                {
                    _btnOK.Click -= btnOK_Click;
                }

                _btnOK = value;
                if (_btnOK != null)
                {
                    _btnOK.Click += btnOK_Click;
                }
            }
        }

        private Button _btnCancel;

        internal virtual Button btnCancel
        {
            get
            {
                return _btnCancel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCancel != null)
                {
                    _btnCancel.Click -= btnCancel_Click;
                }

                _btnCancel = value;
                if (_btnCancel != null)
                {
                    _btnCancel.Click += btnCancel_Click;
                }
            }
        }

        private Panel _pnlArmDisarm;

        internal virtual Panel pnlArmDisarm
        {
            get
            {
                return _pnlArmDisarm;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pnlArmDisarm = value;
            }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlArmDisarm = new System.Windows.Forms.Panel();
            this.lblNote = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //btnOK
            //
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.FlatStyle = FlatStyle.System;
            this.btnOK.Location = new Point(170, 267);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(88, 24);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            //
            //btnCancel
            //
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Location = new Point(282, 267);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 24);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            //
            //pnlArmDisarm
            //
            this.pnlArmDisarm.Anchor = ((AnchorStyles)((AnchorStyles.Top | (AnchorStyles.Bottom | (AnchorStyles.Left | AnchorStyles.Right)))));
            this.pnlArmDisarm.Location = new Point(8, 56);
            this.pnlArmDisarm.Name = "pnlArmDisarm";
            this.pnlArmDisarm.Size = new Size(368, 201);
            this.pnlArmDisarm.TabIndex = 4;
            //
            //lblNote
            //
            this.lblNote.Location = new Point(8, 16);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new Size(368, 32);
            this.lblNote.TabIndex = 5;
            this.lblNote.Text = "Note: Opening or Closing reports can cause problems when arming/disarming remotely.";
            //
            //frmArmDisarm
            //
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(386, 313);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.pnlArmDisarm);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmArmDisarm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Arm Disarm";
            this.ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a form shown with ShowDialog and reports the choice to
            // the caller.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Returns the values for the Arm Disarm Grid
        /// </summary>
        public PDOUI.CGridObjects ArmDisarm()
        {
            // Returns the form's own collection, built in the constructor, or null when no command
            // group was found.
            return m_GridObjects;
        }
    }
}
