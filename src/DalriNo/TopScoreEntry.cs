namespace DalriNo
{
    /// <summary>
    /// One line of a high-score list
    /// </summary>
    public class TopScoreEntry
    {
        public string Gamertag;
        public long Score;
        public string Time;

        /// <summary>
        /// The entry's rank (from 1) when a page was last filled with it
        /// </summary>
        public int RankAtLastPageFill;

        public TopScoreEntry(string gamertag, long score, string time)
        {
            Gamertag = gamertag;
            Score = score;
            Time = time;
        }
    }
}
