/*
 * Builds a modal pop-up menu from a list of option strings and draws it inside a dimmed box sized
 * to the title and the joined option text, centred in the viewport. Both constructors do the same
 * layout work. The first one also keeps optional textures and rectangles, which Draw paints before
 * the box. Choosing entry 0 to 4 raises Menu1 to Menu5, plays the select sound and exits the
 * screen. Cancelling plays the back sound and raises Menu1. Draw rebuilds its colours only when
 * the transition alpha changes or the global colour override is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.GameUtil;

namespace BreakLimit.Interface.Templates {
    public class PopUpMenuScreen : MenuScreen {

        string titleText;
        SpriteFont font;
        public PlayerIndex Index = new PlayerIndex();

        public PlayerIndex iControl;
        public bool lockControl = false;
        /// <summary>
        /// color is a white tint whose alpha mirrors TransitionAlpha, and fade, bgColor and fgColor
        /// are derived from that same alpha in Draw, so all four hold default values until the
        /// first Draw.
        /// </summary>
        Color color, fade, bgColor, fgColor;
        /// <summary>
        /// Background box in screen pixels, computed once in the constructor with 20 pixels of
        /// padding on every side.
        /// </summary>
        Rectangle rect;
        int bgDivisions;

        /// <summary>
        /// Replace with the Texture2D data for each option.
        /// </summary>
        private Texture2D[] display;

        /// <summary>
        /// Replace with the rectangle correspoinding to the Texture2Ds.
        /// </summary>
        private Rectangle[] displayRect;

        /// <summary>
        /// Message that varies depending on option selected.
        /// </summary>
        string message = String.Empty;

        /// <summary>
        /// Top-left point of the title: centred horizontally, and placed so that the title and the
        /// message are vertically centred together as one block.
        /// </summary>
        Vector2 usageTextPosition = Vector2.Zero;
        public event EventHandler<EventArgs> Menu1, Menu2, Menu3, Menu4, Menu5;

        /// <summary>
        /// Constructor to allow the options to be passed in as an array.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="myFont"></param>
        /// <param name="menuItems"></param>
        public PopUpMenuScreen(String title, SpriteFont myFont, String[] menuItems, Texture2D[] texture, Rectangle[] textArea) {

            // Kept as given; Draw reads displayRect at each index of display, so the two arrays
            // are expected to line up one to one.
            display = texture;
            displayRect = textArea;

            titleText = title;

            font = myFont;

            MenuEntries.Clear();

            // Each item becomes a menu entry and is also appended to message, separated by
            // newlines with no trailing newline, so measuring message gives the height of all the
            // options. For {"Yes","No"}, message is "Yes\nNo"; an empty array leaves message
            // empty.
            for (int i = 0; i < menuItems.Length; i++) {
                AddMenuEntry(menuItems[i]);
                if (i == menuItems.Length - 1) { message += menuItems[i]; }
                else { message += menuItems[i] + "\n"; }
            }

            // Flag that there is no need for the game to transition
            // off when the pop-up is covering it.
            IsPopup = true;

            // Popups are pretty small, set up the transitions that way.
            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);

            Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 titleTextSize = font.MeasureString(titleText);
            Vector2 messageSize = Globals.Fonts.TextFont.MeasureString(message);

            // Calculate the size of the pop-up's message to ensure
            // that the pop-up is correctly sized to fit.
            usageTextPosition = (viewportSize - titleTextSize) / 2;
            // Example with a 1280x720 viewport, a 200x40 title and a 300x90 message: X =
            // (1280-200)/2 = 540, and Y = (720-40-90)/2 = 295, so title plus message sit centred
            // vertically.
            usageTextPosition.Y = (viewportSize.Y - titleTextSize.Y - messageSize.Y) / 2;

            Vector2 backgroundPosition = (viewportSize - messageSize) / 2;
            // Continuing the example, the message X is (1280-300)/2 = 490 and its Y lies half a
            // line below the title's bottom; with a line spacing of 30 that is 295+40+15 = 350.
            backgroundPosition.Y = usageTextPosition.Y + titleTextSize.Y + Globals.Fonts.TextFont.LineSpacing / 2f;


            // Create the full background with a bit of padding.            
            rect = new Rectangle((int)Math.Min(usageTextPosition.X, backgroundPosition.X),(int)usageTextPosition.Y,(int)Math.Max(titleTextSize.X, messageSize.X),(int)(messageSize.Y + titleTextSize.Y));
            // The unpadded box takes the leftmost of the two X values, the wider of the two widths
            // and the summed heights, giving (490,295,300,130) in the example. Growing it by 20 on
            // each side makes it (470,275,340,170).
            rect.X -= 20;
            rect.Y -= 20;
            rect.Width += 40;
            rect.Height += 40;

            // Derived from the padded height, so it has to follow the padding steps above.
            bgDivisions = Globals.Helper.CalcBgDiv(rect.Height);

            // Only the Y of the earlier value is kept; X becomes the viewport's horizontal centre,
            // giving (640,350) in the example.
            backgroundPosition = new Vector2(viewportSize.X / 2, usageTextPosition.Y + titleTextSize.Y + Globals.Fonts.TextFont.LineSpacing / 2f);

            // Position is set to this point just below the title before CalculatePositions is
            // called.
            Position = backgroundPosition;
            CalculatePositions();

            SetInput();
        }

        /// <summary>
        /// Same layout as the texture constructor, but display and displayRect stay null, so Draw
        /// skips the texture pass.
        /// </summary>
        public PopUpMenuScreen(String title, SpriteFont myFont, String[] menuItems)
        {
            
            titleText = title;

            font = myFont;

            MenuEntries.Clear();

            for (int i = 0; i < menuItems.Length; i++)
            {
                AddMenuEntry(menuItems[i]);
                if (i == menuItems.Length - 1) { message += menuItems[i]; }
                else { message += menuItems[i] + "\n"; }
            }

            // Flag that there is no need for the game to transition
            // off when the pop-up is covering it.
            IsPopup = true;

            // Popups are pretty small, set up the transitions that way.
            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);

            Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 titleTextSize = font.MeasureString(titleText);
            Vector2 messageSize = Globals.Fonts.TextFont.MeasureString(message);

            // Calculate the size of the pop-up's message to ensure
            // that the pop-up is correctly sized to fit.
            usageTextPosition = (viewportSize - titleTextSize) / 2;
            usageTextPosition.Y = (viewportSize.Y - titleTextSize.Y - messageSize.Y) / 2;

            Vector2 backgroundPosition = (viewportSize - messageSize) / 2;
            backgroundPosition.Y = usageTextPosition.Y + titleTextSize.Y + Globals.Fonts.TextFont.LineSpacing / 2f;


            // Create the full background with a bit of padding.            
            rect = new Rectangle((int)Math.Min(usageTextPosition.X, backgroundPosition.X), (int)usageTextPosition.Y, (int)Math.Max(titleTextSize.X, messageSize.X), (int)(messageSize.Y + titleTextSize.Y));
            rect.X -= 20;
            rect.Y -= 20;
            rect.Width += 40;
            rect.Height += 40;

            bgDivisions = Globals.Helper.CalcBgDiv(rect.Height);

            backgroundPosition = new Vector2(viewportSize.X / 2, usageTextPosition.Y + titleTextSize.Y + Globals.Fonts.TextFont.LineSpacing / 2f);

            Position = backgroundPosition;
            CalculatePositions();

            SetInput();
        }

        public override void LoadContent()
        {
        }

        #region Handle Input

        /// <summary>
        /// Cancelling raises Menu1, the same event as choosing the first entry, and then closes the
        /// pop-up.
        /// </summary>
        protected override void OnCancel() {

            SoundManager.Instance.PlaySound("BreakLimit", "menu_back");
            if (Menu1 != null) Menu1(this, EventArgs.Empty);
            ExitScreen();
        }

        protected override void OnSelectEntry(int entryIndex) {

            // Each entry plays the select sound and closes the pop-up, raising its event only if
            // it has a handler. Any index above 4 is ignored.
            switch (entryIndex) {
                case 0:
                    if (Menu1 != null) Menu1(this, EventArgs.Empty);
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    ExitScreen();
                    break;
                case 1:
                    if (Menu2 != null) Menu2(this, EventArgs.Empty);
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    ExitScreen();
                    break;
                case 2:
                    if (Menu3 != null) Menu3(this, EventArgs.Empty);
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    ExitScreen();
                    break;
                case 3:
                    if (Menu4 != null) Menu4(this, EventArgs.Empty);
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    ExitScreen();
                    break;
                case 4:
                    if (Menu5 != null) Menu5(this, EventArgs.Empty);
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    ExitScreen();
                    break;
                default:
                    break;
            }

        }

        #endregion

        #region Drawing stuff
		
        public override void Draw(GameTime gameTime) 
        {
            //This fixes the strange  fading issue that occurs
            //when switching between  screens
            if (TransitionAlpha != color.A || Globals.GameObjects.ColorOverride)
            {
                float alpha = TransitionAlpha / 255f;
                color = new Color(255, 255, 255, TransitionAlpha);
                fade = new Color(Color.Black, .85f * alpha);
                bgColor = new Color(.25f, .396f, .75f, alpha);
                fgColor = new Color(.792f, .952f, 1f, alpha);
            }

            //This draws the texture for color selection in the
            // color option menu.
            if (display != null)
                for (int i = 0; i < display.Length; i++)
                    ScreenManager.SpriteBatch.Draw(display[i], 
                        displayRect[i], 
                        color);

            // The box is drawn after the option textures and before the title and the base menu
            // entries.
            this.ScreenManager.DrawRectangle(rect, fade);
            Interface.Text.TextHelper.DrawText(this.ScreenManager.SpriteBatch, font, 
                titleText, bgColor, fgColor, 1f, 0, usageTextPosition, Vector2.Zero);

            // Draw the base stuff
            base.Draw(gameTime);
        }

        #endregion
    }
}
