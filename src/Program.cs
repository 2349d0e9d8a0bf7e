using System;
using System.IO;
using System.Windows.Forms;

namespace SmartDC
{
    public static class Program
    {
        static Engine engine;
        public static Engine Engine
        {
            get { return engine; }
            set { engine = value; }
        }

        /// <summary>
        /// Reads Settings.ini and Hubs.txt beside the exe, runs the main window, and saves both
        /// on exit.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Settings settings = new Settings();
            HubList hubs = new HubList();
            hubs.Load();
            Engine = new Engine(settings, hubs);

            Application.EnableVisualStyles();
            AdService ads = new AdService(Path.Combine(Engine.Folder, "Banner.txt"));
            MainForm form = new MainForm(hubs, ads);
            ads.Start();
            Application.Run(form);

            settings.Save();
            hubs.Save();
        }
    }
}
