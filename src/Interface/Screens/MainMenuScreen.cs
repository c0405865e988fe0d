/*
 * Runs the title menu, which starts as a single Press Start entry and becomes the full or trial
 * menu, and drives the chain that restores saved data on first reaching the main menu. That chain
 * runs through the storage object's event fields: Update prompts for a device or calls Load,
 * SetLoadedOptions handles the options result and calls LoadGame, and ValidateGame either starts a
 * new game or checks the options version. SaveSettings ends the chain by saving, committing and
 * clearing those fields. Starting play goes from level select to difficulty select, then to
 * StartGame and a loading screen that calls LoadMap.
 */
using System;
using EasyStorage;
using DalriNo;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Core;
using GarageGames.Torque.XNA;
using GarageGames.Torque.T2D;


using BreakLimit;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;
using BreakLimit.Interface.Templates;
using BreakLimit.Gameplay.Classes;

namespace BreakLimit.Interface.Screens {
    public class MainMenuScreen : MenuScreen {
        /// <summary>
        /// Empty has no case in the State setter, so assigning it keeps whatever entries were
        /// there; Update holds it only briefly before the trial check replaces it.
        /// </summary>
        enum MainMenuState { Empty, TrialMode, MainMode, PressStart };
        private MainMenuState state = MainMenuState.Empty;
        /// <summary>
        /// Rebuilds MenuEntries only on an actual change, so Update can assign every frame without
        /// cost. Entry order must match the indexes in OnSelectEntry: trial mode inserts Purchase
        /// at index 3, which moves Credits to 4 and Exit to 5.
        /// </summary>
        private MainMenuState State {
            get { return state; }
            set {
                if (state == value) return;
                state = value;
                if (MenuEntries != null) {
                    switch (state) {
                        case MainMenuState.MainMode:
                            MenuEntries.Clear();
                            AddMenuEntry("Blast Off!");
                            AddMenuEntry("Scoreboard");
                            AddMenuEntry("Options");
                            AddMenuEntry("Credits");
                            AddMenuEntry("Exit");
                            break;
                        case MainMenuState.TrialMode:
                            MenuEntries.Clear();
                            AddMenuEntry("Blast Off!");
                            AddMenuEntry("Scoreboard");
                            AddMenuEntry("Options");
                            AddMenuEntry("Purchase");
                            AddMenuEntry("Credits");
                            AddMenuEntry("Exit");
                            break;
                        case MainMenuState.PressStart:
                            MenuEntries.Clear();
                            AddMenuEntry("Press Start");
                            break;
                    }
                    this.CalculatePositions();
                }
            }
        }

