namespace CalraRio.Forms
{
	partial class FormLogin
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLogin));
			this.m_labelLogin = new System.Windows.Forms.Label();
			this.m_labelPassword = new System.Windows.Forms.Label();
			this.m_textBoxLogin = new System.Windows.Forms.TextBox();
			this.m_textBoxPassword = new System.Windows.Forms.TextBox();
			this.m_buttonOK = new System.Windows.Forms.Button();
			this.m_buttonCancel = new System.Windows.Forms.Button();
			this.m_labelSoftwareVersion = new System.Windows.Forms.Label();
			this.mButtonChangeDatabase = new System.Windows.Forms.Button();
			this.mLabelDatabaseName = new System.Windows.Forms.Label();
			this.mTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.mPictureBox = new System.Windows.Forms.PictureBox();
			this.mTableLayoutPanelSoftware = new System.Windows.Forms.TableLayoutPanel();
			this.mLabelDatabaseNameValue = new System.Windows.Forms.Label();
			this.mPictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.m_labelSoftwareVersionValue = new System.Windows.Forms.Label();
			this.mTableLayoutPanel.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
			this.mTableLayoutPanelSoftware.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBoxLogo)).BeginInit();
			this.SuspendLayout();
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
			// m_buttonOK
			// 
			resources.ApplyResources(this.m_buttonOK, "m_buttonOK");
			this.m_buttonOK.Name = "m_buttonOK";
			this.m_buttonOK.UseVisualStyleBackColor = true;
			this.m_buttonOK.Click += new System.EventHandler(this.Button_Click);
			// 
			// m_buttonCancel
			// 
			resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
			this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.UseVisualStyleBackColor = true;
			// 
			// m_labelSoftwareVersion
			// 
			resources.ApplyResources(this.m_labelSoftwareVersion, "m_labelSoftwareVersion");
			this.m_labelSoftwareVersion.Name = "m_labelSoftwareVersion";
			// 
			// mButtonChangeDatabase
			// 
			resources.ApplyResources(this.mButtonChangeDatabase, "mButtonChangeDatabase");
			this.mButtonChangeDatabase.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.mButtonChangeDatabase.Name = "mButtonChangeDatabase";
			this.mButtonChangeDatabase.UseVisualStyleBackColor = true;
			// 
			// mLabelDatabaseName
			// 
			resources.ApplyResources(this.mLabelDatabaseName, "mLabelDatabaseName");
			this.mLabelDatabaseName.Name = "mLabelDatabaseName";
			// 
			// mTableLayoutPanel
			// 
			resources.ApplyResources(this.mTableLayoutPanel, "mTableLayoutPanel");
			this.mTableLayoutPanel.Controls.Add(this.mTableLayoutPanelSoftware, 0, 1);
			this.mTableLayoutPanel.Controls.Add(this.tableLayoutPanel2, 0, 5);
			this.mTableLayoutPanel.Controls.Add(this.m_labelPassword, 0, 3);
			this.mTableLayoutPanel.Controls.Add(this.m_labelLogin, 0, 2);
			this.mTableLayoutPanel.Controls.Add(this.m_textBoxPassword, 1, 3);
			this.mTableLayoutPanel.Controls.Add(this.m_textBoxLogin, 1, 2);
			this.mTableLayoutPanel.Controls.Add(this.mPictureBoxLogo, 0, 0);
			this.mTableLayoutPanel.Name = "mTableLayoutPanel";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.mTableLayoutPanel.SetColumnSpan(this.tableLayoutPanel2, 2);
			this.tableLayoutPanel2.Controls.Add(this.m_buttonOK, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.m_buttonCancel, 3, 0);
			this.tableLayoutPanel2.Controls.Add(this.mButtonChangeDatabase, 0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// mPictureBox
			// 
			resources.ApplyResources(this.mPictureBox, "mPictureBox");
			this.mPictureBox.Image = global::CalraRio.Properties.Resources.password_48;
			this.mPictureBox.Name = "mPictureBox";
			this.mTableLayoutPanelSoftware.SetRowSpan(this.mPictureBox, 5);
			this.mPictureBox.TabStop = false;
			// 
			// mTableLayoutPanelSoftware
			// 
			resources.ApplyResources(this.mTableLayoutPanelSoftware, "mTableLayoutPanelSoftware");
			this.mTableLayoutPanel.SetColumnSpan(this.mTableLayoutPanelSoftware, 2);
			this.mTableLayoutPanelSoftware.Controls.Add(this.mLabelDatabaseName, 1, 2);
			this.mTableLayoutPanelSoftware.Controls.Add(this.mLabelDatabaseNameValue, 2, 2);
			this.mTableLayoutPanelSoftware.Controls.Add(this.m_labelSoftwareVersion, 1, 1);
			this.mTableLayoutPanelSoftware.Controls.Add(this.m_labelSoftwareVersionValue, 2, 1);
			this.mTableLayoutPanelSoftware.Controls.Add(this.mPictureBox, 0, 0);
			this.mTableLayoutPanelSoftware.Name = "mTableLayoutPanelSoftware";
			// 
			// mLabelDatabaseNameValue
			// 
			resources.ApplyResources(this.mLabelDatabaseNameValue, "mLabelDatabaseNameValue");
			this.mLabelDatabaseNameValue.Name = "mLabelDatabaseNameValue";
			// 
			// mPictureBoxLogo
			// 
			resources.ApplyResources(this.mPictureBoxLogo, "mPictureBoxLogo");
			this.mTableLayoutPanel.SetColumnSpan(this.mPictureBoxLogo, 2);
			this.mPictureBoxLogo.Image = global::CalraRio.Properties.Resources.nordafen_logo;
			this.mPictureBoxLogo.Name = "mPictureBoxLogo";
			this.mPictureBoxLogo.TabStop = false;
			// 
			// m_labelSoftwareVersionValue
			// 
			resources.ApplyResources(this.m_labelSoftwareVersionValue, "m_labelSoftwareVersionValue");
			this.m_labelSoftwareVersionValue.Name = "m_labelSoftwareVersionValue";
			// 
			// FormLogin
			// 
			this.AcceptButton = this.m_buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_buttonCancel;
			this.ControlBox = false;
			this.Controls.Add(this.mTableLayoutPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLogin";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.FormLogin_Load);
			this.mTableLayoutPanel.ResumeLayout(false);
			this.mTableLayoutPanel.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
			this.mTableLayoutPanelSoftware.ResumeLayout(false);
			this.mTableLayoutPanelSoftware.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBoxLogo)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.PictureBox mPictureBoxLogo;
		private System.Windows.Forms.Label m_labelLogin;
		private System.Windows.Forms.Label m_labelPassword;
		private System.Windows.Forms.TextBox m_textBoxLogin;
		private System.Windows.Forms.TextBox m_textBoxPassword;
		private System.Windows.Forms.Button m_buttonOK;
		private System.Windows.Forms.Button m_buttonCancel;
		private System.Windows.Forms.Label m_labelSoftwareVersion;
		private System.Windows.Forms.Button mButtonChangeDatabase;
		private System.Windows.Forms.Label mLabelDatabaseName;
		private System.Windows.Forms.TableLayoutPanel mTableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.PictureBox mPictureBox;
		private System.Windows.Forms.Label m_labelSoftwareVersionValue;
		private System.Windows.Forms.Label mLabelDatabaseNameValue;
		private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelSoftware;
	}
}
