/*
 * Shows options as a TreeView under a gradient header and reports the user's pick through
 * OptionSelected as an integer option number. The numbers come from a depth-first walk:
 * ConvertTreeToHashtable numbers each node before its children, and its children before its next
 * sibling. That Hashtable turns an AfterSelect into a number and finds the node for
 * SetOptionSelected. The Nodes and ImageList setters also give each node the image at its own
 * number, and they hold m_flagValidatingData so their changes are not reported.
 */
using CalraRio.Headers;
using CalraRio.Properties;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalraRio.Panels.Options
{
    public class PanelOptionsVertical : System.Windows.Forms.UserControl
    {
        #region Events

        /// <summary>
        /// Raised with the option number of the selected node; this control is the sender.
        /// </summary>
        public event EventArgsOptionSelected.DelegateVoidFuncObjectOptionSelectedEventArgs OptionSelected;

        #endregion

        #region Constructors and destructor

        public PanelOptionsVertical()
        {
            InitializeComponent();

            this.Resize += new System.EventHandler(this.PanelOptionsVertical_Resize);
            // Starts empty; methods build it when they find it empty.
            this.m_hashtableOptionNumByTreeNodes = new Hashtable();
        }

        #endregion

        #region Properties

        [System.ComponentModel.Category("Apearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Header picture.")]
        public System.Drawing.Image HeaderPicture
        {
            get
            {
                return this.m_gradientHeader.HeaderPicture;
            }
            set
            {
                this.m_gradientHeader.HeaderPicture = value;
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Header picture enabling flag.")]
        public Boolean HeaderPictureVisible
        {
            get
            {
                return this.m_gradientHeader.HeaderPictureVisible;
            }
            set
            {
                this.m_gradientHeader.HeaderPictureVisible = value;
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Header enabling flag.")]
        public Boolean HeaderVisible
        {
            get
            {
                return this.m_gradientHeader.Visible;
            }
            set
            {
                // The tree view is docked Fill and takes over the header's space when the header
                // is hidden.
                this.m_gradientHeader.Visible = value;

                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Header text.")]
        public String HeaderText
        {
            get
            {
                return this.m_gradientHeader.Text;
            }
            set
            {
                this.m_gradientHeader.Text = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Tree view images list.")]
        public System.Windows.Forms.ImageList ImageList
        {
            get
            {
                return this.m_treeView.ImageList;
            }
            set
            {
                // Suppresses OptionSelected while images change; the finally block clears the flag
                // on every exit, including the early return and a rethrown exception.
                this.m_flagValidatingData = true;
                try
                {
                    this.m_treeView.ImageList = value;
                    if (value == null)
                    {
                        return;
                    }

                    // Unlike the Nodes setter, this builds the map only if it is still empty, so
                    // nodes added through the Nodes getter since the last build get no number
                    // here.
                    if(this.m_hashtableOptionNumByTreeNodes.Count == 0)
                    {
                        this.ConvertTreeToHashtable();
                    }

                    if (this.m_treeView.ImageList.Images != null && this.m_treeView.ImageList.Images.Count > 0)
                    {
                        foreach (DictionaryEntry de in this.m_hashtableOptionNumByTreeNodes)
                        {
                            // A node whose number has no matching image falls back to image 0, for
                            // both its normal and selected image; with five nodes and three
                            // images, nodes 3 and 4 show image 0.
                            if ((Int32)de.Value < this.m_treeView.ImageList.Images.Count)
                            {
                                ((System.Windows.Forms.TreeNode)de.Key).ImageIndex = (Int32)de.Value;
                                ((System.Windows.Forms.TreeNode)de.Key).SelectedImageIndex = (Int32)de.Value;
                            }
                            else
                            {
                                ((System.Windows.Forms.TreeNode)de.Key).ImageIndex = 0;
                                ((System.Windows.Forms.TreeNode)de.Key).SelectedImageIndex = 0;
                            }
                        }
                    }

                    // Re-expands every node after the update.
                    this.m_treeView.ExpandAll();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    this.m_flagValidatingData = false;
                }
            }
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Tree view nodes.")]
        public System.Windows.Forms.TreeNodeCollection Nodes
        {
            get
            {
                // Returns the live collection; nodes added through it get no option number until
                // the map is rebuilt.
                return this.m_treeView.Nodes;
            }
            set
            {
                this.m_flagValidatingData = true;
                try
                {
                    // Clearing first means null empties the tree; on that path the option map is
                    // left as it was.
                    this.m_treeView.Nodes.Clear();
                    if (value == null)
                    {
                        return;
                    }

                    foreach (System.Windows.Forms.TreeNode tn in value)
                    {
                        // Adds clones, so the passed collection's nodes are not moved into this
                        // tree; the map keys are the clones, not the originals.
                        this.m_treeView.Nodes.Add((System.Windows.Forms.TreeNode)tn.Clone());
                    }

                    // Renumbers from scratch once all new nodes are in place.
                    this.ConvertTreeToHashtable();

                    if (this.m_treeView.ImageList != null && this.m_treeView.ImageList.Images.Count > 0)
                    {
                        foreach (DictionaryEntry de in this.m_hashtableOptionNumByTreeNodes)
                        {
                            if ((Int32)de.Value < this.m_treeView.ImageList.Images.Count)
                            {
                                ((System.Windows.Forms.TreeNode)de.Key).ImageIndex = (Int32)de.Value;
                                ((System.Windows.Forms.TreeNode)de.Key).SelectedImageIndex = (Int32)de.Value;
                            }
                            else
                            {
                                ((System.Windows.Forms.TreeNode)de.Key).ImageIndex = 0;
                                ((System.Windows.Forms.TreeNode)de.Key).SelectedImageIndex = 0;
                            }
                        }
                    }

                    this.m_treeView.ExpandAll();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    this.m_flagValidatingData = false;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Create hashtable which contains TreeNode object to option (Int32)
        /// number mapping.
        /// </summary>
        protected void ConvertTreeToHashtable()
        {
            // Clearing makes numbering restart at 0; an empty tree leaves the map empty, and
            // callers then try to build it again later.
            this.m_hashtableOptionNumByTreeNodes.Clear();
            if (this.m_treeView.Nodes.Count > 0)
            {
                // The first root starts the walk; its siblings are reached through NextNode inside
                // the overload.
                this.ConvertTreeToHashtable(this.m_treeView.Nodes[0]);
            }
        }

        /// <summary>
        /// Numbers treeNode and every following sibling, recursing into each node's first child
        /// before moving on; a root A with children A1 and A2, followed by root B, gives A 0, A1 1,
        /// A2 2 and B 3. Recursion depth equals tree depth.
        /// </summary>
        protected void ConvertTreeToHashtable(System.Windows.Forms.TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }

            do
            {
                // The number is the table's Count before the Add, giving consecutive numbers from
                // 0; Hashtable.Add throws if the same node is met twice.
                this.m_hashtableOptionNumByTreeNodes.Add(
                            treeNode,
                            this.m_hashtableOptionNumByTreeNodes.Count
                        );

                if (treeNode.Nodes.Count > 0)
                {
                    this.ConvertTreeToHashtable(treeNode.Nodes[0]);
                }

                treeNode = treeNode.NextNode;

            } while (treeNode != null);
        }

        private void OnOptionSelected(Int32 option)
        {
            if (this.OptionSelected != null)
            {
                this.OptionSelected(this, new EventArgsOptionSelected(option));
            }
        }

        /// <summary>
        /// Selects the first node with the given number; an unknown number changes nothing. Setting
        /// SelectedNode is not guarded by m_flagValidatingData, so an AfterSelect it causes reports
        /// the number through OptionSelected.
        /// </summary>
        public void SetOptionSelected(Int32 option)
        {
            if (this.m_hashtableOptionNumByTreeNodes.Count == 0)
            {
                this.ConvertTreeToHashtable();
            }

            foreach (DictionaryEntry de in this.m_hashtableOptionNumByTreeNodes)
            {
                if ((Int32)de.Value == option)
                {
                    this.m_treeView.SelectedNode = (System.Windows.Forms.TreeNode)de.Key;
                    break;
                }
            }
        }

        #endregion

        #region Events handlers        

        private void PanelOptionsVertical_Load(object sender, EventArgs e)
        {
            this.m_flagValidatingData = true;
            try
            {
            }
            finally
            {
                this.m_flagValidatingData = false;
            }

            // Runs after the flag is cleared; with collapse cancelled, the tree stays fully open.
            this.m_treeView.ExpandAll();
        }

        private void PanelOptionsVertical_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// The selection is left in place, so clicking the node that is already selected does not
        /// raise AfterSelect again.
        /// </summary>
        private void TreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            System.Windows.Forms.TreeView tView = sender as System.Windows.Forms.TreeView;
            if (tView != null && !this.m_flagValidatingData)
            {
                System.Windows.Forms.TreeNode tNode = tView.SelectedNode;

                if (this.m_hashtableOptionNumByTreeNodes.Count == 0)
                {
                    this.ConvertTreeToHashtable();
                }

                Int32 iOption = 0;
                // A node not in the map, such as one added through Nodes after the last build, is
                // ignored.
                if (this.m_hashtableOptionNumByTreeNodes.ContainsKey(tNode))
                {
                    iOption = (Int32)this.m_hashtableOptionNumByTreeNodes[tNode];
                }
                else
                {
                    return;
                }

                this.OnOptionSelected(iOption);
            }
        }

        private void TreeView_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // Cancelling every collapse keeps all nodes expanded; the designer also hides the
            // plus/minus buttons.
            e.Cancel = true;
        }
        #endregion

        #region Protected attributes

        /// <summary>
        /// True while a setter is changing the tree; AfterSelect returns without raising
        /// OptionSelected while it is set.
        /// </summary>
        protected Boolean m_flagValidatingData;

        /// <summary>
        /// Maps each TreeNode object (key) to its boxed Int32 option number (value).
        /// </summary>
        protected Hashtable m_hashtableOptionNumByTreeNodes;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Header strip docked at the top; the header properties above delegate to it.
        /// </summary>
        private CalraRio.Headers.GradientHeader m_gradientHeader;

        protected System.Windows.Forms.TreeView m_treeView;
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
            this.m_treeView = new System.Windows.Forms.TreeView();
            this.m_gradientHeader = new CalraRio.Headers.GradientHeader();
            this.SuspendLayout();
            // 
            // m_treeView
            // 
            this.m_treeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_treeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.m_treeView.FullRowSelect = true;
            this.m_treeView.HideSelection = false;
            this.m_treeView.Indent = 25;
            this.m_treeView.Location = new System.Drawing.Point(0, 23);
            this.m_treeView.Name = "m_treeView";
            this.m_treeView.ShowLines = false;
            this.m_treeView.ShowNodeToolTips = true;
            this.m_treeView.ShowPlusMinus = false;
            this.m_treeView.ShowRootLines = false;
            this.m_treeView.Size = new System.Drawing.Size(157, 211);
            this.m_treeView.TabIndex = 0;
            this.m_treeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeView_BeforeCollapse);
            this.m_treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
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
            this.m_gradientHeader.Size = new System.Drawing.Size(157, 23);
            this.m_gradientHeader.TabIndex = 0;
            this.m_gradientHeader.Text = "Options";
            // 
            // PanelOptionsVertical
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_treeView);
            this.Controls.Add(this.m_gradientHeader);
            this.Name = "PanelOptionsVertical";
            this.Size = new System.Drawing.Size(157, 234);
            this.Load += new System.EventHandler(this.PanelOptionsVertical_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
