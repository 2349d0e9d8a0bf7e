/*
 * A search bar panel with a borderless text box and two image hot spots, search and filter, laid
 * out in 96-DPI units. Mouse down records which hot spot is pressed and repaints so its pressed
 * image shows. Mouse up clears that state and, if released inside a hot spot, raises SearchClicked
 * or FilterClicked and moves focus to the parent. Pressing Return in the text box also raises
 * SearchClicked. The scale factor and the image set are both chosen during the first paint, so hit
 * testing relies on dpiFactor measured there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmartDC.Controls
{
    public class SearchBar : Panel
    {
        #region Properties
        Image backgroundImage;

        public Image BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        Image searchDownImage;

        public Image SearchDown
        {
            get { return searchDownImage; }
            set { searchDownImage = value; }
        }

        Image filterDownImage;

        public Image FilterDown
        {
            get { return filterDownImage; }
            set { filterDownImage = value; }
        }
        #endregion

        #region Fields
        private bool searchDown;
        private bool filterDown;
        /// <summary>
        /// -1 means not yet measured; OnPaint replaces it with DpiX / 96, so 192 DPI gives 2.
        /// </summary>
        private double dpiFactor = -1;
        /// <summary>
        /// Hot spots are in unscaled units: mouse positions are divided by dpiFactor before
        /// testing, and pressed images are drawn at these positions multiplied by it. At factor 2,
        /// a press at x = 400 maps to 200, which lies inside search (187 to 214). The two
        /// rectangles touch but do not overlap, so a point hits at most one.
        /// </summary>
        private Rectangle searchRect = new Rectangle(187, 2, 28, 28);
        private Rectangle filterRect = new Rectangle(215, 2, 28, 28);
        #endregion

        #region Events

        public event EventHandler SearchClicked;
        public event EventHandler FilterClicked;
        #endregion

        private TextBox tb;
        public TextBox TextBox
        {
            get { return tb; }
        }
        #region Constructors
        public SearchBar()
            : base()
        {
            tb = new TextBox();
            tb.BorderStyle = BorderStyle.None;
            tb.Parent = this;
            tb.Location = new Point(10, 7);
            tb.Font = new Font("Tahoma", 12, FontStyle.Regular);
            tb.Size = new Size(170, 16);
            tb.KeyUp += new KeyEventHandler(tb_KeyUp);
            
            
            this.MouseDown += new MouseEventHandler(SearchBar_MouseDown);
            this.MouseUp += new MouseEventHandler(SearchBar_MouseUp);

            
        }

        /// <summary>
        /// Return fires the same event as the search hot spot, then hands focus to the parent.
        /// </summary>
        void tb_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (SearchClicked != null)
                    SearchClicked(this, EventArgs.Empty);
                Parent.Focus();
            }
        }

        void SearchBar_MouseUp(object sender, MouseEventArgs e)
        {
            // A release raises nothing unless a hot spot was pressed first. Because the release
            // point is tested again, dragging off before releasing cancels the click, and pressing
            // on search then releasing on filter raises FilterClicked.
            bool needRedraw = searchDown || filterDown;
            searchDown = false;
            filterDown = false;
            if (needRedraw)
            {
                if (searchRect.Contains((int)(e.X / dpiFactor), (int)(e.Y / dpiFactor)))
                {
                    if (SearchClicked != null)
                        SearchClicked(this, EventArgs.Empty);
                    Parent.Focus();
                }
                if (filterRect.Contains((int)(e.X / dpiFactor), (int)(e.Y / dpiFactor)))
                {
                    if (FilterClicked != null)
                        FilterClicked(this, EventArgs.Empty);
                    Parent.Focus();
                }
            }
            // Repaints only when a pressed image was showing, which removes it.
            if (needRedraw)
                Invalidate();
        }

        void SearchBar_MouseDown(object sender, MouseEventArgs e)
        {
            // Both flags are reset on every press, so a press outside both hot spots clears any
            // earlier pressed state.
            searchDown = false;
            filterDown = false;
            if (searchRect.Contains((int)(e.X / dpiFactor), (int)(e.Y / dpiFactor)))
            {
                searchDown = true;
            }
            if (filterRect.Contains((int)(e.X / dpiFactor), (int)(e.Y / dpiFactor)))
            {
                filterDown = true;
            }
            if (searchDown || filterDown)
                Invalidate();
        }
        #endregion
        #region Background Stuff
        /// <summary>
        /// When a background image exists, the default erase is skipped and the image drawn in
        /// OnPaint takes its place.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackgroundImage == null)
                base.OnPaintBackground(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The factor is measured once, from the first paint's Graphics, and kept afterwards.
            if (dpiFactor == -1)
                dpiFactor = e.Graphics.DpiX / 96f;

            // A null SearchDown triggers choosing the image set, so after the first paint this
            // block is skipped. Assigning SearchDown before the first paint skips the automatic
            // choice of all three images.
            if (SearchDown == null)
            {
                if (dpiFactor < 2)
                {
                    BackgroundImage = SmartDC.Properties.Resources.searchBar_small;
                    SearchDown = SmartDC.Properties.Resources.searchPressed_small;
                    FilterDown = SmartDC.Properties.Resources.sortPressed_small;
                }
                else
                {
                    BackgroundImage = SmartDC.Properties.Resources.searchBar;
                    SearchDown = SmartDC.Properties.Resources.searchPressed;
                    FilterDown = SmartDC.Properties.Resources.sortPressed;
                }
            }
            if (BackgroundImage != null)
                e.Graphics.DrawImage(BackgroundImage, new Point(0, 0));
            else
                base.OnPaint(e);

            // Pressed images are drawn over the background at the scaled hot-spot origin, for
            // example (374, 4) for search at factor 2.
            if (searchDown)
                e.Graphics.DrawImage(SearchDown, (int)(searchRect.X * dpiFactor), (int)(searchRect.Y * dpiFactor));
            if (filterDown)
                e.Graphics.DrawImage(FilterDown, (int)(filterRect.X * dpiFactor), (int)(filterRect.Y * dpiFactor));
        }
        #endregion

        /// <summary>
        /// Scales an unscaled rectangle to device pixels with the measured factor; at factor 2,
        /// (187, 2, 28, 28) becomes (374, 4, 56, 56).
        /// </summary>
        protected Rectangle Convert(Rectangle rect)
        {
            return new Rectangle(
                (int)(rect.X * dpiFactor),
                (int)(rect.Y * dpiFactor),
                (int)(rect.Width * dpiFactor),
                (int)(rect.Height * dpiFactor));
        }
    }
}
