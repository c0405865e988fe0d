using System;
using System.Collections.Generic;
using System.Linq;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Sim;
using BreakLimit.Globals;
using Helper = BreakLimit.Globals.Helper;
namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public class T2DSceneObjectArray
    {
        public T2DSceneObjectArray()
        {
        }
        public T2DSceneObjectArray(T2DSceneObject obj, int size)
        {
            this.Object = obj;
            this.Size = size;
            this.Initialize();
        }
        public static void Hide(T2DSceneObject obj)
        {
            obj.Visible = false;
            obj.CollisionsEnabled = false;
            T2DPhysicsComponent p = obj.Components.FindComponent<T2DPhysicsComponent>();
            if (p != null)
                p.Velocity = Microsoft.Xna.Framework.Vector2.Zero;
            DamageableComponent d = obj.Components.FindComponent<DamageableComponent>();
            if (d != null)
                d.Restore();
            obj.MarkForTemplate = false; //this clears template
            ProcessList.Instance.RemoveObject(obj); //it removes the object from being processed.
            obj.SceneGraph.RemoveObject(obj);  //clears the object from the scene
        }
        public void DoHit(T2DSceneObject ourObject, T2DSceneObject theirObject,
            T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            DamageableComponent d = ourObject.Components.FindComponent<DamageableComponent>();
            if (d != null)
                d.Collide(ourObject, theirObject, info, ref resolve, ref physicsMaterial);
        }
        public T2DSceneObject Object { get; set; }
        public int Size { get; set; }
        private List<T2DSceneObject> objects;

        public void Initialize()
        {  //copys and registers the objects at load
            objects = new List<T2DSceneObject>(this.Size);
            for (int i = 0; i < this.Size; i++)
            {
                T2DSceneObject nobj = this.Object.Clone() as T2DSceneObject;
                
                objects.Add(nobj);
                objects[i].Folder = this.Object.Folder;//why does clone not work for TorqueObjects :)
                objects[i].CollisionsEnabled = false;
                //now fix collision resolve
                if (objects[i].Collision != null)
                {
                    objects[i].Components.FindComponent<T2DCollisionComponent>().OnCollision =
                        new T2DOnCollisionDelegate(this.DoHit);
                }
                TorqueObjectDatabase.Instance.Register(objects[i]);
                ProcessList.Instance.RemoveObject(objects[i]);  //clears the object from being processed till it spawns.
                nobj.SceneGraph.RemoveObject(objects[i]);  //clears the object from the scene till it spawns
                objects[i].IsTemplate = true;
            }
        }

        public void Delete()
        {  //removes all the objects from the game.  Use at shutdown
            for (int i = 0; i < this.Size; i++)
            {
                if (objects[i].IsRegistered)
                    objects[i].MarkForDelete = true;
            }
            objects.Clear();
            objects = null;
        }

        public T2DSceneObject NextObject()
        {  //returns an Object that's ready to spawn
            T2DSceneObject obj = objects[0];
            obj.MarkForTemplate = false;
            obj.CollisionsEnabled = true;
            obj.Visible = true;
            DamageableComponent d = obj.Components.FindComponent<DamageableComponent>();
            if (d != null)
            {
                d.Restore();
                d.StartUp = GameObjects.CurrentGame.Played;
            }
            obj.SceneGraph.AddObject(obj);  //adds the object to the scene
            ProcessList.Instance.AddTickCallbackFull(obj);  //object is now processed
            if (obj is T2DParticleEffect || obj is T2DAnimatedSprite)
            {
                ProcessList.Instance.AddAnimationCallback(obj);
            }
            objects.Remove(obj);  //Now at end of list
            objects.Add(obj);  //so if we spawn to much we don't spawn this right away.
            return obj;
        }

    }
}
