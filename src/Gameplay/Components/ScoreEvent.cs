/*
 * Floats a score value from start to end position and adds it to the current game score when the
 * delay runs out, as the label finishes its path. Opacity rises to full at 75% of the delay and
 * then falls to zero, and Draw uses the same curved path as the other floating labels. Reset
 * reuses the instance and its string builder and registers it with Game.EventManager.
 */
using System;
using GarageGames.Torque.XNA;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.Util;
using GarageGames.Torque.Sim;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;
using BreakLimit.Gameplay.Classes;

namespace BreakLimit.Gameplay.Components
{
    public class ScoreEvent : DelayedEvent
    {
        Vector2 position;
        Vector2 move;
        Vector2 origin;
        /// <summary>
        /// Buffer with capacity 30, cleared and refilled on Reset, so the number is rewritten
        /// without building a new string object.
        /// </summary>
        NTStringBuilder text;
        float transitionColor;
        float transitionMove;
        float moveTime, totalTime;
        int Score;

        public ScoreEvent(float iDelay, Vector2 startPos, Vector2 endPos, int score)
            : base(iDelay)
        {
            Expired = false;
            DelayTime = iDelay;
            totalTime = iDelay;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
            Score = score;
            text = new NTStringBuilder(30);
            text.AppendNumber(score);
            // The constructor keeps a zero origin; Reset instead measures the number and uses half
            // its size.
            origin = Vector2.Zero;
            Event = new EventHandler<EventArgs>(Expire);
        }

        public void Reset(float iDelay, Vector2 startPos, Vector2 endPos, int score)
        {
            Expired = false;
            DelayTime = iDelay;
            totalTime = iDelay;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
            Score = score;
            text.Clear();
            text.AppendNumber(score);
            origin = Fonts.TextFont.MeasureString(text.String) / 2;
            Game.EventManager.Add(this);
        }

        /// <summary>
        /// Points are credited on expiry, which base Update fires once, so each showing adds Score
        /// exactly once.
        /// </summary>
        public void Expire(object sender, EventArgs e)
        {
            GameObjects.CurrentGame.CurrentScore.Score += Score;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (!Expired)
            {
                moveTime += (float)time.ElapsedGameTime.TotalSeconds;
                transitionColor = moveTime / (totalTime * .75f);
                if (transitionColor > 1.0f)
                    transitionColor = 1.0f;
                transitionMove = moveTime / totalTime;
                if (transitionMove > .75f)
                {
                    // e.g. a 1 s delay at 0.9 s gives alpha 1 - 0.15 / 0.25 = 0.4.
                    transitionColor =
                        (1 - ((transitionMove - .75f) / .25f));
                }
            }
        }

        public override void Draw()
        {
            TextHelper.DrawText(Game.ScreenManager.SpriteBatch,
                Fonts.TextFont,
                 text.String,
                new Color(.25f, .396f, .75f, transitionColor),
                 new Color(.792f, .952f, 1.0f, transitionColor),
                 1.0f,
                 0.0f,
                 position + new Vector2(move.X * (transitionMove * (float)System.Math.Sqrt((2 - transitionMove))),
                 move.Y * (transitionMove * (float)System.Math.Sqrt(transitionMove))),
                 origin);
        }
    }
}
