namespace CalraRio.Forms
{
	partial class FormDatabaseSelector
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDatabaseSelector));
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.m_buttonOK = new System.Windows.Forms.Button();
			this.m_textBoxServer = new System.Windows.Forms.TextBox();
			this.m_textBoxDatabase = new System.Windows.Forms.TextBox();
			this.m_textBoxLogin = new System.Windows.Forms.TextBox();
			this.m_textBoxPassword = new System.Windows.Forms.TextBox();
			this.m_labelServer = new System.Windows.Forms.Label();
			this.m_labelDatabase = new System.Windows.Forms.Label();
			this.m_labelLogin = new System.Windows.Forms.Label();
			this.m_labelPassword = new System.Windows.Forms.Label();
			this.mTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.mPictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.m_tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
			this.m_tableLayoutPanelOptionButtons = new System.Windows.Forms.TableLayoutPanel();
			this.mButtonCheckDBConnectionSettings = new System.Windows.Forms.Button();
			this.mButtonCreateNewDB = new System.Windows.Forms.Button();
			this.mTableLayoutPanelSoftware = new System.Windows.Forms.TableLayoutPanel();
			this.mPictureBox = new System.Windows.Forms.PictureBox();
			this.mLabelSoftwareVersion = new System.Windows.Forms.Label();
			this.mLabelSoftwareVersionValue = new System.Windows.Forms.Label();
			this.mTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBoxLogo)).BeginInit();
			this.m_tableLayoutPanelButtons.SuspendLayout();
			this.m_tableLayoutPanelOptionButtons.SuspendLayout();
			this.mTableLayoutPanelSoftware.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// m_buttonCancel
			// 
			resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.UseVisualStyleBackColor = true;
			// 
			// m_buttonOK
			// 
			this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.m_buttonOK, "m_buttonOK");
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.UseVisualStyleBackColor = true;
			// 
			// m_textBoxServer
			// 
			resources.ApplyResources(this.m_textBoxServer, "m_textBoxServer");
			this.m_textBoxServer.Name = "m_textBoxServer";
			this.m_textBoxServer.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
			// 
			// m_textBoxDatabase
			// 
			resources.ApplyResources(this.m_textBoxDatabase, "m_textBoxDatabase");
			this.m_textBoxDatabase.Name = "m_textBoxDatabase";
			this.m_textBoxDatabase.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
			// 
			// m_textBoxLogin
			// 
			resources.ApplyResources(this.m_textBoxLogin, "m_textBoxLogin");
			this.m_textBoxLogin.Name = "m_textBoxLogin";
			this.m_textBoxLogin.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
			// 
			// m_textBoxPassword
			// 
			resources.ApplyResources(this.m_textBoxPassword, "m_textBoxPassword");
			this.m_textBoxPassword.Name = "m_textBoxPassword";
			this.m_textBoxPassword.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
			// 
			// m_labelServer
			// 
			resources.ApplyResources(this.m_labelServer, "m_labelServer");
			this.m_labelServer.Name = "m_labelServer";
			// 
			// m_labelDatabase
			// 
			resources.ApplyResources(this.m_labelDatabase, "m_labelDatabase");
			this.m_labelDatabase.Name = "m_labelDatabase";
			// 
			// m_labelLogin
			// 
			resources.ApplyResources(this.m_labelLogin, "m_labelLogin");
			this.m_labelLogin.Name = "m_labelLogin";
			// 
			// m_labelPassword
			// 
			resources.ApplyResources(this.m_labelPassword, "m_labelPassword");
			this.m_labelPassword.Name = "m_labelPassword";
			// 
			// mTableLayoutPanel
			// 
			resources.ApplyResources(this.mTableLayoutPanel, "mTableLayoutPanel");
			this.mTableLayoutPanel.Controls.Add(this.mPictureBoxLogo, 0, 0);
			this.mTableLayoutPanel.Controls.Add(this.m_tableLayoutPanelButtons, 0, 8);
			this.mTableLayoutPanel.Controls.Add(this.m_textBoxDatabase, 1, 3);
			this.mTableLayoutPanel.Controls.Add(this.m_textBoxLogin, 1, 4);
			this.mTableLayoutPanel.Controls.Add(this.m_textBoxPassword, 1, 5);
			this.mTableLayoutPanel.Controls.Add(this.m_labelLogin, 0, 4);
			this.mTableLayoutPanel.Controls.Add(this.m_labelServer, 0, 2);
			this.mTableLayoutPanel.Controls.Add(this.m_textBoxServer, 1, 2);
			this.mTableLayoutPanel.Controls.Add(this.m_labelDatabase, 0, 3);
			this.mTableLayoutPanel.Controls.Add(this.m_labelPassword, 0, 5);
			this.mTableLayoutPanel.Controls.Add(this.m_tableLayoutPanelOptionButtons, 0, 6);
			this.mTableLayoutPanel.Controls.Add(this.mTableLayoutPanelSoftware, 0, 1);
			this.mTableLayoutPanel.Name = "mTableLayoutPanel";
			// 
			// mPictureBoxLogo
			// 
			resources.ApplyResources(this.mPictureBoxLogo, "mPictureBoxLogo");
			this.mTableLayoutPanel.SetColumnSpan(this.mPictureBoxLogo, 2);
			this.mPictureBoxLogo.Image = global::CalraRio.Properties.Resources.nordafen_logo;
			this.mPictureBoxLogo.Name = "mPictureBoxLogo";
			this.mPictureBoxLogo.TabStop = false;
			// 
			// m_tableLayoutPanelButtons
			// 
			resources.ApplyResources(this.m_tableLayoutPanelButtons, "m_tableLayoutPanelButtons");
			this.mTableLayoutPanel.SetColumnSpan(this.m_tableLayoutPanelButtons, 2);
			this.m_tableLayoutPanelButtons.Controls.Add(this.m_buttonOK, 1, 0);
			this.m_tableLayoutPanelButtons.Controls.Add(this.m_buttonCancel, 2, 0);
			this.m_tableLayoutPanelButtons.Name = "m_tableLayoutPanelButtons";
			// 
			// m_tableLayoutPanelOptionButtons
			// 
			resources.ApplyResources(this.m_tableLayoutPanelOptionButtons, "m_tableLayoutPanelOptionButtons");
			this.mTableLayoutPanel.SetColumnSpan(this.m_tableLayoutPanelOptionButtons, 2);
			this.m_tableLayoutPanelOptionButtons.Controls.Add(this.mButtonCheckDBConnectionSettings, 2, 0);
			this.m_tableLayoutPanelOptionButtons.Controls.Add(this.mButtonCreateNewDB, 1, 0);
			this.m_tableLayoutPanelOptionButtons.Name = "m_tableLayoutPanelOptionButtons";
			// 
			// mButtonCheckDBConnectionSettings
			// 
			resources.ApplyResources(this.mButtonCheckDBConnectionSettings, "mButtonCheckDBConnectionSettings");
			this.mButtonCheckDBConnectionSettings.Name = "mButtonCheckDBConnectionSettings";
			this.mButtonCheckDBConnectionSettings.UseVisualStyleBackColor = true;
			this.mButtonCheckDBConnectionSettings.Click += new System.EventHandler(this.Button_Click);
			// 
			// mButtonCreateNewDB
			// 
			resources.ApplyResources(this.mButtonCreateNewDB, "mButtonCreateNewDB");
			this.mButtonCreateNewDB.Name = "mButtonCreateNewDB";
			this.mButtonCreateNewDB.UseVisualStyleBackColor = true;
			this.mButtonCreateNewDB.Click += new System.EventHandler(this.Button_Click);
			// 
			// mTableLayoutPanelSoftware
			// 
			resources.ApplyResources(this.mTableLayoutPanelSoftware, "mTableLayoutPanelSoftware");
			this.mTableLayoutPanel.SetColumnSpan(this.mTableLayoutPanelSoftware, 2);
			this.mTableLayoutPanelSoftware.Controls.Add(this.mPictureBox, 0, 0);
			this.mTableLayoutPanelSoftware.Controls.Add(this.mLabelSoftwareVersion, 1, 1);
			this.mTableLayoutPanelSoftware.Controls.Add(this.mLabelSoftwareVersionValue, 2, 1);
			this.mTableLayoutPanelSoftware.Name = "mTableLayoutPanelSoftware";
			// 
			// mPictureBox
			// 
			resources.ApplyResources(this.mPictureBox, "mPictureBox");
			this.mPictureBox.Image = global::CalraRio.Properties.Resources.database_48;
			this.mPictureBox.Name = "mPictureBox";
			this.mTableLayoutPanelSoftware.SetRowSpan(this.mPictureBox, 4);
			this.mPictureBox.TabStop = false;
			// 
			// mLabelSoftwareVersion
			// 
			resources.ApplyResources(this.mLabelSoftwareVersion, "mLabelSoftwareVersion");
			this.mLabelSoftwareVersion.Name = "mLabelSoftwareVersion";
			// 
			// mLabelSoftwareVersionValue
			// 
			resources.ApplyResources(this.mLabelSoftwareVersionValue, "mLabelSoftwareVersionValue");
			this.mLabelSoftwareVersionValue.Name = "mLabelSoftwareVersionValue";
			// 
			// FormDatabaseSelector
			// 
			this.AcceptButton = this.m_buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_buttonCancel;
			this.ControlBox = false;
			this.Controls.Add(this.mTableLayoutPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormDatabaseSelector";
			this.Load += new System.EventHandler(this.FormDatabaseSelector_Load);
			this.mTableLayoutPanel.ResumeLayout(false);
			this.mTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBoxLogo)).EndInit();
			this.m_tableLayoutPanelButtons.ResumeLayout(false);
			this.m_tableLayoutPanelButtons.PerformLayout();
			this.m_tableLayoutPanelOptionButtons.ResumeLayout(false);
			this.m_tableLayoutPanelOptionButtons.PerformLayout();
			this.mTableLayoutPanelSoftware.ResumeLayout(false);
			this.mTableLayoutPanelSoftware.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button m_buttonCancel;
		private System.Windows.Forms.Button m_buttonOK;
		private System.Windows.Forms.TextBox m_textBoxServer;
		private System.Windows.Forms.TextBox m_textBoxDatabase;
		private System.Windows.Forms.TextBox m_textBoxLogin;
		private System.Windows.Forms.TextBox m_textBoxPassword;
		private System.Windows.Forms.Label m_labelServer;
		private System.Windows.Forms.Label m_labelDatabase;
		private System.Windows.Forms.Label m_labelLogin;
		private System.Windows.Forms.Label m_labelPassword;
		private System.Windows.Forms.TableLayoutPanel mTableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanelButtons;
		private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanelOptionButtons;
		private System.Windows.Forms.Button mButtonCheckDBConnectionSettings;
		private System.Windows.Forms.Button mButtonCreateNewDB;
		private System.Windows.Forms.PictureBox mPictureBox;
		private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelSoftware;
		private System.Windows.Forms.PictureBox mPictureBoxLogo;
		private System.Windows.Forms.Label mLabelSoftwareVersionValue;
		private System.Windows.Forms.Label mLabelSoftwareVersion;
	}
}
