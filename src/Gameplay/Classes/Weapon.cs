/*
 * Describes one player weapon and fires it by pulling shots from the ship's ProjectileArray pools.
 * Type selects the pool: Standard and Spread3 use BulletTypes[0], Beam uses [1] and Spread5 uses
 * [2]. Inherit merges a picked-up weapon into this one, then InitialRank resets that pool's stats
 * and reapplies a 5% boost per rank step. InitialRank also posts a WeaponPowerEvent with the
 * totals and rebuilds the label that Draw renders beside the icon. Fire dispatches on Type and
 * switches Laser.Active on only for Beam.
 */
using System.Xml.Serialization;
using BreakLimit.Gameplay.Components;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BreakLimit.Gameplay.Classes
{
  [TorqueXmlSchemaType]
  public class Weapon
  {
    /// <summary>
    /// Label text built by Set; it is null until Set runs, and Draw reads it.
    /// </summary>
    [XmlIgnore]
    private NTStringBuilder text;

    public float RateOfFire { get; set; }

    public string WeaponName { get; set; }

    public int Rank { get; set; }

    public bool Active { get; set; }

    public int IconIndex { get; set; }

    public WeaponType Type { get; set; }

    public Weapon(string name, float rate, int index)
    {
      WeaponName = name;
      RateOfFire = rate;
      Active = true;
      Rank = 1;
      IconIndex = index;
    }

    /// <summary>
    /// A weapon named PowerUp only adds its rank. Any other weapon replaces the name, fire rate,
    /// icon, type and active flag, while the ranks still add: rank 2 inheriting rank 1 gives rank
    /// 3.
    /// </summary>
    public void Inherit(Weapon weapon)
    {
      if (weapon.WeaponName == "PowerUp")
          Rank += weapon.Rank;
      else
      {
        Active = weapon.Active;
        Rank += weapon.Rank;
        WeaponName = weapon.WeaponName;
        RateOfFire = weapon.RateOfFire;
        IconIndex = weapon.IconIndex;
        Type = weapon.Type;
      }

      InitialRank();
    }

    public void InitialRank()
    {
      // Stays null for any Type not listed, which skips the stat boost and event but still
      // rebuilds the label.
      ProjectileArray projType = null;

      switch (Type)
      {
        case WeaponType.Standard:
          projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets.BulletTypes[0];
          break;
        case WeaponType.Spread3:
          projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets.BulletTypes[0];
          break;
        case WeaponType.Beam:
          projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets.BulletTypes[1];
          break;
        case WeaponType.Spread5:
          projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets.BulletTypes[2];
          break;
      }

      if (projType != null)
      {
        // Reset restores the pool's base stats first, so boosts from earlier calls do not
        // compound.
        projType.Reset();

        int dm = 0;
        int ds = 0;

        // Odd steps raise damage by 5% and even steps raise speed by 5%, compounding. Rank 4 runs
        // steps 1 to 3: damage ×1.1025 and speed ×1.05, and the message reads Damage +10%, Speed
        // +5%.
        for (int i = 1; i < Rank; i++)
        {
          if (i % 2 == 1)
          {
            projType.Damage *= 1.05f;
            dm += 5;
          }
          else
          {
            projType.Speed *= 1.05f;
            ds += 5;
          }
        }

        // The event's start and end points sit 100 pixels above the screen bottom, moving from x
        // -200 to x 50.
        WeaponPowerEvent wpe = new WeaponPowerEvent(2,
          new Vector2(-200, Helper.ScreenHeight - 100),
          new Vector2(50, Helper.ScreenHeight - 100),
          "Damage +" + dm + "%, " + "Speed +" + ds + "%");
        Game.EventManager.Add(wpe);
      }
      Set();
    }

    /// <summary>
    /// Copies the serialized properties only; the copy's label stays null until Set is called on
    /// it.
    /// </summary>
    public Weapon Clone()
    {
      return new Weapon
      {
        Rank = Rank,
        Active = Active,
        IconIndex = IconIndex,
        RateOfFire = RateOfFire,
        Type = Type,
        WeaponName = WeaponName
      };
    }

    public Weapon()
    {
    }

    /// <summary>
    /// Returns true when the weapon is active and fired. An inactive weapon fires nothing, sets
    /// IconIndex to -1 so Draw skips it, and returns false.
    /// </summary>
    public bool Fire(T2DSceneObject shooter, float thrust, Vector2 fireDir)
    {
      if (Active)
      {
        switch (Type)
        {
          case WeaponType.Standard:
            Laser.Active = false;
            DefaultShot(shooter, thrust, fireDir);
            break;
          case WeaponType.Spread5:
            Laser.Active = false;
            PlasmaShot(shooter, thrust, fireDir);
            break;
          case WeaponType.Spread3:
            Laser.Active = false;
            TriShot(shooter, thrust, fireDir);
            break;
          case WeaponType.Beam:
            Laser.Active = true;
            LaserShot(shooter, thrust, fireDir);
            break;
        }

        return true;
      }
      else
      {
        IconIndex = -1;
        return false;
      }
    }

    private void PlasmaShot(T2DSceneObject shooter, float thrust, Vector2 fireDir)
    {
      SoundManager.Instance.PlaySound("BreakLimit", "plasma_fire");
      ProjectileArray projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets
        .BulletTypes[2];

      T2DSceneObject bullet = projType.NextShot();
      // Plasma bullets grow with rank: at rank 4 the size is 3 by 5.5.
      bullet.Size = new Vector2(2 + Rank * .25f, 4.5f + Rank * .25f);
      bullet.Position = shooter.Position;
      T2DPhysicsComponent bPhysics = bullet.Components.FindComponent<T2DPhysicsComponent>();

      bullet.Rotation = Helper.AngleFromVector(fireDir);

      // Velocity is the fire direction scaled by the pool's speed, with the shooter's thrust added
      // on the Y axis only; the other shot methods use the same rule.
      bPhysics.VelocityY = thrust + fireDir.Y*projType.Speed;
      bPhysics.VelocityX = fireDir.X*projType.Speed;
    }

    private void DefaultShot(T2DSceneObject shooter, float thrust, Vector2 fireDir)
    {
      SoundManager.Instance.PlaySound("BreakLimit", "default_fire");
      ProjectileArray projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets
        .BulletTypes[0];

      T2DSceneObject bullet = projType.NextShot();
      bullet.Position = shooter.Position;
      T2DPhysicsComponent bPhysics = bullet.Components.FindComponent<T2DPhysicsComponent>();

      bullet.Rotation = Helper.AngleFromVector(fireDir);

      bPhysics.VelocityY = thrust + fireDir.Y*projType.Speed;
      bPhysics.VelocityX = fireDir.X*projType.Speed;
    }

    /// <summary>
    /// Plays no sound, unlike the other shot types.
    /// </summary>
    private void LaserShot(T2DSceneObject shooter, float thrust, Vector2 fireDir)
    {
      ProjectileArray projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets
        .BulletTypes[1];


      T2DSceneObject bullet = projType.NextShot();
      bullet.Position = shooter.Position;
      T2DPhysicsComponent bPhysics = bullet.Components.FindComponent<T2DPhysicsComponent>();

      bullet.Rotation = Helper.AngleFromVector(fireDir);

      bPhysics.VelocityY = thrust + fireDir.Y*projType.Speed;
      bPhysics.VelocityX = fireDir.X*projType.Speed;
    }

    private void TriShot(T2DSceneObject shooter, float thrust, Vector2 fireDir)
    {
      SoundManager.Instance.PlaySound("BreakLimit", "gat_fire");
      ProjectileArray projType = Game.Player.Components.FindComponent<ShipMovementComponent>().Bullets
        .BulletTypes[0];

      // Draws three shots from the same pool per call. The middle shot goes along the fire
      // direction. The side shots use that same velocity rotated by -3 and 3 through
      // Helper.RotateVector, with sprite rotations of 3 and -3 added to the ship's angle.
      T2DSceneObject midBullet = projType.NextShot();
      midBullet.Position = shooter.Position;
      float shipRotation = Helper.AngleFromVector(fireDir);
      Vector2 bulletDirection = new Vector2(fireDir.X*projType.Speed, thrust + fireDir.Y*projType.Speed);
      T2DPhysicsComponent bPhysics = midBullet.Components.FindComponent<T2DPhysicsComponent>();

      midBullet.Rotation = shipRotation;

      bPhysics.VelocityY = bulletDirection.Y;
      bPhysics.VelocityX = bulletDirection.X;

      T2DSceneObject leftBullet = projType.NextShot();
      leftBullet.Position = shooter.Position;
      leftBullet.Rotation = 3;
      T2DPhysicsComponent bPhysics1 = leftBullet.Components.FindComponent<T2DPhysicsComponent>();
      bulletDirection = Helper.RotateVector(bulletDirection, -3);

      leftBullet.Rotation += shipRotation;
      bPhysics1.VelocityY = bulletDirection.Y;
      bPhysics1.VelocityX = bulletDirection.X;

      T2DSceneObject rightBullet = projType.NextShot();
      rightBullet.Position = shooter.Position;
      rightBullet.Rotation = -3;
      T2DPhysicsComponent bPhysics2 = rightBullet.Components.FindComponent<T2DPhysicsComponent>();
      // The right bullet's velocity is recomputed from the unrotated vector, because
      // bulletDirection was already rotated for the left bullet.
      bulletDirection = Helper.RotateVector(
        new Vector2(fireDir.X*projType.Speed, thrust + fireDir.Y*projType.Speed), 3);

      rightBullet.Rotation += shipRotation;
      bPhysics2.VelocityY = bulletDirection.Y;
      bPhysics2.VelocityX = bulletDirection.X;
    }

    public void Set()
    {
      // A new builder is allocated on every call, replacing the previous label.
      text = new NTStringBuilder(50);
      text.Clear();
      text.Append(WeaponName);
      text.Append(" Rank ");
      text.AppendNumber(Rank);
    }

    public void Draw(SpriteBatch sb, float alpha, Vector2 pos)
    {
      // An IconIndex of -1 hides both icon and label. Otherwise the icon is drawn as a 32x32 frame
      // at pos, with the label at half scale to its right, both faded by alpha.
      if (IconIndex != -1)
      {
        Tables.weapons.DrawFrame(IconIndex, sb, new Rectangle((int) pos.X, (int) pos.Y, 32, 32),
                                 new Color(Color.White, alpha));

        TextHelper.DrawText(sb, Fonts.HeaderFont, text.String, new Color(0.25f, 0.396f, 0.75f, 1*(alpha)),
                            new Color(.792f, .952f, 1, 1*(alpha)), .5f, 0f, new Vector2(pos.X + 32, pos.Y),
                            Vector2.Zero, 3);
      }
    }
  }
}
