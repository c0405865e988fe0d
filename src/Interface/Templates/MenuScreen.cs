/*
 * Abstract vertical text menu: subclasses add entries, call CalculatePositions to lay them out,
 * and implement OnSelectEntry and OnCancel. SetInput takes the shared control ownership under a
 * fresh id and binds gamepad and keyboard input; button presses go straight to the select, cancel
 * and scroll handlers, while stick and arrow-key moves are read in Update only while this screen
 * still owns the controls. The chosen direction comes from whichever stick axis dominates,
 * throttled through DelayMoveY. Draw renders entries that slide in from alternating sides during
 * transitions, and the selected entry pulses with an arrow beside it. Selection wraps at both
 * ends.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Sim;
using BreakLimit.Interface.Templates;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;
using GarageGames.Torque.Core;
namespace BreakLimit.Interface.Templates
{
    public abstract class MenuScreen : GameScreen
    {
        private const int CancelButton = 2048;
        private const int SelectButton = 1024;
        private const int StartButton = 16;
        private const int DownButton = 2;
        private const int UpButton = 1;
        private const int StickAxis = 32768;
        private const MoveMapTypes StickMove = (MoveMapTypes)9;
        private const MoveMapTypes StickDown = (MoveMapTypes)10;
        private const MoveMapTypes StickUp = (MoveMapTypes)11;

        /// <summary>
        /// Optional anchor for the first entry; Vector2.Zero means the default of horizontal
        /// center, 65% down the viewport.
        /// </summary>
        public Vector2 Position { get; set; }
        List<string> menuEntries = new List<string>();
        Vector2 shiftButtons=Vector2.Zero;
        /// <summary>
        /// Index into menuEntries, wrapped by MenuUp and MenuDown and passed to OnSelectEntry.
        /// </summary>
        int selectedEntry = 0;
        
        Vector2 size;
        List<Vector2> positions=new List<Vector2>();
        List<Vector2> origins = new List<Vector2>();
        Vector2 position;
        Vector2 viewportSize;
        Color color;
        Color fade;
        Color selColor;
        double time;
        float pulsate;
        float scale=1f;
        protected IList<string> MenuEntries
        {
            get { return menuEntries; }
        }
        public void AddMenuEntry(string menuEntry)
        {
            MenuEntries.Add(menuEntry);
        }

        /// <summary>
        /// Must run after all entries are added and before Draw, which indexes positions and
        /// origins per entry. On a 1280x720 viewport the first entry sits at (640,468), and each
        /// later one is one LineSpacing lower; each origin centers its text on that point.
        /// </summary>
        public void CalculatePositions()
        {
            positions.Clear();
            origins.Clear();
            position = new Vector2(viewportSize.X/2,viewportSize.Y * .65f);
            if (Position != Vector2.Zero)
                position = Position;
            for (int i=0;i<menuEntries.Count;i++)
            {
                size = Fonts.TextFont.MeasureString(menuEntries[i]);
                positions.Add(position);
                origins.Add(new Vector2(size.X / 2, Fonts.TextFont.LineSpacing / 2f));
                position.Y += Fonts.TextFont.LineSpacing;
            }
        }

        protected MenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
            viewportSize = new Vector2(viewport.Width, viewport.Height);
            position = new Vector2(0,viewportSize.Y * .65f);
            if (Position != Vector2.Zero)
                position = Position;
        }
        void MenuCancel(float val)
        {
            // Acts only when the bound input reports exactly 1.
            if (val == 1)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_back");
                OnCancel();
            }
        }
        void MenuSelect(float val)
        {
            if (val == 1)
            {
                OnSelectEntry(selectedEntry);
            }
        }
        void MenuDown(float val)
        {
            // Any value of at least .1 is one step down; with 3 entries, index 2 wraps to 0.
            if (val >= .1f)
            {
                selectedEntry++;
                SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }
        }
        void MenuUp(float val)
        {
            if (val >= .1f)
            {
                selectedEntry--;
                SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                // Going up from 0 wraps to the last entry; with no entries this leaves -1.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count-1;
            }
        }
        public override void SetInput()
        {
            // A new ControlInt becomes the owner, and Update checks ownership, so only the screen
            // that most recently called SetInput reacts to moves.
            Controls.UnbindAllInput();
            ControlInt=Helper.GetNewInt();
            Controls.ControlOwner = ControlInt;
            Controls.MenuInput.BindAction(Controls.GamerInput, CancelButton, new InputMap.ActionDelegate(MenuCancel));
            Controls.MenuInput.BindAction(Controls.GamerInput, SelectButton, new InputMap.ActionDelegate(MenuSelect));
            Controls.MenuInput.BindAction(Controls.GamerInput, StartButton, new InputMap.ActionDelegate(MenuSelect));
            Controls.MenuInput.BindAction(Controls.GamerInput, DownButton, new InputMap.ActionDelegate(MenuDown));
            Controls.MenuInput.BindAction(Controls.GamerInput, UpButton, new InputMap.ActionDelegate(MenuUp));
            // The stick is bound as a move rather than an action, so it reaches the menu only
            // through the MoveManager in Update.
            Controls.MenuInput.BindMove(Controls.GamerInput, StickAxis, StickMove, 0);

            // Keyboard bindings are added only when FindDevice returns a non-negative index.
            int keyboard = InputManager.Instance.FindDevice(Controls.Keyboard);
            if (keyboard >= 0)
            {
                Controls.MenuInput.BindAction(keyboard, (int)Keys.F, new InputMap.ActionDelegate(MenuCancel));
                Controls.MenuInput.BindAction(keyboard, (int)Keys.Space, new InputMap.ActionDelegate(MenuSelect));
                // Arrow keys and W/S are bound as moves, not actions, so like the stick they reach
                // MenuUp and MenuDown through Update.
                Controls.MenuInput.BindMove(keyboard, (int)Keys.Up, StickUp, 0);
                Controls.MenuInput.BindMove(keyboard, (int)Keys.Down, StickDown, 0);
                Controls.MenuInput.BindMove(keyboard, (int)Keys.W, StickUp, 0);
                Controls.MenuInput.BindMove(keyboard, (int)Keys.S, StickDown, 0);
            }
        }
        protected abstract void OnSelectEntry(int entryIndex);
        protected abstract void OnCancel();
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Ignores input while ControlOwner is 0 or belongs to another screen.
            if (Controls.ControlOwner != 0 && Controls.ControlOwner == ControlInt)
            {
                Move mv = Controls.MenuInput.MoveManager.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                if (mv != null)
                {
                    // Vertical motion counts only when it outweighs horizontal; positive Y moves
                    // up, and values within ±.1 are a dead zone.
                    if (Math.Abs(mv.Sticks[0].Y) > Math.Abs(mv.Sticks[0].X))
                    {
                        if(mv.Sticks[0].Y>.1f)
                            MenuUp(Controls.DelayMoveY(mv.Sticks[0].Y, (float)gameTime.ElapsedGameTime.TotalSeconds));
                        else if(mv.Sticks[0].Y<-.1f)
                            MenuDown(Controls.DelayMoveY(mv.Sticks[0].Y, (float)gameTime.ElapsedGameTime.TotalSeconds));
                    }
                    else {
                        // With horizontal motion dominant and Y in the dead zone, DelayMoveY is
                        // still called with 0, and its result is unused.
                        if (mv.Sticks[0].Y <= .1f && mv.Sticks[0].Y >= -.1f)
                            Controls.DelayMoveY(0f, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    }
                }
            }
        }
        public override void Draw(GameTime gameTime)
        {
            // TransitionAlpha is on a 0–255 scale; dividing gives the 0–1 alpha used for the text
            // colors.
            float alpha = TransitionAlpha / 255f;
            float X=0;
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Even entries are offset 200 to the right and odd ones 200 to the left, times
                // TransitionPosition, so at 0 each sits at its computed place.
                if (i % 2 == 0)
                {
                    X = 200;
                }
                else
                {
                    X = -200;
                }
                if (IsActive && (i == selectedEntry))
                {
                    time = gameTime.TotalGameTime.TotalSeconds;
                    // sin(6t)+1 swings between 0 and 2 and pushes the arrow that far further left;
                    // quartered to 0–0.5, it brightens both text colors, so at its peak the arrow
                    // is 2 units out and colors gain 0.5.
                    pulsate = (float)Math.Sin(time * 6) + 1;
                    Images.DrawMenuArrow(ScreenManager.SpriteBatch, positions[i] - new Vector2(origins[i].X + pulsate, 0));
                    pulsate *= .25f;
                    selColor = new Color(.792f + pulsate, .952f + pulsate, 1f, alpha);
                    fade = new Color(.25f + pulsate, .396f + pulsate, .75f + pulsate, alpha);
                    TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.TextFont, menuEntries[i], fade, selColor, scale, 0f, positions[i]+new Vector2(X*TransitionPosition, 0), origins[i]);
                }
                else
                {
                    // Unselected entries use the fixed base colors with no pulse.
                    color = new Color(.792f, .952f, 1f, alpha);
                    fade = new Color(.25f, .396f, .75f, alpha);
                    TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.TextFont, menuEntries[i], fade,color, scale, 0f, positions[i]+new Vector2(X*TransitionPosition,0), origins[i]);
                }
            }
        }
    }
}
