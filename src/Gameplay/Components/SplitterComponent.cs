using System;
using System.Collections.Generic;
using System.Linq;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using Microsoft.Xna.Framework;
using GarageGames.Torque.GameUtil;
using BreakLimit.Globals;
using BreakLimit.Gameplay.Classes;

namespace BreakLimit.Gameplay.Components
{
    /// <summary>
    /// Provides basic damageable component that splits into other damagable objects and removes itself.
    /// </summary>
    [TorqueXmlSchemaType]
    public class SplitterComponent : DamageableComponent, GarageGames.Torque.Sim.ITickObject
    {
        private const float CollideDelay = 5.0f;
        /// <summary>
        /// Gives reference to the T2DSceneObject that this component is attached to
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }
        /// <summary>
        /// Gets and sets the life this object currently has.
        /// </summary>
        public float Life
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the amount of points this object has.
        /// </summary>
        public float Points
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the maximum life for this object.
        /// </summary>
        private float MaxLife;
        /// <summary>
        /// Gets and sets the amount of damage this component deals when colliding with another. 
        /// </summary>
        public float Damage
        {
            get;
            set;
        }
        /// <summary>
        /// Gets and sets the soundeffect to be played upon death.
        /// </summary>
        public string SoundEffect
        {
            get;
            set;
        }
        /// <summary>
        /// Gets and sets the soundeffect to be played upon being hit.
        /// </summary>
        public string HitEffect
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the object this object splits into when it is destroyed
        /// </summary>
        public T2DSceneObject SplitInto
        {
            get;
            set;
        }
        /// <summary>
        /// The number of objects to that this object splits into
        /// </summary>
        public int SplitNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tempaltemanager to be used for destroyed objects
        /// </summary>
        public T2DSceneObject TemplateManager
        {
            get;
            set;
        }

        public SpawnType Explode
        {
            get;
            set;
        }

        /// <summary>
        /// Tells a damaageble if it is alive or not
        /// </summary>
        /// <returns>if the object is alive</returns>
        public override bool IsAlive()
        {
            if (Life <= 0.0f)
                return false;
            return true;
        }

        /// <summary>
        /// Restores life back to max life.
        /// </summary>
        public override void Restore()
        {
            this.Life = MaxLife;
        }

        /// <summary>
        /// Damages the damageable with a given direction
        /// </summary>
        /// <param name="damage">The amount of damage to do</param>
        /// <param name="direction">The direction in which to push the damageable</param>
        public override void DoDamage(float damage, Vector2 direction)
        {

            Life -= damage;

            if (Life <= 0.0f && !SceneObject.MarkForTemplate)
            {
                if (SoundEffect != null)
                    GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("BreakLimit", this.SoundEffect);

                if (Explode != SpawnType.None)
                    BGResponses.PlayEffect(Explode, SceneObject.Position);

                TemplateManagerComponent comp = TemplateManager.Components.FindComponent<TemplateManagerComponent>();

                Assert.Fatal(comp != null, "Template Manager cannot be null!");

                for (Int32 x = 0; x < SplitNumber; x++)
                {
                    DamageableComponent spwners = SplitInto.Components.FindComponent<DamageableComponent>();

                    T2DSceneObject split = Game.Player.Components.FindComponent<ObjectListComponent>().GetFromType(spwners.Spawn);

                    split.Position = (this.Owner as T2DSceneObject).Position;
                    split.Rotation = BreakLimit.Globals.Helper.RandomBetween(-180.0f, 180.0f);
                    split.Size *= BreakLimit.Globals.Helper.RandomBetween(0.8f, 1.2f);
                    split.CollisionsEnabled = true;
                    split.Visible = true;
                    split.Layer = (this.Owner as T2DSceneObject).Layer;

                    // set template manager of the new asteroid
                    SplitterComponent splitcomp = split.Components.FindComponent<SplitterComponent>();
                    
                    if (splitcomp != null)
                    {
                        splitcomp.TemplateManager = TemplateManager;
                    }
                    else
                    {
                        HazardComponent hcomp = split.Components.FindComponent<HazardComponent>();
                        if (hcomp != null)
                        {
                            hcomp.StartUp = GameObjects.CurrentGame.Played;
                        }
                    }


                    Vector2 pushdir = Helper.RotateVector(new Vector2(MathHelper.Clamp(direction.X, -100.0f, 100.0f), MathHelper.Clamp(direction.Y, -100.0f, 100.0f)),Helper.RandomBetween(-45.0f,45.0f));
                    
                    split.Physics.Velocity = pushdir / (3.0f);
                    split.Physics.AngularVelocity = BreakLimit.Globals.Helper.RandomBetween(-100.0f, 100.0f);

                    split.Position += pushdir * 0.05f;

                    comp.AddTemplate(split);
                }

                Vector2 scrDiff = (this.SceneObject.Position - GameObjects.CurrentGame.Ship.cameraHold.Position) * 10f;

                scrDiff = Helper.RotateVector(scrDiff, GameObjects.CurrentGame.Ship.Camera.Rotation);

                if (!GameObjects.GameOptions.HidePoints)
                {
                    Game.EventManager.AddScore(1, Helper.ScreenCenter + scrDiff, new Vector2(1200, 80), (Int32)(Points * (GameObjects.CurrentGame.Ship.Thrust / 10.0f)));
                }
                else
                {
                    GameObjects.CurrentGame.CurrentScore.Score += (Int32)(Points * (GameObjects.CurrentGame.Ship.Thrust / 10.0f));
                }


                this.SceneObject.Visible = false;
                this.SceneObject.MarkForTemplate = true;
            }
            else if (Life > 0.0f)
            {
                if (HitEffect != null)
                    GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("BreakLimit", this.HitEffect);
            }
        }

