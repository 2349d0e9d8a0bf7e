using System;
using System.Collections.Generic;

namespace SmartDC
{
    public enum SearchStatusCondition
    {
        None,
        Searching,
        Waiting
    }

    public class SearchStatus
    {
        SearchStatusCondition status = SearchStatusCondition.None;
        public SearchStatusCondition Status
        {
            get { return status; }
            set { status = value; }
        }

        int secondsLeft;
        public int SecondsLeft
        {
            get { return secondsLeft; }
            set { secondsLeft = value; }
        }
    }

    /// <summary>
    /// Looks for more sources of each unfinished download by its tth, one search at a time,
    /// taking the downloads in turn, with the interval in seconds between two searches.
    /// </summary>
    public class SearchManager
    {
        /// <summary>How long a search collects answers, in seconds.</summary>
        const int CollectSeconds = 5;

        readonly Engine engine;
        readonly int interval;
        /// <summary>The tths in the order of their turns; the one searched last is at the end.</summary>
        readonly List<string> queue = new List<string>();
        string current;
        DateTime started = DateTime.MinValue;

        public SearchManager(Engine engine, int interval)
        {
            this.engine = engine;
            this.interval = interval;
        }

        public void Add(string tth)
        {
            lock (queue)
                queue.Add(tth);
        }

        public void Remove(string tth)
        {
            lock (queue)
                queue.Remove(tth);
        }

        /// <summary>
        /// Searches for the next tth in turn once the interval has passed since the last search.
        /// </summary>
        internal void Tick()
        {
            lock (queue)
            {
                if (queue.Count == 0 || (DateTime.Now - started).TotalSeconds < interval)
                    return;
                current = queue[0];
                queue.RemoveAt(0);
                queue.Add(current);
                started = DateTime.Now;
            }
            engine.FindSources(current);
        }

        public SearchStatus GetSearchStatus(string tth)
        {
            SearchStatus status = new SearchStatus();
            lock (queue)
            {
                double elapsed = (DateTime.Now - started).TotalSeconds;
                int turn = queue.IndexOf(tth);
                if (tth == current && elapsed < CollectSeconds)
                    status.Status = SearchStatusCondition.Searching;
                else if (turn >= 0)
                {
                    status.Status = SearchStatusCondition.Waiting;
                    status.SecondsLeft = (int)Math.Max(0, interval * (turn + 1) - elapsed);
                }
            }
            return status;
        }
    }
}
