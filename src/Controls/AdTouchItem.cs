/*
 * A list item that shows an advertising banner's headline and body text, and opens the banner's
 * link through Util.SafeStart when clicked. The constructor wires the click handler. Paint reads
 * brushes and the scale factor from Host on every call, fills the background by selection state,
 * draws a bottom separator line, then draws the two text lines.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SmartDC.Controls
{
    public class AdTouchItem : TouchItem
    {
        #region Properties
        TextBanner banner;
        public TextBanner Banner
        {
            get { return banner; }
            set { banner = value; }
        }
        #endregion

        #region Constructors
        public AdTouchItem(TextBanner banner)
        {
            Banner = banner;
            this.Clicked += new MouseEventHandler(AdTouchItem_Clicked);
        }

        /// <summary>
        /// Banner is read at click time, so replacing Banner after construction changes which link
        /// opens.
        /// </summary>
        void AdTouchItem_Clicked(object sender, MouseEventArgs e)
        {
            Util.SafeStart(Banner.LinkUrl);
        }
        #endregion

        /// <summary>
        /// Shared by every instance and created once for the whole type.
        /// </summary>
        protected static readonly Font nameFont = new Font("Tahoma", 8, FontStyle.Bold);
        protected static readonly Font infoFont = new Font("Tahoma", 8, FontStyle.Regular);

        #region Paint
        public override void Paint(Graphics g)
        {
            Rectangle rect = this.ClientRectangle;
            Brush textBrush;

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

            Rectangle nameRect = this.ClientRectangle;
            // The headline starts 29 unscaled units from the left; at a DpiFactor of 2 that is 58
            // pixels.
            nameRect.X = (int)(rect.X + 29 * Host.DpiFactor);
            nameRect.Y = (int)(rect.Y + 3 * Host.DpiFactor);
            nameRect.Height -= (int)(16 * Host.DpiFactor);
            // X moves right by 29 units but the width shrinks by 33, so the headline box ends 4
            // units short of the item's right edge.
            nameRect.Width -= (int)(33 * Host.DpiFactor);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;

            g.DrawString(Banner.HeadLine, nameFont, textBrush, nameRect, format);
            // Drawn at a point rather than in a rectangle, so the body text is neither wrapped nor
            // clipped to the item width.
            g.DrawString(Banner.BodyText, infoFont, textBrush, (int)(rect.X + 29 * Host.DpiFactor), (int)(rect.Y + 26 * Host.DpiFactor));
        }
        #endregion
    }
}
