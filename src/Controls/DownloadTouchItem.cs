/*
 * Shows one download as a list item with its name, percent done and a status line over a light
 * green progress bar. Update reads the name, size, downloaded bytes, pause state, search state and
 * sources from Program.Engine and stores them in plain properties. Paint only reads those
 * properties, so Update must run again before a repaint for the item to show fresh values. The
 * constructor calls Update once. Colours, the separator line and the DPI scaling come from Host.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FlowLib.Containers;
using FlowLib.Managers;
using FlowLib.Enums;



namespace SmartDC.Controls
{
	public class DownloadTouchItem : TouchItem
	{

        protected static Image cancel = null;
        protected static Image cancelSelected = null;

		protected static readonly Font textFont = new Font("Tahoma", 8.0f, FontStyle.Bold);
		protected static readonly Font textInfoFont = new Font("Tahoma", 8.0f, FontStyle.Regular);
		/// <summary>
		/// One brush shared by every item, used only for unselected rows.
		/// </summary>
		protected static Brush downloadProgress = new SolidBrush(Color.FromArgb(206, 255, 193));


		protected int progress;

		public int Progress { 
			get { return progress; }
			set { progress = value; }
		}

		protected long size;

		public long Size {
			get { return size; }
			set { size = value; }
		}

		protected string status;
		public string Status
		{
			get { return status; }
			set { status = value; }
		}
		
		protected string fileName;
		public string FileName {
			get { return fileName; }
			set { fileName = value; }
		}

		/// <summary>
		/// Done is only set from outside; Update then shows "Download complete" instead of speed or
		/// verifying text.
		/// </summary>
		protected bool done = false;
		public bool Done {
			get { return done; }
			set { done = value; }
		}


		protected DownloadItem di;
		public DownloadItem DownloadItem {
			get { return di; }
			set { di = value; }
		}


		/// <summary>
		/// Update runs at once and reads DownloadItem.ContentInfo, so di must not be null.
		/// </summary>
		public DownloadTouchItem(DownloadItem di) {
			this.DownloadItem = di;
			Update();
		}

		/// <summary>
		/// Updates progress and speed
		/// </summary>
		public void Update() {
			FileName = DownloadItem.ContentInfo.Get("name");
			Size = DownloadItem.ContentInfo.Size;


			// Multiplying before dividing keeps integer precision. For example, 512 of 2048 bytes
			// gives 51200 / 2048 = 25. A zero-byte file has all its bytes.
			Progress = Size == 0 ? 100 : (int)((Program.Engine.GetDownloadedSize(DownloadItem) * 100) / Size);

            // Reset first, because the later branches append with +=; otherwise text from the
            // previous call would pile up.
            Status = "";


            // A paused item shows only "Paused", with no search, speed or source counts.
            if (DownloadItem.Priority == DownloadItem.DownloadPriority.Paused)
            {
                Status = "Paused";
                return;
            }


            // Search text is set first, so the speed line is appended after it, as in
            // "Searching... Speed: ...".
            SearchStatus ss = Program.Engine.SearchManager.GetSearchStatus(DownloadItem.ContentInfo.Get("tth"));
            if (ss.Status == SearchStatusCondition.Searching)
            {
                Status = "Searching... ";
            }
            else if (ss.Status == SearchStatusCondition.Waiting)
            {
                // For example, 75 seconds left prints as "Waiting 00:01:15 ".
                TimeSpan span = TimeSpan.FromSeconds(ss.SecondsLeft);
                Status = string.Format("Waiting {0} ", span.ToString());
            }
            if (!Done && Progress < 100)
            {
                List<Source> activeSources = Program.Engine.ActiveSources(DownloadItem);
                Source[] sources;
                // The out value may come back null; it is then replaced by an empty array so the
                // source count reads 0.
                Program.Engine.DownloadManager.TryGetSources(DownloadItem, out sources);


                if (sources == null)
                    sources = new Source[] { };

                Status += string.Format("Speed: {0}/s Sources: {1}/{2}", Util.FormatBytes(Program.Engine.GetDownloadSpeed(DownloadItem)),
                    activeSources.Count, sources.Length);
            }
            else if (!Done && Progress == 100)
            {
                // All bytes are present but the item is not Done, so this shows verified segments.
                // For example, 3 of 12 gives 25%, and none of none 100%. This replaces any search text.
                Status = string.Format("Verifying file... {0}%", DownloadItem.TotalVerifySegmentCount == 0 ? 100 : 100 * DownloadItem.VerifiedSegmentCount / DownloadItem.TotalVerifySegmentCount);
            }
            else
            {
                // Reached when Done is true, or when it is not and Progress is above 100.
                Status = "Download complete";
            }       
		}

		/// <summary>
		/// Paint the DownloadItem onto a Graphics object.
		/// </summary>
		/// <param name="g">The Graphics object to draw the DownloadItem
		/// onto.</param>
		public override void Paint(Graphics g) {

			//Rectangles we use for drawing
			Rectangle progressRect = ClientRectangle;			
			Rectangle clientRec = ClientRectangle;

			// Bar width scales with percent; a 200-pixel row at 40% fills 80 pixels. At 0% the bar
			// keeps full width but is never drawn.
			if (Progress > 0)
				progressRect.Width = (progressRect.Width * Progress) / 100;

			Brush textBrush;

			// Selected rows show a flat highlight with no progress fill.
			if (Selected == false)
			{
				//Fill entire background
				g.FillRectangle(Host.Brushes.Background, clientRec);

				//and progress bar
				textBrush = Host.Brushes.Text;
				if (Progress > 0)
					g.FillRectangle(downloadProgress, progressRect);
			}
			else
			{
				//Fill entire background
				g.FillRectangle(Host.Brushes.BackgroundSelected, clientRec);

				
				textBrush = Host.Brushes.TextSelected;				
			}


			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Far;


			Rectangle progressTextRectangle = ClientRectangle;
			// The percent text is right-aligned in a box 40 units wide at the right edge; with
			// DpiFactor 2 that box is 80 pixels.
			progressTextRectangle.X = progressTextRectangle.Width - (int)(40.0 * Host.DpiFactor);
			progressTextRectangle.Width = (int)(40 * Host.DpiFactor);

			g.DrawString(string.Format("{0}%", Progress), textFont, textBrush, progressTextRectangle, format);
			
			//Draw separator line below item
			g.DrawLine(Host.Brushes.LineSeparator, clientRec.X, clientRec.Y + clientRec.Height - 1,
				clientRec.X + clientRec.Width, clientRec.Y + clientRec.Height - 1);


			Rectangle nameRectangle = ClientRectangle;
			nameRectangle.X += (int)(3 * Host.DpiFactor);
			nameRectangle.Y += (int)(3 * Host.DpiFactor);
			// The name gets a 25-unit band, and the status line starts at y + 25, just below it.
			nameRectangle.Height = (int)(25 * Host.DpiFactor);
			nameRectangle.Width -= (int)(6 * Host.DpiFactor);

			g.DrawString(FileName, textFont, textBrush, nameRectangle);
			
			Rectangle statusRectangle = ClientRectangle;
			statusRectangle.X += (int)(3 * Host.DpiFactor);
			statusRectangle.Y += (int)(25 * Host.DpiFactor);
			g.DrawString(Status, textInfoFont, textBrush, statusRectangle);
		}
	}}
