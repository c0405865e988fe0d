/*
 * Describes a score threshold with a title, two colors and a star count, and draws it as a rating
 * row. Draw fades both colors by the same alpha, paints five icons in the foreground or background
 * color by the star count, and puts the word "Rating" above the row and the title below it.
 */
using BreakLimit.Interface.Text;
using BreakLimit.Globals;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BreakLimit.Gameplay.Classes
{
    public class StarScore
    {
        public long ReqScore { get; set; }
        string Title { get; set; }
        Color BGColor { get; set; }
        Color FGColor { get; set; }
        int Stars { get; set; }
        public StarScore(long score, string title, Color fgColor, Color bgColor, int stars)
        {
            ReqScore = score;
            Title = title;
            Stars = stars;
            FGColor = fgColor;
            BGColor = bgColor;
        }

        public void Draw(SpriteBatch sb, float alpha, Vector2 location)
        {
            Color drawForeColor = new Color(FGColor, alpha);
            Color drawBackColor = new Color(BGColor, alpha);

            // Icons are 32 pixels wide and start 36 pixels apart. With Stars = 3, the icons at
            // X+0, X+36 and X+72 use the foreground color and those at X+108 and X+144 use the
            // background color. A value of 5 or more fills all five icons, and 0 or less fills
            // none.
            for (int i = 0; i < 5; i++)
            {
                if (i < Stars)
                    Tables.icons.DrawFrame(2, sb, new Rectangle((int)location.X + i * 36, (int)location.Y, 32, 32), drawForeColor);
                else
                    Tables.icons.DrawFrame(2, sb, new Rectangle((int)location.X + i * 36, (int)location.Y, 32, 32), drawBackColor);
            }
            // Both labels use the faded colors, so they fade in step with the icons. They sit 30
            // pixels above and 30 pixels below the icon row.
            TextHelper.DrawText(sb, Fonts.TextFont, "Rating", drawBackColor, drawForeColor, 1,0, new Vector2(location.X, location.Y - 30), Vector2.Zero);
            TextHelper.DrawText(sb, Fonts.TextFont, Title, drawBackColor, drawForeColor, 1,0, new Vector2(location.X, location.Y + 30), Vector2.Zero);


        }

    }
}
