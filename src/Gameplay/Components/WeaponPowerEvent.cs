/*
 * Shows a gold label that slides from start toward end, holds, then fades while sliding back.
 * Update splits the delay into thirds and computes one progress value that drives both opacity and
 * position. Draw moves the text linearly along move with a zero origin. Reset reuses the
 * constructor's handler and registers the instance with Game.EventManager.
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
    public class WeaponPowerEvent : DelayedEvent
    {
        Vector2 position;
        Vector2 move;
        string text;
        float transitionColor;
        float transitionMove;
        float moveTime, totalTime;

        public WeaponPowerEvent(float iDelay, Vector2 startPos, Vector2 endPos, string showString)
            : base(iDelay)
        {
            Event = new EventHandler<EventArgs>(Expire);
            
            text = showString;
            Expired = false;
            DelayTime = iDelay;
            totalTime = iDelay;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
        }

        public void Reset(float iDelay, Vector2 startPos, Vector2 endPos, string showString)
        {
            
            text = showString;
            Expired = false;
            DelayTime = iDelay;
            totalTime = iDelay;
            position = startPos;
            move = endPos - startPos;
            moveTime = 0f;
          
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
                
                //movement time is regulated to .33, 
                //hold for .33,
                //and expires for .33
                if (moveTime < (totalTime * .334f))
                {
                    // First third: with a 3 s delay, 0.5 s gives 0.5 / 1.002 ≈ 0.499 for both
                    // alpha and travel.
                    transitionMove = moveTime / (totalTime * .334f);
                    transitionColor = transitionMove;
                }
                else if (moveTime < (totalTime * .667f))
                {
                    // Middle third holds at the end position, fully opaque.
                    transitionMove = 1;
                    transitionColor = 1;
                }
                else
                {
                    // Last third counts down from 1 starting at 0.667 of the delay, e.g. 2.5 s of
                    // 3 s gives 1 − 0.499 / 1.002 ≈ 0.502; because travel uses the same value, the
                    // text retreats toward its start as it fades.
                    transitionColor = (1 - (((moveTime - (totalTime * .667f)) / (totalTime * .334f))));
                    transitionMove = transitionColor;
                }
            }           
        }

        public override void Draw()
        {
            // Fixed scale 1 and a zero origin, unlike the centred floating labels.
            TextHelper.DrawText(Game.ScreenManager.SpriteBatch, 
                Fonts.TextFont, 
                text, 
                new Color(.682f, .611f, .137f, transitionColor), 
                 new Color(1, .89f, .223f, transitionColor), 
                 1.0f, 
                 0.0f, 
                 position + (move * transitionMove), 
                 Vector2.Zero);
        }
    }
}
