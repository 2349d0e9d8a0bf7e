/*
 * A list item for one hub search result, showing a blank file icon, the file name, the formatted
 * size and the source count. The constructor copies name, size and source count out of the
 * HubSearchResult once, and Paint draws from those properties rather than from Result. Icons are
 * loaded lazily on the first paint, with the icon size picked by DpiFactor. Each paint fills the
 * background by selection state, then draws a separator, the icon and two lines of text.
 */
using System.Drawing;
using System.Windows.Forms;
using FlowLib.Containers;

namespace SmartDC.Controls
{
    public class SearchResultTouchItem : TouchItem
    {
        #region Static
        /// <summary>
        /// Shared by all instances and loaded on the first Paint of any item; the 24 or 48 set
        /// chosen then is kept for every later item.
        /// </summary>
        protected static Image mimeBlank = null;
        protected static Image mimeBlankSelected = null;

        protected static readonly Font nameFont = new Font("Tahoma", 8, FontStyle.Bold);
        protected static readonly Font infoFont = new Font("Tahoma", 8, FontStyle.Regular);
        #endregion

        #region Properties
        string fileName;
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        long fileSize;
        public long FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }
        int sourcesCount;
        public int SourcesCount
        {
            get { return sourcesCount; }
            set { sourcesCount = value; }
        }
        HubSearchResult result;
        public HubSearchResult Result
        {
            get { return result; }
            set { result = value; }
        }
        #endregion

        #region Constructors
        public SearchResultTouchItem(HubSearchResult result)
        {
            Result = result;
            FileName = result.Name;
            FileSize = result.Size;
            // result and its Sources are dereferenced here, so neither may be null; the count is a
            // snapshot taken at construction.
            SourcesCount = result.Sources.Count;
        }
        #endregion

        #region Paint
        public override void Paint(Graphics g)
        {
            // Only mimeBlank is checked because both icons are assigned together.
            if (mimeBlank == null)
            {
                if (Host.DpiFactor < 2)
                {
                    mimeBlank = SmartDC.Properties.Resources.mimeBlank24;
                    mimeBlankSelected = SmartDC.Properties.Resources.mimeBlankSelected24;
                }
                else
                {
                    mimeBlank = SmartDC.Properties.Resources.mimeBlank48;
                    mimeBlankSelected = SmartDC.Properties.Resources.mimeBlankSelected48;
                }
            }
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

            // The icon sits 3 units from the left and 6 from the top, scaled, and switches to its
            // selected variant when the item is selected.
            if (Selected)
                g.DrawImage(mimeBlankSelected, (int)(rect.X + 3 * Host.DpiFactor), (int)(rect.Y + 6 * Host.DpiFactor));
            else
                g.DrawImage(mimeBlank, (int)(rect.X + 3 * Host.DpiFactor), (int)(rect.Y + 6 * Host.DpiFactor));
            
            Rectangle nameRect = this.ClientRectangle;
            // The name box starts 29 units in; its width shrinks by 33, so it ends 4 units short
            // of the right edge.
            nameRect.X = (int)(rect.X + 29 * Host.DpiFactor);
            nameRect.Y = (int)(rect.Y + 3 * Host.DpiFactor);
            nameRect.Height -= (int)(16 * Host.DpiFactor);
            nameRect.Width -= (int)(33 * Host.DpiFactor);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;

            g.DrawString(FileName, nameFont, textBrush, nameRect, format);
            g.DrawString(Util.FormatBytes(FileSize), infoFont, textBrush, (int)(rect.X + 29 * Host.DpiFactor), (int)(rect.Y + 26 * Host.DpiFactor));
            g.DrawString(string.Format("Sources: {0}", SourcesCount), infoFont, textBrush, (int)(rect.X + 150 * Host.DpiFactor), (int)(rect.Y + 26 * Host.DpiFactor));
        }
        #endregion
    }
}