        public override void ProcessTick(Move move, float dt)
        {
        }

        public override void InterpolateTick(float k)
        {
        }

        /// <summary>
        /// Copies variables from one component to another
        /// </summary>
        /// <param name="obj"></param>
        public override void CopyTo(TorqueComponent obj)
        {
            // always call base class to ensure managed proporties are copied
            base.CopyTo(obj);

            SplitterComponent component = (SplitterComponent)obj;

            component.Points = this.Points;
            component.Life = this.Life;
            component.SplitInto = this.SplitInto;
            component.TemplateManager = this.TemplateManager;
            component.SplitNumber = this.SplitNumber;
            component.Damage = this.Damage;
            component.SoundEffect = this.SoundEffect;
            component.HitEffect = this.HitEffect;
            component.Explode = this.Explode;
        }

        // event handler for OnCollision when associated with the owner.
        public void DoCollide(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            float played = (float)(GameObjects.CurrentGame.Played - this.StartUp).TotalSeconds;

            if (played < CollideDelay && theirObject != GameObjects.CurrentGame.Ship.ship)
                return;

            DamageableComponent damageable = theirObject.Components.FindComponent<DamageableComponent>();
            Vector2 dirnorm = info.Normal;

            if (ourObject.Physics != null)
                dirnorm *= ourObject.Physics.Velocity;

            if (theirObject == GameObjects.CurrentGame.Ship.ship)
            {
                damageable = GameObjects.CurrentGame.Ship;
            }

            if (damageable != null)
            {
                damageable.DoDamage(Damage, dirnorm);
            }

            if (theirObject is T2DTileLayer)
            {
                T2DTileLayer layer = theirObject as T2DTileLayer;

                Vector2 pos =  info.Position - info.Normal;
                
                if (layer.Rotation != 0.0f)
                {
                    pos = Helper.RotateVector(pos - layer.Position, layer.Rotation) + layer.Position;
                }
                T2DTileObject tile = layer.PickTile(pos);

                if (tile == null)
                {
                    return;
                }

                // substract life from tile
                tile.Life -= Damage;

                // get profile for that tile
                TileProfile profile = layer.Components.FindComponent<BackgroundComponent>().TileProfiles[tile.TileProfile];

                SoundManager.Instance.PlaySound("BreakLimit", Tables.soundEffects[profile.SoundString]);

                // Destroy tile when it's zero or below zero
                if (tile.Life <= 0.0f)
                {
                    Vector2 scrDiff = (info.Position - info.Normal*2f - GameObjects.CurrentGame.Ship.Camera.Position) * 10f;

                    scrDiff = Helper.RotateVector(scrDiff, GameObjects.CurrentGame.Ship.Camera.Rotation);

                    if (!GameObjects.GameOptions.HidePoints)
                    {
                        Game.EventManager.AddScore(1, Helper.ScreenCenter + scrDiff, new Vector2(1200, 80), (Int32)(profile.Points * (GameObjects.CurrentGame.Ship.Thrust / 10.0f)));
                    }
                    else
                    {
                        GameObjects.CurrentGame.CurrentScore.Score += (Int32)(profile.Points * (GameObjects.CurrentGame.Ship.Thrust / 10.0f));
                    }


                    tile.TileType = layer.TileTypes[BGResponses.BlankTypeID];
                }
                // invoke profiles onCollision delegate
                if (profile.Collide != null)
                {
                    BGResponses.ParentLayer = layer;
                    BGResponses.Profile = profile;
                    profile.Collide(tile, ourObject, info, ref resolve, ref physicsMaterial);
                }
            }
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner))
                return false;

            T2DSceneObject SceneObject = owner as T2DSceneObject;

            // fail if the scene object is null
            if (SceneObject == null)
                return false;

            // register events
            Collide = new T2DOnCollisionDelegate(DoCollide);

            if (MaxLife == 0.0f)
            {
                MaxLife = Life * BGResponses.LifeMult;
                Life = MaxLife;
            }
            // successfully registered
            return true;
        }

        // _OnUnregister should be overridden for memory cleanup.
        protected override void _OnUnregister()
        {
            // clear managed properties here
            // Usually this just entails clarling any references with the values 
            SoundEffect = null;
            HitEffect = null;

            base._OnUnregister();
        }

        /// <summary>
        /// Called when the component interfaces should be registered.
        /// </summary>
        protected override void _RegisterInterfaces(TorqueObject owner)
        {
            base._RegisterInterfaces(owner);

            // if you want to add TorqueObject interfaces and make
            // the component public, then this is the place to do it.
        }
        public SplitterComponent()
        {
            
        }

    }
}
