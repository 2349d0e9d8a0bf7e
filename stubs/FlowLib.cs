// Stand-in for FlowLib, the Direct Connect client library, which no package registry serves.
// It has no network: a hub is a folder, each of its subfolders is a user of that hub sharing the
// files in it, and a transfer reads a byte range of a user's file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using FlowLib.Containers;
using FlowLib.Enums;

namespace FlowLib.Enums
{
    public enum SearchTypes
    {
        Text,
        Tth
    }
}

namespace FlowLib.Containers
{
    public class ContentInfo
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ContentInfo(string name, string tth, long size)
        {
            values["name"] = name;
            values["tth"] = tth;
            Size = size;
        }

        public long Size { get; private set; }

        public string Get(string key)
        {
            string value;
            values.TryGetValue(key, out value);
            return value;
        }
    }

    public class DownloadItem
    {
        public enum DownloadPriority
        {
            Normal,
            Paused
        }

        public DownloadItem(ContentInfo info)
        {
            ContentInfo = info;
        }

        public ContentInfo ContentInfo { get; private set; }
        public DownloadPriority Priority { get; set; }
        public int VerifiedSegmentCount { get; set; }
        public int TotalVerifySegmentCount { get; set; }
    }

    /// <summary>
    /// A user of a hub who shares a file. Two sources are the same when hub and user are.
    /// </summary>
    public class Source
    {
        /// <summary>Bytes a second that a user's line carries.</summary>
        public const int LineSpeed = 32 * 1024;

        public Source(string hub, string user, string filePath)
        {
            Hub = hub;
            User = user;
            FilePath = filePath;
        }

        public string Hub { get; private set; }
        public string User { get; private set; }
        public string FilePath { get; private set; }

        public int Read(long offset, byte[] buffer, int count)
        {
            using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                return fs.Read(buffer, 0, count);
            }
        }

        public override bool Equals(object obj)
        {
            Source other = obj as Source;
            return other != null && other.Hub == Hub && other.User == User;
        }

        public override int GetHashCode()
        {
            return (Hub + "\n" + User).GetHashCode();
        }
    }

    public class HubSearchResult
    {
        public HubSearchResult(string name, long size, string tth, Source source)
        {
            Name = name;
            Size = size;
            Tth = tth;
            Sources = new List<Source>();
            Sources.Add(source);
        }

        public string Name { get; private set; }
        public long Size { get; private set; }
        public string Tth { get; private set; }
        public List<Source> Sources { get; private set; }
    }
}

namespace FlowLib.Managers
{
    /// <summary>
    /// The download queue: each queued item with the sources known for it.
    /// </summary>
    public class DownloadManager
    {
        readonly Dictionary<DownloadItem, List<Source>> downloads = new Dictionary<DownloadItem, List<Source>>();

        /// <summary>
        /// Queues item if it is new, and adds source to it if that user is not a source yet.
        /// </summary>
        public void AddDownload(DownloadItem item, Source source)
        {
            lock (downloads)
            {
                List<Source> sources;
                if (!downloads.TryGetValue(item, out sources))
                    downloads.Add(item, sources = new List<Source>());
                if (!sources.Contains(source))
                    sources.Add(source);
            }
        }

        public void RemoveDownload(DownloadItem item)
        {
            lock (downloads)
                downloads.Remove(item);
        }

        public bool TryGetSources(DownloadItem item, out Source[] sources)
        {
            lock (downloads)
            {
                List<Source> list;
                sources = downloads.TryGetValue(item, out list) ? list.ToArray() : null;
                return sources != null;
            }
        }
    }
}

namespace FlowLib.Connections
{
    public class Hub
    {
        readonly string address;
        readonly string folder;

        public Hub(string address, string folder)
        {
            this.address = address;
            this.folder = folder;
        }

        /// <summary>
        /// Finds the files whose names hold text, or, by Tth, the files whose content hash is text.
        /// A hub whose folder is missing answers nothing.
        /// </summary>
        public List<HubSearchResult> Search(SearchTypes type, string text)
        {
            List<HubSearchResult> results = new List<HubSearchResult>();
            if (!Directory.Exists(folder))
                return results;
            foreach (string user in Directory.GetDirectories(folder))
                foreach (string file in Directory.GetFiles(user, "*", SearchOption.AllDirectories))
                {
                    string name = Path.GetFileName(file);
                    if (type == SearchTypes.Text && name.IndexOf(text, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    string tth = Hash(file);
                    if (type == SearchTypes.Tth && tth != text)
                        continue;
                    results.Add(new HubSearchResult(name, new FileInfo(file).Length, tth, new Source(address, Path.GetFileName(user), file)));
                }
            return results;
        }

        /// <summary>
        /// The stand-in's content hash, in place of the tiger tree hash.
        /// </summary>
        static string Hash(string file)
        {
            using (SHA1 sha = SHA1.Create())
            using (FileStream fs = File.OpenRead(file))
                return Convert.ToBase64String(sha.ComputeHash(fs));
        }
    }
}
