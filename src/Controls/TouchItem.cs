using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SmartDC.Controls
{
    /// <summary>
    /// One row of a TouchList. A row with Items is a submenu. Height is in 96-DPI units, and the
    /// host sets ClientRectangle, in its own pixels, each time it lays out the page.
    /// </summary>
    public abstract class TouchItem
    {
        #region Properties
        int height = 40;
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        bool selected;
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        TouchList host;
        public TouchList Host
        {
            get { return host; }
            internal set { host = value; }
        }

        Rectangle clientRectangle;
        public Rectangle ClientRectangle
        {
            get { return clientRectangle; }
            internal set { clientRectangle = value; }
        }

        readonly List<TouchItem> items = new List<TouchItem>();
        public List<TouchItem> Items
        {
            get { return items; }
        }
        #endregion

        public event MouseEventHandler Clicked;

        public abstract void Paint(Graphics g);

        protected virtual void OnClicked(MouseEventArgs e)
        {
            MouseEventHandler eh = Clicked;
            if (eh != null)
                eh(this, e);
        }

        internal void Click(MouseEventArgs e)
        {
            OnClicked(e);
        }
    }
}
