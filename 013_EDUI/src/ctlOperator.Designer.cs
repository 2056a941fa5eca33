namespace EDUI
{
	public partial class ctlOperator
	{
        private global::System.ComponentModel.IContainer components;
        internal global::System.Windows.Forms.ToolTip ttOperator;
        internal global::System.Windows.Forms.Panel pnlTop;
        internal global::System.Windows.Forms.Panel pnlMiddle;
        internal global::System.Windows.Forms.Panel pnlBottom;
        internal global::System.Windows.Forms.GroupBox fraGroups;
        internal global::System.Windows.Forms.Button btnDeleteGroup;
        internal global::System.Windows.Forms.Button btnAssignMembers;
        internal global::System.Windows.Forms.Button btnEditGroup;
        internal global::System.Windows.Forms.Button btnNewGroup;
        internal global::System.Windows.Forms.GroupBox fraOperators;
        internal global::System.Windows.Forms.Button btnDeleteOperator;
        internal global::System.Windows.Forms.Button btnEditOperator;
        internal global::System.Windows.Forms.Button btnNewOperator;
        internal global::System.Windows.Forms.DataGridView dgvOperators;
        internal global::System.Windows.Forms.DataGridView dgvGroups;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn GroupName;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn FullName;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn UserName;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn Description;
        internal global::System.Windows.Forms.ContextMenuStrip mnuContextMenuStripOperator;
        internal global::System.Windows.Forms.ToolStripMenuItem mnuToolStripMenuItemEdit;
        internal global::System.Windows.Forms.ToolStripMenuItem mnuToolStripMenuItemDelete;
        internal global::System.Windows.Forms.ContextMenuStrip mnuContextMenuStripGroups;
        internal global::System.Windows.Forms.ToolStripMenuItem mnuToolStripMenuItemEditgrp;
        internal global::System.Windows.Forms.ToolStripMenuItem mnuToolStripMenuItemDeleteGrp;
        internal global::System.Windows.Forms.ToolStripMenuItem mnuToolStripMenuItemAssgnMembers;
        internal global::System.Windows.Forms.ToolStrip ToolStrip2;
        internal global::System.Windows.Forms.ToolStripButton tsbRefresh;
        internal global::System.Windows.Forms.ToolStripButton tsbClose;
        internal global::System.Windows.Forms.ToolStripButton tsbHelp;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn GrpDescription;

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.Windows.Forms.DataGridViewCellStyle operatorsAlternatingStyle = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle operatorsHeaderStyle = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ctlOperator));
            global::System.Windows.Forms.DataGridViewCellStyle groupsAlternatingStyle = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle groupsHeaderStyle = new global::System.Windows.Forms.DataGridViewCellStyle();
            this.ttOperator = new global::System.Windows.Forms.ToolTip(this.components);
            this.pnlTop = new global::System.Windows.Forms.Panel();
            this.fraOperators = new global::System.Windows.Forms.GroupBox();
            this.dgvOperators = new global::System.Windows.Forms.DataGridView();
            this.FullName = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserName = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mnuContextMenuStripOperator = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuToolStripMenuItemEdit = new global::System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolStripMenuItemDelete = new global::System.Windows.Forms.ToolStripMenuItem();
            this.btnDeleteOperator = new global::System.Windows.Forms.Button();
            this.btnEditOperator = new global::System.Windows.Forms.Button();
            this.btnNewOperator = new global::System.Windows.Forms.Button();
            this.pnlMiddle = new global::System.Windows.Forms.Panel();
            this.fraGroups = new global::System.Windows.Forms.GroupBox();
            this.dgvGroups = new global::System.Windows.Forms.DataGridView();
            this.GroupName = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GrpDescription = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mnuContextMenuStripGroups = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuToolStripMenuItemEditgrp = new global::System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolStripMenuItemDeleteGrp = new global::System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolStripMenuItemAssgnMembers = new global::System.Windows.Forms.ToolStripMenuItem();
            this.btnDeleteGroup = new global::System.Windows.Forms.Button();
            this.btnAssignMembers = new global::System.Windows.Forms.Button();
            this.btnEditGroup = new global::System.Windows.Forms.Button();
            this.btnNewGroup = new global::System.Windows.Forms.Button();
            this.pnlBottom = new global::System.Windows.Forms.Panel();
            this.ToolStrip2 = new global::System.Windows.Forms.ToolStrip();
            this.tsbRefresh = new global::System.Windows.Forms.ToolStripButton();
            this.tsbClose = new global::System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new global::System.Windows.Forms.ToolStripButton();
            this.pnlTop.SuspendLayout();
            this.fraOperators.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.dgvOperators)).BeginInit();
            this.mnuContextMenuStripOperator.SuspendLayout();
            this.pnlMiddle.SuspendLayout();
            this.fraGroups.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.dgvGroups)).BeginInit();
            this.mnuContextMenuStripGroups.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.ToolStrip2.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlTop
            //
            this.pnlTop.Controls.Add(this.fraOperators);
            this.pnlTop.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new global::System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new global::System.Drawing.Size(928, 200);
            this.pnlTop.TabIndex = 6;
            //
            // fraOperators
            //
            this.fraOperators.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.fraOperators.Controls.Add(this.dgvOperators);
            this.fraOperators.Controls.Add(this.btnDeleteOperator);
            this.fraOperators.Controls.Add(this.btnEditOperator);
            this.fraOperators.Controls.Add(this.btnNewOperator);
            this.fraOperators.Location = new global::System.Drawing.Point(4, 4);
            this.fraOperators.Name = "fraOperators";
            this.fraOperators.Size = new global::System.Drawing.Size(916, 192);
            this.fraOperators.TabIndex = 3;
            this.fraOperators.TabStop = false;
            this.fraOperators.Text = "Operators";
            //
            // dgvOperators
            //
            this.dgvOperators.AllowUserToAddRows = false;
            this.dgvOperators.AllowUserToDeleteRows = false;
            this.dgvOperators.AllowUserToResizeRows = false;
            operatorsAlternatingStyle.BackColor = global::System.Drawing.Color.LightBlue;
            this.dgvOperators.AlternatingRowsDefaultCellStyle = operatorsAlternatingStyle;
            this.dgvOperators.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.dgvOperators.ColumnHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            operatorsHeaderStyle.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            operatorsHeaderStyle.BackColor = global::System.Drawing.SystemColors.Control;
            operatorsHeaderStyle.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            operatorsHeaderStyle.ForeColor = global::System.Drawing.SystemColors.WindowText;
            operatorsHeaderStyle.Padding = new global::System.Windows.Forms.Padding(2);
            operatorsHeaderStyle.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            operatorsHeaderStyle.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            operatorsHeaderStyle.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dgvOperators.ColumnHeadersDefaultCellStyle = operatorsHeaderStyle;
            this.dgvOperators.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOperators.Columns.AddRange(new global::System.Windows.Forms.DataGridViewColumn[] {
            this.FullName,
            this.UserName,
            this.Description});
            this.dgvOperators.ContextMenuStrip = this.mnuContextMenuStripOperator;
            this.dgvOperators.Location = new global::System.Drawing.Point(16, 22);
            this.dgvOperators.Name = "dgvOperators";
            this.dgvOperators.ReadOnly = true;
            this.dgvOperators.RowHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvOperators.RowHeadersVisible = false;
            this.dgvOperators.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvOperators.Size = new global::System.Drawing.Size(755, 157);
            this.dgvOperators.TabIndex = 20;
            this.dgvOperators.CellDoubleClick += new global::System.Windows.Forms.DataGridViewCellEventHandler(this.dgvOperators_DoubleClick);
            this.dgvOperators.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.dgvOperators_KeyDown);
            this.dgvOperators.KeyUp += new global::System.Windows.Forms.KeyEventHandler(this.dgvOperators_KeyUp);
            //
            // FullName
            //
            this.FullName.HeaderText = "Full Name";
            this.FullName.Name = "FullName";
            this.FullName.ReadOnly = true;
            this.FullName.Width = 177;
            //
            // UserName
            //
            this.UserName.HeaderText = "User Name";
            this.UserName.Name = "UserName";
            this.UserName.ReadOnly = true;
            this.UserName.Width = 177;
            //
            // Description
            //
            this.Description.HeaderText = "Description";
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.Description.Width = 485;
            //
            // mnuContextMenuStripOperator
            //
            this.mnuContextMenuStripOperator.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.mnuToolStripMenuItemEdit,
            this.mnuToolStripMenuItemDelete});
            this.mnuContextMenuStripOperator.Name = "ContextMenuStripOperator";
            this.mnuContextMenuStripOperator.Size = new global::System.Drawing.Size(108, 48);
            this.mnuContextMenuStripOperator.Opening += new global::System.ComponentModel.CancelEventHandler(this.mnuContextMenuStripOperator_Opening);
            //
            // mnuToolStripMenuItemEdit
            //
            this.mnuToolStripMenuItemEdit.Image = ((global::System.Drawing.Image)(resources.GetObject("mnuToolStripMenuItemEdit.Image")));
            this.mnuToolStripMenuItemEdit.Name = "mnuToolStripMenuItemEdit";
            this.mnuToolStripMenuItemEdit.Size = new global::System.Drawing.Size(107, 22);
            this.mnuToolStripMenuItemEdit.Text = "Edit";
            this.mnuToolStripMenuItemEdit.Click += new global::System.EventHandler(this.mnuToolStripMenuItemEdit_Click);
            //
            // mnuToolStripMenuItemDelete
            //
            this.mnuToolStripMenuItemDelete.Image = ((global::System.Drawing.Image)(resources.GetObject("mnuToolStripMenuItemDelete.Image")));
            this.mnuToolStripMenuItemDelete.Name = "mnuToolStripMenuItemDelete";
            this.mnuToolStripMenuItemDelete.Size = new global::System.Drawing.Size(107, 22);
            this.mnuToolStripMenuItemDelete.Text = "Delete";
            this.mnuToolStripMenuItemDelete.Click += new global::System.EventHandler(this.mnuToolStripMenuItemDelete_Click);
            //
            // btnDeleteOperator
            //
            this.btnDeleteOperator.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
            this.btnDeleteOperator.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnDeleteOperator.Location = new global::System.Drawing.Point(788, 128);
            this.btnDeleteOperator.Name = "btnDeleteOperator";
            this.btnDeleteOperator.Size = new global::System.Drawing.Size(104, 24);
            this.btnDeleteOperator.TabIndex = 4;
            this.btnDeleteOperator.Text = "Delete";
            this.btnDeleteOperator.Click += new global::System.EventHandler(this.btnDeleteOperator_Click);
            //
            // btnEditOperator
            //
            this.btnEditOperator.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
            this.btnEditOperator.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnEditOperator.Location = new global::System.Drawing.Point(788, 88);
            this.btnEditOperator.Name = "btnEditOperator";
            this.btnEditOperator.Size = new global::System.Drawing.Size(104, 24);
            this.btnEditOperator.TabIndex = 3;
            this.btnEditOperator.Text = "Edit";
            this.btnEditOperator.Click += new global::System.EventHandler(this.btnEditOperator_Click);
            //
            // btnNewOperator
            //
            this.btnNewOperator.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
            this.btnNewOperator.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnNewOperator.Location = new global::System.Drawing.Point(788, 48);
            this.btnNewOperator.Name = "btnNewOperator";
            this.btnNewOperator.Size = new global::System.Drawing.Size(104, 24);
            this.btnNewOperator.TabIndex = 2;
            this.btnNewOperator.Text = "New";
            this.btnNewOperator.Click += new global::System.EventHandler(this.btnNewOperator_Click);
            //
            // pnlMiddle
            //
            this.pnlMiddle.Controls.Add(this.fraGroups);
            this.pnlMiddle.Dock = global::System.Windows.Forms.DockStyle.Bottom;
            this.pnlMiddle.Location = new global::System.Drawing.Point(0, 208);
            this.pnlMiddle.Name = "pnlMiddle";
            this.pnlMiddle.Size = new global::System.Drawing.Size(928, 200);
            this.pnlMiddle.TabIndex = 7;
            //
            // fraGroups
            //
            this.fraGroups.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.fraGroups.Controls.Add(this.dgvGroups);
            this.fraGroups.Controls.Add(this.btnDeleteGroup);
            this.fraGroups.Controls.Add(this.btnAssignMembers);
            this.fraGroups.Controls.Add(this.btnEditGroup);
            this.fraGroups.Controls.Add(this.btnNewGroup);
            this.fraGroups.Location = new global::System.Drawing.Point(4, 4);
            this.fraGroups.Name = "fraGroups";
            this.fraGroups.Size = new global::System.Drawing.Size(916, 192);
            this.fraGroups.TabIndex = 4;
            this.fraGroups.TabStop = false;
            this.fraGroups.Text = "Groups";
            //
            // dgvGroups
            //
            this.dgvGroups.AllowUserToAddRows = false;
            this.dgvGroups.AllowUserToDeleteRows = false;
            this.dgvGroups.AllowUserToResizeRows = false;
            groupsAlternatingStyle.BackColor = global::System.Drawing.Color.LightBlue;
            this.dgvGroups.AlternatingRowsDefaultCellStyle = groupsAlternatingStyle;
            this.dgvGroups.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.dgvGroups.ColumnHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            groupsHeaderStyle.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            groupsHeaderStyle.BackColor = global::System.Drawing.SystemColors.Control;
            groupsHeaderStyle.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            groupsHeaderStyle.ForeColor = global::System.Drawing.SystemColors.WindowText;
            groupsHeaderStyle.Padding = new global::System.Windows.Forms.Padding(2);
            groupsHeaderStyle.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            groupsHeaderStyle.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            groupsHeaderStyle.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dgvGroups.ColumnHeadersDefaultCellStyle = groupsHeaderStyle;
            this.dgvGroups.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvGroups.Columns.AddRange(new global::System.Windows.Forms.DataGridViewColumn[] {
            this.GroupName,
            this.GrpDescription});
            this.dgvGroups.ContextMenuStrip = this.mnuContextMenuStripGroups;
            this.dgvGroups.Location = new global::System.Drawing.Point(16, 23);
            this.dgvGroups.Name = "dgvGroups";
            this.dgvGroups.ReadOnly = true;
            this.dgvGroups.RowHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvGroups.RowHeadersVisible = false;
            this.dgvGroups.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvGroups.Size = new global::System.Drawing.Size(755, 154);
            this.dgvGroups.TabIndex = 21;
            this.dgvGroups.CellDoubleClick += new global::System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGroups_DoubleClick);
            this.dgvGroups.KeyUp += new global::System.Windows.Forms.KeyEventHandler(this.dgvGroups_KeyUp);
            //
            // GroupName
            //
            this.GroupName.HeaderText = "Group Name";
            this.GroupName.Name = "GroupName";
            this.GroupName.ReadOnly = true;
            this.GroupName.Width = 178;
            //
            // GrpDescription
            //
            this.GrpDescription.HeaderText = "Description";
            this.GrpDescription.Name = "GrpDescription";
            this.GrpDescription.ReadOnly = true;
            this.GrpDescription.Width = 660;
            //
            // mnuContextMenuStripGroups
            //
            this.mnuContextMenuStripGroups.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.mnuToolStripMenuItemEditgrp,
            this.mnuToolStripMenuItemDeleteGrp,
            this.mnuToolStripMenuItemAssgnMembers});
            this.mnuContextMenuStripGroups.Name = "ContextMenuStripGroups";
            this.mnuContextMenuStripGroups.Size = new global::System.Drawing.Size(163, 70);
            this.mnuContextMenuStripGroups.Opening += new global::System.ComponentModel.CancelEventHandler(this.mnuContextMenuStripGroups_Opening);
            //
            // mnuToolStripMenuItemEditgrp
            //
            this.mnuToolStripMenuItemEditgrp.Image = ((global::System.Drawing.Image)(resources.GetObject("mnuToolStripMenuItemEditgrp.Image")));
            this.mnuToolStripMenuItemEditgrp.Name = "mnuToolStripMenuItemEditgrp";
            this.mnuToolStripMenuItemEditgrp.Size = new global::System.Drawing.Size(162, 22);
            this.mnuToolStripMenuItemEditgrp.Text = "Edit";
            this.mnuToolStripMenuItemEditgrp.Click += new global::System.EventHandler(this.mnuToolStripMenuItemEditgrp_Click);
            //
            // mnuToolStripMenuItemDeleteGrp
            //
            this.mnuToolStripMenuItemDeleteGrp.Image = ((global::System.Drawing.Image)(resources.GetObject("mnuToolStripMenuItemDeleteGrp.Image")));
            this.mnuToolStripMenuItemDeleteGrp.Name = "mnuToolStripMenuItemDeleteGrp";
            this.mnuToolStripMenuItemDeleteGrp.Size = new global::System.Drawing.Size(162, 22);
            this.mnuToolStripMenuItemDeleteGrp.Text = "Delete";
            this.mnuToolStripMenuItemDeleteGrp.Click += new global::System.EventHandler(this.mnuToolStripMenuItemDeleteGrp_Click);
            //
            // mnuToolStripMenuItemAssgnMembers
            //
            this.mnuToolStripMenuItemAssgnMembers.Image = ((global::System.Drawing.Image)(resources.GetObject("mnuToolStripMenuItemAssgnMembers.Image")));
            this.mnuToolStripMenuItemAssgnMembers.Name = "mnuToolStripMenuItemAssgnMembers";
            this.mnuToolStripMenuItemAssgnMembers.Size = new global::System.Drawing.Size(162, 22);
            this.mnuToolStripMenuItemAssgnMembers.Text = "Assign Members";
            this.mnuToolStripMenuItemAssgnMembers.Click += new global::System.EventHandler(this.mnuToolStripMenuItemAssgnMembers_Click);
            //
            // btnDeleteGroup
            //
            this.btnDeleteGroup.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
            this.btnDeleteGroup.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnDeleteGroup.Location = new global::System.Drawing.Point(788, 135);
            this.btnDeleteGroup.Name = "btnDeleteGroup";
            this.btnDeleteGroup.Size = new global::System.Drawing.Size(104, 24);
            this.btnDeleteGroup.TabIndex = 6;
            this.btnDeleteGroup.Text = "Delete";
            this.btnDeleteGroup.Click += new global::System.EventHandler(this.btnDeleteGroup_Click);
            //
            // btnAssignMembers
            //
            this.btnAssignMembers.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
            this.btnAssignMembers.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnAssignMembers.Location = new global::System.Drawing.Point(788, 103);
            this.btnAssignMembers.Name = "btnAssignMembers";
            this.btnAssignMembers.Size = new global::System.Drawing.Size(104, 24);
            this.btnAssignMembers.TabIndex = 5;
            this.btnAssignMembers.Text = "Assign Members";
            this.btnAssignMembers.Click += new global::System.EventHandler(this.btnAssignMembers_Click);
            //
            // btnEditGroup
            //
            this.btnEditGroup.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
            this.btnEditGroup.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnEditGroup.Location = new global::System.Drawing.Point(788, 71);
            this.btnEditGroup.Name = "btnEditGroup";
            this.btnEditGroup.Size = new global::System.Drawing.Size(104, 24);
            this.btnEditGroup.TabIndex = 4;
            this.btnEditGroup.Text = "Edit";
            this.btnEditGroup.Click += new global::System.EventHandler(this.btnEditGroup_Click);
            //
            // btnNewGroup
            //
            this.btnNewGroup.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
            this.btnNewGroup.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnNewGroup.Location = new global::System.Drawing.Point(788, 39);
            this.btnNewGroup.Name = "btnNewGroup";
            this.btnNewGroup.Size = new global::System.Drawing.Size(104, 24);
            this.btnNewGroup.TabIndex = 3;
            this.btnNewGroup.Text = "New";
            this.btnNewGroup.Click += new global::System.EventHandler(this.btnNewGroup_Click);
            //
            // pnlBottom
            //
            this.pnlBottom.Controls.Add(this.ToolStrip2);
            this.pnlBottom.Dock = global::System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new global::System.Drawing.Point(0, 408);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new global::System.Drawing.Size(928, 72);
            this.pnlBottom.TabIndex = 8;
            //
            // ToolStrip2
            //
            this.ToolStrip2.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right;
            this.ToolStrip2.Dock = global::System.Windows.Forms.DockStyle.None;
            this.ToolStrip2.GripStyle = global::System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip2.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.tsbRefresh,
            this.tsbClose,
            this.tsbHelp});
            this.ToolStrip2.Location = new global::System.Drawing.Point(735, 0);
            this.ToolStrip2.Name = "ToolStrip2";
            this.ToolStrip2.Size = new global::System.Drawing.Size(177, 25);
            this.ToolStrip2.TabIndex = 22;
            this.ToolStrip2.Text = "ToolStrip2";
            //
            // tsbRefresh
            //
            this.tsbRefresh.Image = ((global::System.Drawing.Image)(resources.GetObject("tsbRefresh.Image")));
            this.tsbRefresh.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new global::System.Drawing.Size(66, 22);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new global::System.EventHandler(this.tsbRefresh_Click);
            //
            // tsbClose
            //
            this.tsbClose.Image = ((global::System.Drawing.Image)(resources.GetObject("tsbClose.Image")));
            this.tsbClose.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Size = new global::System.Drawing.Size(56, 22);
            this.tsbClose.Text = "Close";
            this.tsbClose.Click += new global::System.EventHandler(this.tsbClose_Click);
            //
            // tsbHelp
            //
            this.tsbHelp.Image = ((global::System.Drawing.Image)(resources.GetObject("tsbHelp.Image")));
            this.tsbHelp.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new global::System.Drawing.Size(52, 22);
            this.tsbHelp.Tag = "EDUI\\Operators.htm";
            this.tsbHelp.Text = "Help";
            this.tsbHelp.Click += new global::System.EventHandler(this.tsbHelp_Click);
            //
            // ctlOperator
            //
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlMiddle);
            this.Controls.Add(this.pnlBottom);
            this.Name = "ctlOperator";
            this.Size = new global::System.Drawing.Size(928, 480);
            this.pnlTop.ResumeLayout(false);
            this.fraOperators.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.dgvOperators)).EndInit();
            this.mnuContextMenuStripOperator.ResumeLayout(false);
            this.pnlMiddle.ResumeLayout(false);
            this.fraGroups.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.dgvGroups)).EndInit();
            this.mnuContextMenuStripGroups.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.ToolStrip2.ResumeLayout(false);
            this.ToolStrip2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
