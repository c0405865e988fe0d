// Stands in for Torque X 2D (GarageGames.Torque.T2D): scene objects, the scene graph and camera, sprites, tiles,
// particle effects, collision and physics. They hold what is set on them; nothing is drawn, moved or collided.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Materials;
using GarageGames.Torque.Util;

namespace GarageGames.Torque.T2D
{
	public delegate void T2DResolveCollisionDelegate(T2DSceneObject ourObject, T2DSceneObject theirObject, ref T2DCollisionInfo info);

	public delegate void T2DOnCollisionDelegate(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial);

	public delegate void OnEffectStopDelegate(T2DParticleEffect effect);

	public struct T2DCollisionInfo
	{
		public Vector2 Normal;
		public Vector2 Position;
	}

	public class T2DCollisionMaterial
	{
	}

	public class T2DCollisionComponent : TorqueComponent
	{
		public T2DOnCollisionDelegate OnCollision { get; set; }

		public override void CopyTo(TorqueComponent obj)
		{
			base.CopyTo(obj);
			((T2DCollisionComponent)obj).OnCollision = OnCollision;
		}
	}

	public class T2DPhysicsComponent : TorqueComponent
	{
		Vector2 velocity;

		public Vector2 Velocity { get { return velocity; } set { velocity = value; } }
		public float VelocityX { get { return velocity.X; } set { velocity.X = value; } }
		public float VelocityY { get { return velocity.Y; } set { velocity.Y = value; } }
		public float AngularVelocity { get; set; }

		public override void CopyTo(TorqueComponent obj)
		{
			base.CopyTo(obj);
			T2DPhysicsComponent physics = (T2DPhysicsComponent)obj;
			physics.Velocity = Velocity;
			physics.AngularVelocity = AngularVelocity;
		}
	}

	public class T2DSceneObject : TorqueObject
	{
		public T2DSceneObject()
		{
			Visible = true;
			VisibilityLevel = 1f;
			CollisionsEnabled = true;
		}

		public T2DCollisionComponent Collision { get { return Components.FindComponent<T2DCollisionComponent>(); } }
		public T2DPhysicsComponent Physics { get { return Components.FindComponent<T2DPhysicsComponent>(); } }
		public T2DSceneGraph SceneGraph { get; internal set; }
		public Vector2 Position { get; set; }
		public Vector2 Size { get; set; }
		public float Rotation { get; set; }
		public bool Visible { get; set; }
		public float VisibilityLevel { get; set; }
		public int Layer { get; set; }
		public bool CollisionsEnabled { get; set; }
		public T2DSceneObject MountedTo { get; private set; }
		public bool IsMounted { get { return MountedTo != null; } }
		public bool TrackMountRotation { get; set; }

		/// <summary>
		/// Both Mount overloads only record the mountee. The link point, offset, rotation and
		/// ownership are ignored, and the object is never moved with the mountee. Torque X, by
		/// contrast, keeps a mounted object at its link point as the mountee moves.
		/// </summary>
		public void Mount(T2DSceneObject mountee, string linkPoint, bool ownedByMountee)
		{
			MountedTo = mountee;
		}

		public void Mount(T2DSceneObject mountee, string linkPoint, Vector2 mountOffset, float mountRotation, bool ownedByMountee)
		{
			MountedTo = mountee;
		}

		public void Dismount()
		{
			MountedTo = null;
		}
	}

	public class T2DSceneGraph : TorqueObject
	{
		internal List<T2DSceneObject> Objects = new List<T2DSceneObject>();

		public T2DSceneCamera Camera { get; set; }

		public void AddObject(T2DSceneObject obj)
		{
			if (!Objects.Contains(obj))
			{
				Objects.Add(obj);
			}
			obj.SceneGraph = this;
		}

		public void RemoveObject(T2DSceneObject obj)
		{
			Objects.Remove(obj);
		}
	}

	public class T2DSceneCamera : T2DSceneObject
	{
		public Vector2 Extent { get; set; }

