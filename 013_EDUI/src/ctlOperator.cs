using EDUIHelp;
using EDUIWorkflowInterfaces;
using System;
using __UIError;
using System.Windows.Forms;
using EDUIConfig;
using CommonTools.Collections;
using System.ComponentModel;
using System.Drawing;
using __UIWorkFlow;
 
namespace EDUI {
public partial class ctlOperator : UserControl {
    HelpManager objUIHelp = new HelpManager();


    protected IPanelAccountWorkflow m_Workflow;
    protected COperator m_Operator;

    public ctlOperator(IPanelAccountWorkflow workflow) {
        // These handlers are attached before InitializeComponent, so Resize can fire while the
        // panels are still being created. The null check in ctlOperator_Resize covers that.
        Resize += ctlOperator_Resize;
        Disposed += ctlOperator_Disposed;
        Load += ctlOperator_Load;

        InitializeComponent();
        // Keeps the toolbar 16 pixels from the right edge of the bottom panel. With the designer
        // sizes, 928 - 177 - 16 = 735, which is the designer location. The Top|Right anchor then
        // holds that gap as the control resizes.
        ToolStrip2.Location = new Point(pnlBottom.Width - ToolStrip2.Width - 16, 0);
        m_Workflow = workflow;

        // Captions come from the workflow string table and replace the designer text. Some keys
        // are shared, such as "2502" for both New buttons, so changing one entry changes both.
        fraOperators.Text = m_Workflow.LoadString("2500");
        fraGroups.Text = m_Workflow.LoadString("2501");
        btnNewOperator.Text = m_Workflow.LoadString("2502");
        btnNewGroup.Text = m_Workflow.LoadString("2502");
        btnEditOperator.Text = m_Workflow.LoadString("2503");
        btnEditGroup.Text = m_Workflow.LoadString("2503");
        btnDeleteOperator.Text = m_Workflow.LoadString("2504");
        btnDeleteGroup.Text = m_Workflow.LoadString("2504");
        btnAssignMembers.Text = m_Workflow.LoadString("2572");
        tsbClose.Text = m_Workflow.LoadString("625");
        tsbHelp.Text = m_Workflow.LoadString("626");
        tsbRefresh.Text = m_Workflow.LoadString("OPERATOR_REFRESH");

        ttOperator.SetToolTip(btnEditGroup, m_Workflow.LoadString("2543"));
        ttOperator.SetToolTip(btnDeleteOperator, m_Workflow.LoadString("2545"));
        ttOperator.SetToolTip(btnDeleteGroup, m_Workflow.LoadString("2546"));
        ttOperator.SetToolTip(btnEditOperator, m_Workflow.LoadString("2547"));
        ttOperator.SetToolTip(btnEditGroup, m_Workflow.LoadString("2548"));
        ttOperator.SetToolTip(btnNewOperator, m_Workflow.LoadString("2549"));
        ttOperator.SetToolTip(btnNewGroup, m_Workflow.LoadString("2550"));

        mnuToolStripMenuItemDeleteGrp.Text = m_Workflow.LoadString("2504");
        mnuToolStripMenuItemEditgrp.Text = m_Workflow.LoadString("2503");
        mnuToolStripMenuItemDelete.Text = m_Workflow.LoadString("2504");
        mnuToolStripMenuItemEdit.Text = m_Workflow.LoadString("2503");
        mnuToolStripMenuItemAssgnMembers.Text = m_Workflow.LoadString("2572");

        // Every action starts disabled and is switched on only by the rights below. A user with
        // neither right gets a read-only view.
        btnAssignMembers.Enabled = false;
        btnDeleteGroup.Enabled = false;
        btnDeleteOperator.Enabled = false;
        btnEditGroup.Enabled = false;
        btnEditOperator.Enabled = false;
        btnNewGroup.Enabled = false;
        btnNewOperator.Enabled = false;
        // "1" = operator administration right
        if (m_Workflow.GetLoginOperator().UserRights.Contains("1")) {
            btnAssignMembers.Enabled = true;
            btnDeleteGroup.Enabled = true;
            btnDeleteOperator.Enabled = true;
            btnEditGroup.Enabled = true;
            btnEditOperator.Enabled = true;
            btnNewGroup.Enabled = true;
            btnNewOperator.Enabled = true;
        // "11" = right to modify own operator record
        } else if(m_Workflow.GetLoginOperator().UserRights.Contains("11")) {
            // Right "11" enables Edit only. btnEditOperator_Click still refuses any record but the
            // user's own unless right "1" is present, so this user can change only their own
            // record.
            btnEditOperator.Enabled = true;
        }
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// CloseControl is raised only when a handler is attached. With no subscriber, the Close button
    /// does nothing.
    /// </summary>
    public event CloseControlEventHandler CloseControl;


    
    /// <summary>
    /// Sets the captions and grid colours and fills the operator and group grids
    /// </summary>
    /// <param name="sender">Object that recognized the event</param>
    /// <param name="e">Event arguments</param>
    private void ctlOperator_Load(object sender, EventArgs e) {
        // A fresh COperator is created on every Load, not in the constructor.
        m_Operator = new COperator();

        //Set Caption Text
        SetCaptionText();

        //Set grid back ground

        SetGridColor();

        //Reads the data form the database and builds the user interface
        PopulateOperators();

        //Reads the data from the database and builds the user interface
        PopulateUserGroups();

    } //End of Load

    /// <summary>
    /// Sets the Caption text of the controls
    /// </summary>
    private void SetCaptionText() {
        dgvOperators.Columns[0].HeaderText = m_Workflow.LoadString("2552");
        dgvOperators.Columns[1].HeaderText = m_Workflow.LoadString("2551");
        dgvOperators.Columns[2].HeaderText = m_Workflow.LoadString("2553");
        dgvGroups.Columns[0].HeaderText = m_Workflow.LoadString("2559");
        dgvGroups.Columns[1].HeaderText = m_Workflow.LoadString("2553");
    } //End of SetCaptionText 

    private void SetGridColor() {
        DataGridViewCellStyle style = new DataGridViewCellStyle();
        // GridColor is read as an ARGB integer and replaces the designer's LightBlue. One style
        // object is shared by both grids, so a change to it affects both.
        style.BackColor = Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
        dgvOperators.AlternatingRowsDefaultCellStyle = style;
        dgvGroups.AlternatingRowsDefaultCellStyle = style;
    }

    /// <summary>
    ///  Clean up the operator control
    /// </summary>
    /// <param name="sender">Object that recognized the event</param>
    /// <param name="e">Event arguments</param>
    private void ctlOperator_Disposed(object sender, EventArgs e) {
        // The handler is detached only when this control is disposed. Until then, the module-level
        // reference keeps delivering CloseControl to OperatorMod.
        RemoveAllEventHandlers();

    }

    /// <summary>
    /// Removes the event handlers attached to the module level controls.
    /// </summary>
    private void RemoveAllEventHandlers() {
        //events for modMain.g_ctlOperator
        modMain.g_ctlOperator.CloseControl -= new CloseControlEventHandler(OperatorMod.ctlOperatorEvents);
    }

    
    /// <summary>
    /// Populates the Database Operator in to the spread.
    /// </summary>
    private void PopulateOperators() {
        IOperator objLoginOperator = null;
        int lngIndex = 0;

        // Clearing first drops all rows from the previous fill, including the current selection.
        dgvOperators.Rows.Clear();

        // All rows are created up front so the loop can fill them by position. Row order follows
        // the enumeration order of the workflow's list.
        dgvOperators.RowCount = m_Workflow.Operators.Count;
        if (m_Workflow.Operators != null) {
            foreach (IOperator objLoginOperator_loopVariable in m_Workflow.Operators) {
                objLoginOperator = objLoginOperator_loopVariable;
                DataGridViewRow row = dgvOperators.Rows[lngIndex];

                // Tag holds the operator object itself. The edit and delete handlers read the
                // selection back from Tag, so the cells are for display only.
                row.Tag = objLoginOperator;
                row.Cells[0].Value = objLoginOperator.OperatorName;
                row.Cells[1].Value = objLoginOperator.UserName;
                row.Cells[2].Value = objLoginOperator.Description;

                lngIndex++;

            } //End for
        } //End if
    } //End of PopulateOperators()

    
    //Description :Populates the User Group in the spread  
    //Parameter   :None
    //Return Value:None
    private void PopulateUserGroups() {
        IUserGroup objUserGroup = null;
        int lngIndex = 0;

        dgvGroups.Rows.Clear();

        dgvGroups.RowCount = m_Workflow.UserGroups.Count;
        if (m_Workflow.UserGroups != null) {
            foreach (IUserGroup objUserGroup_loopVariable in m_Workflow.UserGroups) {
                objUserGroup = objUserGroup_loopVariable;
                DataGridViewRow row = dgvGroups.Rows[lngIndex];

                // Tag carries the group object for the edit, delete and assign handlers. Group IDs
                // are checked through it.
                row.Tag = objUserGroup;
                row.Cells[0].Value = objUserGroup.Name;
                row.Cells[1].Value = objUserGroup.Description;

                lngIndex++;

            } //End for
        } //End if
    } //End of PopulateUserGroups

    //Description :Brings up the dialog to allow creation of a new operator
    //Parameter   :None
    //Return Value:None
    private void btnNewOperator_Click(object sender, EventArgs e) {
        IOperator objOperator = null;

        if ( btnNewOperator.Enabled ) {
            objOperator = new COperator();
            objOperator.ChangePassword = true;
            objOperator.Active = true;

            EDUI.frmUserProperties frmProperties = null;
            frmProperties = new frmUserProperties(ref objOperator, ref m_Workflow);
            // The dialog reopens with the same object after a failed save, so the values entered
            // are kept. The loop ends only on cancel or a successful save. A result above zero
            // counts as success.
            while(true) {
                if (frmProperties.ShowDialog(this) != DialogResult.OK) {
                    break;
                }
                if (m_Workflow.AddOperator(objOperator) > 0) {
                    PopulateOperators();
                    break;
                }
                MessageBox.Show(m_Workflow.LoadString("2532"), m_Workflow.LoadString("2533"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            } //End while

            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // once the loop is done.
            frmProperties.Close();
            frmProperties.Dispose();
            frmProperties = null;
        } //End if
    } //End of btnNewOperator_Click

    
    //Description :Closes the Control
    //Parameter   :None
    //Return Value:None
    private void btnClose_Click(object sender, EventArgs e) {
        if (CloseControl != null) {
            CloseControl(sender, "Close");
        }

    } //End of btnClose_Click

    
    //Description :Brings up the dialog to allow modification of an operator
    //Parameter   :None
    //Return Value:None
    private void btnEditOperator_Click(object sender, EventArgs e) {
        IOperator objOperator = null;

        if (dgvOperators.SelectedRows.Count == 0) {
            MessageBox.Show(m_Workflow.LoadString("FRMOPERATOR_SELECT"), m_Workflow.LoadString("2547"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        } //End of if

        objOperator = (IOperator)dgvOperators.SelectedRows[0].Tag;
        
        // Without right "1", only the logged-in operator's own record can be edited. The IDs are
        // compared rather than the names.
        if (m_Workflow.GetLoginOperator().ID != objOperator.ID &&!m_Workflow.GetLoginOperator().UserRights.Contains("1")) {
            MessageBox.Show(m_Workflow.LoadString("2514"), m_Workflow.LoadString("2535"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;

        } //End of if

        EDUI.frmUserProperties frmProperties = null;

        frmProperties = new frmUserProperties(ref objOperator, ref m_Workflow);
        while(true)
        {
            if (frmProperties.ShowDialog(this) != DialogResult.OK)
            {
                break;
            }
            if ( m_Workflow.ChangeOperator(objOperator) )
            {
                PopulateOperators();
                break;
            }
            MessageBox.Show(m_Workflow.LoadString("2534"), m_Workflow.LoadString("2535"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        } //End while

        frmProperties.Close();
        frmProperties.Dispose();
        frmProperties = null;
    } //End of btnEditOperator_Click

    
    //Description :Deletes the operator
    //Parameter   :None
    //Return Value:None
    private void btnDeleteOperator_Click(object sender, EventArgs e) {
        IOperator objOperator = null;

        if (dgvOperators.SelectedRows.Count == 0) {
            MessageBox.Show(m_Workflow.LoadString("2519"), m_Workflow.LoadString("2535"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        } //End if

        objOperator = (IOperator)dgvOperators.SelectedRows[0].Tag;

        // Deleting the logged-in operator is refused before any confirmation. This holds even for
        // users with right "1".
        if (objOperator.ID == m_Workflow.GetLoginOperator().ID) {
            MessageBox.Show(m_Workflow.LoadString("2506"), m_Workflow.LoadString("2506"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        } //End of if

        // Button2 (No) is the default, so pressing Enter on the prompt never deletes.
        if (MessageBox.Show(m_Workflow.LoadString("2507") + " '" + objOperator.UserName + "' ?", m_Workflow.LoadString("2508"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
            if ( m_Workflow.DeleteOperator(objOperator.ID) ) {
                PopulateOperators();
            } else {
                MessageBox.Show(m_Workflow.LoadString("2509"), m_Workflow.LoadString("2509"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            } //End if
        } //End if
    } //End of btnDeleteOperator_Click

    
    //Description :Brings up the dialog to allow modification of a user group
    //Parameter   :None
    //Return Value:None
    private void btnEditGroup_Click(object sender, EventArgs e) {
        IUserGroup objUserGroup = null;

        if (dgvGroups.SelectedRows.Count == 0) {
            MessageBox.Show(m_Workflow.LoadString("FRMGROUP_SELECT"), m_Workflow.LoadString("FRMGROUP_OPERATOR"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        } //End of if

        objUserGroup = (IUserGroup)dgvGroups.SelectedRows[0].Tag;

        frmGroupProperties frmProperties = null;
        frmProperties = new frmGroupProperties(ref objUserGroup, ref m_Workflow);
        while(true) {
            if (DialogResult.OK != frmProperties.ShowDialog(this)) {
                break;
            }
            if ( m_Workflow.ChangeUserGroup(objUserGroup) ) {
                PopulateUserGroups();
                break;
            }
            MessageBox.Show(m_Workflow.LoadString("2542"), m_Workflow.LoadString("2538"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        } //End of while

        frmProperties.Close();
        frmProperties.Dispose();
        frmProperties = null;
    } //End of btnEditGroup_Click

    
    //Description :Brings up the dialog to allow creation of a new user group
    //Parameter   :None
    //Return Value:None
    private void btnNewGroup_Click(object sender, EventArgs e) {
        IUserGroup objUserGroup = null;

        objUserGroup = new CUserGroup();

        frmGroupProperties frmProperties = null;
        frmProperties = new frmGroupProperties(ref objUserGroup, ref m_Workflow);
        while(true) {
            if (frmProperties.ShowDialog(this) !=DialogResult.OK) {
                break;
            }
            if ( m_Workflow.AddUserGroup(objUserGroup) > 0) {
                PopulateUserGroups();
                break;
            }
            MessageBox.Show(m_Workflow.LoadString("2540"), m_Workflow.LoadString("2541"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        } //End of while

        frmProperties.Close();
        frmProperties.Dispose();
        frmProperties = null;
    } //End of btnNewGroup_Click

    
    //Description :Brings up the dialog to allow assignment of a group member
    //Parameter   :None
    //Return Value:None
    private void btnAssignMembers_Click(object sender, EventArgs e) {
        IUserGroup objUserGroup = null;

        if (dgvGroups.SelectedRows.Count == 0) {
            MessageBox.Show(m_Workflow.LoadString("FRMGROUP_SELECTGROUP"), m_Workflow.LoadString("2542"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        } //End of if

        objUserGroup = (IUserGroup)dgvGroups.SelectedRows[0].Tag;

        EDUI.frmGroupMembers frmMembers = null;
        frmMembers = new frmGroupMembers(ref objUserGroup, ref m_Workflow);
        // Unlike the edit and new loops, a failed save after Assign Members shows the error once
        // and does not reopen the dialog.
        if (frmMembers.ShowDialog(this) == DialogResult.OK) {
            if (! m_Workflow.ChangeUserGroup(objUserGroup)) {
                MessageBox.Show(m_Workflow.LoadString("2542"), m_Workflow.LoadString("2542"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                PopulateUserGroups();
            }
        } //End if
    } //End of btnAssignMembers_Click

    
    //Description :Deletes the user group
    //Parameter   :None
    //Return Value:None
    private void btnDeleteGroup_Click(object sender, EventArgs e) {
        IUserGroup objUserGroup = null;

        if (dgvGroups.SelectedRows.Count == 0) {
            MessageBox.Show(m_Workflow.LoadString("2519"), m_Workflow.LoadString("2548"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        } else {
            objUserGroup = (IUserGroup)dgvGroups.SelectedRows[0].Tag;

            // The three built-in groups are rejected before the confirmation prompt. Every other
            // group ID goes to the confirm-and-delete path.
            switch (objUserGroup.ID) {
                case eUserGroup.Administrators:
                case eUserGroup.Everyone:
                case eUserGroup.Users:
                    MessageBox.Show(m_Workflow.LoadString("2510"), m_Workflow.LoadString("2512"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                default:
                    if (MessageBox.Show(m_Workflow.LoadString("2511") + "\r\n" + m_Workflow.LoadString("2512") + " '" + objUserGroup.Name + "' ?", m_Workflow.LoadString("2512"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                        if (m_Workflow.DeleteUserGroup(objUserGroup.ID)) {
                            PopulateUserGroups();
                        } else {
                            MessageBox.Show(m_Workflow.LoadString("2509"), m_Workflow.LoadString("2509"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        } //End if
                    } //End if
                    break;
            } //End of Select
        } //End if
    } //End of btnDeleteGroup_Click

    private void ctlOperator_Resize(object sender, EventArgs e) {
		if ( pnlTop != null & pnlMiddle != null ) {
		    // Each panel gets half the height above the bottom panel. With the designer size, 480
		    // - 72 = 408, so each gets 204 and together they fill the space. An odd height leaves
		    // one pixel unused because of integer division.
		    pnlTop.Height = pnlBottom.Top/2;
		    pnlMiddle.Height = pnlBottom.Top/2;
		}
	} 


    //Description :Display context sensitive help
    //Parameter   :None
    //Return Value:None
    private void btnHelp_Click(object sender, EventArgs e) {
        ShowHTMLHelp(this, "UI_Setup_Operators.htm");
    } //End of btnHelp_Click


    
    //HTMLHelp******


    //Description :Opens the help file at the given topic
    //Parameter   :Control - The control the help is shown for
    //            :HelpID - The Topic name you wish to call exactly as it appears in the index.
    //Return Value:None
    public void ShowHTMLHelp(Control Control, string HelpID) {
        try {
            // A help-viewer failure is reported through CError rather than thrown back to the key
            // or click handler.
            Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);

        } catch (Exception excep) {
            new CError().DisplayMessageOnly(excep, ErrorStatus.ucLogError, ErrorSkip.ucUserSkip, DisplayButtons.ucOkOnly, MessageBoxType.ucOperational, DefaultButton.ducSecond, MessageAlignment.ualignCentre);
        }
    } //End of ShowHTMLHelp


    //Description :Opens the window with double clicked item
    //            :if the user has the privilege to edit it
    //Parameter   :DataGridViewCellEventArgs e
    //Return Value:none
    private void dgvOperators_DoubleClick(object sender, DataGridViewCellEventArgs e) {
        // A RowIndex of -1 means the header was double-clicked, which opens nothing.
        if (e.RowIndex < 0) {
            return;
        }
        // A double-click follows the Edit button's enabled state, so it grants nothing the button
        // does not.
        if (btnEditOperator.Enabled) {
            btnEditOperator_Click(sender, e);
        }
    } //End of dgvOperators_DoubleClick

    
    //Description :Opens the window with double clicked item
    //            :if the user has the privilege to edit it
    //Parameter   :DataGridViewCellEventArgs e
    //Return Value:none
    private void dgvGroups_DoubleClick(object sender, DataGridViewCellEventArgs e) {
        if (e.RowIndex < 0) {
            return;
        }
        // Group double-click obeys the same rule through the group Edit button.
        if (btnEditGroup.Enabled) {
            btnEditGroup_Click(sender, e);
        }
    } //End of dgvGroups_DoubleClick

    
    //Description :Refreshes when F5 key is pressed
    //            :Help Option when F1 key is pressed
    //Parameter   :KeyEventArgs e
    //Return Value:none   
    private void dgvOperators_KeyDown(object sender, KeyEventArgs e) {
        //Refresh on F5, help on F1
        if (e.KeyCode == Keys.F5) {
            tsbRefresh_Click(sender, e);
        } else if (e.KeyCode == Keys.F1) {
            tsbHelp_Click(sender, e);
        } //End if
    } //End of dgvOperators_KeyDown

    
    //Description :Deletes a line when Delete key is pressed
    //Parameter   :none
    //Return Value:none       
    private void dgvOperators_KeyUp(object sender, KeyEventArgs e) {

        if (e.KeyCode == Keys.Delete) {
            // The Delete key acts only when the Delete button is enabled. The delete handler still
            // applies its own selection and self-delete checks.
            if (btnDeleteOperator.Enabled) {
                btnDeleteOperator_Click(sender, e);
            }
        } //End if
    } //End of dgvOperators_KeyUp

    
    //Description :Deletes a line when Delete key is pressed
    //Parameter   :none
    //Return Value:none       
    private void dgvGroups_KeyUp(object sender, KeyEventArgs e) {
        if (e.KeyCode == Keys.Delete) {
            if (btnDeleteGroup.Enabled) {
                btnDeleteGroup_Click(sender, e);
            }
        } //End if
    } //End of dgvGroups_KeyUp


    //Description :Context-sensitive popup delete operator
    //Parameter   :none
    //Return Value:none       
    private void mnuToolStripMenuItemDelete_Click(object sender, EventArgs e) {
        // The delete handler does not use its sender or event arguments, so passing null is
        // harmless.
        btnDeleteOperator_Click(null, null);
    }  //End of mnuToolStripMenuItemDelete_Click

    
    //Description :Context-sensitive popup edit operator
    //Parameter   :none
    //Return Value:none 
    private void mnuToolStripMenuItemEdit_Click(object sender, EventArgs e) {
        btnEditOperator_Click(null, null);
    }  //End of mnuToolStripMenuItemEdit_Click

    
    //Description :Context-sensitive popup edit group
    //Parameter   :none
    //Return Value:none   
    private void mnuToolStripMenuItemEditgrp_Click(object sender, EventArgs e) {
        btnEditGroup_Click(null, null);
    }  //End of mnuToolStripMenuItemEditgrp_Click

    
    //Description :Context-sensitive popup delete group
    //Parameter   :none
    //Return Value:none   
    private void mnuToolStripMenuItemDeleteGrp_Click(object sender, EventArgs e) {
        btnDeleteGroup_Click(null, null);
    }  //End of mnuToolStripMenuItemDeleteGrp_Click

    
    //Description :Context-sensitive popup assign group members
    //Parameter   :none
    //Return Value:none   
    private void mnuToolStripMenuItemAssgnMembers_Click(object sender, EventArgs e) {
        btnAssignMembers_Click(null, null);
    }  //End of mnuToolStripMenuItemAssgnMembers_Click

    
    //Description :Enables the context menu items like the matching buttons
    //Parameter   :none
    //Return Value:none     
    private void mnuContextMenuStripOperator_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
        // The menu items copy the buttons' state each time the menu opens, so the context menu
        // allows no more than the buttons do.
        mnuToolStripMenuItemEdit.Enabled = btnEditOperator.Enabled;
        mnuToolStripMenuItemDelete.Enabled = btnDeleteOperator.Enabled;
    }  //End of mnuContextMenuStripOperator_Opening

    
    //Description :Enables the context menu items like the matching buttons
    //Parameter   :none
    //Return Value:none   
    private void mnuContextMenuStripGroups_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
        mnuToolStripMenuItemEditgrp.Enabled = btnEditGroup.Enabled;
        mnuToolStripMenuItemDeleteGrp.Enabled = btnDeleteGroup.Enabled;
        mnuToolStripMenuItemAssgnMembers.Enabled = btnAssignMembers.Enabled;
    }  //End of mnuContextMenuStripGroups_Opening

    //Description :To refresh the form
    //Parameter   :none
    //Return Value:none
    private void tsbRefresh_Click(object sender, EventArgs e) {
        // Refresh re-reads both lists from the workflow. Any selection in either grid is lost.
        PopulateOperators();
        PopulateUserGroups();
    }  //End of tsbRefresh_Click

    
    //Description :To close the form
    //Parameter   :none
    //Return Value:none
    private void tsbClose_Click(object sender, EventArgs e) {
        // calls the close current control event
        if ( CloseControl != null ) {
            // The string "Close" is the only argument this control ever sends with CloseControl.
            CloseControl(sender, "Close");
        }
    }  //End of tsbClose_Click

    
    //Description :To provide help
    //Parameter   :none
    //Return Value:none
    private void tsbHelp_Click(object sender, EventArgs e) {
        // The topic comes from the toolbar button's Tag, which is set in the designer. Tag must be
        // non-null here because this call is outside the try in ShowHTMLHelp.
        ShowHTMLHelp(this, tsbHelp.Tag.ToString());
    }  //End of tsbHelp_Click

    public delegate void CloseControlEventHandler(object sender, string e);
}
}
