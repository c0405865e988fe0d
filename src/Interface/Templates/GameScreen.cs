using System;
using Microsoft.Xna.Framework;
using BreakLimit.Globals;

namespace BreakLimit.Interface.Templates
{
    /// <summary>
    /// The base of every screen the ScreenManager runs. A screen transitions on over
    /// TransitionOnTime and off over TransitionOffTime, either because a non-popup screen covers
    /// it or because it exits, in which case the ScreenManager drops it once it is fully off.
    /// </summary>
    public abstract class GameScreen
    {
        /// <summary>
        /// A popup leaves the screens below it uncovered, so they keep drawing.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }

        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 1 when fully off, 0 when fully on.
        /// </summary>
        public float TransitionPosition { get; protected set; }

        /// <summary>
        /// The opacity of the screen's transition: 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        public ScreenState ScreenState { get; private set; }

        /// <summary>
        /// Set by ExitScreen; the screen is removed once it has transitioned off.
        /// </summary>
        public bool IsExiting { get; private set; }

        /// <summary>
        /// The value last passed to Update; the ScreenManager reads it right after each Update.
        /// </summary>
        public bool OtherScreenHasFocus { get; private set; }

        public bool IsActive
        {
            get { return !OtherScreenHasFocus && (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active); }
        }

        /// <summary>
        /// The id this screen claims as Controls.ControlOwner when it takes input.
        /// </summary>
        public int ControlInt { get; protected set; }

        public ScreenManager ScreenManager { get; internal set; }

        protected GameScreen()
        {
            TransitionPosition = 1;
        }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            OtherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                if (UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenState = ScreenState.TransitionOff;
                }
                else
                {
                    ScreenState = ScreenState.Hidden;
                }
            }
            else
            {
                if (UpdateTransition(gameTime, TransitionOnTime, -1))
                {
                    ScreenState = ScreenState.TransitionOn;
                }
                else
                {
                    ScreenState = ScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Moves TransitionPosition toward 0 (direction -1) or 1 (direction 1); returns whether the
        /// transition is still under way.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = 1;
            if (time > TimeSpan.Zero)
            {
                delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }
            TransitionPosition = MathHelper.Clamp(TransitionPosition + delta * direction, 0, 1);

            if (direction < 0)
            {
                return TransitionPosition > 0;
            }
            return TransitionPosition < 1;
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Binds the screen's input; the ScreenManager calls it on the topmost active screen while
        /// nobody owns the controls. Screens without input leave it empty.
        /// </summary>
        public virtual void SetInput()
        {
        }

        /// <summary>
        /// Leaves at once when TransitionOffTime is zero, else transitions off first. A screen
        /// that still owns the controls gives them back, so the screen below takes input again.
        /// </summary>
        public virtual void ExitScreen()
        {
            if (Controls.ControlOwner != 0 && Controls.ControlOwner == ControlInt)
            {
                Controls.UnbindAllInput();
            }

            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}
