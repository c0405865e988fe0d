/*
 * Abstract base for components that give a 2D scene object hit points: subclasses supply DoDamage,
 * Restore and IsAlive, and this class holds the collision callback, a spawn type and a StartUp
 * time. Registration fails for any owner that is not a T2DSceneObject, so SceneObject's cast
 * yields the owner once the component is registered. CopyTo carries Collide and Spawn over to the
 * clone, but not StartUp.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Sim;
using Microsoft.Xna.Framework;
using GarageGames.Torque.XNA;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType()]
    public abstract class DamageableComponent : TorqueComponent,ITickObject
    {
        public T2DOnCollisionDelegate Collide { get; set; }
        public SpawnType Spawn { get; set; }
        public abstract void DoDamage(float damage, Vector2 direction);
        public abstract void Restore();
        public abstract bool IsAlive();
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }
        /// <summary>
        /// Game-clock time the component became active; HazardComponent sets it in _OnRegister and
        /// measures its collision delay from it.
        /// </summary>
        public TimeSpan StartUp;

        public virtual void ProcessTick(Move move, float dt)
        {
        }
        public virtual void InterpolateTick(float k)
        {
        }

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            DamageableComponent nobj = (DamageableComponent)obj;
            // The copied delegate still targets this instance's handler; HazardComponent replaces
            // it with the clone's own DoCollide when the clone registers.
            nobj.Collide = this.Collide;
            nobj.Spawn=this.Spawn;
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner))
                return false;
            if (!(owner is T2DSceneObject))
                return false;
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
