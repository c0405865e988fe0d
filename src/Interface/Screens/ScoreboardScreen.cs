/*
 * Shows a scoreboard over gameplay that lists online or local top scores for one of twelve boards,
 * and lets the player jump to their own entry, message a friend or brag. The constructor loads the
 * player's rank, picks online or local mode from the signed-in gamer's privileges, fills the list,
 * binds input and schedules Freeze, which halts game time a moment later. Input handlers change
 * the board index or the mode and call FillFromSelection to rebuild the list, and Update turns
 * stick movement into calls to those same handlers. MenuCancel undoes the pause and the ship
 * changes before the screen exits, and the static IsShown flag stops a late Freeze from pausing
 * the game after that.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Platform;
using GarageGames.Torque.Sim;
using GarageGames.Torque.XNA;

using Setup = GarageGames.Torque.Core.TorqueObjectDatabase;

using DalriNo;

using BreakLimit.Globals;
using BreakLimit.Gameplay.Components;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Text;

namespace BreakLimit.Interface.Screens
{
    public class ScoreboardScreen : GameScreen
    {
        Vector2 position;
        Vector2 viewportSize;

        ScoreList scores;

        /// <summary>
        /// Board number shown, kept in 0–11 by MenuLeft and MenuRight; it selects the page passed
        /// to fillPageFromFullList and the title taken from Tables.scoreboards.
        /// </summary>
        int index;

        /// <summary>
        /// Buffer refilled by FillFromSelection, with 100 slots for online scores and 20 for local
        /// ones.
        /// </summary>
        TopScoreEntry[] LoadScores;

        /// <summary>
        /// True shows local scores and false shows online ones; it can only be false while
        /// allowGold is set.
        /// </summary>
        bool showLocal;
        /// <summary>
        /// Set once in the constructor; it gates both the RB toggle and its on-screen prompt.
        /// </summary>
        bool allowGold;

        /// <summary>
        /// Rank of the current profile taken at construction and drawn in the footer.
        /// </summary>
        RankEntry myRank;
        /// <summary>
        /// Static so that Freeze, which runs later from a delayed event, can tell whether the
        /// screen is still up.
        /// </summary>
        public static bool IsShown { get; set; }

        public ScoreboardScreen(Vector2 pos)
        {
            // A missing rank state or rank list is replaced with a new one so that GetRank below
            // has something to read.
            if (GameObjects.CurrentGame.Rank == null || GameObjects.CurrentGame.Rank.Ranks == null)
            {
                GameObjects.CurrentGame.Rank = RankState.New();
            }            

            // In debug builds, while the debug screen is inactive, the profile's rank is updated
            // with a very large score before it is read.
            if (Game.IsDebug && !GameObjects.DebugScreen.IsActive)
            {
                GameObjects.CurrentGame.Rank.UpdateRank(GameObjects.CurrentGame.ProfileName, 999999999999999999L);
            }

            myRank = GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName).Clone();
            TransitionOnTime = TimeSpan.FromSeconds(.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);

            Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
            viewportSize = new Vector2(viewport.Width, viewport.Height);
            position = pos;

            scores = new ScoreList(pos + new Vector2(50, 100), 10);
                                
            SignedInGamer gamer = Helper.GetSignedInGamer(Controls.GamerInput);
            
            // Online lists need the online-sessions privilege; with no signed-in gamer or without
            // that privilege, the screen is locked to local scores.
            if (gamer != null && gamer.Privileges.AllowOnlineSessions)
            {
                allowGold = true;
                showLocal = false;
            }
            else
            {
                allowGold = false;
                showLocal = true;
            }
            FillFromSelection();
            SetInput();

            // Ship burst is turned off while the board is up, and MenuCancel turns it back on.
            ShipMovementComponent sm = Game.Player.Components.FindComponent<ShipMovementComponent>();
            sm.Burst(false);

            // Freeze is queued rather than called here, so game time only stops once the delayed
            // event fires.
            DelayedEvent e = new DelayedEvent(1f);
            e.Event = Freeze;
            Game.EventManager.Add(e);

            IsShown = true;
        }

        /// <summary>
        /// The IsShown check skips the pause if MenuCancel closed the screen before the event
        /// fired; without it the game would be left at time scale 0 with no screen to restore it.
        /// </summary>
        public void Freeze(object sender, EventArgs e)
        {
            if (IsShown)
            {
                Game.Instance.Engine.GameTimeScale = 0f;
                ShipMovementComponent sm = Game.Player.Components.FindComponent<ShipMovementComponent>();
                sm.Hide(false);
            }
        }

        /// <summary>
        /// Clears the list, loads page index from the online or local source into LoadScores, adds
        /// one row per slot, and moves the selection to the player's own entry.
        /// </summary>
        public void FillFromSelection()
        {
            scores.ClearAll();
            SignedInGamer gamer = Helper.GetSignedInGamer(Controls.GamerInput);            

            if (showLocal == false)
            {
                LoadScores = new TopScoreEntry[100];
                Game.Scores.fillPageFromFullList(index, 0, LoadScores);
            }
            else
            {
                LoadScores = new TopScoreEntry[20];
                if (Game.LocalScores == null)
                {
                    // Created on first use so the local branch never reads from a null container.
                    Game.LocalScores = new DalriNo.TopScoreListContainer(12, 10);                    
                }
                Game.LocalScores.fillPageFromFullList(index, 0, LoadScores);
            }

            // Every slot produces a row, so the list always holds 100 or 20 rows; a null slot
            // becomes an "-Open-" row with rank i+1 and score 150-i, e.g. slot 3 shows rank 4 and
            // score 147.
            for (int i = 0; i < LoadScores.Length; i++)
            {
                if (LoadScores[i] != null)
                {
                    scores.Add(LoadScores[i].RankAtLastPageFill, LoadScores[i].Gamertag, LoadScores[i].Score, LoadScores[i].Time);
                }
                else
                {
                    scores.Add(i + 1, "-Open-", 150 - i, "00:00:000");
                }
            }

            scores.SelectGamer(GameObjects.CurrentGame.ProfileName);
        }

        #region Input Functions

        /// <summary>
        /// Acts only on a full press (val exactly 1). IsShown is cleared first so a pending Freeze
        /// does nothing, then ship burst and visibility are restored and game time resumes at
        /// normal scale.
        /// </summary>
        private void MenuCancel(float val)
        {
            if (val == 1f)
            {
                IsShown = false;
                ShipMovementComponent sm = Game.Player.Components.FindComponent<ShipMovementComponent>();
                sm.Burst(true);
                sm.Hide(true);
                Game.Instance.Engine.GameTimeScale = 1f;
                SoundManager.Instance.PlaySound("BreakLimit", "menu_back");
                ExitScreen();
            }
        }

        /// <summary>
        /// Opens a message to the selected entry only if communication isn't blocked and that
        /// gamertag is in the gamer's friends list; otherwise a pop-up explains why.
        /// </summary>
        private void MenuSelect(float val)
        {
            if (val == 1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                SignedInGamer gamer = Helper.GetSignedInGamer(Controls.GamerInput);

                if (gamer != null && gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                {
                    FriendCollection friendsList = gamer.GetFriends();
                    List<Gamer> signTo = new List<Gamer>();

                    // Gamertags are compared exactly, and the loop stops at the first match since
                    // one recipient is enough.
                    foreach (Gamer g in friendsList)
                    {
                        if (g.Gamertag == scores.Scores[scores.SelectedIndex].GamerTag)
                        {
                            signTo.Add(g);
                            break;
                        }
                    }

                    if (signTo.Count > 0)
                    {
                        Guide.ShowComposeMessage(gamer.PlayerIndex, "I saw your score on Break Limit, nice job!", signTo);
                    }
                    else
                    {
                        PopUpMenuScreen msg = new PopUpMenuScreen(scores.Scores[scores.SelectedIndex].GamerTag + " isn't your friend.", Fonts.TextFont, new string[] { "We'll just see about that!" });
                        ScreenManager.AddScreen(msg);
                    }
                }
                else
                {
                    PopUpMenuScreen msg = new PopUpMenuScreen("Sorry, but your account isn't allowed.", Fonts.TextFont, new string[] { "Bah!" });
                    ScreenManager.AddScreen(msg);
                }
            }
        }

        /// <summary>
        /// Any value above 0.1 counts as a press, so both the d-pad and stick values passed in by
        /// Update can drive it.
        /// </summary>
        private void MenuDown(float val)
        {
            if (val > 0.1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                scores.SelectDown();
            }
        }

        private void MenuUp(float val)
        {
            if (val > 0.1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                scores.SelectUp();
            }
        }

        /// <summary>
        /// Moves the selection ten rows with ten single steps while playing one sound for the whole
        /// jump.
        /// </summary>
        private void PageUp(float val)
        {
            if (val > 0.1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                for (int i = 0; i < 10; i++)
                {
                    scores.SelectUp();
                }
            }
        }
        private void PageDown(float val)
        {
            if (val > 0.1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_scroll");
                for (int i = 0; i < 10; i++)
                {
                    scores.SelectDown();
                }
            }
        }

        /// <summary>
        /// Steps to the previous board, wrapping so that index 0 becomes 11, then reloads the list
        /// because each board has its own scores.
        /// </summary>
        private void MenuLeft(float val)
        {
            if (val >= .1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                index--;
                if (index < 0)
                {
                    index = 11;
                }
                FillFromSelection();
            }
        }

        /// <summary>
        /// Steps to the next board, wrapping 11 back to 0, then reloads the list.
        /// </summary>
        private void MenuRight(float val)
        {
            if (val >= .1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                index++;
                if (index > 11)
                {
                    index = 0;
                }
                FillFromSelection();
            }
        }

        /// <summary>
        /// Moves the selection back to the player's own entry.
        /// </summary>
        private void PressX(float val)
        {
            if (val == 1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                scores.SelectGamer(GameObjects.CurrentGame.ProfileName);
            }
        }

        /// <summary>
        /// Sends a brag to all friends with the player's score on the current board; a score of 0
        /// from GetGamerScore is treated as no entry and shows a pop-up instead.
        /// </summary>
        private void PressY(float val)
        {
            if (val == 1f)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                SignedInGamer gamer = Helper.GetSignedInGamer(Controls.GamerInput);
                if (gamer != null && gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                {
                    long score = scores.GetGamerScore(gamer.Gamertag);

                    if (score != 0)
                    {
                        Guide.ShowComposeMessage(gamer.PlayerIndex, "I just scored " + score + " on " + Tables.scoreboards[index] + " in Break Limit. You'll never beat that!", gamer.GetFriends());
                    }
                    else
                    {
                        PopUpMenuScreen msg = new PopUpMenuScreen("No scores yet, maybe you should practice some more?", Fonts.TextFont, new string[] { "Yeah, I'll do that." });
                        ScreenManager.AddScreen(msg);
                    }
                }
                else
                {
                    PopUpMenuScreen msg = new PopUpMenuScreen("Looks like you can't have any friends, sorry.", Fonts.TextFont, new string[] { "Let me get my other account." });
                    ScreenManager.AddScreen(msg);
                }
            }
        }

        /// <summary>
        /// Switches between the online and local lists and is ignored when allowGold is false;
        /// index is kept, so the same board is shown from the other source.
        /// </summary>
        private void PressRB(float val)
        {
            if (val == 1f && allowGold)
            {
                SoundManager.Instance.PlaySound("BreakLimit", "menu_select");
                showLocal = !showLocal;
                FillFromSelection();
            }
        }

        #endregion

        /// <summary>
        /// Movement is read only while this screen holds the control id set in SetInput and that id
        /// is not 0. The stronger stick axis wins: its value passes through Controls.DelayMoveX or
        /// DelayMoveY, the result goes to the matching handler, and the other axis's delay is fed
        /// 0. When both axes have equal magnitude, neither branch runs.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (Controls.ControlOwner != 0 && Controls.ControlOwner == ControlInt)
            {
                Move move = Controls.MenuInput.MoveManager.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

                if (move != null)
                {
                    if (Math.Abs(move.Sticks[0].X) > Math.Abs(move.Sticks[0].Y))
                    {
                        if (move.Sticks[0].X < -.1f)
                        {
                            MenuLeft(Controls.DelayMoveX(move.Sticks[0].X, (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        else if (move.Sticks[0].X > .1f)
                        {
                            MenuRight(Controls.DelayMoveX(move.Sticks[0].X, (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        Controls.DelayMoveY(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    }
                    else if (Math.Abs(move.Sticks[0].Y) > Math.Abs(move.Sticks[0].X))
                    {
                        if (move.Sticks[0].Y > .1f)
                        {
                            MenuUp(Controls.DelayMoveY(move.Sticks[0].Y, (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        else if (move.Sticks[0].Y < -.1f)
                        {
                            MenuDown(Controls.DelayMoveY(move.Sticks[0].Y, (float)gameTime.ElapsedGameTime.TotalSeconds));
                        }
                        Controls.DelayMoveX(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    }

                    // Inside the ±0.1 dead zone on both axes, both delays are fed 0.
                    if (move.Sticks[0].Y <= .1f && move.Sticks[0].Y >= -.1f && move.Sticks[0].X <= .1f && move.Sticks[0].X >= -.1f)
                    {
                        Controls.DelayMoveY(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                        Controls.DelayMoveX(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every existing binding and takes a fresh control id, so the ownership check in
        /// Update passes for this screen.
        /// </summary>
        public override void SetInput()
        {
            Controls.UnbindAllInput();

            ControlInt = Helper.GetNewInt();
            Controls.ControlOwner = ControlInt;

            // B closes the board and A messages the selected gamer.
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.B, MenuCancel);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.A, MenuSelect);

            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.X, PressX);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Y, PressY);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.LeftTrigger, PageUp);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.RightTrigger, PageDown);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.RightShoulder, PressRB);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Down, MenuDown);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Left, MenuLeft);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Right, MenuRight);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.Up, MenuUp);

            // Both sticks are bound as moves so that Update can read them through MoveManager.
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.LeftThumbStick, MoveMapTypes.gamepadLeftStickYInverted, 0);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)XGamePadDevice.GamePadObjects.RightThumbStick, MoveMapTypes.gamepadRightStickYInverted, 0);

            // Keyboard bindings are added only when a keyboard device is found (index 0 or more);
            // F and Space stand in for B and A, and W, A, S, D feed moves like the sticks.
            int keyboard = InputManager.Instance.FindDevice(Controls.Keyboard);
            if (keyboard >= 0)
            {
                Controls.MenuInput.BindAction(keyboard, (int)Keys.F, MenuCancel);
                Controls.MenuInput.BindAction(keyboard, (int)Keys.Space, MenuSelect);

                Controls.MenuInput.BindAction(keyboard, (int)Keys.X, PressX);
                Controls.MenuInput.BindAction(keyboard, (int)Keys.Right, MenuRight);
                Controls.MenuInput.BindAction(keyboard, (int)Keys.Left, MenuLeft);
                Controls.MenuInput.BindAction(keyboard, (int)Keys.Up, MenuUp);
                Controls.MenuInput.BindAction(keyboard, (int)Keys.Down, MenuDown);

                Controls.MenuInput.BindMove(keyboard, (int)Keys.D, MoveMapTypes.keyboardYawPitchRightInverted, 0);
                Controls.MenuInput.BindMove(keyboard, (int)Keys.A, MoveMapTypes.keyboardYawPitchLeftInverted, 0);
                Controls.MenuInput.BindMove(keyboard, (int)Keys.W, MoveMapTypes.keyboardYawPitchUp, 0);
                Controls.MenuInput.BindMove(keyboard, (int)Keys.S, MoveMapTypes.keyboardYawPitchDown, 0);
            }
        }

        /// <summary>
        /// TransitionAlpha is scaled to 0–1 for every colour, and the backdrop is darkened to 40%
        /// of it, so the whole screen fades with its transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            float alpha = TransitionAlpha / 255f;

            Color white = new Color(Color.White, alpha);
            Color black = new Color(Color.Black, alpha);
            Color gold = new Color(1f * 0.874f, 1f * 0.741f, 1f * 0.121f, alpha);
            Color darkGold = new Color(.4f, .349f, .121f, alpha);

            ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha * .4f));

            scores.Draw(ScreenManager.SpriteBatch, alpha, gameTime);
            
            // Half the measured size is used as the origin so the title is centred on x = 640; it
            // slides in from above, e.g. TransitionPosition 0.5 puts it at y = -50 and 0 puts it
            // at y = 50.
            Vector2 offset = Fonts.HeaderFont.MeasureString(Tables.scoreboards[index]) / 2;
            TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.HeaderFont, Tables.scoreboards[index], black, white, 1f, 0, new Vector2(640, 50 - TransitionPosition * 200), offset);

            Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonX, "My Score", true, new Vector2(100, Helper.ScreenHeight - 150), white, black);
            Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonY, "Brag", true, new Vector2(300, Helper.ScreenHeight - 150), white, black);
            Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonA, "Message", true, new Vector2(500, Helper.ScreenHeight - 150), white, black);
            Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonB, "Return to Menu", true, new Vector2(700, Helper.ScreenHeight - 150), white, black);

            Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonLT, "Page Up", true, new Vector2(100, 50), white, black);
            Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonRT, "Page Down", false, new Vector2(1180, 50), white, black);
            // The RB prompt names the mode it switches to and is hidden when online scores aren't
            // allowed.
            if (showLocal == false && allowGold == true)
            {
                Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonRB, "Show Local Scores", true, new Vector2(700, Helper.ScreenHeight - 50), white, black);
            }
            else if (showLocal == true && allowGold == true)
            {
                Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonRB, "Show Online Scores", true, new Vector2(700, Helper.ScreenHeight - 50), white, black);
            }

            // Footer shows the player's rank in gold, with its description to the right.
            myRank.Draw(ScreenManager.SpriteBatch, gold, darkGold, new Vector2(100, Helper.ScreenHeight - 100));
            
            TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.TextFont, myRank.RankDescription, darkGold, gold, 1f, 0f, new Vector2(650, Helper.ScreenHeight - 130), Vector2.Zero);
        }
    }
}
