/*
 * Shared SpriteFonts for the floating-text events; both must be set before events that measure
 * text are created or reset.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GarageGames.Torque.XNA;
using GarageGames.Torque.Util;

namespace BreakLimit.Globals
{
    public static class Fonts
    {
        public static SpriteFont TextFont
        {
            get;
            set;
        }

        public static SpriteFont HeaderFont
        {
            get;
            set;
        }
    }
}
