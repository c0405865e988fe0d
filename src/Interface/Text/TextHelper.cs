#region Using Statements
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion


namespace BreakLimit.Interface.Text
{
    /// <summary>
    /// The TextHelper class contains methods for setting up a render target that reaches the edges
    /// of the screen, wrapping text to fit within a certain width, and drawing text in multiple
    /// fonts and colors
    /// </summary>
    public static class TextHelper
    {
        public static int ScreenWidth
        {
            get { return (Game.ScreenManager.GraphicsDevice.Viewport.Width); }
        }
        public static int ScreenHeight
        {
            get { return (Game.ScreenManager.GraphicsDevice.Viewport.Height); }
        }
        static Vector2 tempVector;
        static float spaceWidth;
        static int tempInt;

        static float lineWidth = 0f;

        static StringBuilder sb;

        static string[] words;

        static MultiSampleType type;

        #region Wrap Text
        public static string WrapText(SpriteFont spriteFont, string text, float maxLineWidth)
        {
            words = text.Split(' ');
            
            sb = new StringBuilder();
            lineWidth = 0f;
            spaceWidth = spriteFont.MeasureString(" ").X;

            // Go through each word splitted by a space
            for (tempInt = 0; tempInt < words.Length; tempInt++)
            {
                // Measure the size of the word
                tempVector = spriteFont.MeasureString(words[tempInt]);

                // If the word designates a new line...
                if (words[tempInt] == "\n")
                {
                    // Append it to the text
                    sb.Append(words[tempInt]);

                    // Start the new line empty
                    lineWidth = 0f;
                }
                else if ((lineWidth + tempVector.X) < maxLineWidth || lineWidth == 0f)
                {
                    // Append the word and a space to the text
                    sb.Append(words[tempInt] + " ");

                    // Increment the line width by the width of the word and space
                    lineWidth += tempVector.X + spaceWidth;
                }
                else
                {
                    // Append a new line with the word and a space to the text
                    sb.Append("\n" + words[tempInt] + " ");

                    // Set the line width to the width of the word and a space
                    lineWidth = tempVector.X + spaceWidth;
                }
            }
            return sb.ToString(); // Return the string
        }
        #endregion

        #region Render Target
        // Creates a rendertarget that fills the screen
        public static RenderTarget2D CreateRenderTarget(GraphicsDevice device, int numberLevels, SurfaceFormat surface) {
            // Get the multisampletype from the device
            type = device.PresentationParameters.MultiSampleType;

            // Not all systems support specific formats - if this doesn't work,
            // catch it and go to it's default formats
            if (!GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(
                DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format,
                TextureUsage.None, QueryUsages.None, ResourceType.RenderTarget, surface))
                surface = device.DisplayMode.Format;

            // Not all systems support specific multisampletypes - if this doesn't work,
            // catch it and go to it's default multisampletype
            else if (!GraphicsAdapter.DefaultAdapter.CheckDeviceMultiSampleType(DeviceType.Hardware,
                surface, device.PresentationParameters.IsFullScreen, type))
                type = MultiSampleType.None;

            int width = TextHelper.ScreenWidth;
            int height = TextHelper.ScreenHeight;

            return new RenderTarget2D(device, width, height, numberLevels, surface, type, 0);
        }
        #endregion

        #region Newly overloaded DrawText methods
        /// <summary>
        /// DrawText overload - now 2 colors can be specified to use for the text
        /// </summary>
        public static void DrawText(SpriteBatch sb, SpriteFont font, string text, Color backColor, Color frontColor,
            float scale, float rotation, Vector2 position, Vector2 origin)
        {
            sb.DrawString(font, text, position + new Vector2(1 * scale, 1 * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, text, position + new Vector2(-1 * scale, -1 * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, text, position + new Vector2(-1 * scale, 1 * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, text, position + new Vector2(1 * scale, -1 * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);

            sb.DrawString(font, text, position, frontColor, rotation, origin, scale, SpriteEffects.None, 1);
        }
        public static void DrawText(SpriteBatch sb, SpriteFont font, string text, Color backColor, Color frontColor,
            float scale, float rotation, Vector2 position, Vector2 origin, int thickness)
        {
            sb.DrawString(font, text, position + new Vector2(thickness * scale, thickness * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, text, position + new Vector2(-thickness * scale, -thickness * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, text, position + new Vector2(-thickness * scale, thickness * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, text, position + new Vector2(thickness * scale, -thickness * scale), backColor, rotation, origin, scale, SpriteEffects.None, 1);

            sb.DrawString(font, text, position, frontColor, rotation, origin, scale, SpriteEffects.None, 1);
        }
        #endregion
    }
}
