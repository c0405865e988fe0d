/*
 * Checks the top-score lists: how entries are ordered, capped and kept to one per gamertag, how
 * pages are filled with ranks, and how two sync managers bring two containers to the same
 * contents. Page turns a filled page into strings, with "-" for slots the list left null. Saved
 * serializes a container so that two containers can be compared byte for byte.
 */
using System;
using System.IO;
using System.Linq;
using DalriNo;
using Microsoft.Xna.Framework;
using Xunit;

namespace BreakLimit.Tests
{
	public class ScoresTests
	{
		static string[] Page(TopScoreListContainer scores, int list, int page, int size)
		{
			TopScoreEntry[] entries = new TopScoreEntry[size];
			scores.fillPageFromFullList(list, page, entries);
			return Array.ConvertAll(entries, e => e == null ? "-" : e.RankAtLastPageFill + " " + e.Gamertag + " " + e.Score + " " + e.Time);
		}

		[Fact]
		public void AddEntry_KeepsBestFirst_OnePerGamertag_AndTheCap()
		{
			// Two lists of at most three entries each; only list 1 is filled, so list 0 stays
			// empty.
			TopScoreListContainer scores = new TopScoreListContainer(2, 3);
			scores.addEntry(1, new TopScoreEntry("a", 100, "t1"), null);
			scores.addEntry(1, new TopScoreEntry("b", 300, "t2"), null);
			scores.addEntry(1, new TopScoreEntry("a", 50, "t3"), null);
			scores.addEntry(1, new TopScoreEntry("c", 200, "t4"), null);
			scores.addEntry(1, new TopScoreEntry("a", 250, "t5"), null);
			scores.addEntry(1, new TopScoreEntry("d", 10, "t6"), null);
			scores.addEntry(1, new TopScoreEntry("e", 400, "t7"), null);

			// Traced: b300, a and c200 fill the list, a250 becomes a's entry, d10 falls below a
			// full list, and e400 pushes out c200. That leaves e, b, a ranked 1 to 3, with the
			// fourth slot empty.
			Assert.Equal(new[] { "1 e 400 t7", "2 b 300 t2", "3 a 250 t5", "-" }, Page(scores, 1, 0, 4));
			Assert.False(scores.containsEntryForGamertag(1, "c"));
			Assert.Equal(new[] { "-" }, Page(scores, 0, 0, 1));
		}

		[Fact]
		public void FillPage_GivesRanksOfThatPage_AndThePageOfAGamertag()
		{
			// One list, with scores 99 down to 93 for p1 to p7, so each rank matches the number in
			// the name.
			TopScoreListContainer scores = new TopScoreListContainer(1, 100);
			for (int i = 1; i <= 7; i++)
				scores.addEntry(0, new TopScoreEntry("p" + i, 100 - i, "t"), null);

			// Page 1 of size 3 starts at the fourth entry, and the ranks count from the top of the
			// full list, not the page.
			Assert.Equal(new[] { "4 p4 96 t", "5 p5 95 t", "6 p6 94 t" }, Page(scores, 0, 1, 3));
			// The last page holds one entry, and the rest of the array stays null.
			Assert.Equal(new[] { "7 p7 93 t", "-", "-" }, Page(scores, 0, 2, 3));

			TopScoreEntry[] entries = new TopScoreEntry[3];
			// p5 is the fifth entry, so at this page size it falls on page 1, which holds entries
			// four to six.
			scores.fillPageThatContainsGamertagFromFullList(0, entries, "p5");
			Assert.Equal(new[] { "p4", "p5", "p6" }, Array.ConvertAll(entries, e => e.Gamertag));
		}
	}

	[Collection("Game")]
	public class ScoresSyncTests
	{
		/// <summary>
		/// The serialized form serves as the equality test for two containers.
		/// </summary>
		static byte[] Saved(TopScoreListContainer scores)
		{
			MemoryStream stream = new MemoryStream();
			scores.save(new BinaryWriter(stream));
			return stream.ToArray();
		}

		[Fact]
		public void TwoStartedManagers_SyncTheirContainers()
		{
			TopScoreListContainer mine = new TopScoreListContainer(12, 100);
			TopScoreListContainer theirs = new TopScoreListContainer(12, 100);
			OnlineDataSyncManager myManager = new OnlineDataSyncManager(2, null);
			OnlineDataSyncManager theirManager = new OnlineDataSyncManager(2, null);
			mine.addEntry(0, new TopScoreEntry("a", 100, "t1"), myManager);
			mine.addEntry(5, new TopScoreEntry("b", 50, "t2"), myManager);
			theirs.addEntry(0, new TopScoreEntry("c", 200, "t3"), theirManager);
			theirs.addEntry(0, new TopScoreEntry("a", 150, "t4"), theirManager);
			myManager.start(null, mine);
			theirManager.start(null, theirs);

			// Runs up to ten rounds of updates and stops early once both containers serialize to
			// the same bytes; the assert after stop fails if ten rounds were not enough.
			for (int i = 0; i < 10 && !Saved(mine).SequenceEqual(Saved(theirs)); i++)
			{
				myManager.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero));
				theirManager.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero));
			}
			myManager.stop(null);
			theirManager.stop(null);

			Assert.Equal(Saved(mine), Saved(theirs));
			TopScoreEntry[] entries = new TopScoreEntry[3];
			theirs.fillPageFromFullList(0, 0, entries);
			// The merged list 0 keeps one entry per gamertag: a's 150 from theirs beats a's 100
			// from mine, so the list reads c, a. List 5 gains b from mine.
			Assert.Equal(new[] { "c 200 t3", "a 150 t4" }, new[] { entries[0].Gamertag + " " + entries[0].Score + " " + entries[0].Time, entries[1].Gamertag + " " + entries[1].Score + " " + entries[1].Time });
			Assert.Null(entries[2]);
			Assert.True(theirs.containsEntryForGamertag(5, "b"));
		}
	}
}
