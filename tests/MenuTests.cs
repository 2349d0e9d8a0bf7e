/*
 * Checks the window layout, TouchList menu navigation, persistence of settings and the hub list
 * beside the executable, and input handling in SearchBar and ChatBar. Most tests start a form on a
 * hub path that need not exist, find rows by their text, tap them, and compare list.Page with the
 * page held before. The bar tests create each bar on its own and feed mouse and key events
 * straight to its protected handlers.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using SmartDC;
using SmartDC.Controls;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ExeStartsAndItsWindowHoldsTheBarsAroundTheList()
    {
        // The executable runs under mono and must still be alive after three seconds, which shows
        // that it started without exiting; the test then kills it.
        using (Process exe = Process.Start("mono", "\"" + Path.Combine(Engine.Folder, "SmartDC.exe") + "\""))
        {
            Assert.False(exe.WaitForExit(3000));
            exe.Kill();
        }
        using (MainForm form = Helpers.Start("hub-folder", null, null))
        {
            TouchList list = Helpers.List(form);
            // The list must fill exactly the space between the search bar above it and the chat
            // bar below it.
            Assert.Equal(list.Top, form.Controls.OfType<SearchBar>().Single().Bottom);
            Assert.Equal(list.Bottom, form.Controls.OfType<ChatBar>().Single().Top);
        }
    }

    [Fact]
    public void RowWithChildrenSlidesToThemAndEscapeSlidesBack()
    {
        using (MainForm form = Helpers.Start("hub-folder", null, null))
        {
            TouchList list = Helpers.List(form);
            TouchItem root = list.Page;
            BaseTouchItem hubs = Helpers.Row<BaseTouchItem>(list, row => row.Text == "Hubs");
            Helpers.Tap(list, hubs);
            // A row with children becomes the page itself when tapped, so list.Page is that very
            // row.
            Assert.Same(hubs, list.Page);
            Assert.Equal("hub-folder", ((BaseTouchItem)list.Page.Items[0]).Text);
            Helpers.Call(form, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Assert.Same(root, list.Page);
            // After sliding back, the row that was opened stays selected.
            Assert.True(hubs.Selected);
        }
    }

    [Fact]
    public void TappedLeafIsSelectedAndSlidesNowhere()
    {
        using (MainForm form = Helpers.Start("hub-folder", null, null))
        {
            TouchList list = Helpers.List(form);
            TouchItem root = list.Page;
            BaseTouchItem results = Helpers.Row<BaseTouchItem>(list, row => row.Text == "Search results");
            BaseTouchItem downloads = Helpers.Row<BaseTouchItem>(list, row => row.Text == "Downloads");
            Helpers.Tap(list, results);
            Helpers.Tap(list, downloads);
            // Tapping a leaf leaves the page unchanged, and selecting one leaf clears the
            // selection of the other.
            Assert.Same(root, list.Page);
            Assert.True(downloads.Selected);
            Assert.False(results.Selected);
        }
    }

    [Fact]
    public void SettingsAndHubListSurviveSaveAndLoadBesideTheExe()
    {
        string hubsFile = Path.Combine(Engine.Folder, "Hubs.txt");
        try
        {
            Settings settings = new Settings();
            settings["DownloadFolder"] = "Incoming";
            settings.Save();
            Assert.Equal("Incoming", new Settings()["DownloadFolder"]);

            // Surrounding spaces, a blank line and mixed line endings check that Load trims each
            // entry and skips empty lines.
            File.WriteAllText(hubsFile, " hub1 \r\n\r\nhub2\n");
            HubList hubs = new HubList();
            hubs.Load();
            Assert.Equal(new[] { "hub1", "hub2" }, hubs);
            hubs.Add("hub3");
            hubs.Save();
            HubList again = new HubList();
            again.Load();
            Assert.Equal(new[] { "hub1", "hub2", "hub3" }, again);
        }
        finally
        {
            // Both files sit beside the executable and are deleted even when an assertion fails,
            // so later tests start without them.
            File.Delete(Path.Combine(Engine.Folder, "Settings.ini"));
            File.Delete(hubsFile);
        }
    }

    [Fact]
    public void SearchBarRaisesItsEventsInsideItsButtonsOnly()
    {
        using (Form parent = new Form())
        {
            SearchBar bar = new SearchBar();
            bar.Parent = parent;
            bar.Size = new Size(240, 32);
            int searches = 0, filters = 0;
            bar.SearchClicked += delegate { searches++; };
            bar.FilterClicked += delegate { filters++; };
            foreach (int x in new[] { 200, 230, 100 })
                Helpers.Press(bar, x);
            // Each count ends at one, so of the three x positions one hits the search button, one
            // hits the filter button and one hits neither.
            Assert.Equal(1, searches);
            Assert.Equal(1, filters);
            // Enter in the text box also raises SearchClicked, which Helpers.Search relies on.
            Helpers.Call(bar.TextBox, "OnKeyUp", new KeyEventArgs(Keys.Return));
            Assert.Equal(2, searches);
        }
    }

    [Fact]
    public void ChatBarRaisesModeChangedOnARealChangeOnly()
    {
        ChatBar bar = new ChatBar();
        bar.Width = 240;
        List<ChatBarMode> modes = new List<ChatBarMode>();
        bar.ModeChanged += (sender, e) => modes.Add(e.Mode);
        foreach (int x in new[] { 200, 220, 20, 30 })
            Helpers.Call(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
        // Four taps raise only two events, so a tap that leaves the mode as it was raises none.
        Assert.Equal(new[] { ChatBarMode.Userlist, ChatBarMode.Chat }, modes.ToArray());
    }
}
