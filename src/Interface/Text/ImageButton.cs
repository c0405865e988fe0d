/*
 * Bundles a button image, a screen position and a tint colour into one object; the constructor
 * only stores the three values, and nothing here draws or reacts to input.
 */
#region Using Statements
using GarageGames.Torque.Core;
using GarageGames.Torque.Materials;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Sim;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion


namespace BreakLimit.Interface.Text
{
    public class ImageButton
    {
        public ButtonImages Button { get; set; }
        public Vector2 Position { get; set; }
        public Color Color { get; set; }

        public ImageButton(ButtonImages button, Vector2 position, Color color)
        {
            Button = button;
            Position = position;
            Color = color;
        }
    }
}
