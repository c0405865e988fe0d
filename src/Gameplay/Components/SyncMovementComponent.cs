/*
 * Works as a one-shot trigger: when its owner collides with the current player ship, each of up to
 * eight linked objects is placed at its paired location, given the shared Rotate angle and reset
 * through its FakePhysicsComponent. The trigger then turns off its own collisions and marks itself
 * for deletion, so it fires once. _OnRegister hooks Sychronize to the owner's collision component.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Sim;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class SyncMovementComponent : TorqueComponent, ITickObject
    {
        #region "Properties"

        /// <summary>
        /// A single angle applied to every linked object.
        /// </summary>
        public float Rotate { get; set; }

        /// <summary>
        /// Each SyncN pairs with SyncLocN; unset slots are skipped, so any subset of the eight can
        /// be used.
        /// </summary>
        public T2DSceneObject Sync1 { get; set; }
        public Vector2 SyncLoc1 { get; set; }

        public T2DSceneObject Sync2 { get; set; }
        public Vector2 SyncLoc2 { get; set; }

        public T2DSceneObject Sync3 { get; set; }
        public Vector2 SyncLoc3 { get; set; }

        public T2DSceneObject Sync4 { get; set; }
        public Vector2 SyncLoc4 { get; set; }

        public T2DSceneObject Sync5 { get; set; }
        public Vector2 SyncLoc5 { get; set; }

        public T2DSceneObject Sync6 { get; set; }
        public Vector2 SyncLoc6 { get; set; }

        public T2DSceneObject Sync7 { get; set; }
        public Vector2 SyncLoc7 { get; set; }

        public T2DSceneObject Sync8 { get; set; }
        public Vector2 SyncLoc8 { get; set; }

        #endregion
        #region "Functions"
        /// <summary>
        /// The signature matches the collision delegate; resolve and physicsMaterial are left
        /// untouched. Only a collision with the ship's own scene object does anything, and all
        /// other collisions are ignored.
        /// </summary>
        public void Sychronize(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            if (theirObject == BreakLimit.Globals.GameObjects.CurrentGame.Ship.ship)
            {
                if (Sync1 != null)
                {
                    Sync1.Position = SyncLoc1;
                    Sync1.Rotation = Rotate;
                    // Every linked object needs a FakePhysicsComponent, since ResetMove is called
                    // on it right after the move.
                    Sync1.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                if (Sync2 != null)
                {
                    Sync2.Position = SyncLoc2;
                    Sync2.Rotation = Rotate;
                    Sync2.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                if (Sync3 != null)
                {
                    Sync3.Position = SyncLoc3;
                    Sync3.Rotation = Rotate;
                    Sync3.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                if (Sync4 != null)
                {
                    Sync4.Position = SyncLoc4;
                    Sync4.Rotation = Rotate;
                    Sync4.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                if (Sync5 != null)
                {
                    Sync5.Position = SyncLoc5;
                    Sync5.Rotation = Rotate;
                    Sync5.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                if (Sync6 != null)
                {
                    Sync6.Position = SyncLoc6;
                    Sync6.Rotation = Rotate;
                    Sync6.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                if (Sync7 != null)
                {
                    Sync7.Position = SyncLoc7;
                    Sync7.Rotation = Rotate;
                    Sync7.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                if (Sync8 != null)
                {
                    Sync8.Position = SyncLoc8;
                    Sync8.Rotation = Rotate;
                    Sync8.Components.FindComponent<FakePhysicsComponent>().ResetMove();
                }
                // Turning off collisions first stops further callbacks from moving the objects
                // again before the deletion takes effect.
                SceneObject.CollisionsEnabled = false;
                SceneObject.MarkForDelete = true;
            }
        }
        public T2DSceneObject SceneObject
        {
            // Null when the owner is not a T2DSceneObject, but _OnRegister rejects such owners.
            get { return this.Owner as T2DSceneObject; }
        }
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
        protected override bool _OnRegister(TorqueObject owner)
        {
            // Registration is refused unless the base accepts it and the owner is a 2D scene
            // object.
            if (!base._OnRegister(owner) || !(owner is T2DSceneObject))
            {
                return false;
            }
            // The owner also needs a T2DCollisionComponent; subscribing here is the only thing
            // that makes Sychronize run.
            T2DCollisionComponent collider = (owner as T2DSceneObject).Components.FindComponent<T2DCollisionComponent>();
            collider.OnCollision += new T2DOnCollisionDelegate(Sychronize);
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
    }
}
