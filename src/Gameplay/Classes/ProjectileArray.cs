/*
 * Keeps a fixed pool of cloned projectile objects for one shot type and handles what happens when
 * one of them hits something. Initialize builds the pool and records the starting Damage and
 * Speed, which Reset later restores. NextShot hands out pooled objects in rotation. DoDamage is
 * wired as each clone's collision handler: it damages the target and retires the projectile, and
 * on tile layers it also wears down the tile, awards score and runs the tile's collision response.
 * Delete marks the registered clones for deletion and drops the pool.
 */
using System.Collections.Generic;
using BreakLimit.Gameplay.Components;
using BreakLimit.Globals;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;

namespace BreakLimit.Gameplay.Classes
{
  public class ProjectileArray
  {
    /// <summary>
    /// Base damage and speed captured by Initialize; Reset copies them back over the public
    /// properties after upgrades have scaled those.
    /// </summary>
    private float damage;
    private float speed;
    /// <summary>
    /// Pooled clones in rotation order; index 0 is the next one NextShot hands out. Null until
    /// Initialize and again after Delete.
    /// </summary>
    private List<T2DSceneObject> projectiles;

    public T2DSceneObject Projectile { get; set; }

    public int Size { get; set; }

    public float Damage { get; set; }

    public float Speed { get; set; }

    public void DoDamage(T2DSceneObject ourObject, T2DSceneObject theirObject,
        T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve,
        ref T2DCollisionMaterial physicsMaterial)
    {
      // Only hits by the laser's shared projectile template report their strike point to Laser.
      if (this.Projectile == Laser.LaserProjectile)
        Laser.SetStrike(info.Position);

      // Damage any ship if there is one
      DamageableComponent hit = theirObject.Components.FindComponent<DamageableComponent>();

      // The direction passed to the target is the contact normal, scaled component-wise by the
      // projectile's velocity when it has physics.
      Vector2 damageDirection = info.Normal;

      if (ourObject.Physics != null)
        damageDirection *= ourObject.Physics.Velocity;

      if (hit != null)
        hit.DoDamage(Damage, damageDirection);

      // Hide the projectile and mark it for when it can respawn safely later.
      ourObject.CollisionsEnabled = false;
      ourObject.Components.FindComponent<T2DPhysicsComponent>().Velocity = Vector2.Zero;

      // Particle-effect projectiles are stopped and then removed by a ProjectileKillEvent after
      // 0.5 seconds. Other projectiles are hidden and taken out of the process list and scene
      // graph at once. Either way MarkForTemplate flags them for reuse.
      if (ourObject is T2DParticleEffect)
      {
        (ourObject as T2DParticleEffect).StopEffect(true);
        ourObject.MarkForTemplate = true;
        ProjectileKillEvent pke = new ProjectileKillEvent(0.5f, ourObject);
        Game.EventManager.Add(pke);
      }
      else
      {
        ourObject.Visible = false;
        ourObject.MarkForTemplate = true;
        ProcessList.Instance.RemoveObject(ourObject);
        ourObject.SceneGraph.RemoveObject(ourObject);
      }

      // Damage the Background if it is hit
      if (theirObject is T2DTileLayer)
      {
        T2DTileLayer layer = theirObject as T2DTileLayer;

        // Stepping back along the normal from the contact point aims the pick inside the struck
        // tile. On a rotated layer the point is first rotated about the layer's position.
        Vector2 collisionPoint = info.Position - info.Normal;

        if (layer.Rotation != 0)
        {
          collisionPoint = collisionPoint - layer.Position;
          collisionPoint = Helper.RotateVector(collisionPoint, layer.Rotation);
          collisionPoint = collisionPoint + layer.Position;
        }

        T2DTileObject hitObject = layer.PickTile(collisionPoint);

        if (hitObject == null)
          return;

        hitObject.Life -= Damage;

        TileProfile profile =
            layer.Components.FindComponent<BackgroundComponent>().TileProfiles[hitObject.TileProfile];

        SoundManager.Instance.PlaySound("BreakLimit", Tables.soundEffects[profile.SoundString]);

        // Score is the profile's points times ship thrust over 10, truncated: 50 points at thrust
        // 20 gives 100. The popup position takes the hit's offset from the camera, scales it by
        // 10, rotates it by the camera rotation and adds it to the screen center. With points
        // hidden, the score is added directly instead.
        if (hitObject.Life <= 0)
        {
          Vector2 shipCenter = (info.Position - info.Normal * 2 -
                                GameObjects.CurrentGame.Ship.Camera.Position) * 10;
          shipCenter = Helper.RotateVector(shipCenter, GameObjects.CurrentGame.Ship.Camera.Rotation);

          if (!GameObjects.GameOptions.HidePoints)
            Game.EventManager.AddScore(1, Helper.ScreenCenter + shipCenter,
                                       new Vector2(1200, 80), (int) (profile.Points*(GameObjects.CurrentGame.Ship.Thrust/10f)));
          else
            GameObjects.CurrentGame.CurrentScore.Score += (int) (profile.Points *
                                           (GameObjects.CurrentGame.Ship.Thrust / 10f));
          // A destroyed tile becomes the blank tile type.
          hitObject.TileType = layer.TileTypes[BGResponses.BlankTypeID];
        }

        if (profile.Collide != null)
        {
          // The layer and profile are stored on BGResponses just before Collide runs, so they
          // describe this hit.
          BGResponses.ParentLayer = layer;
          BGResponses.Profile = profile;

          profile.Collide(hitObject, ourObject, info, ref resolve, ref physicsMaterial);
        }
      }
    }

