using BreakLimit.Interface.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BreakLimit.Globals
{
    public static class Images
    {
        /// <summary>
        /// A simple texture that is used to draw left facing arrows for menus.
        /// </summary>
        public static Texture2D menuArrow;

        public static Texture2D[] buttons = new Texture2D[(int)ButtonImages.MaxAmount];
        public static Color[] colors = new Color[2];

        /// <summary>
        /// Initializes all textures that we need for the game
        /// </summary>
        /// <param name="content">This must be the content manager that is used in all of the game screen.</param>
        public static void InitializeTextures(ContentManager content)
        {
            for (int i = 0; i < (int)ButtonImages.MaxAmount; ++i)
                buttons[i] = content.Load<Texture2D>("textures/button" + i.ToString());
            menuArrow = content.Load<Texture2D>("textures/menu/menuArrow");

            arrowOrigin = new Vector2(menuArrow.Width / 2f, menuArrow.Height / 2f);

            colors[(int)Helper.ColorSet.Gradient1] = new Color(0.25f, 0.396f, 0.75f);
            colors[(int)Helper.ColorSet.Gradient2] = new Color(0.792f, 0.952f, 1f);
        }

        /// <summary>
        /// This function draws a small, left facing arrows at the given location.
        /// </summary>
        /// <param name="sb">The sprite batch that should be used to draw the arrow.</param>
        /// <param name="position">The position the arrow's tip should be at.</param>
        public static void DrawMenuArrow(SpriteBatch sb, Vector2 position)
        {
            sb.Draw(menuArrow, position - new Vector2(menuArrow.Width + 5, menuArrow.Height / 2f), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
        }

        private static Vector2 arrowOrigin;
        public static void DrawMenuArrow(SpriteBatch sb, Vector2 position, float rotation)
        {
            sb.Draw(menuArrow, position, null, Color.White, rotation, arrowOrigin, 1, SpriteEffects.None, 0.1f);
        }

        /// <summary>
        /// Draws a short text right next to a certain button
        /// </summary>
        /// <param name="sb">The sprite batch to use to draw.</param>
        /// <param name="button">An enumeration of the button name on the XBox 360 controller.</param>
        /// <param name="description">The text that shuold be drawn.</param>
        /// <param name="left">Wether the button is on the left side of the text.</param>
        /// <param name="position">The placement for the generated text.</param>
        public static void DrawButtonDescription(SpriteBatch sb, ButtonImages button, string description, bool left, Vector2 position, Color white, Color fade)
        {
            Vector2 size = Fonts.TextFont.MeasureString(description);
            Vector2 btnSize = new Vector2(buttons[(int)button].Width, buttons[(int)button].Height);

            if (left)
            {
                sb.Draw(buttons[(int)button], position - new Vector2(0, (btnSize.Y) / 2), null, white, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                TextHelper.DrawText(sb, Fonts.TextFont, description, fade, white, 1.0f, 0f, position + new Vector2(btnSize.X + 10, -size.Y / 2), Vector2.Zero);
            }
            else
            {
                TextHelper.DrawText(sb, Fonts.TextFont, description, fade, white, 1.0f, 0f, position + new Vector2(-size.X + -btnSize.X - 10, -size.Y / 2), Vector2.Zero);
                sb.Draw(buttons[(int)button], position + new Vector2(-btnSize.X, (-btnSize.Y) / 2), null, white, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
            }
        }
    }
}
