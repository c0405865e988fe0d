/*
 * Component for 2D scene objects that has the tick and registration hooks but no behaviour. Both
 * tick methods are empty, and copying and unregistering only pass through to the base class.
 * Registration succeeds only when the owner is a T2DSceneObject.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GameUtil;
using Microsoft.Xna.Framework;

namespace BreakLimit.Gameplay.Components
{
    /// <summary>
    /// Empty template to emulate the design pattern.  Nothing is done, intentionally.
    /// </summary>
    [TorqueXmlSchemaType]
    public class TestComponent : TorqueComponent, ITickObject
    {
        #region Access to the owner

        /// <summary>
        /// Null when the owner is not a T2DSceneObject.
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }

        #endregion

        #region ITickObject Implementation

        public virtual void ProcessTick(Move move, float dt)
        {
            // nothing happens here.
        }

        public virtual void InterpolateTick(float k)
        {
            // nothing happens here.
        }

        #endregion

        #region Copying

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
        }

        #endregion

        #region Registration

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner))
                return false;

            // Rejecting any other owner makes registration fail, so code that uses SceneObject can
            // count on a scene-object owner.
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

        #endregion
    }
}
