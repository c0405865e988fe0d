/*
 * Builds the end-of-run popup from the shared CurrentGame state. The constructor first records the
 * run's score into the player's rank. It then builds a title and a score line that depend on
 * whether the ship died, fills a score list from the online or the local leaderboard, and adds
 * four menu entries. Once the screen has fully transitioned in, Draw animates the rank total each
 * frame by moving points from moveScore into a cloned rank entry. Restart, change of system and
 * return to menu each open a LoadingScreen whose OnBlack runs LoadMap. Its TriggerOff is added to
 * the SceneManager's OnLoaded delegate, which SceneManager invokes once and then clears.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.GameUtil;
using BreakLimit.Interface.Templates;
using Microsoft.Xna.Framework.GamerServices;
using DalriNo;
using BreakLimit.Gameplay.Classes;
#endregion
namespace BreakLimit.Interface.Screens
{
    public class GameEndScreen : AdvancedMenuScreen
    {
        #region Private Fields

        public EventHandler<EventArgs> OnClose;

        /// <summary>
        /// Placeholder only; the constructor replaces it with "Game Over" or "Victory!".
        /// </summary>
        private String titleText = "Difficulty";
        private String message = String.Empty;

        private SpriteFont font = BreakLimit.Globals.Fonts.HeaderFont;

        private Vector2 usageTextPosition = Vector2.Zero;

        /// <summary>
        /// Copy of the player's rank taken before UpdateRank, so Draw can count up from the old
        /// total while the stored rank already holds the new one.
        /// </summary>
        private RankEntry startEntry;
        /// <summary>
        /// Points still to be moved into startEntry; starts at the run's score and is drained to
        /// zero by Draw.
        /// </summary>
        private long moveScore;
        /// <summary>
        /// Exponent of the per-frame step: Draw moves 10^pow points at a time, capped at
        /// startEntry.RankPerFrame.
        /// </summary>
        private int pow = 0;
        /// <summary>
        /// Width of holdScore in the header font; used as the draw origin so the text ends at x
        /// 1200.
        /// </summary>
        private Vector2 origin;

        private Color titleColor;
        private Color color;
        private Color fade;
        private Color rankColor;
        private Color rankFade;
        /// <summary>
        /// Reused: the constructor formats the score and completion text in it, and Draw rebuilds
        /// it each frame as the "Total Score" line.
        /// </summary>
        NTStringBuilder totalScore = new NTStringBuilder(80);
        NTStringBuilder countScore = new NTStringBuilder(80);
        StarScore myStars;
        Rectangle rect;

        ScoreList scores;

        /// <summary>
        /// Fixed result line: the formatted score followed by " - N% Complete".
        /// </summary>
        string holdScore;

        #endregion
        public GameEndScreen(Vector2 pos, bool died)
        {
            // A missing rank state or a missing Ranks list is replaced with a fresh one, so
            // GetRank has something to read.
            if (BreakLimit.Globals.GameObjects.CurrentGame.Rank == null || BreakLimit.Globals.GameObjects.CurrentGame.Rank.Ranks == null)
            {
                BreakLimit.Globals.GameObjects.CurrentGame.Rank = RankState.New();
            }
            // Clone must come before UpdateRank; otherwise startEntry would already include this
            // run and the count-up would add the score twice.
            startEntry = BreakLimit.Globals.GameObjects.CurrentGame.Rank.GetRank(BreakLimit.Globals.GameObjects.CurrentGame.ProfileName).Clone();
            BreakLimit.Globals.GameObjects.CurrentGame.Rank.UpdateRank(BreakLimit.Globals.GameObjects.CurrentGame.ProfileName, BreakLimit.Globals.GameObjects.CurrentGame.CurrentScore.Score);

            moveScore = BreakLimit.Globals.GameObjects.CurrentGame.CurrentScore.Score;
            totalScore.AppendNumber(moveScore, true);
            holdScore = totalScore.StringBuilder.ToString();
            myStars = Tables.RateScore(moveScore);
            pow = 0;
            // On death the completion text comes from the ship, so a run ending at 40% gives the
            // score text followed by " - 40% Complete".
            if (died)
            {
                titleText = "Game Over";
                titleColor = Color.Red;
                totalScore.Clear();
                totalScore.Append(" - ");
                // A negative percent leaves no number out, which gives " - % Complete".
                if (BreakLimit.Globals.GameObjects.CurrentGame.Ship.CompletionPercent >= 0)
                    totalScore.AppendNumber(BreakLimit.Globals.GameObjects.CurrentGame.Ship.CompletionPercent);
                totalScore.Append("% Complete");
                holdScore = holdScore + totalScore.StringBuilder.ToString();
                totalScore.Clear();
            }
            else
            {
                titleText = "Victory!";
                titleColor = Color.Green;
                holdScore = holdScore + " - 100% Complete";
            }
            // Only the X of the measured size is kept, which right-aligns the line against its
            // draw position.
            origin = new Vector2(BreakLimit.Globals.Fonts.HeaderFont.MeasureString(holdScore).X, 0);
            // Create our menu entries.
            MenuEntries.Clear();
            // The scoreboard index is DifficultySetting + System * 4, so each star system owns
            // four boards; System 2 with difficulty setting 1 gives board 9.
            AddMenuEntry(new RegularMenuEntry("Restart", "Restart " + Tables.scoreboards[(int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4)] + "."));
            // message collects the entry labels, one per line; it is only measured below, to size
            // the menu block.
            message = message + MenuEntries[0].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Main Menu", "Return to the Main Menu."));
            message = message + MenuEntries[1].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Brag", "Tell your friends how awesome you just did!"));
            message = message + MenuEntries[2].MenuEntry + "\n";
            AddMenuEntry(new RegularMenuEntry("Change System", "Select a different difficulty or star system or both."));
            message = message + MenuEntries[3].MenuEntry;



            // Shown as a popup, with 0.25 second transitions in and out.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);
            shiftButtons = new Vector2(-50, -50);
            // Subtracting (-50, -25) places the title 50 right of and 25 below pos.
            usageTextPosition = pos - new Vector2(-50, -25);

            Vector2 size = BreakLimit.Globals.Fonts.TextFont.MeasureString(message);
            // HD gets a 500-pixel-high backdrop with entries 300 below pos; otherwise the backdrop
            // is 750 high with entries 350 below.
            if (Game.DisplayMode == Game.ViewMode.HD)
            {
                rect = new Rectangle((int)pos.X, (int)pos.Y, 1180, 500);
                position = pos + new Vector2(200, 300);
            }
            else
            {
                rect = new Rectangle((int)pos.X, (int)pos.Y, 1180, 750);
                position = pos + new Vector2(200, 350);
            }
            tSize = size;
            // Runs after position and tSize are set, because the entry layout depends on both.
            CalculatePositions(true);

            // highscore towers!
            scores = new ScoreList(pos + new Vector2(0, 50), 3);

            // The online board is used only when a signed-in gamer may join online sessions;
            // otherwise the local board is filled the same way.
            TopScoreEntry[] entries;
            SignedInGamer player = BreakLimit.Globals.Helper.GetSignedInGamer(BreakLimit.Globals.Controls.GamerInput);
            if (player != null && player.Privileges.AllowOnlineSessions)
            {
                // If the player already has an entry, the six-row page holding it is shown; any
                // empty row becomes "-Open-" ranked i + 1 with score 150 - i.
                if (Game.Scores.containsEntryForGamertag((int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4), BreakLimit.Globals.GameObjects.CurrentGame.ProfileName))
                {
                    entries = new TopScoreEntry[6];
                    Game.Scores.fillPageThatContainsGamertagFromFullList((int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4), entries, BreakLimit.Globals.GameObjects.CurrentGame.ProfileName);
                    for (int i = 0; i < 6; i++)
                    {
                        if (entries[i] != null)
                        {
                            scores.Add(entries[i].RankAtLastPageFill, entries[i].Gamertag, entries[i].Score, entries[i].Time);
                        }
                        else
                        {
                            scores.Add(i + 1, "-Open-", 150 - i, "00:00:000");
                        }
                    }
                }
                else
                {
                    // Without an entry, five rows are filled; empty rows are ranked 95 + i, and
                    // the player's current run is appended as rank 101.
                    entries = new TopScoreEntry[5];
                    Game.Scores.fillPageFromFullList((int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4), 20, entries);
                    for (int i = 0; i < 5; i++)
                    {
                        if (entries[i] != null)
                        {
                            scores.Add(entries[i].RankAtLastPageFill, entries[i].Gamertag, entries[i].Score, entries[i].Time);
                        }
                        else
                        {
                            scores.Add(i + 95, "-Open-", 150 - i, "00:00:000");
                        }
                    }
                    scores.Add(101, BreakLimit.Globals.GameObjects.CurrentGame.ProfileName, BreakLimit.Globals.GameObjects.CurrentGame.CurrentScore.Score, BreakLimit.Globals.GameObjects.CurrentGame.CurrentScore.Time);
                }
            }
            else
            {
                if (Game.LocalScores.containsEntryForGamertag((int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4), BreakLimit.Globals.GameObjects.CurrentGame.ProfileName))
                {
                    entries = new TopScoreEntry[6];
                    Game.LocalScores.fillPageThatContainsGamertagFromFullList((int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4), entries, BreakLimit.Globals.GameObjects.CurrentGame.ProfileName);
                    for (int i = 0; i < 6; i++)
                    {
                        if (entries[i] != null)
                        {
                            scores.Add(entries[i].RankAtLastPageFill, entries[i].Gamertag, entries[i].Score, entries[i].Time);
                        }
                        else
                        {
                            scores.Add(i + 1, "-Open-", 150 - i, "00:00:000");
                        }
                    }
                }
                else
                {
                    entries = new TopScoreEntry[5];
                    Game.LocalScores.fillPageFromFullList((int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4), 20, entries);
                    for (int i = 0; i < 5; i++)
                    {
                        if (entries[i] != null)
                        {
                            scores.Add(entries[i].RankAtLastPageFill, entries[i].Gamertag, entries[i].Score, entries[i].Time);
                        }
                        else
                        {
                            scores.Add(i + 95, "-Open-", 150 - i, "00:00:000");
                        }
                    }
                    scores.Add(101, BreakLimit.Globals.GameObjects.CurrentGame.ProfileName, BreakLimit.Globals.GameObjects.CurrentGame.CurrentScore.Score, BreakLimit.Globals.GameObjects.CurrentGame.CurrentScore.Time);
                }
            }
            // Highlights the row whose name matches the profile name used for the appended row.
            scores.SelectGamer(BreakLimit.Globals.GameObjects.CurrentGame.ProfileName);
            SetInput();
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
        }

        #region Handle Input


        /// <summary>
        /// Respond to any change in the highlighted entry.
        /// </summary>
        /// <param name="newIndex"></param>
        protected override void OnSelectionChanged(int newIndex)
        {
        }

        /// <summary>
        /// Event handler for when the Cancel button is pressed.
        /// </summary>
        protected override void OnCancel()
        {
            ReturnToMenu();
        }

        /// <summary>
        /// Setting System to -1 makes LoadMap load the title scene. Input is unbound so no screen
        /// reacts while the loading screen runs.
        /// </summary>
        public void ReturnToMenu()
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_back");
            BreakLimit.Globals.GameObjects.CurrentGame.System = -1;
            Globals.Controls.UnbindAllInput();
            LoadingScreen screen = new LoadingScreen(Templates.LoadingScreen.TransitionType.Event, "Returning to Menu");
            // LoadMap runs once the screen is black. RestartMenu runs when loading finishes and
            // reopens the main menu.
            screen.OnBlack += new EventHandler<EventArgs>(LoadMap);
            screen.OnFinished += new EventHandler<EventArgs>(RestartMenu);
            ScreenManager.AddScreen(screen);
            // The loading screen finishes once SceneManager signals its next completed load.
            Game.SceneManager.OnLoaded += new EventHandler<EventArgs>(screen.TriggerOff);
            SoundManager.Instance.StopAllCues();
        }
        public void RestartMenu(object sender, EventArgs e)
        {
            SoundManager.Instance.PlaySound("BreakLimit", "main_theme");
            Game.ScreenManager.AddScreen(new MainMenuScreen());
        }
        public void Restart()
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            CreateGame();
        }
        public void Brag()
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            // Bragging needs a signed-in gamer whose communication privilege is not Blocked; any
            // other case shows the "no friends" popup.
            SignedInGamer player = BreakLimit.Globals.Helper.GetSignedInGamer(BreakLimit.Globals.Controls.GamerInput);
            if (player != null && player.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
            {

                // Looks up the score row by gamertag; a result of 0 is treated as no score and
                // shows the practice popup instead.
                long score = scores.GetGamerScore(player.Gamertag);
                if (score != 0)
                {
                    // Opens the system message composer, addressed to the gamer's friends, with
                    // the score and the board name from the same index formula as the constructor.
                    Guide.ShowComposeMessage(player.PlayerIndex, "I just scored " + score + " on " + Tables.scoreboards[(int)BreakLimit.Globals.GameObjects.CurrentGame.Difficulty.DifficultySetting + (BreakLimit.Globals.GameObjects.CurrentGame.System * 4)] + " in Break Limit. You'll never beat that!", player.GetFriends());
                }
                else
                {
                    PopUpMenuScreen pmenu = new PopUpMenuScreen("No scores yet, maybe you should practice some more?", Globals.Fonts.TextFont, new string[] { "Yeah, I'll do that." });
                    ScreenManager.AddScreen(pmenu);
                }
            }
            else
            {
                PopUpMenuScreen pmenu = new PopUpMenuScreen("Looks like you can't have any friends, sorry.", Globals.Fonts.TextFont, new string[] { "Let me get my other account." });
                ScreenManager.AddScreen(pmenu);
            }
        }
        /// <summary>
        /// Starts a chain: closing level select opens difficulty select, and closing that calls
        /// StartGame, which builds the game.
        /// </summary>
        private void PickLevel()
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            LevelSelectScreen screen = new LevelSelectScreen();
            screen.OnClose = new EventHandler<EventArgs>(ChangeDifficulty);
            ScreenManager.AddScreen(screen);
        }
        public void ChangeDifficulty(object sender, EventArgs e)
        {
            SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
            DifficultySelectScreen screen = new DifficultySelectScreen();
            screen.OnClose = new EventHandler<EventArgs>(StartGame);
            ScreenManager.AddScreen(screen);
        }
        public void StartGame(object sender, EventArgs e)
        {
            CreateGame();
        }
        public void CreateGame()
        {
            // Resets the run's score to zero before the new level loads.
            BreakLimit.Globals.GameObjects.CurrentGame.CurrentScore = new ScoreEntry(0, BreakLimit.Globals.GameObjects.CurrentGame.ProfileName, 0, "00:00:00");
            Globals.Controls.UnbindAllInput();
            LoadingScreen screen = null;
            // System must be 0, 1 or 2 here; each value maps to its own loading caption.
            switch (BreakLimit.Globals.GameObjects.CurrentGame.System)
            {
                case 0:
                    screen = new LoadingScreen(Templates.LoadingScreen.TransitionType.Event, "Loading Alpha Centauri");
                    break;
                case 1:
                    screen = new LoadingScreen(Templates.LoadingScreen.TransitionType.Event, "Loading Delta Orionis");
                    break;
                case 2:
                    screen = new LoadingScreen(Templates.LoadingScreen.TransitionType.Event, "Loading Triton Omega");
                    break;
            }

            screen.OnBlack += new EventHandler<EventArgs>(LoadMap);
            // After loading, control passes to the tutorial check rather than straight back to
            // play.
            screen.OnFinished += new EventHandler<EventArgs>(TutorialScreen.CheckTutorial);
            ScreenManager.AddScreen(screen);
            Game.SceneManager.OnLoaded += new EventHandler<EventArgs>(screen.TriggerOff);
            SoundManager.Instance.StopAllCues();
        }
        /// <summary>
        /// Runs while the loading screen is black. It closes this popup, ends the first screen
        /// effect, restores normal time scale and loads the chosen scene into slot 2.
        /// </summary>
        public void LoadMap(object sender, EventArgs e)
        {
            ExitScreen();
            ScreenManager.effects[0].EndEffect();
            Game.Instance.Engine.GameTimeScale = 1.0f;
            switch (BreakLimit.Globals.GameObjects.CurrentGame.System)
            {
                // -1 means the title scene; its SD or HD file is chosen by display mode.
                case -1:
                    if (Game.DisplayMode == Game.ViewMode.SD)
                    {
                        Game.Instance.ChangeLevel("data\\levels\\title.txscene", 2);
                    }
                    else
                    {
                        Game.Instance.ChangeLevel("data\\levels\\titleHD.txscene", 2);
                    }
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
        public override void ExitScreen()
        {
            base.ExitScreen();
        }

        /// <summary>
        /// Event handler for when the user selects a menu entry.
        /// </summary>
        /// <param name="entryIndex"></param>
        protected override void OnSelectEntry(int entryIndex)
        {
            // The indices follow the order of the AddMenuEntry calls: Restart, Main Menu, Brag,
            // Change System.
            switch (entryIndex)
            {
                case 0:
                    Restart();
                    break;
                case 1:
                    ReturnToMenu();
                    break;
                case 2:
                    Brag();
                    break;
                case 3:
                    PickLevel();
                    break;
                default:
                    SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
            }
        }
        #endregion
        #region Draw


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The count-up runs only when TransitionAlpha is exactly 255, so it waits until the
            // screen is fully in.
            if (TransitionAlpha / 255f == 1)
            {
                // The step grows by powers of ten so large scores finish quickly. With moveScore
                // 250 and a cap of 1000, the score drops by 1 to 240, by 10 to 200, then by 100 to
                // 0.
                long quick =  (long)Math.Pow(10,pow);
                if (quick >= startEntry.RankPerFrame)
                {
                    quick = startEntry.RankPerFrame;
                }
                // A step larger than what is left is not taken; the else branch moves the
                // remainder at once instead.
                if (moveScore - quick >= 0)
                {
                    moveScore -= quick;
                    startEntry.AddScore(quick);
                    // Once the step equals the cap, pow stops growing.
                    if (quick != startEntry.RankPerFrame)
                    {
                        // pow rises only when the remaining score lands on a multiple of the next
                        // power, so the lowest digit drains first.
                        if (moveScore % (long)Math.Pow(10, pow+1) == 0)
                        {
                            pow++;
                        }
                    }
                }
                else if (moveScore > 0)
                {
                    startEntry.AddScore(moveScore);
                    moveScore = 0;
                }
                totalScore.Clear();
                totalScore.Append("Total Score: ");
                totalScore.AppendNumber(startEntry.TotalScore, true);
                countScore.Clear();
                countScore.Append("Score: ");
                countScore.AppendNumber(moveScore, true);
            }

            // Transition progress as a fraction from 0 to 1, passed to the score list and the
            // stars.
            float transFrac = TransitionAlpha / 255f;

            // Colors are rebuilt only when the alpha has changed or ColorOverride is set.
            // Comparing against color.A works because color takes TransitionAlpha as its alpha.
            if (TransitionAlpha != color.A || BreakLimit.Globals.GameObjects.ColorOverride)
            {
                color = new Color(titleColor, TransitionAlpha);
                rankColor = new Color(0.874f, 0.741f, 0.121f, TransitionAlpha / 255f);
                fade = new Color(Color.Black, 0.85f * TransitionAlpha / 255f);
                rankFade = new Color(0.400f, 0.349f, 0.121f, TransitionAlpha / 255f);
            }
            ScreenManager.DrawRectangle(rect, fade);

            float yAdj = 0f;
            // In SD the rank block is drawn 50 pixels lower.
            if (Game.DisplayMode == Game.ViewMode.SD)
            {
                yAdj = 50f; 
            }
            Text.TextHelper.DrawText(ScreenManager.SpriteBatch, font, titleText, fade, color, 1, 0, usageTextPosition - new Vector2(0, 10), Vector2.Zero);

            scores.Draw(ScreenManager.SpriteBatch, transFrac, gameTime);
            startEntry.Draw(ScreenManager.SpriteBatch, rankColor, rankFade, new Vector2(400, 400 + yAdj));
            Text.TextHelper.DrawText(ScreenManager.SpriteBatch, BreakLimit.Globals.Fonts.TextFont, startEntry.RankDescription, rankFade, rankColor, 1, 0, new Vector2(400, 520 + yAdj), Vector2.Zero);
            Text.TextHelper.DrawText(ScreenManager.SpriteBatch, BreakLimit.Globals.Fonts.TextFont, countScore.String, rankFade, rankColor, 1, 0, new Vector2(400, 460 + yAdj), Vector2.Zero);
            Text.TextHelper.DrawText(ScreenManager.SpriteBatch, BreakLimit.Globals.Fonts.TextFont, totalScore.String, rankFade, rankColor, 1, 0, new Vector2(400, 490 + yAdj), Vector2.Zero);
            // Drawn with origin set to its own width, so the line ends at x 1200 whatever its
            // length.
            Text.TextHelper.DrawText(ScreenManager.SpriteBatch, Globals.Fonts.HeaderFont, holdScore, rankFade, rankColor, 1, 0, new Vector2(1200, usageTextPosition.Y - 10), origin);
            myStars.Draw(ScreenManager.SpriteBatch, transFrac, new Vector2(950, 400 + yAdj));
            base.Draw(gameTime);
        }
        #endregion
    }
}
