/*
 * Keeps a list of leaderboard entries and draws a scrolling window of at most 21 of them around a
 * selected row. topIndex and bottomIndex bound the visible slice from topIndex up to but not
 * including bottomIndex. Add, SelectUp, SelectDown, SelectGamer and ClearAll move these bounds,
 * and each keeps bottomIndex at or below the list count, which Draw relies on when it indexes
 * scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;

namespace BreakLimit.Gameplay.Classes
{
    public class ScoreList
    {
        private List<ScoreEntry> scores;
        private Int32 topIndex;
        private Int32 bottomIndex;
        private Int32 centerDown;
        private Int32 centerUp;
        private Vector2 position;

        public List<ScoreEntry> Scores
        {
            get { return scores; }
        }

        public Int32 SelectedIndex
        {
            get;
            set;
        }

        /// <summary>
        /// centerDown and centerUp set how close the selection may come to the top or bottom of the
        /// window before it scrolls; with center 10 they are 9 and 11.
        /// </summary>
        public ScoreList(Vector2 pos, Int32 center)
        {
            centerDown = center - 1;
            centerUp = center + 1;

            topIndex = 0;
            bottomIndex = 0;
            SelectedIndex = 0;

            scores = new List<ScoreEntry>();
            position = pos;
        }

        public void Add(Int32 place, String gamerTag, Int64 score, String time)
        {
            scores.Add(new ScoreEntry(place, gamerTag, score, time));

            // Caps the window at 21 rows, so the 22nd and later entries stay off screen until
            // SelectDown scrolls to them.
            if (scores.Count > 21)
            {
                bottomIndex = 21;
            }
            else
            {
                bottomIndex = scores.Count;
            }
        }

        /// <summary>
        /// Sorts by ScoreEntry's own comparison and then reverses, leaving entries in descending
        /// order of that comparison.
        /// </summary>
        public void Sort()
        {
            scores.Sort();
            scores.Reverse();
        }

        public void Draw(SpriteBatch spritebatch, float alpha, GameTime time)
        {
            Int32 num = 0;
            float height = 0;

            float xval = 0;

            // Rows alternate sliding in from left and right: at alpha 0 each sits 200 units to one
            // side, and at alpha 1 it sits on position.
            for (Int32 x = topIndex; x < bottomIndex; x++)
            {
                if(x % 2 == 0)
                {
                    xval = -200.0f;
                }
                else
                {
                    xval = 200.0f;
                }

                float upperScale = 0.0f;

                // Rows shrink with distance from the selection: the selected row gets 0.7 and a
                // row four away gets 0.56. Because height accumulates these scales, the gaps
                // between rows shrink too.
                upperScale = 0.7f - (Math.Abs(SelectedIndex - x) * 0.035f);

                height += Helper.ScreenHeight * (0.06f * upperScale);

                scores[x].Position = position + new Vector2(xval * (1 - alpha), height);

                if (x == SelectedIndex)
                {
                    scores[x].Selected = true;
                }
                else
                {
                    scores[x].Selected = false;
                }

                scores[x].Draw(spritebatch, alpha * upperScale, time, upperScale);

                num++;
            }
        }
        
        public void SelectUp()
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex -= 1;
            }

            // Scrolls up once the selection rises above topIndex + centerDown, but never past the
            // first entry.
            if (SelectedIndex < topIndex + centerDown && topIndex - 1 > -1)
            {
                topIndex--;
                bottomIndex--;
            }
        }

        public void SelectDown()
        {
            if (SelectedIndex < scores.Count-1)
            {
                SelectedIndex += 1;
            }

            // The second test means bottomIndex < Count. With bottomIndex 21 and centerUp 11, the
            // window scrolls once SelectedIndex reaches 10.
            if (SelectedIndex + 1 > bottomIndex - centerUp && bottomIndex + 1 < Scores.Count + 1)
            {
                bottomIndex++;
                topIndex++;
            }
        }
        public bool SelectGamer(String Gamertag)
        {
            Boolean found = false;
            SelectedIndex = 0;
            topIndex = 0;
            bottomIndex= 21;
            if (bottomIndex > scores.Count)
            {
                bottomIndex = scores.Count;
            }


            // Calls SelectDown once for each entry before the match, so the window scrolls exactly
            // as it would under manual navigation.
            for (Int32 x = 0; x < Scores.Count; x++)
            {
                if (Scores[x].GamerTag == Gamertag)
                {
                    found = true;
                    break;
                }

                SelectDown();
            }
            // With no match the view is reset, and the SelectDown and SelectUp pair leaves the
            // selection on the first entry.
            if (!found)
            {
                SelectedIndex = 0;
                topIndex = 0;
                bottomIndex = 21;
                if (bottomIndex > scores.Count)
                {
                    bottomIndex = scores.Count;
                }

                SelectDown();
                SelectUp();
            }

            return found;
        }

        /// <summary>
        /// returns the player a players score based on their gamertag
        /// </summary>
        /// <param name="Gamertag"></param>
        /// <returns></returns>
        public Int64 GetGamerScore(String Gamertag)
        {
            // Takes the first matching entry and returns 0 when none matches, which cannot be told
            // apart from a real score of 0.
            Int64 score = 0;

            for (Int32 x = 0; x < Scores.Count; x++)
            {
                if (Scores[x].GamerTag == Gamertag)
                {
                    score = Scores[x].Score;
                    break;
                }
            }

            return score;
        }

        public void ClearAll()
        {
            scores.Clear();
            SelectedIndex = 0;
            topIndex = 0;
            bottomIndex = 0;
        }
    }
}
