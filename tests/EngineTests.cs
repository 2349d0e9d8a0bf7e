/*
 * Exercises the engine, the main window and the utility methods end to end through Helpers, which
 * builds a hub folder of per-user files, starts a fresh Program.Engine and MainForm, and feeds
 * input by calling protected handlers through reflection. Each test shares files first, starts the
 * form in a using block, acts through search, taps and Escape, and then checks the rows on the
 * list's current page. Download tests poll with WaitFor, because transfers run in the background
 * and a row's status only changes when RefreshDownloads runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SmartDC;
using SmartDC.Controls;
using Xunit;

public class EngineTests
{
    [Fact]
    public void SearchGivesOneResultPerContentAndSortPutsMostSourcesFirst()
    {
        string hub = Helpers.NewFolder();
        // alice's song.mp3 and bob's Song copy.mp3 share size and seed 1, so their bytes are
        // identical and they must fold into one result with two sources; seed 2 gives different
        // content and a second result with one source, and other.txt does not match at all.
        Helpers.Share(hub, "alice", "song.mp3", 1000, 1);
        Helpers.Share(hub, "bob", "Song copy.mp3", 1000, 1);
        Helpers.Share(hub, "bob", "song live.mp3", 1000, 2);
        Helpers.Share(hub, "bob", "other.txt", 10, 3);
        using (MainForm form = Helpers.Start(hub, null, null))
        {
            TouchList list = Helpers.List(form);
            Helpers.Search(form, "song");
            List<TouchItem> rows = list.Page.Items;
            // OrderBy makes the check independent of the order in which the search returns its
            // results.
            Assert.Equal(new[] { 1, 2 }, rows.Cast<SearchResultTouchItem>().Select(row => row.SourcesCount).OrderBy(n => n));

            // Sorting fewest sources first puts the rows in the opposite order, so the press below
            // must reorder them for the next assertion to pass.
            rows.Sort((a, b) => ((SearchResultTouchItem)a).SourcesCount.CompareTo(((SearchResultTouchItem)b).SourcesCount));
            // Press paints the bar before tapping so that its button areas are laid out; the tap
            // at x=230 must re-sort the rows with the most sources first.
            Helpers.Press(form.Controls.OfType<SearchBar>().Single(), 230);
            Assert.Equal(new[] { 2, 1 }, rows.Cast<SearchResultTouchItem>().Select(row => row.SourcesCount));
        }
    }

    [Fact]
    public void DownloadShowsSpeedThenVerifiesAndCompletesWithTheSourcesBytes()
    {
        string hub = Helpers.NewFolder();
        byte[] data = Helpers.Share(hub, "alice", "film.avi", 40000, 4);
        Settings settings = new Settings();
        settings["DownloadFolder"] = Helpers.NewFolder();
        using (MainForm form = Helpers.Start(hub, settings, null))
        {
            DownloadTouchItem row = Helpers.Queue(form, "film");
            List<string> seen = new List<string>();
            // Each poll calls RefreshDownloads to update row.Status and records every status seen,
            // so the passing speed and verifying messages can be checked once the download is
            // complete.
            Assert.True(Helpers.WaitFor(delegate
            {
                Helpers.Call(form, "RefreshDownloads", null, EventArgs.Empty);
                seen.Add(row.Status);
                return row.Status == "Download complete";
            }));
            // The leading digit 1-9 rules out a speed of zero, and "1/1" requires the single
            // source to be in use.
            Assert.Contains(seen, status => Regex.IsMatch(status, @"Speed: [1-9][\d.]* KB/s Sources: 1/1$"));
            Assert.Contains(seen, status => Regex.IsMatch(status, @"^Verifying file\.\.\. \d+%$"));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(settings["DownloadFolder"], "film.avi")));

            // A zero-byte file needs no transfer, so its row must already show 100% and be
            // verifying when queued, and a single refresh then completes it.
            Helpers.Share(hub, "alice", "empty.txt", 0, 0);
            // Escape slides back from the Downloads page that the first Queue left shown.
            Helpers.Call(form, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            DownloadTouchItem empty = Helpers.Queue(form, "empty");
            Assert.Equal(new object[] { "empty.txt", 100, "Verifying file... 100%" }, new object[] { empty.FileName, empty.Progress, empty.Status });
            Helpers.Call(form, "RefreshDownloads", null, EventArgs.Empty);
            Assert.Equal("Download complete", empty.Status);
        }
    }

    [Fact]
    public void TappedDownloadIsPausedAndStopsGrowing()
    {
        string hub = Helpers.NewFolder();
        Helpers.Share(hub, "alice", "disc.iso", 1000000, 5);
        using (MainForm form = Helpers.Start(hub, null, null))
        {
            DownloadTouchItem row = Helpers.Queue(form, "disc");
            // Waiting for some bytes first makes the tap pause a transfer that is already running.
            Assert.True(Helpers.WaitFor(() => Program.Engine.GetDownloadedSize(row.DownloadItem) > 0));
            Helpers.Tap(Helpers.List(form), row);
            Assert.Equal("Paused", row.Status);
            // The first sleep lets any write already in progress finish before the size is
            // sampled; the second leaves time for growth that must not happen.
            Thread.Sleep(200);
            long size = Program.Engine.GetDownloadedSize(row.DownloadItem);
            Thread.Sleep(500);
            Assert.Equal(size, Program.Engine.GetDownloadedSize(row.DownloadItem));
        }
    }

    [Fact]
    public void SearchManagerSearchesForTheFirstQueuedWhileTheNextWaitsItsTurn()
    {
        string hub = Helpers.NewFolder();
        Helpers.Share(hub, "alice", "a1.bin", 1000000, 6);
        Helpers.Share(hub, "alice", "a2.bin", 1000000, 7);
        Settings settings = new Settings();
        settings["DownloadFolder"] = Helpers.NewFolder();
        // With a 30-second interval, the second download's countdown is long enough to measure
        // while the first is being searched.
        settings["SearchInterval"] = "30";
        using (MainForm form = Helpers.Start(hub, settings, null))
        {
            TouchList list = Helpers.List(form);
            Helpers.Search(form, "bin");
            List<SearchResultTouchItem> rows = list.Page.Items.Cast<SearchResultTouchItem>().ToList();
            // Tapping a search result queues it, so both results are queued here without opening
            // Downloads.
            Helpers.Tap(list, rows[0]);
            Helpers.Tap(list, rows[1]);
            SearchManager manager = Program.Engine.SearchManager;
            Assert.True(Helpers.WaitFor(() => manager.GetSearchStatus(rows[0].Result.Tth).Status == SearchStatusCondition.Searching));
            SearchStatus next = manager.GetSearchStatus(rows[1].Result.Tth);
            Assert.Equal(SearchStatusCondition.Waiting, next.Status);
            // The lower bound of 25 allows a few seconds to pass between the start of the
            // countdown and this check.
            Assert.InRange(next.SecondsLeft, 25, 30);
        }
    }
}

public class AdvertTests
{
    [Fact]
    public void AdvertBecomesARowThatStartsItsLink()
    {
        // The banner file holds three lines, read as headline, body and link; here the link is a
        // script that creates a marker file, so launching it can be observed.
        string folder = Helpers.NewFolder();
        string script = Path.Combine(folder, "open.sh");
        string opened = Path.Combine(folder, "opened");
        File.WriteAllText(script, "#!/bin/sh\ntouch '" + opened + "'\n");
        Process.Start("chmod", "+x " + script).WaitForExit();
        File.WriteAllLines(Path.Combine(folder, "banner.txt"), new[] { "Headline", "Body", script });
        AdService ads = new AdService(Path.Combine(folder, "banner.txt"));
        using (MainForm form = Helpers.Start(folder, null, ads))
        {
            // Start runs after the form exists, and the advert must then be the first row of the
            // root page.
            ads.Start();
            TouchList list = Helpers.List(form);
            AdTouchItem row = (AdTouchItem)list.Page.Items[0];
            Assert.Equal("Headline", row.Banner.HeadLine);
            Helpers.Tap(list, row);
            // The link runs as a separate process, so the test polls for the marker file.
            Assert.True(Helpers.WaitFor(() => File.Exists(opened)));
        }
    }
}

public class UtilTests
{
    [Fact]
    public void DeviceModelAndMeasureStringAnswerThroughTheCoredllStandIn()
    {
        // Util.DeviceModel must equal the machine name that uname -m prints.
        ProcessStartInfo info = new ProcessStartInfo("uname", "-m");
        info.RedirectStandardOutput = true;
        info.UseShellExecute = false;
        Assert.Equal(Process.Start(info).StandardOutput.ReadToEnd().Trim(), Util.DeviceModel);

        using (Label label = new Label())
        using (Font font = new Font("Tahoma", 10))
        {
            // A 60-pixel width with zero height lets the text wrap: the long text must be taller
            // than one word and no wider than 60 pixels.
            Size word = Util.MeasureString(label, font, "word", new Rectangle(0, 0, 60, 0));
            Size text = Util.MeasureString(label, font, "a long text that cannot stand on one narrow line", new Rectangle(0, 0, 60, 0));
            Assert.True(word.Height > 0 && text.Height > word.Height && text.Width <= 60, text.ToString());
        }
    }

    [Fact]
    public void FormatBytesScalesByThousandTwentyFourAndFindNodeTakesTheFirst()
    {
        // The expected strings are built with the current culture's N format, so the checks hold
        // under any decimal separator; 1536 / 1024 = 1.5 KB and 5242880 / 1024 / 1024 = 5 MB.
        Assert.Equal(1.5m.ToString("N2") + " KB", Util.FormatBytes(1536L));
        Assert.Equal(5m.ToString("N1") + " MB", string.Format(Util.FileSizeFormatProvider.Instance, "{0:fs1}", 5242880));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<a><b>1</b><c><b>2</b></c></a>");
        // FindNode returns the first b in document order, the direct child holding 1, and returns
        // null for a name that is absent.
        Assert.Equal("1", Util.FindNode(doc, "b").InnerText);
        Assert.Null(Util.FindNode(doc, "d"));
    }
}
