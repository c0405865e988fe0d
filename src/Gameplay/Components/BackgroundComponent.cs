using System;
using System.Collections.Generic;
using System.Linq;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using GarageGames.Torque.XNA;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class BackgroundComponent : DamageableComponent, ITickObject
    {
        #region Fields

        /// <summary>
        /// This stores the current object that is being set.
        /// </summary>
        T2DTileObject obj;

        /// <summary>
        /// This lets us, through doing a bool flip check, whether this wall has been
        /// activated or not. This way we never have a wall appear inside the level.
        /// </summary>
        bool activated;

        #endregion
        #region Properties

        #region Objects
        /// <summary>
        /// Returns ourselves as a T2DSceneObject.
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }

        /// <summary>
        /// This returns the Tile Map of the owner, which is being returns as a T2DTileLayer.
        /// </summary>
        public T2DTileLayer TileMap
        {
            get { return Owner as T2DTileLayer; }
        }

        /// <summary>
        /// This stores the "base" object, that is the LAYER which acts as the template all
        /// of the creation of levels come from. Since we only use one, all walls have the same level.
        /// </summary>
        public T2DTileLayer SourceMap
        {
            get { return GuideMap as T2DTileLayer; }
        }

        public T2DSceneObject BGImage { get; set; }

        /// <summary>
        /// The layer used as the guide for this wall's tiles.
        /// </summary>
        public T2DSceneObject GuideMap { get; set; }
        #endregion

        /// <summary>
        /// This is a secondary list of information, which takes the source map's tile types.
        /// This lets us "swap" out any Tile Profile with one with another one. Usefule for 
        /// creating new levels!
        /// </summary>
        List<TorqueObjectType> SwapTypes { get; set; }

        /// <summary>
        /// This stores all of the possible profiles being used in this level on this wall.
        /// </summary>
        public List<TileProfile> TileProfiles { get; set; }

        /// <summary>
        /// The index of the blank tile type.
        /// </summary>
        public int BlankIndex { get; set; }
        #endregion

        #region Overrides

        #region Damageable Methods

        public override void ProcessTick(Move move, float dt)
        {
        }

        #endregion

        public override void InterpolateTick(float k)
        {
           
        }

        /// <summary>
        /// This clones all of the information given to this.
        /// </summary>
        /// <param name="obj"></param>
        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            BackgroundComponent b = (BackgroundComponent)obj;
            b.GuideMap = this.GuideMap;
            b.TileProfiles = this.TileProfiles;
            b.BGImage = this.BGImage;
            b.BlankIndex = this.BlankIndex;
        }

        #region Damageable Methods

        /// <summary>
        /// This portion of the wall doesn't do anything when taking damage.
        /// </summary>
        public override void DoDamage(float damage, Vector2 info)
        {
        }

        public override void Restore()
        {

        }

        /// <summary>
        /// Because this is indestructable, it is alive!
        /// </summary>
        /// <returns></returns>
        public override bool IsAlive()
        {
            return true;
        }

        #endregion

        #region Set Map
        /// <summary>
        /// Thisi s a very, very big method for which this case, this doesn't take into account
        /// any rotations of any sort. This whole method instead takes the guidelines of the Projection Layer,
        /// finds the corresponding type (or sprite index) of the tile in the same location on that,
        /// and then it sets the Wall Tile's appearance to that. It even sets how much life the tile will
        /// have in accordance to the used level you're playing.
        /// </summary>
        /// <param name="processLayer">This is the Wall Layer of <i>any</i> given wall, as it passes in the rectangles nad tiles needed to check.</param>
        private void CreateMapSection(T2DTileLayer processLayer)
        {
                
                    this.activated = true;
                    foreach (T2DTileObject map in processLayer.AllTiles)
                    {
                        if (map != null)
                        {
                            obj = map;
                            for (int k = 0; k < SwapTypes.Count; k++)
                            {
                                TorqueObjectType getType = obj.TileType.ObjectType;
                                if (getType.Bits == SwapTypes[k].Bits)
                                {
                                    obj.Life = TileProfiles[k].Life * BGResponses.LifeMult;
                                    obj.TileProfile = k;
                                   
                                }
                            }
                        }
                    }

                    T2DCollisionComponent coll = (Owner as T2DSceneObject).Components.
                        FindComponent<T2DCollisionComponent>();
                    coll.OnCollision += this.Collide;
        }
        #endregion

        #endregion

        #region TorqueComponent

        /// <summary>
        /// When being registered, this sees the projection layer of any given wall. I decided to
        /// use names more than anything.
        /// </summary>
        /// <param name="owner">This is whatever object you're trying ot register this component too.</param>
        /// <returns></returns>
        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(owner is T2DSceneObject))
                return false;

            if (!activated)
            {
                SwapTypes = new List<TorqueObjectType>();
                foreach (var type in SourceMap.TileTypes)
                {
                    SwapTypes.Add(type.ObjectType);
                }
                CreateMapSection(TileMap);
                T2DSceneObject image;
                if (BGImage != null)
                {
                    image = BGImage.Clone() as T2DSceneObject;
                    image.Folder = BGImage.Folder;
                    TorqueObjectDatabase.Instance.Register(image);
                    image.Mount(SceneObject, "", true);
                    BGImage = image;
                }
                
            }
            return true;
        }

        protected override void _OnUnregister()
        {
            SwapTypes = null;
            obj = null;
            GuideMap = null;
            this.BGImage = null;
            base._OnUnregister();
        }

        protected override void _RegisterInterfaces(TorqueObject owner)
        {
            base._RegisterInterfaces(owner);
        }

        #endregion







    }
}
