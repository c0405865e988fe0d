/*
 * Drives the one-time Break Limit tutorial from a collision trigger. On registration the component
 * hooks its owner's collision event. A touch from the player's ship deletes the trigger object.
 * The first collision for a profile whose rank has not yet shown the tutorial pauses the game and
 * opens a tutorial screen. Confirming that screen calls EndBL, which resumes play and records
 * ShownBL so the tutorial is not offered again.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using GarageGames.Torque.XNA;
using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Screens;
using BreakLimit.Interface.Text;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class LearnBreakLimitComponent: TorqueComponent, ITickObject
    {
        #region Properties

        #region Objects
        /// <summary>
        /// Returns ourselves as a T2DSceneObject.
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }
        #endregion


        #endregion

        #region Overrides

        public virtual void ProcessTick(Move move, float dt)
        {

        }

        public virtual void InterpolateTick(float k)
        {
           
        }

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
        }
        public void DoTutorial(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve,
            ref T2DCollisionMaterial physicsMaterial)
        {
            // Only a hit by the ship removes the trigger. The tutorial check below runs for any
            // colliding object.
            if (theirObject == GameObjects.CurrentGame.Ship.ship)
            {
                (Owner as T2DSceneObject).MarkForDelete = true;
            }

            if (!GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName).ShownBL)
            {
                // The ship is deactivated, the engine time scale is set to zero and the global
                // pause flag is raised, which freezes play while the screen is up. EndBL undoes
                // all three.
                GameObjects.CurrentGame.Ship.Active = false;
                Game.Instance.Engine.GameTimeScale = 0f;
                GameObjects.Paused = true;
                TutorialScreen tut = new TutorialScreen("textures/tutorial/tut_bl",
                    TextHelper.WrapText(Fonts.TextFont,"The upper left bar is your Break Meter. If it has any charge you can execute a Break Limit by holding down the Left Trigger. This DOUBLES your speed, scoring multiplier and makes you INVINCIBLE! Collect the blue Power Orbs to keep the meter full!", 1130), new AdvancedMenuEntry[]
                {
                    new RegularMenuEntry("Okay, I got it!", "Break Limit Tutorial"),
                });
                // The menu's single entry raises Menu1, which leads to EndBL.
                tut.Menu1 += new EventHandler<EventArgs>(EndBL);
                Game.ScreenManager.AddScreen(tut);
            }
        }

        public void EndBL(object sender, EventArgs e)
        {
            Game.Instance.Engine.GameTimeScale = 1f;
            GameObjects.CurrentGame.Ship.Activate();
            GameObjects.Paused = false;
            // Setting ShownBL here, rather than when the screen opens, means the tutorial can show
            // again until the player confirms it.
            GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName).ShownBL = true;
        }

        #region TorqueComponent

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(owner is T2DSceneObject))
                return false;

            // The owner must already carry a T2DCollisionComponent, because the result is used
            // directly to subscribe DoTutorial.
            T2DCollisionComponent component = (Owner as T2DSceneObject).Components.FindComponent<T2DCollisionComponent>();
            component.OnCollision += DoTutorial;
            return true;
        }

        protected override void _OnUnregister()
        {
            base._OnUnregister();
        }

        protected override void _RegisterInterfaces(TorqueObject owner)
        {
            base._RegisterInterfaces(owner);
        }

        #endregion
        #endregion
    }
}
