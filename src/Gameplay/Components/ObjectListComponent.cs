/*
 * Keeps preallocated pools of scene objects for a Torque X scene object and hands out the next
 * object from the pool that matches a spawn type. On registration it builds one working pool per
 * entry in TObjectPools, from that entry's template object and size, and initializes it. Those
 * working pools are deleted on unregistration. GetFromType maps each SpawnType to a fixed index,
 * so TObjectPools must list its pools in that order.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;

namespace BreakLimit.Gameplay.Components
{
	[TorqueXmlSchemaType]
	public class ObjectListComponent :
		TorqueComponent, ITickObject
	{
		/// <summary>
		/// List of SceneObject arrays.
		/// </summary>
		List<T2DSceneObjectArray> ObjectPools;

		/// <summary>
		/// The scene object
		/// </summary>
		public T2DSceneObject SceneObject { get { return Owner as T2DSceneObject; } }

		/// <summary>
		/// These configured pool descriptions are read only at registration for their Object and
		/// Size; the working pools live in ObjectPools.
		/// </summary>
		public List<T2DSceneObjectArray> TObjectPools { get; set; }

		public T2DSceneObject GetFromType(SpawnType type)
		{
			T2DSceneObject target = null;
			// Indices 0 to 10 follow the cases below, and any other type returns null; if the list
			// has fewer entries than a case needs, the indexer throws.
			switch (type) {
				case (SpawnType.Asteroid88):
					target = this.ObjectPools[0].NextObject();
					break;
				case (SpawnType.Asteroid44):
					target = this.ObjectPools[1].NextObject();
					break;
				case (SpawnType.Asteroid22):
					target = this.ObjectPools[2].NextObject();
					break;
				case (SpawnType.Asteroid11):
					target = this.ObjectPools[3].NextObject();
					break;
				case (SpawnType.Collect):
					target = this.ObjectPools[4].NextObject();
					break;
				case (SpawnType.BlockBoom):
					target = this.ObjectPools[5].NextObject();
					break;
				case (SpawnType.Asteroid88Boom):
					target = this.ObjectPools[6].NextObject();
					break;
				case (SpawnType.Asteroid44Boom):
					target = this.ObjectPools[7].NextObject();
					break;
				case (SpawnType.Asteroid22Boom):
					target = this.ObjectPools[8].NextObject();
					break;
				case (SpawnType.Asteroid11Boom):
					target = this.ObjectPools[9].NextObject();
					break;
				case (SpawnType.Wasp):
					target = this.ObjectPools[10].NextObject();
					break;
				default:
					break;
			}

			return target;
		}

		#region ITickObject Members

		public virtual void ProcessTick(Move move, float dt)
		{
		}

		public virtual void InterpolateTick(float k)
		{
		}

		#endregion

		/// <summary>
		/// Copies this <see cref="ObjectListComponent"/> to the specified object.
		/// </summary>
		/// <param name="obj">The object copy to.</param>
		public override void CopyTo(TorqueComponent obj)
		{
			base.CopyTo(obj);
		}

		protected override bool _OnRegister(TorqueObject owner)
		{
			// Registration fails before any pool is built unless the owner is a T2DSceneObject.
			if (!base._OnRegister(owner) || !(owner is T2DSceneObject))
				return false;

			ObjectPools = new List<T2DSceneObjectArray>();
			T2DSceneObjectArray temp;
			// For Each Object, add it to the list
			foreach (T2DSceneObjectArray io in TObjectPools) {
				// Each working pool is a new array built from the configured entry, so the entries
				// in TObjectPools are not initialized here.
				temp = new T2DSceneObjectArray(io.Object, io.Size);
				temp.Initialize();
				ObjectPools.Add(temp);
			}

			return true;
		}

		protected override void _OnUnregister()
		{
			// Each pool is deleted and its slot cleared before the list is dropped and the base
			// unregister runs.
			for (int i = 0; i < this.ObjectPools.Count; i++) {
				this.ObjectPools[i].Delete();
				this.ObjectPools[i] = null;
			}
			this.ObjectPools = null;
			base._OnUnregister();
		}

		protected override void _RegisterInterfaces(TorqueObject owner)
		{
			base._RegisterInterfaces(owner);
		}
	}
}
