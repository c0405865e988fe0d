using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BreakLimit.Gameplay.Classes
{
    public class SpriteSheet
    {
        #region Properties

        private Texture2D Texture { get; set; }
        private Rectangle[] Frames { get; set; }

        public int CellCount { get { return Frames.Length; } }

        #endregion

        public SpriteSheet(Texture2D texture, Rectangle sourceRegion, Vector2 cellSize, int bufferX, int bufferY)
        {
            Texture = texture;

            if (sourceRegion.Width > texture.Width || sourceRegion.Height > texture.Height)
                throw new System.NotSupportedException("Source rectangle can not be larger than the texture size.");

            int rows = (sourceRegion.Height + bufferY) / ((int)cellSize.Y + bufferY);
            int columns = (sourceRegion.Width + bufferX) / ((int)cellSize.X + bufferX);
            int currIndex = 0;

            Frames = new Rectangle[rows * columns];
            for (int currRow = 1; currRow <= rows; currRow++)
            {
                for (int currColumn = 0; currColumn < columns; currColumn++)
                {
                    Frames[currIndex] = new Rectangle(sourceRegion.X + ((int)cellSize.X * currColumn) + (bufferX * currColumn),
                                                      sourceRegion.Y + ((int)cellSize.Y * (currRow - 1)) + (bufferY * (currRow - 1)),
                                                      (int)cellSize.X,
                                                      (int)cellSize.Y);
                    currIndex++;
                }
            }
        }

        /// <summary>
        /// Draws the frame from a spritesheet.
        /// </summary>
        /// <param name="frame">Frame index.</param>
        /// <param name="sb">Spritebatch used to draw.</param>
        /// <param name="color">Tint</param>
        /// <param name="position">Position of <b>sprite.</b></param>
        /// <param name="scale">Scaling factor.</param>
        /// <param name="rotation">Rotation in radians.</param>
        /// <param name="origin">Center of <b>sprite.</b></param>
        /// <param name="layerDepth">Rendering layer depth.</param>
        public void DrawFrame(int frame, SpriteBatch sb, Color color, Vector2 position, float scale, float rotation, Vector2 origin, float layerDepth)
        {
            sb.Draw(Texture, position, Frames[frame], color, rotation, origin, scale, SpriteEffects.None, layerDepth);
        }

        /// <summary>
        /// Draws the frame from a spritesheet.
        /// </summary>
        /// <param name="frame">Frame index.</param>
        /// <param name="sb">Spritebatch used to draw.</param>
        /// <param name="target">Target <b>rectangle</b> to draw sprite.</param>
        /// <param name="color">Tint</param>
        public void DrawFrame(int frame, SpriteBatch sb, Rectangle target, Color color)
        {
            sb.Draw(Texture, target, Frames[frame], color);
        }
    }
}
