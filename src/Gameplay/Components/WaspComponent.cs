/*
 * Drives an enemy that deals damage on contact, chases the player's ship, and awards points when
 * it or a tile it hits is destroyed. ProcessTick steers it toward the ship once it is within 100
 * units, re-aiming after at least 0.2 seconds. DoCollide damages whatever it touches and, on tile
 * layers, wears down the struck tile and can destroy it. DoDamage lowers Life and, at zero or
 * below, plays effects, scores, then either deletes the object or hides it as a template.
 * _OnRegister scales starting life once, and CopyTo carries the scaled MaxLife to copies.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GameUtil;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Components
{
	[TorqueXmlSchemaType]
	public class WaspComponent : DamageableComponent
	{
		public float Damage { get; set; }
		public float Life { get; set; }
		/// <summary>
		/// Zero means life has not been scaled yet; _OnRegister fills it once.
		/// </summary>
		float MaxLife;

		public int Points { get; set; }

		public string SoundEffect { get; set; }

		public string HitEffect { get; set; }
		public SpawnType Explosion { get; set; }

		public T2DAnimationData moveDown { get; set; }
		public T2DAnimationData moveUp { get; set; }

		T2DPhysicsComponent myPhys;
		T2DAnimatedSprite sprite;

		public override bool IsAlive()
		{
			return Life > 0;
		}

		/// <summary>
		/// Also zeroes delay, so a restored wasp waits 0.2 seconds before steering.
		/// </summary>
		public override void Restore()
		{
			Life = MaxLife;
			delay = 0;
		}
		public override void DoDamage(float damage, Vector2 direction)
		{
			Life -= damage;
			if (Life > 0)
			{
				if (HitEffect != null)
				{
					GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("BreakLimit", HitEffect);
				}
			}
			else
			{
				// Both flags are set on death, so this guard keeps a second hit on a dead wasp
				// from scoring or playing effects again.
				if (!SceneObject.MarkForTemplate && !base.Owner.MarkForDelete)
				{
					if (SoundEffect != null)
					{
						GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("BreakLimit", SoundEffect);
					}
					if (Explosion != SpawnType.None)
					{
						BGResponses.PlayEffect(Explosion, SceneObject.Position);
					}
					// Converts the world offset from the ship's camera holder into screen pixels
					// (times 10), rotated to match the camera, to place the score popup.
					Vector2 location = (SceneObject.Position - GameObjects.CurrentGame.Ship.cameraHold.Position) * 10;
					location = Helper.RotateVector(location, GameObjects.CurrentGame.Ship.Camera.Rotation);
					// Points scale with ship thrust over 10: 100 points at thrust 15 give 150.
					// With HidePoints on, the same amount is added straight to the score without a
					// popup.
					if (!GameObjects.GameOptions.HidePoints)
						Game.EventManager.AddScore(1, Helper.ScreenCenter + location, new Vector2(1200, 80), (int)(Points * (GameObjects.CurrentGame.Ship.Thrust / 10f)));
					else
						GameObjects.CurrentGame.CurrentScore.Score += (int)(Points * (GameObjects.CurrentGame.Ship.Thrust / 10f));
					// Spawn comes from the base class: with no spawn type the object is deleted;
					// otherwise it is hidden and marked as a template instead of being removed.
					if (Spawn == SpawnType.None)
					{
						base.Owner.MarkForDelete = true;
					}
					else
					{
						SceneObject.Visible = false;
						SceneObject.MarkForTemplate = true;
					}
				}
			}
		}

		/// <summary>
		/// Installed as the Collide handler in _OnRegister.
		/// </summary>
		public void DoCollide(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
		{
			WaspComponent wasp = theirObject.Components.FindComponent<WaspComponent>();
			// Wasps never damage each other.
			if (wasp != null)
				return;
			DamageableComponent damageable = theirObject.Components.FindComponent<DamageableComponent>();

			Vector2 direction = info.Normal;
			if (ourObject.Physics != null)
			{
				// Vector2 multiplication is per component, so the normal is scaled separately on X
				// and Y by the wasp's velocity.
				direction *= ourObject.Physics.Velocity;
			}

			//special case for the player movement
			if (theirObject == GameObjects.CurrentGame.Ship.ship)
			{
				// The ship's scene object is damaged through the game's Ship component instead of
				// any DamageableComponent found on it.
				damageable = GameObjects.CurrentGame.Ship;
			}

			if (damageable != null)
			{
				damageable.DoDamage(Damage, direction);
			}

			#region TileLayer Collision
			if (theirObject is T2DTileLayer)
			{
				T2DTileLayer layer = theirObject as T2DTileLayer;
				// Steps back along the normal to a point inside the struck tile; for a rotated
				// layer that point is rotated about the layer's position before picking.
				Vector2 position = info.Position - info.Normal;
				if (layer.Rotation != 0)
				{
					position = Helper.RotateVector(position - layer.Position, layer.Rotation) + layer.Position;
				}

				T2DTileObject tile = layer.PickTile(position);
				if (tile == null)
					return;

				tile.Life -= Damage;

				TileProfile profile = layer.Components.FindComponent<BackgroundComponent>().TileProfiles[tile.TileProfile];

				//special case, play random "breaking" sound effects
				GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("BreakLimit", BreakLimit.Gameplay.Classes.Tables.soundEffects[profile.SoundString]);
				if (tile.Life <= 0)
				{
					// The popup uses the camera position and steps two normals back, unlike the
					// cameraHold offset in DoDamage.
					Vector2 location = (info.Position - info.Normal * 2 - GameObjects.CurrentGame.Ship.Camera.Position) * 10;
					location = Helper.RotateVector(location, GameObjects.CurrentGame.Ship.Camera.Rotation);
					if (!GameObjects.GameOptions.HidePoints)
						Game.EventManager.AddScore(1, Helper.ScreenCenter + location, new Vector2(1200, 80), (int)(profile.Points * (GameObjects.CurrentGame.Ship.Thrust / 10f)));
					else
						GameObjects.CurrentGame.CurrentScore.Score += (int)(profile.Points * (GameObjects.CurrentGame.Ship.Thrust / 10f));
					// A destroyed tile is swapped to the blank tile type rather than removed.
					tile.TileType = layer.TileTypes[BGResponses.BlankTypeID];
				}

				if (profile.Collide != null)
				{
					// These statics are set just before the tile profile's own Collide handler
					// runs.
					BGResponses.ParentLayer = layer;
					BGResponses.Profile = profile;
					profile.Collide(tile, ourObject, info, ref resolve, ref physicsMaterial);
				}
			}
			#endregion
			// Above the 0.2 threshold, so the next tick re-aims at the ship right after a
			// collision.
			delay = .51f;
		}

		public T2DSceneObject SceneObject
		{
			get
			{
				return (base.Owner as T2DSceneObject);
			}
		}

		float delay;

		/// <summary>
		/// Does nothing while the wasp is a hidden template. Example with thrust 20: a ship below
		/// the wasp sets VelocityY to 75 - 20 = 55 and plays moveDown; a ship above gives -30 - 20
		/// = -50 with moveUp. Horizontal speed is always 30 toward the ship.
		/// </summary>
		public override void ProcessTick(Move move, float dt)
		{
			if (!((base.Owner as T2DSceneObject).MarkForTemplate))
			{
				if (GameObjects.CurrentGame.Ship != null)
					SceneObject.Rotation = GameObjects.CurrentGame.Ship.Camera.Rotation;

				if (delay >= .2f && GameObjects.CurrentGame.Ship != null && Vector2.Distance(GameObjects.CurrentGame.Ship.ship.Position, SceneObject.Position) <= 100)
				{
					delay = 0;
					float thrust = GameObjects.CurrentGame.Ship.Thrust;
					if (GameObjects.CurrentGame.Ship.ship.Position.X < SceneObject.Position.X)
					{
						myPhys.VelocityX = -30;
					}
					else
					{
						myPhys.VelocityX = 30;
					}

					if (GameObjects.CurrentGame.Ship.ship.Position.Y < SceneObject.Position.Y)
					{
						myPhys.VelocityY = -30 - thrust;
						if (sprite.AnimationData != moveUp)
						{
							sprite.PlayAnimation(moveUp);
						}
					}
					else
					{
						myPhys.VelocityY = 75 - thrust;
						if (sprite.AnimationData != moveDown)
						{
							sprite.PlayAnimation(moveDown);
						}
					}
				}
				delay += dt;
			}
		}

		public override void InterpolateTick(float k)
		{
		}

		public override void CopyTo(TorqueComponent obj)
		{
			base.CopyTo(obj);
			WaspComponent wc = (WaspComponent)obj;
			wc.Points = Points;
			wc.Damage = Damage;
			wc.Life = Life;
			wc.MaxLife = MaxLife;
			wc.SoundEffect = SoundEffect;
			wc.HitEffect = HitEffect;
			wc.Explosion = Explosion;
			wc.moveUp = moveUp;
			wc.moveDown = moveDown;
		}

		/// <summary>
		/// Registration fails for owners that are not T2DSceneObjects.
		/// </summary>
		protected override bool _OnRegister(TorqueObject owner)
		{
			if (!base._OnRegister(owner) || !(owner is T2DSceneObject))
				return false;

			Collide = DoCollide;
			// Example: Life 4 with LifeMult 1.5 gives MaxLife and Life 6. Copies receive MaxLife
			// through CopyTo, so they are not scaled again.
			if (MaxLife == 0)
			{
				MaxLife = Life*BGResponses.LifeMult;
				Life = MaxLife;
			}
			if (GameObjects.CurrentGame != null)
				StartUp = GameObjects.CurrentGame.Played;
			else
				StartUp = default(TimeSpan);
			myPhys = SceneObject.Physics;
			return true;
		}

		protected override void _OnUnregister()
		{
			base._OnUnregister();
		}

		protected override void _RegisterInterfaces(TorqueObject owner)
		{
			base._RegisterInterfaces(owner);
			// Holds the owner as an animated sprite for ProcessTick's animation switches.
			sprite = SceneObject as T2DAnimatedSprite;
		}
	}
}
