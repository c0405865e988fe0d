using System.Collections.Generic;

namespace DalriNo
{
    /// <summary>
    /// One high-score list, best first, one entry per gamertag
    /// </summary>
    internal class TopScoreList
    {
        public readonly List<TopScoreEntry> Entries = new List<TopScoreEntry>();
        readonly int maxSize;

        public TopScoreList(int maxSize)
        {
            this.maxSize = maxSize;
        }

        public int indexOf(string gamertag)
        {
            return Entries.FindIndex(e => e.Gamertag == gamertag);
        }

        /// <summary>
        /// Adds the entry unless the gamertag already has a score at least as good or the entry
        /// falls below a full list. Returns whether the entry was kept.
        /// </summary>
        public bool add(TopScoreEntry entry)
        {
            int old = indexOf(entry.Gamertag);
            if (old >= 0)
            {
                if (Entries[old].Score >= entry.Score)
                    return false;
                Entries.RemoveAt(old);
            }
            int place = Entries.FindIndex(e => e.Score < entry.Score);
            if (place < 0)
                place = Entries.Count;
            if (place >= maxSize)
                return false;
            Entries.Insert(place, entry);
            if (Entries.Count > maxSize)
                Entries.RemoveAt(maxSize);
            return true;
        }
    }
}
