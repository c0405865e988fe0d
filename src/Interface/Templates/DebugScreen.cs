/*
 * Debug overlay that ToggleDisplay switches on and off. While it is visible, Update advances a
 * shared garbage monitor. Draw shows the battle type, the garbage report and the Extra text in
 * yellow over a half-transparent black shade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Gameplay.Classes;
using Microsoft.Xna.Framework.GamerServices;
using BreakLimit.Interface.Text;

namespace BreakLimit.Interface.Templates
{
    public class DebugScreen : GameScreen
    {
        /// <summary>
        /// Static, so every instance shares the monitor read from Globals when the class is first
        /// used.
        /// </summary>
        static GarbageMonitor monitor = BreakLimit.Globals.GameObjects.Monitor;

        /// <summary>
        /// Free text that other code can set to be shown on the overlay.
        /// </summary>
        public string Extra = "";

        private Vector2 position;
        private bool visible;

        private Color fade = new Color(Color.Black, 0.5f);

        public DebugScreen()
            : base()
        {
            position = new Vector2(50, 50);
        }
        public void ToggleDisplay()
        {
            visible = !visible;
        }
        /// <summary>
        /// When visible, calls base with focus true and covered false, whatever values it receives;
        /// when hidden, it skips the monitor and base update altogether.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (visible)
            {
                monitor.Update(gameTime);
                base.Update(gameTime, true, false);
            }
        }
        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn until BattleType is set, even when the overlay is visible.
            if (visible && BreakLimit.Globals.GameObjects.BattleType != null)
            {
                TextHelper.DrawText(Game.ScreenManager.SpriteBatch, BreakLimit.Globals.Fonts.TextFont,
                    BreakLimit.Globals.GameObjects.BattleType, fade, Color.Yellow, 1, 0, position, Vector2.Zero);
                // Garbage Monitor
                TextHelper.DrawText(Game.ScreenManager.SpriteBatch, BreakLimit.Globals.Fonts.TextFont,
                    monitor.GarbageReport, fade, Color.Yellow, 1, 0, position, Vector2.Zero);
                
                TextHelper.DrawText(Game.ScreenManager.SpriteBatch, BreakLimit.Globals.Fonts.TextFont,
                    Extra, fade, Color.Yellow, 1, 0, position, Vector2.Zero);
            }
        }
    }
}
