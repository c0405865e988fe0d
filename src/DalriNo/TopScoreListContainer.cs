using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Net;

namespace DalriNo
{
    /// <summary>
    /// A set of high-score lists, saved to a binary file and synced with other players
    /// </summary>
    public class TopScoreListContainer : IOnlineSyncTarget
    {
        readonly int maxSize;
        readonly TopScoreList[] lists;

        // The records of the sync pass in progress (list index, entry), fixed by prepareForSending
        readonly List<KeyValuePair<int, TopScoreEntry>> transfer = new List<KeyValuePair<int, TopScoreEntry>>();
        int transferred;

        public TopScoreListContainer(int listCount, int maxSize)
        {
            this.maxSize = maxSize;
            lists = new TopScoreList[listCount];
            for (int i = 0; i < listCount; i++)
                lists[i] = new TopScoreList(maxSize);
        }

        /// <summary>
        /// Reads what save wrote: the list count and size (Int32s), then for each list its entry count
        /// (Int32) and its entries best first (gamertag string, Int64 score, time string)
        /// </summary>
        public TopScoreListContainer(BinaryReader reader)
            : this(reader.ReadInt32(), reader.ReadInt32())
        {
            foreach (TopScoreList list in lists)
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    list.add(readEntry(reader));
            }
        }

        public void save(BinaryWriter writer)
        {
            writer.Write(lists.Length);
            writer.Write(maxSize);
            foreach (TopScoreList list in lists)
            {
                writer.Write(list.Entries.Count);
                foreach (TopScoreEntry entry in list.Entries)
                    writeEntry(writer, entry);
            }
        }

        /// <summary>
        /// Adds the entry to the list, best first, keeping the better score of a gamertag. The lists
        /// given a manager are the online ones: their whole content goes to the other players at the
        /// manager's next sync pass, this entry with it.
        /// </summary>
        public void addEntry(int list, TopScoreEntry entry, OnlineDataSyncManager manager)
        {
            lists[list].add(entry);
        }

        public bool containsEntryForGamertag(int list, string gamertag)
        {
            return lists[list].indexOf(gamertag) >= 0;
        }

        /// <summary>
        /// Fills the array with the page of the list (the array's length is the page size), null past
        /// its end, and sets each entry's rank
        /// </summary>
        public void fillPageFromFullList(int list, int page, TopScoreEntry[] entries)
        {
            List<TopScoreEntry> full = lists[list].Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                int place = page * entries.Length + i;
                entries[i] = place < full.Count ? full[place] : null;
                if (entries[i] != null)
                    entries[i].RankAtLastPageFill = place + 1;
            }
        }

        public void fillPageThatContainsGamertagFromFullList(int list, TopScoreEntry[] entries, string gamertag)
        {
            fillPageFromFullList(list, lists[list].indexOf(gamertag) / entries.Length, entries);
        }

        public void prepareForSending()
        {
            transfer.Clear();
            for (int i = 0; i < lists.Length; i++)
                foreach (TopScoreEntry entry in lists[i].Entries)
                    transfer.Add(new KeyValuePair<int, TopScoreEntry>(i, entry));
        }

        public void startSynchronization()
        {
            transferred = 0;
        }

        public void endSynchronization()
        {
            transfer.Clear();
        }

        /// <summary>
        /// Writes the next record of the pass (Int32 list index, then the entry as saved); false when none is left
        /// </summary>
        public bool writeTransferRecord(PacketWriter writer)
        {
            if (transferred == transfer.Count)
                return false;
            writer.Write(transfer[transferred].Key);
            writeEntry(writer, transfer[transferred].Value);
            transferred++;
            return true;
        }

        /// <summary>
        /// Merges a record written by writeTransferRecord; true when it changed the list
        /// </summary>
        public bool readTransferRecord(PacketReader reader)
        {
            int list = reader.ReadInt32();
            return lists[list].add(readEntry(reader));
        }

        static void writeEntry(BinaryWriter writer, TopScoreEntry entry)
        {
            writer.Write(entry.Gamertag);
            writer.Write(entry.Score);
            writer.Write(entry.Time);
        }

        static TopScoreEntry readEntry(BinaryReader reader)
        {
            return new TopScoreEntry(reader.ReadString(), reader.ReadInt64(), reader.ReadString());
        }
    }
}
