/*
 * Popup options menu that edits screen adjustment, music and effect volume, vibration and the
 * hide-points flag, then saves them. Opened with no game running, it first prompts for a storage
 * device and loads saved options. Loading happens either at once or later through SetLoadedOptions
 * when the load succeeds. newOptions is the same object as GameObjects.GameOptions, so each
 * confirmed entry changes the global options at once. oldOptions is a field-by-field copy taken on
 * open, and OnCancel restores it. Both the exit entry and cancel stamp the version, publish the
 * options globally and to the current game, save, clear ColorOverride, raise OnClose and exit.
 */
namespace BreakLimit.Interface.Screens
{
    using BreakLimit.Globals;
    using BreakLimit.Gameplay.Components;
    using BreakLimit.Gameplay.Classes;
    using BreakLimit.Interface.Templates;
	using BreakLimit.Interface.Text;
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
	using EasyStorage;

    public class OptionsMenuScreen : AdvancedMenuScreen
    {
        public OptionsMenuScreen()
        {
            
        }

		/// <summary>
		/// This version is written into the options before every save from this screen.
		/// </summary>
		public static int version = 2;
        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen(string exitString)
            : base()
        {
            // While this is set, Draw rebuilds its colours every frame; OnCancel and the exit
            // entry clear it.
            GameObjects.ColorOverride = true;
            // Entries are later reached by index and cast by type, so indices 0–5 must keep this
            // order; a moved entry makes its as-cast return null.
            MenuEntries.Clear();

            // Create our menu entries.
            AddMenuEntry(new ScreenAdjustMenuEntry("Adjust Screen", "Move and scale the entire screen to fit your TV or Monitor."));
            message += MenuEntries[0].MenuEntry + "\n";
            AddMenuEntry(new VolumeAdjustMenuEntry("Music Volume", false, "Adjust the music volume to your liking."));
            message += MenuEntries[1].MenuEntry + "\n";
            AddMenuEntry(new VolumeAdjustMenuEntry("SFX Volume", true, "Adjust the sound effect volume."));
            message += MenuEntries[2].MenuEntry + "\n";
            AddMenuEntry(new VibrationMenuEntry("Vibration", "On or Off. Keep it out of your pants."));
            message += MenuEntries[3].MenuEntry + "\n";
            AddMenuEntry(new ShowPointsMenuEntry("Hide Points", "If On, the moving points do not show up."));
            message += MenuEntries[4].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry(exitString, "Apply the selected options, or Press B to drop your changes."));
            message += MenuEntries[5].MenuEntry;

            //If this is on the main menu, read the options from the save file.
            if (GameObjects.CurrentGame == null)
            {
                // Look for our saved game state storage.
                Game.ScreenManager.Storage.DevicePrompt();

                // A set o_prompt means the device choice is still pending, so the fields are
                // filled in once loading reports success. With a valid device already chosen, Load
                // runs now instead.
                if (Game.ScreenManager.Storage.o_prompt)
                {
                    // Register event so we know when it's done loading.
                    Game.ScreenManager.Storage.OnLoadSucceeded += SetLoadedOptions;
                }
                else if (Game.ScreenManager.Storage.device.HasValidStorageDevice)
                {
                    Game.ScreenManager.Storage.Load();
                }
            }

            // Load up the options if they exist.
            if (GameObjects.GameOptions == null)
            {
                // Defaults apply only when no options object exists yet.
                GameObjects.GameOptions = new OptionValues();
                GameObjects.GameOptions.SetDefaults();
            }
            // newOptions shares the global object while oldOptions is a separate snapshot, so
            // later edits touch only the former.
            newOptions = GameObjects.GameOptions;
            oldOptions = CopyOptions(GameObjects.GameOptions);

            (MenuEntries[0] as ScreenAdjustMenuEntry).Adjust = newOptions.ViewShift;
            (MenuEntries[1] as VolumeAdjustMenuEntry).Volume = newOptions.MusicVolume;
            (MenuEntries[2] as VolumeAdjustMenuEntry).Volume = newOptions.SoundVolume;
            (MenuEntries[3] as VibrationMenuEntry).Vibration = newOptions.Vibration;
            (MenuEntries[4] as ShowPointsMenuEntry).HidePoints = newOptions.HidePoints;

