/*
 * Runs the tutorial as a chain of popup dialogs, each typing out one line of text a character per
 * frame, with an optional picture and up to three answers. CheckTutorial starts play: it adds the
 * game HUD, then freezes game time and shows the opening dialog when the profile's ranked total
 * score is zero or GameObjects.DoTutorial is set, and otherwise activates the player at once. Each
 * static step builds the next TutorialScreen, wires its Menu1 to Menu3 handlers to the following
 * steps and pushes it to the screen manager. A screen raises the handler for the chosen answer and
 * exits, but only once its whole line is shown; the answer chains all lead to ActivatePlayer.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Globals;
using BreakLimit.Gameplay.Classes;
using GarageGames.Torque.GameUtil;
using BreakLimit.Interface.Text;
using BreakLimit.Interface.Templates;
#endregion

namespace BreakLimit.Interface.Screens
{
    /// <summary>
    /// Shows a line of tutorial dialog with a set of answers to pick from.
    /// </summary>
    public class TutorialScreen : AdvancedMenuScreen
    {
        /// <summary>
        /// Raised for entries 0, 1 and 2 in OnSelectEntry; OnCancel raises the highest-numbered one
        /// that is set.
        /// </summary>
        public EventHandler<EventArgs> Menu1;
        public EventHandler<EventArgs> Menu2;
        public EventHandler<EventArgs> Menu3;

        /// <summary>
        /// myText holds the part of the dialog already shown and oldText the rest; Draw moves one
        /// character per frame from oldText to myText, and input is ignored until oldText is empty.
        /// </summary>
        private NTStringBuilder myText;
        private NTStringBuilder oldText;

        private Color color;
        private Color fade;
        /// <summary>
        /// Gradient colors for the dialog text, the same values Images stores for Gradient1 and
        /// Gradient2, rebuilt with the transition alpha.
        /// </summary>
        private Color bgColor;
        private Color fgColor;
        private Rectangle rect;
        /// <summary>
        /// Loaded in LoadContent only when iPath is not null.
        /// </summary>
        private Texture2D image;
        private string iPath;

        #region Menu Handlers
        protected override void OnSelectionChanged(int newIndex)
        {
        }
        #endregion

        /// <summary>
        /// Clearing DoTutorial here keeps the "back again" dialog in CheckTutorial from appearing
        /// on a later start.
        /// </summary>
        private static void StartTutorial(object sender, EventArgs e)
        {
            GameObjects.DoTutorial = false;

            TutorialScreen tutorialText = new TutorialScreen(null,
                TextHelper.WrapText(Fonts.TextFont, "Total Ranked Score of 0, Number of Runs 0, Odd of Survival...ZERO! "
                + "You have no idea what kind of hornet's nest your about to jump into kid! You want some idea what's going "
                + "on here, or just want me to cut you loose?",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("Tell me EVERYTHING!", "I must know everything to do with anything!"),
                    new RegularMenuEntry("Just the cliffnotes.", "Condensed version is better, I have ADD after all!"),
                    new RegularMenuEntry("No, I don't need your help!", "Pfft, I'll do fine on my own, thanks.")
                });
            // Answer order maps to handlers: first goes to the long branch, second to the short
            // one, third skips straight to play.
            tutorialText.Menu3 += ActivatePlayer;
            tutorialText.Menu2 += TutorialShort;
            tutorialText.Menu1 += TutorialLong;
            Game.ScreenManager.AddScreen(tutorialText);
        }

        /// <summary>
        /// Short branch; also where the long branch rejoins after TutorialLong4, so both share the
        /// steps through TutorialLong9.
        /// </summary>
        private static void TutorialShort(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen("textures/tutorial/tut_01",
                TextHelper.WrapText(Fonts.TextFont, "Ok. See the upper left corner of your HUD? That's your Break Meter. "
                + "As long as it's not empty your ship can perform a Break Limit by holding down the Left Trigger. This places an "
                + "impenetrable shield around your hull, allowing you to smash through anything and everything! Keep it filled by "
                + "picking up the Power Orbs you'll see as you rocket by.",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("Now that sounds awesome!", "Now we're talkin'!")
                });
            tutorialText.Menu1 += TutorialLong6;
            Game.ScreenManager.AddScreen(tutorialText);
        }

        /// <summary>
        /// The long branch runs TutorialLong, TutorialLong1, 2, 3 and 4, then continues into
        /// TutorialShort.
        /// </summary>
        private static void TutorialLong(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen(null,
                TextHelper.WrapText(Fonts.TextFont, "Well I think it all started when I was 5. My older brother didn't want to "
                + "share a bite of his tuna fish sandwich with me, so I had to kill him!",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("WHAT?! No, no - I meant everything related to what I am doing!", "Wow, psycho much?")
                });
            tutorialText.Menu1 += TutorialLong1;
            Game.ScreenManager.AddScreen(tutorialText);
        }

        private static void TutorialLong1(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen(null,
                TextHelper.WrapText(Fonts.TextFont, "Oh! Right, let's see here...*clears throat*",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("GET ON WITH IT!", "Bah, I shoulda picked cliff notes.")
                });
            tutorialText.Menu1 += TutorialLong2;
            Game.ScreenManager.AddScreen(tutorialText);
        }

        private static void TutorialLong2(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen(null,
                TextHelper.WrapText(Fonts.TextFont, "Well, you're what we call a 'Breaker'. After the 3rd Galactic War "
                + "in 3251 the Pylesian Galactic Coalition had expanded its territory so much that parts of it were always "
                + "displeased with them. One of the council heads was apparently into ancient history or something and had "
                + "an idea to unify the empire.",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("Go on...", "History lesson eh, they didn't mention this part.")
                });
            tutorialText.Menu1 += TutorialLong3;
            Game.ScreenManager.AddScreen(tutorialText);
        }

        private static void TutorialLong3(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen(null,
                TextHelper.WrapText(Fonts.TextFont, "Some ancient civilizations apparently thought that government "
                + "sponsored sporting events where the participants could die could unite a large empire. "
                + "Apparently we thought it would be a good idea to bring that mess into the present.",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("So I'm just some political pawn?", "Grrr...that's not right!")
                });
            tutorialText.Menu1 += TutorialLong4;
            Game.ScreenManager.AddScreen(tutorialText);
        }

        private static void TutorialLong4(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen(null,
                TextHelper.WrapText(Fonts.TextFont, "Well yes and no, I mean you got as much chance as any of us at this. "
                + "Break Ships were the spearhead of the Pylesian Empire's offence, and now they serve to spearhead "
                + "its entertainment.",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("What's so special about these 'Break Ships'?", "Forgot this part...")
                });
            // Rejoins the short branch so the gameplay explanation is shown only once.
            tutorialText.Menu1 += TutorialShort;
            Game.ScreenManager.AddScreen(tutorialText);
        }
        private static void TutorialLong6(object sender, EventArgs e)
        {
            // This step and the next two each show a picture, loaded from the given path when the
            // screen loads its content.
            TutorialScreen tutorialText = new TutorialScreen("textures/tutorial/tut_02",
                TextHelper.WrapText(Fonts.TextFont, "In addition to that the ship has an internal weapon generation core, "
                + "which means you'll never run out of ammo. You can fire your current weapon straight with the Right Trigger, "
                + "the A Button or aim it in an arc and fire with the Right Thumbstick.",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("Good to know!", "Need to remember that thumbstick thing. *takes notes*")
                });
            tutorialText.Menu1 += TutorialLong7;
            Game.ScreenManager.AddScreen(tutorialText);
        }
        private static void TutorialLong7(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen("textures/tutorial/tut_03",
                TextHelper.WrapText(Fonts.TextFont, "The objective here is to get as many points as possible. We're all ranked, "
                + "and subsequently paid by how we score on a run. They've spread tokens and such around the system to snag for more "
                + "points. How many you get depends on your speed, faster is better.",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("Well I gots to get paid!", "Piece of cake!")
                });
            tutorialText.Menu1 += TutorialLong8;
            Game.ScreenManager.AddScreen(tutorialText);
        }
        private static void TutorialLong8(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen("textures/tutorial/tut_04",
                TextHelper.WrapText(Fonts.TextFont, "Don't forget, you can stop the action at any time by Pressing Start. "
                + "Go to bathroom, pet your dog - uh...oh eat pizza! Can't forget pizza. While the game is paused you will also "
                + "see a reminder on how to play and all the pickups.",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("Alright, that's it?", "*phew* Finally finished!")
                });
            tutorialText.Menu1 += TutorialLong9;
            Game.ScreenManager.AddScreen(tutorialText);
        }
        private static void TutorialLong9(object sender, EventArgs e)
        {
            TutorialScreen tutorialText = new TutorialScreen(null,
                TextHelper.WrapText(Fonts.TextFont, "Yeah, that's it. I'll restart the clock for you now. "
                + "Good luck out there. Keep em' entertained!",
                1100f), new AdvancedMenuEntry[] {
                    new RegularMenuEntry("YEAH! LET'S DO THIS!", "Start the game.")
                });
            // Last step of both branches; its single answer restores time and starts the ship.
            tutorialText.Menu1 += ActivatePlayer;
            Game.ScreenManager.AddScreen(tutorialText);
        }

        /// <summary>
        /// Has an event-handler signature so it can be subscribed to an event. The HUD screen is
        /// added first so the dialog popups sit above it.
        /// </summary>
        public static void CheckTutorial(object sender, EventArgs e)
        {
            GameObjects.GUIScreen = new GameGUIScreen();
            Game.ScreenManager.AddScreen(GameObjects.GUIScreen);

            SoundManager.Instance.PlaySound("BreakLimit", "game_play");

            // A missing rank state is replaced with a new one so GetRank below has data to read.
            if (GameObjects.CurrentGame.Rank == null || GameObjects.CurrentGame.Rank.Ranks == null)
                GameObjects.CurrentGame.Rank = RankState.New();

            // A total score of zero for this profile counts as a first run and opens the "HOLD
            // IT!" dialog leading to StartTutorial.
            if (GameObjects.CurrentGame.Rank.GetRank(GameObjects.CurrentGame.ProfileName).TotalScore == 0)
            {
                TutorialScreen tutorialText = new TutorialScreen(null,
                "HOLD IT!", new AdvancedMenuEntry[] {
                    new RegularMenuEntry("What?!", "Who shouted that?!")
                });
                tutorialText.Menu1 += StartTutorial;
                Game.ScreenManager.AddScreen(tutorialText);
                // Game time is frozen and the game marked paused until ActivatePlayer undoes both;
                // the early return keeps the player inactive while dialogs run.
                Game.Instance.Engine.GameTimeScale = 0.0f;
                GameObjects.Paused = true;
                return;
            }
            else if (GameObjects.DoTutorial)
            {
                // The flag is cleared at once so one request shows the tutorial only once.
                GameObjects.DoTutorial = false;
                TutorialScreen tutorialText = new TutorialScreen(null,
                    TextHelper.WrapText(Fonts.TextFont, "Back again eh? I suppose after a few asteroids to the head you might forget somethin'.",
                    1100f), new AdvancedMenuEntry[] {
                        new RegularMenuEntry("Tell me EVERYTHING!", "I must know everything to do with anything!"),
                        new RegularMenuEntry("Just the cliff notes.", "Condensed version is better, I have ADD after all!"),
                        new RegularMenuEntry("No, I don't need your help!", "Pfft, I'll do fine on my own, thanks.")
                    });
                tutorialText.Menu3 += ActivatePlayer;
                tutorialText.Menu2 += TutorialShort;
                tutorialText.Menu1 += TutorialLong;
                Game.ScreenManager.AddScreen(tutorialText);
                Game.Instance.Engine.GameTimeScale = 0.0f;
                GameObjects.Paused = true;
                return;
            }

            // Reached only when no dialog is needed: forces a full garbage collection, then starts
            // play directly.
            GC.Collect();
            ActivatePlayer(null, EventArgs.Empty);
        }

        /// <summary>
        /// Undoes the freeze set by CheckTutorial, activates the ShipMovementComponent on
        /// Game.Player, resets the played time to zero and sets BGResponses.BlankTypeID to 0.
        /// </summary>
        private static void ActivatePlayer(object sender, EventArgs e)
        {
            Game.Instance.Engine.GameTimeScale = 1.0f;
            GameObjects.Paused = false;
            Game.Player.Components.FindComponent<BreakLimit.Gameplay.Components.ShipMovementComponent>().Activate();
            GameObjects.CurrentGame.Played = new TimeSpan();
            BreakLimit.Gameplay.Components.BGResponses.BlankTypeID = 0;
        }

        #region Initialization
        /// <summary>
        /// Newline-joined answer labels, used only to measure the height of the answer block.
        /// </summary>
        private string message = string.Empty;
        private SpriteFont font = Fonts.TextFont;
        private Vector2 usageTextPosition = Vector2.Zero;

        /// <summary>
        /// imagePath may be null for text-only steps; dialog goes entirely into oldText so Draw can
        /// reveal it gradually.
        /// </summary>
        public TutorialScreen(string imagePath, string dialog, AdvancedMenuEntry[] Entries)
            : base()
        {
            // Both buffers start with room for 512 characters.
            myText = new NTStringBuilder(512);
            oldText = new NTStringBuilder(512);
            oldText.Append(dialog);
            iPath = imagePath;

            this.MenuEntries.Clear();
            // Entries keep their array order, so entry i raises Menu(i+1).
            for(int i = 0; i < Entries.Length; ++i)
            {
                AddMenuEntry(Entries[i]);

                message += MenuEntries[i].MenuEntry;
                // Newline only between labels, never after the last, so the measured height covers
                // exactly the answer lines.
                if ((i + 1) != Entries.Length)
                    message += "\n";
            }

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);

            // Fixed pixel layout: in HD the box is 1180x250 at (50, 450) and the answers start at
            // (280, 600); otherwise the box moves down 100 to (50, 550), is 350 tall, and the
            // answers start at (280, 750).
            Vector2 top = new Vector2(50, 450);
            Vector2 size = Fonts.TextFont.MeasureString(message);
            if (Game.DisplayMode == Game.ViewMode.HD)
            {
                rect = new Rectangle((int)top.X, (int)top.Y, 1180, 250);
                position = top + new Vector2(230, 150);
                shiftButtons = new Vector2(-50, 75);
            }
            else
            {
                rect = new Rectangle((int)top.X, (int)top.Y+100, 1180, 350);
                position = top + new Vector2(230, 300);
                shiftButtons = new Vector2(-50, -25);
            }
            // Answer block width is fixed at 200; height is the measured label block.
            tSize = new Vector2(200, size.Y);
            // Must follow the position and tSize assignments, which the base layout reads.
            CalculatePositions(true);

            SetInput();
        }
        public override void LoadContent()
        {
            if (iPath != null)
            {
                image = ScreenManager.Content.Load<Texture2D>(iPath);
            }
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // With the reference cleared, Draw skips the picture.
            image = null;
            base.UnloadContent();
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Event handler for when the Back button is pressed.
        /// </summary>
        protected override void OnCancel()
        {
            // Back does nothing while text is still typing. Afterwards it raises the last handler
            // set, which in the three-answer dialogs is the skip-to-play choice, then exits.
            if(oldText.String.Length == 0)
            {
                if (Menu3 != null)
                    Menu3(this, EventArgs.Empty);
                else if (Menu2 != null)
                    Menu2(this, EventArgs.Empty);
                else
                    Menu1(this, EventArgs.Empty);

                ExitScreen();
            }
        }

        public override void ExitScreen()
        {
            base.ExitScreen();
        }

        /// <summary>
        /// Event handler for when a menu entry is selected.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            // Same guard as OnCancel: a press while text is typing neither fires a handler nor
            // exits.
            if (oldText.String.Length == 0)
            {
                switch (entryIndex)
                {
                    case 0:
                        if (Menu1 != null)
                            Menu1(this, EventArgs.Empty);
                        break;
                    case 1:
                        if (Menu2 != null)
                            Menu2(this, EventArgs.Empty);
                        break;
                    case 2:
                        if (Menu3 != null)
                            Menu3(this, EventArgs.Empty);
                        break;
                    // An unknown index plays the error sound but the screen still exits below.
                    default:
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                        break;
                }

                ExitScreen();
            }
        }
        #endregion

        /// <summary>
        /// Draw the usage screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Typing starts only once the screen is fully transitioned in (alpha 255) and adds one
            // character per Draw call, so a 200-character line takes 200 frames.
            if (oldText.String.Length != 0 && TransitionAlpha / (float)byte.MaxValue == 1.000)
            {
                myText.Append(oldText.String.Substring(0, 1));
                oldText.StringBuilder.Remove(0, 1);
            }

            if (TransitionAlpha != color.A || BreakLimit.Globals.GameObjects.ColorOverride)
            {
                color = new Color(Color.White, TransitionAlpha);
                fade = new Color(Color.Black, 0.85f * TransitionAlpha / (float)byte.MaxValue);
                bgColor = new Color(0.25f, 0.396f, 0.75f, TransitionAlpha / (float)byte.MaxValue);
                fgColor = new Color(0.792f, 0.952f, 1f, TransitionAlpha / (float)byte.MaxValue);
            }

            ScreenManager.DrawRectangle(rect, fade);

            // The picture X is -1280 times TransitionPosition while entering and +1280 times it
            // while exiting, so it is offset to the left on entry, to the right on exit, and sits
            // at X 0 when TransitionPosition is 0.
            float exitOffset = -1280f;
            if (IsExiting)
                exitOffset = 1280f;

            // Only the revealed text is drawn, inset 10 pixels from the box's top-left corner.
            TextHelper.DrawText(ScreenManager.SpriteBatch, font, myText.String, bgColor, fgColor, 1.0f, 0f, new Vector2(rect.X + 10, rect.Y + 10), Vector2.Zero);

            if (image != null)
                ScreenManager.SpriteBatch.Draw(image, new Vector2(exitOffset * TransitionPosition, 50), color);
            // base.Draw runs last, drawing the answers over the box, text and picture.
            base.Draw(gameTime);
        }
    }
}
