/*
 * Shows a full-screen fade to black with a spinning icon, one random tip and a caption, and tells
 * its owner when the screen has been fully black long enough to swap levels. The constructor fixes
 * the layout and picks the tip, and LoadContent builds a one-pixel texture. Once TransitionAlpha
 * reaches 255, Update counts frames and then raises OnBlack once. An Immediate screen then leaves
 * on its own, while an Event screen waits for TriggerOff. Either way OnFinished, if anything
 * listens, and EndTransition are queued as delayed events that fire after the fade-out time, and
 * EndTransition sets the shared TransitionScreen.IsTransitioned flag to true.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;
using BreakLimit.Gameplay.Components;
using Helper = BreakLimit.Globals.Helper;
using BreakLimit.Gameplay.Classes;
#endregion

namespace BreakLimit.Interface.Templates
{
    public class LoadingScreen : GameScreen, IDisposable
    {
        Rectangle rect;
        Texture2D bgTexture;

        public enum TransitionType { Immediate, Event };

        /// <summary>
        /// Number of updates the screen stays fully opaque before OnBlack fires; at 60 updates a
        /// second, 50 is about 0.83 s. After that it holds -1, so OnBlack is raised only once.
        /// </summary>
        private int buffer = 50;
        /// <summary>
        /// Index into Tables.tips, chosen once when the screen is built and reused for both
        /// measuring and drawing.
        /// </summary>
        private int index;

        float rotate;
        string loadingText;
        TransitionType type;

        public event EventHandler<EventArgs> OnBlack;
        public event EventHandler<EventArgs> OnFinished;

        /// <summary>
        /// Slots 0 to 2 are the spinner, the tip and the caption, placed below the screen centre;
        /// slot 3 is the top-left corner of the extra image.
        /// </summary>
        Vector2[] textureLocs = new Vector2[4];
        Vector2[] origins = new Vector2[3];

        public LoadingScreen(TransitionType tType, string text)
        {
            IsPopup = true;

            // Offsets are fractions of the screen height: with a height of 720 the spinner sits
            // 144 px below the centre, the tip 216 px and the caption 72 px.
            textureLocs[0] = Helper.ScreenCenter + new Vector2(0, Helper.ScreenHeight * 0.2f);
            textureLocs[1] = Helper.ScreenCenter + new Vector2(0, Helper.ScreenHeight * 0.3f);
            textureLocs[2] = Helper.ScreenCenter + new Vector2(0, Helper.ScreenHeight * 0.1f);
            textureLocs[3] = new Vector2(384, 100);
            type = tType;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(1);

            // Cleared here and set again only by EndTransition, so it reads false while this
            // screen is up and fading out.
            TransitionScreen.IsTransitioned = false;

            index = Helper.RealRandom(0, 12);

            loadingText = text;

            // Origins centre each item on its location: the spinner turns about its middle, the
            // tip is centred across and lifted by a fixed 20 px, and the caption is centred both
            // ways.
            origins[0] = new Vector2(Tables.loadingTextures[1].Width / 2f, Tables.loadingTextures[1].Height / 2f);
            origins[1] = new Vector2(Fonts.TextFont.MeasureString(Tables.tips[index]).X / 2, 20);
            origins[2] = Fonts.HeaderFont.MeasureString(loadingText) / 2;
        }

        public override void LoadContent()
        {
            // The white 1x1 texture is stretched over the whole viewport and tinted black with
            // TransitionAlpha in Draw, which gives the fade to black.
            rect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
            bgTexture = new Texture2D(ScreenManager.GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            bgTexture.SetData(new Color[] { Color.White });

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            if (bgTexture != null)
                bgTexture.Dispose();
            bgTexture = null;
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Elapsed seconds are used directly as the angle in radians, so the spinner turns one
            // radian per second, a full turn about every 6.3 s.
            rotate += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (TransitionAlpha == 255 && buffer > 0)
                buffer--;
            // Runs in the same update in which buffer reaches zero; setting -1 first keeps later
            // updates from raising OnBlack again.
            if (TransitionAlpha == 255 && buffer == 0)
            {
                buffer = -1;
                if (OnBlack != null)
                    OnBlack(this, EventArgs.Empty);
            }
            // Because buffer becomes -1 just above, an Immediate screen schedules its finish and
            // exits in the same update in which it raises OnBlack.
            if (TransitionAlpha == 255 && type == TransitionType.Immediate && buffer == -1)
            {
                if (OnFinished != null)
                {
                    // Both events wait TransitionOffTime seconds, the length of the fade-out, so
                    // OnFinished and the flag arrive as the fade ends. When nothing listens to
                    // OnFinished only the flag is set.
                    DelayedEvent finishedEvent = new DelayedEvent((float)TransitionOffTime.TotalSeconds);
                    finishedEvent.Event += OnFinished;
                    Game.EventManager.Add(finishedEvent);
                }
                DelayedEvent endEvent = new DelayedEvent((float)TransitionOffTime.TotalSeconds);
                endEvent.Event += EndTransition;
                Game.EventManager.Add(endEvent);
                ExitScreen();
            }
            // Passes false for coveredByOtherScreen, so a screen drawn on top never counts as
            // covering this one in the base transition logic.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public void EndTransition(object sender, EventArgs e)
        {
            TransitionScreen.IsTransitioned = true;
        }

        /// <summary>
        /// For Event screens the owner calls this to start the same scheduled finish and fade-out
        /// that Immediate screens start by themselves.
        /// </summary>
        public void TriggerOff(object sender, EventArgs e)
        {
            if (OnFinished != null)
            {
                DelayedEvent finishedEvent = new DelayedEvent((float)TransitionOffTime.TotalSeconds);
                finishedEvent.Event += OnFinished;
                Game.EventManager.Add(finishedEvent);
            }
            DelayedEvent endEvent = new DelayedEvent((float)TransitionOffTime.TotalSeconds);
            endEvent.Event += EndTransition;
            Game.EventManager.Add(endEvent);
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            // Every element's alpha follows TransitionAlpha, so the whole screen fades in and out
            // together.
            ScreenManager.SpriteBatch.Draw(bgTexture, rect, null, new Color(0, 0, 0, TransitionAlpha), 0f, Vector2.Zero, SpriteEffects.None, 0.5f);
            ScreenManager.SpriteBatch.Draw(Tables.loadingTextures[2], textureLocs[3], null, new Color(255, 255, 255, TransitionAlpha), 0, Vector2.Zero, 1f, SpriteEffects.None, 0.9f);

            ScreenManager.SpriteBatch.Draw(Tables.loadingTextures[1], textureLocs[0], null, new Color(255, 255, 255, TransitionAlpha), rotate, origins[0], 1f, SpriteEffects.None, 0.9f);
            TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.TextFont, Tables.tips[index], new Color(Color.Black, TransitionAlpha), new Color(Color.White, TransitionAlpha), 1f, 0f, textureLocs[1], origins[1]);
            TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.HeaderFont, loadingText, new Color(Color.Black, TransitionAlpha), new Color(Color.White, TransitionAlpha), 1f, 0f, textureLocs[2], origins[2]);
        }

        #region Dispose methods
        ~LoadingScreen()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path unloads content; the finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    UnloadContent();
                }
            }
        }
        #endregion
    }
}
