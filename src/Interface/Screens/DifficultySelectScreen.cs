/*
 * Popup menu that picks one of four difficulty levels, then writes the choice into the game state
 * and sets the BGResponses multipliers. The constructor builds the entries, locks Master until
 * Expert has been beaten, and sizes a dimmed box behind the title and entry text. Selecting an
 * entry goes to SelectDifficulty, which stores the setting (creating a game state if none exists),
 * raises OnClose and exits; the multipliers are assigned after that returns. A separate A button /
 * X key binding toggles the tutorial flag, and Draw shows the matching hint.
 */
namespace BreakLimit.Interface.Screens
{
    using BreakLimit.Globals;
    using BreakLimit.Interface.Templates;
	using BreakLimit.Interface.Text;
    using BreakLimit.Gameplay.Components;
    using BreakLimit.Gameplay.Classes;
    using GarageGames.Torque.Core;
    using GarageGames.Torque.GameUtil;
    using GarageGames.Torque.Sim;
    using GarageGames.Torque.T2D;
    using Microsoft.Xna.Framework;
    using Game = BreakLimit.Game;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Net;
    using Microsoft.Xna.Framework.Storage;
    using System;

    public class DifficultySelectScreen : AdvancedMenuScreen
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DifficultySelectScreen()
            : base()
        {
            // The list starts empty so indices 0–3 match the order entries are added;
            // OnSelectEntry and the Master lock depend on those indices.
            MenuEntries.Clear();

            AddMenuEntry(new RegularMenuEntry("Novice", "Easy Sauce! You have Double Shields, take Half Damage and deal Double Damage."));
            // message gathers the labels one per line only so the block can be measured for
            // layout.
            message += MenuEntries[0].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Adept", "Normal Mode. You have Normal Shields, take 3/4 Damage and deal 150% Damage."));
            message += MenuEntries[1].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Expert", "Something to prove? You have Half Shields, take Full Damage and deal 125% Damage."));
            message += MenuEntries[2].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Master", "You're crazy, right? You have 1% Shields, take Full Damage and deal Normal Damage."));
            message += MenuEntries[3].MenuEntry;
            // If the player hasn't beaten a difficulty, disable the next one.
            if (GameObjects.CurrentGame == null
                || GameObjects.CurrentGame.Difficulty == null
                || GameObjects.CurrentGame.Difficulty.MaxBeaten < DifficultyState.Difficulty.Expert)
            {
                MenuEntries[3].Enabled = false;
            }

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);

            //Calculate Text sizes and positions, used for background display.
            Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            //needed to get the height of a line of text.
            Vector2 headerTextSize = font.MeasureString(titleText);
            Vector2 textSize = Fonts.TextFont.MeasureString(message);
            // The title is centred horizontally, and title plus entry text are centred together
            // vertically, with the text half a line below the title. For example, a 1280x720
            // viewport, a 200x50 title and 300x160 text put the title at (540, 255).
            usageTextPosition = (viewportSize - headerTextSize) / 2;
            usageTextPosition.Y = (viewportSize.Y - headerTextSize.Y - textSize.Y) / 2;
            Vector2 dialogTextPosition = (viewportSize - textSize) / 2;
            dialogTextPosition.Y = usageTextPosition.Y + headerTextSize.Y + (Fonts.TextFont.LineSpacing / 2f);

            shiftButtons = new Vector2(-50, -50);

            // The box spans both blocks from the leftmost start and grows 20 pixels on every side,
            // so (490, 255, 300, 210) becomes (470, 235, 340, 250).
            rect = new Rectangle((int)Math.Min(usageTextPosition.X, dialogTextPosition.X), (int)usageTextPosition.Y, (int)Math.Max(headerTextSize.X, textSize.X), (int)(textSize.Y + headerTextSize.Y));
            rect.X -= 20;
            rect.Y -= 20;
            rect.Width += 40;
            rect.Height += 40;

            bgDivisions = Helper.CalcBgDiv(rect.Height);

            // X is recomputed at the viewport centre; it and the measured size go into the
            // inherited position and tSize ahead of CalculatePositions.
            dialogTextPosition = new Vector2(viewportSize.X / 2, usageTextPosition.Y + headerTextSize.Y + (Fonts.TextFont.LineSpacing / 2f));
            position = dialogTextPosition;
            tSize = textSize;

            CalculatePositions(false);
            SetInput();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        protected override void OnSelectionChanged(int newIndex)
        {
        }



        public void SwapTutorial(float val)
        {
            // Only values above 0.1 count as a press, so a release or a faint analog value does
            // not toggle.
            if (val > 0.1f)
            {
                GameObjects.DoTutorial = !GameObjects.DoTutorial;
            }
        }

        public override void SetInput()
        {
            // Setting for tutorial.
            base.SetInput();
            Controls.MenuInput.BindAction(Controls.GamerInput,
                        (int)Buttons.A,
                        SwapTutorial);
            // FindDevice gives a negative index when no keyboard is found, and then only the
            // gamepad binding exists.
            int keyInput =
                GarageGames.Torque.Sim.InputManager.Instance.FindDevice(Controls.Keyboard);
            if (keyInput >= 0)
            {
                Controls.MenuInput.BindAction(keyInput,
                ((int)(Keys.X)),
                SwapTutorial);
            }
        }

