using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FlowLib.Connections;
using FlowLib.Containers;
using FlowLib.Enums;
using FlowLib.Managers;

namespace SmartDC
{
    /// <summary>
    /// Connects the hubs of the hub list, searches them, and runs the queued downloads in the
    /// background: each source fetches one segment at a time, and once all bytes are in the file
    /// is verified segment by segment against a source.
    /// </summary>
    public class Engine
    {
        const int SegmentSize = 16 * 1024;
        /// <summary>The worker's step, in milliseconds.</summary>
        const int Tick = 100;

        /// <summary>The folder of the exe, which relative hub and download folders start from.</summary>
        public static readonly string Folder = Path.GetDirectoryName(typeof(Engine).Assembly.Location);

        class Transfer
        {
            public string FileName;
            /// <summary>Bytes received of each segment.</summary>
            public long[] Received;
            /// <summary>The segment that each active source fetches.</summary>
            public Dictionary<Source, int> Segments = new Dictionary<Source, int>();
            /// <summary>Bytes moved in each of the last ticks.</summary>
            public Queue<long> Moved = new Queue<long>();
        }

        readonly List<Hub> hubs = new List<Hub>();
        readonly Dictionary<DownloadItem, Transfer> transfers = new Dictionary<DownloadItem, Transfer>();
        readonly string downloadFolder;

        readonly DownloadManager downloadManager = new DownloadManager();
        public DownloadManager DownloadManager
        {
            get { return downloadManager; }
        }

        readonly SearchManager searchManager;
        public SearchManager SearchManager
        {
            get { return searchManager; }
        }

