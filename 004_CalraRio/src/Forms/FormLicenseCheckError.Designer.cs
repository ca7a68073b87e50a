using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace CalraRio.Forms
{
    partial class FormLicenseCheckError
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

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLicenseCheckError));
            this.mTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mTableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.mButtonOK = new System.Windows.Forms.Button();
            this.mButtonCancel = new System.Windows.Forms.Button();
            this.mLabelInfo = new System.Windows.Forms.Label();
            this.mLabelInstalationID = new System.Windows.Forms.Label();
            this.mTextBoxInstalationID = new System.Windows.Forms.TextBox();
            this.mButtonBrowse = new System.Windows.Forms.Button();
            this.mLabelFilePath = new System.Windows.Forms.Label();
            this.mTextBoxFilePath = new System.Windows.Forms.TextBox();
            this.mTableLayoutPanel.SuspendLayout();
            this.mTableLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTableLayoutPanel
            // 
            resources.ApplyResources(this.mTableLayoutPanel, "mTableLayoutPanel");
            this.mTableLayoutPanel.Controls.Add(this.mTableLayoutPanelButtons, 0, 5);
            this.mTableLayoutPanel.Controls.Add(this.mLabelInfo, 0, 1);
            this.mTableLayoutPanel.Controls.Add(this.mLabelInstalationID, 0, 2);
            this.mTableLayoutPanel.Controls.Add(this.mTextBoxInstalationID, 1, 2);
            this.mTableLayoutPanel.Controls.Add(this.mButtonBrowse, 2, 3);
            this.mTableLayoutPanel.Controls.Add(this.mLabelFilePath, 0, 3);
            this.mTableLayoutPanel.Controls.Add(this.mTextBoxFilePath, 1, 3);
            this.mTableLayoutPanel.Name = "mTableLayoutPanel";
            // 
            // mTableLayoutPanelButtons
            // 
            resources.ApplyResources(this.mTableLayoutPanelButtons, "mTableLayoutPanelButtons");
            this.mTableLayoutPanel.SetColumnSpan(this.mTableLayoutPanelButtons, 3);
            this.mTableLayoutPanelButtons.Controls.Add(this.mButtonOK, 1, 0);
            this.mTableLayoutPanelButtons.Controls.Add(this.mButtonCancel, 2, 0);
            this.mTableLayoutPanelButtons.Name = "mTableLayoutPanelButtons";
            // 
            // mButtonOK
            // 
            resources.ApplyResources(this.mButtonOK, "mButtonOK");
            this.mButtonOK.Name = "mButtonOK";
            this.mButtonOK.UseVisualStyleBackColor = true;
            this.mButtonOK.Click += new System.EventHandler(this.Button_Click);
            // 
            // mButtonCancel
            // 
            resources.ApplyResources(this.mButtonCancel, "mButtonCancel");
            this.mButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mButtonCancel.Name = "mButtonCancel";
            this.mButtonCancel.UseVisualStyleBackColor = true;
            // 
            // mLabelInfo
            // 
            resources.ApplyResources(this.mLabelInfo, "mLabelInfo");
            this.mLabelInfo.AutoEllipsis = true;
            this.mTableLayoutPanel.SetColumnSpan(this.mLabelInfo, 3);
            this.mLabelInfo.Name = "mLabelInfo";
            // 
            // mLabelInstalationID
            // 
            resources.ApplyResources(this.mLabelInstalationID, "mLabelInstalationID");
            this.mLabelInstalationID.Name = "mLabelInstalationID";
            // 
            // mTextBoxInstalationID
            // 
            resources.ApplyResources(this.mTextBoxInstalationID, "mTextBoxInstalationID");
            this.mTableLayoutPanel.SetColumnSpan(this.mTextBoxInstalationID, 2);
            this.mTextBoxInstalationID.Name = "mTextBoxInstalationID";
            this.mTextBoxInstalationID.ReadOnly = true;
            // 
            // mButtonBrowse
            // 
            resources.ApplyResources(this.mButtonBrowse, "mButtonBrowse");
            this.mButtonBrowse.Image = global::CalraRio.Properties.Resources.button_open;
            this.mButtonBrowse.Name = "mButtonBrowse";
            this.mButtonBrowse.UseVisualStyleBackColor = true;
            this.mButtonBrowse.Click += new System.EventHandler(this.Button_Click);
            // 
            // mLabelFilePath
            // 
            resources.ApplyResources(this.mLabelFilePath, "mLabelFilePath");
            this.mLabelFilePath.Name = "mLabelFilePath";
            // 
            // mTextBoxFilePath
            // 
            resources.ApplyResources(this.mTextBoxFilePath, "mTextBoxFilePath");
            this.mTextBoxFilePath.Name = "mTextBoxFilePath";
            this.mTextBoxFilePath.ReadOnly = true;
            // 
            // FormLicenseCheckError
            // 
            this.AcceptButton = this.mButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mButtonCancel;
            this.Controls.Add(this.mTableLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLicenseCheckError";
            this.Load += new System.EventHandler(this.FormLicenseCheckError_Load);
            this.mTableLayoutPanel.ResumeLayout(false);
            this.mTableLayoutPanel.PerformLayout();
            this.mTableLayoutPanelButtons.ResumeLayout(false);
            this.mTableLayoutPanelButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel mTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel mTableLayoutPanelButtons;
        private System.Windows.Forms.Button mButtonOK;
        private System.Windows.Forms.Label mLabelInfo;
        private System.Windows.Forms.Label mLabelInstalationID;
        private System.Windows.Forms.TextBox mTextBoxInstalationID;
        private System.Windows.Forms.Button mButtonBrowse;
        private System.Windows.Forms.Label mLabelFilePath;
        private System.Windows.Forms.TextBox mTextBoxFilePath;
        private System.Windows.Forms.Button mButtonCancel;
        #endregion
    }
}
