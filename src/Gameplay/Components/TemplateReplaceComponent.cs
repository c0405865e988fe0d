/*
 * Swaps a placeholder scene object for the object it stands for as the placeholder registers. When
 * Template is set and its DamageableComponent names no spawn type, a clone of Template takes the
 * placeholder's position, layer and motion and is handed to the component on TemplateManager, and
 * the placeholder is deleted. Otherwise the placeholder itself is hidden, taken out of ticking and
 * the scene graph, and stored with the template manager. PerformSpawn instead fetches an object of
 * Template's spawn type from the player's object list and places it in the same way.
 * TemplateManager must be assigned before registration, because both paths look up its
 * TemplateManagerComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GameUtil;
using Microsoft.Xna.Framework;

namespace BreakLimit.Gameplay.Components
{
    /// <summary>
    /// A component responsible for the spawning or storage of blocks or enemies
    /// </summary>
    [TorqueXmlSchemaType]
    public class TemplateReplaceComponent : TorqueComponent, ITickObject    {
        #region Access to the Owner

        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }

        /// <summary>
        /// Object that holds the TemplateManagerComponent, which receives clones and stored
        /// placeholders; it is also passed on to any SplitterComponent of a placed object.
        /// </summary>
        public T2DSceneObject TemplateManager
        {
            get;
            set;
        }

        /// <summary>
        /// A DamageableComponent on this object whose Spawn is not SpawnType.None chooses the
        /// store path, and it sets the type that PerformSpawn fetches.
        /// </summary>
        public T2DSceneObject Template
        {
            get;
            set;
        }

        #endregion

        #region ITickObject Implementation

        public virtual void ProcessTick(Move move, float dt)
        {
            //nothing here
        }

        public virtual void InterpolateTick(float k)
        {
            //nothing here
        }

        #endregion

        #region Copying

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
        }

        #endregion

        #region Registration

        /// <summary>
        /// _OnRegister override. Replaces the owner with a clone of the template or hands it to the template manager.
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        protected override bool _OnRegister(TorqueObject owner)
        {
            // Validate our owner
            if (!base._OnRegister(owner))
                return false;

            // It is not valid if it is not a scene object
            if (!(owner is T2DSceneObject))
                return false;

            #region Actually perform the spawn or store
            //find the template manager
            TemplateManagerComponent tem = TemplateManager.Components.FindComponent<TemplateManagerComponent>();
            // TemplateManager is used above with no null test, so it must already be assigned; a
            // TemplateManager without a TemplateManagerComponent stops here.
            Assert.Fatal(tem != null, "Template Manager cannot be null!");

            // Set by both fallbacks below: there is no Template at all, or Template's
            // DamageableComponent asks for a spawn type.
            bool spawn = false;
            //if the template is not null, find a damageable component
            DamageableComponent spawner = null;
            if (Template != null)
            {
                spawner = Template.Components.FindComponent<DamageableComponent>();
            }
            T2DSceneObject cloned = null;
            
            //if the spawner has no spawn attribute, clone the template given
            if (spawner == null || spawner.Spawn == SpawnType.None)
            {
                if (Template != null)
                {
                    cloned = Template.Clone() as T2DSceneObject;
                    cloned.Folder = Template.Folder;
                    //set up its attributes from the physics sprite
                    cloned.Position = (Owner as T2DSceneObject).Position;
                    // Collisions and visibility are turned on whatever state Template is in, since
                    // stored objects are kept hidden and non-colliding.
                    cloned.CollisionsEnabled = true;
                    cloned.Visible = true;
                    //match the layers
                    cloned.Layer = (Owner as T2DSceneObject).Layer;
                    //set its template manager
                    SplitterComponent temp = cloned.Components.FindComponent<SplitterComponent>();
                    if(temp != null)
                    {
                        temp.TemplateManager = TemplateManager;
                    }
                    //replicate the physics component
                    FakePhysicsComponent tempPhys = cloned.Components.FindComponent<FakePhysicsComponent>();
                    FakePhysicsComponent phys = Owner.Components.FindComponent<FakePhysicsComponent>();
                    T2DPhysicsComponent phys2 = cloned.Components.FindComponent<T2DPhysicsComponent>();
                    // Motion comes from the placeholder's FakePhysicsComponent. A
                    // FakePhysicsComponent on the clone takes the values as they are; otherwise a
                    // T2DPhysicsComponent uses MoveDirection as its velocity and RotationSpd as
                    // its angular velocity. If neither is present, or the placeholder has no
                    // FakePhysicsComponent, the clone keeps the template's motion.
                    if (tempPhys != null && phys != null)
                    {
                        tempPhys.RotationSpd = phys.RotationSpd;
                        tempPhys.MoveDirection = phys.MoveDirection;
                    }
                    else if(phys2 != null && phys != null)
                    {
                        phys2.Velocity = phys.MoveDirection;
                        phys2.AngularVelocity = phys.RotationSpd;
                    }
                    //add the clone to the template manager
                    tem.AddTemplate(cloned);
                    //schedule the physics sprite for removal
                    Owner.MarkForDelete = true;
                }
                else
                {
                    spawn = true;
                }
            }
            else
            {
                spawn = true;
            }

            if (spawn)
            {
                // Tile layers are stored as they are and only flagged for unregistering; they are
                // not hidden or removed from the scene graph.
                if (SceneObject is T2DTileLayer)
                {
                    tem.AddTemplate(SceneObject);
                    Owner.MarkForUnregister = true;
                }
                else
                {
                    //set the template manager's template
                    SceneObject.Visible = false;
                    // The object is hidden and made non-colliding, then removed from the tick list
                    // and the scene graph, so the stored object takes no part in play.
                    SceneObject.CollisionsEnabled = false;
                    tem.AddTemplate(SceneObject);
                    //and remove the physics sprite
                    ProcessList.Instance.RemoveObject(SceneObject);
                    SceneObject.SceneGraph.RemoveObject(SceneObject);
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Needs Template with a DamageableComponent and a Game.Player that carries an
        /// ObjectListComponent. GetFromType supplies the object for spawner.Spawn, which is placed
        /// just like a clone in _OnRegister and added to the template manager, and then the
        /// placeholder is deleted.
        /// </summary>
        public void PerformSpawn()
        {
            #region Perform the Checks
            //the spawner is valid and has an actual type of spawn to find
            DamageableComponent spawner = Template.Components.FindComponent<DamageableComponent>();
            //find the object list
            T2DSceneObject splitterObj = Game.Player.Components.FindComponent<ObjectListComponent>().GetFromType(spawner.Spawn);
            splitterObj.Position = (Owner as T2DSceneObject).Position;
            splitterObj.CollisionsEnabled = true;
            splitterObj.Visible = true;
            //match the layers
            splitterObj.Layer = (Owner as T2DSceneObject).Layer;
            //set its template manager
            SplitterComponent temp = splitterObj.Components.FindComponent<SplitterComponent>();
            if (temp != null)
            {
                temp.TemplateManager = TemplateManager;
            }
            //replicate the physics component
            FakePhysicsComponent tempPhys = splitterObj.Components.FindComponent<FakePhysicsComponent>();
            FakePhysicsComponent phys = Owner.Components.FindComponent<FakePhysicsComponent>();
            T2DPhysicsComponent phys2 = splitterObj.Components.FindComponent<T2DPhysicsComponent>();
            // Same motion hand-over as in _OnRegister: fake physics values are copied directly;
            // otherwise real physics gets its velocity from MoveDirection.
            if (tempPhys != null && phys != null)
            {
                tempPhys.RotationSpd = phys.RotationSpd;
                tempPhys.MoveDirection = phys.MoveDirection;
            }
            else if (phys2 != null && phys != null)
            {
                phys2.Velocity = phys.MoveDirection;
                phys2.AngularVelocity = phys.RotationSpd;
            }
            //find the template manager
            TemplateManagerComponent tem = TemplateManager.Components.FindComponent<TemplateManagerComponent>();
            // Looked up here rather than kept from registration, so TemplateManager must still be
            // valid when PerformSpawn runs.
            Assert.Fatal(tem != null, "Template Manager cannot be null!");
            //add the spawned object to the template manager
            tem.AddTemplate(splitterObj);
            //schedule the physics sprite for removal
            Owner.MarkForDelete = true;


            #endregion
        }

        protected override void _OnUnregister()
        {
            base._OnUnregister();

        }

        protected override void _RegisterInterfaces(TorqueObject owner)
        {
            base._RegisterInterfaces(owner);
        }
        #endregion
    }
}
