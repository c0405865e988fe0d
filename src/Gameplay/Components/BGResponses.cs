/*
 * Collision callbacks for background tiles, kept as static delegates so tile profiles and scene
 * objects can be wired to them. _CollisionBarrier handles hits on a tile layer. It damages the
 * other object, clears the tile it struck and awards points scaled by ship thrust. It then blanks
 * the tile and passes the hit on to that tile profile's own Collide delegate. Just before that
 * hand-off it stores the layer and profile in the static ParentLayer and Profile, and
 * _CollisionHazard reads both, so Hazard depends on a Barrier call having set them. Particle
 * effects are fetched by type from the player's ObjectListComponent and hidden when they stop.
 */
using System;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Core;
using Microsoft.Xna.Framework;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Globals;
using Microsoft.Xna.Framework.Graphics;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class BGResponses
    {
        /// <summary>
        /// Each handler is exposed as a T2DOnCollisionDelegate value so it can be assigned
        /// elsewhere, for example to a TileProfile.Collide.
        /// </summary>
        public static T2DOnCollisionDelegate Hazard = _CollisionHazard;
        public static T2DOnCollisionDelegate Limit = _CollisionLimit;
        public static T2DOnCollisionDelegate Points = _CollisionPoints;
        public static T2DOnCollisionDelegate Barrier = _CollisionBarrier;
        public static T2DParticleEffect Collect;
        public static T2DParticleEffect Boom;
        /// <summary>
        /// _CollisionBarrier sets these just before a profile's Collide runs, and _CollisionHazard
        /// reads them, so they hold the latest barrier hit rather than per-tile data.
        /// </summary>
        public static T2DTileLayer ParentLayer;
        public static TileProfile Profile;
        /// <summary>
        /// DifficultySelectScreen.OnSelectEntry sets these difficulty multipliers; they stay 0
        /// until a difficulty is chosen.
        /// </summary>
        public static float DamageMult = 0;
        public static float LifeMult = 0;
        public static float ShipMult = 0;
        public static int BlankTypeID = 0;
        public static void _CollisionPoints(T2DSceneObject ourObject, 
            T2DSceneObject theirObject, 
            T2DCollisionInfo info, 
            ref T2DResolveCollisionDelegate resolve, 
            ref T2DCollisionMaterial physicsMaterial)
        {
            // Each hit pulls an effect of this type from the player's list; if none comes back,
            // nothing plays.
            Collect = Game.Player.Components.FindComponent<ObjectListComponent>().GetFromType(SpawnType.Collect) as T2DParticleEffect;
            if (Collect != null)
            {
                Collect.Position = info.Position;
                Collect.OnEffectStop = DisableEffect;
                Collect.PlayEffect(true);
            }
        }
        public static void DisableEffect (T2DParticleEffect effect)
        {
            T2DSceneObjectArray.Hide(effect);
        }
        public static void PlayEffect (SpawnType type, Vector2 position)
        {
            Boom = Game.Player.Components.FindComponent<ObjectListComponent>().GetFromType(type) as T2DParticleEffect;
            if (Boom != null)
            {
                Boom.Position = position;
                // The stop handler is only added when none is set, so an effect that already has
                // one keeps it.
                if (Boom.OnEffectStop == null)
                {
                    Boom.OnEffectStop = DisableEffect;
                }
                Boom.PlayEffect(true);
            }
        }
        public static void _CollisionHazard(T2DSceneObject ourObject, 
            T2DSceneObject theirObject, 
            T2DCollisionInfo info, 
            ref T2DResolveCollisionDelegate resolve, 
            ref T2DCollisionMaterial physicsMaterial)
        {
            // When _CollisionBarrier forwards a hit, ourObject is the tile and theirObject is
            // whatever struck it.
            DamageableComponent damageComp = theirObject.Components.FindComponent<DamageableComponent>();
            T2DTileObject Tile = ourObject as T2DTileObject;
            //PlayerShip doesn't have a seperate component (it does), so that's how we find it.
            if (damageComp == null && theirObject == Globals.GameObjects.CurrentGame.Ship.ship)
            {
                damageComp = Globals.GameObjects.CurrentGame.Ship;
            }
            // An object without physics takes damage with zero velocity.
            Vector2 dealVelocity = Vector2.Zero;
            if (theirObject.Physics != null)
            {
                dealVelocity = theirObject.Physics.Velocity;
            }
            if (damageComp != null)
            {
                damageComp.DoDamage(Profile.Damage, dealVelocity);
            }
            // _CollisionBarrier zeroes Life before forwarding, so a forwarded hit passes this
            // test; GetWorldPosition converts the tile's place in the layer to world space for the
            // explosion.
            if (Tile != null && ParentLayer != null && Tile.Life <= 0.0f)
            {
                PlayEffect(SpawnType.BlockBoom, Tile.GetWorldPosition(ParentLayer));
            }
        }
        //Same effect as hazard, but can't be hit by lasers. Used for endgame and top and bottom walls.
        public static void _CollisionLimit(T2DSceneObject ourObject, 
            T2DSceneObject theirObject, 
            T2DCollisionInfo info, 
            ref T2DResolveCollisionDelegate resolve, 
            ref T2DCollisionMaterial physicsMaterial)
        {
            DamageableComponent ourDamage = theirObject.Components.FindComponent<DamageableComponent>();
            //PlayerShip doesn't have a seperate component (it does), so that's how we find it.
            if (ourDamage == null && theirObject == Globals.GameObjects.CurrentGame.Ship.ship)
            {
                // The popup position is the contact point pulled back 2 units along the normal,
                // made relative to the camera, scaled by 10, rotated by the camera and offset from
                // screen centre. For example, contact (14,5), normal (1,0), camera (10,5) and
                // rotation 0 give 20 pixels right of centre.
                Vector2 eventPos = info.Position - info.Normal * 2 - Globals.GameObjects.CurrentGame.Ship.Camera.Position;
                eventPos *= 10;
                eventPos = Helper.RotateVector(eventPos, Globals.GameObjects.CurrentGame.Ship.Camera.Rotation);
                // Only the player's ship gets here, because objects with a DamageableComponent
                // skip the event.
                GainBLEvent damaged = new GainBLEvent(1,
                    Helper.ScreenCenter + eventPos,
                    new Vector2(100, 80));
                Game.EventManager.Add(damaged);
            }
        }
        //Gives the ship a decent amount of points (time).
        public static void _CollisionBarrier(T2DSceneObject ourObject, 
            T2DSceneObject theirObject, 
            T2DCollisionInfo info, 
            ref T2DResolveCollisionDelegate resolve, 
            ref T2DCollisionMaterial physicsMaterial)
        {

            DamageableComponent ourDamage = theirObject.Components.FindComponent<DamageableComponent>();
            // The normal is multiplied component-wise by our velocity, so (0,-1) with (3,4) gives
            // (0,-4).
            Vector2 normalVel = info.Normal;
            if (ourObject.Physics != null)
            {
                normalVel *= ourObject.Physics.Velocity;
            }
            if (ourDamage != null)
            {
                // The fixed 100 damage lands before the tile lookup, so it still applies when no
                // tile is found.
                ourDamage.DoDamage(100, normalVel);
            }

            if (theirObject is T2DTileLayer)
            {
                //Get the type of the colliding tile.
                T2DTileLayer CollidingObj = theirObject as T2DTileLayer;
                // Stepping one unit back along the normal puts the pick inside the tile; on a
                // rotated layer the point is then rotated about the layer position by the layer's
                // rotation.
                Vector2 tempPosition = info.Position - info.Normal;
                if (CollidingObj.Rotation != 0)
                {
                    tempPosition = Helper.RotateVector(tempPosition - CollidingObj.Position, CollidingObj.Rotation) + CollidingObj.Position;
                }
                T2DTileObject Tile = CollidingObj.PickTile(tempPosition);
                if (Tile == null)
                {
                    return;
                }
                Tile.Life = 0;
                // Tile.TileProfile is an index into the layer's BackgroundComponent profile list.
                TileProfile Type = CollidingObj.Components.FindComponent<BackgroundComponent>().TileProfiles[Tile.TileProfile];
                Vector2 eventPos = info.Position - info.Normal * 2 - Globals.GameObjects.CurrentGame.Ship.Camera.Position;
                eventPos *= 10;
                eventPos = Helper.RotateVector(eventPos, Globals.GameObjects.CurrentGame.Ship.Camera.Rotation);
                if (GameObjects.GameOptions.HidePoints == false)
                {
                    // The score is Points times Thrust/10, so Points 50 with Thrust 20 gives 100.
                    // With HidePoints set, the same amount is added directly with no popup.
                    Game.EventManager.AddScore(1, Helper.ScreenCenter + eventPos, new Vector2(1200, 80),
                        (int)(Type.Points * (GameObjects.CurrentGame.Ship.Thrust / 10)));
                }
                else
                {
                    GameObjects.CurrentGame.CurrentScore.Score += (int)(Type.Points * (GameObjects.CurrentGame.Ship.Thrust / 10));
                }
                // The cleared tile is swapped to the layer's blank type at BlankTypeID.
                Tile.TileType = CollidingObj.TileTypes[BlankTypeID];
                if (Type.Collide != null)
                {
                    // Both are set before Collide runs because _CollisionHazard reads them.
                    ParentLayer = CollidingObj;
                    Profile = Type;
                    Type.Collide(Tile, ourObject, info, ref resolve, ref physicsMaterial);
                }
            }
        }
    }

    [TorqueXmlSchemaType]
    public class TileProfile
    {
        /// <summary>
        /// _CollisionBarrier runs this after clearing a tile of this profile; it may be null.
        /// </summary>
        public T2DOnCollisionDelegate Collide
        { get; set; }
        public float Life
        { get; set; }
        /// <summary>
        /// Points feeds the thrust-scaled score in _CollisionBarrier; Damage is what
        /// _CollisionHazard deals.
        /// </summary>
        public int Points
        { get; set; }
        public float Damage
        { get; set; }
        public int SoundString
        { get; set; }
    }
}
