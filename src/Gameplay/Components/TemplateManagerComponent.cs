#region Using Statements

using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Sim;
using Microsoft.Xna.Framework;

using BreakLimit.Globals;
#endregion

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    /// <summary>
    /// The TemplateManagerComponent manages the creation of TemplateReplaceComponents.
    /// It's in charge of deciding when to add, delete, and manage these objects depending
    /// upon the position.
    /// </summary>
    public class TemplateManagerComponent : TorqueComponent, ITickObject
    {
        #region Template Temps
        private TemplateReplaceComponent temp;
        #endregion
        /// <summary>
        /// Returns a T2DSceneObject if the owner is one,
        /// otherwise returns null.
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return this.Owner as T2DSceneObject; }         // Convert the owner to a T2DSceneObject
        }
        public List<T2DSceneObject> Templates { get; set; }
        private List<T2DSceneObject> RemoveTemplates { get; set; }
        public bool Register { get; set; }

        #region Tick
        public virtual void ProcessTick(Move move, float dt)
        {
            if (this.Owner.MarkForUnregister)
                return;

            Vector2 shipPosition = GameObjects.CurrentGame.Ship.cameraHold.Position;
            float Upper = shipPosition.Y - 81f;
            float Lower = shipPosition.Y + 81f;

            // optimize cpu by checking over templates closest to
            // ship's y position - checking all templates in the level
            // each frame would be stupid
            for (int i = 0; i < Templates.Count; i++)
            {
                if (Templates[i].Position.Y >= Upper || Templates[i] is T2DTileLayer)
                {
                    // Initialize your temp from List<T2DSceneObject> Templates at 
                    // position i.
                    temp = Templates[i].Components.FindComponent<TemplateReplaceComponent>();
                    DamageableComponent d = Templates[i].Components.FindComponent<DamageableComponent>();

                    // if the object has a TemplateReplaceComponent and there
                    // is a template to spawn
                    if (temp != null && temp.Template != null)
                        temp.PerformSpawn();
                    // the time to spawn happened, but we already did it,
                    // so now we want the template (which should be dead) to
                    // not get removed by the component manager, but to disappear
                    else if (temp != null && temp.Template == null)
                    {
                        if (Templates[i] is T2DTileLayer) // forget the tile layers (and motherships) they are already in order
                        {
                            Templates[i].Components.RemoveComponent(temp);
                            TorqueObjectDatabase.Instance.Register(Templates[i]);
                            RemoveTemplates.Add(Templates[i]);
                            ProcessList.Instance.AddTickCallbackFull(Templates[i]);
                        }
                        else
                        {
                            RemoveTemplates.Add(Templates[i]);
                            Templates[i].CollisionsEnabled = true;
                            Templates[i].Visible = true;
                            Templates[i].SceneGraph.AddObject(Templates[i]);
                            ProcessList.Instance.AddTickCallbackFull(Templates[i]);
                            if (Templates[i] is T2DParticleEffect || Templates[i] is T2DAnimatedSprite)
                                ProcessList.Instance.AddAnimationCallback(Templates[i]);
                        }
                    }
                    else if (d == null || d.Spawn == SpawnType.None)
                    {
                        RemoveTemplates.Add(Templates[i]);
                        if (!Templates[i].IsRegistered)
                            TorqueObjectDatabase.Instance.Register(Templates[i]);
                        AddAllCallbacks(Templates[i]);
                    }
                    else
                    {
                        RemoveTemplates.Add(Templates[i]);
                        AddAllCallbacks(Templates[i]);
                    }
                    // Remove the object from List<T2DSceneObject> Templates at position i and decrement i
                    Templates.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < RemoveTemplates.Count; i++)
            {
                DamageableComponent damageable = RemoveTemplates[i].Components.FindComponent<DamageableComponent>();
                // Delete desired instance of T2DSceneObject if behind ship
                if (RemoveTemplates[i].Position.Y >= Lower && RemoveTemplates[i].IsRegistered && !(RemoveTemplates[i] is T2DTileLayer))
                {
                    if (damageable == null || damageable.Spawn == SpawnType.None)
                        RemoveTemplates[i].MarkForDelete = true;
                    else
                        T2DSceneObjectArray.Hide(RemoveTemplates[i]);
                    RemoveTemplates.RemoveAt(i);
                    i--;
                }
                // OR, if marked for delete but not templated (due to whatever reason,
                // be it weapon fire, chain explosion, or otherwise) tell it to go
                else if (RemoveTemplates[i].MarkForDelete || RemoveTemplates[i].MarkForTemplate)
                {
                    if (!(RemoveTemplates[i] is T2DTileLayer))
                    {
                        if (damageable != null)
                            T2DSceneObjectArray.Hide(RemoveTemplates[i]);
                        RemoveTemplates.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
        private void AddAllCallbacks(T2DSceneObject add)
        {
            FakePhysicsComponent f = add.Components.FindComponent<FakePhysicsComponent>();
            if (f != null)
                ProcessList.Instance.AddTickCallback(add, f);
            WeaponPickupComponent w = add.Components.FindComponent<WeaponPickupComponent>();
            if (w != null)
                ProcessList.Instance.AddTickCallback(add, w);
        }

        public virtual void InterpolateTick(float k) { }

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
        }
        #endregion
        #region Rest of the things
        public void AddTemplate(T2DSceneObject NewTemplate)
        {
            if (this.Templates == null)
                this.Templates = new List<T2DSceneObject>(500);
            if (this.RemoveTemplates == null)
                this.RemoveTemplates = new List<T2DSceneObject>(200);
            Templates.Add(NewTemplate);
        }



        #region ISceneObject Members
        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner) || !(owner is T2DSceneObject))
                return false;

            if (Templates == null)
                this.Templates = new List<T2DSceneObject>(500);
            if (RemoveTemplates == null)
                this.RemoveTemplates = new List<T2DSceneObject>(200);

            if (Register)
            {
                ProcessList.Instance.AddTickCallbackFull(this.Owner);
            }
            else
            {
                Owner.MarkForUnregister = true;
            }
            return true;
        }
        public void Enable(T2DSceneObject Manager)
        {
            this.Register = true;
            TorqueObjectDatabase.Instance.Register(Manager);
            BackgroundComponent temp = Manager.Components.FindComponent<BackgroundComponent>();
            if (temp != null && temp.BlankIndex != -1)
                BGResponses.BlankTypeID = temp.BlankIndex;
            GC.Collect();
        }
        public void Delete()
        {
            if (this.Owner != null)
            {
                foreach (T2DSceneObject s in Templates)
                {
                    if (s is T2DTileLayer)
                        s.MarkForDelete = true;
                    else
                        T2DSceneObjectArray.Hide(s);
                }
                foreach (T2DSceneObject s in RemoveTemplates)
                {
                    if (s is T2DTileLayer)
                        s.MarkForDelete = true;
                    else
                        T2DSceneObjectArray.Hide(s);
                }
                Templates.Clear();
                RemoveTemplates.Clear();
                Templates = null;
                RemoveTemplates = null;
                this.Owner.MarkForDelete = true;
            }
        }
        /// <summary>
        /// Called when the scene is unloaded (i.e. removed from the process
        /// list or object database).  Use this opportunity to unhook any
        /// allocated resources (notably sound profiles).
        /// </summary>
        protected override void _OnUnregister()
        {
            base._OnUnregister();
        }

        /// <summary>
        /// Called from <see cref="TorqueObject.RegisterInterfaces"/> to add
        /// all implemented interfaces to the TorqueObject's implemented 
        /// interface collection. This enables routing scene events to this
        /// component.
        /// </summary>
        /// <param name="owner">The owner of this component.</param>
        protected override void _RegisterInterfaces(TorqueObject owner)
        {
            base._RegisterInterfaces(owner);
        }
        public override void Dispose()
        {
            if (Templates != null)
            {
                foreach (T2DSceneObject s in Templates)
                {
                    if (s.IsRegistered)
                        s.MarkForDelete = true;
                }
                foreach (T2DSceneObject s in RemoveTemplates)
                {
                    if (s.IsRegistered)
                        s.MarkForDelete = true;
                }
                Templates.Clear();
                RemoveTemplates.Clear();
                Templates = null;
                RemoveTemplates = null;
            }
            base.Dispose();
        }
        #endregion
        #endregion
    }
}
