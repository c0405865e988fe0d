/*
 * Lays out a list of menu entries in a row or column, turns gamepad and keyboard input into
 * selection moves, and draws the entries with a pulsing highlight and Accept/Cancel hints. Derived
 * screens add entries with AddMenuEntry and then call CalculatePositions, optionally after
 * Initialize sets the start point. LoadContent then forwards content loading to each entry.
 * SetInput binds buttons and keys to the private handlers and claims control ownership, and Update
 * polls stick moves only while this screen still holds that ownership. The shared locked flag
 * decides whether direction input moves the selection between entries or is passed to the selected
 * entry's MoveResponse. Subclasses react through OnSelectEntry, OnSelectionChanged and OnCancel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;

namespace BreakLimit.Interface.Templates
{
    /// <summary>
    /// A popup advanced menu screen class which introduces a list of menu entries
    /// and the ability to add more.
    /// </summary>
    public abstract class AdvancedMenuScreen : GameScreen
    {
        /// <summary>
        /// Index into menuEntries of the highlighted entry; every handler indexes the list with it
        /// directly, so it must stay in range.
        /// </summary>
        public int selectedEntry = 0;
        /// <summary>
        /// List order is both the layout order in CalculatePositions and the order the selection
        /// steps through.
        /// </summary>
        List<AdvancedMenuEntry> menuEntries = new List<AdvancedMenuEntry>();
        protected IList<AdvancedMenuEntry> MenuEntries { get { return menuEntries; } }
        /// <summary>
        /// Scratch value holding the size of the most recently measured entry text; it is
        /// overwritten on each pass of CalculatePositions.
        /// </summary>
        Vector2 size;
        /// <summary>
        /// Start point for layout. CalculatePositions advances it in place, so a second call
        /// continues from where the first ended unless this is reset.
        /// </summary>
        public Vector2 position;
        /// <summary>
        /// Only X is read, as a shared text width when CalculatePositions is called with lockX; it
        /// stays zero unless set from outside.
        /// </summary>
        public Vector2 tSize;
        /// <summary>
        /// Offset added to both button hint positions in Draw.
        /// </summary>
        public Vector2 shiftButtons = Vector2.Zero;
        Vector2 viewportSize;
        /// <summary>
        /// These four colors are rebuilt in every Draw from the current transition alpha.
        /// </summary>
        Color color;
        Color fade;
        Color selColor;
        Color disColor;
        /// <summary>
        /// True while the selected entry has taken over input. Directions and Shift then go to its
        /// MoveResponse instead of changing the selection.
        /// </summary>
        public bool locked = false;
        /// <summary>
        /// Chooses the layout axis and which pair of directions moves the selection: Left/Right
        /// when true, Up/Down when false.
        /// </summary>
        public bool Horizontal = false;
        /// <summary>
        /// Counts selections of plain Text entries in MenuSelect.
        /// </summary>
        int alter = 0;
        protected abstract void OnSelectEntry(int entryIndex);
        protected abstract void OnSelectionChanged(int newIndex);
        protected abstract void OnCancel();
        /// <summary>
        /// time and pulsate are scratch values for the highlight in Draw; tempInt is the loop index
        /// of CalculatePositions.
        /// </summary>
        double time;
        float pulsate;
        int tempInt;

        /// <summary>
        /// Loads content only for entries already added, so entries must be added before this runs.
        /// </summary>
        public override void LoadContent()
        {
            for (int x = 0; x < menuEntries.Count; x++)
            {
                menuEntries[x].LoadContent(this.ScreenManager.Content);
            }
            base.LoadContent();
        }

        public void AddMenuEntry(AdvancedMenuEntry newEntry)
        {
            // Entries always start enabled, so disabling one has to happen after it is added.
            newEntry.Enabled = true;
            MenuEntries.Add(newEntry);
        }

        /// <summary>
        /// Calculate hard position and origin values
        /// </summary>
        public void CalculatePositions(bool lockX)
        {
            // In horizontal layout, temp holds the half width of the previous entry; zero marks
            // the first entry.
            float temp = 0.0f;
            tempInt = 0;
            while (tempInt < menuEntries.Count)
            {
                // Calculate text size for positions
                size = Fonts.TextFont.MeasureString(menuEntries[tempInt].MenuEntry);
                // Each entry after the first is moved right by the previous half width plus its
                // own half width plus a 10-pixel gap. For example, with widths 100 and 60 starting
                // at X 0, the centers are 0 and 0+50+30+10=90, leaving exactly 10 pixels between
                // the edges.
                if (Horizontal && temp != 0.0f)
                {
                    position.X += temp + size.X / 2 + 10f;
                    temp = size.X / 2;
                }
                else
                {
                    temp = size.X / 2;
                }
                // Set position and origin
                menuEntries[tempInt].Position = position;
                // With lockX, every entry shares an origin of half of tSize.X, so all texts start
                // at the same left edge rather than each being centered on its position. With
                // tSize left at zero, the left edges sit on position.X.
                if (lockX)
                {
                    menuEntries[tempInt].Origin = new Vector2(tSize.X / 2, Fonts.TextFont.LineSpacing / 2f);
                }
                else
                {
                    // Without lockX, each text is centered on its position by using half of its
                    // own width.
                    menuEntries[tempInt].Origin = new Vector2(size.X / 2, Fonts.TextFont.LineSpacing / 2f);
                }
                // Push y if vertical
                if (!Horizontal)
                {
                    // Vertical layout steps down one line per entry, and the Y origin of half a
                    // line centers each line on its position.
                    position.Y += Fonts.TextFont.LineSpacing;
                }
                ++tempInt;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected AdvancedMenuScreen()
        {
            // Both slide transitions last one second; Draw scales the entry offsets by
            // TransitionPosition over that time.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            // Get viewport size
            Viewport temp = Game.ScreenManager.GraphicsDevice.Viewport;
            viewportSize = new Vector2(temp.Width, temp.Height);
            // Hard position values that can be changed but are not considered
            position = new Vector2(0f, viewportSize.Y * 0.65f);
            tSize = Vector2.Zero;
        }

        /// <summary>
        /// Sets the starting position
        /// </summary>
        public void Initialize(Vector2 setPosition)
        {
            // Vector2.Zero is treated as keep the default, so the exact point (0,0) cannot be
            // chosen here.
            if (setPosition != Vector2.Zero)
            {
                position = setPosition;
            }
        }

        /// <summary>
        /// Input: Unlock Menu Move
        /// </summary>
        private void MenuCancel(float val)
        {
            // Reacts only to a full press of 1.0. Unlocked, cancel goes to the subclass. Locked
            // entries that have a submenu or allow cancel are told to cancel.
            if (val == 1.0f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_back");
                if (!locked)
                {
                    OnCancel();
                }
                else if (menuEntries[selectedEntry].SubMenu || menuEntries[selectedEntry].CanCancel)
                {
                    // Allow undo of setting submenu
                    menuEntries[selectedEntry].MoveResponse(MoveType.Cancel);
                    // The menu stays locked only if the entry still reports itself locked after
                    // the cancel, so the next cancel is again sent to that entry.
                    locked = menuEntries[selectedEntry].Locked;
                }
                else
                {
                    // Other locked entries are simply released on both sides without calling
                    // MoveResponse.
                    locked = false;
                    menuEntries[selectedEntry].Locked = false;
                }
            }
        }

        /// <summary>
        /// Input: Lock Menu Move
        /// </summary>
        private void MenuSelect(float val)
        {
            // Text entries report the selection at once. Submenu entries receive Set and lock the
            // menu only if they lock themselves. Other entries toggle the lock.
            if (val == 1.0f)
            {
                // Submenu type check
                if (menuEntries[selectedEntry].Type != MenuType.Text)
                {
                    // Set and possibly initialize
                    if (menuEntries[selectedEntry].SubMenu)
                    {
                        menuEntries[selectedEntry].MoveResponse(MoveType.Set);
                        if (menuEntries[selectedEntry].Locked)
                        {
                            locked = true;
                            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                        }
                    }
                    // Set and stay locked or unlock and set
                    else
                    {
                        // The first press locks and sends Set. The second press unlocks, sends Set
                        // and then reports the selection, so the subclass sees the entry after its
                        // response.
                        locked = !locked;
                        menuEntries[selectedEntry].MoveResponse(MoveType.Set);
                        if (!locked) { OnSelectEntry(selectedEntry); }
                        else { SoundManager.Instance.PlaySound("BreakLimit", "menu_select"); };
                    }
                }
                // Handle default entry, adds mode
                else
                {
                    OnSelectEntry(selectedEntry);
                    ++alter;
                }
            }
        }

        /// <summary>
        /// Input: Unlock move down or locked move down
        /// </summary>
        private void MenuDown(float val)
        {
            // Values above 0.1 count as a move; the delay helpers in Update pass small or held
            // values that fall below this.
            if ((val > 0.1f))
            {
                // Unlocked new selection
                if (!locked && !Horizontal)
                {
                    // Steps forward with wraparound and skips disabled entries. For example, with
                    // three entries, entry 0 disabled and 2 selected, the index wraps to 0 and
                    // then stops at 1. The search ends only on an enabled entry.
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    ++selectedEntry;
                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                    while (!menuEntries[selectedEntry].Enabled)
                    {
                        ++selectedEntry;
                        if (selectedEntry >= menuEntries.Count)
                        {
                            selectedEntry = 0;
                        }
                    }
                    OnSelectionChanged(selectedEntry);
                }
                // Locked scroll move
                else if (locked)
                {
                    // While locked, Down goes to the entry whatever the layout axis is.
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    menuEntries[selectedEntry].MoveResponse(MoveType.Down);
                }
            }
        }

        /// <summary>
        /// Unlike the arrow handlers, cycling does not skip disabled entries. While locked, it
        /// moves the entry lock from the old entry to the new one so the locked state follows the
        /// selection.
        /// </summary>
        public void CycleNext()
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
            if(locked) { menuEntries[selectedEntry].Locked = false; }
            selectedEntry++;
            // Wraps past the end, e.g. from index 3 of four entries back to 0.
            if (selectedEntry >= menuEntries.Count)
                selectedEntry = 0;
            if (locked) { menuEntries[selectedEntry].Locked = true; }
            OnSelectionChanged(selectedEntry);
        }

        public void CycleLast()
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
            if (locked) { menuEntries[selectedEntry].Locked = false; }
            selectedEntry--;
            // Wraps before the start, e.g. from 0 to the last index.
            if (selectedEntry < 0)
                selectedEntry = menuEntries.Count - 1;
            if (locked) { menuEntries[selectedEntry].Locked = true; }
            OnSelectionChanged(selectedEntry);
        }

        /// <summary>
        /// Input: Unlock move up or locked move up
        /// </summary>
        private void MenuUp(float val)
        {
            // Mirror of MenuDown: steps backward with wraparound and skips disabled entries, but
            // only in vertical layout.
            if ((val > 0.1f))
            {
                // Unlocked new selection
                if (!locked && !Horizontal)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    --selectedEntry;
                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                    while (!menuEntries[selectedEntry].Enabled)
                    {
                        --selectedEntry;
                        if (selectedEntry < 0)
                        {
                            selectedEntry = menuEntries.Count - 1;
                        }
                    }
                    OnSelectionChanged(selectedEntry);
                }
                // Locked scroll move
                else if (locked)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    menuEntries[selectedEntry].MoveResponse(MoveType.Up);
                }
            }
        }

        /// <summary>
        /// Input: Unlock move left or locked move left
        /// </summary>
        private void MenuLeft(float val)
        {
            // Horizontal counterpart of MenuUp. In vertical layout and unlocked, Left does
            // nothing.
            if ((val > 0.1f))
            {
                // Unlocked new selection
                if (!locked && Horizontal)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    --selectedEntry;
                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                    while (!menuEntries[selectedEntry].Enabled)
                    {
                        --selectedEntry;
                        if (selectedEntry < 0)
                        {
                            selectedEntry = menuEntries.Count - 1;
                        }
                    }
                    OnSelectionChanged(selectedEntry);
                }
                // Locked scroll move
                else if (locked)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    menuEntries[selectedEntry].MoveResponse(MoveType.Left);
                }
            }
        }

        /// <summary>
        /// Input: Unlock move right or locked move right
        /// </summary>
        private void MenuRight(float val)
        {
            // Horizontal counterpart of MenuDown, stepping forward with wraparound.
            if ((val > 0.1f))
            {
                // Unlocked new selection
                if (!locked && Horizontal)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    ++selectedEntry;
                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                    while (!menuEntries[selectedEntry].Enabled)
                    {
                        ++selectedEntry;
                        if (selectedEntry >= menuEntries.Count)
                        {
                            selectedEntry = 0;
                        }
                    }
                    OnSelectionChanged(selectedEntry);
                }
                // Locked scroll move
                else if (locked)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                    menuEntries[selectedEntry].MoveResponse(MoveType.Right);
                }
            }
        }

        /// <summary>
        /// Input: Locked shift move
        /// </summary>
        private void MenuShift(float val)
        {
            // Only a full press while locked is acted on; it sends Switch to the selected entry.
            if ((val == 1.0f))
            {
                // Locked shift sends one
                if (locked)
                {
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    menuEntries[selectedEntry].MoveResponse(MoveType.Switch);
                }
            }
        }

        /// <summary>
        /// Respond to user input seperately from draw
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first so the transition state is current before input is read.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Polls only when ownership is nonzero and matches the id this screen took in
            // SetInput. A screen whose bindings were replaced by a later SetInput stops reacting.
            if ((Controls.ControlOwner != 0) && (Controls.ControlOwner == ControlInt))
            {
                // The move manager returns null when there is no move this frame.
                Move evt = Controls.MenuInput.MoveManager.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                if (evt != null)
                {
                    // The dominant stick axis picks the direction. For example, (0.5, -0.8) is
                    // vertical, and Y below -0.1 calls MenuDown. Positive Y means up, and equal
                    // magnitudes choose neither axis.
                    if ((Math.Abs(evt.Sticks[0].X) > Math.Abs(evt.Sticks[0].Y)))
                    {
                        if ((evt.Sticks[0].X < -0.1f))
                        {
                            MenuLeft(Controls.DelayMoveX(evt.Sticks[0].X,
                                (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        else if ((evt.Sticks[0].X > 0.1f))
                        {
                            MenuRight(Controls.DelayMoveX(evt.Sticks[0].X,
                                (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        // The idle axis is given 0 while the other axis is in use.
                        Controls.DelayMoveY(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    }
                    else if ((Math.Abs(evt.Sticks[0].Y) > Math.Abs(evt.Sticks[0].X)))
                    {
                        if ((evt.Sticks[0].Y > 0.1f))
                        {
                            MenuUp(Controls.DelayMoveY(evt.Sticks[0].Y,
                                (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        else if ((evt.Sticks[0].Y < -0.1f))
                        {
                            MenuDown(Controls.DelayMoveY(evt.Sticks[0].Y,
                                (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        Controls.DelayMoveX(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    }
                    // Inside the 0.1 dead zone on both axes, both delays are given 0.
                    if ((evt.Sticks[0].Y <= 0.1f) && (evt.Sticks[0].Y >= -0.1f) && (evt.Sticks[0].X <= 0.1f) && (evt.Sticks[0].X >= -0.1f))
                    {
                        Controls.DelayMoveY(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                        Controls.DelayMoveX(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    }
                }
            }
        }

        /// <summary>
        /// Clears earlier bindings and takes a fresh id, so previously active screens fail the
        /// ownership check in Update.
        /// </summary>
        public override void SetInput()
        {
            Controls.UnbindAllInput();
            ControlInt = Helper.GetNewInt();
            Controls.ControlOwner = ControlInt;

            // Gamepad
            Controls.MenuInput.BindAction(Controls.GamerInput,
                2048, MenuCancel);
            Controls.MenuInput.BindAction(Controls.GamerInput,
                1024, MenuSelect);
            Controls.MenuInput.BindAction(Controls.GamerInput,
                4096, MenuShift);
            Controls.MenuInput.BindAction(Controls.GamerInput,
                2, MenuDown);
            Controls.MenuInput.BindAction(Controls.GamerInput,
                4, MenuLeft);
            Controls.MenuInput.BindAction(Controls.GamerInput,
                8, MenuRight);
            Controls.MenuInput.BindAction(Controls.GamerInput,
                1, MenuUp);
            // Analog sticks are bound as moves that feed the move manager read in Update, while
            // button actions call the handlers directly with the button value.
            Controls.MenuInput.BindMove(Controls.GamerInput,
                16384,
                MoveMapTypes.StickAnalogHorizontal,
                0);
            Controls.MenuInput.BindMove(Controls.GamerInput,
                32768,
                MoveMapTypes.StickAnalogVertical,
                0);

            // Keyboard
            int deviceId = InputManager.Instance.FindDevice(Controls.Keyboard);
            // Keyboard bindings are added only when a keyboard device is found; a negative id
            // means none.
            if (deviceId >= 0)
            {
                // Bind actions
                Controls.MenuInput.BindAction(deviceId,
                    (int)Keys.F, MenuCancel);
                Controls.MenuInput.BindAction(deviceId,
                    (int)Keys.Space, MenuSelect);
                Controls.MenuInput.BindAction(deviceId,
                    (int)Keys.X, MenuShift);
                Controls.MenuInput.BindAction(deviceId,
                    (int)Keys.Right, MenuRight);
                Controls.MenuInput.BindAction(deviceId,
                    (int)Keys.Left, MenuLeft);
                Controls.MenuInput.BindAction(deviceId,
                    (int)Keys.Up, MenuUp);
                Controls.MenuInput.BindAction(deviceId,
                    (int)Keys.Down, MenuDown);
                // Bind moves
                Controls.MenuInput.BindMove(deviceId,
                    (int)Keys.D,
                    MoveMapTypes.StickDigitalRight,
                    0);
                // W, A, S and D act as a digital stick, so they take the same delayed path through
                // Update as the gamepad stick, while arrow keys call the handlers directly.
                Controls.MenuInput.BindMove(deviceId,
                    (int)Keys.A,
                    MoveMapTypes.StickDigitalLeft,
                    0);
                Controls.MenuInput.BindMove(deviceId,
                    (int)Keys.W,
                    MoveMapTypes.StickDigitalUp,
                    0);
                Controls.MenuInput.BindMove(deviceId,
                    (int)Keys.S,
                    MoveMapTypes.StickDigitalDown,
                    0);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Fade the popup alpha during transitions.
            float alpha = TransitionAlpha / 255f;
            // Colors take their alpha from TransitionAlpha on a 0 to 255 scale, e.g. 128 gives
            // about 0.5.
            color = new Color(0.792f, 0.952f, 1f, alpha);
            disColor = new Color(0.062f, 0.203f, 0.537f, alpha);

            // Even entries slide in from one side and odd entries from the other, by 200 pixels
            // scaled by TransitionPosition. At a position of 0.5 the offset is 100 pixels.
            float shift = 0;
            // Draw each menu entry
            for (int count = 0; count < menuEntries.Count; count++)
            {
                if ((count % 2) == 0)
                {
                    shift = 200;
                }
                else
                {
                    shift = -200;
                }
                // Only the selected entry of an active screen pulses. The sine gives pulsate a
                // range of 0 to 2.
                if (IsActive && (count == selectedEntry))
                {
                    time = gameTime.TotalGameTime.TotalSeconds;
                    pulsate = (float)Math.Sin(time * 6) + 1;
                    // The arrow is drawn only while unlocked. It sits left of the text in vertical
                    // layout and above it in horizontal layout, turned a quarter turn, and its
                    // offset pulses.
                    if (!locked)
                    {
                        if (!Horizontal)
                        {
                            Images.DrawMenuArrow(ScreenManager.SpriteBatch, menuEntries[count].Position -
                                new Vector2((menuEntries[count].Origin.X + pulsate), 0f));
                        }
                        else
                        {
                            Images.DrawMenuArrow(ScreenManager.SpriteBatch, menuEntries[count].Position -
                                new Vector2(0f, (menuEntries[count].Origin.Y + pulsate + 20f)), 1.5707f);
                        }
                    }
                    // Scaled to 0 to 0.5, then added to the base channels to brighten the selected
                    // entry.
                    pulsate *= 0.25f;
                    selColor = new Color(0.792f + pulsate, 0.952f + pulsate,
                        1f, alpha);
                    fade = new Color(0.25f + pulsate, 0.396f + pulsate, 0.75f + pulsate, alpha);
                    // Replace top text if not inner if locked
                    if (!menuEntries[count].InnerTopText || !locked)
                    {
                        Helper.DrawTopText(this, ScreenManager.SpriteBatch, menuEntries[count].Description);
                    }
                    if (menuEntries[count].Enabled)
                    {
                        menuEntries[count].Draw(ScreenManager.SpriteBatch,
                            selColor,
                            fade, 1f, gameTime.ElapsedGameTime.TotalSeconds,
                            shift * TransitionPosition);
                    }
                    else
                    {
                        // A selected but disabled entry is drawn in the normal color with an
                        // unpulsed fade.
                        fade = new Color(0.25f, 0.396f, 0.75f, alpha);
                        menuEntries[count].Draw(ScreenManager.SpriteBatch,
                            color,
                            fade, 1f, gameTime.ElapsedGameTime.TotalSeconds,
                            shift * TransitionPosition);
                    }
                }
                else
                {
                    // Unselected entries use a fixed fade and either the normal color or the
                    // disabled color.
                    fade = new Color(0.25f, 0.396f, 0.75f, alpha);
                    if (menuEntries[count].Enabled)
                    {
                        menuEntries[count].Draw(ScreenManager.SpriteBatch,
                            color,
                            fade, 1f, gameTime.ElapsedGameTime.TotalSeconds,
                            shift * TransitionPosition);
                    }
                    else
                    {
                        menuEntries[count].Draw(ScreenManager.SpriteBatch,
                            disColor,
                            fade, 1f, gameTime.ElapsedGameTime.TotalSeconds,
                            shift * TransitionPosition);
                    }
                }
            }
            // Draw A and B
            if (!OtherScreenHasFocus)
            {
                // Button hints appear only when no other screen has focus, at X 1100, 160 and 130
                // pixels above the screen bottom, plus shiftButtons.
                color = new Color(Color.White, alpha);
                fade = new Color(Color.Black, alpha * 0.50f);
                Images.DrawButtonDescription(ScreenManager.SpriteBatch,
                    ButtonImages.ButtonA, "Accept",
                    true, new Vector2(1100f,
                    Helper.ScreenHeight - 160f) + shiftButtons, color, fade);
                Images.DrawButtonDescription(ScreenManager.SpriteBatch,
                    ButtonImages.ButtonB, "Cancel",
                    true, new Vector2(1100f,
                    Helper.ScreenHeight - 130f) + shiftButtons, color, fade);
            }
        }
    }
}
