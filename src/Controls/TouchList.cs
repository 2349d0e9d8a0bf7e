using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SmartDC.Controls
{
    /// <summary>
    /// The brushes and the pen that the rows paint with.
    /// </summary>
    public class TouchBrushes
    {
        public readonly Brush Background = new SolidBrush(Color.White);
        public readonly Brush Text = new SolidBrush(Color.Black);
        public readonly Brush BackgroundSelected = new SolidBrush(Color.FromArgb(49, 106, 197));
        public readonly Brush TextSelected = new SolidBrush(Color.White);
        public readonly Pen LineSeparator = new Pen(Color.FromArgb(208, 208, 208));
    }

    /// <summary>
    /// Host of the rows: paints the Items of the page shown, top to bottom. A tap selects the row
    /// under it and runs its OnClicked, and a vertical drag scrolls. SlideTo shows a row's Items as
    /// the page, and Back returns to the page before.
    /// </summary>
    public class TouchList : Control
    {
        readonly TouchBrushes brushes = new TouchBrushes();
        public TouchBrushes Brushes
        {
            get { return brushes; }
        }

        float dpiFactor = -1;
        public float DpiFactor
        {
            get
            {
                // Measured once, as ChatBar and SearchBar do: 96 DPI gives 1 and 192 DPI gives 2.
                if (dpiFactor == -1)
                    using (Graphics g = CreateGraphics())
                        dpiFactor = g.DpiX / 96f;
                return dpiFactor;
            }
        }

        TouchItem page;
        public TouchItem Page
        {
            get { return page; }
        }

        readonly Stack<TouchItem> back = new Stack<TouchItem>();
        int scroll, downY, lastY;
        bool dragged;

        public TouchList()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Shows item's Items as the page. Forward keeps the page shown now for Back.
        /// </summary>
        public void SlideTo(TouchItem item, bool forward)
        {
            if (forward && page != item)
                back.Push(page);
            page = item;
            scroll = 0;
            Invalidate();
        }

        public void Back()
        {
            if (back.Count > 0)
                SlideTo(back.Pop(), false);
        }

        /// <summary>
        /// Places the page's rows under one another, moved up by the scroll, and returns their
        /// total height.
        /// </summary>
        int LayoutRows()
        {
            int y = 0;
            foreach (TouchItem item in page.Items)
            {
                item.Host = this;
                item.ClientRectangle = new Rectangle(0, y - scroll, Width, (int)(item.Height * DpiFactor));
                y += item.ClientRectangle.Height;
            }
            return y;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.Background, ClientRectangle);
            LayoutRows();
            foreach (TouchItem item in page.Items)
                if (item.ClientRectangle.IntersectsWith(e.ClipRectangle))
                    item.Paint(e.Graphics);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            downY = lastY = e.Y;
            dragged = false;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A move of more than 8 scaled pixels is a drag, not a tap.
                dragged |= Math.Abs(e.Y - downY) > 8 * DpiFactor;
                if (dragged)
                {
                    scroll = Math.Max(0, Math.Min(scroll - (e.Y - lastY), LayoutRows() - Height));
                    Invalidate();
                }
                lastY = e.Y;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!dragged)
            {
                TouchItem tapped = null;
                LayoutRows();
                foreach (TouchItem item in page.Items)
                {
                    item.Selected = item.ClientRectangle.Contains(e.Location);
                    if (item.Selected)
                        tapped = item;
                }
                Invalidate();
                if (tapped != null)
                    tapped.Click(e);
            }
            base.OnMouseUp(e);
        }
    }
}
