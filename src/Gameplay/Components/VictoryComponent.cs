/*
 * Ends the run when the player's ship touches the tile that owns this component. Registering fails
 * unless the owner is a T2DSceneObject. Otherwise it hooks DoVictory onto the owner's
 * T2DCollisionComponent, so every collision that component reports comes here. On a hit by the
 * ship, DoVictory finalizes the ship with true and marks the tile for deletion. That hit can also
 * delete a set of templates through the TemplateManagerComponent found on UnregisterTemplate.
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
	/// A component which handles player victories.
	/// </summary>
	[TorqueXmlSchemaType]
	public class VictoryComponent : TorqueComponent, ITickObject
	{
		public GarageGames.Torque.T2D.T2DSceneObject SceneObject
		{
			get { return Owner as GarageGames.Torque.T2D.T2DSceneObject; }
		}

        /// <summary>
        /// Object holding the TemplateManagerComponent to delete; if it is left null, no templates
        /// are touched.
        /// </summary>
        public T2DSceneObject UnregisterTemplate { get; set; }

        public virtual void ProcessTick(Move move, float dt) { }
        public virtual void InterpolateTick(float k) { }

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
        }

        //This handles collisions with the victory tile.
        public void DoVictory(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            // Compared by reference against the current game's ship, so only that one object ends
            // the run.
            if (theirObject == GameObjects.CurrentGame.Ship.ship)
            {
                GameObjects.CurrentGame.Ship.Finalize(true);
                (Owner as GarageGames.Torque.T2D.T2DSceneObject).MarkForDelete = true;
                if (UnregisterTemplate != null)
                {
                    TemplateManagerComponent manager = UnregisterTemplate.Components.FindComponent<TemplateManagerComponent>();
                    manager.Delete();
                }
            }
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(owner is GarageGames.Torque.T2D.T2DSceneObject))
                return false;

            // The handler is attached to this component directly, so the owner is expected to
            // carry a T2DCollisionComponent.
            T2DCollisionComponent collider = (Owner as GarageGames.Torque.T2D.T2DSceneObject).Components.FindComponent<T2DCollisionComponent>();

            collider.OnCollision += new T2DOnCollisionDelegate(DoVictory);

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
