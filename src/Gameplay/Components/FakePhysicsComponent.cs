/*
 * Moves and spins a scene object each tick without a physics engine. The object travels by
 * MoveDirection and turns by RotationSpd, and both are scaled against a 60-updates-per-second
 * step. Per axis it can bounce between MoveMin and MoveMax, and a mounted object follows its
 * parent's rotation instead of travelling. _OnRegister caches the owner that ProcessTick works on
 * and registers the tick callback only for objects not marked FromTemplate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using GarageGames.Torque.XNA;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class FakePhysicsComponent : TorqueComponent, ITickObject
    {
        #region Properties

        #region Objects
        /// <summary>
        /// This stores the object, in T2DSceneObject form, that we're storing.
        /// </summary>
        T2DSceneObject _sceneObject = null;

        /// <summary>
        /// This returns the owner, which is being returns as a T2DSceneObject.
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }
        #endregion

        /// <summary>
        /// The speed of rotation for the scene object.
        /// </summary>
        public float RotationSpd { get; set; }

        /// <summary>
        /// The speed of movement for the scene object.
        /// </summary>
        public Vector2 MoveDirection { get; set; }

        /// <summary>
        /// Bounds for the bounce. An axis whose MoveMin is 0 is never bounded.
        /// </summary>
        public Vector2 MoveMin { get; set; }
        public Vector2 MoveMax { get; set; }

        /// <summary>
        /// If this has been moved off from a template.
        /// </summary>
        public bool FromTemplate { get; set; }

        #endregion

        #region Overrides

        #region ITickObject Members

        /// <summary>
        /// Parent rotation seen on the previous tick; the difference from it is the turn to copy
        /// this tick.
        /// </summary>
        float _ownerRotLast = 0.0f;
        public virtual void ProcessTick(Move move, float dt)
        {
            // Template owners and non-positive time steps leave the object untouched.
            if (dt > 0 && !(Owner as T2DSceneObject).IsTemplate)
            {
                // Ratio of this step to a 1/60 s frame. At dt 1/30 it is 2, so movement and spin
                // double.
                float timescale = dt / (1f / 60f);
                if (MoveMin.X != 0)
                {
                    if (_sceneObject.Position.X < MoveMin.X || _sceneObject.Position.X > MoveMax.X)
                    {
                        // On leaving the range, the X direction flips, the object is put back on
                        // the bound, and it takes one unscaled step inward. With range 10 to 50,
                        // position 52 and direction (3,0), the direction becomes (-3,0) and the
                        // position ends at 47 before the regular move.
                        MoveDirection = new Vector2(-MoveDirection.X, MoveDirection.Y);
                        if (_sceneObject.Position.X < MoveMin.X)
                        {
                            _sceneObject.Position = new Vector2(MoveMin.X, _sceneObject.Position.Y);
                            _sceneObject.Position += MoveDirection;
                        }
                        else if (_sceneObject.Position.X > MoveMax.X)
                        {
                            _sceneObject.Position = new Vector2(MoveMax.X, _sceneObject.Position.Y);
                            _sceneObject.Position += MoveDirection;
                        }
                    }
                }
                if (MoveMin.Y != 0)
                {
                    if (_sceneObject.Position.Y < MoveMin.Y || _sceneObject.Position.Y > MoveMax.Y)
                    {

                        MoveDirection = new Vector2(MoveDirection.X, -MoveDirection.Y);
                        if (_sceneObject.Position.Y < MoveMin.Y)
                        {
                            _sceneObject.Position = new Vector2(_sceneObject.Position.X, MoveMin.Y);
                            _sceneObject.Position += MoveDirection;
                        }
                        else if (_sceneObject.Position.Y > MoveMax.Y)
                        {
                            _sceneObject.Position = new Vector2(_sceneObject.Position.X, MoveMax.Y);
                            _sceneObject.Position += MoveDirection;
                        }
                    }
                }
                // A mounted object only copies the change in its parent's rotation and does not
                // add MoveDirection. The RotationSpd spin still applies either way.
                if (_sceneObject.MountedTo != null)
                {
                    float delta = _sceneObject.MountedTo.Rotation - _ownerRotLast;
                    _ownerRotLast = _sceneObject.MountedTo.Rotation;
                    _sceneObject.Rotation += delta;
                }
                else
                {
                    _sceneObject.Position += MoveDirection * timescale;
                }
                _sceneObject.Rotation += RotationSpd * timescale;

            }
        }

        public virtual void InterpolateTick(float k)
        {

        }

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            FakePhysicsComponent c = (FakePhysicsComponent)obj;
            c.MoveDirection = this.MoveDirection;
            c.RotationSpd = this.RotationSpd;
            c.FromTemplate = this.FromTemplate;
            c.MoveMax = this.MoveMax;
            c.MoveMin = this.MoveMin;
        }

        /// <summary>
        /// Direction captured at the first registration with a non-zero MoveDirection; ResetMove
        /// restores it after bounces have flipped it.
        /// </summary>
        Vector2 startMove;
        public void ResetMove()
        {
            MoveDirection = startMove;
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(owner is T2DSceneObject))
                return false;

            _sceneObject = owner as T2DSceneObject;
            if (startMove == Vector2.Zero)
                startMove = MoveDirection;
            
                // Objects with FromTemplate set get no tick callback, so ProcessTick never runs
                // for them.
                if (!FromTemplate)
                {
                    ProcessList.Instance.AddTickCallback(Owner, this);
                }
            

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
