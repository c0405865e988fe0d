/*
 * Holds one leaderboard row (place, gamer tag, score, time) and draws it as four outlined text
 * columns, pulsing its colours when selected. The score is shown through FormatScore, which moves
 * toward the stored score a bit more on each read, so repeated draws make the number count up.
 * CompareTo orders rows by score so that a sorted list can rank them.
 */
#region Using Statements
using System;
using GarageGames.Torque.GameUtil;
using BreakLimit.Globals;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BreakLimit.Interface.Text;
#endregion


namespace BreakLimit.Gameplay.Classes
{
    // Used for the level leaderboard - each of these class objects are
    // put into a sorted list and displayed on the screen.
    public class ScoreEntry : IComparable
    {
        public string GamerTag { get; set; }
        public int Place { get; set; }
        public bool Selected { get; set; }

        /// <summary>
        /// Value currently shown by FormatScore; it starts at zero and only ever rises toward
        /// _score.
        /// </summary>
        long lastScore = 0;

        private string pString;
        public string Time { get; set; }

        public Vector2 Position { get; set; }
        private long _score;
        public long Score
        {           
            get { return _score; }                       
            // Scores above 10^15 are stored as exactly 10^15.
            set { if (value > 1000000000000000) _score = 1000000000000000; else _score = value; }
        }

        public NTStringBuilder assembler = new NTStringBuilder(25);
        public string FormatScore
        {
            get
            {
                if (lastScore != _score)
                {
                    assembler.Clear();
                    long diff = 0;
                    // Adds 1, then 10, then 100 and so on while the remaining gap is at least that
                    // step, so each read closes most of a large gap. Counting from zero to 250,
                    // the reads show 111, 222, 233, 244, 245, then one more per read up to 250. A
                    // score below the shown value fails the first step and leaves the shown value
                    // as it is.
                    for (int i = 0; i < 17; i++)
                    {
                        diff = (long)Math.Pow(10, i);
                        if (Score - lastScore < diff)
                            break;
                        lastScore += diff;
                    }
                    assembler.AppendNumber(lastScore, true);
                }
                return assembler.String;
            }
        }
        public ScoreEntry()
        {
        }

        public ScoreEntry(int place, string gamerTag, long score, string time)
        {
            Selected = false;
            GamerTag = gamerTag;
            Score = score;
            Place = place;
            Time = time;
            pString = place.ToString();
            // Starts the text at 0 to match lastScore, because FormatScore only rebuilds once the
            // two differ; a score of 0 never triggers a rebuild.
            assembler.AppendNumber(0, true);
        }

        public void Draw(SpriteBatch spriteBatch, float alpha, GameTime time, float scale)
        {
            Color backColor, frontColor;
            if (Selected)
            {
                // change swings between 0 and 0.5 about once a second (sine of six times the
                // seconds) and brightens both colours together.
                float change = ((float)Math.Sin(time.TotalGameTime.TotalSeconds * 6) + 1) * 0.25f;
                backColor = new Color(0.25f + change, 0.396f + change, 0.75f + change, alpha);
                frontColor = new Color(0.792f + change, 0.952f + change, 1f, alpha);
            }
            else
            {
                backColor = new Color(0.25f, 0.396f, 0.75f, alpha);
                frontColor = new Color(0.792f, 0.952f, 1, alpha);
            }

            // Columns sit at fixed x offsets of 50, 150, 500 and 1000 from Position.
            TextHelper.DrawText(spriteBatch, Fonts.HeaderFont, pString, backColor, frontColor, scale, 0.0f, Position + new Vector2(50, 0), Vector2.Zero);
            TextHelper.DrawText(spriteBatch, Fonts.HeaderFont, GamerTag, backColor, frontColor, scale, 0.0f, Position + new Vector2(150, 0), Vector2.Zero);
            TextHelper.DrawText(spriteBatch, Fonts.HeaderFont, FormatScore, backColor, frontColor, scale, 0.0f, Position + new Vector2(500, 0), Vector2.Zero);
            TextHelper.DrawText(spriteBatch, Fonts.HeaderFont, Time, backColor, frontColor, scale, 0.0f, Position + new Vector2(1000, 0), Vector2.Zero);
        }

        /// <summary>
        /// Sorts in ascending order of score; anything that is not a ScoreEntry, including null,
        /// throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ScoreEntry)      // If the object is a score entry object
            {
                ScoreEntry se = (ScoreEntry)obj;// Create a new score entry object set to obj
                return Score.CompareTo(se.Score);// Return a comparison of this score entry's Score and se.Score
            }

            // Throw an exception if obj is not a ScoreEntry (this shouldn't happen)
            throw new ArgumentException("Object is not a Score Entry.");
        }
    }
}