        public Engine(Settings settings, HubList hubList)
        {
            foreach (string address in hubList)
                hubs.Add(new Hub(address, Path.Combine(Folder, address)));

            downloadFolder = Path.Combine(Folder, settings["DownloadFolder"].Length > 0 ? settings["DownloadFolder"] : "Downloads");
            string interval = settings["SearchInterval"];
            searchManager = new SearchManager(this, interval.Length > 0 ? int.Parse(interval) : 60);

            Thread worker = new Thread(Run);
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Searches every hub. Files with the same content make one result, with all their sources.
        /// </summary>
        public List<HubSearchResult> Search(SearchTypes type, string text)
        {
            Dictionary<string, HubSearchResult> results = new Dictionary<string, HubSearchResult>();
            foreach (Hub hub in hubs)
                foreach (HubSearchResult result in hub.Search(type, text))
                {
                    HubSearchResult known;
                    if (results.TryGetValue(result.Tth, out known))
                        known.Sources.AddRange(result.Sources);
                    else
                        results.Add(result.Tth, result);
                }
            return new List<HubSearchResult>(results.Values);
        }

        /// <summary>
        /// Queues result for download into the download folder.
        /// </summary>
        public DownloadItem Download(HubSearchResult result)
        {
            DownloadItem item = new DownloadItem(new ContentInfo(result.Name, result.Tth, result.Size));
            item.TotalVerifySegmentCount = (int)((result.Size + SegmentSize - 1) / SegmentSize);
            Directory.CreateDirectory(downloadFolder);

            Transfer transfer = new Transfer();
            transfer.FileName = Path.Combine(downloadFolder, result.Name);
            File.Create(transfer.FileName).Close();
            transfer.Received = new long[item.TotalVerifySegmentCount];
            lock (transfers)
            {
                foreach (Source source in result.Sources)
                    downloadManager.AddDownload(item, source);
                transfers.Add(item, transfer);
            }
            searchManager.Add(result.Tth);
            return item;
        }

        /// <summary>
        /// Adds the sources that the hubs now have for tth to the downloads of that content.
        /// </summary>
        internal void FindSources(string tth)
        {
            foreach (HubSearchResult result in Search(SearchTypes.Tth, tth))
                lock (transfers)
                    foreach (DownloadItem item in transfers.Keys)
                        if (item.ContentInfo.Get("tth") == tth)
                            foreach (Source source in result.Sources)
                                downloadManager.AddDownload(item, source);
        }

        public long GetDownloadedSize(DownloadItem item)
        {
            long size = 0;
            lock (transfers)
                foreach (long received in transfers[item].Received)
                    size += received;
            return size;
        }

        /// <summary>
        /// Bytes a second, measured over the last three seconds.
        /// </summary>
        public long GetDownloadSpeed(DownloadItem item)
        {
            long moved = 0;
            lock (transfers)
            {
                Queue<long> ticks = transfers[item].Moved;
                foreach (long bytes in ticks)
                    moved += bytes;
                return ticks.Count == 0 ? 0 : moved * 1000 / (ticks.Count * Tick);
            }
        }

        public List<Source> ActiveSources(DownloadItem item)
        {
            lock (transfers)
                return new List<Source>(transfers[item].Segments.Keys);
        }

        void Run()
        {
            while (true)
            {
                lock (transfers)
                    foreach (KeyValuePair<DownloadItem, Transfer> pair in transfers)
                        Step(pair.Key, pair.Value);
                searchManager.Tick();
                Thread.Sleep(Tick);
            }
        }

        long SegmentLength(DownloadItem item, int segment)
        {
            return Math.Min(SegmentSize, item.ContentInfo.Size - (long)segment * SegmentSize);
        }

        /// <summary>
        /// One tick of a download: each source moves what its line carries in a tick into its
        /// segment; with all bytes in, one segment is verified against a source instead.
        /// </summary>
        void Step(DownloadItem item, Transfer transfer)
        {
            long moved = 0;
            Source[] sources;
            if (item.Priority == DownloadItem.DownloadPriority.Paused)
                transfer.Segments.Clear();
            else if (downloadManager.TryGetSources(item, out sources))
            {
                if (GetDownloadedSize(item) < item.ContentInfo.Size)
                {
                    foreach (Source source in sources)
                        moved += Fetch(item, transfer, source);
                }
                else if (item.VerifiedSegmentCount < item.TotalVerifySegmentCount)
                {
                    transfer.Segments.Clear();
                    int segment = item.VerifiedSegmentCount;
                    long start = (long)segment * SegmentSize;
                    byte[] expected = new byte[SegmentLength(item, segment)];
                    byte[] actual = new byte[expected.Length];
                    sources[0].Read(start, expected, expected.Length);
                    using (FileStream fs = File.OpenRead(transfer.FileName))
                    {
                        fs.Seek(start, SeekOrigin.Begin);
                        fs.Read(actual, 0, actual.Length);
                    }
                    // A segment that differs from the source's is fetched again.
                    if (expected.SequenceEqual(actual))
                        item.VerifiedSegmentCount++;
                    else
                        transfer.Received[segment] = 0;

                    if (item.VerifiedSegmentCount == item.TotalVerifySegmentCount)
                    {
                        downloadManager.RemoveDownload(item);
                        searchManager.Remove(item.ContentInfo.Get("tth"));
                    }
                }
            }
            transfer.Moved.Enqueue(moved);
            if (transfer.Moved.Count > 3000 / Tick)
                transfer.Moved.Dequeue();
        }

        /// <summary>
        /// Moves the next bytes of the segment that source fetches. A source whose segment is all
        /// in takes the next one that is not all in and that no other source fetches, and is idle
        /// when there is none. Returns the bytes moved.
        /// </summary>
        int Fetch(DownloadItem item, Transfer transfer, Source source)
        {
            int segment;
            if (!transfer.Segments.TryGetValue(source, out segment) || transfer.Received[segment] == SegmentLength(item, segment))
            {
                for (segment = 0; segment < transfer.Received.Length; segment++)
                    if (transfer.Received[segment] < SegmentLength(item, segment) && !transfer.Segments.ContainsValue(segment))
                        break;
                if (segment == transfer.Received.Length)
                {
                    transfer.Segments.Remove(source);
                    return 0;
                }
                transfer.Segments[source] = segment;
            }

            long offset = (long)segment * SegmentSize + transfer.Received[segment];
            byte[] buffer = new byte[Math.Min(Source.LineSpeed * Tick / 1000, SegmentLength(item, segment) - transfer.Received[segment])];
            int count = source.Read(offset, buffer, buffer.Length);
            using (FileStream fs = new FileStream(transfer.FileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                fs.Write(buffer, 0, count);
            }

            transfer.Received[segment] += count;
            return count;
        }
    }
}
