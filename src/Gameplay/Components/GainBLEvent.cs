/*
 * Grants the ship one unit of BreakLimit, capped at BreakLimitMAX, and floats a "+1s" label from
 * start to end position. The grant happens only in the constructor; Reset replays the label and
 * registers it with Game.EventManager. Update sets the label's opacity and progress, and Draw
 * moves it along a curved path.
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
    public class GainBLEvent : DelayedEvent
    {
        static string text = "+1s";

        Vector2 position;
        Vector2 move;
        Vector2 origin;
        float transitionColor;
        float transitionMove;
        float moveTime, totalTime;

        public GainBLEvent(float iDelay, Vector2 startPos, Vector2 endPos)
            : base(iDelay)
        {
            Expired = false;
            DelayTime = iDelay;
            totalTime = iDelay;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
            // Half the measured size, used as the draw origin so the label is centred on its
            // position.
            origin = Fonts.TextFont.MeasureString(text) / 2;
            Event = new EventHandler<EventArgs>(Expire);
            
            // Example: BreakLimit 4 with MAX 5 becomes 5; at 5 it stays 5; a value already above
            // MAX is pulled down to MAX.
            if (GameObjects.CurrentGame.Ship.BreakLimit + 1 <= GameObjects.CurrentGame.Ship.BreakLimitMAX)
                GameObjects.CurrentGame.Ship.BreakLimit += 1;
            else GameObjects.CurrentGame.Ship.BreakLimit = GameObjects.CurrentGame.Ship.BreakLimitMAX;
        }

        public void Reset(float iDelay, Vector2 startPos, Vector2 endPos)
        {
            Expired = false;
            DelayTime = iDelay;
            totalTime = iDelay;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
            origin = Fonts.TextFont.MeasureString(text) / 2;
            Game.EventManager.Add(this);
        }

        public void Expire(object sender, EventArgs e)
        {
            return;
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
                // Alpha peaks at 75% of the delay, then falls linearly: with a 2 s delay, 1.8 s
                // gives transitionMove 0.9 and alpha 1 - 0.15 / 0.25 = 0.4.
                if (transitionMove > .75f)
                {
                   transitionColor =
                        (1 - ((transitionMove - .75f) / .25f));
                }
            }
        }

        public override void Draw()
        {
            // X uses t·√(2−t) and Y uses t·√t; at t = 0.5 X has covered about 61% of move and Y
            // about 35%, so the path bows before both reach the end at t = 1.
            TextHelper.DrawText(Game.ScreenManager.SpriteBatch,
                Fonts.TextFont,
                text,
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
