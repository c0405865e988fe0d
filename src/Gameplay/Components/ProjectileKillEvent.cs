/*
 * Removes a given scene object after a delay. When the countdown ends, Expire hides it, takes it
 * off the process list so it no longer ticks, and removes it from its scene graph.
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
    public class ProjectileKillEvent : DelayedEvent
    {
        T2DSceneObject clear;

        public ProjectileKillEvent(float iDelay, T2DSceneObject kill)
            : base(iDelay)
        {
            Expired = false;
            clear = kill;
            DelayTime = iDelay;
            Event = new EventHandler<EventArgs>(Expire);
        }

        public void Expire(object sender, EventArgs e)
        {
            clear.Visible = false;
            ProcessList.Instance.RemoveObject(clear);
            clear.SceneGraph.RemoveObject(clear);
            
        }
    }
}
