/*
 * Drives the player ship: each engine tick it reads the bound move input, raises or bursts Thrust,
 * fires weapons, sets ship and camera velocities and scrolls the star layers to match.
 * Registration clones the editor-placed template objects into a ship with mounted engine, thrust,
 * light, wave and explosion effects, then registers for tick callbacks. The owner scene object
 * carries the camera and is itself mounted on cameraHold, so the shake code can dismount and
 * jitter it without moving the ship. Turning off ship collisions switches ProcessTick into an
 * end-of-run path, whose delayed events run a prep step after three seconds and then GameOver or
 * Victory after another 1.2 seconds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Platform;

using DalriNo;

using BreakLimit.Globals;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Interface;
using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Screens;

namespace BreakLimit.Gameplay.Components
{
    /// <summary>
    /// Overrides the damageable hooks (IsAlive, DoDamage) and the tick methods; ProcessTick only
    /// runs because _OnRegister adds this component to the process list's tick callbacks.
    /// </summary>
    [TorqueXmlSchemaType]
    public class ShipMovementComponent : DamageableComponent, ITickObject
    {
        //Item Declaration and Component Clears.
        int ControlInt = 0;

        #region ReadIn Objects
        /// <summary>
        /// Template objects set in the scene editor; _OnRegister clones them and uses the clones,
        /// so these stay as sources only and their particle effects are stopped.
        /// </summary>
        public T2DSceneObject Tship = null;
        public T2DSceneObject TshipEngine = null;
        public T2DSceneObject Tthrust = null;
        public T2DSceneObject Tlight = null;
        public T2DSceneObject Tburstwave = null;
        public T2DSceneObject Tshield = null;
        /// <summary>
        /// Replaced in _OnRegister by whatever BulletComponent the owner carries, so an editor
        /// value does not survive registration.
        /// </summary>
        public BulletComponent Bullets = null;
        /// <summary>
        /// Physics-driven anchor that the owner scene object mounts to; its velocity is set to
        /// -Thrust every move so the view scrolls with the ship.
        /// </summary>
        public T2DSceneObject cameraHold = null;
        #endregion
        #region Object Declaration

        /// <summary>
        /// Slots 0-3 are cast to particle effects and slots 4-6 to scrollers wherever they are
        /// used, so the named scene objects found in _OnRegister must be of those types in that
        /// order.
        /// </summary>
        T2DSceneObject[] stars = new T2DSceneObject[7];
        /// <summary>
        /// Registered clones of the templates, mounted on the ship; _OnUnregister marks them for
        /// deletion.
        /// </summary>
        T2DSceneObject shipEngine = null;
        T2DSceneObject thrust = null;
        T2DSceneObject light = null;
        T2DSceneObject burstwave = null;
        /// <summary>
        /// Velocity targets for the ship and for cameraHold, looked up once in _OnRegister and
        /// written by MoveShip and MoveShipRotated.
        /// </summary>
        T2DPhysicsComponent shipPhysics = null;
        T2DPhysicsComponent cameraPhysics = null;

        /// <summary>
        /// Set to the scene's "bigboom" effect; PrepGameOver moves it to the ship and plays it.
        /// </summary>
        T2DParticleEffect bigBoom = null; //End of Game

        T2DParticleEffect deathBoom = null; //Player Death
        PostProcessEffect deathEffect = null;

        /// <summary>
        /// Looping cue kept so Burst(false) and Finalize can stop it while it plays.
        /// </summary>
        Cue LimitSound = null;

        /// <summary>
        /// Degrees added to the owner's rotation over each half-second turn in UpdateValues,
        /// independent of the value passed to RotateWorld.
        /// </summary>
        float rotate = 90.0f + 0.0f;
        /// <summary>
        /// Amount added to Thrust when overdrive starts and taken back when it ends.
        /// </summary>
        float burstRate = 50.0f;
        /// <summary>
        /// Gates player control, shield recharge and overdrive; the pause menu, the prep steps and
        /// both Activate overloads switch it.
        /// </summary>
        public bool Active = false; //Player can control the ship
        /// <summary>
        /// In demo mode no input is bound, burst starts on, the world turns 90 degrees and shields
        /// are not scaled.
        /// </summary>
        public bool Demo = false; //Used for the Attract Screen
        #endregion

        //Camera Information, Easier to update
        private T2DSceneCamera camera;
        /// <summary>
        /// Excluded from XML serialization so the schema only carries the editor-settable values.
        /// </summary>
        [XmlIgnore]
        public T2DSceneCamera Camera { get { return camera; } }
        /// <summary>
        /// The owner as a scene object; the camera mounts on it and it mounts on cameraHold, and
        /// the shake and rotation code move it directly.
        /// </summary>
        private T2DSceneObject _sceneObject;
        /// <summary>
        /// Seconds left in a world-rotation animation; UpdateValues counts it down and snaps the
        /// owner's rotation when it ends.
        /// </summary>
        float rotating = 0f;
        /// <summary>
        /// Random offset from the camera that the ship drifts toward after collisions are turned
        /// off; refreshed every 0.2 seconds.
        /// </summary>
        Vector2 wobbleTarget;
        /// <summary>
        /// True while the burst is held; DoDamage ignores hits and the speed cap rises to 100 while
        /// it is set.
        /// </summary>
        public bool overdrive = false;

        //Shake Effect
        float shakeTime = 0f;
        /// <summary>
        /// Shake amplitude in world units; also sent halved to both gamepad motors while vibration
        /// is enabled.
        /// </summary>
        float shakeMag = 0f;

        //Needed to time the bullets
        float fireTime = 0.0f;

        /// <summary>
        /// Countdown until the next wobbleTarget is picked in the end-of-run path.
        /// </summary>
        float targetEndTime = 0.0f; //Used during the break scene

        //Used to Calibrate camera
        float cameraTime = 0.0f;
        /// <summary>
        /// Horizontal step for a warp at a 60-ticks-per-second rate; UpdateValues scales it by the
        /// real elapsed time.
        /// </summary>
        float cameraMovePerFrame = 0.0f;

        /// <summary>
        /// Destination X of the current warp; the warp snaps cameraHold to it when done.
        /// </summary>
        [XmlIgnore]
        public float CameraXTarget = 0.0f;
        /// <summary>
        /// Progress toward EndPoint from 0 to 100, rounded to two decimals; it stops updating once
        /// it reaches 100.
        /// </summary>
        [XmlIgnore]
        public float CompletionPercent = 0f;

        /// <summary>
        /// The working ship clone that physics, collisions and rendering use, not the Tship
        /// template.
        /// </summary>
        [XmlIgnore]
        public T2DSceneObject ship;

        /// <summary>
        /// Null when the owner is not a scene object, though _OnRegister refuses such owners.
        /// </summary>
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }

        //Thrust, Shields, and Laser
        [XmlIgnore]
        public float Thrust = 0f;
        /// <summary>
        /// Current shield value; IsAlive reports true only above zero, and the Victory path zeroes
        /// it along with ShieldMAX.
        /// </summary>
        [XmlIgnore]
        public float Shields { get; set; }
        /// <summary>
        /// Cap for Shields; scaled by BGResponses.ShipMult at registration and raised 5% per
        /// qualifying rank in Activate.
        /// </summary>
        public float ShieldMAX { get; set; }
        /// <summary>
        /// Shield points regained per second while Active and collisions are on.
        /// </summary>
        public float ShieldRecharge { get; set; }
        /// <summary>
        /// Value Thrust starts at in _OnRegister, before stars are given their first speeds.
        /// </summary>
        public float StartingThrust { get; set; }
        [XmlIgnore]
        public float BreakLimit { get; set; }
        [XmlIgnore]
        public bool ShowBreakLimit { get; set; }
        /// <summary>
        /// Cap on BreakLimit; reaching it raises the on-screen break-limit event once.
        /// </summary>
        public float BreakLimitMAX { get; set; }
        /// <summary>
        /// World Y that counts as the finish line; a ship above it (smaller Y) scores 100%
        /// completion.
        /// </summary>
        public float EndPoint { get; set; }
        /// <summary>
        /// Accumulated world rotation in degrees; the direction remapping only treats 90, 180 and
        /// 270 specially, so any other value behaves like 0.
        /// </summary>
        private float WorldRotation { get; set; }
        private Vector2 minBounds { get; set; }
        private Vector2 maxBounds { get; set; }
        /// <summary>
        /// Weapon fired first when its rate of fire allows; DefaultWeapon fires instead when only
        /// its own rate allows.
        /// </summary>
        public Weapon Weapon { get; set; }
        public Weapon DefaultWeapon { get; set; }

        /// <summary>
        /// Refetched every tick from the input manager so a disconnect can open the pause menu.
        /// </summary>
        XGamePadDevice gamePad = null;

        //Used to Verify if the ship is alive or not
        public override bool IsAlive()
        {
            // Returning false after Victory zeroes Shields, so the ship reads as dead on both end
            // paths.
            return Shields > 0f;
        }

        /// <summary>
        /// Left empty, so restoring does nothing for the player ship.
        /// </summary>
        public override void Restore()
        {
        }

        /// <summary>
        /// Runs 1.2 seconds after PrepGameOver; it mirrors Victory except the end screen's flag is
        /// true here.
        /// </summary>
        public void GameOver(object sender, EventArgs e)
        {
            // Setting the time scale to 0 freezes the game under the end screen; the score table
            // index computed below is difficulty plus four per system, e.g. difficulty 2 on system
            // 1 gives table 6.
            Game.Instance.Engine.GameTimeScale = 0;

            //Record Time, Score, Update Game Scores.
            int SetInt = (int) GameObjects.CurrentGame.Difficulty.DifficultySetting + (GameObjects.CurrentGame.System * 4);
            // The same entry goes to the online table only for a signed-in gamer with online
            // privileges, and always to the local table.
            TopScoreEntry entry = new TopScoreEntry(GameObjects.CurrentGame.ProfileName, GameObjects.CurrentGame.CurrentScore.Score, GameObjects.CurrentGame.TimeText(true));
            SignedInGamer signedInGamer = Helper.GetSignedInGamer(Controls.GamerInput);

            if (signedInGamer != null && signedInGamer.Privileges.AllowOnlineSessions)
            {
                Game.Scores.addEntry(SetInt, entry, Game.OnlineSyncManager);
            }

            Game.LocalScores.addEntry(SetInt, entry, null);
            
            GameEndScreen endScreen = new GameEndScreen(new Vector2(50, 100), true);
            // Saving after the end screen is added persists both score tables.
            Game.ScreenManager.AddScreen(endScreen);
            Game.ScreenManager.Storage.Save();
        }

        /// <summary>
        /// Runs 1.2 seconds after PrepVictory; it also raises MaxBeaten before recording scores.
        /// </summary>
        public void Victory(object sender, EventArgs e)
        {
            // Near-zero thrust leaves the scroll almost stopped behind the end screen.
            Thrust = 0.004f;

            // MaxBeaten only ever rises, so replaying an easier difficulty leaves it unchanged.
            if (GameObjects.CurrentGame.Difficulty.DifficultySetting > GameObjects.CurrentGame.Difficulty.MaxBeaten)
            {
                GameObjects.CurrentGame.Difficulty.MaxBeaten = GameObjects.CurrentGame.Difficulty.DifficultySetting;
            }

            // Time is frozen before scores are recorded, as in GameOver.
            Game.Instance.Engine.GameTimeScale = 0;

            //Record Time, Score, Update Game Scores.
            int SetInt = (int)GameObjects.CurrentGame.Difficulty.DifficultySetting + (GameObjects.CurrentGame.System * 4);
            TopScoreEntry entry = new TopScoreEntry(GameObjects.CurrentGame.ProfileName, GameObjects.CurrentGame.CurrentScore.Score, GameObjects.CurrentGame.TimeText(true));
            SignedInGamer signedInGamer = Helper.GetSignedInGamer(Controls.GamerInput);

            // Online entry needs a signed-in gamer allowed online sessions; otherwise only the
            // local table below is updated.
            if (signedInGamer != null && signedInGamer.Privileges.AllowOnlineSessions)
            {
                Game.Scores.addEntry(SetInt, entry, Game.OnlineSyncManager);
            }

            Game.LocalScores.addEntry(SetInt, entry, null);

            // False marks this end screen as a win, where GameOver passes true.
            GameEndScreen endScreen = new GameEndScreen(new Vector2(50, 100), false);
            Game.ScreenManager.AddScreen(endScreen);
            Game.ScreenManager.Storage.Save();
        }

        /// <summary>
        /// Slides cameraHold and the ship horizontally to moveX over about one second by setting
        /// the per-frame step that UpdateValues applies.
        /// </summary>
        public void WarpTo(float moveX)
        {
            // Starting the warp from the ship's position makes the step measure the ship-to-target
            // gap.
            cameraHold.Position = ship.Position;
            cameraTime = 1f;
            // Spreads the gap over 60 frames per second of cameraTime, e.g. moveX 30 from X 0
            // gives 0.5 units per frame.
            cameraMovePerFrame = (moveX - cameraHold.Position.X) / (60f * cameraTime);
            CameraXTarget = moveX;
        }

        /// <summary>
        /// Ends the run: after this, ProcessTick sees collisions off and takes the end-of-run path.
        /// </summary>
        public void Finalize(bool victory)
        {
            // Collisions double as a once-only flag, so repeated hits or calls after the first do
            // nothing.
            if (!ship.CollisionsEnabled)
            {
                return;
            }

            // Disabling collisions also blocks further damage and tile breaking from DoCollide.
            ship.CollisionsEnabled = false;

            //Stop Constant BG Sounds
            if (LimitSound != null && LimitSound.IsPlaying)
            {
                LimitSound.Stop(AudioStopOptions.AsAuthored);
            }

            // On loss the ship shakes, the kaboom effect mounted on the ship plays, and
            // PrepGameOver is scheduled three seconds later.
            if (!victory)
            {
                shakeTime = 1f;
                shakeMag = 0.5f;

                deathBoom.PlayEffect(true);

                // The delay lets the death effect and wobble run before the explosion.
                DelayedEvent delay = new DelayedEvent(3);
                delay.Event += new EventHandler<EventArgs>(this.PrepGameOver);
                Game.EventManager.Add(delay);

                SoundManager.Instance.PlaySound("BreakLimit", "game_over");
            }
            else
            {
                // Zeroing both caps stops recharge from refilling shields; in ProcessTick, shields
                // at zero also keep extending the shake during the wait.
                Shields = 0f;
                ShieldMAX = 0f;

                DelayedEvent delay = new DelayedEvent(3);
                delay.Event += new EventHandler<EventArgs>(this.PrepVictory);
                Game.EventManager.Add(delay);

                SoundManager.Instance.PlaySound("BreakLimit", "victory");
            }
            // Input is dropped in both cases so the player cannot steer or pause during the
            // ending.
            Controls.UnbindAllInput();
        }

        /// <summary>
        /// Second stage of a win: stops control, nearly stops movement, schedules Victory and
        /// builds a radial blur centered on the ship.
        /// </summary>
        public void PrepVictory(object sender, EventArgs e)
        {
            // With Active false, ProcessTick switches from the wobble path to only calling
            // UpdateValues.
            Active = false;
            Thrust = 0.004f;
            // Zero input with thrust 0.004 sets near-zero velocities for both ship and camera.
            MoveShipRotated(0, 0);

            DelayedEvent delay = new DelayedEvent(1.2f);
            delay.Event += new EventHandler<EventArgs>(this.Victory);
            Game.EventManager.Add(delay);

            // The effect is kept in deathEffect so Quit can end it later.
            deathEffect = new PostProcessEffect(Tables.radialBlur, new string[] { "width", "xcenter", "ycenter" }, false);

            // The ship's offset from the camera is scaled by 10 and turned by the camera's
            // rotation so the blur center follows the rotated view.
            Vector2 InRotation = (ship.Position - camera.Position) * 10f;
            InRotation = Helper.RotateVector(InRotation, camera.Rotation);
            

            deathEffect.Parameters[0].SetValue(150);
            // Center coordinates are the ship's screen position as a fraction, dividing X by 1280
            // and Y by the screen height.
            deathEffect.Parameters[1].SetValue((Helper.ScreenCenter.X + InRotation.X) / 1280);
            deathEffect.Parameters[2].SetValue((Helper.ScreenCenter.Y + InRotation.Y) / Helper.ScreenHeight);
        }

        /// <summary>
        /// Second stage of a loss: swaps the small death effect for the big explosion, deletes the
        /// ship and schedules GameOver.
        /// </summary>
        public void PrepGameOver(object sender, EventArgs e)
        {
            Active = false;

            SoundManager.Instance.PlaySound("BreakLimit", "explosion_big");

         
            // The kaboom effect is dismounted before stopping so it stays where the ship was
            // rather than follow a deleted mount.
            deathBoom.Dismount();
            deathBoom.StopEffect(false);
            // bigBoom is a scene object, not a clone, so it is moved to the ship before playing.
            bigBoom.Position = ship.Position;
            bigBoom.PlayEffect(true);

            Thrust = 0.004f;
            MoveShipRotated(0, 0);

            // The ship is only marked here; _OnUnregister later marks it again only if it is still
            // registered.
            ship.MarkForDelete = true;

            DelayedEvent delay = new DelayedEvent(1.2f);
            delay.Event += new EventHandler<EventArgs>(this.GameOver);
            Game.EventManager.Add(delay);

            deathEffect = new PostProcessEffect(Tables.radialBlur, new string[] { "width", "xcenter", "ycenter" }, false);

            Vector2 InRotation = (ship.Position - camera.Position) * 10f;
            InRotation = Helper.RotateVector(InRotation, camera.Rotation);


            deathEffect.Parameters[0].SetValue(150);
            deathEffect.Parameters[1].SetValue((Helper.ScreenCenter.X + InRotation.X) / 1280);
            deathEffect.Parameters[2].SetValue((Helper.ScreenCenter.Y + InRotation.Y) / Helper.ScreenHeight);

            // A full-strength one-second shake follows the explosion, stronger than the victory
            // path which sets none.
            shakeTime = 1f;
            shakeMag = 1f;
        }

        //Take Damage Function
        public override void DoDamage(float damage, Vector2 info)
        {
            // The global multiplier is applied first, so a multiplier of 2 turns a 100-point hit
            // into 200.
            damage *= BGResponses.DamageMult;

            // While overdrive is on, hits neither cost shields nor slow the ship.
            if (!overdrive)
            {
                // A hit shaves 0.05 off Thrust but never leaves it below 20.
                Thrust -= 0.05f;
                if (Thrust < 20f)
                {
                    Thrust = 20f;
                }

                Shields -= damage;

                // Since Thrust was just floored at 20, the thrust check passes and any hit that
                // takes shields to zero or below ends the run through Finalize(false).
                if (Shields <= 0 && Thrust > 1.0f)
                {
                    shakeMag = 1f;
                    shakeTime = 1f;
                    Shields = 0;
                    SoundManager.Instance.PlaySound("BreakLimit", "ship_critial");
                    Finalize(false);
                }
                else
                {
                    // Non-fatal hits give a short 0.2-second shake at half strength.
                    SoundManager.Instance.PlaySound("BreakLimit", "big_break");
                    shakeMag = 0.5f;
                    shakeTime = .2f;
                }
            }
        }

        //Hide Stars while not used.
        public void Hide(bool set)
        {
            // Shows or hides star slots 0-3, 5 and 6 and also removes them from or re-adds them to
            // their scene graph; slot 4 is left as it is.
            stars[0].Visible = set;
            stars[1].Visible = set;
            stars[2].Visible = set;
            stars[3].Visible = set;
            stars[5].Visible = set;
            stars[6].Visible = set;


            // Removing from the scene graph as well as hiding keeps hidden stars out of the scene
            // until Hide(true) re-adds them.
            if (!set)
            {
                stars[0].SceneGraph.RemoveObject(stars[0]);
                stars[1].SceneGraph.RemoveObject(stars[1]);
                stars[2].SceneGraph.RemoveObject(stars[2]);
                stars[3].SceneGraph.RemoveObject(stars[3]);

                stars[5].SceneGraph.RemoveObject(stars[5]);
                stars[6].SceneGraph.RemoveObject(stars[6]);
            }
            else
            {
                stars[0].SceneGraph.AddObject(stars[0]);
                stars[1].SceneGraph.AddObject(stars[1]);
                stars[2].SceneGraph.AddObject(stars[2]);
                stars[3].SceneGraph.AddObject(stars[3]);

                stars[5].SceneGraph.AddObject(stars[5]);
                stars[6].SceneGraph.AddObject(stars[6]);
            }
        }

        //BreakLimit Boost
        public void Burst(bool set)
        {
            //Thrust Emitter Data
            var emitterData = ((T2DParticleEffect)thrust).CurrentEffectData.EmitterDataList[0];
            //Light Emitter Data
            var lightData = ((T2DParticleEffect)light).CurrentEffectData.EmitterDataList[0];
            //Laser Wave Emitter
            T2DParticleEffect burstPower = burstwave as T2DParticleEffect;
            
            // Both branches edit the shared effect data of the thrust and light clones, so keys
            // added by Burst(true) are removed by Burst(false) and the calls must alternate.
            if (set) //Speed Boost
            {
                ShowBreakLimit = false;
                // Sounds play only for a controlled, non-demo ship; the looping cue is kept in
                // LimitSound to be stopped later.
                if (!Demo && Active)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "bl_start");
                    LimitSound = SoundManager.Instance.PlaySound("BreakLimit", "break_limit");
                }

                // Faster, wider thrust particles with grown light size mark the burst.
                emitterData.SpeedBase.PrimaryKey = 15.0f;
                emitterData.EmissionArcBase.PrimaryKey = 35.0f;
                // Adds a key at life time 1 to the size and colour curves; Burst(false) removes
                // these keys by index.
                emitterData.SizeXLife.AddKey(1f, 0f);
                emitterData.SizeYLife.AddKey(1f, 0f);
                emitterData.RedChannelLife.AddKey(0.209f, 0.486f);
                emitterData.GreenChannelLife.AddKey(0.205f, 0.535f);
                lightData.SizeXBase.PrimaryKey = 35f;
                lightData.SizeYBase.PrimaryKey = 26f;

                burstPower.PlayEffect(true);

                shakeTime += 0.5f;
                shakeMag = 0.5f;
                // The wave object only collides while the burst is on.
                burstwave.CollisionsEnabled = true;
            }
            else //Normal
            {
                if (!Demo && Active)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "bl_end");
                }

                // The looping cue is stopped even when sounds were not started, which is harmless
                // because of the IsPlaying check.
                if (LimitSound != null && LimitSound.IsPlaying)
                {
                    LimitSound.Stop(AudioStopOptions.AsAuthored);
                }

                // Restores the normal thrust speed and arc and the smaller light size.
                emitterData.SpeedBase.PrimaryKey = 5.0f;
                emitterData.EmissionArcBase.PrimaryKey = 9.57f;
                emitterData.SizeXLife.RemoveKey(2);
                emitterData.SizeYLife.RemoveKey(1);
                emitterData.RedChannelLife.RemoveKey(1);
                emitterData.GreenChannelLife.RemoveKey(1);
                lightData.SizeXBase.PrimaryKey = 20f;
                lightData.SizeYBase.PrimaryKey = 13f;

                // Wave collisions are turned off with the effect so the wave cannot collide
                // between bursts.
                burstPower.StopEffect(true);
                burstwave.CollisionsEnabled = false;
            }
        }

        //Move Stars and Ship
        public void MoveShipRotated(float X, float Y)
        {
            // The camera anchor moves up at Thrust every call, and the ship's Y velocity includes
            // -Thrust too, so with no input the ship keeps its place on screen.
            cameraPhysics.VelocityY = -Thrust;
            float newX = X;
            float newY = Y;
            // Stick input is remapped to world axes for each quarter-turn, e.g. at 90 degrees a
            // stick push right (X 1, Y 0) becomes world (0, -1).
            if (WorldRotation == 90.0f)
            {
                newX = Y;
                newY = -X;
            }
            else if (WorldRotation == 180.0f)
            {
                newY = -Y;
                newX = -X;
            }
            else if (WorldRotation == 270.0f)
            {
                newX = -Y;
                newY = (X);
            }

            // A stick value of 0.65 maps to 30 units per second sideways; values past 0.65 go
            // faster.
            shipPhysics.VelocityX = newX / 0.65f * 30f;
            // Pushing up uses a factor of 30, pulling down a factor of 40, so backing off is
            // faster than pushing ahead relative to the scroll.
            if (newY > 0)
            {
                shipPhysics.VelocityY = (-newY / 0.65f * 30f) - Thrust;
            }
            else
            {
                shipPhysics.VelocityY = (-newY / 0.65f * 40f) - Thrust;
            }

            //Move Stars
            ((T2DParticleEffect)stars[0]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust;
            ((T2DParticleEffect)stars[1]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .75f;
            ((T2DParticleEffect)stars[2]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .50f;
            ((T2DParticleEffect)stars[3]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .375f;

            ((T2DParticleEffect)stars[0]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 2.9f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);
            ((T2DParticleEffect)stars[1]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 3.5f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);
            ((T2DParticleEffect)stars[2]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 5.3f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);
            ((T2DParticleEffect)stars[3]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 7.6f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);

            //Move Stars
            ((T2DScroller)stars[4]).ScrollRateY = -Thrust / 20;
            ((T2DScroller)stars[5]).ScrollRateY = -Thrust / 10;
            ((T2DScroller)stars[6]).ScrollRateY = -Thrust / 5;

            // Extent is swapped at 90 and 270 degrees because the view is turned on its side, so
            // its world-space width and height trade places.
            Vector2 CameraExtent = camera.Extent;
            if (WorldRotation == 90.0f || WorldRotation == 270.0f)
            {
                CameraExtent = new Vector2(CameraExtent.Y, CameraExtent.X);
            }
            // The visible box is the camera's extent centered on its position.
            Vector2 BoundingMin = camera.Position - (CameraExtent / 2);
            Vector2 BoundingMax = BoundingMin + CameraExtent;

            // A ship outside the box is put back 2 units inside the crossed edge, each axis
            // checked on its own.
            if (ship.Position.X < BoundingMin.X)
            {
                ship.Position = new Vector2(BoundingMin.X + 2, ship.Position.Y);
            }
            if (ship.Position.Y < BoundingMin.Y)
            {
                ship.Position = new Vector2(ship.Position.X, BoundingMin.Y + 2);
            }
            if (ship.Position.X > BoundingMax.X)
            {
                ship.Position = new Vector2(BoundingMax.X - 2, ship.Position.Y);
            }
            if (ship.Position.Y > BoundingMax.Y)
            {
                ship.Position = new Vector2(ship.Position.X, BoundingMax.Y - 2);
            }
        }

        /// <summary>
        /// Same velocity and star setup as MoveShipRotated but without world-rotation remapping,
        /// the down-speed factor or screen clamping; used by the demo and the end-of-run wobble.
        /// </summary>
        public void MoveShip(float X, float Y)
        {
            // Star lifetimes below scale as 4.47 divided by the square root of Thrust, so at
            // Thrust 20 the factor is about 1 and stars[0] lives 2.9 seconds.
            cameraPhysics.VelocityY = -Thrust;

            float newX = X;
            float newY = Y;

            // Both axes use the 30 factor here, so up and down input move at the same rate.
            shipPhysics.VelocityX = newX / 0.65f * 30f;
            shipPhysics.VelocityY = (-newY / 0.65f * 30f) - Thrust;

            //Move Stars
            ((T2DParticleEffect)stars[0]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust;
            ((T2DParticleEffect)stars[1]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .75f;
            ((T2DParticleEffect)stars[2]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .50f;
            ((T2DParticleEffect)stars[3]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .375f;

            ((T2DParticleEffect)stars[0]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 2.9f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);
            ((T2DParticleEffect)stars[1]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 3.5f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);
            ((T2DParticleEffect)stars[2]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 5.3f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);
            ((T2DParticleEffect)stars[3]).CurrentEffectData.EmitterDataList[0].ParticleLifeBase.PrimaryKey = 7.6f * ((float)Math.Sqrt(Thrust) / Thrust * 4.47f);

            //Move Stars
            ((T2DScroller)stars[4]).ScrollRateY = -Thrust / 20;
            ((T2DScroller)stars[5]).ScrollRateY = -Thrust / 10;
            ((T2DScroller)stars[6]).ScrollRateY = -Thrust / 5;
        }
        /// <summary>
        /// Per-tick state shared by every ProcessTick path: laser follow, fire timer, rotation and
        /// shake animation, recharge, vibration, warp and completion.
        /// </summary>
        public void UpdateValues(float elapsed)
        {
            if (camera != null)
            {
                // Everything up to the vibration call needs a camera, which only exists after
                // SetCamera.
                Laser.MoveLaser(burstwave.Position, elapsed);

                fireTime += elapsed;

                // While a turn runs, the owner rotates by rotate × elapsed / 0.5, i.e. 90 degrees
                // spread over half a second.
                if (rotating > 0)
                {
                    rotating -= elapsed;
                    if (rotating <= 0)
                    {
                        // At the end, WorldRotation is wrapped to 0 at 360 or above, or shifted by
                        // 360 when negative, and the owner snaps to that angle to remove drift.
                        if (WorldRotation >= 360)
                        {
                            WorldRotation = 0;
                            _sceneObject.Rotation = 0;
                        }
                        else if (WorldRotation < 0)
                        {
                            WorldRotation = 360 + WorldRotation;
                            _sceneObject.Rotation = WorldRotation;
                        }
                        else
                        {
                            _sceneObject.Rotation = WorldRotation;
                        }
                    }
                    else
                    {
                        _sceneObject.Rotation += elapsed / 0.5f * rotate;
                    }
                }

                #region Shake
                // A positive shakeTime jitters the view; once it drops to or below zero the else
                // branch resets it and remounts, and exactly zero means idle.
                if (shakeTime != 0)
                {
                    if (shakeTime > 0)
                    {
                        // The owner is dismounted so its position can be set directly around
                        // cameraHold.
                        if(_sceneObject.IsMounted)
                        {
                            _sceneObject.Dismount();
                        }
                        // Each tick picks a fresh random offset up to shakeMag on each axis from
                        // the anchor, not from the last jittered spot.
                        _sceneObject.Position = cameraHold.Position + new Vector2(Helper.RandomBetween(-shakeMag, shakeMag), Helper.RandomBetween(-shakeMag, shakeMag));
                        shakeTime -= elapsed;
                        if (shakeMag > 0.1f)
                        {
                            // Magnitude fades by 0.005 per tick but stops fading at 0.1, e.g. 0.5
                            // takes about 80 ticks to reach 0.1.
                            shakeMag -= 5f / 1000f;
                        }
                    }
                    else
                    {
                        // Remounting with rotation tracking off puts the view back on the anchor
                        // without inheriting its rotation.
                        shakeTime = 0;
                        shakeMag = 0;
                        _sceneObject.Mount(cameraHold, "", false);
                        _sceneObject.TrackMountRotation = false;
                    }
                }
                #endregion

                // Recharge and the break-limit clamp run only for a live, controlled ship.
                if (Active && ship.CollisionsEnabled)
                {
                    // Recharge is per second, e.g. a rate of 5 over a 0.016-second tick adds 0.08.
                    Shields += ShieldRecharge * elapsed;
             
                    //Clamp Shield
                    if (Shields > ShieldMAX)
                    {
                        Shields = ShieldMAX;
                    }
                    //Clamp Limit
                    if (BreakLimit >= BreakLimitMAX) //Over Limit
                    {
                        BreakLimit = BreakLimitMAX;
                        // The break-limit event is raised once per fill; Burst(true) clears
                        // ShowBreakLimit so the next fill raises it again.
                        if (!overdrive && !ShowBreakLimit)
                        {
                            ShowBreakLimit = true;
                            BreakLimitEvent breakEvent = new BreakLimitEvent(2, Helper.ScreenCenter, new Vector2(240, 40));
                            Game.EventManager.Add(breakEvent);
                        }
                    }
                }

                // Rumble follows the shake magnitude, so both motors stop once shakeMag returns to
                // zero.
                if (GameObjects.GameOptions.Vibration && !Demo)
                {
                    GamePad.SetVibration((PlayerIndex)Controls.GamerInput, shakeMag / 2, shakeMag / 2);
                }
            }

            //Camera moving over for warp effect.
            if (cameraTime > 0)
            {
                // The warp step is scaled to elapsed time against a 60 Hz frame, so a 30 Hz tick
                // moves twice the step.
                cameraTime -= elapsed;
                // The ship and the anchor move together so the ship keeps its screen spot during
                // the warp.
                ship.Position = ship.Position + new Vector2(cameraMovePerFrame * (elapsed / 0.01667f), 0.0f);
                cameraHold.Position = cameraHold.Position + new Vector2(cameraMovePerFrame * (elapsed / 0.01667f), 0.0f);
                // The warp ends when the anchor is within 0.5 units of the target or the second
                // runs out, and either way the anchor snaps to the exact target X.
                if (Math.Abs(cameraHold.Position.X - CameraXTarget) < 0.5f || cameraTime < 0)
                {
                    cameraTime = 0;
                    cameraHold.Position = new Vector2(CameraXTarget, cameraHold.Position.Y);
                }
            }

            //Update End Percent
            if (CompletionPercent < 100f)
            {
                // The distance to a point at the ship's own X is just the vertical gap to
                // EndPoint.
                Vector2 end = new Vector2(ship.Position.X, EndPoint);
                float currentDis = Vector2.Distance(ship.Position, end);
                // Percent falls linearly with the gap over 17133 units, e.g. a gap of 8566.5 gives
                // 50.
                CompletionPercent = (float) Math.Round((1f - currentDis / 17133f) * 100f, 2);
                if (CompletionPercent > 100f)
                {
                    CompletionPercent = 100f;
                }
                else if (ship.Position.Y < EndPoint)
                {
                    // Past the finish line the gap grows again, so any ship above EndPoint is
                    // pinned at 100.
                    CompletionPercent = 100f;
                }
            }
        }

        /// <summary>
        /// Turns right-stick aim into a world fire direction whose forward part is always at least
        /// 0.1, so shots never go backward or sideways-only.
        /// </summary>
        public Vector2 RotatedFire(float X, float Y)
        {
            // Scaling by 1/0.65 makes a stick value of 0.65 or more count as full, e.g. 0.325
            // becomes 0.5.
            X = MathHelper.Clamp(X / 0.65f, -1f, 1f);
            Y = MathHelper.Clamp(Y / 0.65f, -1f, 1f);

            float newX = X;
            float newY = Y;
            
            // At each quarter-turn the stick axis that points forward in world space has its sign
            // forced forward and is clamped to [0.1, 1]; the other axis maps to world X.
            if (WorldRotation == 90.0f)
            {
                newX = Y;
                if (X < 0)
                {
                    X = -X;
                }
                // E.g. at 90 degrees the stick's X becomes forward, so stick (-0.65, 0.2) gives X
                // 0.31 and forward 1.
                newY = MathHelper.Clamp(X, 0.1f, 1f);
            }
            else if (WorldRotation == 180.0f)
            {
                if (Y > 0)
                {
                    Y = -Y;
                }
                newY = MathHelper.Clamp(-Y, 0.1f, 1f);
                newX = -X;
            }
            else if (WorldRotation == 270.0f)
            {
                if (X > 0)
                {
                    X = -X;
                }
                newX = -Y;
                newY = MathHelper.Clamp(-X, 0.1f, 1f);
            }
            else
            {
                // At 0 degrees stick Y is made positive, so stick (0.3, -0.65) becomes (0.46, 1)
                // before the flip below.
                if (Y < 0)
                {
                    Y = -Y;
                }
                newY = MathHelper.Clamp(Y, 0.1f, 1f);
            }

            // Y is negated because forward on screen is negative Y, matching the (0, -1) used for
            // straight shots.
            return new Vector2(newX, -(newY));
        }

        //Sim.ITickObject Methods
        public override void ProcessTick(Move move, float dt)
        {
            // Normal play needs a move and a collidable ship; after Finalize turns collisions off
            // the code falls through to the end-of-run paths below.
            if (move != null && ship.CollisionsEnabled)
            {
                #region Verify Gamepad
                // The device is looked up each tick by the current gamer input index.
                gamePad = InputManager.Instance.GetDevice(Controls.GamerInput) as XGamePadDevice;
                #endregion

                // A lost controller opens the pause menu; passing 1 clears its 0.1 press
                // threshold.
                if (gamePad.HasBeenDisconnected)
                {
                    PauseMenu(1f);
                }

                // Timers and animation update before thrust changes, so rotation, shake and
                // recharge use this tick's dt.
                UpdateValues(dt);
                if (Active)
                {
                    //OverDrive
                    MoveTrigger bTrigger = move.Triggers[1];
                    // Trigger slot 1 (left trigger, or Space) holds overdrive only while
                    // break-limit time remains.
                    if (bTrigger.Value > 0.1f && this.BreakLimit > 0)
                    {
                        // The first overdrive tick adds burstRate once and starts the burst; later
                        // ticks accelerate faster than normal and keep extending the shake.
                        if (!overdrive)
                        {
                            Thrust += burstRate;
                            overdrive = true;
                            Burst(true);
                        }
                        else
                        {
                            // Overdrive acceleration per 60 Hz frame is 0.01 plus 0.005 per
                            // difficulty step, e.g. 0.02 at difficulty 2, scaled by dt against
                            // 1/60 second.
                            Thrust += (0.01f + 0.005f * (int)GameObjects.CurrentGame.Difficulty.DifficultySetting) * (dt / 0.016667f);
                            shakeTime += dt;
                        }

                        // The previous value lets the warning play only on the tick that crosses
                        // 2.5 seconds downward.
                        float preTime = this.BreakLimit ;
                        this.BreakLimit -= dt;

                        // Starting exactly at 2.5 and dropping below also counts as a crossing.
                        if (preTime >= 2.5f && this.BreakLimit < 2.5f)
                        {
                            SoundManager.Instance.PlaySound("BreakLimit", "bl_warning");
                        }
                        if (this.BreakLimit < 0)
                        {
                            this.BreakLimit = 0;
                        }
                    }
                    else
                    {
                        // Releasing undoes the burst and removes burstRate again; normal
                        // acceleration then adds 0.001 plus 0.0005 per difficulty step per 60 Hz
                        // frame, e.g. 0.002 at difficulty 2, or about 0.12 per second.
                        if (overdrive)
                        {
                            Burst(false);
                            overdrive = false;
                            Thrust -= burstRate;
                        }
                        //Constant Thrust Increase Over Time (Accel)
                        Thrust += (0.001f + 0.0005f * (int)GameObjects.CurrentGame.Difficulty.DifficultySetting) * (dt / 0.016667f);
                    }

                    //Fire Gun
                    if (Math.Abs(move.Sticks[1].X) > 0.6f || Math.Abs(move.Sticks[1].Y) > 0.6f)
                    {
                        // Right-stick aim past 0.6 on either axis fires in the RotatedFire
                        // direction; fireTime is shared by both weapons and reset on each shot.
                        if (Weapon.Active && Weapon.RateOfFire <= fireTime)
                        {
                            fireTime = 0.0f;
                            Weapon.Fire(burstwave, -Thrust, RotatedFire(move.Sticks[1].X, move.Sticks[1].Y));
                        }
                        else if (Weapon.Active && DefaultWeapon.RateOfFire <= fireTime)
                        {
                            // DefaultWeapon fires only when Weapon's own rate has not yet allowed
                            // a shot, so a slower Weapon leaves gaps the default fills.
                            fireTime = 0.0f;
                            DefaultWeapon.Fire(burstwave, -Thrust, RotatedFire(move.Sticks[1].X, move.Sticks[1].Y));
                        }
                    }
                    else if (move.Buttons[0].Pushed || move.Triggers[0].Value > 0.1f)
                    {
                        // Button A, Z, the right trigger or X fire straight ahead, using the same
                        // weapon choice as aimed fire.
                        if (Weapon.Active && Weapon.RateOfFire <= fireTime)
                        {
                            fireTime = 0.0f;
                            Weapon.Fire(burstwave, -Thrust, new Vector2(0, -1));
                        }
                        else if (Weapon.Active && DefaultWeapon.RateOfFire <= fireTime)
                        {
                            fireTime = 0.0f;
                            DefaultWeapon.Fire(burstwave, -Thrust, new Vector2(0, -1));
                        }
                    }
                    else
                    {
                        // With no fire input the laser is turned off each tick.
                        Laser.Active = false;
                    }

                    //Cap Max Speed
                    if (overdrive && Thrust > 100)
                    {
                        // Thrust is capped at 100 in overdrive and 50 otherwise; after release,
                        // subtracting burstRate happens before the lower cap applies.
                        Thrust = 100f;
                    }
                    else if (!overdrive && Thrust > 50)
                    {
                        Thrust = 50f;
                    }

                    // Movement comes last so it uses this tick's final Thrust.
                    MoveShipRotated(move.Sticks[0].X, move.Sticks[0].Y);
                }
                // Returning here keeps the end-of-run paths from also running in normal play.
                return;
            }

            // The demo ship takes no input and just keeps camera and stars moving at Thrust.
            if(Demo)
            {
                // Zero input moves the ship at the camera's speed so it keeps its screen spot.
                MoveShip(0, 0);
            }
            else if (!ship.CollisionsEnabled && Active)
            {
                // During the three-second wait after Finalize, the ship wobbles around the camera
                // and the laser stays off.
                Laser.Active = false;

                // Shields are zero after both a fatal hit and Finalize(true), so both endings keep
                // extending the shake through the wait.
                if (Shields <= 0f)
                {
                    shakeTime += dt;
                }
                UpdateValues(dt);
                // Every 0.2 seconds a new random target is picked up to 10 units sideways and 20
                // vertically from the camera.
                targetEndTime -= dt;
                if (targetEndTime < 0)
                {
                    targetEndTime = 0.2f;
                    wobbleTarget = new Vector2(Helper.RandomBetween(-10, 10), Helper.RandomBetween(-20, 20));
                }

                // Steering input is the gap to the target, clamped per axis to ±1 so the ship
                // drifts rather than jumps.
                Vector2 distance = (camera.Position + wobbleTarget - ship.Position);
                distance = new Vector2(MathHelper.Clamp(distance.X, -1f, 1f), MathHelper.Clamp(distance.Y, -1f, 1f));

                // Y is negated because MoveShip treats positive Y as upward and subtracts it from
                // velocity.
                MoveShip(distance.X, -distance.Y);
            }
            else if(!ship.CollisionsEnabled && !Active)
            {
                // After a prep step sets Active false, only timers, shake, warp and completion
                // keep updating.
                UpdateValues(dt);
            }
        }


        /// <summary>
        /// Left empty, so no interpolation between ticks is done.
        /// </summary>
        public override void InterpolateTick(float k)
        {
        }
        /// <summary>
        /// Only the base state is copied; this component's own fields are not.
        /// </summary>
        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
        }

        /// <summary>
        /// Attaches the camera to the owner scene object so the shake and rotation applied to the
        /// owner reach the view.
        /// </summary>
        public void SetCamera(T2DSceneCamera newCam)
        {
            camera = newCam;
            // Mounted with rotation tracking off, so the camera's rotation is driven only by
            // RotateWorld's animation.
            camera.Mount(_sceneObject, "playerCamera", new Vector2(0, 0), 0f, false);

            camera.TrackMountRotation = false;
            // Demo views start turned 90 degrees.
            if (Demo)
            {
                RotateWorld(90f);
            }
        }

        /// <summary>
        /// Starts play with a new camera: visible, controllable, collidable, with input bound and
        /// rank bonuses applied for non-demo ships.
        /// </summary>
        public void Activate(T2DSceneCamera cam)
        {
            SetCamera(cam);
            // Unlike the parameterless Activate, this enables the ship without checking Shields.
            _sceneObject.Visible = true;
            Active = true;
            _sceneObject.CollisionsEnabled = true;

            // Rank setup runs only while Weapon.Rank is 0; setting it from the profile below stops
            // later calls from applying the bonuses again, as long as the rank index is nonzero.
            if (!Demo)
            {
                SetupInputMap(_sceneObject);
                if (Weapon.Rank == 0)
                {
                    // A missing rank state or rank list is replaced with a new one before the
                    // profile's rank is read.
                    if (GameObjects.CurrentGame.Rank == null || GameObjects.CurrentGame.Rank.Ranks == null)
                    {
                        GameObjects.CurrentGame.Rank = RankState.New();
                    }

                    RankEntry rankT = GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName);

                    // Ranks 3, 7, 11… raise ShieldMAX 5% and ranks 4, 8, 12… raise recharge 5%,
                    // e.g. rank 8 multiplies each by 1.05 twice, about 1.1025.
                    for(int i = 1; i < rankT.rankIndex + 1; i++)
                    {
                        //Every 4 Ranks, Add 5%
                        if (i % 4 == 3)
                        {
                            ShieldMAX *= 1.05f;
                        }
                        if (i % 4 == 0)
                        {
                            ShieldRecharge *= 1.05f;
                        }
                    }
                    
                    Shields = ShieldMAX;
                    // Both weapons take the profile's rank index before their InitialRank calls.
                    Weapon.Rank = GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName).rankIndex;
                    DefaultWeapon.Rank = Weapon.Rank;
                    Weapon.InitialRank();
                    DefaultWeapon.InitialRank();

                    //Adjust Collision for Mode
                    if (Game.DisplayMode == Game.ViewMode.SD)
                    {
                        // In SD display mode the owner object is resized.
                        SceneObject.Size = new Vector2(150.130f, 115.703f);
                    }
                }
            }
        }

        /// <summary>
        /// Used by Resume: it re-enables the ship only if shields remain, but still rebinds input
        /// and may apply rank bonuses.
        /// </summary>
        public void Activate()
        {
            // A ship with zero shields stays hidden and inactive, so resuming during an ending
            // does not restart play.
            if (Shields > 0f)
            {
                _sceneObject.Visible = true;
                Active = true;
                _sceneObject.CollisionsEnabled = true;
            }
            // Input is rebound here because PauseMenu's pop-up and Finalize may have replaced or
            // cleared the bindings.
            if (!Demo)
            {
                SetupInputMap(_sceneObject);

                // Same one-time rank setup as Activate(cam); see the loop there for the bonus
                // steps.
                if (Weapon.Rank == 0)
                {
                    if (GameObjects.CurrentGame.Rank == null || GameObjects.CurrentGame.Rank.Ranks == null)
                    {
                        GameObjects.CurrentGame.Rank = RankState.New();
                    }

                    RankEntry rankT = GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName);

                    // Ranks 3, 7, 11… raise ShieldMAX and ranks 4, 8, 12… raise ShieldRecharge by
                    // 5% each.
                    for (int i = 1; i < rankT.rankIndex + 1; i++)
                    {
                        //Every 4 Ranks, Add 5%
                        if (i % 4 == 3)
                        {
                            ShieldMAX *= 1.05f;
                        }
                        if (i % 4 == 0)
                        {
                            ShieldRecharge *= 1.05f;
                        }
                    }

                    // Shields refill to the possibly raised cap.
                    Shields = ShieldMAX;
                    Weapon.Rank = GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName).rankIndex;
                    DefaultWeapon.Rank = Weapon.Rank;
                    Weapon.InitialRank();
                    DefaultWeapon.InitialRank();

                    //Adjust Collision for Mode
                    if (Game.DisplayMode == Game.ViewMode.SD)
                    {
                        SceneObject.Size = new Vector2(150.130f, 115.703f);
                    }
                }
            }

        }

        #region Interface Calls
        /// <summary>
        /// Adds val degrees to the world turn and starts a 500 ms camera rotation that UpdateValues
        /// finishes by snapping to WorldRotation.
        /// </summary>
        public void RotateWorld(float val)
        {
            // If the engine's scene camera has been replaced, the old one stops tracking rotation
            // and the new one is used from here on.
            if (Game.SceneCamera != camera)
            {
                camera.TrackMountRotation = false;
                camera = Game.SceneCamera;
            }
            // WorldRotation can go past 360 or below 0 here; UpdateValues wraps it when the
            // animation ends.
            WorldRotation += val;
            camera.AnimateRotation(WorldRotation, 500f, InterpolationMode.Linear);
            // Matches the 500 ms camera animation in seconds.
            rotating = 0.5f;
        }


        /// <summary>
        /// Bound to Start and C; val is the press value, so only presses above 0.1 toggle pause.
        /// </summary>
        public void PauseMenu(float val)
        {
            // Pressing while paused only unpauses here; Active is restored through the menu's
            // Resume handler.
            if (val > 0.1f)
            {
                if(!GameObjects.Paused)
                {
                    // Game time stops and control is turned off before the pop-up is added.
                    Active = false;
                    GameObjects.Paused = true;
                    Game.Instance.Engine.GameTimeScale = 0;
                    string header = "Paused";
                    SpriteFont font = Fonts.TextFont;
                    string[] sPauseMenu = {"Resume", "Options", "Quit", };
                    Texture2D[] textures = { Tables.loadingTextures[2], Tables.loadingTextures[3] };
                    Rectangle[] recList = { new Rectangle(25, 275, 512, 253), new Rectangle(768, 200, 512, 512), };

                    // The three entries map in order to Resume, Options and Quit.
                    PopUpMenuScreen MenuMap = new PopUpMenuScreen(header, font, sPauseMenu, textures, recList);
                    MenuMap.Menu1 += new EventHandler<EventArgs>(this.Resume);
                    MenuMap.Menu2 += new EventHandler<EventArgs>(this.Options);
                    MenuMap.Menu3 += new EventHandler<EventArgs>(this.Quit);
                    Game.ScreenManager.AddScreen(MenuMap);
                }
                else
                {
                    // This branch does not set Active back, so control stays off until Activate
                    // runs.
                    GameObjects.Paused = false;
                    Game.Instance.Engine.GameTimeScale = 1;
                }

                //Don't allow players to instantly skip.
                Game.EventManager.AddToCombos(Buttons.Start);
            }
            
        }
        /// <summary>
        /// Clears the pause flag and calls Activate() to rebind input, then restarts time only if
        /// shields remain, so a paused ending stays frozen.
        /// </summary>
        public void Resume(object sender, EventArgs e)
        {
            GameObjects.Paused = false;
            // Activate() re-enables the ship only when Shields are above zero.
            Activate();
            if (Shields > 0)
            {
                Game.Instance.Engine.GameTimeScale = 1;
            }
        }
        /// <summary>
        /// Opens the options screen from the pause menu; closing it runs Resume.
        /// </summary>
        public void Options(object sender, EventArgs e)
        {
            OptionsMenuScreen Options = new OptionsMenuScreen("Resume Game");
            // Resume runs on close, so leaving options also leaves the pause.
            Options.OnClose += new EventHandler<EventArgs>(this.Resume);
            Game.ScreenManager.AddScreen(Options);
        }
        /// <summary>
        /// Saves, unpauses with time restored and ends any blur left by a prep step before leaving
        /// play.
        /// </summary>
        public void Quit(object sender, EventArgs e)
        {
            // Saving first persists settings and scores before the screens change.
            Game.ScreenManager.Storage.Save();
            GameObjects.Paused = false;
            Game.Instance.Engine.GameTimeScale = 1;
            // deathEffect is only set by the prep steps, so it is null for a normal quit.
            if (deathEffect != null)
            {
                deathEffect.EndEffect();
            }
            // These buttons are added to the combos as on the pause toggle, so presses still held
            // are not acted on at once.
            Game.EventManager.AddToCombos(Buttons.Back);
            Game.EventManager.AddToCombos(Buttons.Start);
            Game.EventManager.AddToCombos(Buttons.LeftShoulder);
            Game.EventManager.AddToCombos(Buttons.RightShoulder);
        }

        #endregion

        /// <summary>
        /// Makes Player the gamer's control object and rebuilds every binding after clearing the
        /// old ones, so calling it again does not double-bind.
        /// </summary>
        public void SetupInputMap(TorqueObject Player)
       {
            PlayerManager.Instance.GetPlayer(Controls.GamerInput).ControlObject = Player;
            // Unbinding first clears the menu bindings or the empty set left by Finalize.
            Controls.UnbindAllInput();
            ControlInt = Helper.GetNewInt();
            Controls.ControlOwner = ControlInt;

            // Start toggles PauseMenu directly as an action, outside the move structure.
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Start, PauseMenu);

            //Ship Control
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.RightTrigger, MoveMapTypes.TriggerAnalog, 0);
            // Right trigger feeds trigger slot 0 (fire) and the left trigger slot 1 (overdrive),
            // as ProcessTick reads them.
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.LeftTrigger, MoveMapTypes.TriggerAnalog, 1);
            // A feeds button slot 0, which also fires straight ahead.
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.A, MoveMapTypes.Button, 0);
            // Left stick and the D-pad drive stick 0 (movement); the right stick drives stick 1
            // (aim).
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.LeftThumbX, MoveMapTypes.StickAnalogHorizontal, 0);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.LeftThumbY, MoveMapTypes.StickAnalogVertical, 0);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.RightThumbX, MoveMapTypes.StickAnalogHorizontal, 1);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.RightThumbY, MoveMapTypes.StickAnalogVertical, 1);
            // D-pad directions act as digital full presses on the movement stick.
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Down, MoveMapTypes.StickDigitalDown, 0);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Up, MoveMapTypes.StickDigitalUp, 0);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Left, MoveMapTypes.StickDigitalLeft, 0);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Right, MoveMapTypes.StickDigitalRight, 0);

            // A negative index means no keyboard was found, and only gamepad bindings are made.
            int KeyInt = InputManager.Instance.FindDevice(Controls.Keyboard);

            if (KeyInt >= 0)
            {
                // Z and X fire ahead; Space holds overdrive as trigger slot 1.
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.Z, MoveMapTypes.Button, 0);
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.X, MoveMapTypes.TriggerDigital, 0);
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.Space, MoveMapTypes.TriggerDigital, 1);

                // C toggles pause like Start.
                Controls.MenuInput.BindAction(KeyInt, (int)Keys.C, PauseMenu);

                //Extra Movement
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.Right, MoveMapTypes.StickDigitalRight, 1);
                // Arrow keys aim on stick 1, WASD below moves on stick 0.
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.Left, MoveMapTypes.StickDigitalLeft, 1);
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.Up, MoveMapTypes.StickDigitalUp, 1);
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.Down, MoveMapTypes.StickDigitalDown, 1);

                // WASD mirrors the left stick on movement stick 0.
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.D, MoveMapTypes.StickDigitalRight, 0);
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.A, MoveMapTypes.StickDigitalLeft, 0);
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.W, MoveMapTypes.StickDigitalUp, 0);
                Controls.MenuInput.BindMove(KeyInt, (int)Keys.S, MoveMapTypes.StickDigitalDown, 0);
            }
        }

        //Handle Collision
        public void DoCollide(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info, ref T2DResolveCollisionDelegate resolve, ref T2DCollisionMaterial physicsMaterial)
        {
            //Damage Ship
            DamageableComponent EnemyBeingCollidedWith = theirObject.Components.FindComponent<DamageableComponent>();

            // The hit info passed on is the contact normal scaled per axis by our velocity, so a
            // still ship passes a zero vector.
            Vector2 rotatedInfo = info.Normal;
            if (ourObject.Physics != null)
            {
                rotatedInfo *= ourObject.Physics.Velocity;
            }

            // Any object with a damageable component takes 100 damage per contact, before any tile
            // handling.
            if (EnemyBeingCollidedWith != null)
            {
                EnemyBeingCollidedWith.DoDamage(100f, rotatedInfo);
            }

            //Break Tile
            if (theirObject is T2DTileLayer)
            {
                // Tile layers break the touched tile, award points and run the tile profile's
                // collide callback.
                T2DTileLayer TileGrid = theirObject as T2DTileLayer;
                // Stepping back along the normal puts the point inside the touched tile rather
                // than on its edge.
                Vector2 rotatePoint = info.Position - info.Normal;

                // For a rotated grid the point is rotated about the grid's position by the grid's
                // rotation before picking.
                if (TileGrid.Rotation != 0) //Back it out.
                {
                    rotatePoint = Helper.RotateVector((rotatePoint - TileGrid.Position), TileGrid.Rotation) + TileGrid.Position;
                }

                // No tile under the point ends handling with no score or sound.
                T2DTileObject tile = TileGrid.PickTile(rotatePoint);
                if (tile == null)
                {
                    return;
                }

                // Clearing life and later switching the tile to the blank type removes it from
                // play.
                tile.Life = 0;

                //Destroy Tile
                TileProfile Profile = TileGrid.Components.FindComponent<BackgroundComponent>().TileProfiles[tile.TileProfile];
                SoundManager.Instance.PlaySound("BreakLimit", Tables.soundEffects[Profile.SoundString]);
                // The popup position uses the same camera-relative, ×10, rotated offset as the
                // blur center.
                Vector2 fixPoint = (info.Position - info.Normal * 2f - camera.Position) * 10f;
                fixPoint = Helper.RotateVector(fixPoint, camera.Rotation);

                // Points scale with speed as Profile.Points × Thrust / 10, e.g. 10 points at
                // Thrust 30 give 30; with popups hidden they are added directly to the score.
                if (!GameObjects.GameOptions.HidePoints)
                {
                    Game.EventManager.AddScore(1f, Helper.ScreenCenter + fixPoint, new Vector2(1200, 80), (int)(Profile.Points * (Thrust / 10f)));
                }
                else
                {
                    GameObjects.CurrentGame.CurrentScore.Score += (int)(Profile.Points * (Thrust / 10f));
                }

                // The blank tile type replaces the broken one using the global blank id.
                tile.TileType = TileGrid.TileTypes[BGResponses.BlankTypeID];

                //Activate Function        
                if(Profile.Collide != null)
                {
                    // The static parent layer and profile are set first so the profile's callback
                    // can read them.
                    BGResponses.ParentLayer = TileGrid;
                    BGResponses.Profile = Profile;
                    Profile.Collide(tile, ourObject, info, ref resolve, ref physicsMaterial);
                }
            }
        }

        #region End Methods
        /// <summary>
        /// Builds the ship from clones of the editor templates, sets starting values, finds the
        /// star layers and registers for ticks; false means the owner is not a scene object.
        /// </summary>
        protected override bool _OnRegister(TorqueObject owner)
        {
            // Base registration must succeed and the owner must be a scene object before anything
            // is cloned.
            if (!base._OnRegister(owner) || !(owner is T2DSceneObject)) return false;

            // Cached before setup because SetCamera, the shake and the rotation code all use it.
            _sceneObject = base.Owner as T2DSceneObject;

            // Clones go in the template ship's folder.
            TorqueFolder SceneFolder = Tship.Folder;

            //Init Clones of Objects Read in from Scene Editor
            ship = Tship.Clone() as T2DSceneObject;
            // Each clone is registered before mounting so it exists in the object database.
            ship.Folder = SceneFolder;
            TorqueObjectDatabase.Instance.Register(ship);

            T2DCollisionComponent shipCollide = ship.Collision;
            // Ship contacts go to DoCollide for damage and tile breaking.
            shipCollide.OnCollision += new T2DOnCollisionDelegate(DoCollide);

            shipEngine = TshipEngine.Clone() as T2DSceneObject;
            shipEngine.Folder = SceneFolder;
            TorqueObjectDatabase.Instance.Register(shipEngine);
            // Mounting at the named link points makes the effects follow the ship; the thrust and
            // burst effects below also turn off rotation tracking.
            shipEngine.Mount(ship, "engine", true);

            thrust = Tthrust.Clone() as T2DSceneObject;
            thrust.Folder = SceneFolder;
            TorqueObjectDatabase.Instance.Register(thrust);
            thrust.Mount(ship, "Burn", true);
            // The template's effect is stopped after cloning so only the mounted clone keeps
            // emitting.
            thrust.TrackMountRotation = false;
            ((T2DParticleEffect)Tthrust).StopEffect(false);

            light = Tlight.Clone() as T2DSceneObject;
            light.Folder = SceneFolder;
            TorqueObjectDatabase.Instance.Register(light);
            light.Mount(ship, "", true);
            ((T2DParticleEffect)Tlight).StopEffect(false);

            burstwave = Tburstwave.Clone() as T2DSceneObject;
            burstwave.Folder = SceneFolder;
            TorqueObjectDatabase.Instance.Register(burstwave);
            burstwave.Mount(ship, "burst", true);

            burstwave.TrackMountRotation = false;
            ((T2DParticleEffect)Tburstwave).StopEffect(false);

            // Burst must run after thrust, light and burstwave are cloned, since it edits their
            // effect data; demo ships start in burst mode.
            if (!Demo)
            {
                Burst(false);
            }
            else
            {
                Burst(true);
            }

            // Both physics lookups must succeed before the first move call, which writes their
            // velocities.
            shipPhysics = ship.Components.FindComponent<T2DPhysicsComponent>();
            cameraPhysics = cameraHold.Components.FindComponent<T2DPhysicsComponent>();

            // The ship starts at the owner's place, which is also where the camera sits.
            ship.Position = _sceneObject.Position;

            //Same as No RotationMounting Tracking
            _sceneObject.TrackMountRotation = false;

            //Shields
            if (!Demo)
            {
                // Demo ships keep their editor shield cap unscaled.
                ShieldMAX *= BGResponses.ShipMult;
            }

            Shields = ShieldMAX; //Init Shield
            // Break-limit time starts at a quarter of the maximum, times ShipMult, e.g. 10 × 0.25
            // × 1 gives 2.5.
            BreakLimit = (BreakLimitMAX * 0.25f) * BGResponses.ShipMult;

            // Thrust is set before the stars are given their first speeds.
            Thrust = StartingThrust; //Init Thrust

            //Find Stars
            stars[0] = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("stars1");
            // The seven layers are found by name; their order must match the particle/scroller
            // casts used everywhere else.
            stars[1] = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("stars2");
            stars[2] = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("stars3");
            stars[3] = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("stars4");
            stars[4] = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("stars5");
            stars[5] = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("stars6");
            stars[6] = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("stars7");

            //Start Stars
            ((T2DParticleEffect)stars[0]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust;
            ((T2DParticleEffect)stars[1]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .75f;
            ((T2DParticleEffect)stars[2]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .50f;
            ((T2DParticleEffect)stars[3]).CurrentEffectData.EmitterDataList[0].SpeedBase.PrimaryKey = Thrust * .25f;
            ((T2DScroller)stars[4]).ScrollRateY = -Thrust / 20;

            //Make Sure Weapons Go to Player
            if (DefaultWeapon != null)
            {
                // Weapons are set up here only when given, but ProcessTick and Activate use both
                // without null checks.
                DefaultWeapon.Set();
            }
            if (Weapon != null)
            {
                Weapon.Set();
            }

            // Overrides any editor value with the owner's BulletComponent.
            Bullets = _sceneObject.Components.FindComponent<BulletComponent>();
            //Demo Stuff
            if (Demo)
            {
                // The demo ship is moved 30 units left and 20 down from the owner.
                ship.Position -= new Vector2(30.0f, -20.0f);
            }
            else //Keep Reference to Ship
            {
                // Non-demo ships publish themselves to the current game and reset its played time.
                GameObjects.CurrentGame.Ship = this;
                GameObjects.CurrentGame.Played = new TimeSpan();
            }

            // Needed for ProcessTick to be called at all.
            ProcessList.Instance.AddTickCallback(Owner, this);

            // bigBoom is used as found, while kaboom is cloned onto the ship below.
            bigBoom = TorqueObjectDatabase.Instance.FindObject("bigboom") as T2DParticleEffect;

            deathBoom = TorqueObjectDatabase.Instance.FindObject("kaboom") as T2DParticleEffect;
            // The clone is mounted at the burst point so the loss effect plays on the ship; the
            // field then holds the clone, not the scene original.
            if(deathBoom != null)
            {
                T2DSceneObject deathClone = deathBoom.Clone() as T2DSceneObject;
                deathClone.Folder = SceneFolder;
                TorqueObjectDatabase.Instance.Register(deathClone);
                deathClone.Mount(ship, "burst", true);
                deathClone.TrackMountRotation = false;
                deathBoom.StopEffect(false);
                // Both the original and the clone are stopped so neither plays until Finalize
                // starts it.
                deathBoom = deathClone as T2DParticleEffect;
                deathBoom.StopEffect(false);
            }

            // Laser setup and the collect effect lookup happen last, after the ship exists.
            Laser.SetUp();
            BGResponses.Collect = TorqueObjectDatabase.Instance.FindObject("collect") as T2DParticleEffect;
            return true;
        }

        /// <summary>
        /// Marks the clones made in _OnRegister for deletion, skipping any already unregistered.
        /// </summary>
        protected override void _OnUnregister()
        {
            // The ship may already be gone after PrepGameOver marked it, hence the check.
            if (ship.IsRegistered) { ship.MarkForDelete = true; }
            if (shipEngine.IsRegistered) { shipEngine.MarkForDelete = true; }
            if (thrust.IsRegistered) { thrust.MarkForDelete = true; }
            if (light.IsRegistered) { light.MarkForDelete = true; }
            if (burstwave.IsRegistered) { burstwave.MarkForDelete = true; }
            if (deathBoom != null && deathBoom.IsRegistered) { deathBoom.MarkForDelete = true; }

            // Clearing the references leaves no pointers to deleted clones.
            ship = null;
            shipEngine = null;
            thrust = null;
            light = null;
            burstwave = null;
            base._OnUnregister();
        }

        /// <summary>
        /// Adds no interfaces beyond the base class.
        /// </summary>
        protected override void _RegisterInterfaces(TorqueObject owner)
        {
            base._RegisterInterfaces(owner);
        }
        #endregion
    }
}
