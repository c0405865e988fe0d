/*
 * Draws a value bar from three frames of Tables.bars: frame 0 is the left cap, frame 1 a stretched
 * middle and frame 2 the right cap. The background is drawn at 1.5 times scale and 2 units higher.
 * The foreground middle is width*scale*filled + 1 wide, and its right cap follows the filled end.
 * For example, with scale 1, width 100 and filled 0.5, the middle starts 12 in and is 51 wide.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Interface.Text;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Classes
{
    public static class ValueBar
    {
        public static void Draw(SpriteBatch sb, Vector2 pos, Color fgColor, Color bgColor, Single scale, Single width, Single filled)
        {
            // background
            Tables.bars.DrawFrame(0, sb, bgColor, new Vector2(pos.X, pos.Y - 2), scale * 1.5f, 0, Vector2.Zero, 0);
            Tables.bars.DrawFrame(1, sb, new Rectangle((Int32)(pos.X + 8 * (scale * 1.5)), (Int32)(pos.Y - 2), (Int32)(width * scale), (Int32)(12 * scale)), bgColor);
            Tables.bars.DrawFrame(2, sb, bgColor, new Vector2(pos.X + width * scale + 8 * scale * 1.5f, pos.Y - 2), scale * 1.5f, 0, Vector2.Zero, 0);

            // foreground
            Tables.bars.DrawFrame(0, sb, fgColor, new Vector2(pos.X + 4*scale, pos.Y), scale, 0, Vector2.Zero, 0);
            Tables.bars.DrawFrame(1, sb, new Rectangle((Int32)(pos.X + 12 * scale), (Int32)pos.Y, (Int32)(width * scale * filled) + 1, (Int32)(8 * scale)), fgColor);
            Tables.bars.DrawFrame(2, sb, fgColor, new Vector2(pos.X + width * scale * filled + 12 * scale, pos.Y), scale, 0, Vector2.Zero, 0);
        }
    }
}