        /// <summary>
        /// state starts as Empty, so assigning PressStart here passes the setter's change check and
        /// builds the single entry when MenuEntries already exists.
        /// </summary>
        public MainMenuScreen() : base() {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            State = MainMenuState.PressStart;
            ImageScreen.Manager = Game.ScreenManager.Content;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // Runs at most once per screen: on the first update after the game state reaches
            // MainMenu while Press Start is still showing. Moving to Empty keeps it from
            // repeating.
            if (State == MainMenuState.PressStart && GameState.CurrentState == GameState.State.MainMenu) {
                State = MainMenuState.Empty;
                TransitionPosition = 1;
                //Safeguard check if player doesn't have need to prompt
                if (GameObjects.CurrentGame == null) {
                    Game.ScreenManager.Storage.DevicePrompt();
                    // o_prompt is true only if DevicePrompt actually opened the selector. Loading
                    // then happens later from the device's selection event, so the handlers go on
                    // first. OnCancelled is included because declining the reselect prompt never
                    // reaches Load.
                    if (Game.ScreenManager.Storage.o_prompt) {
                        //Attach file manager events before prompt
                        Game.ScreenManager.Storage.OnLoadSucceeded += new EventHandler<EventArgs>(SetLoadedOptions);
                        Game.ScreenManager.Storage.OnLoadFailed += new EventHandler<EventArgs>(SetLoadedOptions);
                        Game.ScreenManager.Storage.OnCancelled += new EventHandler<EventArgs>(SetLoadedOptions);
                    }
                    else
                        if (Game.ScreenManager.Storage.device.HasValidStorageDevice) {
                            Game.ScreenManager.Storage.OnLoadSucceeded += new EventHandler<EventArgs>(SetLoadedOptions);
                            Game.ScreenManager.Storage.OnLoadFailed += new EventHandler<EventArgs>(SetLoadedOptions);
                            Game.ScreenManager.Storage.Load();
                        }
                }
                // Makes sure options exist even when loading has not run or has not finished yet,
                // so SetLoadedOptions and later screens find an object.
                if (GameObjects.GameOptions == null) {
                    GameObjects.GameOptions = new OptionValues();
                    GameObjects.GameOptions.SetDefaults();
                }
            }
            // Reads Game.IsTrial on every update, so the menu switches between the trial and full
            // layouts whenever that value changes. Right after the block above, this moves Empty
            // to a real menu within the same frame.
            if (State != MainMenuState.PressStart) {
                if (Game.IsTrial) State = MainMenuState.TrialMode;
                else State = MainMenuState.MainMode;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Handles the options outcome whether it succeeded, failed or was cancelled. Volumes are
        /// scaled by 0.2, so a stored value of 5 gives 1.0. Assigning rather than adding drops
        /// every handler attached in Update, including this one, so the game-load result reaches
        /// only ValidateGame; OnCancelled is left unchanged.
        /// </summary>
        public void SetLoadedOptions(Object sender, EventArgs e) {
            OptionValues ops = GameObjects.GameOptions;
            GameObjects.SFX.SetVolume(ops.SoundVolume * 0.2f);
            GameObjects.Music.SetVolume(ops.MusicVolume * 0.2f);
            // Remove events and try to load Game file
            Game.ScreenManager.Storage.OnLoadSucceeded = new EventHandler<EventArgs>(ValidateGame);
            Game.ScreenManager.Storage.OnLoadFailed = new EventHandler<EventArgs>(ValidateGame);
            Game.ScreenManager.Storage.LoadGame();
        }

        /// <summary>
        /// Called for both success and failure of LoadGame, so it checks CurrentGame instead of
        /// relying on which event fired. A missing game goes to NewGame, whose popup ends in
        /// SaveSettings clearing the handlers; a loaded game clears them here.
        /// </summary>
        public void ValidateGame(Object sender, EventArgs e) {
            if (GameObjects.CurrentGame == null) {
                NewGame();
            }
            else {
                Game.ScreenManager.Storage.OnLoadSucceeded = null;
                Game.ScreenManager.Storage.OnLoadFailed = null;
                Game.ScreenManager.Storage.OnCancelled = null;
                // When the stored options version differs from the one OptionsMenuScreen defines,
                // the player picks defaults or setup. SetStarting runs right after the popup is
                // added, and any absent score table is created so that the following save writes
                // both.
                if (GameObjects.GameOptions.Version != OptionsMenuScreen.version) {
                    string message = "It looks like your options definition is out of date. You can continue using the defaults or set your own.";
                    PopUpMenuScreen nPopUp = new PopUpMenuScreen(TextHelper.WrapText(Fonts.TextFont, message, 500), Fonts.TextFont, new string[] { "Use Defaults", "Setup Options" });
                    nPopUp.Menu1 += new EventHandler<EventArgs>(SaveSettings);
                    nPopUp.Menu2 += new EventHandler<EventArgs>(ShowOptions);
                    ScreenManager.AddScreen(nPopUp);
                    GameObjects.GameOptions.SetStarting();
                    if (Game.Scores == null)
                        Game.Scores = new TopScoreListContainer(12, 100);
                    if (Game.LocalScores == null)
                        Game.LocalScores = new TopScoreListContainer(12, 10);
                }
            }
            // Runs on both branches, including the new-game path.
            GameObjects.GameOptions.CheckAspect();
        }

        /// <summary>
        /// Switches on the field rather than the property, and the index cases mirror the entry
        /// order built in the State setter. The Press Start entry only moves to the trial or full
        /// menu.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex) {
            switch (state) {
                case MainMenuState.PressStart:
                    if (Game.IsTrial) State = MainMenuState.TrialMode;
                    else State = MainMenuState.MainMode;
                    break;
                case MainMenuState.MainMode:
                    switch (entryIndex) {
                        case 0:
                            PickLevel();
                            break;
                        case 1:
                            Scoreboard();
                            break;
                        case 2:
                            Options();
                            break;
                        case 3:
                            ShowCredits();
                            break;
                        case 4:
                            OnCancel();
                            break;
                    }
                    break;
                case MainMenuState.TrialMode:
                    switch (entryIndex) {
                        case 0:
                            PickLevel();
                            break;
                        case 1:
                            Scoreboard();
                            break;
                        case 2:
                            Options();
                            break;
                        case 3:
                            BuyIt();
                            break;
                        case 4:
                            ShowCredits();
                            break;
                        case 5:
                            OnCancel();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Creates a Novice game with IsNewGame false and replaces both score containers with new
        /// ones, discarding anything loaded. Either popup choice reaches SaveSettings, directly or
        /// when the options screen closes, and that writes this new state.
        /// </summary>
        void NewGame() {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            GameObjects.CurrentGame = CompleteGameState.New(new DifficultyState() { MaxBeaten = DifficultyState.Difficulty.Novice, IsNewGame = false, DifficultySetting = DifficultyState.Difficulty.Novice });
            string message = "Before you begin, you have the option of adjusting the game to best fit your television. You can also just continue with the current default settings and change the options from the game menu later.";
            PopUpMenuScreen nPopUp = new PopUpMenuScreen(TextHelper.WrapText(Fonts.TextFont, message, 500), Fonts.TextFont, new string[] { "Use Defaults", "Setup Options" });
            nPopUp.Menu1 += new EventHandler<EventArgs>(SaveSettings);
            nPopUp.Menu2 += new EventHandler<EventArgs>(ShowOptions);
            ScreenManager.AddScreen(nPopUp);
            GameObjects.GameOptions.SetStarting();
            Game.Scores = new TopScoreListContainer(12, 100);
            Game.LocalScores = new TopScoreListContainer(12, 10);
        }

        void ShowCredits() {
            CreditsScreen nScreen = new CreditsScreen();
            ScreenManager.AddScreen(nScreen);
        }

        /// <summary>
        /// Hooking SaveSettings to OnClose saves this first-time setup and detaches the storage
        /// handlers once the screen closes.
        /// </summary>
        void ShowOptions(Object sender, EventArgs e) {
            OptionsMenuScreen nOptions = new OptionsMenuScreen("Set Options");
            nOptions.OnClose += new EventHandler<EventArgs>(SaveSettings);
            ScreenManager.AddScreen(nOptions);
        }

        /// <summary>
        /// Stamping the version stops ValidateGame from raising the outdated-options popup at the
        /// next launch. Clearing the storage handlers afterwards detaches this screen, so a later
        /// Load or LoadGame does not rerun the startup chain.
        /// </summary>
        void SaveSettings(Object sender, EventArgs e) {
            //Set version in case it hasn't been set
            GameObjects.GameOptions.Version = OptionsMenuScreen.version;
            Game.ScreenManager.Storage.Save();
            Game.ScreenManager.Storage.CommitSaves();
            Game.ScreenManager.Storage.OnLoadSucceeded = null;
            Game.ScreenManager.Storage.OnLoadFailed = null;
            Game.ScreenManager.Storage.OnCancelled = null;
        }

        /// <summary>
        /// Closing level select leads to PlayGame, which opens difficulty select, whose close leads
        /// to StartGame. OnClose is assigned, so it replaces any earlier handler.
        /// </summary>
        void PickLevel() {
            LevelSelectScreen pScreen = new LevelSelectScreen();
            pScreen.OnClose = new EventHandler<EventArgs>(PlayGame);
            ScreenManager.AddScreen(pScreen);
        }

        void PlayGame(Object sender, EventArgs e) {
            DifficultySelectScreen dScreen = new DifficultySelectScreen();
            dScreen.OnClose = new EventHandler<EventArgs>(StartGame);
            ScreenManager.AddScreen(dScreen);
        }

        /// <summary>
        /// Resets the current score, unbinds input and picks a loading screen by star system; only
        /// systems 0, 1 and 2 have a case here. The loading screen calls LoadMap when it reaches
        /// black and runs the tutorial check when it finishes, and the scene manager's OnLoaded
        /// tells it to transition off.
        /// </summary>
        public void StartGame(Object sender, EventArgs e) {
            GameObjects.CurrentGame.CurrentScore = new ScoreEntry(0, GameObjects.CurrentGame.ProfileName, 0, "00:00:000");
            Controls.UnbindAllInput();
            LoadingScreen nScreen = null;
            switch (GameObjects.CurrentGame.System) {
                case 0:
                    nScreen = new LoadingScreen(LoadingScreen.TransitionType.Event, "Loading Alpha Centauri");
                    break;
                case 1:
                    nScreen = new LoadingScreen(LoadingScreen.TransitionType.Event, "Loading Delta Orionis");
                    break;
                case 2:
                    nScreen = new LoadingScreen(LoadingScreen.TransitionType.Event, "Loading Triton Omega");
                    break;
            }
            nScreen.OnBlack += new EventHandler<EventArgs>(LoadMap);
            nScreen.OnFinished += new EventHandler<EventArgs>(TutorialScreen.CheckTutorial);
            ScreenManager.AddScreen(nScreen);
            Game.SceneManager.OnLoaded += new EventHandler<EventArgs>(nScreen.TriggerOff);
            SoundManager.Instance.StopAllCues();
        }

        /// <summary>
        /// Closes this menu before changing level. System -1 loads the title scene and uses the HD
        /// file unless the display mode is SD; systems 0 to 2 match the names shown by StartGame.
        /// </summary>
        public void LoadMap(Object sender, EventArgs e) {
            ExitScreen();
            switch (GameObjects.CurrentGame.System) {
                case -1:
                    if (Game.DisplayMode == Game.ViewMode.SD)
                        Game.Instance.ChangeLevel("data\\levels\\title.txscene", 2);
                    else
                        Game.Instance.ChangeLevel("data\\levels\\titleHD.txscene", 2);
                    break;
                case 0:
                    Game.Instance.ChangeLevel("data\\levels\\alphaCentauri.txscene", 2);
                    break;
                case 1:
                    Game.Instance.ChangeLevel("data\\levels\\deltaOrionis.txscene", 2);
                    break;
                case 2:
                    Game.Instance.ChangeLevel("data\\levels\\tritonOmega.txscene", 2);
                    break;
            }
        }

        void Scoreboard() {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            ScoreboardScreen nScreen = new ScoreboardScreen(new Vector2(0, -50));
            ScreenManager.AddScreen(nScreen);
        }

        public void Close(Object sender, EventArgs e) {
            ExitScreen();
        }

        void Options() {
            OptionsMenuScreen nOptions = new OptionsMenuScreen("Return to Menu");
            ScreenManager.AddScreen(nOptions);
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
        }

        /// <summary>
        /// Opens the Marketplace only for a signed-in gamer on the controlling pad who may purchase
        /// content; anyone else gets an error popup and the error sound.
        /// </summary>
        void BuyIt() {
            SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)Controls.GamerInput];
            if (gamer != null && gamer.Privileges.AllowPurchaseContent) {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                Guide.ShowMarketplace((PlayerIndex)Controls.GamerInput);
            }
            else {
                PopUpMenuScreen nPopUp = new PopUpMenuScreen("This account can't make purchases.", Fonts.TextFont, new string[] { "Whoops!" });
                Game.ScreenManager.AddScreen(nPopUp);
                SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
            }
        }

        /// <summary>
        /// Asks for exit confirmation; trial builds add a third Purchase choice wired to
        /// ShowMarketPlace. Stay is bound to the do-nothing Empty handler.
        /// </summary>
        protected override void OnCancel() {
            if (!Game.IsTrial) {
                PopUpMenuScreen nPopUp = new PopUpMenuScreen("Leaving Already?", Fonts.TextFont, new string[] { "Stay", "Leave" });
                nPopUp.Menu1 += new EventHandler<EventArgs>(Empty);
                nPopUp.Menu2 += new EventHandler<EventArgs>(ExitMessageBoxAccepted);
                ScreenManager.AddScreen(nPopUp);
            }
            else {
                PopUpMenuScreen nPopUp = new PopUpMenuScreen("Leaving Already?", Fonts.TextFont, new string[] { "Stay", "Leave", "Purchase" });
                nPopUp.Menu1 += new EventHandler<EventArgs>(Empty);
                nPopUp.Menu2 += new EventHandler<EventArgs>(ExitMessageBoxAccepted);
                nPopUp.Menu3 += new EventHandler<EventArgs>(ShowMarketPlace);
                ScreenManager.AddScreen(nPopUp);
            }
        }

        public void Empty(Object sender, EventArgs e) {
        }

        /// <summary>
        /// Saves and commits before exiting. Game.Exit is passed as a callback to the sync
        /// manager's stop, so the game exits only when stop invokes it.
        /// </summary>
        void ExitMessageBoxAccepted(Object sender, EventArgs e) {
            ScreenManager.Storage.Save();
            ScreenManager.Storage.CommitSaves();
            Game.OnlineSyncManager.stop(() => {
                ScreenManager.Game.Exit();
            });
        }

        /// <summary>
        /// Applies the same privilege check as BuyIt but plays no sounds.
        /// </summary>
        void ShowMarketPlace(Object sender, EventArgs e) {
            SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)Controls.GamerInput];
            if (gamer != null && gamer.Privileges.AllowPurchaseContent) {
                Guide.ShowMarketplace((PlayerIndex)Controls.GamerInput);
            }
            else {
                PopUpMenuScreen nPopUp = new PopUpMenuScreen("This account can't make purchases.", Fonts.TextFont, new string[] { "Whoops!" });
                Game.ScreenManager.AddScreen(nPopUp);
            }
        }
    }
}
