namespace PDOUI2.CustomEditors
{
    partial class FilterCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmb_ObjectClass = new System.Windows.Forms.ComboBox();
            this.cmb_Flags = new System.Windows.Forms.ComboBox();
            this.cmb_ItemList = new System.Windows.Forms.ComboBox();
            this.cmb_Operators = new System.Windows.Forms.ComboBox();
            this.minus = new System.Windows.Forms.Button();
            this.plus = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cmb_ObjectClass
            // 
            this.cmb_ObjectClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_ObjectClass.FormattingEnabled = true;
            this.cmb_ObjectClass.Location = new System.Drawing.Point(7, 2);
            this.cmb_ObjectClass.Name = "cmb_ObjectClass";
            this.cmb_ObjectClass.Size = new System.Drawing.Size(105, 21);
            this.cmb_ObjectClass.TabIndex = 0;
            this.cmb_ObjectClass.SelectedIndexChanged += new System.EventHandler(this.cmb_ObjectClass_SelectedIndexChanged);
            // 
            // cmb_Flags
            // 
            this.cmb_Flags.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_Flags.FormattingEnabled = true;
            this.cmb_Flags.Location = new System.Drawing.Point(255, 2);
            this.cmb_Flags.Name = "cmb_Flags";
            this.cmb_Flags.Size = new System.Drawing.Size(165, 21);
            this.cmb_Flags.TabIndex = 2;
            this.cmb_Flags.SelectedIndexChanged += new System.EventHandler(this.cmb_Flags_SelectedIndexChanged);
            // 
            // cmb_ItemList
            // 
            this.cmb_ItemList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_ItemList.FormattingEnabled = true;
            this.cmb_ItemList.Location = new System.Drawing.Point(118, 2);
            this.cmb_ItemList.Name = "cmb_ItemList";
            this.cmb_ItemList.Size = new System.Drawing.Size(132, 21);
            this.cmb_ItemList.TabIndex = 1;
            this.cmb_ItemList.SelectedIndexChanged += new System.EventHandler(this.cmb_ItemList_SelectedIndexChanged);
            // 
            // cmb_Operators
            // 
            this.cmb_Operators.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_Operators.FormattingEnabled = true;
            this.cmb_Operators.Location = new System.Drawing.Point(474, 3);
            this.cmb_Operators.Name = "cmb_Operators";
            this.cmb_Operators.Size = new System.Drawing.Size(67, 21);
            this.cmb_Operators.TabIndex = 4;
            this.cmb_Operators.SelectedIndexChanged += new System.EventHandler(this.cmb_Operators_SelectedIndexChanged);
            // 
            // minus
            // 
            this.minus.Location = new System.Drawing.Point(547, 3);
            this.minus.Name = "minus";
            this.minus.Size = new System.Drawing.Size(20, 20);
            this.minus.TabIndex = 5;
            this.minus.Text = "-";
            this.minus.UseVisualStyleBackColor = true;
            this.minus.Visible = false;
            // 
            // plus
            // 
            this.plus.Location = new System.Drawing.Point(568, 3);
            this.plus.Name = "plus";
            this.plus.Size = new System.Drawing.Size(19, 20);
            this.plus.TabIndex = 6;
            this.plus.Text = "+";
            this.plus.UseVisualStyleBackColor = true;
            this.plus.Visible = false;
            this.plus.Click += new System.EventHandler(this.plus_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(432, 6);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 3;
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // FilterCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.plus);
            this.Controls.Add(this.minus);
            this.Controls.Add(this.cmb_Operators);
            this.Controls.Add(this.cmb_ItemList);
            this.Controls.Add(this.cmb_Flags);
            this.Controls.Add(this.cmb_ObjectClass);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FilterCtrl";
            this.Size = new System.Drawing.Size(594, 27);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.ComboBox cmb_ObjectClass;
        private System.Windows.Forms.ComboBox cmb_Flags;
        private System.Windows.Forms.ComboBox cmb_ItemList;
        private System.Windows.Forms.ComboBox cmb_Operators;
        private System.Windows.Forms.Button minus;
        private System.Windows.Forms.Button plus;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
