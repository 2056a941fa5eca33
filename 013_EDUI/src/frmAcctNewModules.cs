/*
 * A modal dialog that edits a caller-supplied sorted list of sub-modules, each keyed by its
 * integer device number. The constructor fills the module-type combo from the panel's supported
 * sub-devices and the device-number combo from an enumerated restriction found on the panel
 * definition, then draws the list view. Add and Remove change that same list object in place and
 * redraw the view after every change. OK and Cancel only set DialogResult, so edits are already in
 * the caller's list whichever button closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PanelDefinition;

namespace EDUI
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	public class frmAcctNewModules : Form
	{
		/// <summary>
		/// Pairs a device definition with a chosen device number; Value converts the number's
		/// enumerated value to int, and that int is the key used in the module list.
		/// </summary>
		public struct SubModule
		{
			public IDeviceDefinition ModuleType;
			public IEnumeratedPair DeviceNumber;

			public int Value
			{
				get { return Convert.ToInt32(DeviceNumber.Value); }
			}
		}

		private IPanelDefinition m_SelectedPanelDefinition;
		private IObjectDefinition m_DeviceNumbers;
		private SortedList<int, SubModule> m_ModuleList = null;
		/// <summary>
		/// Stays at 32 only when no device-number restriction is found; otherwise the constructor
		/// replaces it with FullCount.
		/// </summary>
		private int m_MaxCount = 32;

		private IContainer components;
		internal ListView lvModules;
		internal ColumnHeader ColumnHeader1;
		internal ColumnHeader ColumnHeader2;
		internal ComboBox cboModuleTypes;
		internal ComboBox cboDeviceNumbers;
		internal Button btnAdd;
		internal Button btnRemove;
		internal Button btnOK;
		internal Button btnCancel;

		public frmAcctNewModules(IPanelDefinition panelDefinition, SortedList<int, SubModule> moduleList)
		{
			InitializeComponent();

			this.m_SelectedPanelDefinition = panelDefinition;
			this.cboModuleTypes.DataSource = this.m_SelectedPanelDefinition.SupportedSubDevices;
			this.cboModuleTypes.DisplayMember = "Name";

			// The lookup path is built from the panel's FullObjectID; when it yields null or has
			// no restriction, the device-number combo stays empty and the cap stays 32.
			this.m_DeviceNumbers = this.m_SelectedPanelDefinition["" + this.m_SelectedPanelDefinition.FullObjectID + ".5480().5500"];
			if (this.m_DeviceNumbers != null && this.m_DeviceNumbers.Restrictions != null && this.m_DeviceNumbers.Restrictions.Restriction != null)
			{
				this.m_MaxCount = this.m_DeviceNumbers.FullCount;
				foreach (IEnumeratedPair enumPair in (IEnumeratedType)this.m_DeviceNumbers.Restrictions.Restriction)
				{
					// Entries whose name starts with "UNKNOWN" are never offered as choices.
					if (!enumPair.Name.StartsWith("UNKNOWN"))
						this.cboDeviceNumbers.Items.Add(enumPair);
				}
			}
			this.cboDeviceNumbers.DisplayMember = "Name";

			this.m_ModuleList = moduleList;
			this.RefreshList();
		}

		/// <summary>
		/// Rebuilds the whole view from the list, in key order. Each item's Tag holds a copy of the
		/// SubModule so Remove can recover its key.
		/// </summary>
		private void RefreshList()
		{
			this.lvModules.BeginUpdate();
			this.lvModules.Items.Clear();

			foreach (KeyValuePair<int, SubModule> pair in this.m_ModuleList)
			{
				ListViewItem lvItem = new ListViewItem();
				lvItem.Text = pair.Value.ModuleType.Name;
				lvItem.SubItems.Add(pair.Value.DeviceNumber.Name);
				lvItem.Tag = pair.Value;
				this.lvModules.Items.Add(lvItem);
			}

			this.lvModules.EndUpdate();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			if (this.cboModuleTypes.SelectedItem == null)
			{
				MessageBox.Show(this, "Please select a Module Type", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			if (this.cboDeviceNumbers.SelectedItem == null)
			{
				MessageBox.Show(this, "Please select a Device Number", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			SubModule newModule = new SubModule();
			newModule.ModuleType = (IDeviceDefinition)this.cboModuleTypes.SelectedItem;
			newModule.DeviceNumber = (IEnumeratedPair)this.cboDeviceNumbers.SelectedItem;
			// The duplicate check runs before the size check, so a full list given a used number
			// reports the duplicate.
			if (this.m_ModuleList.ContainsKey(newModule.Value))
			{
				MessageBox.Show(this, "Cannot have two modules with the same device number.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// With m_MaxCount 8 and eight entries already present, Count 8 >= 8 refuses a ninth.
			if (this.m_ModuleList.Count >= this.m_MaxCount)
			{
				MessageBox.Show(this, String.Format("Cannot have more than {0} modules in this panel.", this.m_MaxCount), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			this.m_ModuleList.Add(newModule.Value, newModule);

			this.RefreshList();
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so this is false only when nothing is selected, and then nothing
			// happens.
			if (this.lvModules.SelectedItems.Count == 1)
			{
				SubModule module = (SubModule)this.lvModules.SelectedItems[0].Tag;
				this.m_ModuleList.Remove(module.Value);
				RefreshList();
			}
		}

		private void cboModuleTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.cboModuleTypes.SelectedItem == null)
				return;

			IDeviceDefinition selDeviceDef = (IDeviceDefinition)this.cboModuleTypes.SelectedItem;
			// The default number is applied only when the attribute holds a boxed int; if no combo
			// entry matches it, the current selection is left unchanged.
			if (selDeviceDef != null && selDeviceDef.Attributes.Contains("DeviceNumber") && selDeviceDef.Attributes["DeviceNumber"].Value is int)
			{
				int defaultDevNum = Convert.ToInt32(selDeviceDef.Attributes["DeviceNumber"].Value);
				foreach (IEnumeratedPair enumPair in this.cboDeviceNumbers.Items)
				{
					if (Convert.ToInt32(enumPair.Value) == defaultDevNum)
					{
						this.cboDeviceNumbers.SelectedIndex = this.cboDeviceNumbers.Items.IndexOf(enumPair);
						break;
					}
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult on a form shown modally closes it.
			this.DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Returns the same list object passed to the constructor.
		/// </summary>
		public SortedList<int, SubModule> ModuleList
		{
			get { return this.m_ModuleList; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure the base form is disposed even if disposing the
			// components throws.
			try
			{
				if (disposing && this.components != null)
					this.components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.lvModules = new ListView();
			this.ColumnHeader1 = new ColumnHeader();
			this.ColumnHeader2 = new ColumnHeader();
			this.cboModuleTypes = new ComboBox();
			this.cboDeviceNumbers = new ComboBox();
			this.btnAdd = new Button();
			this.btnRemove = new Button();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();

			this.lvModules.Columns.AddRange(new ColumnHeader[] { this.ColumnHeader1, this.ColumnHeader2 });
			this.lvModules.FullRowSelect = true;
			this.lvModules.HideSelection = false;
			this.lvModules.Location = new Point(8, 8);
			this.lvModules.MultiSelect = false;
			this.lvModules.Name = "lvModules";
			this.lvModules.Size = new Size(328, 144);
			this.lvModules.TabIndex = 0;
			this.lvModules.UseCompatibleStateImageBehavior = false;
			this.lvModules.View = View.Details;

			this.ColumnHeader1.Text = "Module Type";
			this.ColumnHeader1.Width = 137;

			this.ColumnHeader2.Text = "Device Number";
			this.ColumnHeader2.Width = 172;

			this.cboModuleTypes.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboModuleTypes.FormattingEnabled = true;
			this.cboModuleTypes.Location = new Point(8, 168);
			this.cboModuleTypes.Name = "cboModuleTypes";
			this.cboModuleTypes.Size = new Size(160, 21);
			this.cboModuleTypes.Sorted = true;
			this.cboModuleTypes.TabIndex = 1;
			this.cboModuleTypes.SelectedIndexChanged += new EventHandler(this.cboModuleTypes_SelectedIndexChanged);

			this.cboDeviceNumbers.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboDeviceNumbers.FormattingEnabled = true;
			this.cboDeviceNumbers.Location = new Point(176, 168);
			this.cboDeviceNumbers.Name = "cboDeviceNumbers";
			this.cboDeviceNumbers.Size = new Size(160, 21);
			this.cboDeviceNumbers.TabIndex = 2;

			this.btnAdd.Location = new Point(64, 208);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new Size(88, 24);
			this.btnAdd.TabIndex = 3;
			this.btnAdd.Text = "Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);

			this.btnRemove.Location = new Point(168, 208);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new Size(88, 24);
			this.btnRemove.TabIndex = 4;
			this.btnRemove.Text = "Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new EventHandler(this.btnRemove_Click);

			this.btnOK.Location = new Point(352, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(88, 24);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);

			this.btnCancel.Location = new Point(352, 56);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(88, 24);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.ClientSize = new Size(456, 254);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.cboDeviceNumbers);
			this.Controls.Add(this.cboModuleTypes);
			this.Controls.Add(this.lvModules);
			this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Convert.ToByte(0));
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAcctNewModules";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Modules";
			this.ResumeLayout(false);
		}
	}
}
