/*
 * Holds the player's game state: elapsed play time, difficulty, options and a rank ledger keyed by
 * gamertag. RankEntry accumulates total score and advances a rank index through the thresholds in
 * Tables.rankScores. It also caches the "Next Rank" text that Draw shows beside a progress bar.
 * CompleteGameState is the live session object. SavedCompleteGameState copies only its rank,
 * options, profile name and difficulty, and loading one back also installs its options as
 * GameObjects.GameOptions.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BreakLimit.Gameplay.Components;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using TimeSpan=System.TimeSpan;

namespace BreakLimit.Gameplay.Classes
{
  /// <summary>
  /// Hour, minute and second fields that convert to and from TimeSpan; days and milliseconds are
  /// not kept.
  /// </summary>
  public class TimeState
  {
    public int Hours { get; set; }

    public int Mins { get; set; }

    public int Seconds { get; set; }

    public TimeState()
    { }

    public TimeState(TimeSpan time)
    {
      Hours = time.Hours;
      Mins = time.Minutes;
      Seconds = time.Seconds;
    }

    public TimeSpan ToTimeSpan()
    {
      return new TimeSpan(Hours, Mins, Seconds);
    }
  }

  public class DifficultyState
  {
    /// <summary>
    /// The underlying ints run from 0 to 3 in declared order.
    /// </summary>
    public enum Difficulty : int
    { Novice, Adept, Expert, Master }

    public Difficulty DifficultySetting { get; set; }

    public Difficulty MaxBeaten { get; set; }

    public bool IsNewGame { get; set; }

    public DifficultyState()
    { }
  }

  public class RankEntry
  {
    public long TotalScore { get; set;}

    public string GamerTag { get; set; }

    /// <summary>
    /// Index into Tables.rankText, rankDescription and rankScores. Several rank properties also
    /// read index + 1, so rankScores needs an entry one past the current rank.
    /// </summary>
    public int rankIndex { get; set; }

    public bool ShownBL { get; set; }

    private NTStringBuilder assembler = new NTStringBuilder(30);

    [XmlIgnore]
    public string RankText
    {
      get { return Tables.rankText[rankIndex]; }
    }

    [XmlIgnore]
    public string RankDescription
    {
      get { return Tables.rankDescription[rankIndex]; }
    }
    
    [XmlIgnore]
    public long NextRank
    {
      get { return Tables.rankScores[rankIndex + 1]; }
    }

    [XmlIgnore]
    public float PercentNextRank
    {
      get
      {
        // Fraction of the way from the current rank's threshold to the next one: with thresholds
        // 1000 and 2000 and a total of 1500, the result is 0.5.
        return (float) ((double) (TotalScore - Tables.rankScores[rankIndex])/
                        (double) (Tables.rankScores[rankIndex + 1] - Tables.rankScores[rankIndex]));
      }
    }

    [XmlIgnore]
    public long ToNextRank
    {
      get { return Tables.rankScores[rankIndex + 1] - TotalScore; }
    }

    [XmlIgnore]
    public long RankPerFrame
    {
      get
      {
        // One sixtieth of the current rank's score span, plus 10; a span of 6000 gives 110.
        return (Tables.rankScores[rankIndex + 1] - Tables.rankScores[rankIndex]) / 60 + 10;
      }
    }

    public RankEntry()
    {}

    /// <summary>
    /// The total is capped at 10^15. The rank index then advances while the total is strictly above
    /// the next threshold, so a total exactly equal to a threshold stays at the lower rank. The
    /// cached next-rank text that Draw shows is rebuilt only here.
    /// </summary>
    public void AddScore(long score)
    {
      TotalScore += score;

      if (TotalScore > 1000000000000000L)
        TotalScore = 1000000000000000L;
      
      while (TotalScore > Tables.rankScores[rankIndex + 1])
        rankIndex++;

      assembler.Clear();
      assembler.Append("Next Rank: ");
      assembler.AppendNumber(ToNextRank, true);
    }

    public void Draw(SpriteBatch sb, Color color, Color fade, Vector2 position)
    {
      // The rank name is drawn at full scale, and the cached next-rank text at half scale, offset
      // above the bar.
      ValueBar.Draw(sb, position, color, fade, 1.0f, 500, PercentNextRank);
      TextHelper.DrawText(sb, Fonts.HeaderFont, RankText, fade, color, 1.0f, 0, position + new Vector2(0, 10), Vector2.Zero);
      TextHelper.DrawText(sb, Fonts.HeaderFont, assembler.String, fade, color, 0.5f, 0, position + new Vector2(10, -30), Vector2.Zero);
    }

    public RankEntry Clone()
    {
      // The copy starts at the source's rank index and gets its total through AddScore, which
      // rebuilds its next-rank text; ShownBL is not copied.
      RankEntry entry = new RankEntry();
      entry.GamerTag = this.GamerTag;
      entry.rankIndex = this.rankIndex;
      entry.AddScore(this.TotalScore);

      return entry;
    }
  }

  public class RankState
  {
    public List<RankEntry> Ranks { get; set; }

    /// <summary>
    /// Gamertags are matched by exact string equality. The score is added to the first match, or a
    /// new entry starting at rank index 0 is appended. Ranks must be non-null.
    /// </summary>
    public void UpdateRank(string gamerTag, long score)
    {
      bool exists = false;

      for (int i = 0; i < Ranks.Count; i++)
      {
        if (Ranks[i].GamerTag == gamerTag)
        {
          Ranks[i].AddScore(score);
          exists = true;
          break;
        }
      }

      if (!exists)
      {
        RankEntry entry = new RankEntry();
        entry.GamerTag = gamerTag;
        entry.AddScore(score);
        Ranks.Add(entry);
      }
    }

    public RankEntry GetRank(string gamerTag)
    {
      RankEntry rank = null;

      // Adding zero creates an entry when none exists, so the search below finds one.
      UpdateRank(gamerTag, 0);

      for (int i = 0; i < Ranks.Count; i++)
      {
        if (Ranks[i].GamerTag == gamerTag)
        {
          rank = Ranks[i];
          break;
        }
      }
      
      return rank;
    }

    public RankState()
    {}

    public static RankState New()
    {
      RankState state = new RankState();
      state.Ranks = new List<RankEntry>();
      state.UpdateRank(GameObjects.CurrentGame.ProfileName, 0);

      return state;
    }
  }

  public class CompleteGameState
  {
    public string ProfileName { get; set; }

    public TimeSpan Played { get; set; }

    public int System { get; set; }

    public ScoreEntry CurrentScore { get; set; }

    public RankState Rank { get; set; }

    public OptionValues Options { get; set; }

    public ShipMovementComponent Ship { get; set; }

    public DifficultyState Difficulty { get; set; }

    NTStringBuilder TextManager = new NTStringBuilder(512);
    public string TimeText(bool actualString)
    {
      TextManager.Clear();

      // A time of an hour or more shows the fixed text 59:59:999. Otherwise the text is
      // minutes:seconds:milliseconds, zero-padded to 2, 2 and 3 digits: 3 min 7 s 45 ms gives
      // 03:07:045.
      if (Played.Hours > 0)
        TextManager.Append("59:59:999");
      else
      {
        if (Played.Minutes < 10)
          TextManager.Append("0");
        TextManager.AppendNumber(Played.Minutes);

        TextManager.Append(":");

        if (Played.Seconds < 10)
          TextManager.Append("0");
        TextManager.AppendNumber(Played.Seconds);

        TextManager.Append(":");
        if (Played.Milliseconds < 100)
          TextManager.Append("0");
        if (Played.Milliseconds < 10)
          TextManager.Append("0");
        TextManager.AppendNumber(Played.Milliseconds);
      }

      if (actualString)
        return TextManager.StringBuilder.ToString();
      else
        return TextManager.String;
    }

    public CompleteGameState()
    { }

    public void Update(GameTime gameTime)
    {
      Played += gameTime.ElapsedGameTime;
    }

    /// <summary>
    /// Played, System, CurrentScore and Ship are not restored and keep their defaults.
    /// </summary>
    public CompleteGameState(SavedCompleteGameState loadGame)
    {
      Rank = loadGame.Rank;
      Options = loadGame.Options;
      GameObjects.GameOptions = this.Options;
      ProfileName = loadGame.ProfileName;
      Difficulty = loadGame.Difficulty;
    }

    /// <summary>
    /// Uses the signed-in gamer's gamertag as the profile name, or "Guest" when no gamer is found.
    /// </summary>
    public static CompleteGameState New(DifficultyState diff)
    {
      CompleteGameState state = new CompleteGameState();

      state.Played = new TimeSpan();
      state.Options = GameObjects.GameOptions;
      state.Difficulty = diff;

      SignedInGamer gamer = Helper.GetSignedInGamer(Controls.GamerInput);

      if (gamer != null)
        state.ProfileName = gamer.Gamertag;
      else
        state.ProfileName = "Guest";

      return state;
    }
  }

  public class SavedCompleteGameState
  {
    public RankState Rank { get; set; }
    public OptionValues Options { get; set; }
    public string ProfileName { get; set; }
    public DifficultyState Difficulty { get; set; }

    public SavedCompleteGameState()
    {}

    /// <summary>
    /// Copies references, so the saved object shares its rank, options and difficulty objects with
    /// the live game.
    /// </summary>
    public SavedCompleteGameState(CompleteGameState fromGame)
    {
      Rank = fromGame.Rank;
      Options = fromGame.Options;
      Difficulty = fromGame.Difficulty;
      ProfileName = fromGame.ProfileName;
    }
  }
}
