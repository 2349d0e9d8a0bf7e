using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SmartDC;
using SmartDC.Controls;
using Xunit;

// The Windows Forms controls and Program.Engine are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
    /// <summary>Runs a protected or private method, as the framework or an event would.</summary>
    public static void Call(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    /// <summary>A folder of its own under the temp folder.</summary>
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "smartdc-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Writes a file of a user of a hub folder.</summary>
    public static byte[] Share(string hub, string user, string name, int size, int seed)
    {
        byte[] data = new byte[size];
        new Random(seed).NextBytes(data);
        Directory.CreateDirectory(Path.Combine(hub, user));
        File.WriteAllBytes(Path.Combine(hub, user, name), data);
        return data;
    }

    /// <summary>Starts the engine and the main window as Program.Main does.</summary>
    public static MainForm Start(string hub, Settings settings, AdService ads)
    {
        HubList hubs = new HubList();
        hubs.Add(hub);
        if (settings == null)
        {
            settings = new Settings();
            settings["DownloadFolder"] = NewFolder();
        }
        Program.Engine = new Engine(settings, hubs);
        MainForm form = new MainForm(hubs, ads ?? new AdService(Path.Combine(Engine.Folder, "Banner.txt")));
        form.Show();
        return form;
    }

    public static TouchList List(Form form)
    {
        return form.Controls.OfType<TouchList>().Single();
    }

    public static T Row<T>(TouchList list, Func<T, bool> which) where T : TouchItem
    {
        return list.Page.Items.OfType<T>().First(which);
    }

    /// <summary>Taps the middle of a row of the page shown.</summary>
    public static void Tap(TouchList list, TouchItem row)
    {
        int y = 0;
        foreach (TouchItem item in list.Page.Items.TakeWhile(item => item != row))
            y += (int)(item.Height * list.DpiFactor);
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, list.Width / 2, y + (int)(row.Height * list.DpiFactor) / 2, 0);
        Call(list, "OnMouseDown", e);
        Call(list, "OnMouseUp", e);
    }

    /// <summary>Searches for text from the search bar, with Enter.</summary>
    public static void Search(Form form, string text)
    {
        SearchBar bar = form.Controls.OfType<SearchBar>().Single();
        bar.TextBox.Text = text;
        Call(bar.TextBox, "OnKeyUp", new KeyEventArgs(Keys.Return));
    }

    /// <summary>Taps the search bar at x, once it has been painted.</summary>
    public static void Press(SearchBar bar, int x)
    {
        using (Bitmap bitmap = new Bitmap(240, 32))
        using (Graphics g = Graphics.FromImage(bitmap))
            Call(bar, "OnPaint", new PaintEventArgs(g, bar.ClientRectangle));
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, 16, 0);
        Call(bar, "OnMouseDown", e);
        Call(bar, "OnMouseUp", e);
    }

    /// <summary>Searches for text, taps the first result, and returns its row, the last under "Downloads".</summary>
    public static DownloadTouchItem Queue(MainForm form, string text)
    {
        TouchList list = List(form);
        Search(form, text);
        Tap(list, list.Page.Items[0]);
        Call(form, "OnKeyDown", new KeyEventArgs(Keys.Escape));
        Tap(list, Row<BaseTouchItem>(list, row => row.Text == "Downloads"));
        return (DownloadTouchItem)list.Page.Items.Last();
    }

    /// <summary>Waits until the condition holds, for ten seconds at the most.</summary>
    public static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++)
            Thread.Sleep(50);
        return condition();
    }
}
