namespace CalraRio.Forms
{
    partial class FormProgress
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel;
        private System.Windows.Forms.Label m_labelOperation;
        private System.Windows.Forms.ProgressBar m_progressBar;
        private System.Windows.Forms.Label m_labelProgress;
        private System.Windows.Forms.Label m_labelProgressValue;
        private System.Windows.Forms.Button mButtonAbort;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgress));
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_labelOperation = new System.Windows.Forms.Label();
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_labelProgress = new System.Windows.Forms.Label();
            this.mButtonAbort = new System.Windows.Forms.Button();
            this.m_labelProgressValue = new System.Windows.Forms.Label();
            this.m_tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tableLayoutPanel
            // 
            resources.ApplyResources(this.m_tableLayoutPanel, "m_tableLayoutPanel");
            this.m_tableLayoutPanel.Controls.Add(this.m_labelOperation, 0, 1);
            this.m_tableLayoutPanel.Controls.Add(this.m_progressBar, 0, 2);
            this.m_tableLayoutPanel.Controls.Add(this.m_labelProgress, 0, 0);
            this.m_tableLayoutPanel.Controls.Add(this.mButtonAbort, 1, 3);
            this.m_tableLayoutPanel.Controls.Add(this.m_labelProgressValue, 1, 0);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            // 
            // m_labelOperation
            // 
            resources.ApplyResources(this.m_labelOperation, "m_labelOperation");
            this.m_labelOperation.AutoEllipsis = true;
            this.m_tableLayoutPanel.SetColumnSpan(this.m_labelOperation, 2);
            this.m_labelOperation.Name = "m_labelOperation";
            // 
            // m_progressBar
            // 
            resources.ApplyResources(this.m_progressBar, "m_progressBar");
            this.m_tableLayoutPanel.SetColumnSpan(this.m_progressBar, 2);
            this.m_progressBar.Name = "m_progressBar";
            // 
            // m_labelProgress
            // 
            resources.ApplyResources(this.m_labelProgress, "m_labelProgress");
            this.m_labelProgress.Name = "m_labelProgress";
            // 
            // mButtonAbort
            // 
            resources.ApplyResources(this.mButtonAbort, "mButtonAbort");
            this.mButtonAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.mButtonAbort.Name = "mButtonAbort";
            this.mButtonAbort.UseVisualStyleBackColor = true;
            // 
            // m_labelProgressValue
            // 
            resources.ApplyResources(this.m_labelProgressValue, "m_labelProgressValue");
            this.m_labelProgressValue.Name = "m_labelProgressValue";
            // 
            // FormProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.m_tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FormProgress";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.m_tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
