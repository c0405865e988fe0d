/*
 * Makes a scene object a damageable hazard that loses Life on each hit and, once Life reaches
 * zero, plays its sound and explosion, awards points scaled by the ship's thrust, then either
 * deletes its owner or hides it and marks it as a template when Spawn is set. _OnRegister installs
 * DoCollide as the Collide callback; it damages whatever the hazard hits, routing hits on the ship
 * to the game's Ship object. On tile layers it also chips the struck tile's life, scores and
 * blanks destroyed tiles, and forwards to the tile profile's own handler. Except for hits on the
 * ship, collisions are ignored for five seconds after StartUp.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Sim;
using GarageGames.Torque.GameUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Gameplay.Classes;
using GameObjects = BreakLimit.Globals.GameObjects;
using Helper = BreakLimit.Globals.Helper;
using Controls = BreakLimit.Globals.Controls;
namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType()]
    public class HazardComponent : DamageableComponent,ITickObject
    {
        /// <summary>
        /// Grace period in seconds from StartUp; inside it DoCollide acts only on the player's
        /// ship.
        /// </summary>
        private const float CollideDelay = 5f;//5 seconds
        /// <summary>
        /// Full life after scaling by BGResponses.LifeMult; zero means not yet scaled, which
        /// _OnRegister checks.
        /// </summary>
        private float MaxLife;
        public float Damage { get; set; }
        public float Life { get; set; }
        public int Points {get; set;}
        public string SoundEffect { get; set; }
        public string HitEffect { get; set; }
        public SpawnType Explosion { get; set; }
        
        
        public override bool IsAlive()
        {
            return this.Life > 0;
        }
        public override void Restore()
        {
            this.Life = MaxLife;
        }
        public override void DoDamage(float damage, Vector2 direction)
        {
            this.Life -= damage;
            if (this.Life > 0)
            {
                if (HitEffect != null)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", HitEffect);
                }
            }
            else
            {
                // Keeps a hazard already hidden as a template or pending delete from replaying
                // effects and scoring again when hit while its Life is at or below zero.
                if (!SceneObject.MarkForTemplate && !this.Owner.MarkForDelete)
                {
                    if (SoundEffect != null)
                    {
                        SoundManager.Instance.PlaySound("BreakLimit", SoundEffect);
                    }
                    if (Explosion != SpawnType.None)
                    {
                        BGResponses.PlayEffect(Explosion, this.SceneObject.Position);
                    }
                    // Offset from the camera hold, times 10 and turned by the camera rotation,
                    // places the floating score relative to screen center; with no rotation, a
                    // hazard 3 units right of the hold shows 30 units right of center.
                    Vector2 vec = (this.SceneObject.Position - GameObjects.CurrentGame.Ship.cameraHold.Position) * 10;
                    vec = Helper.RotateVector(vec, GameObjects.CurrentGame.Ship.Camera.Rotation);
                    if (!GameObjects.GameOptions.HidePoints)
                    {
                        // Awarded points are Points times Thrust/10, truncated: 50 points at
                        // thrust 15 gives 75.
                        Game.EventManager.AddScore(1.0f, Helper.ScreenCenter + vec, new Vector2(1200f, 80f), (int)(this.Points * (GameObjects.CurrentGame.Ship.Thrust / 10f)));
                    }
                    else
                    {
                        GameObjects.CurrentGame.CurrentScore.Score += (int)(this.Points * (GameObjects.CurrentGame.Ship.Thrust / 10f));
                    }
                    // With a spawn type set, the object is kept hidden as a template rather than
                    // deleted.
                    if (this.Spawn == SpawnType.None)
                        this.Owner.MarkForDelete = true;
                    else
                    {
                        this.SceneObject.Visible = false;
                        this.SceneObject.MarkForTemplate = true;
                    }
                }
            }
        }
        public void DoCollide(T2DSceneObject ourObject, T2DSceneObject theirObject,
            T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve,
            ref T2DCollisionMaterial physicsMaterial)
        {
            // Seconds of game time since StartUp, compared with CollideDelay.
            float secs = (float)(GameObjects.CurrentGame.Played - StartUp).TotalSeconds;
            if (secs < CollideDelay && theirObject != GameObjects.CurrentGame.Ship.ship)  //if were is just hazard and not enough time has passed
                return;
            DamageableComponent d = theirObject.Components.FindComponent<DamageableComponent>();
            // The normal is multiplied component by component with our velocity: normal (0,-1) and
            // velocity (4,6) give (0,-6).
            Vector2 vec = info.Normal;

            if (ourObject.Physics != null)
            {
                vec *= ourObject.Physics.Velocity;
            }
            // Hits on the ship's scene object always damage the game's Ship, whatever component
            // the object itself carries.
            if (theirObject == GameObjects.CurrentGame.Ship.ship)
                d = GameObjects.CurrentGame.Ship;
            if (d != null)
            {
                d.DoDamage(this.Damage, vec);
            }
            if (theirObject is T2DTileLayer)
            {
                T2DTileLayer layer = theirObject as T2DTileLayer;
                // The contact point shifted back by one normal length is the point sampled for a
                // tile.
                Vector2 pos = info.Position - info.Normal;
                // On a rotated layer, the point is rotated about the layer position by the layer's
                // rotation before picking.
                if (layer.Rotation != 0)
                {
                    pos = Helper.RotateVector(pos - layer.Position, layer.Rotation) + layer.Position;
                }
                T2DTileObject tile = layer.PickTile(pos);
                // Nothing is picked at that point, so no tile damage, sound or profile callback
                // follows.
                if (tile == null)
                    return;
                tile.Life -= Damage;
                // The layer must carry a BackgroundComponent; the tile's TileProfile value indexes
                // its profile table.
                TileProfile tp = theirObject.Components.FindComponent<BackgroundComponent>().TileProfiles[tile.TileProfile];
                SoundManager.Instance.PlaySound("BreakLimit", Tables.soundEffects[tp.SoundString]);
                if (tile.Life <= 0)
                {
                    // Unlike DoDamage, the score position here is taken from the camera position
                    // and twice the normal, then scaled and rotated the same way.
                    Vector2 posit = info.Position - info.Normal * 2 - GameObjects.CurrentGame.Ship.Camera.Position;
                    posit *= 10;
                    posit = Helper.RotateVector(posit, GameObjects.CurrentGame.Ship.Camera.Rotation);
                    if (!GameObjects.GameOptions.HidePoints)
                    {
                        Game.EventManager.AddScore(1.0f, Helper.ScreenCenter + posit, new Vector2(1200f, 80f), (int)(tp.Points * (GameObjects.CurrentGame.Ship.Thrust / 10f)));
                    }
                    else
                    {
                        GameObjects.CurrentGame.CurrentScore.Score += (int)(tp.Points * (GameObjects.CurrentGame.Ship.Thrust / 10f));
                    }
                    // A destroyed tile is turned into the blank tile type rather than removed from
                    // the layer.
                    tile.TileType = (theirObject as T2DTileLayer).TileTypes[BGResponses.BlankTypeID];
                }
                if (tp.Collide != null)
                {
                    // The static BGResponses fields are set first so the profile's callback can
                    // read the current layer and profile.
                    BGResponses.ParentLayer = theirObject as T2DTileLayer;
                    BGResponses.Profile = tp;
                    tp.Collide(tile, ourObject, info, ref resolve, ref physicsMaterial);
                }
            }
        }
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }
        public override void ProcessTick(Move move, float dt)
        {
        }
        public override void InterpolateTick(float k)
        {
        }
        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            HazardComponent nobj = (HazardComponent)obj;
            nobj.Points = this.Points;
            nobj.Damage = this.Damage;
            nobj.Life = this.Life;
            nobj.MaxLife = this.MaxLife;
            nobj.SoundEffect = this.SoundEffect;
            nobj.HitEffect = this.HitEffect;
            nobj.Explosion = this.Explosion;
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner))
                return false;
            if (!(owner is T2DSceneObject))
                return false;
            // Binds the callback to this instance, replacing any delegate copied from a template.
            Collide = new T2DOnCollisionDelegate(this.DoCollide);
            // Scaling happens once, because clones copy MaxLife; Life 10 with LifeMult 1.5 gives
            // MaxLife and Life of 15.
            if (MaxLife == 0)
            {
                MaxLife = Life*BGResponses.LifeMult;
                Life = MaxLife;
            }
            // Without a running game, StartUp is zero.
            if (GameObjects.CurrentGame != null)
            {
                StartUp = GameObjects.CurrentGame.Played;
            }
            else
            {
                StartUp=new TimeSpan();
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
    }
}
