/*
 * Shows a full-screen splash, a colored backdrop with a centered logo, that fades with the screen
 * transition. It holds for three seconds, then raises Cancelled and exits. Elapsed time is kept in
 * a static field, so the constructor resets it and the static PushLogo can cut the hold short for
 * whichever instance is updating. LoadContent builds the textures and UnloadContent releases them,
 * and Dispose calls UnloadContent.
 */
using System;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Util;
using GarageGames.Torque.Sim;
using GarageGames.Torque.XNA;
using GarageGames.Torque.GameUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Interface.Text;
using BreakLimit.Globals;

namespace BreakLimit.Interface.Templates
{
    public class LogoScreen : GameScreen, IDisposable
    {

        const float hold = 3.0f;
        Rectangle rect;
        Texture2D logoTexture;
        Texture2D bgTexture;

        Color BGColor { get; set; }

        /// <summary>
        /// Static, so every LogoScreen shares it, and a new instance starts the count from zero
        /// again.
        /// </summary>
        static float duration;


        /// <summary>
        /// Set after the first exit so that Cancelled is raised and ExitScreen is called only once.
        /// </summary>
        bool off;

        string texturePath;

        private event EventHandler<EventArgs> CancelledEvent;

        public event EventHandler<EventArgs> Cancelled
        {
            add { CancelledEvent += value; }
            remove { CancelledEvent -= value; }
        }

        public LogoScreen(string texture, Color bgCol)
        {
            duration = 0;
            texturePath = texture;

            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);

            BGColor = bgCol;
        }

        public override void LoadContent()
        {
            logoTexture = ScreenManager.Content.Load<Texture2D>(texturePath);
            rect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            // A 1x1 white texture stretched over rect and tinted at each draw call gives a solid
            // fill of any color.
            bgTexture = new Texture2D(ScreenManager.GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);

            bgTexture.SetData(new[] { Color.White });

            base.LoadContent();
        }
        public override void UnloadContent()
        {
            logoTexture = null;
            if (bgTexture != null)
                bgTexture.Dispose();
            bgTexture = null;
            base.UnloadContent();

        }
        public override void Update(GameTime gameTime, Boolean otherScreenHasFocus, Boolean coveredByOtherScreen)
        {
            duration += (Single)gameTime.ElapsedGameTime.TotalSeconds;

            if (duration >= hold && !off)
            {
                if (CancelledEvent != null)
                    CancelledEvent(this, EventArgs.Empty);

                ExitScreen();
                off = true;
            }

            // Always passes false for coveredByOtherScreen, ignoring the value the caller gave.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Pushes the logo off screen
        /// </summary>
        public static void PushLogo()
        {
            // Moves elapsed time just past hold, so the next Update raises Cancelled and exits.
            duration = hold + 0.01f;
        }

        public override void Draw(GameTime gameTime)
        {
            // The black layer is drawn only until exiting starts, so during exit only the fading
            // tinted layer remains.
            if (!IsExiting)
                ScreenManager.SpriteBatch.Draw(bgTexture, rect, null, Color.Black, 0.0f, Vector2.Zero, SpriteEffects.None, 0.5f);

            // Backdrop alpha follows TransitionAlpha, scaled from 0–255 down to 0–1.
            ScreenManager.SpriteBatch.Draw(bgTexture, rect, null, new Color(BGColor, TransitionAlpha / (Single)255), 0.0f, Vector2.Zero, SpriteEffects.None, 0.5f);

            if (logoTexture != null)
            {
                Vector2 pos = (Helper.ScreenCenter) - new Vector2(logoTexture.Width / 2f, logoTexture.Height / 2f);
                ScreenManager.SpriteBatch.Draw(logoTexture, pos, new Color(255, 255, 255, TransitionAlpha));
            }
        }

        #region Dispose
        ~LogoScreen()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work, so a finalizer run skips UnloadContent.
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