            // Volumes are applied at 0.2 per setting step, so a setting of 5 plays at 1.0 and 3 at
            // 0.6.
            GameObjects.SFX.SetVolume(newOptions.SoundVolume * 0.2f);
            GameObjects.Music.SetVolume(newOptions.MusicVolume * 0.2f);

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);

            //Calculate Text sizes and positions, used for background display.
            Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            //needed to get the height of a line of text.
            Vector2 headerTextSize = font.MeasureString(titleText);
            Vector2 textSize = Fonts.TextFont.MeasureString(message);
            // The title is centred horizontally, and title plus option text are centred together
            // vertically, with the text half a line below the title.
            usageTextPosition = (viewportSize - headerTextSize) / 2;
            usageTextPosition.Y = (viewportSize.Y - headerTextSize.Y - textSize.Y) / 2;
            Vector2 dialogTextPosition = (viewportSize - textSize) / 2;
            dialogTextPosition.Y = usageTextPosition.Y + headerTextSize.Y + (Fonts.TextFont.LineSpacing / 2f);

            // The backing box covers both blocks and is padded 20 pixels on each side; for example
            // (490, 255, 300, 210) becomes (470, 235, 340, 250).
            rect = new Rectangle((int)Math.Min(usageTextPosition.X, dialogTextPosition.X), (int)usageTextPosition.Y, (int)Math.Max(headerTextSize.X, textSize.X), (int)(textSize.Y + headerTextSize.Y));
            rect.X -= 20;
            rect.Y -= 20;
            rect.Width += 40;
            rect.Height += 40;
            bgDivisions = Helper.CalcBgDiv(rect.Height);

            // X moves to the viewport centre before going, with the text size, into the inherited
            // position and tSize ahead of CalculatePositions.
            dialogTextPosition = new Vector2(viewportSize.X / 2, usageTextPosition.Y + headerTextSize.Y + (Fonts.TextFont.LineSpacing / 2f));
            position = dialogTextPosition;
            tSize = textSize;

