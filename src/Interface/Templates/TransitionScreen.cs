/*
 * Full-screen fade that covers the view with black and an optional logo, then signals listeners.
 * Once fully faded in (TransitionAlpha 255), it waits 50 more updates and then raises OnBlack
 * once. An Immediate screen then schedules OnFinished after the fade-out time and exits on its
 * own. An Event screen waits until TriggerOff is called. The static IsTransitioned flag is cleared
 * on construction and set once the screen is exiting and fading out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BreakLimit.Interface.Templates
{
    public class TransitionScreen : GameScreen, IDisposable
    {
        public enum TransitionType
        {
            Immediate,
            Event
        }

        public static bool IsTransitioned { get; set; }

        /// <summary>
        /// Countdown of updates at full black before OnBlack fires. At 60 updates a second that is
        /// about 0.8 s. The value -1 marks that OnBlack has already fired.
        /// </summary>
        int buffer = 50;
        Rectangle rect;
        Texture2D logoTexture;
        Texture2D bgTexture;

        string texturePath;
        Vector2 textureLoc;
        public TransitionScreen(string texture, Vector2 texturePos, float transitionOn, float transitionOff, TransitionType tType)
        {
            this.texturePath = texture;
            this.textureLoc = texturePos;
            this.type = tType; 
            TransitionOnTime = TimeSpan.FromSeconds(transitionOn);
            TransitionOffTime = TimeSpan.FromSeconds(transitionOff);
            IsTransitioned = false;
        }

        #region Variables
        /// <summary>
        /// This event is fired off when the logo reaches black.
        /// </summary>
        public event EventHandler<EventArgs> OnBlack;

        /// <summary>
        /// This event is fired when the level reaches the "end" point,
        /// that is, we've ended. This allows some things to stop occurring at
        /// very specific points.
        /// </summary>
        public event EventHandler<EventArgs> OnFinished;

        /// <summary>
        /// This changes the 'type' of logo this is. 
        /// </summary>
        TransitionType type;
        #endregion

        #region GameScreen Overrides
        public override void LoadContent()
        {
            // A null path uses the manager's blank texture, which Draw then skips, giving a plain
            // black fade.
            if (texturePath == null)
                logoTexture = Game.ScreenManager.blankTexture;
            else
                logoTexture = ScreenManager.Content.Load<Texture2D>(texturePath);

            rect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            // A 1x1 white texture is created so Draw can tint and stretch it to any colour over
            // the full viewport.
            bgTexture = new Texture2D(ScreenManager.GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            bgTexture.SetData<Color>(new Color[] { Color.White });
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

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            #region Event Stuff
            if (TransitionAlpha == 255 && buffer > 0)
            {
                buffer--;

            }
            if (TransitionAlpha == 255 && buffer == 0)
            {
                buffer = -1;
                if (OnBlack != null)
                    OnBlack(this, EventArgs.Empty);
            }
            if (TransitionAlpha == 255 && type == TransitionType.Immediate && buffer == -1)
            {

                if (OnFinished != null)
                {
                    // OnFinished is not raised directly. A DelayedEvent fires it after
                    // TransitionOffTime seconds, so listeners run once the fade-out has had its
                    // time.
                    Gameplay.Components.DelayedEvent evt = new Gameplay.Components.DelayedEvent((float)TransitionOffTime.TotalSeconds);
                    evt.Event += OnFinished;
                    Game.EventManager.Add(evt);
                }
                ExitScreen();
            }

            #endregion

            #region Termination

            #region Normal
            // Passing false for coveredByOtherScreen keeps this screen fading even when another
            // screen lies on top of it.
            base.Update(gameTime, otherScreenHasFocus, false);


            if (ScreenState == Templates.ScreenState.TransitionOff)
            {
                if (IsExiting)
                    IsTransitioned = true;
            }
            #endregion
            #endregion

        }

        /// <summary>
        /// Has the EventHandler signature, so an Event-type screen can be ended by attaching this
        /// to another event, for example its own OnBlack.
        /// </summary>
        public void TriggerOff(object sender, EventArgs e)
        {
            if (OnFinished != null)
            {
                Gameplay.Components.DelayedEvent evt = new Gameplay.Components.DelayedEvent((float)TransitionOffTime.TotalSeconds);
                evt.Event += OnFinished;
                Game.EventManager.Add(evt);
            }
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {   
            // The black quad and the logo share TransitionAlpha, so both fade together.
            ScreenManager.SpriteBatch.Draw(bgTexture, rect, null, new Color(0, 0, 0, TransitionAlpha), 0, Vector2.Zero,
                SpriteEffects.None, 0.5f);
            if (logoTexture != null && logoTexture != Game.ScreenManager.blankTexture)
            {
                ScreenManager.SpriteBatch.Draw(logoTexture, textureLoc, new Color(255, 255, 255, TransitionAlpha));
            }
        }
        #endregion


        #region IDisposable
        ~TransitionScreen()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Protected
        /// <summary>
        /// Only an explicit Dispose unloads content. The finalizer path does nothing.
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
        #endregion
    }
}
