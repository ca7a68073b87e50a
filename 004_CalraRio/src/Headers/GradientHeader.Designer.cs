using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalraRio.Headers
{
    [ToolboxBitmap(typeof(GradientHeader))]
    [Serializable()]
    public class GradientHeader : Control
    {
		private const int Bt05Hght = 9;
		private const int TxtLeft = 11;
		private const int TxtLeftWp = 26;
		private const int PicLeft = 5;
		private const int PicSizeXY = 22;
        private bool m_flagWithPicture = false;
        private bool m_flagActivatedState = true;
        private Image m_imageHeaderPicture;
        private Color m_colorUsedEnd = Color.Blue;
        private GradientColor m_gradientColorActive = new GradientColor(SystemColors.ActiveCaption, SystemColors.GradientActiveCaption);
        private GradientColor m_gradientColorInactive = new GradientColor(SystemColors.InactiveCaption, SystemColors.GradientInactiveCaption);
        private System.ComponentModel.IContainer components;

        public GradientHeader()
        {
            InitializeComponent();

            // attach event
            this.Resize += new System.EventHandler(this.GradientHeader_Resize);
        }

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
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Property for setting the Picture to be displayed to the left of the Text. 
        /// </summary>
		[Description("")]
        [Category("Pictures")]
        [Browsable(true)]
        public Image HeaderPicture
        {
            get
            {
                return m_imageHeaderPicture;
            }
            set
            {
                m_imageHeaderPicture = value;

                if (m_imageHeaderPicture != null)
                    m_flagWithPicture = true;
                else
                    m_flagWithPicture = false;

                this.Invalidate();
            }
        }

        /// <summary>
        /// Dertermins if the Control is to be drawn with or without a Picture
        /// </summary>
		[Description("")]
        [Browsable(true)]
        [Category("Pictures")]
        public bool HeaderPictureVisible
        {
            get
            {
                return m_flagWithPicture;
            }
            set
            {
                // if the picture is not set => the picture will not be shown
                if (value == true && m_imageHeaderPicture == null)
                    return;

                m_flagWithPicture = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Used to switch between the use of the two Gradiant Color-Sets for the Control. 
        /// </summary>
        [Browsable(true)]
        [Description("Used to decide if the Active or inactive Set of Gradientcolors is used to draw the Panel")]
        [Category("GradientColors")]
        public bool ActivatedState
        {
            get
            {
                return m_flagActivatedState;
            }
            set
            {
                m_flagActivatedState = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Used to reference the Class GradientColor, where the start and end-Color of the Gradient are stored (for the "Active-State"). 
        /// </summary>
        public GradientColor Active
        {
            get
            {
                return m_gradientColorActive;
            }
            set
            {
                m_gradientColorActive = value;

                if (m_flagActivatedState == true)
                    this.Invalidate();
            }
        }

        /// <summary>
        /// Used to reference the Class GradientColor, where the start and end-Color of the Gradient are stored (for the "Inactive-State"). 
        /// </summary>
        public GradientColor Inactive
        {
            get
            {
                return m_gradientColorInactive;
            }
            set
            {
                m_gradientColorInactive = value;

                if (m_flagActivatedState == false)
                    this.Invalidate();
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {

            // get object to paint
            Graphics GraphicsObj = e.Graphics;

            System.Drawing.Color ucs = SystemColors.ActiveCaption;
            System.Drawing.Color ucd = SystemColors.GradientActiveCaption;

            if (ActivatedState == true)
            {
                if (m_gradientColorActive != null)
                {
                    ucs = m_gradientColorActive.Start;
                    ucd = m_gradientColorActive.End;
                }
            }
            else
            {
                if (m_gradientColorInactive != null)
                {
                    ucs = m_gradientColorInactive.Start;
                    ucd = m_gradientColorInactive.End;
                }
            }


            Rectangle picRect;
            Rectangle rectangle = ClientRectangle;

            if (rectangle != Rectangle.Empty)
            {
                if (m_colorUsedEnd != ucd)
                {
                    // fire event
                    this.OnColorChanged(ucd);
                    m_colorUsedEnd = ucd;
                }

                LinearGradientBrush gradientBrush = new LinearGradientBrush(rectangle, ucs, ucd, 90);
                GraphicsObj.FillRectangle(gradientBrush, rectangle);
                Font font = this.Font;
                Brush foreGround = new SolidBrush(this.ForeColor);
                SizeF textSize = GraphicsObj.MeasureString(this.Text, font);
                int topTxt = (int)(rectangle.Height - textSize.Height) / 2;
                int leftTxt = TxtLeft;
                if (m_flagWithPicture)
				{
					leftTxt = TxtLeftWp;
					Rectangle Rec = new Rectangle();
					Rec.X= PicLeft;
					Rec.Height = PicSizeXY;
					Rec.Y = (rectangle.Height - PicSizeXY)/2;
					Rec.Width = PicSizeXY;
					picRect = new Rectangle(new Point(0,0), m_imageHeaderPicture.Size);
					GraphicsObj.DrawImage(m_imageHeaderPicture, Rec, picRect, GraphicsUnit.Pixel);
				}

                GraphicsObj.DrawString(this.Text, font, foreGround, new Point(leftTxt, topTxt));
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// OnTextChanged event handler
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnTextChanged(e);
        }

		/// <summary>
		/// Used to raise the ColorChanged-Event
		/// </summary>
		/// <param name="color"> the new BackColor</param>
		public void OnColorChanged(Color color)
		{
			// check if there is somebody to listen to the event
			if (this.ColorChanged != null)
			{
				ColorChangedEventArgs e = new ColorChangedEventArgs();
				e.ColorChanged = color;
				this.ColorChanged(e);
			}
		}
     
        /// <summary>
        /// Used to react to a Colorchanging-Event  
        /// </summary>
		public event DelegateVoidFuncColorChangedEventArgs ColorChanged;

        private void GradientHeader_Resize(object sender, EventArgs e)
        {
            this.Invalidate();
        }
    }
}
