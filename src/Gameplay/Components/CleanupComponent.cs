/*
 * Removes a set of linked scene objects when the owner is hit by the player's ship. On
 * registration the component subscribes DoCleanup to the owner's collision event. When the current
 * ship collides with the owner, the owner is marked for deletion. Each assigned Clean slot is then
 * removed, through its TemplateManagerComponent when it has one and by MarkForDelete otherwise.
 * Collisions with anything else change nothing, and CopyTo carries the slot references over so a
 * copied owner cleans up the same objects.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Sim;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.XNA;
using GarageGames.Torque.Core;
using GarageGames.Torque.Util;
using GarageGames.Torque.Materials;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.T2D;

namespace BreakLimit.Gameplay.Components
{
    /// <summary>
    /// Exposes the component to Torque X's XML schema, so the Clean slots can be filled from scene
    /// data.
    /// </summary>
    [TorqueXmlSchemaType]
    public class CleanupComponent : TorqueComponent, ITickObject
    {
        /// <summary>
        /// Owner cast with as, so this is null when the owner is not a scene object.
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }

        /// <summary>
        /// Clean1 to Clean10 are optional targets; unassigned slots are skipped, letting up to ten
        /// objects hang off one trigger.
        /// </summary>
        public T2DSceneObject Clean1
        {
            get;
            set;
        }

        public T2DSceneObject Clean2
        {
            get;
            set;
        }

        public T2DSceneObject Clean3
        {
            get;
            set;
        }

        public T2DSceneObject Clean4
        {
            get;
            set;
        }

        public T2DSceneObject Clean5
        {
            get;
            set;
        }

        public T2DSceneObject Clean6
        {
            get;
            set;
        }

        public T2DSceneObject Clean7
        {
            get;
            set;
        }

        public T2DSceneObject Clean8
        {
            get;
            set;
        }

        public T2DSceneObject Clean9
        {
            get;
            set;
        }

        public T2DSceneObject Clean10
        {
            get;
            set;
        }

        #region ITickObject Members

        /// <summary>
        /// Both tick methods are empty; the component acts only through its collision callback.
        /// </summary>
        public virtual void ProcessTick(Move move, float dt)
        {
        }

        public virtual void InterpolateTick(float k)
        {
        }

        #endregion

        /// <summary>
        /// Copies references, not objects, so original and copy share the same targets; the cast
        /// throws InvalidCastException if obj is another component type.
        /// </summary>
        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            CleanupComponent cleanup = (CleanupComponent)obj;
            cleanup.Clean1 = Clean1;
            cleanup.Clean2 = Clean2;
            cleanup.Clean3 = Clean3;
            cleanup.Clean4 = Clean4;
            cleanup.Clean5 = Clean5;
            cleanup.Clean6 = Clean6;
            cleanup.Clean7 = Clean7;
            cleanup.Clean8 = Clean8;
            cleanup.Clean9 = Clean9;
            cleanup.Clean10 = Clean10;
        }

        /// <summary>
        /// Matches the collision delegate signature; resolve and physicsMaterial are left
        /// untouched, so the physical response is whatever the collision component already chose.
        /// </summary>
        public void DoCleanup(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            // Reference comparison with the current game's ship object; a hit by any other object
            // does nothing.
            if (theirObject == BreakLimit.Globals.GameObjects.CurrentGame.Ship.ship)
            {
                (Owner as T2DSceneObject).MarkForDelete = true;
                // Every slot repeats one rule: a template-managed object goes through its
                // manager's Delete, any other is flagged for the scene to delete. FindComponent
                // runs twice per slot, once to test and once to call.
                if (Clean1 != null)
                {
                    if (Clean1.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean1.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean1.MarkForDelete = true;
                }
                if (Clean2 != null)
                {
                    if (Clean2.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean2.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean2.MarkForDelete = true;
                }
                if (Clean3 != null)
                {
                    if (Clean3.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean3.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean3.MarkForDelete = true;
                }
                if (Clean4 != null)
                {
                    if (Clean4.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean4.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean4.MarkForDelete = true;
                }
                if (Clean5 != null)
                {
                    if (Clean5.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean5.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean5.MarkForDelete = true;
                }
                if (Clean6 != null)
                {
                    if (Clean6.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean6.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean6.MarkForDelete = true;
                }
                if (Clean7 != null)
                {
                    if (Clean7.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean7.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean7.MarkForDelete = true;
                }
                if (Clean8 != null)
                {
                    if (Clean8.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean8.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean8.MarkForDelete = true;
                }
                if (Clean9 != null)
                {
                    if (Clean9.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean9.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean9.MarkForDelete = true;
                }
                if (Clean10 != null)
                {
                    if (Clean10.Components.FindComponent<TemplateManagerComponent>() != null)
                        Clean10.Components.FindComponent<TemplateManagerComponent>().Delete();
                    else Clean10.MarkForDelete = true;
                }
            }
        }

        #region Other Methods

        /// <summary>
        /// Registration fails for owners that are not scene objects. The owner is also expected to
        /// carry a T2DCollisionComponent, because the lookup result is dereferenced directly.
        /// </summary>
        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner)) return false;
            if (owner is T2DSceneObject)
            {
                (Owner as T2DSceneObject).Components.FindComponent<T2DCollisionComponent>().OnCollision += DoCleanup;
                return true;
            }
            return false;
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
    }
}
