namespace SecurityCoder.Forms
{
    partial class FormOptions
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.mButtonCancel = new System.Windows.Forms.Button();
            this.mButtonOK = new System.Windows.Forms.Button();
            this.mGroupBoxGeneralProgram = new System.Windows.Forms.GroupBox();
            this.m_tableLayoutPanelGeneralProgram = new System.Windows.Forms.TableLayoutPanel();
            this.mLabelGeneralProgramLanguage = new System.Windows.Forms.Label();
            this.mComboBoxGeneralProgramLanguage = new System.Windows.Forms.ComboBox();
            this.mGroupBoxGeneralReader = new System.Windows.Forms.GroupBox();
            this.m_tableLayoutPanelGeneralReader = new System.Windows.Forms.TableLayoutPanel();
            this.mComboBoxGeneralReader = new System.Windows.Forms.ComboBox();
            this.mButtonGeneralReaderRefresh = new System.Windows.Forms.Button();
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer = new System.Windows.Forms.CheckBox();
            this.m_tableLayoutPanel.SuspendLayout();
            this.m_tableLayoutPanelButtons.SuspendLayout();
            this.mGroupBoxGeneralProgram.SuspendLayout();
            this.m_tableLayoutPanelGeneralProgram.SuspendLayout();
            this.mGroupBoxGeneralReader.SuspendLayout();
            this.m_tableLayoutPanelGeneralReader.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tableLayoutPanel
            // 
            this.m_tableLayoutPanel.ColumnCount = 1;
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanel.Controls.Add(this.m_tableLayoutPanelButtons, 0, 3);
            this.m_tableLayoutPanel.Controls.Add(this.mGroupBoxGeneralProgram, 0, 0);
            this.m_tableLayoutPanel.Controls.Add(this.mGroupBoxGeneralReader, 0, 2);
            this.m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.RowCount = 4;
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.Size = new System.Drawing.Size(404, 202);
            this.m_tableLayoutPanel.TabIndex = 0;
            // 
            // m_tableLayoutPanelButtons
            // 
            this.m_tableLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tableLayoutPanelButtons.AutoSize = true;
            this.m_tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_tableLayoutPanelButtons.ColumnCount = 3;
            this.m_tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanelButtons.Controls.Add(this.mButtonCancel, 2, 0);
            this.m_tableLayoutPanelButtons.Controls.Add(this.mButtonOK, 1, 0);
            this.m_tableLayoutPanelButtons.Location = new System.Drawing.Point(3, 170);
            this.m_tableLayoutPanelButtons.Name = "m_tableLayoutPanelButtons";
            this.m_tableLayoutPanelButtons.RowCount = 1;
            this.m_tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanelButtons.Size = new System.Drawing.Size(398, 29);
            this.m_tableLayoutPanelButtons.TabIndex = 2;
            // 
            // mButtonCancel
            // 
            this.mButtonCancel.AutoSize = true;
            this.mButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mButtonCancel.Location = new System.Drawing.Point(320, 3);
            this.mButtonCancel.Name = "mButtonCancel";
            this.mButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.mButtonCancel.TabIndex = 0;
            this.mButtonCancel.Text = "Cancel";
            this.mButtonCancel.UseVisualStyleBackColor = true;
            // 
            // mButtonOK
            // 
            this.mButtonOK.AutoSize = true;
            this.mButtonOK.Location = new System.Drawing.Point(239, 3);
            this.mButtonOK.Name = "mButtonOK";
            this.mButtonOK.Size = new System.Drawing.Size(75, 23);
            this.mButtonOK.TabIndex = 1;
            this.mButtonOK.Text = "OK";
            this.mButtonOK.UseVisualStyleBackColor = true;
            this.mButtonOK.Click += new System.EventHandler(this.Button_Click);
            // 
            // mGroupBoxGeneralProgram
            // 
            this.mGroupBoxGeneralProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mGroupBoxGeneralProgram.AutoSize = true;
            this.mGroupBoxGeneralProgram.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mGroupBoxGeneralProgram.Controls.Add(this.m_tableLayoutPanelGeneralProgram);
            this.mGroupBoxGeneralProgram.Location = new System.Drawing.Point(3, 3);
            this.mGroupBoxGeneralProgram.Name = "mGroupBoxGeneralProgram";
            this.mGroupBoxGeneralProgram.Size = new System.Drawing.Size(398, 46);
            this.mGroupBoxGeneralProgram.TabIndex = 4;
            this.mGroupBoxGeneralProgram.TabStop = false;
            this.mGroupBoxGeneralProgram.Text = "Program";
            // 
            // m_tableLayoutPanelGeneralProgram
            // 
            this.m_tableLayoutPanelGeneralProgram.AutoSize = true;
            this.m_tableLayoutPanelGeneralProgram.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_tableLayoutPanelGeneralProgram.ColumnCount = 2;
            this.m_tableLayoutPanelGeneralProgram.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanelGeneralProgram.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanelGeneralProgram.Controls.Add(this.mLabelGeneralProgramLanguage, 0, 0);
            this.m_tableLayoutPanelGeneralProgram.Controls.Add(this.mComboBoxGeneralProgramLanguage, 1, 0);
            this.m_tableLayoutPanelGeneralProgram.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_tableLayoutPanelGeneralProgram.Location = new System.Drawing.Point(3, 16);
            this.m_tableLayoutPanelGeneralProgram.Name = "m_tableLayoutPanelGeneralProgram";
            this.m_tableLayoutPanelGeneralProgram.RowCount = 1;
            this.m_tableLayoutPanelGeneralProgram.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanelGeneralProgram.Size = new System.Drawing.Size(392, 27);
            this.m_tableLayoutPanelGeneralProgram.TabIndex = 0;
            // 
            // mLabelGeneralProgramLanguage
            // 
            this.mLabelGeneralProgramLanguage.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.mLabelGeneralProgramLanguage.AutoSize = true;
            this.mLabelGeneralProgramLanguage.Location = new System.Drawing.Point(3, 7);
            this.mLabelGeneralProgramLanguage.Name = "mLabelGeneralProgramLanguage";
            this.mLabelGeneralProgramLanguage.Size = new System.Drawing.Size(58, 13);
            this.mLabelGeneralProgramLanguage.TabIndex = 0;
            this.mLabelGeneralProgramLanguage.Text = "Language:";
            // 
            // mComboBoxGeneralProgramLanguage
            // 
            this.mComboBoxGeneralProgramLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mComboBoxGeneralProgramLanguage.FormattingEnabled = true;
            this.mComboBoxGeneralProgramLanguage.Location = new System.Drawing.Point(67, 3);
            this.mComboBoxGeneralProgramLanguage.Name = "mComboBoxGeneralProgramLanguage";
            this.mComboBoxGeneralProgramLanguage.Size = new System.Drawing.Size(322, 21);
            this.mComboBoxGeneralProgramLanguage.TabIndex = 1;
            this.mComboBoxGeneralProgramLanguage.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            this.mComboBoxGeneralProgramLanguage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboBox_KeyPress);
            // 
            // mGroupBoxGeneralReader
            // 
            this.mGroupBoxGeneralReader.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mGroupBoxGeneralReader.AutoSize = true;
            this.mGroupBoxGeneralReader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mGroupBoxGeneralReader.Controls.Add(this.m_tableLayoutPanelGeneralReader);
            this.mGroupBoxGeneralReader.Location = new System.Drawing.Point(3, 55);
            this.mGroupBoxGeneralReader.Name = "mGroupBoxGeneralReader";
            this.mGroupBoxGeneralReader.Size = new System.Drawing.Size(398, 109);
            this.mGroupBoxGeneralReader.TabIndex = 3;
            this.mGroupBoxGeneralReader.TabStop = false;
            this.mGroupBoxGeneralReader.Text = "Reader";
            // 
            // m_tableLayoutPanelGeneralReader
            // 
            this.m_tableLayoutPanelGeneralReader.AutoSize = true;
            this.m_tableLayoutPanelGeneralReader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_tableLayoutPanelGeneralReader.ColumnCount = 2;
            this.m_tableLayoutPanelGeneralReader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanelGeneralReader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanelGeneralReader.Controls.Add(this.mComboBoxGeneralReader, 0, 0);
            this.m_tableLayoutPanelGeneralReader.Controls.Add(this.mButtonGeneralReaderRefresh, 1, 0);
            this.m_tableLayoutPanelGeneralReader.Controls.Add(this.mCheckBoxGeneralReaderAnnounceWithBuzzer, 0, 1);
            this.m_tableLayoutPanelGeneralReader.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_tableLayoutPanelGeneralReader.Location = new System.Drawing.Point(3, 16);
            this.m_tableLayoutPanelGeneralReader.Name = "m_tableLayoutPanelGeneralReader";
            this.m_tableLayoutPanelGeneralReader.RowCount = 2;
            this.m_tableLayoutPanelGeneralReader.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanelGeneralReader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanelGeneralReader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tableLayoutPanelGeneralReader.Size = new System.Drawing.Size(392, 90);
            this.m_tableLayoutPanelGeneralReader.TabIndex = 0;
            // 
            // mComboBoxGeneralReader
            // 
            this.mComboBoxGeneralReader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mComboBoxGeneralReader.FormattingEnabled = true;
            this.mComboBoxGeneralReader.Location = new System.Drawing.Point(3, 4);
            this.mComboBoxGeneralReader.Name = "mComboBoxGeneralReader";
            this.mComboBoxGeneralReader.Size = new System.Drawing.Size(310, 21);
            this.mComboBoxGeneralReader.TabIndex = 1;
            this.mComboBoxGeneralReader.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            this.mComboBoxGeneralReader.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboBox_KeyPress);
            // 
            // mButtonGeneralReaderRefresh
            // 
            this.mButtonGeneralReaderRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonGeneralReaderRefresh.AutoSize = true;
            this.mButtonGeneralReaderRefresh.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mButtonGeneralReaderRefresh.Image = global::SecurityCoder.Properties.Resources.button_refresh;
            this.mButtonGeneralReaderRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mButtonGeneralReaderRefresh.Location = new System.Drawing.Point(319, 3);
            this.mButtonGeneralReaderRefresh.Name = "mButtonGeneralReaderRefresh";
            this.mButtonGeneralReaderRefresh.Size = new System.Drawing.Size(70, 23);
            this.mButtonGeneralReaderRefresh.TabIndex = 0;
            this.mButtonGeneralReaderRefresh.Text = "Refresh";
            this.mButtonGeneralReaderRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.mButtonGeneralReaderRefresh.UseVisualStyleBackColor = true;
            this.mButtonGeneralReaderRefresh.Click += new System.EventHandler(this.Button_Click);
            // 
            // mCheckBoxGeneralReaderAnnounceWithBuzzer
            // 
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.AutoSize = true;
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.Location = new System.Drawing.Point(3, 32);
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.Name = "mCheckBoxGeneralReaderAnnounceWithBuzzer";
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.Size = new System.Drawing.Size(310, 17);
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.TabIndex = 2;
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.Text = "Use buzzer to inform when write operation succesed";
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.UseVisualStyleBackColor = true;
            this.mCheckBoxGeneralReaderAnnounceWithBuzzer.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // FormOptions
            // 
            this.AcceptButton = this.mButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mButtonCancel;
            this.ClientSize = new System.Drawing.Size(404, 202);
            this.Controls.Add(this.m_tableLayoutPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(420, 240);
            this.Name = "FormOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.Load += new System.EventHandler(this.Form_Load);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.Click += new System.EventHandler(this.Form_Shown);
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.m_tableLayoutPanel.PerformLayout();
            this.m_tableLayoutPanelButtons.ResumeLayout(false);
            this.m_tableLayoutPanelButtons.PerformLayout();
            this.mGroupBoxGeneralProgram.ResumeLayout(false);
            this.mGroupBoxGeneralProgram.PerformLayout();
            this.m_tableLayoutPanelGeneralProgram.ResumeLayout(false);
            this.m_tableLayoutPanelGeneralProgram.PerformLayout();
            this.mGroupBoxGeneralReader.ResumeLayout(false);
            this.mGroupBoxGeneralReader.PerformLayout();
            this.m_tableLayoutPanelGeneralReader.ResumeLayout(false);
            this.m_tableLayoutPanelGeneralReader.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel;
        protected System.Windows.Forms.TableLayoutPanel m_tableLayoutPanelButtons;
        protected System.Windows.Forms.Button mButtonCancel;
        protected System.Windows.Forms.Button mButtonOK;
        private System.Windows.Forms.GroupBox mGroupBoxGeneralReader;
        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanelGeneralReader;
        private System.Windows.Forms.Button mButtonGeneralReaderRefresh;
        private System.Windows.Forms.ComboBox mComboBoxGeneralReader;
        private System.Windows.Forms.GroupBox mGroupBoxGeneralProgram;
        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanelGeneralProgram;
        private System.Windows.Forms.Label mLabelGeneralProgramLanguage;
        private System.Windows.Forms.ComboBox mComboBoxGeneralProgramLanguage;
        private System.Windows.Forms.CheckBox mCheckBoxGeneralReaderAnnounceWithBuzzer;
    }
}
