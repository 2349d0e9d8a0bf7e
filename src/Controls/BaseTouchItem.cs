/*
 * A single-line menu item drawn in a large font. If it has child Items, it shows a ">" marker at
 * the right, and clicking it asks Host to slide to this item. Paint fills the background by
 * selection state, draws a bottom separator, and centres the text vertically within the scaled
 * height.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SmartDC.Controls
{
    public class BaseTouchItem : TouchItem
    {
        #region Static
        private static readonly Font font = new Font("Tahoma", 16, FontStyle.Regular);
        #endregion

        #region Properties
        string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Placeholder text for items built without any text.
        /// </summary>
        public BaseTouchItem()
            : this("Set text property")
        {
        }
        public BaseTouchItem(string text)
        {
            // Height is in unscaled units; Paint multiplies it by DpiFactor when centring the
            // text.
            this.Height = 40;
            Text = text;
        }
        #endregion

        #region Paint
        public override void Paint(Graphics g)
        {
            Brush textBrush;

            Rectangle rect = this.ClientRectangle;
            if (!Selected)
            {
                g.FillRectangle(Host.Brushes.Background, rect);
                textBrush = Host.Brushes.Text;
            }
            else
            {
                g.FillRectangle(Host.Brushes.BackgroundSelected, rect);
                textBrush = Host.Brushes.TextSelected;
            }

            g.DrawLine(Host.Brushes.LineSeparator, rect.X, (rect.Y + rect.Height) - 1, rect.X + rect.Width, (rect.Y + rect.Height) - 1);

            SizeF size = g.MeasureString(Text, font);
            Rectangle textRect = this.ClientRectangle;

            // Centring example: with Height 40, DpiFactor 2 and a measured text height of 30, the
            // text moves down (80 - 30) / 2 = 25 pixels.
            textRect.Y += (int)((this.Height * Host.DpiFactor - size.Height) / 2);
            textRect.X += (int)(4 * Host.DpiFactor);
            g.DrawString(Text, font, textBrush, textRect);

            if (Items != null && Items.Count > 0)
            {
                Rectangle arrowRect = textRect;
                // The marker box starts 30 scaled units before the right edge: with a width of 480
                // and factor 2, lim is 420, so arrowRect goes from 8 + 420 = 428 and is 60 wide.
                int lim = (int)(ClientRectangle.Width - 30 * Host.DpiFactor);
                arrowRect.X += lim;
                arrowRect.Width -= lim;

                g.DrawString(">", font, textBrush, arrowRect);
            }
        }
        #endregion

        /// <summary>
        /// Base handling runs first; sliding happens only when this item has children.
        /// </summary>
        protected override void OnClicked(MouseEventArgs e)
        {
            base.OnClicked(e);

            if (Items.Count > 0)
                Host.SlideTo(this, true);
        }
    }
}
