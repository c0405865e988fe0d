/*
 * Static utilities for vector and angle math, random values from one shared Random, and
 * viewport-based screen measurements. It also draws a caption box at the top of the screen. Two
 * post-processing paths resolve the back buffer into a texture and redraw it, either through an
 * effect or into the ViewShift rectangle from the options. Both paths share a resolve texture and
 * a render target that are created on first use and created again when their content is lost.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.XNA;
using GarageGames.Torque.Materials;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using GarageGames.Torque.GUI;

using System.Xml.Serialization;

using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Text;

namespace BreakLimit.Globals
{
    public static class Helper
    {
        public enum ColorSet
        {
            Gradient1,
            Gradient2
        }

        /// <summary>
        /// Fraction of the viewport used by ShavedWidth and ShavedHeight. For example, a
        /// 1280-pixel-wide viewport gives 64.
        /// </summary>
        public const float _shave = 0.05f;
        public static Vector2 RotateVector(Vector2 move, float angle)
        {
            // The angle is in degrees and is negated before rotating. With move = (1, 0) and angle
            // = 90, radians is -π/2 and the result is (0, -1).
            double radians = -MathHelper.ToRadians(angle);
            return new Vector2(move.X * (float)Math.Cos(radians) - move.Y * (float)Math.Sin(radians), move.X * (float)Math.Sin(radians) + move.Y * (float)Math.Cos(radians));
        }

        public static void ChangeEffect(T2DSceneObject obj, String effect)
        {
            // The two type checks are independent. An object that is neither sprite type is left
            // unchanged.
            if (obj is T2DAnimatedSprite)
            {
                (obj as T2DAnimatedSprite).AnimationData.Material.EffectFilename = effect;
            }
            if (obj is T2DStaticSprite)
            {
                (obj as T2DStaticSprite).Material.EffectFilename = effect;
            }
        }

        public static float AngleFromVector(Vector2 vector)
        {
            // Atan2(X, -Y) measures the angle from (0, -1) toward +X. (0, -1) gives 0 and (1, 0)
            // gives 90. A negative result is folded into 0–360, so (-1, 0) gives -90, then -90 %
            // 360 + 360 = 270.
            float radians = (float)Math.Atan2(vector.X, -vector.Y);
            return ((MathHelper.ToDegrees(radians) % 360) + 360) % 360;
        }

        public static void DrawTopText(GameScreen screen, SpriteBatch sb, string Text)
        {
            Vector2 imageSize = Fonts.TextFont.MeasureString(Text);
            // TransitionAlpha is treated as a 0–255 value and scaled to 0–1 for the box and text
            // colors.
            float opacity = screen.TransitionAlpha / 255f;
            if (Game.DisplayMode == BreakLimit.Game.ViewMode.HD)
            {
                // The box is centered horizontally, padded by 10 pixels on each side and placed 15
                // pixels from the top. Text 200 pixels wide on a 1280-pixel viewport gives X = 640
                // - 100 - 10 = 530 and a width of 220.
                Rectangle ret = new Rectangle((int)(ScreenCenter.X - imageSize.X / 2f - 10), 15, (int)imageSize.X + 20, (int)imageSize.Y + 20);
                Game.ScreenManager.DrawRectangle(ret, new Color(Color.Black, .85f * opacity));
                BreakLimit.Interface.Text.TextHelper.DrawText(sb, Fonts.TextFont, Text,
                    new Color(.25f, .396f, .75f, opacity), new Color(.792f, .952f, 1f, opacity), 1f, 0f, new Vector2((float)ret.X + 10, (float)ret.Y + 10),
                    Vector2.Zero);
            }
            else
            {
                Rectangle ret = new Rectangle((int)(ScreenCenter.X - imageSize.X / 2f - 10), 15, (int)imageSize.X + 20, (int)imageSize.Y + 20);
                Game.ScreenManager.DrawRectangle(ret, new Color(Color.Black, .85f * opacity));
                BreakLimit.Interface.Text.TextHelper.DrawText(sb, Fonts.TextFont, Text,
                    new Color(.25f, .396f, .75f, opacity), new Color(.792f, .952f, 1f, opacity), 1f, 0f, new Vector2((float)ret.X + 10, (float)ret.Y + 10),
                    Vector2.Zero);
            }
        }

        public static int counter = 0;
        /// <summary>
        /// The counter is incremented before it is returned, so the first call returns 1.
        /// </summary>
        public static int GetNewInt()
        {
            counter++;
            return counter;
        }

        #region TORQUE
        /// <summary>
        /// Compares each signed-in gamer's PlayerIndex with the slot cast to PlayerIndex. Returns
        /// null if no gamer is signed in on that slot.
        /// </summary>
        public static SignedInGamer GetSignedInGamer(int iSlot)
        {
            for (int x = 0; x < SignedInGamer.SignedInGamers.Count; x++)
            {
                if (SignedInGamer.SignedInGamers[x].PlayerIndex == (PlayerIndex)iSlot)
                    return SignedInGamer.SignedInGamers[x];
            }

            return null;
        }


        private static System.Random random = new System.Random();

        #endregion

        public static Vector2 ScreenCenter
        {
            get
            {
                Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
                return new Vector2(viewport.Width / 2f, Game.ScreenManager.GraphicsDevice.Viewport.Height / 2f);
            }
        }

        public static int ScreenWidth
        {
            get
            {
                return Game.ScreenManager.GraphicsDevice.Viewport.Width;
            }
        }
        public static float ShavedWidth
        {
            get
            {
                return (Game.ScreenManager.GraphicsDevice.Viewport.Width * _shave);
            }
        }

        public static int ScreenHeight
        {
            get
            {
                return Game.ScreenManager.GraphicsDevice.Viewport.Height;
            }
        }
        public static float ShavedHeight
        {
            get
            {
                return (Game.ScreenManager.GraphicsDevice.Viewport.Height * _shave);
            }
        }

        public static Vector2 ScreenArea
        {
            get
            {
                Viewport viewport = Game.ScreenManager.GraphicsDevice.Viewport;
                return new Vector2(viewport.Width, viewport.Height);
            }
        }

        public static Random Random
        {
            get { return random; }
        }

        /// <summary>
        /// Converts a pixel height to a percentage of the viewport height, then truncates it to an
        /// int. On a 720-pixel viewport, 360 gives 50 and 100 gives 13.
        /// </summary>
        public static int CalcBgDiv(float height)
        {
            height = height / ScreenHeight * 100f;
            return (int)Math.Round(height, 2);
        }

        /// <summary>
        /// NextDouble lies in [0, 1), so the result lies in [minimum, maximum).
        /// </summary>
        public static float RandomBetween(float minimum, float maximum)
        {
            return minimum + (float)random.NextDouble() * (maximum - minimum);
        }

        //random int

        public static int RealRandom(int minimum, int maximum)
        {
            // Both ends are inclusive. For 1 to 6, Next() % 6 gives 0–5, so the result is 1–6.
            return minimum + random.Next() % (maximum - minimum + 1);
        }

        public static Vector2 RandomDirection()
        {
            // Picks a uniformly random angle over the full circle and returns the unit vector for
            // it.
            float randomAngle = RandomBetween(0.0f, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(randomAngle), (float)Math.Sin(randomAngle));
        }


        public static Vector2 RandomDirection(float minimumAngle, float maximumAngle)
        {
            // Subtracting PiOver2 makes 0 degrees point to (0, -1), and 90 degrees gives an angle
            // of 0, which is (1, 0).
            float randomAngle = RandomBetween(MathHelper.ToRadians(minimumAngle), MathHelper.ToRadians(maximumAngle)) - MathHelper.PiOver2;
            return new Vector2((float)Math.Cos(randomAngle), (float)Math.Sin(randomAngle));
        }
        #region render targets
        private static ResolveTexture2D resolveTarget;
        private static RenderTarget2D renderTarget1;

        /// <summary>
        /// Immediate sort mode makes the sprite draw while the effect's first pass is active, so
        /// that pass shades the quad. Only Passes[0] is used, and no blending is applied.
        /// </summary>
        public static void DrawFullscreenQuad(SpriteBatch spriteBatch, Texture2D texture, int width, int height, Effect effect)
        {
            // Start the current technique.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();

            // Stop the technique.
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }

        public static void DrawShiftedQuad(SpriteBatch spriteBatch, Texture2D texture, int width, int height)
        {
            // Clears the target area to black through the screen manager's own batch before the
            // shifted texture is drawn. Width and height size only this fill.
            Game.ScreenManager.SpriteBatch.Begin();

            Game.ScreenManager.DrawRectangle(new Rectangle(0, 0, width, height), Color.Black);

            Game.ScreenManager.SpriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            // The whole texture is stretched into the ViewShift rectangle from the game options.
            spriteBatch.Draw(texture, GameObjects.GameOptions.ViewShift, Color.White);
            spriteBatch.End();
        }

        // Helper for drawing an effect to the current back buffer.
        public static void DrawEffect(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice, Effect effect)
        {
            PresentationParameters pp = graphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            SurfaceFormat format = pp.BackBufferFormat;

            // The resolve texture takes the back buffer's size and format at creation. It is
            // created again only when it is missing or its content has been lost.
            if ((resolveTarget == null) ||
                (resolveTarget.IsContentLost))
            {
                resolveTarget = new ResolveTexture2D(graphicsDevice, width, height, 1, format);
            }
            if ((renderTarget1 == null) ||
                (renderTarget1.IsContentLost))
            {
                // In this class the render target's width and height set the size of the quad
                // drawn below.
                renderTarget1 = new RenderTarget2D(graphicsDevice, width, height, 1, format, RenderTargetUsage.DiscardContents);
                
            }
            // Resolve the currently rendered scene into the ResolveTexture.
            graphicsDevice.ResolveBackBuffer(resolveTarget);

            // Redraws the resolved frame through the effect at full size onto the current target.
            DrawFullscreenQuad(spriteBatch, resolveTarget, renderTarget1.Width, renderTarget1.Height, effect);
        }

        public static void DrawFinalScreen(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice)
        {
            PresentationParameters pp = graphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            SurfaceFormat format = pp.BackBufferFormat;

            if ((resolveTarget == null) ||
                (resolveTarget.IsContentLost))
            {
                resolveTarget = new ResolveTexture2D(graphicsDevice, width, height, 1, format);
            }
            if ((renderTarget1 == null) ||
                (renderTarget1.IsContentLost))
            {
                renderTarget1 = new RenderTarget2D(graphicsDevice, width, height, 1, format, RenderTargetUsage.DiscardContents);

            }
            // Resolve the currently rendered scene into the ResolveTexture.
            graphicsDevice.ResolveBackBuffer(resolveTarget);

            DrawShiftedQuad(spriteBatch, resolveTarget, renderTarget1.Width, renderTarget1.Height);
        }
        #endregion

    }
}
