using BreakLimit.Gameplay.Classes;
using BreakLimit.Globals;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class WeaponPickupComponent : TorqueComponent, ITickObject
    {
        public Weapon PassWeapon { get; set; }
        
        public bool FromTemplate { get; set; }

        public T2DSceneObject Target { get; set; }
        
        public T2DSceneObject SceneObject { get { return Owner as T2DSceneObject; } }

        private int steps = 0;

        private T2DPhysicsComponent myPhys;
        private T2DSceneObject myTarget;
        private T2DSceneObject _sceneObject;

        #region ITickObject Members

        /// <summary>
        /// This interface member is called by the engine to process object movement. Move objects are filled with input or AI state info before being passed to this method (Not implemented in most code samples).
        /// </summary>
        /// <param name="move">The Move object for this tick.</param>
        /// <param name="dt">The tick time delta (consistent within the context of a sim tick).</param>
        public virtual void ProcessTick(Move move, float dt)
        {
            if (!((T2DSceneObject) Owner).IsTemplate&&!GameObjects.Paused)
            {
                if (steps < 20)
                {
                    _sceneObject.Size += new Vector2(0.05f, 0.05f);
                    steps ++;
                }
                else
                    if (steps < 40)
                    {
                        _sceneObject.Size -= new Vector2(0.05f, 0.05f);
                        steps++;
                    }
                    else
                        steps = 0;

                if (GameObjects.CurrentGame.Ship != null && Vector2.Distance(GameObjects.CurrentGame.Ship.ship.Position, _sceneObject.Position) <= 20)
                {
                    if (GameObjects.CurrentGame.Ship.ship.Position.X < _sceneObject.Position.X)
                        myPhys.VelocityX = -5;
                    else
                        myPhys.VelocityX = 5;
                    if (GameObjects.CurrentGame.Ship.ship.Position.Y < _sceneObject.Position.Y)
                        myPhys.VelocityY = -5;
                    else
                        myPhys.VelocityY = 5;
                }

                myTarget.Rotation += 2;
            }
        }

        /// <summary>
        /// This interface member is called by the engine to interpolate a tick.
        /// </summary>
        /// <param name="k">The interpolation position (0.0 <= k < 1.0).</param>
        public virtual void InterpolateTick(float k)
        {
        }

        #endregion

        /// <summary>
        /// Copies the properties of this component to another object.
        /// </summary>
        /// <param name="obj">Target to receive this component's properties.</param>
        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            var wpc = (WeaponPickupComponent)obj;

            wpc.PassWeapon = PassWeapon;
            wpc.FromTemplate = FromTemplate;
            wpc.Target = Target;
        }

        public void InheritWeapon(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            if (theirObject == GameObjects.CurrentGame.Ship.ship)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "pickup");
                Vector2 blewLoc = (info.Position - info.Normal*2 - GameObjects.CurrentGame.Ship.cameraHold.Position)*10;
                blewLoc = Helper.RotateVector(blewLoc, GameObjects.CurrentGame.Ship.Camera.Rotation);
                WeaponPickupEvent mmove = new WeaponPickupEvent(1, Helper.ScreenCenter + blewLoc, 
                    new Vector2(25, Helper.ScreenHeight - 80), PassWeapon);
                Game.EventManager.Add(mmove);
                _sceneObject.MarkForDelete = true;
            }
        }

        /// <summary>
        /// Called when this component is attached to an object.
        /// You must override this to use bindings and other callbacks from your object.
        /// </summary>
        /// <returns>
        /// False if the component should be unregistered from the object (return false in case of error).
        /// </returns>
        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner)) return false;

            if (!(owner is T2DSceneObject))
            {
                return false;
            }

            T2DCollisionComponent myComp =
                ((T2DSceneObject)Owner).Components.FindComponent<T2DCollisionComponent>();
            myPhys = ((T2DSceneObject) Owner).Components.FindComponent<T2DPhysicsComponent>();
            _sceneObject = Owner as T2DSceneObject;
            myComp.OnCollision += InheritWeapon;

            myTarget = Target.Clone() as T2DSceneObject;
            myTarget.Folder = SceneObject.Folder;
            TorqueObjectDatabase.Instance.Register(myTarget);
            myTarget.Mount(SceneObject, "", true);
            myTarget.TrackMountRotation = false;

            if (! FromTemplate)
                ProcessList.Instance.AddTickCallback(Owner, this);

            return true;
        }

        /// <summary>
        /// Called when this component is unregistered from an object.
        /// You must override this to unbind from bindings and other callbacks.
        /// </summary>
        protected override void _OnUnregister()
        {
            base._OnUnregister();
        }

        /// <summary>
        /// Registers owner object for processing and/or event callbacks.
        /// </summary>
        /// <param name="owner">Object to register.</param>
        protected override void _RegisterInterfaces(TorqueObject owner)
        {
            base._RegisterInterfaces(owner);
        }
    }
}
