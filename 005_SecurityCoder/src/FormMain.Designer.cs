namespace SecurityCoder
{
  partial class FormMain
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
      this.mTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.mGroupBoxSettings = new System.Windows.Forms.GroupBox();
      this.mTableLayoutPanelReader = new System.Windows.Forms.TableLayoutPanel();
      this.mLabelSettingsReaderPort = new System.Windows.Forms.Label();
      this.mComboBoxReaderMifare = new System.Windows.Forms.ComboBox();
      this.mGroupBoxMasterCard = new System.Windows.Forms.GroupBox();
      this.mTableLayoutPanelMasterCard = new System.Windows.Forms.TableLayoutPanel();
      this.mNumericUpDownMasterCardBlockNum = new System.Windows.Forms.NumericUpDown();
      this.mLabelMasterCardWorkMode = new System.Windows.Forms.Label();
      this.mLabelMasterCardSectorNum = new System.Windows.Forms.Label();
      this.mLabelKey = new System.Windows.Forms.Label();
      this.mTextBoxKey = new System.Windows.Forms.TextBox();
      this.mNumericUpDownMasterCardSectorNum = new System.Windows.Forms.NumericUpDown();
      this.mComboBoxMasterCardWorkMode = new System.Windows.Forms.ComboBox();
      this.mLabelMasterCardBlockNum = new System.Windows.Forms.Label();
      this.mTableLayoutPanelCardKey = new System.Windows.Forms.TableLayoutPanel();
      this.mButtonCardKeyGenerateRandom = new System.Windows.Forms.Button();
      this.mButtonCardKeyAddToList = new System.Windows.Forms.Button();
      this.mButtonCardKeyShowList = new System.Windows.Forms.Button();
      this.mCheckBoxMasterCardKeyShow = new System.Windows.Forms.CheckBox();
      this.mLabelKeyDescription = new System.Windows.Forms.Label();
      this.mGroupBoxUserCard = new System.Windows.Forms.GroupBox();
      this.mTableLayoutPanelUserCard = new System.Windows.Forms.TableLayoutPanel();
      this.mLabelUserCardData = new System.Windows.Forms.Label();
      this.mTextBoxUserCardData = new System.Windows.Forms.TextBox();
      this.mButtonUserCardGenerateUnique = new System.Windows.Forms.Button();
      this.mCheckBoxUserCardGenerateBeforeWrite = new System.Windows.Forms.CheckBox();
      this.mGroupBoxCard = new System.Windows.Forms.GroupBox();
      this.mTableLayoutPanelCard = new System.Windows.Forms.TableLayoutPanel();
      this.mLabelCardType = new System.Windows.Forms.Label();
      this.mComboBoxCardType = new System.Windows.Forms.ComboBox();
      this.mButtonSettingsSettings = new System.Windows.Forms.Button();
      this.mButtonSettingsPortRefresh = new System.Windows.Forms.Button();
      this.mButtonCardWrite = new System.Windows.Forms.Button();
      this.mButtonCardRead = new System.Windows.Forms.Button();
      this.mButtonCardWriteCyclically = new System.Windows.Forms.Button();
      this.mButtonCardClear = new System.Windows.Forms.Button();
      this.mButtonCardClearCyclically = new System.Windows.Forms.Button();
      this.mTableLayoutPanel.SuspendLayout();
      this.mGroupBoxSettings.SuspendLayout();
      this.mTableLayoutPanelReader.SuspendLayout();
      this.mGroupBoxMasterCard.SuspendLayout();
      this.mTableLayoutPanelMasterCard.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.mNumericUpDownMasterCardBlockNum)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.mNumericUpDownMasterCardSectorNum)).BeginInit();
      this.mTableLayoutPanelCardKey.SuspendLayout();
      this.mGroupBoxUserCard.SuspendLayout();
      this.mTableLayoutPanelUserCard.SuspendLayout();
      this.mGroupBoxCard.SuspendLayout();
      this.mTableLayoutPanelCard.SuspendLayout();
      this.SuspendLayout();
      // 
      // mTableLayoutPanel
      // 
      this.mTableLayoutPanel.ColumnCount = 1;
      this.mTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mTableLayoutPanel.Controls.Add(this.mGroupBoxSettings, 0, 0);
      this.mTableLayoutPanel.Controls.Add(this.mGroupBoxMasterCard, 0, 2);
      this.mTableLayoutPanel.Controls.Add(this.mGroupBoxUserCard, 0, 3);
      this.mTableLayoutPanel.Controls.Add(this.mGroupBoxCard, 0, 1);
      this.mTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.mTableLayoutPanel.Name = "mTableLayoutPanel";
      this.mTableLayoutPanel.RowCount = 4;
      this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.62701F));
      this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 44.37299F));
      this.mTableLayoutPanel.Size = new System.Drawing.Size(584, 462);
      this.mTableLayoutPanel.TabIndex = 0;
      // 
      // mGroupBoxSettings
      // 
      this.mGroupBoxSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.mGroupBoxSettings.AutoSize = true;
      this.mGroupBoxSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mGroupBoxSettings.Controls.Add(this.mTableLayoutPanelReader);
      this.mGroupBoxSettings.Location = new System.Drawing.Point(3, 3);
      this.mGroupBoxSettings.Name = "mGroupBoxSettings";
      this.mGroupBoxSettings.Size = new System.Drawing.Size(578, 48);
      this.mGroupBoxSettings.TabIndex = 0;
      this.mGroupBoxSettings.TabStop = false;
      this.mGroupBoxSettings.Text = "Settings";
      // 
      // mTableLayoutPanelReader
      // 
      this.mTableLayoutPanelReader.AutoSize = true;
      this.mTableLayoutPanelReader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mTableLayoutPanelReader.ColumnCount = 4;
      this.mTableLayoutPanelReader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelReader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.mTableLayoutPanelReader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelReader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelReader.Controls.Add(this.mButtonSettingsSettings, 3, 0);
      this.mTableLayoutPanelReader.Controls.Add(this.mLabelSettingsReaderPort, 0, 0);
      this.mTableLayoutPanelReader.Controls.Add(this.mComboBoxReaderMifare, 1, 0);
      this.mTableLayoutPanelReader.Controls.Add(this.mButtonSettingsPortRefresh, 2, 0);
      this.mTableLayoutPanelReader.Dock = System.Windows.Forms.DockStyle.Top;
      this.mTableLayoutPanelReader.Location = new System.Drawing.Point(3, 16);
      this.mTableLayoutPanelReader.Name = "mTableLayoutPanelReader";
      this.mTableLayoutPanelReader.RowCount = 1;
      this.mTableLayoutPanelReader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.mTableLayoutPanelReader.Size = new System.Drawing.Size(572, 29);
      this.mTableLayoutPanelReader.TabIndex = 0;
      // 
      // mLabelSettingsReaderPort
      // 
      this.mLabelSettingsReaderPort.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.mLabelSettingsReaderPort.AutoSize = true;
      this.mLabelSettingsReaderPort.Location = new System.Drawing.Point(3, 8);
      this.mLabelSettingsReaderPort.Name = "mLabelSettingsReaderPort";
      this.mLabelSettingsReaderPort.Size = new System.Drawing.Size(87, 13);
      this.mLabelSettingsReaderPort.TabIndex = 0;
      this.mLabelSettingsReaderPort.Text = "Programmer port:";
      // 
      // mComboBoxReaderMifare
      // 
      this.mComboBoxReaderMifare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mComboBoxReaderMifare.FormattingEnabled = true;
      this.mComboBoxReaderMifare.Location = new System.Drawing.Point(96, 4);
      this.mComboBoxReaderMifare.Name = "mComboBoxReaderMifare";
      this.mComboBoxReaderMifare.Size = new System.Drawing.Size(320, 21);
      this.mComboBoxReaderMifare.TabIndex = 2;
      this.mComboBoxReaderMifare.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
      this.mComboBoxReaderMifare.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboBox_KeyPress);
      // 
      // mGroupBoxMasterCard
      // 
      this.mGroupBoxMasterCard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.mGroupBoxMasterCard.AutoSize = true;
      this.mGroupBoxMasterCard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mGroupBoxMasterCard.Controls.Add(this.mTableLayoutPanelMasterCard);
      this.mGroupBoxMasterCard.Location = new System.Drawing.Point(3, 140);
      this.mGroupBoxMasterCard.Name = "mGroupBoxMasterCard";
      this.mGroupBoxMasterCard.Size = new System.Drawing.Size(578, 174);
      this.mGroupBoxMasterCard.TabIndex = 2;
      this.mGroupBoxMasterCard.TabStop = false;
      this.mGroupBoxMasterCard.Text = "Master card";
      // 
      // mTableLayoutPanelMasterCard
      // 
      this.mTableLayoutPanelMasterCard.AutoSize = true;
      this.mTableLayoutPanelMasterCard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mTableLayoutPanelMasterCard.ColumnCount = 4;
      this.mTableLayoutPanelMasterCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelMasterCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelMasterCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelMasterCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mNumericUpDownMasterCardBlockNum, 3, 1);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mLabelMasterCardWorkMode, 0, 0);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mLabelMasterCardSectorNum, 0, 1);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mLabelKey, 0, 2);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mTextBoxKey, 1, 2);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mNumericUpDownMasterCardSectorNum, 1, 1);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mComboBoxMasterCardWorkMode, 1, 0);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mLabelMasterCardBlockNum, 2, 1);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mTableLayoutPanelCardKey, 1, 4);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mCheckBoxMasterCardKeyShow, 1, 3);
      this.mTableLayoutPanelMasterCard.Controls.Add(this.mLabelKeyDescription, 3, 2);
      this.mTableLayoutPanelMasterCard.Dock = System.Windows.Forms.DockStyle.Top;
      this.mTableLayoutPanelMasterCard.Location = new System.Drawing.Point(3, 16);
      this.mTableLayoutPanelMasterCard.Name = "mTableLayoutPanelMasterCard";
      this.mTableLayoutPanelMasterCard.RowCount = 6;
      this.mTableLayoutPanelMasterCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelMasterCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelMasterCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelMasterCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelMasterCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelMasterCard.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mTableLayoutPanelMasterCard.Size = new System.Drawing.Size(572, 155);
      this.mTableLayoutPanelMasterCard.TabIndex = 0;
      this.mTableLayoutPanelMasterCard.Click += new System.EventHandler(this.Button_Click);
      // 
      // mNumericUpDownMasterCardBlockNum
      // 
      this.mNumericUpDownMasterCardBlockNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.mNumericUpDownMasterCardBlockNum.Location = new System.Drawing.Point(291, 30);
      this.mNumericUpDownMasterCardBlockNum.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.mNumericUpDownMasterCardBlockNum.Name = "mNumericUpDownMasterCardBlockNum";
      this.mNumericUpDownMasterCardBlockNum.Size = new System.Drawing.Size(120, 20);
      this.mNumericUpDownMasterCardBlockNum.TabIndex = 5;
      // 
      // mLabelMasterCardWorkMode
      // 
      this.mLabelMasterCardWorkMode.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.mLabelMasterCardWorkMode.AutoSize = true;
      this.mLabelMasterCardWorkMode.Location = new System.Drawing.Point(28, 7);
      this.mLabelMasterCardWorkMode.Name = "mLabelMasterCardWorkMode";
      this.mLabelMasterCardWorkMode.Size = new System.Drawing.Size(65, 13);
      this.mLabelMasterCardWorkMode.TabIndex = 0;
      this.mLabelMasterCardWorkMode.Text = "Work mode:";
      // 
      // mLabelMasterCardSectorNum
      // 
      this.mLabelMasterCardSectorNum.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.mLabelMasterCardSectorNum.AutoSize = true;
      this.mLabelMasterCardSectorNum.Location = new System.Drawing.Point(29, 33);
      this.mLabelMasterCardSectorNum.Name = "mLabelMasterCardSectorNum";
      this.mLabelMasterCardSectorNum.Size = new System.Drawing.Size(64, 13);
      this.mLabelMasterCardSectorNum.TabIndex = 2;
      this.mLabelMasterCardSectorNum.Text = "Sector num:";
      // 
      // mLabelKey
      // 
      this.mLabelKey.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.mLabelKey.AutoSize = true;
      this.mLabelKey.Location = new System.Drawing.Point(3, 59);
      this.mLabelKey.Name = "mLabelKey";
      this.mLabelKey.Size = new System.Drawing.Size(90, 13);
      this.mLabelKey.TabIndex = 6;
      this.mLabelKey.Text = "System key [hex]:";
      // 
      // mTextBoxKey
      // 
      this.mTextBoxKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mTableLayoutPanelMasterCard.SetColumnSpan(this.mTextBoxKey, 2);
      this.mTextBoxKey.Location = new System.Drawing.Point(99, 56);
      this.mTextBoxKey.Name = "mTextBoxKey";
      this.mTextBoxKey.PasswordChar = '*';
      this.mTextBoxKey.Size = new System.Drawing.Size(186, 20);
      this.mTextBoxKey.TabIndex = 7;
      this.mTextBoxKey.Text = "55 55 55 55 55 55";
      this.mTextBoxKey.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
      this.mTextBoxKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
      this.mTextBoxKey.Leave += new System.EventHandler(this.TextBox_Leave);
      // 
      // mNumericUpDownMasterCardSectorNum
      // 
      this.mNumericUpDownMasterCardSectorNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.mNumericUpDownMasterCardSectorNum.Location = new System.Drawing.Point(99, 30);
      this.mNumericUpDownMasterCardSectorNum.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
      this.mNumericUpDownMasterCardSectorNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.mNumericUpDownMasterCardSectorNum.Name = "mNumericUpDownMasterCardSectorNum";
      this.mNumericUpDownMasterCardSectorNum.Size = new System.Drawing.Size(120, 20);
      this.mNumericUpDownMasterCardSectorNum.TabIndex = 3;
      this.mNumericUpDownMasterCardSectorNum.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
      // 
      // mComboBoxMasterCardWorkMode
      // 
      this.mComboBoxMasterCardWorkMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mTableLayoutPanelMasterCard.SetColumnSpan(this.mComboBoxMasterCardWorkMode, 3);
      this.mComboBoxMasterCardWorkMode.FormattingEnabled = true;
      this.mComboBoxMasterCardWorkMode.Location = new System.Drawing.Point(99, 3);
      this.mComboBoxMasterCardWorkMode.Name = "mComboBoxMasterCardWorkMode";
      this.mComboBoxMasterCardWorkMode.Size = new System.Drawing.Size(470, 21);
      this.mComboBoxMasterCardWorkMode.TabIndex = 1;
      this.mComboBoxMasterCardWorkMode.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
      this.mComboBoxMasterCardWorkMode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboBox_KeyPress);
      // 
      // mLabelMasterCardBlockNum
      // 
      this.mLabelMasterCardBlockNum.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.mLabelMasterCardBlockNum.AutoSize = true;
      this.mLabelMasterCardBlockNum.Location = new System.Drawing.Point(225, 33);
      this.mLabelMasterCardBlockNum.Name = "mLabelMasterCardBlockNum";
      this.mLabelMasterCardBlockNum.Size = new System.Drawing.Size(60, 13);
      this.mLabelMasterCardBlockNum.TabIndex = 4;
      this.mLabelMasterCardBlockNum.Text = "Block num:";
      // 
      // mTableLayoutPanelCardKey
      // 
      this.mTableLayoutPanelCardKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mTableLayoutPanelCardKey.AutoSize = true;
      this.mTableLayoutPanelCardKey.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mTableLayoutPanelCardKey.ColumnCount = 4;
      this.mTableLayoutPanelMasterCard.SetColumnSpan(this.mTableLayoutPanelCardKey, 3);
      this.mTableLayoutPanelCardKey.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelCardKey.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelCardKey.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelCardKey.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 252F));
      this.mTableLayoutPanelCardKey.Controls.Add(this.mButtonCardKeyGenerateRandom, 0, 0);
      this.mTableLayoutPanelCardKey.Controls.Add(this.mButtonCardKeyAddToList, 1, 0);
      this.mTableLayoutPanelCardKey.Controls.Add(this.mButtonCardKeyShowList, 2, 0);
      this.mTableLayoutPanelCardKey.Location = new System.Drawing.Point(99, 105);
      this.mTableLayoutPanelCardKey.Name = "mTableLayoutPanelCardKey";
      this.mTableLayoutPanelCardKey.RowCount = 1;
      this.mTableLayoutPanelCardKey.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelCardKey.Size = new System.Drawing.Size(470, 29);
      this.mTableLayoutPanelCardKey.TabIndex = 10;
      // 
      // mButtonCardKeyGenerateRandom
      // 
      this.mButtonCardKeyGenerateRandom.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.mButtonCardKeyGenerateRandom.AutoSize = true;
      this.mButtonCardKeyGenerateRandom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonCardKeyGenerateRandom.Location = new System.Drawing.Point(3, 3);
      this.mButtonCardKeyGenerateRandom.Name = "mButtonCardKeyGenerateRandom";
      this.mButtonCardKeyGenerateRandom.Size = new System.Drawing.Size(99, 23);
      this.mButtonCardKeyGenerateRandom.TabIndex = 8;
      this.mButtonCardKeyGenerateRandom.Text = "Generate random";
      this.mButtonCardKeyGenerateRandom.UseVisualStyleBackColor = true;
      this.mButtonCardKeyGenerateRandom.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonCardKeyAddToList
      // 
      this.mButtonCardKeyAddToList.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.mButtonCardKeyAddToList.AutoSize = true;
      this.mButtonCardKeyAddToList.Location = new System.Drawing.Point(108, 3);
      this.mButtonCardKeyAddToList.Name = "mButtonCardKeyAddToList";
      this.mButtonCardKeyAddToList.Size = new System.Drawing.Size(75, 23);
      this.mButtonCardKeyAddToList.TabIndex = 9;
      this.mButtonCardKeyAddToList.Text = "Add to list";
      this.mButtonCardKeyAddToList.UseVisualStyleBackColor = true;
      this.mButtonCardKeyAddToList.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonCardKeyShowList
      // 
      this.mButtonCardKeyShowList.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.mButtonCardKeyShowList.AutoSize = true;
      this.mButtonCardKeyShowList.Location = new System.Drawing.Point(189, 3);
      this.mButtonCardKeyShowList.Name = "mButtonCardKeyShowList";
      this.mButtonCardKeyShowList.Size = new System.Drawing.Size(75, 23);
      this.mButtonCardKeyShowList.TabIndex = 10;
      this.mButtonCardKeyShowList.Text = "Show list";
      this.mButtonCardKeyShowList.UseVisualStyleBackColor = true;
      this.mButtonCardKeyShowList.Click += new System.EventHandler(this.Button_Click);
      // 
      // mCheckBoxMasterCardKeyShow
      // 
      this.mCheckBoxMasterCardKeyShow.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.mCheckBoxMasterCardKeyShow.AutoSize = true;
      this.mCheckBoxMasterCardKeyShow.Location = new System.Drawing.Point(99, 82);
      this.mCheckBoxMasterCardKeyShow.Name = "mCheckBoxMasterCardKeyShow";
      this.mCheckBoxMasterCardKeyShow.Size = new System.Drawing.Size(73, 17);
      this.mCheckBoxMasterCardKeyShow.TabIndex = 9;
      this.mCheckBoxMasterCardKeyShow.Text = "Show key";
      this.mCheckBoxMasterCardKeyShow.UseVisualStyleBackColor = true;
      this.mCheckBoxMasterCardKeyShow.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
      // 
      // mLabelKeyDescription
      // 
      this.mLabelKeyDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mLabelKeyDescription.AutoEllipsis = true;
      this.mLabelKeyDescription.AutoSize = true;
      this.mLabelKeyDescription.Location = new System.Drawing.Point(291, 59);
      this.mLabelKeyDescription.Name = "mLabelKeyDescription";
      this.mLabelKeyDescription.Size = new System.Drawing.Size(278, 13);
      this.mLabelKeyDescription.TabIndex = 11;
      // 
      // mGroupBoxUserCard
      // 
      this.mGroupBoxUserCard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.mGroupBoxUserCard.AutoSize = true;
      this.mGroupBoxUserCard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mGroupBoxUserCard.Controls.Add(this.mTableLayoutPanelUserCard);
      this.mGroupBoxUserCard.Location = new System.Drawing.Point(3, 320);
      this.mGroupBoxUserCard.Name = "mGroupBoxUserCard";
      this.mGroupBoxUserCard.Size = new System.Drawing.Size(578, 139);
      this.mGroupBoxUserCard.TabIndex = 3;
      this.mGroupBoxUserCard.TabStop = false;
      this.mGroupBoxUserCard.Text = "User card";
      // 
      // mTableLayoutPanelUserCard
      // 
      this.mTableLayoutPanelUserCard.AutoSize = true;
      this.mTableLayoutPanelUserCard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mTableLayoutPanelUserCard.ColumnCount = 3;
      this.mTableLayoutPanelUserCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelUserCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.mTableLayoutPanelUserCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 102F));
      this.mTableLayoutPanelUserCard.Controls.Add(this.mLabelUserCardData, 0, 0);
      this.mTableLayoutPanelUserCard.Controls.Add(this.mTextBoxUserCardData, 1, 0);
      this.mTableLayoutPanelUserCard.Controls.Add(this.mButtonUserCardGenerateUnique, 2, 0);
      this.mTableLayoutPanelUserCard.Controls.Add(this.mCheckBoxUserCardGenerateBeforeWrite, 1, 2);
      this.mTableLayoutPanelUserCard.Dock = System.Windows.Forms.DockStyle.Top;
      this.mTableLayoutPanelUserCard.Location = new System.Drawing.Point(3, 16);
      this.mTableLayoutPanelUserCard.Name = "mTableLayoutPanelUserCard";
      this.mTableLayoutPanelUserCard.RowCount = 4;
      this.mTableLayoutPanelUserCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelUserCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelUserCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelUserCard.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.mTableLayoutPanelUserCard.Size = new System.Drawing.Size(572, 120);
      this.mTableLayoutPanelUserCard.TabIndex = 0;
      // 
      // mLabelUserCardData
      // 
      this.mLabelUserCardData.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.mLabelUserCardData.AutoSize = true;
      this.mLabelUserCardData.Location = new System.Drawing.Point(3, 8);
      this.mLabelUserCardData.Name = "mLabelUserCardData";
      this.mLabelUserCardData.Size = new System.Drawing.Size(91, 13);
      this.mLabelUserCardData.TabIndex = 0;
      this.mLabelUserCardData.Text = "Sector data [hex]:";
      // 
      // mTextBoxUserCardData
      // 
      this.mTextBoxUserCardData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mTextBoxUserCardData.Location = new System.Drawing.Point(100, 4);
      this.mTextBoxUserCardData.Name = "mTextBoxUserCardData";
      this.mTextBoxUserCardData.Size = new System.Drawing.Size(367, 20);
      this.mTextBoxUserCardData.TabIndex = 1;
      this.mTextBoxUserCardData.Text = "11 22 33 44 55";
      this.mTextBoxUserCardData.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
      this.mTextBoxUserCardData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
      this.mTextBoxUserCardData.Leave += new System.EventHandler(this.TextBox_Leave);
      // 
      // mButtonUserCardGenerateUnique
      // 
      this.mButtonUserCardGenerateUnique.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mButtonUserCardGenerateUnique.AutoSize = true;
      this.mButtonUserCardGenerateUnique.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonUserCardGenerateUnique.Location = new System.Drawing.Point(473, 3);
      this.mButtonUserCardGenerateUnique.Name = "mButtonUserCardGenerateUnique";
      this.mButtonUserCardGenerateUnique.Size = new System.Drawing.Size(96, 23);
      this.mButtonUserCardGenerateUnique.TabIndex = 2;
      this.mButtonUserCardGenerateUnique.Text = "Generate unique";
      this.mButtonUserCardGenerateUnique.UseVisualStyleBackColor = true;
      this.mButtonUserCardGenerateUnique.Click += new System.EventHandler(this.Button_Click);
      // 
      // mCheckBoxUserCardGenerateBeforeWrite
      // 
      this.mCheckBoxUserCardGenerateBeforeWrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mCheckBoxUserCardGenerateBeforeWrite.AutoSize = true;
      this.mTableLayoutPanelUserCard.SetColumnSpan(this.mCheckBoxUserCardGenerateBeforeWrite, 2);
      this.mCheckBoxUserCardGenerateBeforeWrite.Location = new System.Drawing.Point(100, 32);
      this.mCheckBoxUserCardGenerateBeforeWrite.Name = "mCheckBoxUserCardGenerateBeforeWrite";
      this.mCheckBoxUserCardGenerateBeforeWrite.Size = new System.Drawing.Size(469, 17);
      this.mCheckBoxUserCardGenerateBeforeWrite.TabIndex = 3;
      this.mCheckBoxUserCardGenerateBeforeWrite.Text = "Generate unique data before write";
      this.mCheckBoxUserCardGenerateBeforeWrite.UseVisualStyleBackColor = true;
      this.mCheckBoxUserCardGenerateBeforeWrite.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
      // 
      // mGroupBoxCard
      // 
      this.mGroupBoxCard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.mGroupBoxCard.AutoSize = true;
      this.mGroupBoxCard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mGroupBoxCard.Controls.Add(this.mTableLayoutPanelCard);
      this.mGroupBoxCard.Location = new System.Drawing.Point(3, 57);
      this.mGroupBoxCard.Name = "mGroupBoxCard";
      this.mGroupBoxCard.Size = new System.Drawing.Size(578, 77);
      this.mGroupBoxCard.TabIndex = 1;
      this.mGroupBoxCard.TabStop = false;
      this.mGroupBoxCard.Text = "Card";
      // 
      // mTableLayoutPanelCard
      // 
      this.mTableLayoutPanelCard.AutoSize = true;
      this.mTableLayoutPanelCard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mTableLayoutPanelCard.ColumnCount = 5;
      this.mTableLayoutPanelCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mTableLayoutPanelCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelCard.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.mTableLayoutPanelCard.Controls.Add(this.mButtonCardWrite, 2, 0);
      this.mTableLayoutPanelCard.Controls.Add(this.mLabelCardType, 0, 0);
      this.mTableLayoutPanelCard.Controls.Add(this.mComboBoxCardType, 1, 0);
      this.mTableLayoutPanelCard.Controls.Add(this.mButtonCardClear, 4, 0);
      this.mTableLayoutPanelCard.Controls.Add(this.mButtonCardClearCyclically, 4, 1);
      this.mTableLayoutPanelCard.Controls.Add(this.mButtonCardWriteCyclically, 2, 1);
      this.mTableLayoutPanelCard.Controls.Add(this.mButtonCardRead, 3, 0);
      this.mTableLayoutPanelCard.Dock = System.Windows.Forms.DockStyle.Top;
      this.mTableLayoutPanelCard.Location = new System.Drawing.Point(3, 16);
      this.mTableLayoutPanelCard.Name = "mTableLayoutPanelCard";
      this.mTableLayoutPanelCard.RowCount = 2;
      this.mTableLayoutPanelCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelCard.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.mTableLayoutPanelCard.Size = new System.Drawing.Size(572, 58);
      this.mTableLayoutPanelCard.TabIndex = 0;
      // 
      // mLabelCardType
      // 
      this.mLabelCardType.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.mLabelCardType.AutoSize = true;
      this.mLabelCardType.Location = new System.Drawing.Point(3, 8);
      this.mLabelCardType.Name = "mLabelCardType";
      this.mLabelCardType.Size = new System.Drawing.Size(34, 13);
      this.mLabelCardType.TabIndex = 0;
      this.mLabelCardType.Text = "Type:";
      // 
      // mComboBoxCardType
      // 
      this.mComboBoxCardType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mComboBoxCardType.FormattingEnabled = true;
      this.mComboBoxCardType.Location = new System.Drawing.Point(43, 4);
      this.mComboBoxCardType.Name = "mComboBoxCardType";
      this.mComboBoxCardType.Size = new System.Drawing.Size(201, 21);
      this.mComboBoxCardType.TabIndex = 2;
      this.mComboBoxCardType.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
      this.mComboBoxCardType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboBox_KeyPress);
      // 
      // mButtonSettingsSettings
      // 
      this.mButtonSettingsSettings.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.mButtonSettingsSettings.AutoSize = true;
      this.mButtonSettingsSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonSettingsSettings.Image = global::SecurityCoder.Properties.Resources.button_configure;
      this.mButtonSettingsSettings.Location = new System.Drawing.Point(498, 3);
      this.mButtonSettingsSettings.Name = "mButtonSettingsSettings";
      this.mButtonSettingsSettings.Size = new System.Drawing.Size(71, 23);
      this.mButtonSettingsSettings.TabIndex = 3;
      this.mButtonSettingsSettings.Text = "Settings";
      this.mButtonSettingsSettings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.mButtonSettingsSettings.UseVisualStyleBackColor = true;
      this.mButtonSettingsSettings.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonSettingsPortRefresh
      // 
      this.mButtonSettingsPortRefresh.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.mButtonSettingsPortRefresh.AutoSize = true;
      this.mButtonSettingsPortRefresh.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonSettingsPortRefresh.Image = global::SecurityCoder.Properties.Resources.button_refresh;
      this.mButtonSettingsPortRefresh.Location = new System.Drawing.Point(422, 3);
      this.mButtonSettingsPortRefresh.Name = "mButtonSettingsPortRefresh";
      this.mButtonSettingsPortRefresh.Size = new System.Drawing.Size(70, 23);
      this.mButtonSettingsPortRefresh.TabIndex = 1;
      this.mButtonSettingsPortRefresh.Text = "Refresh";
      this.mButtonSettingsPortRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.mButtonSettingsPortRefresh.UseVisualStyleBackColor = true;
      this.mButtonSettingsPortRefresh.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonCardWrite
      // 
      this.mButtonCardWrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mButtonCardWrite.AutoSize = true;
      this.mButtonCardWrite.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonCardWrite.Image = global::SecurityCoder.Properties.Resources.button_write;
      this.mButtonCardWrite.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mButtonCardWrite.Location = new System.Drawing.Point(250, 3);
      this.mButtonCardWrite.Name = "mButtonCardWrite";
      this.mButtonCardWrite.Size = new System.Drawing.Size(103, 23);
      this.mButtonCardWrite.TabIndex = 3;
      this.mButtonCardWrite.Text = "Write";
      this.mButtonCardWrite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.mButtonCardWrite.UseVisualStyleBackColor = true;
      this.mButtonCardWrite.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonCardRead
      // 
      this.mButtonCardRead.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mButtonCardRead.AutoSize = true;
      this.mButtonCardRead.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonCardRead.Image = global::SecurityCoder.Properties.Resources.button_read;
      this.mButtonCardRead.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mButtonCardRead.Location = new System.Drawing.Point(359, 3);
      this.mButtonCardRead.MinimumSize = new System.Drawing.Size(102, 0);
      this.mButtonCardRead.Name = "mButtonCardRead";
      this.mButtonCardRead.Size = new System.Drawing.Size(102, 23);
      this.mButtonCardRead.TabIndex = 1;
      this.mButtonCardRead.Text = "Read";
      this.mButtonCardRead.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.mButtonCardRead.UseVisualStyleBackColor = true;
      this.mButtonCardRead.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonCardWriteCyclically
      // 
      this.mButtonCardWriteCyclically.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.mButtonCardWriteCyclically.AutoSize = true;
      this.mButtonCardWriteCyclically.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonCardWriteCyclically.Image = global::SecurityCoder.Properties.Resources.button_write;
      this.mButtonCardWriteCyclically.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mButtonCardWriteCyclically.Location = new System.Drawing.Point(250, 32);
      this.mButtonCardWriteCyclically.Name = "mButtonCardWriteCyclically";
      this.mButtonCardWriteCyclically.Size = new System.Drawing.Size(103, 23);
      this.mButtonCardWriteCyclically.TabIndex = 4;
      this.mButtonCardWriteCyclically.Text = "Write cyclically";
      this.mButtonCardWriteCyclically.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.mButtonCardWriteCyclically.UseVisualStyleBackColor = true;
      this.mButtonCardWriteCyclically.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonCardClear
      // 
      this.mButtonCardClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mButtonCardClear.AutoSize = true;
      this.mButtonCardClear.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonCardClear.Image = global::SecurityCoder.Properties.Resources.button_delete;
      this.mButtonCardClear.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mButtonCardClear.Location = new System.Drawing.Point(467, 3);
      this.mButtonCardClear.Name = "mButtonCardClear";
      this.mButtonCardClear.Size = new System.Drawing.Size(102, 23);
      this.mButtonCardClear.TabIndex = 4;
      this.mButtonCardClear.Text = "Clear";
      this.mButtonCardClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.mButtonCardClear.UseVisualStyleBackColor = true;
      this.mButtonCardClear.Click += new System.EventHandler(this.Button_Click);
      // 
      // mButtonCardClearCyclically
      // 
      this.mButtonCardClearCyclically.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.mButtonCardClearCyclically.AutoSize = true;
      this.mButtonCardClearCyclically.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.mButtonCardClearCyclically.Image = global::SecurityCoder.Properties.Resources.button_delete;
      this.mButtonCardClearCyclically.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mButtonCardClearCyclically.Location = new System.Drawing.Point(467, 32);
      this.mButtonCardClearCyclically.Name = "mButtonCardClearCyclically";
      this.mButtonCardClearCyclically.Size = new System.Drawing.Size(102, 23);
      this.mButtonCardClearCyclically.TabIndex = 5;
      this.mButtonCardClearCyclically.Text = "Clear cyclically";
      this.mButtonCardClearCyclically.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.mButtonCardClearCyclically.UseVisualStyleBackColor = true;
      this.mButtonCardClearCyclically.Click += new System.EventHandler(this.Button_Click);
      // 
      // FormMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(584, 462);
      this.Controls.Add(this.mTableLayoutPanel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(600, 440);
      this.Name = "FormMain";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "SecurityCoder";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
      this.Load += new System.EventHandler(this.FormMain_Load);
      this.Shown += new System.EventHandler(this.FormMain_Shown);
      this.ResizeEnd += new System.EventHandler(this.FormMain_ResizeEnd);
      this.Resize += new System.EventHandler(this.FormMain_Resize);
      this.mTableLayoutPanel.ResumeLayout(false);
      this.mTableLayoutPanel.PerformLayout();
      this.mGroupBoxSettings.ResumeLayout(false);
      this.mGroupBoxSettings.PerformLayout();
      this.mTableLayoutPanelReader.ResumeLayout(false);
      this.mTableLayoutPanelReader.PerformLayout();
      this.mGroupBoxMasterCard.ResumeLayout(false);
      this.mGroupBoxMasterCard.PerformLayout();
      this.mTableLayoutPanelMasterCard.ResumeLayout(false);
      this.mTableLayoutPanelMasterCard.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.mNumericUpDownMasterCardBlockNum)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.mNumericUpDownMasterCardSectorNum)).EndInit();
      this.mTableLayoutPanelCardKey.ResumeLayout(false);
      this.mTableLayoutPanelCardKey.PerformLayout();
      this.mGroupBoxUserCard.ResumeLayout(false);
      this.mGroupBoxUserCard.PerformLayout();
      this.mTableLayoutPanelUserCard.ResumeLayout(false);
      this.mTableLayoutPanelUserCard.PerformLayout();
      this.mGroupBoxCard.ResumeLayout(false);
      this.mGroupBoxCard.PerformLayout();
      this.mTableLayoutPanelCard.ResumeLayout(false);
      this.mTableLayoutPanelCard.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel mTableLayoutPanel;
    private System.Windows.Forms.GroupBox mGroupBoxSettings;
    private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelReader;
    private System.Windows.Forms.Button mButtonSettingsSettings;
    private System.Windows.Forms.Label mLabelSettingsReaderPort;
    private System.Windows.Forms.ComboBox mComboBoxReaderMifare;
    private System.Windows.Forms.Button mButtonSettingsPortRefresh;
    private System.Windows.Forms.GroupBox mGroupBoxMasterCard;
    private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelMasterCard;
    private System.Windows.Forms.Label mLabelMasterCardWorkMode;
    private System.Windows.Forms.Button mButtonCardRead;
    private System.Windows.Forms.Button mButtonCardWrite;
    private System.Windows.Forms.Label mLabelMasterCardSectorNum;
    private System.Windows.Forms.Label mLabelKey;
    private System.Windows.Forms.TextBox mTextBoxKey;
    private System.Windows.Forms.CheckBox mCheckBoxMasterCardKeyShow;
    private System.Windows.Forms.NumericUpDown mNumericUpDownMasterCardSectorNum;
    private System.Windows.Forms.GroupBox mGroupBoxUserCard;
    private System.Windows.Forms.ComboBox mComboBoxMasterCardWorkMode;
    private System.Windows.Forms.Button mButtonCardClear;
    private System.Windows.Forms.GroupBox mGroupBoxCard;
    private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelCard;
    private System.Windows.Forms.Label mLabelCardType;
    private System.Windows.Forms.ComboBox mComboBoxCardType;
    private System.Windows.Forms.NumericUpDown mNumericUpDownMasterCardBlockNum;
    private System.Windows.Forms.Label mLabelMasterCardBlockNum;
    private System.Windows.Forms.Button mButtonCardKeyGenerateRandom;
    private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelCardKey;
    private System.Windows.Forms.Button mButtonCardKeyAddToList;
    private System.Windows.Forms.Button mButtonCardKeyShowList;
    private System.Windows.Forms.Label mLabelKeyDescription;
    private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelUserCard;
    private System.Windows.Forms.Label mLabelUserCardData;
    private System.Windows.Forms.TextBox mTextBoxUserCardData;
    private System.Windows.Forms.Button mButtonUserCardGenerateUnique;
    private System.Windows.Forms.CheckBox mCheckBoxUserCardGenerateBeforeWrite;
    private System.Windows.Forms.Button mButtonCardWriteCyclically;
    private System.Windows.Forms.Button mButtonCardClearCyclically;
  }
}
