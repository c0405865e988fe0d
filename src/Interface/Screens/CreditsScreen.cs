/*
 * Shows a credits screen: a header, then entries that each pair an optional logo with a block of
 * text at fixed coordinates, drawn offset by a vertical scroll value and clipped to a scissor
 * rectangle. Update moves the scroll at a rate that does not depend on the frame rate, clamps it
 * at the top and halts it once it reaches autoClose. The bound controls change scrollRate in steps
 * of 0.5 or exit the screen. Input is read only while this screen's control id owns the controls.
 * Construction starts the gameplay music track, and ExitScreen switches back to the main theme.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using GarageGames.Torque.Core;
using BreakLimit.Gameplay;
using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Text;
using GarageGames.Torque.Sim;

using GarageGames.Torque.GameUtil;
using BreakLimit.Globals;

namespace BreakLimit.Interface.Screens
{
    /// <summary>
    /// This is the stuff displayed.
    /// </summary>
    public class CreditsEntry  {

        /// <summary>
        /// The texture is loaded only when iPath is non-null; otherwise Image and ImageLoc keep
        /// their defaults and Draw draws only the text.
        /// </summary>
        public CreditsEntry(Vector2 iLoc, String iPath, Vector2 tLoc, String text, SpriteFont font) {
            if (iPath != null) {
                ImageLoc = iLoc;
                Image = Game.ScreenManager.Content.Load<Texture2D>(iPath); }
            Text = text;
            TextLoc = tLoc;
            Font = font;
        }

        public Vector2 ImageLoc { get; set; }
        public Texture2D Image { get; set; }
        public string Text { get; set; }
        public Vector2 TextLoc { get; set; }
        public SpriteFont Font { get; set; }



        /// <summary>
        /// Draw method, draws both the image and the text.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="fgColor"></param>
        /// <param name="bgColor"></param>
        /// <param name="scroll"></param>
        public void Draw(SpriteBatch sb, Color fgColor, Color bgColor, Vector2 scroll) {
            if (Image != null) {
               // The logo keeps a white tint but takes fgColor's alpha, so it fades in step with
               // the text during transitions.
               sb.Draw(Image, ImageLoc - scroll, new Color(Color.White, fgColor.A));
            }

            // Both image and text are shifted by the same scroll vector, so an entry moves up as
            // scrollLoc.Y grows.
            TextHelper.DrawText(sb, Font, Text, 
                bgColor, fgColor, 1f, 0, 
                TextLoc - scroll, Vector2.Zero); 
        }
    }
    

    /// <summary>
    /// Credits Screen, shows the credits.
    /// </summary>
    public class CreditsScreen : GameScreen
    {
        enum GamePadActions
        {
            Increase = 1,
            Decrease = 2,
            Fire = 2048
        }

        enum GamePadMoves
        {
            MoveL = 16384,
            MoveR = (int)GarageGames.Torque.Platform.XGamePadDevice.GamePadObjects.RightThumbY
        }

        /// <summary>
        /// Entries are drawn in list order.
        /// </summary>
        List<CreditsEntry> Credits = new List<CreditsEntry>();
        Vector2 scrollLoc;
        /// <summary>
        /// Scroll offset at which automatic scrolling halts; Update sets scrollRate to zero once
        /// scrollLoc.Y reaches or passes it.
        /// </summary>
        const float autoClose = 3200;
        private const string Header = "Credits";
        /// <summary>
        /// Half the measured header size, used as the draw origin so the header is centred on x =
        /// 640.
        /// </summary>
        Vector2 origin = Fonts.HeaderFont.MeasureString(Header) / 2;
        /// <summary>
        /// Pixels added to scrollLoc.Y per sixtieth of a second. Positive values move the credits
        /// up, zero holds them and negative values scroll them back.
        /// </summary>
        float scrollRate = 0.5f;
                
        #region Constructor

        /// <summary>
        /// Credits Constructor
        /// </summary>
        public CreditsScreen()
        {
            // The special-thanks text includes the current profile name, followed by a different
            // phrase depending on whether the game runs as a trial.
            string pizza = "- Special Thanks -\n\nPizza - For being delicious.\n" +
                GameObjects.CurrentGame.ProfileName;

            if (Game.IsTrial)
                pizza += " - For trying the game.";
                else
                pizza += " - For buying the game!";

            pizza += "\nMy Dog - For moral support.\nSpace Wasps - For dying in vain." + 
                    "\nMy Day Job - For paying the bills\nArcLedger - The Highscore Code!";

            TransitionOnTime  = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            SoundManager.Instance.PlaySound("BreakLimit", "game_play");
            
            scrollLoc = Vector2.Zero;
            // Coordinates are in scroll space: an entry at Y 800 is drawn at 800 minus
            // scrollLoc.Y. At the default 30 pixels per second it rises 300 pixels every 10
            // seconds. The logo and the text swap sides from one entry to the next.
            Credits.Add(new CreditsEntry(
                                new Vector2(600, 800),
                                "textures/DRARIROLogo",
                                new Vector2(200, 800),"- Production, Design and Programming -\n\nAlex Marlow (Quillfox)", Fonts.TextFont));

            Credits.Add(new CreditsEntry(
                                new Vector2(200, 1000),
                                "textures/HDLogo",
                                new Vector2(500, 1000), "- Music -\n\nTinfoil Sound Works\nhttp://music-studio.example\n\nEvan Norwood\nPaul R Ashby", Fonts.TextFont));

            Credits.Add(new CreditsEntry(
                                new Vector2(600, 1400),
                                "images/tilemaps/Asteroid_8x8",
                                new Vector2(200, 1400), "- Art -\n\nAlex Marlow\nNina Calder", Fonts.TextFont));

            Credits.Add(new CreditsEntry(
                                new Vector2(200, 1700),
                                "textures/freesoundLogo",
                                new Vector2(700, 1700), "- Sound Effects -\n\nFreesound.org\nbluekettle\nrmarsh\nTobin\nquarkfish\ngreyotter\npdelmont\nLuis Ferrando\nvantorel", Fonts.TextFont));

            Credits.Add(new CreditsEntry(
                                new Vector2(600, 2200),
                                "textures/bug",
                                new Vector2(200, 2200), "- Testers -\n\ntesladune\nMartin Oakes\nRobHalden\nCopper Kite Works\nLumen Playhouse\nRalph Penner (Bramble)\nGlennHarwick\northolabs\nTin Heron\nZanderQX\nStaticHarbor\nWyvernSplit\nOutlier Interactive\nSal Nacho Works\nTheo M\nOwen Radley\nLidclasp\nCuriousClockSeed\npxgamer44", Fonts.TextFont));

            Credits.Add(new CreditsEntry(new Vector2(200, 2900),
                                "textures/hsbox",
                                new Vector2(500, 2900), "- Inspiration -\n\nHypership Out of Control\nOwen Radley's retro shooter was\na big inspiration for me\nin starting Break Limit.\n\nYou should try it out!", Fonts.TextFont));

            Credits.Add(new CreditsEntry(new Vector2(600, 3300),
                                "textures/pizza",
                                new Vector2(200, 3300), pizza, Fonts.TextFont));
            // Binding happens last and claims control ownership for this screen.
            SetInput();
        }
#endregion

        #region Update and Load and Unload
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            #region Input
            // Input is handled only while this screen's id owns the controls; an owner of 0 means
            // nobody does.
            if (Controls.ControlOwner != 0 &&
                Controls.ControlOwner == ControlInt) 
            {

            Move move = Controls.MenuInput.MoveManager.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            if (move != null) {
                // When the stick leans more sideways than vertically, the vertical repeat delay is
                // reset and the rate is left unchanged.
                if (Math.Abs(move.Sticks[0].X) > Math.Abs(move.Sticks[0].Y)) {
                    Controls.DelayMoveY(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                } else if (Math.Abs(move.Sticks[0].Y) > Math.Abs(move.Sticks[0].X)) {
                    // Vertical pushes past 0.1 go through DelayMoveY before MenuUp or MenuDown, so
                    // holding the stick pays out repeated steps rather than one per frame.
                    if (move.Sticks[0].Y > 0.1f) {
                       MenuUp(Controls.DelayMoveY(move.Sticks[0].Y, (float)gameTime.ElapsedGameTime.TotalSeconds));
                    } else if (move.Sticks[0].Y < -.1f) {
                       MenuDown(Controls.DelayMoveY(move.Sticks[0].Y, (float)gameTime.ElapsedGameTime.TotalSeconds));
                    }
                
                    Controls.DelayMoveX(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                }
                // Inside the 0.1 dead zone on both axes, both repeat delays are reset.
                if (move.Sticks[0].Y <= 0.1f && move.Sticks[0].Y >= -0.1f &&
                    move.Sticks[0].X <= 0.1f && move.Sticks[0].X >= -0.1f) {
                        Controls.DelayMoveY(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                        Controls.DelayMoveX(0, (float)gameTime.ElapsedGameTime.TotalSeconds);
                }
            }
            }
            #endregion

            // Elapsed time is divided by 1/60 second, so the step is the same per second at any
            // frame rate. At 60 fps each frame adds 0.5; at 30 fps each frame adds 1.0; both make
            // 30 pixels per second.
            scrollLoc.Y += scrollRate * ((float)gameTime.ElapsedGameTime.TotalSeconds / ((float)1 / (float)60)); //Credit Scroll Speed

            // Scrolling back past the top pins the offset at 0 and restores the default forward
            // rate, so a negative rate never sticks at the start.
            if (scrollLoc.Y < 0) {
                scrollLoc.Y = 0;
                scrollRate = 0.5f; }
            // Scrolling halts here, but the screen stays open. A later MenuDown makes the rate 0.5
            // again for one step, and the next update stops it once more.
            if (scrollLoc.Y >= autoClose)
                scrollRate = 0f;
        }

        /// <summary>
        /// Loads the screen content.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

        }

        /// <summary>
        /// Unloads the screen's content.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void ExitScreen()
        {
            // The main theme is started before the base exit, undoing the track switch made in the
            // constructor.
            SoundManager.Instance.PlaySound("BreakLimit", "main_theme");
            base.ExitScreen();
        }
        #endregion

        #region Controls

        public void MenuCancel(float val)
        {
            // The 0.1 threshold ignores light analog values, so only a real press exits.
            if (val > .1f)
                ExitScreen();
        }
        public void MenuDown(float val)
        {
            // Each step adds 0.5 to the rate: one press from the default gives 1.0, or 60 pixels
            // per second.
            if (val > .1f)
                scrollRate += 0.5f;
        }
        public void MenuUp(float val)
        {
            // Each step takes 0.5 off the rate. From the default, two presses give -0.5, which
            // scrolls back until Update's clamp at the top.
            if (val > .1f)
                scrollRate -= 0.5f;
        }

        /// <summary>
        /// Defines the inputs
        /// </summary>
        public override void SetInput()
        {
            // Old bindings are cleared and a fresh id is claimed, so the ownership check in Update
            // passes only for this screen.
            Controls.UnbindAllInput();
            ControlInt = BreakLimit.Globals.Helper.GetNewInt();
            Controls.ControlOwner = ControlInt;

             // On the gamepad, Fire exits, Decrease speeds the scroll and Increase slows or
             // reverses it. Both sticks feed the move that Update reads.
             Controls.MenuInput.BindAction(Controls.GamerInput, (int)(GamePadActions.Fire), MenuCancel);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)(GamePadActions.Decrease), MenuDown);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)(GamePadActions.Increase), MenuUp);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)(GamePadMoves.MoveL), MoveMapTypes.StickAnalogHorizontal, 0);
            Controls.MenuInput.BindMove(Controls.GamerInput, (int)(GamePadMoves.MoveR), MoveMapTypes.StickAnalogVertical, 0);

            // Keyboard bindings are added only when a keyboard device is found, which means a
            // non-negative id. F exits, Up and Down change the rate, and W, A, S and D act as a
            // digital stick.
            int kbdId = InputManager.Instance.FindDevice(Controls.Keyboard);
            if (kbdId >= 0) {
                Controls.MenuInput.BindAction(kbdId, (int)(Keys.F), MenuCancel);
                Controls.MenuInput.BindAction(kbdId, (int)(Keys.Up), MenuUp);
                Controls.MenuInput.BindAction(kbdId, (int)(Keys.Down), MenuDown);
                Controls.MenuInput.BindMove(kbdId, (int)(Keys.D), MoveMapTypes.StickDigitalRight, 0);
                Controls.MenuInput.BindMove(kbdId, (int)(Keys.A), MoveMapTypes.StickDigitalLeft, 0);
                Controls.MenuInput.BindMove(kbdId, (int)(Keys.W), MoveMapTypes.StickDigitalUp, 0);
                Controls.MenuInput.BindMove(kbdId, (int)(Keys.S), MoveMapTypes.StickDigitalDown, 0); }


        }

        #endregion

        #region Draw stuff
        public override void Draw(GameTime gameTime) {

            // TransitionAlpha runs from 0 to 255 and is scaled to 0-1 so that both text colours
            // fade with the screen.
            float alpha = TransitionAlpha / (float)255; //screen transistion fade

            Color bgColor = new Color(.25f, .396f, .75f, alpha);
            Color fgColor = new Color(.792f, .952f, 1f, alpha);

            // The dimming is 40 percent of the transition level, so the screen behind stays partly
            // visible.
            ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha * 0.40f));
            TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.HeaderFont,
                Header, bgColor, fgColor, 1, 0, new Vector2(640, 50 - TransitionPosition * 200), origin);
            // The batch is ended so the scissor state can change; the settings below apply to the
            // next Begin.
            ScreenManager.SpriteBatch.End();

            // The clip area leaves 50 pixels on the left and right and 75 at the top and bottom,
            // so scrolled entries disappear below the header and above the button hint.
            ScreenManager.GraphicsDevice.ScissorRectangle = new Rectangle(50, 75, Helper.ScreenWidth - 100, Helper.ScreenHeight - 150);
            ScreenManager.GraphicsDevice.RenderState.ScissorTestEnable = true;
            ScreenManager.SpriteBatch.Begin();

            for (int i = 0; i < Credits.Count; i++) //draw the credits
                Credits[i].Draw(ScreenManager.SpriteBatch, fgColor, bgColor, scrollLoc);

            // The batch is ended and scissoring turned off before the next Begin, so the button
            // hint is not clipped.
            ScreenManager.SpriteBatch.End();

            ScreenManager.GraphicsDevice.RenderState.ScissorTestEnable = false;
            // The batch is left open, as it was found when Draw started.
            ScreenManager.SpriteBatch.Begin();

            Images.DrawButtonDescription(ScreenManager.SpriteBatch, ButtonImages.ButtonB, "Return to Menu", true,
                new Vector2(1000, Helper.ScreenHeight - 50), fgColor, bgColor);
        }
        #endregion
    }
}
