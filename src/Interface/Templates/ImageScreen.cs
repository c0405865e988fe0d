/*
 * Shows a texture as a popup image with a line of usage text and closes when the player cancels or
 * selects. The constructor loads the texture through the static Manager, sets the transition times
 * and binds input through SetInput. Either input handler raises its event, clears the texture and
 * calls ExitScreen. Draw renders only while the texture is still set.
 */
using System;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using GarageGames.Torque.XNA;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BreakLimit.Interface.Templates
{
    public class ImageScreen : GameScreen
    {
	    private Texture2D _texture;

        public event EventHandler<EventArgs> Cancelled;
        public event EventHandler<EventArgs> Accepted;

        /// <summary>
        /// Must be assigned before any ImageScreen is constructed, because the constructor loads
        /// "textures/" plus the given name through it.
        /// </summary>
        public static ContentManager Manager;
        /// <summary>
        /// This is static, so every instance draws the usage text passed to the most recently
        /// constructed screen.
        /// </summary>
        private static string usageText = "Press [A] for next screen";

        /// <summary>
        /// These values are the action ids bound to gamer input in SetInput; they are not key
        /// codes.
        /// </summary>
        enum Actions
        {
            MenuSelect = 1024,
            Cancel = 2048
        }

        public ImageScreen(string texture, string usage, double transitionOnTime, double transitionOffTime)
        {
            _texture = Manager.Load<Texture2D>("textures/"+texture);
            usageText = usage;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(transitionOnTime);
            TransitionOffTime = TimeSpan.FromSeconds(transitionOffTime);
            SetInput();
        }

        private void MenuCancel(float val)
        {
            // The handler acts only when the value is exactly 1f, so any other value does nothing.
            if (val == 1f)
            {
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);
	            // Clearing the texture makes Draw skip rendering while the screen transitions off.
	            _texture = null;
                // Cancel shortens the exit transition to a quarter second, while select keeps the
                // time given to the constructor.
                TransitionOffTime = TimeSpan.FromSeconds(0.25f);
                ExitScreen();
            }
        }

        private void MenuSelect(float val)
        {
            if (val == 1f)
            {
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);
	            _texture = null;
                ExitScreen();
            }
        }

        public override void SetInput()
        {
            // All earlier bindings are removed and a fresh owner id is taken, so only this
            // screen's actions fire.
            Controls.UnbindAllInput();
            ControlInt = Helper.GetNewInt();
            Controls.ControlOwner = ControlInt;
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)Actions.Cancel, MenuCancel);
            Controls.MenuInput.BindAction(Controls.GamerInput, (int)Actions.MenuSelect, MenuSelect);
            
            // The F and Space keys are bound only when a keyboard device is found, which means a
            // non-negative port.
            int keyboardPort = InputManager.Instance.FindDevice(Controls.Keyboard);
            if (keyboardPort >= 0)
            {
                Controls.MenuInput.BindAction(keyboardPort, (int)Keys.F, MenuCancel);
                Controls.MenuInput.BindAction(keyboardPort, (int)Keys.Space, MenuSelect);
            }
        }

        public override void Draw(GameTime gameTime)
        {			
			if (_texture != null)
			{
				ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
				Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
				Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
				Vector2 bigSize = new Vector2(viewport.Width * 0.7f, viewport.Height * 0.7f);
				Vector2 bigPos = (viewportSize - bigSize) / 2;
				Vector2 sizeText = Fonts.TextFont.MeasureString(usageText);
				Vector2 posText = (viewportSize - sizeText) / 2;
				posText.Y = bigPos.Y + ((Fonts.TextFont.LineSpacing) * 1.1f);
				Color boxColor = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
				Rectangle rect = new Rectangle((int)(Math.Min(posText.X, bigPos.X)), (int)bigPos.Y, 
					(int)(Math.Max(sizeText.X, bigSize.X)), (int)bigSize.Y);
				// The box grows by 10% on each side. For a 1280x720 viewport the 896x504 box at
				// (192,108) becomes 1075x604 at (103,58), with each int cast truncating.
				rect.X -= (int)(0.1f * rect.Width);
				rect.Y -= (int)(0.1f * rect.Height);
				rect.Width += (int)(0.2f * rect.Width);
				rect.Height += (int)(0.2f * rect.Height);
                ScreenManager.SpriteBatch.Draw(_texture, rect, boxColor);
				// The text is offset downward by the texture's pixel height, not by the height of
				// the drawn rectangle.
				TextHelper.DrawText(ScreenManager.SpriteBatch, Fonts.TextFont, usageText, 
					new Color(Color.Black, 0.5f * TransitionAlpha / 255.0f), boxColor,
					1f, 0f, posText + new Vector2(0,_texture.Height), Vector2.Zero);
			}
        }
    }
}
