using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CalraRio.Headers;

namespace CalraRio.Panels.Options
{
    /// <summary>
    /// Summary description for PanelOptions.
    /// </summary>
    public partial class PanelOptions : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private GradientHeader m_gradientHeader;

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
            this.m_gradientHeader = new CalraRio.Headers.GradientHeader();
            this.SuspendLayout();
            // 
            // m_gradientHeader
            // 
            this.m_gradientHeader.ActivatedState = true;
            this.m_gradientHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_gradientHeader.HeaderPicture = CalraRio.Properties.Resources.default_22;
            this.m_gradientHeader.HeaderPictureVisible = true;
            this.m_gradientHeader.Location = new System.Drawing.Point(0, 0);
            this.m_gradientHeader.Margin = new System.Windows.Forms.Padding(0);
            this.m_gradientHeader.Name = "m_gradientHeader";
            this.m_gradientHeader.Size = new System.Drawing.Size(150, 23);
            this.m_gradientHeader.TabIndex = 1;
            this.m_gradientHeader.Text = "Options";
            // 
            // PanelOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_gradientHeader);
            this.Name = "PanelOptions";
            this.Resize += new System.EventHandler(this.PanelOptions_Resize);
            this.ResumeLayout(false);
        }
    }
}
