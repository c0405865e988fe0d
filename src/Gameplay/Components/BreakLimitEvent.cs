/*
 * Animates a two-word "Break" / "Limit!" banner over two halves of its delay. In the first half
 * the words slide in from 200 units either side while fading in. In the second half they travel
 * toward the end point together, shrinking from double scale to nothing and fading out over that
 * half's last quarter. Update computes the transition values and Draw only reads them; once the
 * base countdown expires, those values freeze.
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

namespace BreakLimit.Gameplay.Components
{
    public class BreakLimitEvent : DelayedEvent
    {
        Vector2 position;
        Vector2 move;
        float transitionColor;
        float transitionMove;
        float transitionShift;
        /// <summary>
        /// moveTime is seconds into the current half, totalTime is the length of one half, and
        /// pulsate is a 0 to 0.5 offset added to the red, green and blue of both colours.
        /// </summary>
        float moveTime, totalTime, pulsate;
        /// <summary>
        /// 0 while the words slide in and 1 while they travel; only Reset sets it back to 0.
        /// </summary>
        int phase;

        static string Break = "Break";
        static string Limit = "Limit!";

        Vector2[] origins = new Vector2[2];

        //A few vectors to help process the motion of the text
        private static Vector2 bAdjust = new Vector2(0, -50);
        private static Vector2 lAdjust = new Vector2(0, 50);
        /// <summary>
        /// Multiplied by 1 - transitionMove, so Break enters from the left and Limit from the
        /// right, while the ±50 vertical adjusts keep them on separate lines.
        /// </summary>
        private static Vector2 bStart = new Vector2(-200, 0);
        private static Vector2 lStart = new Vector2(200, 0);

        public BreakLimitEvent(float iDelay, Vector2 startPos, Vector2 endPos)
            : base(iDelay)
        {
            Expired = false;
            DelayTime = iDelay;
            // Each half is half the delay, e.g. a 2 s delay gives 1 s of slide-in and 1 s of
            // travel, with expiry at 2 s.
            totalTime = iDelay / 2;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
            phase = 0;
            origins[0] = Fonts.HeaderFont.MeasureString(Break);
            origins[1] = Fonts.HeaderFont.MeasureString(Limit);
            // Base Update calls Event without a null check, so this no-op handler has to be
            // installed.
            Event = new EventHandler<EventArgs>(Expire);
        }

        /// <summary>
        /// Rearms this instance at phase 0 and registers it with Game.EventManager, which the
        /// constructor does not do; the constructor's Event handler is kept.
        /// </summary>
        public void Reset(float iDelay, Vector2 startPos, Vector2 endPos)
        {
            Expired = false;
            DelayTime = iDelay;
            totalTime = iDelay / 2;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
            phase = 0;
            origins[0] = Fonts.HeaderFont.MeasureString(Break);
            origins[1] = Fonts.HeaderFont.MeasureString(Limit);
            Game.EventManager.Add(this);
        }

        public void Expire(object sender, EventArgs e)
        {
            return;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Sine of ten times game time, shifted to 0..1 and halved, so the tint brightens by up
            // to 0.5 about 1.6 times a second.
            pulsate = ((float)System.Math.Sin(time.TotalGameTime.TotalSeconds * 10) + 1) * .25f;

            // Tested before this frame's time is added; subtracting totalTime keeps the overshoot,
            // e.g. moveTime 1.03 with totalTime 1 starts phase 1 at 0.03.
            if (moveTime >= totalTime)
            {
                phase = 1;
                moveTime -= totalTime;
            }

            if (!Expired)
            {
                //color expiration
                moveTime += (float)time.ElapsedGameTime.TotalSeconds;
                // Clamps the previous frame's value; phase 1 does not recompute alpha before its
                // last quarter, so this caps the phase 0 ramp at full opacity.
                if (transitionColor > 1.0f)
                    transitionColor = 1.0f;
                //movement completion expiration
                transitionMove = moveTime / totalTime;

                if (phase == 1)
                {
                    if (transitionMove > .75f)
                    {
                        transitionColor =
                            (1 - ((transitionMove - .75f) / .25f));
                    }
                }
                else
                {
                    transitionColor = (moveTime / totalTime);
                }
                // Turns linear progress t into t^1.5, so motion starts slowly; 0.5 becomes about
                // 0.354, leaving Break about 129 units left of its resting spot.
                transitionMove *= (float)System.Math.Sqrt(transitionMove);
                // Drives phase 1: scale goes from 2 to 0 and the vertical offsets collapse, so
                // both words converge on the move path.
                transitionShift = 1.0f - transitionMove;
            }
        }

        public override void Draw()
        {
            if (phase == 0)
            {
                TextHelper.DrawText(Game.ScreenManager.SpriteBatch, 
                    Fonts.HeaderFont, 
                    Break, 
                    new Color(.25f + pulsate, .396f + pulsate, .75f + pulsate, transitionColor), 
                    new Color(.792f + pulsate, .952f + pulsate, 1f, transitionColor), 
                    2.0f, 
                    0.0f, 
                    position + bAdjust + (bStart * (1 - transitionMove)), 
                    origins[0]);
                TextHelper.DrawText(Game.ScreenManager.SpriteBatch, 
                    Fonts.HeaderFont,
                    Limit, 
                    new Color(.25f + pulsate, .396f + pulsate, .75f + pulsate, transitionColor),
                    new Color(.792f + pulsate, .952f + pulsate, 1f, transitionColor), 
                    2.0f,
                    0.0f, 
                    position + lAdjust + (lStart * (1 - transitionMove)), 
                    origins[1]);
            }
            else
            {
                TextHelper.DrawText(Game.ScreenManager.SpriteBatch,
                    Fonts.HeaderFont, 
                    Break, 
                    new Color(.25f + pulsate, .396f + pulsate, .75f + pulsate, transitionColor), 
                    new Color(.792f + pulsate, .952f + pulsate, 1f, transitionColor), 
                    2 * transitionShift, 
                    0.0f,
                    position + (move * transitionMove) + (bAdjust * transitionShift),
                    origins[0]);
                TextHelper.DrawText(Game.ScreenManager.SpriteBatch, 
                    Fonts.HeaderFont,
                    Limit, 
                    new Color(.25f + pulsate, .396f + pulsate, .75f + pulsate, transitionColor), 
                    new Color(.792f + pulsate, .952f + pulsate, 1f, transitionColor),
                    2 * transitionShift,
                    0.0f,
                    position + (move * transitionMove) + (lAdjust * transitionShift),
                    origins[1]);
            }
           
        }
    }
}