    public ProjectileArray()
    {
    }

    public ProjectileArray(T2DSceneObject projectile, int size, float damage, float speed)
    {
      this.Projectile = projectile;
      this.Size = size;
      this.Damage = damage;
      this.Speed = speed;
    }

    /// <summary>
    /// Call this after Projectile, Size, Damage and Speed are set and before NextShot or Delete.
    /// Each clone is registered and given DoDamage as its collision handler. It is then removed
    /// from processing and the scene and flagged as a template, so it sits idle until fired.
    /// </summary>
    public void Initialize()
    {
      projectiles = new List<T2DSceneObject>(Size);

      for (int i = 0; i < this.Size; i++)
      {
        projectiles.Add(this.Projectile.Clone() as T2DSceneObject);
        projectiles[i].Folder = this.Projectile.Folder;
        projectiles[i].CollisionsEnabled = false;
        projectiles[i].Components.FindComponent<T2DCollisionComponent>().OnCollision = DoDamage;
        TorqueObjectDatabase.Instance.Register(projectiles[i]);
        ProcessList.Instance.RemoveObject(projectiles[i]);
        projectiles[i].IsTemplate = true;
        projectiles[i].SceneGraph.RemoveObject(projectiles[i]);
      }

      damage = Damage;
      speed = Speed;
    }

    public void Reset()
    {
      Damage = damage;
      Speed = speed;
    }

    public void Delete()
    {
      for (int i = 0; i < this.Size; i++)
        if (projectiles[i].IsRegistered)
          projectiles[i].MarkForDelete = true;
      projectiles.Clear();
      projectiles = null;
    }

    /// <summary>
    /// Takes the front clone, puts it back into the scene and tick processing, and moves it to the
    /// back. If all Size clones are in flight, the oldest is reused. Particle effects also get an
    /// animation callback and start playing.
    /// </summary>
    public T2DSceneObject NextShot()
    {
      T2DSceneObject obj = projectiles[0];

      obj.CollisionsEnabled = true;
      obj.Visible = true;
      obj.IsTemplate = false;
      obj.SceneGraph.AddObject(obj);
      ProcessList.Instance.AddTickCallbackFull(obj);

      if (obj is T2DParticleEffect)
      {
        ProcessList.Instance.AddAnimationCallback(obj);
        (obj as T2DParticleEffect).PlayEffect(false);
      }

      projectiles.Remove(obj);
      projectiles.Add(obj);

      return obj;
    }
  }
}
