using System;
using System.Drawing;

namespace CalraRio.Headers
{
    /// <summary>
    /// Used to specify the Colors of the Gradient for the Tri-State-Gradient-Panel
    /// </summary>
    public class GradientColor
    {
        /// <summary>
        /// A plain mutable holder; changing Start or End does not repaint a header that uses it.
        /// </summary>
        private Color m_colorStart;
        private Color m_colorEnd;

        /// <summary>
        /// Constructor for the GradientColor-Class
        /// </summary>
        /// <param name="colorStart">Start-Color</param>
        /// <param name="colorEnd">End-Color</param>
        public GradientColor(Color colorStart, Color colorEnd)
        {
            this.m_colorStart = colorStart;
            this.m_colorEnd = colorEnd;
        }

        /// <summary>
        /// Sets the Start-Color
        /// </summary>
        public Color Start
        {
            // Returns the colour at the top edge, since the header paints the gradient at 90
            // degrees.
            get
            {
                return m_colorStart;
            }
            set
            {
                m_colorStart = value;
            }
        }

        /// <summary>
        /// Sets the End-Color
        /// </summary>
        public Color End
        {
            // Returns the colour at the bottom edge; the header raises ColorChanged when this
            // value differs from the last painted one.
            get
            {
                return m_colorEnd;
            }
            set
            {
                m_colorEnd = value;
            }
        }
    }

    /// <summary>
    /// The Eventargument-Class for a color changed-event. 
    /// </summary>
    public class ColorChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Stores the color that is passed over when a ColorChanged-event is raised
        /// </summary>
        private Color m_colorChanged;

        /// <summary>
        /// The Property of the Eventargument-Class for the new color. 
        /// </summary>
        public Color ColorChanged
        {
            // Carries the new end colour of the header gradient, not its start colour.
            get
            {
                return m_colorChanged;
            }
            set
            {
                m_colorChanged = value;
            }
        }
    }
}
