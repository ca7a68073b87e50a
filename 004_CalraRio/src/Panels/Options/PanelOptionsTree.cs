/*
 * Lists option entries as root nodes of a TreeView and reports the chosen entry's associated
 * object through the inherited OnOptionSelected. Assigning Items rebuilds the nodes, the shared
 * image list and the node-to-object Hashtable together. AfterSelect looks the selected node up in
 * that table. Collapsing is cancelled and the tree is expanded on Load, so nodes stay open.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalraRio.Panels.Options
{
    public class PanelOptionsTree : CalraRio.Panels.Options.PanelOptions
    {
        #region Properties

        /// <summary>
        /// Images are shown exactly when the TreeView has an ImageList; turning them on re-attaches
        /// mImageList, which only the Items setter fills.
        /// </summary>
        public override Boolean ItemImagesVisible
        {
            get
            {
                return this.mTreeView.ImageList != null;
            }
            set
            {
                if (!value)
                {
                    this.mTreeView.ImageList = null;
                    return;
                }

                this.mTreeView.ImageList = this.mImageList;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override System.Collections.ArrayList Items
        {
            set
            {
                // Images are collected only if they were shown at assignment time; nodes loaded
                // while images were hidden get none later.
                Boolean wasLargeImageListSelected = this.mTreeView.ImageList != null;

                this.mImageList.Images.Clear();
                this.mHashtableObjectsToReturnByItem.Clear();
                this.mTreeView.Nodes.Clear();

                if (value == null)
                {
                    return;
                }

                TreeNode tNode;
                foreach (CalraRio.Panels.Options.PanelOptions.ItemProperties ip in value)
                {
                    // Every entry becomes a root node; no hierarchy is built here.
                    tNode = new System.Windows.Forms.TreeNode(ip.Text);
                    tNode.ToolTipText = ip.ToolTip;
                    this.mHashtableObjectsToReturnByItem.Add(tNode, ip.ObjectToReturn);

                    if (wasLargeImageListSelected && ip.ItemImage != null)
                    {
                        this.mImageList.Images.Add(ip.ItemImage);
                        tNode.ImageIndex = this.mImageList.Images.Count - 1;
                        // SelectedImageIndex gets the same index so the icon does not change when
                        // the node is selected; indexes count only entries that have an image.
                        tNode.SelectedImageIndex = this.mImageList.Images.Count - 1;
                    }

                    this.mTreeView.Nodes.Add(tNode);
                }

                if (wasLargeImageListSelected)
                {
                    this.mTreeView.ImageList = this.mImageList;
                }
            }
        }
        #endregion

        #region Constructors and destructor

        public PanelOptionsTree()
        {
            InitializeComponent();

            this.mTreeView.ImageList = this.mImageList;
        }

        #endregion

        #region Protected attributes

        private System.ComponentModel.IContainer components;

        protected System.Windows.Forms.TreeView mTreeView;
        #endregion

        #region Methods

        /// <summary>
        /// Compares references with ==, unlike the Equals used by the list panel: a boxed value or
        /// an equal but separate object finds no node. Setting SelectedNode is not guarded by
        /// m_flagValidatingData, so an AfterSelect it causes raises OptionSelected.
        /// </summary>
        public override void SetOptionSelected(Object tObjectToSelect)
        {
            foreach (DictionaryEntry de in this.mHashtableObjectsToReturnByItem)
            {
                if (de.Value == tObjectToSelect)
                {
                    this.mTreeView.SelectedNode = (System.Windows.Forms.TreeNode)de.Key;
                }
            }
        }

        #endregion

        #region Events handlers

        private void PanelOptionsTree_Load(object sender, EventArgs e)
        {
            this.m_flagValidatingData = true;
            try
            {
            }
            finally
            {
                this.m_flagValidatingData = false;
            }

            // Runs after the flag is cleared; together with the collapse cancel below, all nodes
            // stay expanded.
            this.mTreeView.ExpandAll();
        }

        private void PanelOptionsTree_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        private void TreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            System.Windows.Forms.TreeView tView = sender as System.Windows.Forms.TreeView;
            if (tView != null && !this.m_flagValidatingData)
            {
                TreeNode tNode = tView.SelectedNode;

                // Reports the object stored for the node; the Hashtable indexer returns null for a
                // node that is not in the table.
                this.OnOptionSelected(this.mHashtableObjectsToReturnByItem[tNode]);
            }
        }

        private void TreeView_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // Cancelling every collapse keeps the tree fully open; the designer also hides the
            // plus/minus buttons.
            e.Cancel = true;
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
            this.mTreeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // mTreeView
            // 
            this.mTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTreeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.mTreeView.FullRowSelect = true;
            this.mTreeView.HideSelection = false;
            this.mTreeView.Indent = 25;
            this.mTreeView.Location = new System.Drawing.Point(0, 23);
            this.mTreeView.Name = "mTreeView";
            this.mTreeView.ShowLines = false;
            this.mTreeView.ShowNodeToolTips = true;
            this.mTreeView.ShowPlusMinus = false;
            this.mTreeView.ShowRootLines = false;
            this.mTreeView.Size = new System.Drawing.Size(150, 127);
            this.mTreeView.TabIndex = 2;
            this.mTreeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeView_BeforeCollapse);
            this.mTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
            // 
            // PanelOptionsTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mTreeView);
            this.Name = "PanelOptionsTree";
            this.Load += new System.EventHandler(this.PanelOptionsTree_Load);
            this.Resize += new System.EventHandler(this.PanelOptionsTree_Resize);
            this.Controls.SetChildIndex(this.mTreeView, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
