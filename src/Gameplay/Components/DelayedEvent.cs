/*
 * Countdown base for timed effects: each Update subtracts the frame's seconds from DelayTime and,
 * the first time it reaches zero, fires Event once and sets Expired. Draw does nothing unless
 * overridden.
 */
using System;
using GarageGames.Torque.XNA;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Core;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Util;
using GarageGames.Torque.Sim;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Components
{
    public class DelayedEvent
    {
        public EventHandler<EventArgs> Event;

        public float DelayTime
        {
            get;
            set;
        }

        public bool Expired
        {
            get;
            set;
        }

        public virtual void Update(GameTime time)
        {
            DelayTime = DelayTime - (float)time.ElapsedGameTime.TotalSeconds;

            if (DelayTime <= 0 && !Expired)
            {
                // Called with no null check, so Event must be assigned before the first Update.
                Event(this, EventArgs.Empty);
                Expired = true;
            }
        }

        public DelayedEvent(float iDelay)
        {
            Expired = false;
            DelayTime = iDelay;
        }

        public virtual void Draw()
        {
        }
    }
}
