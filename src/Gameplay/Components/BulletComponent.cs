using System.Collections.Generic;
using System.Linq;
using BreakLimit.Gameplay.Classes;
using GarageGames.Torque.Core;
using GarageGames.Torque.Materials;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Util;
using GarageGames.Torque.XNA;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class BulletComponent : TorqueComponent, ITickObject
    {
        private List<ProjectileArray> _bulletTypes;

        public List<ProjectileArray> TBulletTypes { get; set; }

        [XmlIgnore]
        public List<ProjectileArray> BulletTypes { get { return _bulletTypes; } }

        public T2DSceneObject SceneObject { get { return Owner as T2DSceneObject; } }

        #region ITickObject Members

        /// <summary>
        /// This interface member is called by the engine to process object movement. Move objects are filled with input or AI state info before being passed to this method (Not implemented in most code samples).
        /// </summary>
        /// <param name="move">The Move object for this tick.</param>
        /// <param name="dt">The tick time delta (consistent within the context of a sim tick).</param>
        public virtual void ProcessTick(Move move, float dt)
        {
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
            ((BulletComponent)obj).TBulletTypes = TBulletTypes;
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

            _bulletTypes = new List<ProjectileArray>();
            foreach (ProjectileArray pArray in TBulletTypes)
            {
                ProjectileArray pt = new ProjectileArray(pArray.Projectile, pArray.Size, pArray.Damage, pArray.Speed);
                pt.Initialize();
                _bulletTypes.Add(pt);
            }

            return true;
        }

        /// <summary>
        /// Called when this component is unregistered from an object.
        /// You must override this to unbind from bindings and other callbacks.
        /// </summary>
        protected override void _OnUnregister()
        {
            foreach (ProjectileArray pArray in BulletTypes)
            {
                pArray.Delete();
            }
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