        protected override void OnCancel()
        {
            ExitScreen();
        }



        protected override void OnSelectEntry(int entryIndex)
        {
            switch (entryIndex)
            {
                //Novice
                case 0:
                    // SelectDifficulty raises OnClose before these multipliers are assigned, so an
                    // OnClose handler still sees the old values. The numbers match the entry text:
                    // ShipMult 2 for Double Shields, DamageMult 0.5 for Half Damage taken, and
                    // LifeMult 0.5 as 1/2 for Double Damage dealt.
                    SelectDifficulty(DifficultyState.Difficulty.Novice);
                    BGResponses.LifeMult = 0.5f;
                    BGResponses.DamageMult = 0.5f;
                    BGResponses.ShipMult = 2.0f;
                    break;
                //Adept
                case 1:
                    SelectDifficulty(DifficultyState.Difficulty.Adept);
                    // 0.667 is about 1/1.5, matching Adept's 150% damage; Expert's 0.8 is 1/1.25.
                    BGResponses.LifeMult = 0.667f;
                    BGResponses.DamageMult = 0.75f;
                    BGResponses.ShipMult = 1.0f;
                    break;
                //Expert
                case 2:
                    SelectDifficulty(DifficultyState.Difficulty.Expert);
                    BGResponses.LifeMult = 0.8f;
                    BGResponses.DamageMult = 1f;
                    BGResponses.ShipMult = 0.5f;
                    break;
                //Master
                case 3:
                    // The lock is checked again here, so a disabled Master plays the error sound
                    // instead of starting.
                    if (MenuEntries[3].Enabled)
                    {
                        SelectDifficulty(DifficultyState.Difficulty.Master);
                        BGResponses.LifeMult = 1f;
                        BGResponses.DamageMult = 1f;
                        BGResponses.ShipMult = 0.01f;
                    }
                    else
                    {
                        // Shouudn't be able to get here though...
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    }
                    break;
                // Any index outside 0–3 plays the error sound.
                default:
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
            }
        }

        /// <summary>
        /// Changes the difficulty and connects it to the game state.
        /// </summary>
        /// <param name="newDiff">The desired difficulty.</param>
        void SelectDifficulty(DifficultyState.Difficulty newDiff)
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            // With a game running, only its difficulty setting changes. Otherwise a new state is
            // made with Novice as the highest beaten level, which keeps Master locked for it.
            if (GameObjects.CurrentGame != null)
            {
                GameObjects.CurrentGame.Difficulty.DifficultySetting = newDiff;
            }
            else
            {
                GameObjects.CurrentGame = CompleteGameState.New(new DifficultyState() { MaxBeaten = DifficultyState.Difficulty.Novice, IsNewGame = false, DifficultySetting = newDiff });
            }

            // Listeners run before ExitScreen is called.
            if (OnClose != null)
            {
                OnClose(this, new EventArgs());
            }

            ExitScreen();
        }

        private string message = string.Empty;
        private SpriteFont font = Fonts.HeaderFont;
        private Vector2 usageTextPosition = Vector2.Zero;
        const string titleText = "Difficulty";
        /// <summary>
        /// Both colours start all-zero, so the first Draw with a nonzero TransitionAlpha rebuilds
        /// them.
        /// </summary>
        private Color color;
        private Color fade;
        private Rectangle rect;
        private int bgDivisions;
        /// <summary>
        /// Only SelectDifficulty raises this; cancelling exits without it.
        /// </summary>
        public EventHandler<EventArgs> OnClose;

        /// <summary>
        /// Draws the difficulty menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The colours are rebuilt when the transition alpha changes, or every frame while
            // ColorOverride is set. The backdrop is black at 85% of that alpha, so 255 gives 0.85
            // opacity and 128 gives about 0.43.
            if (TransitionAlpha != color.A || GameObjects.ColorOverride)
            {
                color = new Color(255, 255, 255, TransitionAlpha);
                fade = new Color(Color.Black, 0.85f * TransitionAlpha / 255.0f);
            }

            // Draw the background.
            ScreenManager.DrawRectangle(rect, fade);

            // Draw the menu title.
            TextHelper.DrawText(ScreenManager.SpriteBatch,
                                font, titleText,
                                fade, color, 1, 0,
                                (usageTextPosition - new Vector2(0, 10)),
                                Vector2.Zero);

            // The label names what toggling would do next: Hide while the tutorial is on, Show
            // while it is off.
            if (GameObjects.DoTutorial)
            {
                Images.DrawButtonDescription(ScreenManager.SpriteBatch,
                ButtonImages.ButtonX, "Hide Tutorial", true,
                new Vector2(1100f, Helper.ScreenHeight - 190f) + shiftButtons, color, fade);
            }
            else
            {
                Images.DrawButtonDescription(ScreenManager.SpriteBatch,
                ButtonImages.ButtonX, "Show Tutorial", true,
                new Vector2(1100f, Helper.ScreenHeight - 190f) + shiftButtons, color, fade);
            }

            // Base drawing runs after the backdrop and title, so whatever it draws lands on top of
            // them.
            base.Draw(gameTime);
        }
    }
}
