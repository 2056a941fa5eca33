using System;
using System.ComponentModel;
using System.Windows.Forms;
using PanelDefinition2;
using CommonTools;

namespace PDOUI2.CustomEditors
{
    partial class OutputEditor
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
            this.label1 = new System.Windows.Forms.Label();
            this.cbOutputType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.cbOutputMode = new System.Windows.Forms.ComboBox();
            this.chkInverted = new System.Windows.Forms.CheckBox();
            this.chkManualEnabled = new System.Windows.Forms.CheckBox();
            this.cbCFltNum = new System.Windows.Forms.ComboBox();
            this.cbCFltIntNum = new System.Windows.Forms.ComboBox();
            this.cbMainOptions = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtDelayTime = new System.Windows.Forms.MaskedTextBox();
            this.txtActiveTime = new System.Windows.Forms.MaskedTextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 63);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "label1";
            // 
            // cbOutputType
            // 
            this.cbOutputType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOutputType.FormattingEnabled = true;
            this.cbOutputType.Location = new System.Drawing.Point(170, 60);
            this.cbOutputType.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cbOutputType.Name = "cbOutputType";
            this.cbOutputType.Size = new System.Drawing.Size(317, 24);
            this.cbOutputType.TabIndex = 2;
            this.cbOutputType.SelectedValueChanged += new System.EventHandler(this.cbOutputType_SelectedValueChanged);
            this.cbOutputType.Validating += new System.ComponentModel.CancelEventHandler(this.cbOutputType_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 100);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "label2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 137);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 17);
            this.label3.TabIndex = 5;
            this.label3.Text = "label3";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 174);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(46, 17);
            this.label4.TabIndex = 6;
            this.label4.Text = "label4";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 211);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(46, 17);
            this.label5.TabIndex = 7;
            this.label5.Text = "label5";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(11, 248);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 17);
            this.label6.TabIndex = 8;
            this.label6.Text = "label6";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 285);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(46, 17);
            this.label7.TabIndex = 9;
            this.label7.Text = "label7";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(11, 322);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(46, 17);
            this.label8.TabIndex = 10;
            this.label8.Text = "label8";
            // 
            // cbOutputMode
            // 
            this.cbOutputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOutputMode.FormattingEnabled = true;
            this.cbOutputMode.Location = new System.Drawing.Point(170, 97);
            this.cbOutputMode.Name = "cbOutputMode";
            this.cbOutputMode.Size = new System.Drawing.Size(317, 24);
            this.cbOutputMode.TabIndex = 11;
            this.cbOutputMode.SelectedIndexChanged += new System.EventHandler(this.cbOutputMode_SelectedIndexChanged);
            // 
            // chkInverted
            // 
            this.chkInverted.AutoSize = true;
            this.chkInverted.Location = new System.Drawing.Point(170, 207);
            this.chkInverted.Name = "chkInverted";
            this.chkInverted.Size = new System.Drawing.Size(18, 17);
            this.chkInverted.TabIndex = 16;
            this.chkInverted.UseVisualStyleBackColor = true;
            this.chkInverted.CheckedChanged += new System.EventHandler(this.chkInverted_CheckedChanged);
            // 
            // chkManualEnabled
            // 
            this.chkManualEnabled.AutoSize = true;
            this.chkManualEnabled.Location = new System.Drawing.Point(170, 322);
            this.chkManualEnabled.Name = "chkManualEnabled";
            this.chkManualEnabled.Size = new System.Drawing.Size(18, 17);
            this.chkManualEnabled.TabIndex = 17;
            this.chkManualEnabled.UseVisualStyleBackColor = true;
            this.chkManualEnabled.CheckedChanged += new System.EventHandler(this.chkManualEnabled_CheckedChanged);
            // 
            // cbCFltNum
            // 
            this.cbCFltNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCFltNum.FormattingEnabled = true;
            this.cbCFltNum.Location = new System.Drawing.Point(170, 130);
            this.cbCFltNum.Name = "cbCFltNum";
            this.cbCFltNum.Size = new System.Drawing.Size(317, 24);
            this.cbCFltNum.TabIndex = 18;
            this.cbCFltNum.SelectedIndexChanged += new System.EventHandler(this.cbCFltNum_SelectedIndexChanged);
            // 
            // cbCFltIntNum
            // 
            this.cbCFltIntNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCFltIntNum.FormattingEnabled = true;
            this.cbCFltIntNum.Location = new System.Drawing.Point(170, 167);
            this.cbCFltIntNum.Name = "cbCFltIntNum";
            this.cbCFltIntNum.Size = new System.Drawing.Size(317, 24);
            this.cbCFltIntNum.TabIndex = 19;
            this.cbCFltIntNum.SelectedIndexChanged += new System.EventHandler(this.cbCFltIntNum_SelectedIndexChanged);
            // 
            // cbMainOptions
            // 
            this.cbMainOptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMainOptions.FormattingEnabled = true;
            this.cbMainOptions.Location = new System.Drawing.Point(170, 20);
            this.cbMainOptions.Name = "cbMainOptions";
            this.cbMainOptions.Size = new System.Drawing.Size(317, 24);
            this.cbMainOptions.TabIndex = 20;
            this.cbMainOptions.SelectedValueChanged += new System.EventHandler(this.cbMainOptions_SelectedValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(11, 27);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(46, 17);
            this.label9.TabIndex = 21;
            this.label9.Text = "label9";
            // 
            // txtDelayTime
            // 
            this.txtDelayTime.Location = new System.Drawing.Point(170, 245);
            this.txtDelayTime.Mask = "00:00:00";
            this.txtDelayTime.Name = "txtDelayTime";
            this.txtDelayTime.Size = new System.Drawing.Size(199, 22);
            this.txtDelayTime.TabIndex = 24;
            this.txtDelayTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtDelayTime_Validating);

            // 
            // txtActiveTime
            // 
            this.txtActiveTime.Location = new System.Drawing.Point(170, 280);
            this.txtActiveTime.Mask = "00:00:00";
            this.txtActiveTime.Name = "txtActiveTime";
            this.txtActiveTime.Size = new System.Drawing.Size(199, 22);
            this.txtActiveTime.TabIndex = 25;
            this.txtActiveTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtActiveTime_Validating);
            // 
            // OutputEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtActiveTime);
            this.Controls.Add(this.txtDelayTime);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbMainOptions);
            this.Controls.Add(this.cbCFltIntNum);
            this.Controls.Add(this.cbCFltNum);
            this.Controls.Add(this.chkManualEnabled);
            this.Controls.Add(this.chkInverted);
            this.Controls.Add(this.cbOutputMode);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbOutputType);
            this.Name = "OutputEditor";
            this.Size = new System.Drawing.Size(510, 374);
            this.Load += new System.EventHandler(this.OutputEditor_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private ComboBox cbOutputType;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private ComboBox cbOutputMode;
        private CheckBox chkInverted;
        private CheckBox chkManualEnabled;
        private ComboBox cbCFltNum;
        private ComboBox cbCFltIntNum;
        private ComboBox cbMainOptions;
        private Label label9;
        private MaskedTextBox txtDelayTime;
        private MaskedTextBox txtActiveTime;
    }
}
