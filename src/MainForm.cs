/*
 * Builds the main window over Program.Engine: a search fills the results page, tapping a result
 * queues a download and adds its row to the downloads page, and tapping a download row toggles its
 * pause. A one-second timer refreshes the download rows, and each advert goes on top of the root
 * page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FlowLib.Containers;
using FlowLib.Enums;
using SmartDC.Controls;

namespace SmartDC
{
    /// <summary>
    /// The main window: the search bar at the top, the touch list in the middle and the chat bar
    /// at the bottom. The list's root page holds "Hubs", "Search results" and "Downloads".
    /// </summary>
    public class MainForm : Form
    {
        readonly SearchBar searchBar = new SearchBar();
        readonly ChatBar chatBar = new ChatBar();
        readonly TouchList list = new TouchList();
        readonly BaseTouchItem root = new BaseTouchItem("SmartDC");
        readonly BaseTouchItem results = new BaseTouchItem("Search results");
        readonly BaseTouchItem downloads = new BaseTouchItem("Downloads");
        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread and can touch the rows
        /// directly.
        /// </summary>
        readonly Timer timer = new Timer();

        public MainForm(HubList hubs, AdService ads)
        {
            Text = "SmartDC";
            ClientSize = new Size(240, 320);
            // Escape anywhere in the window slides the list back.
            KeyPreview = true;

            list.Dock = DockStyle.Fill;
            searchBar.Dock = DockStyle.Top;
            searchBar.Height = 32;
            chatBar.Dock = DockStyle.Bottom;
            chatBar.Height = 32;
            // Docking lays out the last-added controls first, so the two bars take their 32 pixels
            // at top and bottom before the list fills what is left.
            Controls.Add(list);
            Controls.Add(searchBar);
            Controls.Add(chatBar);

            BaseTouchItem hubsRow = new BaseTouchItem("Hubs");
            foreach (string hub in hubs)
                hubsRow.Items.Add(new BaseTouchItem(hub));
            root.Items.Add(hubsRow);
            root.Items.Add(results);
            root.Items.Add(downloads);
            // Not forward, so the back stack stays empty and Escape on the root page does nothing.
            list.SlideTo(root, false);

            searchBar.SearchClicked += new EventHandler(Search);
            searchBar.FilterClicked += new EventHandler(Sort);
            ads.TextAdvert += new EventHandler<AdvertisingTextEventArgs>(ShowAdvert);

            timer.Interval = 1000;
            timer.Tick += new EventHandler(RefreshDownloads);
            timer.Enabled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                list.Back();
            base.OnKeyDown(e);
        }

        void Search(object sender, EventArgs e)
        {
            results.Items.Clear();
            foreach (HubSearchResult result in Program.Engine.Search(SearchTypes.Text, searchBar.TextBox.Text))
            {
                SearchResultTouchItem row = new SearchResultTouchItem(result);
                row.Clicked += new MouseEventHandler(ResultClicked);
                results.Items.Add(row);
            }
            // Forward keeps the page shown now for Escape; if the results page is already shown,
            // nothing is pushed.
            list.SlideTo(results, true);
        }

        /// <summary>
        /// Orders the result rows by their source count, most first.
        /// </summary>
        void Sort(object sender, EventArgs e)
        {
            // b is compared to a, so larger counts sort first: with 3 and 1 sources,
            // 1.CompareTo(3) is -1 and the 3-source row goes first. The casts hold because Search
            // adds only SearchResultTouchItem rows.
            results.Items.Sort(delegate(TouchItem a, TouchItem b)
            {
                return ((SearchResultTouchItem)b).SourcesCount.CompareTo(((SearchResultTouchItem)a).SourcesCount);
            });
            list.Invalidate();
        }

        void ResultClicked(object sender, MouseEventArgs e)
        {
            DownloadTouchItem row = new DownloadTouchItem(Program.Engine.Download(((SearchResultTouchItem)sender).Result));
            row.Clicked += new MouseEventHandler(DownloadClicked);
            downloads.Items.Add(row);
        }

        void DownloadClicked(object sender, MouseEventArgs e)
        {
            DownloadTouchItem row = (DownloadTouchItem)sender;
            DownloadItem item = row.DownloadItem;
            // Toggles between Paused and Normal; while paused, the engine's worker drops the
            // item's active segments and moves no bytes.
            item.Priority = item.Priority == DownloadItem.DownloadPriority.Paused ? DownloadItem.DownloadPriority.Normal : DownloadItem.DownloadPriority.Paused;
            row.Update();
        }

        void RefreshDownloads(object sender, EventArgs e)
        {
            foreach (DownloadTouchItem row in downloads.Items)
            {
                // Done once every segment is verified: a 40,000-byte file has (40000 + 16383) /
                // 16384 = 3 segments, so it is done at a count of 3.
                row.Done = row.DownloadItem.VerifiedSegmentCount == row.DownloadItem.TotalVerifySegmentCount;
                row.Update();
            }
            list.Invalidate();
        }

        void ShowAdvert(object sender, AdvertisingTextEventArgs e)
        {
            root.Items.Insert(0, new AdTouchItem(e.Banner));
            list.Invalidate();
        }
    }
}
