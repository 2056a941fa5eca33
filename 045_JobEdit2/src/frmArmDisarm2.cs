/*
 * A modal dialog that finds the panel's first group typed "command" and fills a DataGridView with
 * its members through PDOSpreadManager. On OK it copies each tagged cell's value into that cell's
 * simple object instance and collects those instances. Callers build it with a panel, show it, and
 * read ArmDisarm after OK. Until then, ArmDisarm is an empty collection. Cancel closes through
 * DialogResult.Cancel without writing grid values, though a reset done in the constructor stays.
 */
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using JDOUI2;
using __UIWorkFlow;
using EDUIHelp;
using EDUIConfig;
using Validation2;
using PanelDefinition2;
using PDOUI2;

namespace JobEdit2 {
       /// <summary>
       /// Arm/disarm dialog of a new-model panel: the members of the panel's "command" group in a
       /// grid. OK writes the grid's values to the panel's objects; ArmDisarm then lists them.
       /// </summary>
       public class frmArmDisarm2 : Form {

       private Label lblNote;
       private Panel pnlArmDisarm;
       private Button btnOK;
       private Button btnCancel;
       private DataGridView m_Grid;
       /// <summary>
       /// Starts empty so ArmDisarm is never null, even if OK is never pressed.
       /// </summary>
       private CObjectInstances m_ArmDisarm = new CObjectInstances();

       #region Entry Points ==================================================================
       /// <summary>
       /// Skips InitializeComponent, so no controls exist on this instance.
       /// </summary>
       public frmArmDisarm2() {
       }

       /// <summary>
       /// Without a command group the grid stays empty and OK stays disabled. With resetAllValues
       /// the command objects are reset on the panel itself before they are shown.
       /// </summary>
       public frmArmDisarm2(IPanel panel, bool resetAllValues) {
              InitializeComponent();
              lblNote.Text = EDUIRes.ResourceStrings.LoadString("FRMARMDISARM_NOTE");

              CObjectGroup command = null;
              // The loop stops at the first group whose GroupType is exactly "command", so any
              // later one is ignored.
              foreach (CObjectGroup grp in panel.PanelDetails2.ObjectGroups) {
                     if (grp.GroupType == "command") {
                            command = grp;
                            break;
                     }
              }
              // Returning here leaves m_Grid null; disabling OK keeps btnOK_Click, which reads
              // m_Grid, from running.
              if (command == null) {
                     btnOK.Enabled = false;
                     return;
              }
              if (resetAllValues) {
                     foreach (CObjectInstance obj in command.Members)
                            obj.Reset();
              }
              m_Grid = new DataGridView();
              // The grid goes by ref, so the instance docked and added below is whatever the call
              // leaves in m_Grid.
              PDOSpreadManager.Spread_AddObjects(ref m_Grid, command.Members, null);
              m_Grid.Dock = DockStyle.Fill;
              pnlArmDisarm.Controls.Add(m_Grid);
       }
       #endregion

       /// <summary>
       /// The simple objects of the grid, holding the values chosen when OK was pressed.
       /// </summary>
       public CObjectInstances ArmDisarm {
              get { return m_ArmDisarm; }
       }

       private void InitializeComponent() {
              lblNote = new Label();
              pnlArmDisarm = new Panel();
              btnOK = new Button();
              btnCancel = new Button();
              SuspendLayout();
              lblNote.Location = new Point(8, 16);
              lblNote.Size = new Size(368, 32);
              pnlArmDisarm.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
              pnlArmDisarm.Location = new Point(8, 56);
              pnlArmDisarm.Size = new Size(368, 201);
              btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
              btnOK.Location = new Point(170, 267);
              btnOK.Size = new Size(88, 24);
              btnOK.Text = "OK";
              btnOK.Click += new System.EventHandler(btnOK_Click);
              btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
              btnCancel.DialogResult = DialogResult.Cancel;
              btnCancel.Location = new Point(282, 267);
              btnCancel.Size = new Size(80, 24);
              btnCancel.Text = "Cancel";
              CancelButton = btnCancel;
              ClientSize = new Size(386, 313);
              Controls.AddRange(new Control[] { lblNote, pnlArmDisarm, btnOK, btnCancel });
              FormBorderStyle = FormBorderStyle.FixedSingle;
              MaximizeBox = false;
              MinimizeBox = false;
              Name = "frmArmDisarm2";
              ShowInTaskbar = false;
              StartPosition = FormStartPosition.CenterParent;
              Text = "Arm Disarm";
              ResumeLayout(false);
       }

       private void btnOK_Click(object sender, System.EventArgs e) {
              // Commits a cell still in edit mode so its value is read below.
              m_Grid.EndEdit();
              m_ArmDisarm = new CObjectInstances();
              foreach (DataGridViewRow row in m_Grid.Rows) {
                     foreach (DataGridViewCell cell in row.Cells) {
                            CGridObject gridObject = cell.Tag as CGridObject;
                            // Skips untagged cells, objects that are not simple, and instances
                            // already taken, so each instance is written once, from its first cell
                            // in row order.
                            if (gridObject == null || gridObject.ObjectInstance == null || !gridObject.ObjectInstance.IsSimple || m_ArmDisarm.Contains(gridObject.ObjectInstance))
                                   continue;
                            gridObject.ObjectInstance.Value = CPDOCell.GetValue(cell);
                            m_ArmDisarm.Add(gridObject.ObjectInstance);
                     }
              }
              // Setting DialogResult closes the modal dialog and returns OK to ShowDialog.
              DialogResult = DialogResult.OK;
       }
   }
}
