/*
 * Extends DataGridView to write a one-based, zero-padded row number into each row header after the
 * row is painted, widening the header column when the number would not fit. It also stores an
 * EvenRowColor value, which the shown code only keeps and returns.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace CalraRio
{
    /// <summary>
    /// Klasa rozszerzajaca funkcjonalnosc DataGridView
    /// dziedziczy po klasie DataGridView
    /// </summary>
    public class NordafenDataGridView : DataGridView
    {
        private Color m_colorEvenRow = SystemColors.Window;

        public NordafenDataGridView()
        {
        }

        /// <summary>
        /// Property ustawiajaca kolor tla parzytych wierszy
        /// </summary>
        [Description("Propercja ustawiająca kolor tła wierszy nieparzystych.")]
        [Browsable(true)]
        [Category("Miscs")]
        public Color EvenRowColor
        {
            get { return m_colorEvenRow; }
            set { m_colorEvenRow = value; }
        }

        /// <summary>
        /// Przeciazenie metody wywolywanej po narysowaniu wiersza
        /// Rysujemy numer wiersza w naglowku wiersza
        /// </summary>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);

            if (RowHeadersVisible)
            {
                // The padding width is the digit count of RowCount; with 250 rows the width is 3,
                // so row index 6 is drawn as "007".
                int RowNumberCharactars = RowCount.ToString().Length;

                StringBuilder rowNumber = new StringBuilder(RowNumberCharactars);
                rowNumber.Append(e.RowIndex + 1);

                while (rowNumber.Length < RowNumberCharactars)
                {
                    rowNumber.Insert(0, "0");
                }
                SizeF size = e.Graphics.MeasureString(rowNumber.ToString(), Font);
                // The header width only ever grows: the measured text width plus 20 pixels. The
                // text is drawn 15 pixels in from the row's left edge and centred vertically in
                // the row.
                if (RowHeadersWidth < (int)(size.Width + 20))
                {
                    RowHeadersWidth = (int)(size.Width + 20);
                }
                e.Graphics.DrawString(rowNumber.ToString(), this.Font,
                    SystemBrushes.ControlText,
                    e.RowBounds.Location.X + 15,
                    e.RowBounds.Location.Y + ((e.RowBounds.Height - size.Height) / 2));
            }
        }
    }
}
