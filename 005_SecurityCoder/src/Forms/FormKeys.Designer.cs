namespace SecurityCoder.Forms
{
    partial class FormKeys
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormKeys));
            this.mTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mTableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.mButtonOK = new System.Windows.Forms.Button();
            this.mButtonCancel = new System.Windows.Forms.Button();
            this.mGroupBoxKeys = new System.Windows.Forms.GroupBox();
            this.mTableLayoutPanelKeys = new System.Windows.Forms.TableLayoutPanel();
            this.mTextBoxKey = new System.Windows.Forms.TextBox();
            this.mButtonKeyUp = new System.Windows.Forms.Button();
            this.mButtonKeyDown = new System.Windows.Forms.Button();
            this.mButtonKeyRemove = new System.Windows.Forms.Button();
            this.mLabelKey = new System.Windows.Forms.Label();
            this.mLabelKeyDescription = new System.Windows.Forms.Label();
            this.mTextBoxKeyDescription = new System.Windows.Forms.TextBox();
            this.mDataGridViewKeys = new System.Windows.Forms.DataGridView();
            this.mButtonKeyUse = new System.Windows.Forms.Button();
            this.mButtonKeyAddNew = new System.Windows.Forms.Button();
            this.mCheckBoxKeyShow = new System.Windows.Forms.CheckBox();
            this.mTableLayoutPanel.SuspendLayout();
            this.mTableLayoutPanelButtons.SuspendLayout();
            this.mGroupBoxKeys.SuspendLayout();
            this.mTableLayoutPanelKeys.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mDataGridViewKeys)).BeginInit();
            this.SuspendLayout();
            // 
            // mTableLayoutPanel
            // 
            this.mTableLayoutPanel.AutoSize = true;
            this.mTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mTableLayoutPanel.ColumnCount = 1;
            this.mTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mTableLayoutPanel.Controls.Add(this.mTableLayoutPanelButtons, 0, 1);
            this.mTableLayoutPanel.Controls.Add(this.mGroupBoxKeys, 0, 0);
            this.mTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.mTableLayoutPanel.Name = "mTableLayoutPanel";
            this.mTableLayoutPanel.RowCount = 2;
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanel.Size = new System.Drawing.Size(457, 325);
            this.mTableLayoutPanel.TabIndex = 0;
            // 
            // mTableLayoutPanelButtons
            // 
            this.mTableLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mTableLayoutPanelButtons.AutoSize = true;
            this.mTableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mTableLayoutPanelButtons.ColumnCount = 3;
            this.mTableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mTableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mTableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mTableLayoutPanelButtons.Controls.Add(this.mButtonOK, 1, 0);
            this.mTableLayoutPanelButtons.Controls.Add(this.mButtonCancel, 2, 0);
            this.mTableLayoutPanelButtons.Location = new System.Drawing.Point(3, 293);
            this.mTableLayoutPanelButtons.Name = "mTableLayoutPanelButtons";
            this.mTableLayoutPanelButtons.RowCount = 1;
            this.mTableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanelButtons.Size = new System.Drawing.Size(451, 29);
            this.mTableLayoutPanelButtons.TabIndex = 0;
            // 
            // mButtonOK
            // 
            this.mButtonOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mButtonOK.Location = new System.Drawing.Point(292, 3);
            this.mButtonOK.Name = "mButtonOK";
            this.mButtonOK.Size = new System.Drawing.Size(75, 23);
            this.mButtonOK.TabIndex = 0;
            this.mButtonOK.Text = "OK";
            this.mButtonOK.UseVisualStyleBackColor = true;
            this.mButtonOK.Click += new System.EventHandler(this.Button_Click);
            // 
            // mButtonCancel
            // 
            this.mButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mButtonCancel.Location = new System.Drawing.Point(373, 3);
            this.mButtonCancel.Name = "mButtonCancel";
            this.mButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.mButtonCancel.TabIndex = 1;
            this.mButtonCancel.Text = "Cancel";
            this.mButtonCancel.UseVisualStyleBackColor = true;
            // 
            // mGroupBoxKeys
            // 
            this.mGroupBoxKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mGroupBoxKeys.AutoSize = true;
            this.mGroupBoxKeys.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mGroupBoxKeys.Controls.Add(this.mTableLayoutPanelKeys);
            this.mGroupBoxKeys.Location = new System.Drawing.Point(3, 3);
            this.mGroupBoxKeys.Name = "mGroupBoxKeys";
            this.mGroupBoxKeys.Size = new System.Drawing.Size(451, 284);
            this.mGroupBoxKeys.TabIndex = 1;
            this.mGroupBoxKeys.TabStop = false;
            this.mGroupBoxKeys.Text = "Keys list";
            // 
            // mTableLayoutPanelKeys
            // 
            this.mTableLayoutPanelKeys.AutoSize = true;
            this.mTableLayoutPanelKeys.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mTableLayoutPanelKeys.ColumnCount = 3;
            this.mTableLayoutPanelKeys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mTableLayoutPanelKeys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mTableLayoutPanelKeys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mTableLayoutPanelKeys.Controls.Add(this.mTextBoxKey, 1, 0);
            this.mTableLayoutPanelKeys.Controls.Add(this.mButtonKeyUp, 2, 3);
            this.mTableLayoutPanelKeys.Controls.Add(this.mButtonKeyDown, 2, 4);
            this.mTableLayoutPanelKeys.Controls.Add(this.mButtonKeyRemove, 2, 5);
            this.mTableLayoutPanelKeys.Controls.Add(this.mLabelKey, 0, 0);
            this.mTableLayoutPanelKeys.Controls.Add(this.mLabelKeyDescription, 0, 1);
            this.mTableLayoutPanelKeys.Controls.Add(this.mTextBoxKeyDescription, 1, 1);
            this.mTableLayoutPanelKeys.Controls.Add(this.mDataGridViewKeys, 0, 2);
            this.mTableLayoutPanelKeys.Controls.Add(this.mButtonKeyUse, 2, 2);
            this.mTableLayoutPanelKeys.Controls.Add(this.mButtonKeyAddNew, 2, 1);
            this.mTableLayoutPanelKeys.Controls.Add(this.mCheckBoxKeyShow, 2, 0);
            this.mTableLayoutPanelKeys.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTableLayoutPanelKeys.Location = new System.Drawing.Point(3, 16);
            this.mTableLayoutPanelKeys.Name = "mTableLayoutPanelKeys";
            this.mTableLayoutPanelKeys.RowCount = 7;
            this.mTableLayoutPanelKeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanelKeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanelKeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanelKeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanelKeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanelKeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mTableLayoutPanelKeys.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mTableLayoutPanelKeys.Size = new System.Drawing.Size(445, 265);
            this.mTableLayoutPanelKeys.TabIndex = 0;
            // 
            // mTextBoxKey
            // 
            this.mTextBoxKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mTextBoxKey.Location = new System.Drawing.Point(72, 3);
            this.mTextBoxKey.Name = "mTextBoxKey";
            this.mTextBoxKey.PasswordChar = '*';
            this.mTextBoxKey.Size = new System.Drawing.Size(265, 20);
            this.mTextBoxKey.TabIndex = 1;
            this.mTextBoxKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
            this.mTextBoxKey.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // mButtonKeyUp
            // 
            this.mButtonKeyUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonKeyUp.AutoSize = true;
            this.mButtonKeyUp.Location = new System.Drawing.Point(343, 87);
            this.mButtonKeyUp.Name = "mButtonKeyUp";
            this.mButtonKeyUp.Size = new System.Drawing.Size(99, 23);
            this.mButtonKeyUp.TabIndex = 2;
            this.mButtonKeyUp.Text = "Up";
            this.mButtonKeyUp.UseVisualStyleBackColor = true;
            this.mButtonKeyUp.Click += new System.EventHandler(this.Button_Click);
            // 
            // mButtonKeyDown
            // 
            this.mButtonKeyDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonKeyDown.Location = new System.Drawing.Point(343, 116);
            this.mButtonKeyDown.Name = "mButtonKeyDown";
            this.mButtonKeyDown.Size = new System.Drawing.Size(99, 23);
            this.mButtonKeyDown.TabIndex = 3;
            this.mButtonKeyDown.Text = "Down";
            this.mButtonKeyDown.UseVisualStyleBackColor = true;
            this.mButtonKeyDown.Click += new System.EventHandler(this.Button_Click);
            // 
            // mButtonKeyRemove
            // 
            this.mButtonKeyRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonKeyRemove.AutoSize = true;
            this.mButtonKeyRemove.Location = new System.Drawing.Point(343, 145);
            this.mButtonKeyRemove.Name = "mButtonKeyRemove";
            this.mButtonKeyRemove.Size = new System.Drawing.Size(99, 23);
            this.mButtonKeyRemove.TabIndex = 4;
            this.mButtonKeyRemove.Text = "Remove";
            this.mButtonKeyRemove.UseVisualStyleBackColor = true;
            this.mButtonKeyRemove.Click += new System.EventHandler(this.Button_Click);
            // 
            // mLabelKey
            // 
            this.mLabelKey.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.mLabelKey.AutoSize = true;
            this.mLabelKey.Location = new System.Drawing.Point(38, 6);
            this.mLabelKey.Name = "mLabelKey";
            this.mLabelKey.Size = new System.Drawing.Size(28, 13);
            this.mLabelKey.TabIndex = 6;
            this.mLabelKey.Text = "Key:";
            // 
            // mLabelKeyDescription
            // 
            this.mLabelKeyDescription.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.mLabelKeyDescription.AutoSize = true;
            this.mLabelKeyDescription.Location = new System.Drawing.Point(3, 34);
            this.mLabelKeyDescription.Name = "mLabelKeyDescription";
            this.mLabelKeyDescription.Size = new System.Drawing.Size(63, 13);
            this.mLabelKeyDescription.TabIndex = 7;
            this.mLabelKeyDescription.Text = "Description:";
            // 
            // mTextBoxKeyDescription
            // 
            this.mTextBoxKeyDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mTextBoxKeyDescription.Location = new System.Drawing.Point(72, 30);
            this.mTextBoxKeyDescription.Name = "mTextBoxKeyDescription";
            this.mTextBoxKeyDescription.Size = new System.Drawing.Size(265, 20);
            this.mTextBoxKeyDescription.TabIndex = 8;
            this.mTextBoxKeyDescription.Text = "Key description";
            this.mTextBoxKeyDescription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
            // 
            // mDataGridViewKeys
            // 
            this.mDataGridViewKeys.AllowUserToAddRows = false;
            this.mDataGridViewKeys.AllowUserToDeleteRows = false;
            this.mDataGridViewKeys.AllowUserToResizeColumns = false;
            this.mDataGridViewKeys.AllowUserToResizeRows = false;
            this.mDataGridViewKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mDataGridViewKeys.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.mDataGridViewKeys.BackgroundColor = System.Drawing.SystemColors.Window;
            this.mDataGridViewKeys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mTableLayoutPanelKeys.SetColumnSpan(this.mDataGridViewKeys, 2);
            this.mDataGridViewKeys.Location = new System.Drawing.Point(3, 58);
            this.mDataGridViewKeys.MultiSelect = false;
            this.mDataGridViewKeys.Name = "mDataGridViewKeys";
            this.mDataGridViewKeys.RowHeadersVisible = false;
            this.mTableLayoutPanelKeys.SetRowSpan(this.mDataGridViewKeys, 5);
            this.mDataGridViewKeys.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.mDataGridViewKeys.Size = new System.Drawing.Size(334, 204);
            this.mDataGridViewKeys.TabIndex = 5;
            this.mDataGridViewKeys.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellContentClick);
            this.mDataGridViewKeys.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.mDataGridViewKeys.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            this.mDataGridViewKeys.Resize += new System.EventHandler(this.DataGridView_Resize);
            // 
            // mButtonKeyUse
            // 
            this.mButtonKeyUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonKeyUse.Location = new System.Drawing.Point(343, 58);
            this.mButtonKeyUse.Name = "mButtonKeyUse";
            this.mButtonKeyUse.Size = new System.Drawing.Size(99, 23);
            this.mButtonKeyUse.TabIndex = 10;
            this.mButtonKeyUse.Text = "Use this key";
            this.mButtonKeyUse.UseVisualStyleBackColor = true;
            this.mButtonKeyUse.Click += new System.EventHandler(this.Button_Click);
            // 
            // mButtonKeyAddNew
            // 
            this.mButtonKeyAddNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mButtonKeyAddNew.AutoSize = true;
            this.mButtonKeyAddNew.Location = new System.Drawing.Point(343, 29);
            this.mButtonKeyAddNew.Name = "mButtonKeyAddNew";
            this.mButtonKeyAddNew.Size = new System.Drawing.Size(99, 23);
            this.mButtonKeyAddNew.TabIndex = 0;
            this.mButtonKeyAddNew.Text = "Add new";
            this.mButtonKeyAddNew.UseVisualStyleBackColor = true;
            this.mButtonKeyAddNew.Click += new System.EventHandler(this.Button_Click);
            // 
            // mCheckBoxKeyShow
            // 
            this.mCheckBoxKeyShow.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mCheckBoxKeyShow.AutoSize = true;
            this.mCheckBoxKeyShow.Location = new System.Drawing.Point(343, 4);
            this.mCheckBoxKeyShow.Name = "mCheckBoxKeyShow";
            this.mCheckBoxKeyShow.Size = new System.Drawing.Size(73, 17);
            this.mCheckBoxKeyShow.TabIndex = 11;
            this.mCheckBoxKeyShow.Text = "Show key";
            this.mCheckBoxKeyShow.UseVisualStyleBackColor = true;
            this.mCheckBoxKeyShow.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // FormKeys
            // 
            this.AcceptButton = this.mButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mButtonCancel;
            this.ClientSize = new System.Drawing.Size(457, 325);
            this.Controls.Add(this.mTableLayoutPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(473, 363);
            this.Name = "FormKeys";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Keys";
            this.Load += new System.EventHandler(this.FormKeys_Load);
            this.Shown += new System.EventHandler(this.FormKeys_Shown);
            this.mTableLayoutPanel.ResumeLayout(false);
            this.mTableLayoutPanel.PerformLayout();
            this.mTableLayoutPanelButtons.ResumeLayout(false);
            this.mGroupBoxKeys.ResumeLayout(false);
            this.mGroupBoxKeys.PerformLayout();
            this.mTableLayoutPanelKeys.ResumeLayout(false);
            this.mTableLayoutPanelKeys.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mDataGridViewKeys)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelButtons;
        private System.Windows.Forms.Button mButtonOK;
        private System.Windows.Forms.Button mButtonCancel;
        private System.Windows.Forms.GroupBox mGroupBoxKeys;
        private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelKeys;
        private System.Windows.Forms.Button mButtonKeyAddNew;
        private System.Windows.Forms.TextBox mTextBoxKey;
        private System.Windows.Forms.Button mButtonKeyUp;
        private System.Windows.Forms.Button mButtonKeyDown;
        private System.Windows.Forms.Button mButtonKeyRemove;
        private System.Windows.Forms.DataGridView mDataGridViewKeys;
        private System.Windows.Forms.Label mLabelKey;
        private System.Windows.Forms.Label mLabelKeyDescription;
        private System.Windows.Forms.TextBox mTextBoxKeyDescription;
        private System.Windows.Forms.Button mButtonKeyUse;
        private System.Windows.Forms.CheckBox mCheckBoxKeyShow;
    }
}
