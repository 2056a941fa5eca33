/*
 * Shows a read-only, three-column grid listing the panel's simple object instances whose values
 * have changed: name, saved value and new value. When the form loads, it sets localized captions,
 * applies the configured alternating row colour and then fills the rows. The panel's own
 * descendants go through the PanelDefinition2 model when PanelDetails2 is present, and through the
 * older PanelDefinition model otherwise. Each sub-device's descendants are then added as well.
 * Each ShowChangedObjectInstances overload decides whether an instance's value really differs and
 * how to render it, using checkbox cells for booleans. Any failure while filling is logged through
 * the CError object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using EDUIWorkflowInterfaces;
using __UIError;
using Microsoft.VisualBasic;

namespace EDUI
{
    // Contains the list of changed item descriptions and values
    public class frmChanging : Form
    {

        /// <summary>
        /// Set by the constructor and read only when the Load event runs FillChanges. A null panel
        /// reaches m_Panel.PanelDetails there and ends up in that method's catch block.
        /// </summary>
        private IPanel m_Panel;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Button cmdOK;
        internal System.Windows.Forms.DataGridView dgvChanges;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column3;

        // Construct the form and pass the panel
        public frmChanging(IPanel panel)
        {
            InitializeComponent();
            // Replaces the designer's Segoe UI font with the system message-box font.
            this.Font = System.Drawing.SystemFonts.MessageBoxFont;
            // Gives the first column the width left over after the two value columns and room for
            // two scroll bars. With the designer's 728-pixel grid, two 150-pixel columns and a
            // 17-pixel scroll bar, this is 728 - 150 - 150 - 34 = 394. It must run after
            // InitializeComponent, because the columns are created there.
            dgvChanges.Columns[0].Width = dgvChanges.Width - dgvChanges.Columns[1].Width - dgvChanges.Columns[2].Width - Convert.ToInt32(SystemInformation.VerticalScrollBarWidth) * 2;
            m_Panel = panel;
        }

        // Field contains Err object funcitonality
        protected CError m_ErrorObject = new CError();

        /// <summary>
        /// Disposes the component container only on an explicit Dispose, not during finalization,
        /// then lets the base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The LemonChiffon alternating style and the header texts set here are
        /// replaced at load time by SetGridColor and SetCaptionText. This method also wires the
        /// Load, Click and DataError handlers.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.cmdOK = new System.Windows.Forms.Button();
            this.dgvChanges = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvChanges)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOK.Location = new System.Drawing.Point(640, 312);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(96, 24);
            this.cmdOK.TabIndex = 2;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // dgvChanges
            // 
            this.dgvChanges.AllowUserToAddRows = false;
            this.dgvChanges.AllowUserToDeleteRows = false;
            this.dgvChanges.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LemonChiffon;
            this.dgvChanges.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvChanges.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvChanges.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvChanges.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            this.dgvChanges.Location = new System.Drawing.Point(8, 8);
            this.dgvChanges.Name = "dgvChanges";
            this.dgvChanges.ReadOnly = true;
            this.dgvChanges.RowHeadersVisible = false;
            this.dgvChanges.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvChanges.Size = new System.Drawing.Size(728, 296);
            this.dgvChanges.TabIndex = 8;
            this.dgvChanges.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvChanges_DataError);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Changes";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 450;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Saved Value";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 150;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "New Value";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 150;
            // 
            // frmChanging
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(744, 342);
            this.Controls.Add(this.dgvChanges);
            this.Controls.Add(this.cmdOK);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.Name = "frmChanging";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmChanging_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvChanges)).EndInit();
            this.ResumeLayout(false);
        }

        // Load the captions and fill the list box
        private void frmChanging_Load(object sender, System.EventArgs e)
        {
            // Captions and colour are applied before the rows are added, so the grid is complete
            // before it is first seen.
            SetCaptionText();
            SetGridColor();
            FillChanges();
        }

        private void SetCaptionText()
        {
            // Every visible caption comes from the resource strings, overriding the designer text.
            cmdOK.Text = EDUIRes.ResourceStrings.LoadString("FRMCHANGING_OK");
            dgvChanges.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMCHANGING_CHANGES");
            dgvChanges.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMCHANGING_SAVEDVAL");
            dgvChanges.Columns[2].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMCHANGING_NEWVAL");
            this.Text = EDUIRes.ResourceStrings.LoadString("FRMCHANGING_CHANSUMM");
        }

        private void SetGridColor()
        {
            System.Windows.Forms.DataGridViewCellStyle style = new System.Windows.Forms.DataGridViewCellStyle();
            // GridColor is treated as a packed ARGB integer.
            style.BackColor = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);
            dgvChanges.AlternatingRowsDefaultCellStyle = style;
        }

        // Fill the changed object list
        private void FillChanges()
        {
            try
            {
                // Clears the grid so the rows always reflect this fill alone.
                dgvChanges.Rows.Clear();

                // The panel's own descendants use the second model only when IsPDO2 finds
                // PanelDetails2, and the older PanelDetails otherwise.
                if (IsPDO2(m_Panel))
                {
                    ShowChangedObjectInstances(m_Panel.PanelDetails2.SimpleDescendents);
                }
                else
                {
                    ShowChangedObjectInstances(m_Panel.PanelDetails.SimpleDescendents);
                }

                // Sub-device rows are appended after the panel's rows. A null device or a device
                // without Details is skipped rather than failing the whole fill.
                foreach (IDevice aDevice in m_Panel.SubDevices)
                {
                    if (aDevice != null && aDevice.Details != null)
                    {
                        ShowChangedObjectInstances(aDevice.Details.SimpleDescendents);
                    }
                }
            }
            catch (System.Exception exc)
            {
                // Any exception stops the fill at that point and keeps the rows already added. The
                // error is logged as an aborted user operation with an OK button, centred on the
                // window.
                m_ErrorObject.AddErrorToEventLog("NOT REQUIRED", "FillChanges", exc,
                    ErrorStatus.UserOperationAborted,
                    ErrorSkip.SkipNone,
                    DisplayButtons.DisplayOk,
                    MessageBoxType.MBStation,
                    DefaultButton.Button1,
                    MessageAlignment.AlignWindowCenter);
            }
        }

        /// <summary>
        /// Returns true only when the panel and its Type are both non-null and PanelDetails2
        /// exists, so a null panel counts as the older model.
        /// </summary>
        public bool IsPDO2(IPanel panel)
        {
            if (panel == null || panel.Type == null)
            {
                return false;
            }
            return panel.PanelDetails2 != null;
        }
  
        // Show the SimpleDescendents of the given object instance if it's dirty.
        private void ShowChangedObjectInstances(PanelDefinition.IObjectInstances descendents)
        {
            // A null collection adds no rows.
            if (descendents == null)
            {
                return;
            }
            // Holds the index returned by Rows.Add, so each case can fill the cells of the row it
            // just created.
            int row = 0;
            foreach (PanelDefinition.IObjectInstance objInst in descendents)
            {
                // Only dirty, simple instances whose Value and SavedValue fail the != test are
                // considered. Each restriction case below may still skip the row.
                if (objInst != null && objInst.IsDirty && objInst.IsSimple && 
                    (objInst.Value != objInst.SavedValue))
                {
                    // The restriction type decides both how values are compared and how they are
                    // rendered.
                    switch (objInst.Restrictions.Restriction.Type)
                    {
                        case PanelDefinition.RESTRICTION_TYPE.ENUMTYPE:
                            // The row is added before the enumeration lookup. A value that matches
                            // no pair leaves its cell empty, and if several pairs share a value,
                            // the last match wins.
                            row = dgvChanges.Rows.Add();
                            dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                            foreach (PanelDefinition.IEnumeratedPair ep in (PanelDefinition.IEnumeratedType)objInst.Restrictions.Restriction)
                            {
                                if (ep.Value == objInst.SavedValue)
                                {
                                    dgvChanges.Rows[row].Cells[1].Value = ep.Name;
                                }
                                if (ep.Value == objInst.Value)
                                {
                                    dgvChanges.Rows[row].Cells[2].Value = ep.Name;
                                }
                            }
                            break;

                        case PanelDefinition.RESTRICTION_TYPE.TIMETYPE:
                            // Only the time of day is compared, so values that differ only in
                            // their date part or in milliseconds add no row.
                            if (Strings.Format(objInst.SavedValue, "hh:mm:ss tt") !=
                                Strings.Format(objInst.Value, "hh:mm:ss tt"))
                            {
                                row = dgvChanges.Rows.Add();
                                dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                                dgvChanges.Rows[row].Cells[1].Value =
                                    Strings.Format(objInst.SavedValue, "hh:mm:ss tt");
                                dgvChanges.Rows[row].Cells[2].Value =
                                    Strings.Format(objInst.Value, "hh:mm:ss tt");
                            }
                            break;
                        // When the restriction has date members, the date and time are compared
                        // down to seconds, but the cells show Strings.Format's default rendering.
                        // Without date members, the raw values are compared and shown in the
                        // "Medium Time" format.
                        case PanelDefinition.RESTRICTION_TYPE.DATETIMETYPE:
                            PanelDefinition.IDateTimeRestriction dateRestriciton = default(PanelDefinition.IDateTimeRestriction);
                            dateRestriciton = (PanelDefinition.IDateTimeRestriction)objInst.Restrictions.Restriction;
                            if (dateRestriciton.HasDateMembers)
                            {
                                if (Strings.Format(objInst.SavedValue, "dd/MM/yyyy hh:mm:ss tt") !=
                                    Strings.Format(objInst.Value, "dd/MM/yyyy hh:mm:ss tt"))
                                {
                                    row = dgvChanges.Rows.Add();
                                    dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                                    dgvChanges.Rows[row].Cells[1].Value = Strings.Format(objInst.SavedValue);
                                    dgvChanges.Rows[row].Cells[2].Value = Strings.Format(objInst.Value);
                                }
                            }
                            else
                            {
                                if (objInst.SavedValue != objInst.Value)
                                {
                                    row = dgvChanges.Rows.Add();
                                    dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                                    // The & operator does not short-circuit, so Convert.ToDateTime
                                    // runs even when the restriction is not Nillable. A value it
                                    // cannot convert throws, and the fill ends in FillChanges's
                                    // catch. A saved null value shows the literal "Off".
                                    if (dateRestriciton.Nillable & (dateRestriciton.NullValue == Convert.ToDateTime(objInst.SavedValue)))
                                    {
                                        dgvChanges.Rows[row].Cells[1].Value = "Off";
                                    }
                                    else
                                    {
                                        dgvChanges.Rows[row].Cells[1].Value = Strings.Format(objInst.SavedValue, "Medium Time");
                                    }
                                    // A new null value shows the DATETIME_INACTIVE_VALUE resource
                                    // string rather than "Off".
                                    if (dateRestriciton.Nillable & (dateRestriciton.NullValue == Convert.ToDateTime(objInst.Value)))
                                    {
                                        dgvChanges.Rows[row].Cells[2].Value = EDUIRes.ResourceStrings.LoadString("DATETIME_INACTIVE_VALUE");
                                    }
                                    else
                                    {
                                        dgvChanges.Rows[row].Cells[2].Value =
                                            Strings.Format(objInst.Value, "Medium Time");
                                    }
                                }
                            }
                            break;
                        case PanelDefinition.RESTRICTION_TYPE.RANGETYPE:
                            // When both values are numeric, a row is added only if they still
                            // differ. Otherwise the row is always added, with both values
                            // converted to strings.
                            if (Information.IsNumeric(objInst.SavedValue) & Information.IsNumeric(objInst.Value))
                            {
                                if (objInst.SavedValue != objInst.Value)
                                {
                                    row = dgvChanges.Rows.Add();
                                    dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                                    dgvChanges.Rows[row].Cells[1].Value = Convert.ToString(objInst.SavedValue);
                                    dgvChanges.Rows[row].Cells[2].Value = Convert.ToString(objInst.Value);
                                }
                            }
                            else
                            {
                                row = dgvChanges.Rows.Add();
                                dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                                dgvChanges.Rows[row].Cells[1].Value = Convert.ToString(objInst.SavedValue);
                                dgvChanges.Rows[row].Cells[2].Value = Convert.ToString(objInst.Value);
                            }
                            break;
                        default:
                            // A boolean row is built from its own cells so that the values show as
                            // checkboxes. The three cells line up with the grid's three columns.
                            // Any other type shows the instance's string renderings.
                            if (objInst.DataType == "boolean")
                            {
                                DataGridViewRow r = new DataGridViewRow();
                                DataGridViewTextBoxCell tbc = new DataGridViewTextBoxCell();
                                DataGridViewCheckBoxCell cbc1 = new DataGridViewCheckBoxCell();
                                DataGridViewCheckBoxCell cbc2 = new DataGridViewCheckBoxCell();

                                r.Cells.Add(tbc);
                                r.Cells.Add(cbc1);
                                r.Cells.Add(cbc2);

                                tbc.Value = objInst.FullName;
                                cbc1.Value = objInst.SavedValue;
                                cbc2.Value = objInst.Value;

                                dgvChanges.Rows.Add(r);
                            }
                            else
                            {
                                row = dgvChanges.Rows.Add();
                                dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                                dgvChanges.Rows[row].Cells[1].Value = objInst.StringSavedValue;
                                dgvChanges.Rows[row].Cells[2].Value = objInst.StringValue;
                            }
                            break;
                    }
                }
            }
        }

        // Show the SimpleDescendents of the given object instance if it's dirty.
        private void ShowChangedObjectInstances(PanelDefinition2.CObjectInstances descendents)
        {
            // Second-model overload, used only for the panel's own descendants when PanelDetails2
            // exists.
            if (descendents == null)
            {
                return;
            }
            int row = 0;
            foreach (PanelDefinition2.CObjectInstance objInst in descendents)
            {
                // ObjectsEqual lets null and an empty string count as unchanged, and instances
                // whose viewable scope is DISABLED are never listed.
                if (objInst != null &&
                    objInst.IsDirty &&
                    objInst.IsSimple &&
                    !ObjectsEqual(objInst.Value, objInst.SavedValue) &&
                    objInst.Security.Viewable != PanelDefinition2.COMPONENT_SCOPE.DISABLED)
                {
                    // Both values are rendered by the same display routine. A row appears only
                    // when the rendered texts differ, so changes that do not alter the displayed
                    // text are hidden. The non-boolean cells reuse these texts.
                    string current = PDOUI2.CPDODisplay.DisplayValue(objInst, objInst.Value);
                    string previous = PDOUI2.CPDODisplay.DisplayValue(objInst, objInst.SavedValue);
                    if (current != previous)
                    {
                        // Booleans still place the raw values in checkbox cells rather than the
                        // rendered texts.
                        if (objInst.DataType == "boolean")
                        {
                            DataGridViewRow r = new DataGridViewRow();
                            DataGridViewTextBoxCell tbc = new DataGridViewTextBoxCell();
                            DataGridViewCheckBoxCell cbc1 = new DataGridViewCheckBoxCell();
                            DataGridViewCheckBoxCell cbc2 = new DataGridViewCheckBoxCell();

                            r.Cells.Add(tbc);
                            r.Cells.Add(cbc1);
                            r.Cells.Add(cbc2);

                            tbc.Value = objInst.FullName;
                            cbc1.Value = objInst.SavedValue;
                            cbc2.Value = objInst.Value;

                            dgvChanges.Rows.Add(r);
                        }
                        else
                        {
                            row = dgvChanges.Rows.Add();
                            dgvChanges.Rows[row].Cells[0].Value = objInst.FullName;
                            dgvChanges.Rows[row].Cells[1].Value = previous;
                            dgvChanges.Rows[row].Cells[2].Value = current;
                        }
                    }
                }
            }
        }

        // Treats null and an empty string as equal
        private bool ObjectsEqual(object a, object b)
        {
            // Case by case: (null, null) and (null, "") or ("", null) are equal. (null, "x") calls
            // "x".Equals(null), which gives false, and two non-null values use the first one's
            // Equals.
            if (a != null && b != null)
            {
                return a.Equals(b);
            }
            else if (a != null)
            {
                if (a is string && string.IsNullOrEmpty((a as string)))
                {
                    return true;
                }
                return a.Equals(b);
            }
            else if (b != null)
            {
                if (b is string && string.IsNullOrEmpty((b as string)))
                {
                    return true;
                }
                return b.Equals(a);
            }
            return true;
        }

        /// <summary>
        /// Closes the form without setting a DialogResult.
        /// </summary>
        private void cmdOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Because this handler exists, cell value errors such as a non-boolean value in a checkbox
        /// cell go to the trace output instead of the grid's default error dialog.
        /// </summary>
        private void dgvChanges_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Trace.WriteLine("dgvChanges_DataError exceptions: " + e.Exception.Message);
        }
    }
}