		// Not animated: the camera takes the rotation at once.
		public void AnimateRotation(float rotation, float time, InterpolationMode mode)
		{
			Rotation = rotation;
		}
	}

	public class T2DStaticSprite : T2DSceneObject
	{
		public RenderMaterial Material { get; set; }
	}

	public class T2DAnimationData
	{
		public RenderMaterial Material { get; set; }
	}

	public class T2DAnimatedSprite : T2DSceneObject
	{
		public T2DAnimationData AnimationData { get; set; }

		public void PlayAnimation(T2DAnimationData animation)
		{
			AnimationData = animation;
		}
	}

	public class T2DScroller : T2DSceneObject
	{
		public float ScrollRateY { get; set; }
	}

	public class T2DTileType
	{
		public TorqueObjectType ObjectType { get; set; }
	}

	public class T2DTileObject : T2DSceneObject
	{
		public T2DTileType TileType { get; set; }
		public float Life { get; set; }
		public int TileProfile { get; set; }

		/// <summary>
		/// The layer is ignored and the tile's own Position comes back as set. In Torque X, the
		/// world position comes from the tile's place in the layer.
		/// </summary>
		public Vector2 GetWorldPosition(T2DTileLayer layer)
		{
			return Position;
		}
	}

	public class T2DTileLayer : T2DSceneObject
	{
		public T2DTileLayer()
		{
			AllTiles = new List<T2DTileObject>();
			TileTypes = new List<T2DTileType>();
		}

		public List<T2DTileObject> AllTiles { get; private set; }
		public List<T2DTileType> TileTypes { get; private set; }

		// No tile geometry is kept: no tile is found at any point.
		public T2DTileObject PickTile(Vector2 worldPosition)
		{
			return null;
		}
	}

	// Keys (time, value) in time order; the first key, at time 0, stays, and an index the field does not hold is
	// ignored.
	public class ParticleGraphField
	{
		List<Vector2> keys = new List<Vector2> { Vector2.Zero };

		public float PrimaryKey { get; set; }

		public int AddKey(float time, float value)
		{
			int index = keys.FindLastIndex(key => key.X <= time) + 1;
			keys.Insert(index, new Vector2(time, value));
			return index;
		}

		public void RemoveKey(int index)
		{
			if (index > 0 && index < keys.Count)
			{
				keys.RemoveAt(index);
			}
		}
	}

	public class T2DParticleEmitterData
	{
		public ParticleGraphField SpeedBase { get; } = new ParticleGraphField();
		public ParticleGraphField EmissionArcBase { get; } = new ParticleGraphField();
		public ParticleGraphField ParticleLifeBase { get; } = new ParticleGraphField();
		public ParticleGraphField SizeXBase { get; } = new ParticleGraphField();
		public ParticleGraphField SizeYBase { get; } = new ParticleGraphField();
		public ParticleGraphField SizeXLife { get; } = new ParticleGraphField();
		public ParticleGraphField SizeYLife { get; } = new ParticleGraphField();
		public ParticleGraphField RedChannelLife { get; } = new ParticleGraphField();
		public ParticleGraphField GreenChannelLife { get; } = new ParticleGraphField();
	}

	public class T2DParticleEffectData
	{
		public List<T2DParticleEmitterData> EmitterDataList { get; } = new List<T2DParticleEmitterData>();
	}

	public class T2DParticleEffect : T2DSceneObject
	{
		public T2DParticleEffectData CurrentEffectData { get; } = new T2DParticleEffectData();
		public OnEffectStopDelegate OnEffectStop { get; set; }

		/// <summary>
		/// Both effect calls are empty, so no particles are emitted. This stub never calls
		/// OnEffectStop, whereas Torque X calls it when an effect stops.
		/// </summary>
		public void PlayEffect(bool resetParticles)
		{
		}

		public void StopEffect(bool waitForParticles)
		{
		}
	}
}
