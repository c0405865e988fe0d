/*
 * Shows a popup menu of three star systems over the current screen and stores the chosen one in
 * the shared game state. The constructor measures the title and the joined entry labels against
 * the viewport to center them as one block, sizes a padded backdrop around them, and passes the
 * menu position and size to the base layout. Selecting a system plays a sound, writes its index
 * into GameObjects.CurrentGame (creating a game state if none exists), raises OnClose and exits.
 * In trial mode the second and third entries open a purchase prompt instead. Draw rebuilds its
 * colors from the transition alpha and paints the backdrop and title under the base menu.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.GameUtil;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using BreakLimit.Gameplay.Classes;
using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Text;
using BreakLimit.Globals;
#endregion

namespace BreakLimit.Interface.Screens
{
    /// <summary>
    /// Allows the user to select a level.
    /// </summary>
    public class LevelSelectScreen : AdvancedMenuScreen
    {
        private const string titleText = "Star System";
        /// <summary>
        /// The event handler that gets called when the user pressed a level and the screen exits
        /// </summary>
        public EventHandler<EventArgs> OnClose;
        /// <summary>
        /// Cached colors, rebuilt in Draw only when the transition alpha changes or ColorOverride
        /// is set.
        /// </summary>
        private Color color;
        private Color fade;
        /// <summary>
        /// Backdrop area, fixed in the constructor to cover title and entries with 20 pixels of
        /// padding on every side.
        /// </summary>
        private Rectangle rect;
        private int bgDivisions;

        #region Menu Handlers
        protected override void OnSelectionChanged(int newIndex)
        {
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Newline-joined entry labels, built only so the whole entry block can be measured for
        /// layout.
        /// </summary>
        private string message = string.Empty;
        private SpriteFont font = Fonts.HeaderFont;
        /// <summary>
        /// Top-left of the title; the X value centers the title horizontally.
        /// </summary>
        private Vector2 usageTextPosition = Vector2.Zero;
        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelSelectScreen()
            : base()
        {
            // The list is cleared first so it holds exactly these three systems, whose indices
            // match the cases in OnSelectEntry.
            this.MenuEntries.Clear();

            // Create our menu entries.
            AddMenuEntry(new RegularMenuEntry("Alpha Centauri", "Where the rookies learn to survive."));
            message += MenuEntries[0].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Delta Orionis", "Time to seperate the men from the boys!"));
            message += MenuEntries[1].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Triton Omega", "Oh Crap."));
            message += MenuEntries[2].MenuEntry;

            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);

            Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 titleSize = font.MeasureString(titleText);
            Vector2 entrySize = Fonts.TextFont.MeasureString(message);

            // Example: a 1280x720 viewport, a 200x40 title and a 300x90 entry block give a title
            // at X (1280-200)/2 = 540 and Y (720-40-90)/2 = 295, which centers title and entries
            // together vertically.
            usageTextPosition = (viewportSize - titleSize) / 2;
            usageTextPosition.Y = (viewportSize.Y - titleSize.Y - entrySize.Y) / 2;
            Vector2 menuTxtPosition = (viewportSize - entrySize) / 2;
            // Entries start below the title plus half a text line of spacing.
            menuTxtPosition.Y = usageTextPosition.Y + titleSize.Y + (Fonts.TextFont.LineSpacing / 2f);

            shiftButtons = new Vector2(-50, -50);

            // Starts at the leftmost of the two left edges and the title's top, spans the wider
            // width and both heights; with the numbers above that is (490, 295, 300, 130), and the
            // padding below makes it (470, 275, 340, 170).
            rect = new Rectangle((int)MathHelper.Min(usageTextPosition.X, menuTxtPosition.X), (int)usageTextPosition.Y, (int)MathHelper.Max(titleSize.X, entrySize.X), (int)(entrySize.Y + titleSize.Y));
            rect.X -= 20;
            rect.Y -= 20;
            rect.Width += 40;
            rect.Height += 40;

            bgDivisions = Helper.CalcBgDiv(rect.Height);

            // The menu X is reset to the viewport's horizontal center before the base layout uses
            // it.
            menuTxtPosition = new Vector2(viewportSize.X / 2.0f, usageTextPosition.Y + titleSize.Y + (Fonts.TextFont.LineSpacing / 2f));

            position = menuTxtPosition;
            tSize = entrySize;
            // Must run after position and tSize are assigned, because the base layout reads them.
            CalculatePositions(false);

            SetInput();
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
        }

        #endregion

        #region Handle Input
        protected override void OnCancel()
        {
            // Back closes the menu without changing the game state or raising OnClose.
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when a menu entry is selected.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            switch(entryIndex)
            {
                case 0:
                    SelectSystem(0);
                    break;
                case 1:
                    // Trial builds only allow the first system; the locked ones show the offer and
                    // stay on this menu.
                    if (!Game.IsTrial)
                        SelectSystem(1);
                    else
                    {
                        PopUpMenuScreen popup = new PopUpMenuScreen(
                            TextHelper.WrapText(Fonts.TextFont, "Alas, there is no such thing as a free lunch! Or...in this case, a free level. "
                            + "Of course we can remedy this problem now if you'd care to purchase. Only $1.00!", 800f), 
                            Fonts.TextFont, new string[] { "Perhaps Later", "Only $1.00?!" });
                        // Only the second popup answer is wired, to BuyIt.
                        popup.Menu2 += BuyIt;
                        Game.ScreenManager.AddScreen(popup);
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    }
                    break;
                case 2:
                    if (!Game.IsTrial)
                        SelectSystem(2);
                    else
                    {
                        PopUpMenuScreen popup = new PopUpMenuScreen(
                            TextHelper.WrapText(Fonts.TextFont, "Alas, there is no such thing as a free lunch! Or...in this case, a free level. "
                            + "Of course we can remedy this problem now if you'd care to purchase. Only $1.00!", 800f),
                            Fonts.TextFont, new string[] { "Perhaps Later", "Only $1.00?!" });
                        popup.Menu2 += BuyIt;
                        Game.ScreenManager.AddScreen(popup);
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    }
                    break;
                default:
                    // Any other index only plays the error sound and leaves the menu open.
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
            }

        }
        private void BuyIt(object sender, EventArgs e)
        {
            // Looks up the signed-in gamer on the controller stored in Controls.GamerInput; the
            // slot is null when nobody is signed in there.
            SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)Controls.GamerInput];
            // The marketplace opens only for a signed-in gamer whose privileges allow purchases.
            if (gamer != null && gamer.Privileges.AllowPurchaseContent)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                Guide.ShowMarketplace((PlayerIndex)Controls.GamerInput);
            }
            else
            {
                PopUpMenuScreen popup = new PopUpMenuScreen(
                    "This account can't make purchases.", Fonts.TextFont, new string[] { "Whoops!" });
                Game.ScreenManager.AddScreen(popup);
                SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
            }
        }
        private void SelectSystem(int system)
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            // An existing game keeps all its state and only switches system.
            if (GameObjects.CurrentGame != null)
                GameObjects.CurrentGame.System = system;
            else
            {
                // With no game yet, a new state starts at Novice for both the beaten and the
                // chosen difficulty before the system is set.
                GameObjects.CurrentGame = CompleteGameState.New(new DifficultyState()
                {
                    MaxBeaten = DifficultyState.Difficulty.Novice,
                    IsNewGame = false,
                    DifficultySetting = DifficultyState.Difficulty.Novice
                });
                GameObjects.CurrentGame.System = system;
            }
            // OnClose fires before ExitScreen so listeners can react while this screen is still
            // registered.
            if (OnClose != null)
                OnClose(this, EventArgs.Empty);

            ExitScreen();
        }
        #endregion

        /// <summary>
        /// Draw the usage screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (TransitionAlpha != color.A || BreakLimit.Globals.GameObjects.ColorOverride)
            {
                color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
                // Backdrop is black at 85% of the transition alpha: fully shown (255) gives 0.85
                // opacity.
                fade = new Color(Color.Black, 0.85f * TransitionAlpha / (float)byte.MaxValue);
            }

            // Backdrop first, then the title, then base.Draw paints the entries on top.
            ScreenManager.DrawRectangle(rect, fade);
            // The title is drawn 10 pixels above its computed position.
            TextHelper.DrawText(ScreenManager.SpriteBatch, font, titleText, fade, color, 1.0f, 0f, usageTextPosition - new Vector2(0, 10), Vector2.Zero);

            base.Draw(gameTime);
        }
    }
}
