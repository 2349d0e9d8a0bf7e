/*
 * Keeps string settings in memory, loads them from Settings.ini beside the executing assembly on
 * construction, and writes them back as key=value lines on Save. Reading a missing key returns an
 * empty string, and assigning adds the key or overwrites it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SmartDC
{
    public class Settings
    {
        private Dictionary<string, string> settings = new Dictionary<string, string>();

        #region Constructors
        public Settings()
        {
            Load();
        } 
        #endregion

        public string this[string settingName]
        {
            get
            {
                if (settings.ContainsKey(settingName))
                    return settings[settingName];
                else
                    return string.Empty;
            }
            set
            {
                if (settings.ContainsKey(settingName))
                    settings[settingName] = value;
                else
                    settings.Add(settingName, value);
            }
        }

        public void Save()
        {
            // FileMode.Create truncates any existing file, so the file ends up holding exactly the
            // current entries.
            FileStream fs = new FileStream(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Settings.ini"), FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            foreach (KeyValuePair<string, string> pair in settings)
                sw.WriteLine("{0}={1}", pair.Key, pair.Value);

            sw.Close();
            fs.Close();
        }
        public void Load()
        {
            string stPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Settings.ini");

            // Without a file, the current entries are left untouched.
            if (!File.Exists(stPath))
                return;

            // Clearing first makes a reload replace everything rather than merge.
            settings.Clear();

            string st;
            using (FileStream fs = new FileStream(stPath, FileMode.Open, FileAccess.Read))
            using (StreamReader sr = new StreamReader(fs))
                st = sr.ReadToEnd();

            // Lines are split on '\n' only; the value's Trim drops any trailing '\r', but keys are
            // not trimmed.
            string[] pairs = st.Split('\n');
            int pos;

            foreach (string pairText in pairs)
            {
                pos = pairText.IndexOf('=');

                // Only the first '=' separates, so "a=b=c" gives key "a" and value "b=c". Lines
                // without '=' are skipped, and a repeated key makes Add throw.
                if (pos != -1)
                    settings.Add(pairText.Substring(0, pos), pairText.Substring(pos + 1).Trim());
            }
        }
    }
}
