/*
 * Shows options as items in a ListView under a gradient header, and reports the user's pick
 * through OptionSelected as an integer option number. The number is the item's position:
 * ConvertListToHashtable maps each ListViewItem to its index in the list. The selection handlers
 * and SetOptionSelected both translate through that Hashtable. The ImageList setter rebuilds the
 * map and gives each item the image whose index equals its number, and it holds
 * m_flagValidatingData while doing so.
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
    public class PanelOptionsGrid : System.Windows.Forms.UserControl
    {
        #region Events

        /// <summary>
        /// Raised with the option number of the item the user picked; this control is the sender.
        /// </summary>
        public event EventArgsOptionSelected.DelegateVoidFuncObjectOptionSelectedEventArgs OptionSelected;

        #endregion

        #region Constructors and destructor

        public PanelOptionsGrid()
        {
            InitializeComponent();

            // Any resize invalidates the whole control, not only the uncovered part.
            this.Resize += new System.EventHandler(this.PanelOptionsGrid_Resize);
            // Created after InitializeComponent and empty until the first ConvertListToHashtable
            // call; the other methods treat an empty table as the signal to build it.
            this.m_hashtableOptionNumByListViewItem = new Hashtable();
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
                // The list view is docked Fill, so hiding the header lets the list take over its
                // space; the Invalidate below repaints the control.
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
        [System.ComponentModel.Description("List view images list.")]
        public System.Windows.Forms.ImageList ImageList
        {
            get
            {
                return this.m_listView.LargeImageList;
            }
            set
            {
                // While the flag is set, the selection handlers ignore events, so changes made
                // here are not reported; the finally block clears it on every exit, including the
                // early return for null and a rethrown exception.
                this.m_flagValidatingData = true;
                try
                {
                    this.m_listView.LargeImageList = value;
                    // With null the list loses its images, but the option map is left as it was.
                    if (value == null)
                    {
                        return;
                    }

                    // The map is rebuilt on every assignment, so items added through Items since
                    // the last build get numbers here.
                    this.ConvertListToHashtable();

                    if (this.m_listView.LargeImageList.Images.Count > 0)
                    {
                        foreach (DictionaryEntry de in this.m_hashtableOptionNumByListViewItem)
                        {
                            // An item whose number has no matching image falls back to image 0;
                            // for example, five items with three images give items 3 and 4 image
                            // 0.
                            if ((Int32)de.Value < this.m_listView.LargeImageList.Images.Count)
                            {
                                ((System.Windows.Forms.ListViewItem)de.Key).ImageIndex = (Int32)de.Value;
                            }
                            else
                            {
                                ((System.Windows.Forms.ListViewItem)de.Key).ImageIndex = 0;
                            }
                        }
                    }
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
        [System.ComponentModel.Description("List view items.")]
        public System.Windows.Forms.ListView.ListViewItemCollection Items
        {
            get
            {
                // Returns the live collection: items added or removed through it are not in the
                // option map until it is rebuilt. That happens only when the map is empty or when
                // ImageList is assigned.
                return this.m_listView.Items;
            }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Create hashtable which contains ListViewItem object to option (Int32)
        /// number mapping.
        /// </summary>
        protected void ConvertListToHashtable()
        {
            // Clearing first makes numbering restart at zero; each number is the table's Count
            // before the Add, so three items get 0, 1 and 2 in list order.
            this.m_hashtableOptionNumByListViewItem.Clear();

            if (this.m_listView.Items.Count > 0)
            {
                foreach (System.Windows.Forms.ListViewItem litem in this.m_listView.Items)
                {
                    this.m_hashtableOptionNumByListViewItem.Add(
                                litem,
                                this.m_hashtableOptionNumByListViewItem.Count
                            );
                }
            }
        }

        private void OnOptionSelected(Int32 option)
        {
            if (this.OptionSelected != null)
            {
                this.OptionSelected(this, new EventArgsOptionSelected(option));
            }
        }

        /// <summary>
        /// Selects the item whose option number equals option; a number with no item leaves the
        /// current selection untouched.
        /// </summary>
        public void SetOptionSelected(Int32 option)
        {
            // Builds the map on first use if nothing has built it yet.
            if (this.m_hashtableOptionNumByListViewItem.Count == 0)
            {
                this.ConvertListToHashtable();
            }

            foreach (DictionaryEntry de in this.m_hashtableOptionNumByListViewItem)
            {
                if ((Int32)de.Value == option)
                {
                    // Neither this Clear nor the Selected assignment below is guarded by
                    // m_flagValidatingData, so any SelectedIndexChanged they cause goes through
                    // the handler as a user pick would.
                    this.m_listView.SelectedItems.Clear();
                    ((System.Windows.Forms.ListViewItem)de.Key).Selected = true;
                    break;
                }
            }
        }
        
        #endregion

        #region Events handlers        

        private void PanelOptionsGrid_Load(object sender, EventArgs e)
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

        private void PanelOptionsGrid_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Each pick is turned into an option number and the selection is cleared, so clicking the
        /// same item again changes the selection again and is reported again.
        /// </summary>
        private void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ListView lView = sender as System.Windows.Forms.ListView;
            if (lView != null && !this.m_flagValidatingData)
            {
                if (this.m_hashtableOptionNumByListViewItem.Count == 0)
                {
                    this.ConvertListToHashtable();
                }

                Int32 iOption = 0;
                // MultiSelect is false, so SelectedItems[0] is the only selected item; an item
                // missing from the map (added after the last build) is ignored.
                if (this.m_listView.SelectedItems.Count > 0 && this.m_hashtableOptionNumByListViewItem.ContainsKey(this.m_listView.SelectedItems[0]))
                {
                    iOption = (Int32)this.m_hashtableOptionNumByListViewItem[this.m_listView.SelectedItems[0]];
                    // Clearing raises SelectedIndexChanged again; that nested call finds no
                    // selected item and returns through the else branch, so the option is reported
                    // once.
                    this.m_listView.SelectedItems.Clear();
                }
                else
                {
                    return;
                }

                this.OnOptionSelected(iOption);
            }
        }

        /// <summary>
        /// With Activation set to OneClick this can also run on a single click; if
        /// SelectedIndexChanged has already cleared the selection, the Count check makes this call
        /// do nothing.
        /// </summary>
        private void ListView_ItemActivate(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ListView lView = sender as System.Windows.Forms.ListView;
            if (lView != null && !this.m_flagValidatingData)
            {
                if (this.m_hashtableOptionNumByListViewItem.Count == 0)
                {
                    this.ConvertListToHashtable();
                }

                Int32 iOption = 0;
                if (this.m_listView.SelectedItems.Count > 0 && this.m_hashtableOptionNumByListViewItem.ContainsKey(this.m_listView.SelectedItems[0]))
                {
                    iOption = (Int32)this.m_hashtableOptionNumByListViewItem[this.m_listView.SelectedItems[0]];
                    this.m_listView.SelectedItems.Clear();
                }
                else
                {
                    return;
                }

                this.OnOptionSelected(iOption);
            }
        }

        #endregion

        #region Protected attributes

        /// <summary>
        /// True while a setter is changing the list; the selection handlers return without raising
        /// OptionSelected while it is set.
        /// </summary>
        protected Boolean m_flagValidatingData;

        /// <summary>
        /// Maps each ListViewItem object (key) to its boxed Int32 option number (value).
        /// </summary>
        protected Hashtable m_hashtableOptionNumByListViewItem;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Header strip docked at the top; the header properties above delegate to it.
        /// </summary>
        private CalraRio.Headers.GradientHeader m_gradientHeader;

        protected System.Windows.Forms.ListView m_listView;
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
            this.m_gradientHeader = new CalraRio.Headers.GradientHeader();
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
            this.m_listView.Size = new System.Drawing.Size(176, 122);
            this.m_listView.TabIndex = 1;
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.ItemActivate += new System.EventHandler(this.ListView_ItemActivate);
            this.m_listView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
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
            this.m_gradientHeader.Size = new System.Drawing.Size(176, 23);
            this.m_gradientHeader.TabIndex = 0;
            this.m_gradientHeader.Text = "Options";
            // 
            // PanelOptionsGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_listView);
            this.Controls.Add(this.m_gradientHeader);
            this.Name = "PanelOptionsGrid";
            this.Size = new System.Drawing.Size(176, 145);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
