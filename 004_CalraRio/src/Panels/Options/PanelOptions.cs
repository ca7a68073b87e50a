/*
 * Options panel with a gradient header docked at the top, whose header properties forward to that
 * GradientHeader. The panel also holds an image list, a hashtable and an OptionSelected event.
 * Items, ItemImagesVisible and SetOptionSelected are virtual and do little or nothing here, and
 * subclasses raise OptionSelected through the protected OnOptionSelected. Inside this class the
 * nested EventArgsOptionSelected hides the namespace-level class of the same name and carries an
 * object rather than an int index.
 */
using System;
using System.Collections;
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
        #region Eventargs-Declarations
        /// <summary>
        /// Used to provide arguments for the OptionSelected-Event
        /// </summary>
		public class EventArgsOptionSelected : System.EventArgs
		{
            /// <summary>
            /// The object passed to OnOptionSelected, handed back unchanged to every OptionSelected
            /// handler.
            /// </summary>
            private object mObjectToReturn;

			public EventArgsOptionSelected(object tObjectToReturn)
			{
                mObjectToReturn = tObjectToReturn;
			}

            public object ObjectToReturn
            {
                get { return mObjectToReturn; }
            }
		}
        #endregion
        #region Delegate-Declarations
		/// <summary>
		/// Signature for OptionSelected handlers; the sender is the panel itself.
		/// </summary>
		public delegate void EventHandlerSenderEventArgsOptionSelected(object sender, EventArgsOptionSelected e);
		#endregion

        #region ItemProperties Class
        /// <summary>
        /// Describes one item: the object to return on selection, its text, tooltip, image and an
        /// optional parent. Text and ToolTip default to empty strings through the field
        /// initializers. Constructors without an image use the default_32 resource, and Parent
        /// stays null unless the five-argument constructor is used.
        /// </summary>
        public class ItemProperties
        {
            public ItemProperties(object tObjectToReturn)
            {
                mObjectToReturn = tObjectToReturn;

                mImage = CalraRio.Properties.Resources.default_32;
            }

            public ItemProperties(object tObjectToReturn, string tStrText, string tStrTooltip)
            {
                mObjectToReturn = tObjectToReturn;
                mStrText = tStrText;
                mStrTooltip = tStrTooltip;

                mImage = CalraRio.Properties.Resources.default_32;
            }

            public ItemProperties(object tObjectToReturn, string tStrText, string tStrTooltip, Image tImage)
            {
                mObjectToReturn = tObjectToReturn;
                mStrText = tStrText;
                mStrTooltip = tStrTooltip;
                // The image is stored as given, so a null image is kept as null.
                mImage = tImage;
            }

            public ItemProperties(object tObjectToReturn, string tStrText, string tStrTooltip, Image tImage, ItemProperties tItemPropertiesParent)
            {
                mObjectToReturn = tObjectToReturn;
                mStrText = tStrText;
                mStrTooltip = tStrTooltip;
                mImage = tImage;
                // Only stored here; nothing in this class reads the parent link.
                mItemPropertiesParent = tItemPropertiesParent;
            }

            public object ObjectToReturn
            {
                get { return mObjectToReturn; }
            }

            public string Text
            {
                get { return mStrText; }
            }

            public string ToolTip
            {
                get { return mStrTooltip; }
            }

            public Image ItemImage
            {
                get { return mImage; }
                // ItemImage is the only member that can change after construction.
                set { mImage = value; }
            }

            public ItemProperties Parent
            {
                get { return mItemPropertiesParent; }
            }

            private object mObjectToReturn;
            private Image mImage;
            private string mStrText = "";
            private string mStrTooltip = "";
            private ItemProperties mItemPropertiesParent;
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Event fired when OptionSelected
        /// </summary>
        public event EventHandlerSenderEventArgsOptionSelected OptionSelected;
        #endregion EVENTS

        #region VARIABLES
        protected bool m_flagValidatingData;

        // images
        protected ImageList mImageList;

        /// <summary>
        /// Created empty in the constructor; the base Items setter clears it, so assigning a new
        /// item list drops all earlier entries.
        /// </summary>
        protected Hashtable mHashtableObjectsToReturnByItem;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor.
        /// </summary>
        public PanelOptions()
        {


            // initialize components
            InitializeComponent();


            // create image list
            mImageList = new ImageList();

            // set image size
            mImageList.ImageSize = new System.Drawing.Size(32, 32);
            // Default item images are 32x32 at 32-bit depth, which keeps their alpha channel.
            mImageList.ColorDepth = ColorDepth.Depth32Bit;

            // create hashtable
            mHashtableObjectsToReturnByItem = new Hashtable();
        }
        #endregion CONSTRUCTOR

        #region PROPERTIES
        /// <summary>
        /// Header picture property.
        /// </summary>
        [Category("Apearance"),
        Browsable(true),
        Description("Header picture.")]
        public System.Drawing.Image HeaderPicture
        {
            get
            {
                return this.m_gradientHeader.HeaderPicture;
            }
            set
            {
                // The header's setter also sets its picture visibility, true for a non-null image
                // and false for null, so this overrides any earlier HeaderPictureVisible value.
                this.m_gradientHeader.HeaderPicture = value;
            }
        }


        /// <summary>
        /// Header picture  enabling flag property.
        /// </summary>
        [Category("Appearance"),
        Browsable(true),
        Description("Header picture enabling flag.")]
        public bool HeaderPictureVisible
        {
            get
            {
                return this.m_gradientHeader.HeaderPictureVisible;
            }
            set
            {
                // Setting true has no effect while the header has no picture.
                this.m_gradientHeader.HeaderPictureVisible = value;
            }
        }


        /// <summary>
        /// Header enabling flag property.
        /// </summary>
        [Category("Appearance"),
        Browsable(true),
        Description("Header enabling flag.")]
        public bool HeaderVisible
        {
            get
            {
                return this.m_gradientHeader.Visible;
            }
            set
            {
                // The header is docked to the top, so hiding it frees that strip for the panel's
                // other content; Invalidate then repaints the panel.
                this.m_gradientHeader.Visible = value;

                this.Invalidate();
            }
        }

        /// <summary>
        /// Header text property.
        /// </summary>
        [Category("Appearance"),
        Browsable(true),
        Description("Header text.")]
        public string HeaderText
        {
            get
            {
                return this.m_gradientHeader.Text;
            }
            set
            {
                // The header repaints itself on text change; this also repaints the panel.
                this.m_gradientHeader.Text = value;

                this.Invalidate();
            }
        }

        /// <summary>
        /// Item image size property.
        /// </summary>
        [Category("Appearance"),
        Browsable(true),
        Description("Item image size.")]
        public System.Drawing.Size ItemImageSize
        {
            get
            {
                return mImageList.ImageSize;
            }

            set
            {
                // Rather than resizing the list, this replaces it with a new, empty list of the
                // new size at 32-bit depth, so images added before are no longer held by this
                // panel.
                mImageList = new ImageList();
                mImageList.ImageSize = new System.Drawing.Size(value.Width, value.Height);
                mImageList.ColorDepth = ColorDepth.Depth32Bit;
            }
        }

        /// <summary>
        /// Item image visiblity flag.
        /// </summary>
        [Category("Appearance"),
        Browsable(true),
        Description("Item image visible flag.")]
        public virtual bool ItemImagesVisible
        {
            get
            {
                // The base getter always returns true and the setter ignores its value.
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Items property.
        /// </summary>
        [Browsable(false)]
        public virtual System.Collections.ArrayList Items
        {
            // Write-only: the base setter ignores the assigned list and only clears the hashtable.
            set
            {
                mHashtableObjectsToReturnByItem.Clear();
            }
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Does nothing in the base class.
        /// </summary>
        public virtual void SetOptionSelected(object tObjectToSelect)
        {
        }
        #endregion

        #region PROTECTED METHODS
        #region ONOPTIONSELECTED METHOD
        protected void OnOptionSelected(object tObjectToReturn)
        {
            // With no subscribers nothing is raised; otherwise each handler gets this panel as
            // sender and the given object, for example an item's ObjectToReturn.
            if (this.OptionSelected != null)
                this.OptionSelected(this, new EventArgsOptionSelected(tObjectToReturn));
        }
        #endregion ONOPTIONSELECTED METHOD
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// PanelOptions control resize event handler.
        /// </summary>
        private void PanelOptions_Resize(object sender, System.EventArgs e)
        {
            // Repaints the whole panel on every size change.
            this.Invalidate();
        }
        #endregion

    }
}
