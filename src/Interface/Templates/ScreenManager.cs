/*
 * Keeps an ordered list of game screens and runs them each frame, along with floating text
 * effects, the current game and sign-in based online score sync. Update first advances text
 * effects and the current game unless paused, then walks a copy of the screen list from top to
 * bottom, so the first active screen gets input and every screen under an active non-popup is told
 * it is covered. Draw paints pre-effects, then every visible screen from bottom to top inside one
 * sprite batch, then event and debug output, and then a final pass. Screens join and leave only
 * through AddScreen and RemoveScreen, which also load or unload their content.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using BreakLimit.Interface.Text.Effects;
using BreakLimit.Globals;
using BreakLimit.Gameplay.Storage;
using BreakLimit.Gameplay.Classes;
using Microsoft.Xna.Framework.GamerServices;
using DalriNo;

namespace BreakLimit.Interface.Templates
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// One loop index shared by the loops in Update and Draw; each loop resets it, so its value
        /// carries no meaning between loops.
        /// </summary>
        int tempInt;
        Viewport viewport;
        /// <summary>
        /// Set per frame in Update: it starts true when the game window is inactive and turns true
        /// once an active screen has taken input, so screens lower in the stack see focus as taken.
        /// </summary>
        bool otherScreenHasFocus;
        bool coveredByOtherScreen;
        /// <summary>
        /// Holds the screen currently being updated, reused across frames so the loop allocates
        /// nothing.
        /// </summary>
        GameScreen screen;
        IGraphicsDeviceService graphicsDeviceService;
        ContentManager content;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Blank texture that DrawRectangle, DrawGradiantBGBox and FadeBackBufferToBlack stretch
        /// and tint to fill rectangles; it stays null until LoadContent runs.
        /// </summary>
        public Texture2D blankTexture;

        public FileManager Storage { get; set; }

        Rectangle titleSafeArea;

        SignedInGamer gamer = null;

        public GameTime LastTime { get; set; }
        public List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        List<GameScreen> screensToDraw = new List<GameScreen>();
        /// <summary>
        /// TextEffect returns this live list rather than a copy, so callers add effects straight
        /// into it; Update advances them and drops those that report IsDisposed.
        /// </summary>
        private List<TextEffect> textEffects = new List<TextEffect>();
        public List<TextEffect> TextEffect { get { return textEffects; } }

        bool traceEnabled;
        /// <summary>
        /// Scratch list reused every frame to collect finished effects, so they can be removed
        /// after the update pass instead of while the list is being indexed.
        /// </summary>
        List<TextEffect> removeEffects = new List<TextEffect>();
        #endregion

        #region Properties

        public GraphicsDevice GraphicsDevice
        {
            get { return base.GraphicsDevice; }
        }

        public ContentManager Content
        {
            get { return content; }
        }

        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /// <summary>
        /// Effects whose PostProcess flag is false are drawn at the start of Draw, before any
        /// screen; effects with the flag set are not touched here.
        /// </summary>
        public List<PostProcessEffect> effects = new List<PostProcessEffect>();

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        public Rectangle TitleSafeArea
        {
            get { return titleSafeArea; }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            // This is the game's shared ContentManager, so UnloadContent here releases everything
            // it has loaded, not only this manager's assets.
            content = game.Content;
            graphicsDeviceService = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));

            if (graphicsDeviceService == null)
            {
                throw new System.InvalidOperationException("No graphics device service.");
            }

            // Key 0 sets up the pair that Update brackets with After(0) at its start and Before(0)
            // at its end.
            Globals.GameObjects.Monitor.AllocatePair(0, "TorqueX");
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // blankTexture has to exist before any screen draws, so it is loaded ahead of the
            // screens' own content.
            blankTexture = content.Load<Texture2D>("textures/blank");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                
                screen.LoadContent();
            }

            // The title-safe area is the viewport inset 5% on each side, leaving 90% of its size:
            // a 1280×720 viewport at 0,0 gives X 64, Y 36, width 1152 and height 648.
            titleSafeArea = new Rectangle((int)System.Math.Floor(GraphicsDevice.Viewport.X + (GraphicsDevice.Viewport.Width * 0.05f)),
                                           (int)System.Math.Floor(GraphicsDevice.Viewport.Y + (GraphicsDevice.Viewport.Height * 0.05f)),
                                           (int)System.Math.Floor(GraphicsDevice.Viewport.Width * 0.9f),
                                           (int)System.Math.Floor(GraphicsDevice.Viewport.Height * 0.9f));
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            content.Unload();
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Opens the per-frame bracket on key 0, closed by Before(0) as the last step of
            // Update.
            Globals.GameObjects.Monitor.After(0);

            this.LastTime = gameTime;

            // While paused, text effects and the current game stop advancing, but screens below
            // are still updated so menus keep working.
            if (!GameObjects.Paused)
            {
                removeEffects.Clear();
                for(tempInt = 0; tempInt < textEffects.Count; tempInt++)
                {
                    textEffects[tempInt].Update((float)gameTime.ElapsedGameTime.TotalSeconds);

                    if (textEffects[tempInt].IsDisposed)
                    {
                        removeEffects.Add(textEffects[tempInt]);
                    }
                }
                // Finished effects are removed from the live list first and only then disposed.
                for (tempInt = 0; tempInt < removeEffects.Count; tempInt++)
                {
                    textEffects.Remove(removeEffects[tempInt]);
                    removeEffects[tempInt].Dispose();
                }

                if (BreakLimit.Globals.GameObjects.CurrentGame != null)
                {
                    BreakLimit.Globals.GameObjects.CurrentGame.Update(gameTime);
                }
            }

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();
            // The copy lets screens call AddScreen or RemoveScreen during their own Update;
            // RemoveScreen also removes from this copy, so a screen removed mid-frame is not
            // updated later in the same frame.
            for (tempInt = 0; tempInt < screens.Count; tempInt++)
            {
                screensToUpdate.Add(screens[tempInt]);
            }

            otherScreenHasFocus = !Game.IsActive;
            coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                screen = screensToUpdate[screensToUpdate.Count - 1];

                // Screens are taken from the end of the list, so the last one added is updated
                // first and treated as topmost.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only screens that are transitioning on or fully active can take input or cover
                // the screens below them.
                if ((screen.ScreenState == ScreenState.TransitionOn) || 
                    (screen.ScreenState == ScreenState.Active))
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!screen.OtherScreenHasFocus)
                    {
                        // Input goes to the screen only while the screen manager owns the
                        // controls, yet focus is marked taken either way, so no lower screen
                        // receives input in that frame.
                        if (Controls.ControlOwner == Controls.Players.ScreenManager && Controls.Initialized)
                        {
                            screen.SetInput();
                        }

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // In debug builds the debug screen is updated outside the stack, always with no other
            // focus and not covered.
            if (BreakLimit.Game.IsDebug)
                BreakLimit.Globals.GameObjects.DebugScreen.Update(gameTime, false, false);

            // If the system guide opens during live play (ship active with collisions on), the
            // pause menu is opened so play does not go on behind the guide.
            if (Guide.IsVisible && !GameObjects.Paused && BreakLimit.Globals.GameObjects.CurrentGame != null && BreakLimit.Globals.GameObjects.CurrentGame.Ship != null && BreakLimit.Globals.GameObjects.CurrentGame.Ship.Active && BreakLimit.Globals.GameObjects.CurrentGame.Ship.ship.CollisionsEnabled)
                GameObjects.CurrentGame.Ship.PauseMenu(1);
            
            if (Controls.Initialized)
            {
                // Online sync follows the gamer signed in on the active controller: the same host
                // gamer keeps or starts sync, a different gamer stops it and restarts it under the
                // new gamer, and no gamer falls back to the "Guest" profile name.
                gamer = Helper.GetSignedInGamer(Controls.GamerInput);
                if (gamer != null && BreakLimit.Game.Scores != null)
                {
                    // The profile name follows the gamertag, except for the "PCGamer" tag, which
                    // never overwrites it.
                    if (BreakLimit.Globals.GameObjects.CurrentGame != null && gamer.Gamertag != "PCGamer" && gamer.Gamertag != BreakLimit.Globals.GameObjects.CurrentGame.ProfileName)
                    {
                        BreakLimit.Globals.GameObjects.CurrentGame.ProfileName = gamer.Gamertag;
                    }
                    if (gamer == BreakLimit.Game.OnlineSyncManager.HostGamer)
                    {
                        // Sync starts only in the full game and only for a gamer signed in to Live
                        // who has the online-session privilege.
                        if (!BreakLimit.Game.OnlineSyncManager.Enabled && !BreakLimit.Game.IsTrial && gamer != null && gamer.IsSignedInToLive && gamer.Privileges.AllowOnlineSessions)
                            BreakLimit.Game.OnlineSyncManager.start(gamer, BreakLimit.Game.Scores);
                    }
                    else
                    {
                        if (BreakLimit.Game.OnlineSyncManager.Enabled)
                        {
                            // A different gamer has signed in while sync runs, so sync is stopped
                            // first and CheckRestartSync restarts it once the stop finishes.
                            BreakLimit.Game.OnlineSyncManager.stop(delegate() { CheckRestartSync(); });
                        }
                        else if (!BreakLimit.Game.IsTrial && gamer != null && gamer.IsSignedInToLive && gamer.Privileges.AllowOnlineSessions)
                            BreakLimit.Game.OnlineSyncManager.start(gamer, BreakLimit.Game.Scores);
                    }
                }
                else if (gamer == null && BreakLimit.Game.OnlineSyncManager.MyAction == OnlineDataSyncManager.Action.PROCESS)
                {
                    // Sign-out during an active sync pass resets the profile name and stops sync
                    // without restarting it.
                    if (BreakLimit.Globals.GameObjects.CurrentGame != null)
                        GameObjects.CurrentGame.ProfileName = "Guest";
                    BreakLimit.Game.OnlineSyncManager.stop(null);
                }
                else if (gamer == null && BreakLimit.Globals.GameObjects.CurrentGame != null && BreakLimit.Globals.GameObjects.CurrentGame.ProfileName != "Guest")
                {
                    GameObjects.CurrentGame.ProfileName = "Guest";
                }
            }
            else if (BreakLimit.Game.OnlineSyncManager.MyAction == OnlineDataSyncManager.Action.PROCESS)
            {
                // With the controls not yet set up, a running sync pass is stopped.
                BreakLimit.Game.OnlineSyncManager.stop(null);
            }

            BreakLimit.Globals.GameObjects.Monitor.Before(0);
        }
        /// <summary>
        /// Called as the completion of a sync stop; it reads the signed-in gamer again at that
        /// moment, so a gamer who signed out in the meantime does not get sync restarted, and it
        /// uses the same trial, Live and privilege checks as Update.
        /// </summary>
        public void CheckRestartSync(){
            SignedInGamer gamer = Helper.GetSignedInGamer(Controls.GamerInput);
            if (!BreakLimit.Game.IsTrial && gamer != null && gamer.IsSignedInToLive && gamer.Privileges.AllowOnlineSessions)
                BreakLimit.Game.OnlineSyncManager.start(gamer, BreakLimit.Game.Scores);
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Runs before SpriteBatch.Begin below, so DrawEffect works outside the screens' shared
            // batch.
            foreach (PostProcessEffect eff in effects)
            {
                if (!eff.PostProcess)
                {
                    BreakLimit.Globals.Helper.DrawEffect(SpriteBatch, GraphicsDevice, eff.RenderEffect);
                }
            }

            screensToDraw.Clear();
            // Immediate sort mode draws every sprite in call order, so later screens, events and
            // debug output paint over earlier ones.
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
            for (tempInt = 0; tempInt < screens.Count; tempInt++)
            {
                screensToDraw.Add(screens[tempInt]);
            }
            // Screens are drawn from index 0 upward, the reverse of the update order, so the
            // topmost screen is drawn last and ends up in front; Hidden screens are skipped.
            for(tempInt = 0; tempInt < screens.Count; tempInt++)
            {
                if (screens[tempInt].ScreenState != ScreenState.Hidden)
                {
                    screens[(tempInt)].Draw(gameTime);
                }
            }

            // Event and debug drawing share the screens' batch and come after all screens, so they
            // appear on top.
            BreakLimit.Game.EventManager.Draw();

            if (BreakLimit.Game.IsDebug)
                BreakLimit.Globals.GameObjects.DebugScreen.Draw(gameTime);

            SpriteBatch.End();
            if (BreakLimit.Globals.GameObjects.GameOptions != null)
            {
                // The final pass runs after the batch has ended and only once game options exist.
                Helper.DrawFinalScreen(SpriteBatch, GraphicsDevice);
            }
        }
        /// <summary>
        /// Stretches the blank texture over the rectangle; like every drawing helper here it must
        /// be called between the Begin and End in Draw.
        /// </summary>
        public void DrawRectangle(Rectangle rectangle, Color color)
        {
            SpriteBatch.Draw(blankTexture, rectangle, color);
        }
        /// <summary>
        /// Draws a framed box: five nested frames b_width thick, outermost first so each inner one
        /// paints over it (black, gray, white, gray, black), then a colorBottom fill, then
        /// per_pos+1 horizontal bands of colorTop. With bg_max 10, per 0.3 and s_per 0.5, per_pos
        /// is 3 and s_pos is 5, so j runs 5, 4, 3, 2 while the band index runs 3, 2, 1, 0, and band
        /// alphas scale by 0.5, 0.6, 0.7 and 0.8, making the top band strongest; a height of 100
        /// gives bands 100/4 = 25 high.
        /// </summary>
        public void DrawGradiantBGBox(GameScreen screen, Rectangle rectangle, Color colorTop, Color colorBottom, float per, int b_width, int bg_max, float s_per, float max_alpha)
        {
            int per_pos = (int)(bg_max * per);
            int s_pos = (int)(bg_max * s_per);
            int tmp_pos = per_pos;
            // Every layer fades along with the screen's transition: TransitionAlpha 255 with
            // max_alpha 0.8 gives 0.8.
            float color_alpha = screen.TransitionAlpha / 255.0f * max_alpha;
            SpriteBatch.Draw(blankTexture, new Rectangle(rectangle.X - 5 * b_width, rectangle.Y - 5 * b_width, rectangle.Width + 10 * b_width, rectangle.Height + 10 * b_width), new Color(Color.Black, color_alpha));
            SpriteBatch.Draw(blankTexture, new Rectangle(rectangle.X - 4 * b_width, rectangle.Y - 4 * b_width, rectangle.Width + 8 * b_width, rectangle.Height + 8 * b_width), new Color(Color.Gray, color_alpha));
            SpriteBatch.Draw(blankTexture, new Rectangle(rectangle.X - 3 * b_width, rectangle.Y - 3 * b_width, rectangle.Width + 6 * b_width, rectangle.Height + 6 * b_width), new Color(Color.White, color_alpha));
            SpriteBatch.Draw(blankTexture, new Rectangle(rectangle.X - 2 * b_width, rectangle.Y - 2 * b_width, rectangle.Width + 4 * b_width, rectangle.Height + 4 * b_width), new Color(Color.Gray, color_alpha));
            SpriteBatch.Draw(blankTexture, new Rectangle(rectangle.X - 1 * b_width, rectangle.Y - 1 * b_width, rectangle.Width + 2 * b_width, rectangle.Height + 2 * b_width), new Color(Color.Black, color_alpha));
            SpriteBatch.Draw(blankTexture, rectangle, new Color(colorBottom, color_alpha));
            for (int j = s_pos; j > s_pos - (per_pos + 1); j--)
            {
                SpriteBatch.Draw(blankTexture, new Rectangle(rectangle.X, rectangle.Y + (rectangle.Height / (per_pos + 1) * tmp_pos), rectangle.Width, rectangle.Height / (per_pos + 1)), new Color(colorTop, color_alpha * (1f - ((float)j / (float)bg_max))));
                tmp_pos--;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            // The manager is set before LoadContent because screens load through
            // ScreenManager.Content.
            screen.ScreenManager = this;

            // If we have a graphics device, tell the screen to load content.
            if ((graphicsDeviceService != null) && (graphicsDeviceService.GraphicsDevice != null))
            {
                // Without a graphics device yet, content is loaded later, when LoadContent walks
                // the screen list.
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if ((graphicsDeviceService != null) && (graphicsDeviceService.GraphicsDevice != null))
            {
                screen.UnloadContent();
            }

            // Removing the screen from the working copies as well stops a screen removed during
            // Update or Draw from being processed again that frame.
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
            screensToDraw.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            // Alpha is cast to a byte, so only 0 to 255 map directly (256 becomes 0); the call
            // must also come inside the active sprite batch.
            viewport = GraphicsDevice.Viewport;
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (byte)alpha));
        }

        #endregion
    }
}
