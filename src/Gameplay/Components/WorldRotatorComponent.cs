/*
 * Turns the play field once when the player's ship reaches this trigger. _OnRegister hooks
 * DoRotation onto the owner's collision component. On the first hit by the ship, DoRotation may
 * warp the ship and rotates the world by Rotate or its negative. It then swaps one template set
 * for another and marks the trigger and up to two wormholes for deletion.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Util;
using BreakLimit.Globals;
using Helper = BreakLimit.Globals.Helper;

namespace BreakLimit.Gameplay.Components
{
	/// <summary>
	/// A component which rotates the world.
	/// </summary>
	[TorqueXmlSchemaType]
	public class WorldRotatorComponent : TorqueComponent, ITickObject
	{
        public float Rotate { get; set; }                                    //The amount of rotation to perform.
        public bool Random { get; set; }                                     //whether to randomize rotation direction.
        public float XTarget { get; set; }                                   //the x coordinate to warp the ship to.
        public T2DSceneObject UnregisterManager { get; set; }                        //The list of templates to hide.
        public T2DSceneObject RegisterManager { get; set; }                          //The list of templates to unveil.
        public T2DSceneObject DeleteWarp1 { get; set; }                              //The destination wormhole 1
        public T2DSceneObject DeleteWarp2 { get; set; }                              //The destination wormhole 2

		//responds to collision events.
        public void DoRotation(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            // MarkForDelete is set further down, so any further collisions reported before the
            // trigger is removed do nothing.
            if (theirObject == GameObjects.CurrentGame.Ship.ship && !Owner.MarkForDelete)
            {
                // An XTarget of zero means no warp, and no warp happens when Rotate is zero
                // either.
                if (XTarget != 0 && Rotate != 0)
                    GameObjects.CurrentGame.Ship.WarpTo(XTarget);

                float newRotate = Rotate;

                // A coin flip on RealRandom(0, 1): with Rotate 90, a result of 0 turns the world
                // by -90 and any other result by 90.
                if(Random && Helper.RealRandom(0, 1) == 0)
                    newRotate = -Rotate;

                GameObjects.CurrentGame.Ship.RotateWorld(newRotate);

                // Both managers must be set; with only one set, neither template set changes. The
                // old set is deleted before the new set is enabled, with its own owner passed in.
                if (UnregisterManager != null && RegisterManager != null)
                {
                    TemplateManagerComponent manager = UnregisterManager.Components.FindComponent<TemplateManagerComponent>();
                    manager.Delete();
                    TemplateManagerComponent manager2 = RegisterManager.Components.FindComponent<TemplateManagerComponent>();
                    manager2.Enable(RegisterManager);
                }

                Owner.MarkForDelete = true;

                if (DeleteWarp1 != null)
                {
                    // Collisions are turned off first, so the wormhole stops reacting to the ship
                    // while it still exists before removal.
                    DeleteWarp1.CollisionsEnabled = false;
                    DeleteWarp1.MarkForDelete = true;
                }

                if (DeleteWarp2 != null)
                {
                    DeleteWarp2.CollisionsEnabled = false;
                    DeleteWarp2.MarkForDelete = true;
                }
            }
        }

        public GarageGames.Torque.T2D.T2DSceneObject SceneObject
        {
            get { return Owner as GarageGames.Torque.T2D.T2DSceneObject; }
        }

        public virtual void ProcessTick(Move move, float dt) { }
        public virtual void InterpolateTick(float k) { }

        /// <summary>
        /// Adds nothing to the base copy, so this override does not carry over the settings above.
        /// </summary>
        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
        }

        /// <summary>
        /// Fails unless the owner is a T2DSceneObject; otherwise the owner is expected to carry a
        /// T2DCollisionComponent.
        /// </summary>
        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(owner is GarageGames.Torque.T2D.T2DSceneObject))
                return false;

            T2DCollisionComponent collider = (owner as GarageGames.Torque.T2D.T2DSceneObject).Components.FindComponent<T2DCollisionComponent>();

            collider.OnCollision += new T2DOnCollisionDelegate(DoRotation);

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
    }
}
