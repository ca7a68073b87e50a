/*
 * Lists option entries in a ListView and reports the chosen entry's associated object through the
 * inherited OnOptionSelected. Assigning Items rebuilds the list, the shared image list and the
 * item-to-object Hashtable together. The selection handlers look the picked item up in that table.
 * A pick is shown as bold, underlined text rather than as the system selection, which the handler
 * clears each time.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalraRio.Panels.Options
{
    public class PanelOptionsList : CalraRio.Panels.Options.PanelOptions
    {
        #region Properties

        /// <summary>
        /// Images are shown exactly when LargeImageList is attached; turning them on re-attaches
        /// the shared mImageList, which only the Items setter fills.
        /// </summary>
        public override Boolean ItemImagesVisible
        {
            get
            {
                return this.m_listView.LargeImageList != null;
            }
            set
            {
                if (!value)
                {
                    this.m_listView.LargeImageList = null;
                    return;
                }

                this.m_listView.LargeImageList = this.mImageList;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override System.Collections.ArrayList Items
        {
            // Write-only: replaces every item, image and mapping; null leaves the list empty.
            set
            {
                // Images are collected only if they were visible at assignment time, so items
                // loaded while images were hidden get none, even if images are turned on later.
                Boolean wasLargeImageListSelected = this.m_listView.LargeImageList != null;

                this.mImageList.Images.Clear();
                this.mHashtableObjectsToReturnByItem.Clear();
                this.m_listView.Items.Clear();

                if (value == null)
                {
                    return;
                }

                ListViewItem liItem;
                foreach (CalraRio.Panels.Options.PanelOptions.ItemProperties ip in value)
                {
                    liItem = new System.Windows.Forms.ListViewItem(ip.Text);
                    liItem.ToolTipText = ip.ToolTip;
                    this.mHashtableObjectsToReturnByItem.Add(liItem, ip.ObjectToReturn);

                    if (wasLargeImageListSelected && ip.ItemImage != null)
                    {
                        this.mImageList.Images.Add(ip.ItemImage);
                        // Indexes follow the order of items that have an image: items A (image), B
                        // (none) and C (image) give A index 0 and C index 1, and B's ImageIndex is
                        // left unset.
                        liItem.ImageIndex = this.mImageList.Images.Count - 1;
                    }

                    this.m_listView.Items.Add(liItem);
                }

                if (wasLargeImageListSelected)
                {
                    // Re-attached after the images were added, so the view uses the rebuilt list.
                    this.m_listView.LargeImageList = this.mImageList;
                }
            }
        }
        #endregion

        #region Constructors and destructor

        public PanelOptionsList()
        {
            InitializeComponent();

            // Images start visible, so the first Items assignment collects them.
            this.m_listView.LargeImageList = this.mImageList;
        }

        #endregion

        #region Protected attributes

        private System.ComponentModel.IContainer components;

        protected System.Windows.Forms.ListView m_listView;
        #endregion

        #region Methods

        /// <summary>
        /// Compares with Equals and does not stop at the first match; Hashtable enumeration order
        /// is unspecified, so when several items hold equal objects, which one ends up selected
        /// does not follow list order. The flag is not set here, so a resulting
        /// SelectedIndexChanged bolds the item and raises OptionSelected like a user pick.
        /// </summary>
        public override void SetOptionSelected(Object tObjectToSelect)
        {
            foreach (DictionaryEntry de in this.mHashtableObjectsToReturnByItem)
            {
                if (de.Value.Equals(tObjectToSelect))
                {
                    this.m_listView.SelectedItems.Clear();
                    ((System.Windows.Forms.ListViewItem)de.Key).Selected = true;
                }
            }
        }

        private void PanelOptionsList_Load(object sender, EventArgs e)
        {
            this.m_flagValidatingData = true;
            try
            {
            }
            finally
            {
                this.m_flagValidatingData = false;
            }
        }

        private void PanelOptionsList_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        private void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ListView lView = sender as System.Windows.Forms.ListView;
            if (lView != null && !this.m_flagValidatingData && this.m_listView.SelectedItems.Count > 0)
            {
                ListViewItem selItem = this.m_listView.SelectedItems[0];
                // Clearing raises SelectedIndexChanged again, but that nested call finds no
                // selection and does nothing; each pick is reported once, and the same item can be
                // picked again.
                this.m_listView.SelectedItems.Clear();

                // Both fonts derive from the first item's font, so every item gets its family and
                // size; only the picked item gets Bold and Underline.
                Font normalFont = new Font(this.m_listView.Items[0].Font, FontStyle.Regular);
                Font boldFont = new Font(this.m_listView.Items[0].Font, FontStyle.Bold | FontStyle.Underline);

                for(Int32 i = 0; i < this.m_listView.Items.Count; i++)
                {
                    if (this.m_listView.Items[i] != selItem)
                    {
                        this.m_listView.Items[i].Font = normalFont;
                    }
                    else
                    {
                        this.m_listView.Items[i].Font = boldFont;
                    }
                }

                // Reports the object stored for the item when Items was assigned, not its
                // position.
                this.OnOptionSelected(this.mHashtableObjectsToReturnByItem[selItem]);
            }
        }

        private void ListView_ItemActivate(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ListView lView = sender as System.Windows.Forms.ListView;
            // Does nothing if SelectedIndexChanged has already cleared the selection.
            if (lView != null && !this.m_flagValidatingData && this.m_listView.SelectedItems.Count > 0)
            {
                ListViewItem selItem = this.m_listView.SelectedItems[0];
                this.m_listView.SelectedItems.Clear();

                this.OnOptionSelected(this.mHashtableObjectsToReturnByItem[selItem]);
            }
        }

        #endregion

        #region Dispose logic

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Code generated by Windows.Forms Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_listView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // m_listView
            // 
            this.m_listView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.m_listView.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.m_listView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_listView.Location = new System.Drawing.Point(0, 23);
            this.m_listView.Margin = new System.Windows.Forms.Padding(0);
            this.m_listView.MultiSelect = false;
            this.m_listView.Name = "m_listView";
            this.m_listView.ShowGroups = false;
            this.m_listView.ShowItemToolTips = true;
            this.m_listView.Size = new System.Drawing.Size(150, 127);
            this.m_listView.TabIndex = 2;
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.ItemActivate += new System.EventHandler(this.ListView_ItemActivate);
            this.m_listView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
            // 
            // PanelOptionsList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_listView);
            this.Name = "PanelOptionsList";
            this.Load += new System.EventHandler(this.PanelOptionsList_Load);
            this.Resize += new System.EventHandler(this.PanelOptionsList_Resize);
            this.Controls.SetChildIndex(this.m_listView, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