            CalculatePositions(false);
            SetInput();
        }
        /// <summary>
        /// Fills in the options menu if a file exists.
        /// </summary>
        public void SetLoadedOptions(object sender, EventArgs e)
        {
            // Copy the loaded options into our options.
            newOptions = GameObjects.GameOptions;
            // The loaded object replaces the one taken in the constructor. The snapshot is retaken
            // so cancel restores the loaded values rather than whatever existed when the screen
            // opened.
            oldOptions = CopyOptions(newOptions);

            (MenuEntries[0] as ScreenAdjustMenuEntry).Adjust = newOptions.ViewShift;
            (MenuEntries[1] as VolumeAdjustMenuEntry).Volume = newOptions.MusicVolume;
            (MenuEntries[2] as VolumeAdjustMenuEntry).Volume = newOptions.SoundVolume;
            (MenuEntries[3] as VibrationMenuEntry).Vibration = newOptions.Vibration;
            (MenuEntries[4] as ShowPointsMenuEntry).HidePoints = newOptions.HidePoints;

            GameObjects.SFX.SetVolume(newOptions.SoundVolume * 0.2f);
            GameObjects.Music.SetVolume(newOptions.MusicVolume * 0.2f);

            // Remove our delegate.
            Game.ScreenManager.Storage.OnLoadSucceeded = null;
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        protected override void OnSelectionChanged(int newIndex)
        {
        }

        protected override void OnCancel()
        {
            //Drop the changes, save the old options, and close up shop.
            newOptions = oldOptions;
            // The volumes are restored from the snapshot taken on open.
            GameObjects.SFX.SetVolume(newOptions.SoundVolume * 0.2f);
            GameObjects.Music.SetVolume(newOptions.MusicVolume * 0.2f);
            // Cancel still saves: the snapshot becomes the global options object and is written
            // out. This also discards edits already made through the shared object.
            newOptions.Version = OptionsMenuScreen.version;
            GameObjects.GameOptions = newOptions;
            ScreenManager.Storage.Save();
            GameObjects.ColorOverride = false;
            // The running game's Options is pointed at the same object, so it matches what was
            // saved.
            if (GameObjects.CurrentGame != null)
            {
                GameObjects.CurrentGame.Options = newOptions;
            }
            if (OnClose != null)
            {
                OnClose(this, new EventArgs());
            }
            ExitScreen();
        }

        /// <summary>
        /// This has an EventHandler signature so it can be attached to an event; all it does is
        /// turn ColorOverride off.
        /// </summary>
        public void ClearOverride(object sender, EventArgs e)
        {
            GameObjects.ColorOverride = false;
        }

        protected override void OnSelectEntry(int entryIndex)
        {
            switch (entryIndex)
            {
                case 0:
                    // Cases 0–4 copy the entry's current value into newOptions, and so into the
                    // global options at once; nothing is saved until exit or cancel.
                    newOptions.ViewShift = (MenuEntries[entryIndex] as ScreenAdjustMenuEntry).Adjust;
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    break;
                case 1:
                    newOptions.MusicVolume = (MenuEntries[entryIndex] as VolumeAdjustMenuEntry).Volume;
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    break;
                case 2:
                    newOptions.SoundVolume = (MenuEntries[entryIndex] as VolumeAdjustMenuEntry).Volume;
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    break;
                case 3:
                    newOptions.Vibration = (MenuEntries[entryIndex] as VibrationMenuEntry).Vibration;
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    break;
                case 4:
                    newOptions.HidePoints = (MenuEntries[entryIndex] as ShowPointsMenuEntry).HidePoints;
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    break;
                //Exit
                case 5:
                    //Save the options, and close up shop.
                    newOptions.Version = OptionsMenuScreen.version;
                    // This follows the same path as OnCancel, but keeps the edited options instead
                    // of the snapshot.
                    GameObjects.GameOptions = newOptions;
                    ScreenManager.Storage.Save();
                    GameObjects.ColorOverride = false;
                    if (GameObjects.CurrentGame != null)
                    {
                        GameObjects.CurrentGame.Options = newOptions;
                    }
                    if (OnClose != null)
                    {
                        OnClose(this, new EventArgs());
                    }
                    ExitScreen();
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                    break;
                //All other buttons
                default:
                    // Any index outside 0–5 plays the error sound.
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
            }
        }

        private string message = string.Empty;
        private SpriteFont font = Fonts.HeaderFont;
        private Vector2 usageTextPosition = Vector2.Zero;
        const string titleText = "Options";
        private Color color;
        private Color fade;
        private Rectangle rect;
        /// <summary>
        /// newOptions is the global options object being edited; oldOptions is the copy that cancel
        /// restores.
        /// </summary>
        private OptionValues newOptions;
        private OptionValues oldOptions;
        private int bgDivisions;

        public EventHandler<EventArgs> OnClose;
        /// <summary>
        /// Builds a new OptionValues holding these six fields, so reassigning a field on the
        /// original afterwards leaves the copy unchanged.
        /// </summary>
        public OptionValues CopyOptions(OptionValues copyThis)
        {
            return new OptionValues() { MusicVolume = copyThis.MusicVolume,
                SoundVolume = copyThis.SoundVolume,
                Vibration = copyThis.Vibration,
                HidePoints = copyThis.HidePoints,
                ViewShift = copyThis.ViewShift,
                Version = copyThis.Version
            };
        }
        /// <summary>
        /// Draws the options menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The constructor sets ColorOverride, so until exit or cancel clears it the colours
            // are rebuilt every frame. The backdrop is black at 85% of the transition alpha.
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

            // Base drawing runs after the backdrop and title, so whatever it draws lands on top of
            // them.
            base.Draw(gameTime);
        }
    }
}
