/*
 * Draws a half-transparent world map with a red dot at the player's position, either as a 200×200
 * box near the bottom-right corner, as a 600×600 box centred on the screen, or not at all. The
 * mode field chooses the layout: SwitchModes cycles Hidden, Small, Full and back to Hidden,
 * SetMode jumps straight to one, and both resize the map through AdjustRect. GetPlayerPos works
 * out the dot again on every draw from the player's current position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BreakLimit.Globals;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework.Storage;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Gameplay.Storage;
using BreakLimit.Interface.Templates;

namespace BreakLimit.Interface.Templates
{
    public class MapOverlayScreen : GameScreen
    {
        #region Fields

        private ViewState mode;

        public enum ViewState
        {
            Full,
            Small,
            Hidden
        }

        private Rectangle viewRect;

        /// <summary>
        /// Static, so every instance shares the textures, and UnloadContent or ExitScreen on any
        /// instance clears them for all instances.
        /// </summary>
        private static Texture2D mapTexture;
        private static Texture2D dotTexture;

        #endregion

        #region Functions
        /// <summary>
        /// Maps the player position into the current map box, where each axis adds an offset and
        /// divides by 930. A player at (400, 418) gives per_x = 465/930 = 0.5 and per_y = 465/930 =
        /// 0.5; in Small mode on a 1280×720 screen the dot lands at (1280-253+100, 720-253+100) =
        /// (1127, 567). Hidden mode returns an empty rectangle.
        /// </summary>
        public Rectangle GetPlayerPos()
        {
            Vector2 playerPos = Game.Player.Position;
            float per_x = (playerPos.X + 65f) / 930;
            float per_y = (playerPos.Y + 47f) / 930;

            Rectangle tmpRect;
            if (mode == ViewState.Small)
            {
                // The offset is 253, not the map's 250, and 306 below is used instead of 300; the
                // extra 3 and 6 are half the 6- and 12-pixel dot sizes, which centres the dot on
                // the mapped point.
                tmpRect = new Rectangle(Helper.ScreenWidth - 253 + (int)(200 * per_x), Helper.ScreenHeight - 253 + (int)(200 * per_y), 6, 6);
            }
            else if (mode == ViewState.Full)
            {
                tmpRect = new Rectangle((int)Helper.ScreenCenter.X - 306 + (int)(600 * per_x),(int)Helper.ScreenCenter.Y - 306 + (int)(600 * per_y), 12, 12);
            }
            else
            {
                tmpRect = new Rectangle(0, 0, 0, 0);
            }

             return tmpRect;
        }
        #endregion

        #region Initialization

        //Constructor.
        public MapOverlayScreen()
        {
            // Same box as the Small case of AdjustRect, because the screen starts in Small mode.
            viewRect = new Rectangle(Helper.ScreenWidth - 250, Helper.ScreenHeight - 250, 200, 200);
            mode = ViewState.Small;
        }

        //Load graphics content for the game.
        public override void LoadContent()
        {
            mapTexture = ScreenManager.Content.Load<Texture2D>("textures/worldmap");
            dotTexture = ScreenManager.Content.Load<Texture2D>("textures/playerDot");

            base.LoadContent();
        }

        //Unload graphics content used by the game.
        public override void UnloadContent()
        {
            mapTexture = null;
            dotTexture = null;

            base.UnloadContent();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The manager's arguments are ignored: the overlay always reports another screen as
            // having focus and itself as uncovered.
            base.Update(gameTime, true, false);
        }

        public void SwitchModes()
        {
            switch (mode)
            {
                case ViewState.Hidden:
                    mode = ViewState.Small;
                    break;
                case ViewState.Small:
                    mode = ViewState.Full;
                    break;
                case ViewState.Full:
                    mode = ViewState.Hidden;
                    break;
            }
            AdjustRect();
        }
        public void SetMode(ViewState newMode)
        {
            mode = newMode;
            AdjustRect();
        }
        /// <summary>
        /// The box is built from the screen size at the moment the mode changes; Hidden gives an
        /// empty box.
        /// </summary>
        public void AdjustRect()
        {
            switch (mode)
            {
                case ViewState.Hidden:
                    viewRect = new Rectangle(0, 0, 0, 0);
                    break;
                case ViewState.Small:
                    viewRect = new Rectangle(Helper.ScreenWidth - 250, Helper.ScreenHeight - 250, 200, 200);
                    break;
                case ViewState.Full:
                    viewRect = new Rectangle((int)Helper.ScreenCenter.X - 300, (int)Helper.ScreenCenter.Y - 300, 600, 600);
                    break;
            }
        }

        //Draws the map and the player's position.
        public override void Draw(GameTime gameTime)
        {
            if (mode == ViewState.Full || mode == ViewState.Small)
            {
                // Both sprites use half opacity scaled by the transition alpha.
                ScreenManager.SpriteBatch.Draw(mapTexture, viewRect, new Color(Color.White, TransitionAlpha / 255f * 0.5f));
                ScreenManager.SpriteBatch.Draw(dotTexture, GetPlayerPos(), new Color(Color.Red, TransitionAlpha / 255f * 0.5f));
            }
        }
        #endregion

        #region Exiting Screen

        public override void ExitScreen()
        {
            // Texture references are cleared before the base exit runs.
            UnloadContent();
            base.ExitScreen();
        }

        #endregion
    }
}
