/*
 * Checks three pieces of game code that need no running game: number text in NTStringBuilder, rank
 * progress in RankEntry, and score ratings from Tables.
 */
using BreakLimit.Gameplay.Classes;
using Xunit;

namespace BreakLimit.Tests
{
	[Collection("Game")]
	public class OwnClassesTests
	{
		[Fact]
		public void NumberForms_WithAndWithoutThousandsSeparators()
		{
			NTStringBuilder text = new NTStringBuilder(64);
			// With true, digits get comma groups. The one-argument calls, negatives included,
			// print plain digits.
			text.AppendNumber(1234567L, true);
			text.Append(" ");
			text.AppendNumber(123456L, true);
			text.Append(" ");
			text.AppendNumber(0, true);
			text.Append(" ");
			text.AppendNumber(1234567);
			text.Append(" ");
			text.AppendNumber(-42);
			Assert.Equal("1,234,567 123,456 0 1234567 -42", text.String);

			text.Clear();
			text.AppendNumber(45.25f);
			text.Append(" ");
			text.AppendNumber(12.5f);
			text.Append(" ");
			text.AppendNumber(100f);
			Assert.Equal("45.25 12.5 100", text.String);
		}

		[Fact]
		public void AddScore_PassesARankOnlyAboveItsThreshold_AndCapsTheTotal()
		{
			RankEntry entry = new RankEntry();
			// Adding exactly rankScores[1] leaves the rank at 0, and one more point passes it. A
			// rank therefore needs a total above its threshold.
			entry.AddScore(Tables.rankScores[1]);
			Assert.Equal(0, entry.rankIndex);
			entry.AddScore(1);
			Assert.Equal(1, entry.rankIndex);

			// The total is capped at 1e15, which leaves the second-to-last rank with nothing to
			// the next.
			entry.AddScore(2000000000000000L);
			Assert.Equal(1000000000000000L, entry.TotalScore);
			Assert.Equal(Tables.rankScores.Length - 2, entry.rankIndex);
			Assert.Equal(0, entry.ToNextRank);
		}

		[Fact]
		public void RateScore_GivesTheBestRatingTheScoreReaches()
		{
			Assert.Equal(0, Tables.RateScore(9999).ReqScore);
			Assert.Equal(10000, Tables.RateScore(10000).ReqScore);
			Assert.Equal(1000000, Tables.RateScore(1000000000000000L).ReqScore);
		}
	}
}
