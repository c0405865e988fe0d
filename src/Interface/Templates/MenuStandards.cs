/*
 * Four menu entries for an options screen, all built on AdvancedMenuEntry: a vibration on/off
 * toggle, a volume slider for either sound effects or music, a screen position and size adjuster,
 * and a plain text item. The three editable entries change their value in MoveResponse and then
 * write it straight into GameObjects.GameOptions, so a change takes effect while the player is
 * still editing. Each Draw advances UpdateTransition and draws the value widgets only while
 * Transition is above zero, fading them by Transition. The toggle and the screen adjuster keep a
 * snapshot value that Set replaces and Cancel restores.
 */
namespace BreakLimit.Interface.Templates
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using BreakLimit.Interface.Text;
    using BreakLimit.Globals;
    using GarageGames.Torque.GameUtil;

    public class VibrationMenuEntry : AdvancedMenuEntry
    {
        /// <summary>
        /// Read once, when the entry is constructed, so Images.menuArrow must already be loaded by
        /// then.
        /// </summary>
        private Texture2D pointer = Images.menuArrow;
        private const string _onText = "On";
        private const string _offText = "Off";
        private bool _vibrate;
        /// <summary>
        /// Committed value that Cancel goes back to; only the Vibration setter changes it.
        /// </summary>
        private bool _oldvibrate;

        public bool Vibration
        {
            get { return _vibrate; }
            // Writing through the property commits the value by updating the working copy and the
            // snapshot together. Set and Cancel both depend on this.
            set
            {
                _oldvibrate = value;
                _vibrate = value;
            }
        }

        public VibrationMenuEntry(string entryName, string description)
        {
            Description = description;
            MenuEntry = entryName;
            Locked = false;
            Type = MenuType.Toggle;
            CanCancel = true;
        }

        public override void LoadContent(ContentManager content)
        {
        }

        public override void UnloadContent()
        {
        }

        /// <summary>
        /// Left turns vibration on and Right turns it off, and pressing toward the state already
        /// chosen plays the error sound. Set and Cancel each flip Locked. Set commits the working
        /// value, and Cancel copies the snapshot back into the working value. For example, starting
        /// from Off, Left sets On, which is written to the options at once. A following Cancel
        /// brings back Off.
        /// </summary>
        public override void MoveResponse(MoveType move)
        {
            switch (move)
            {
                case MoveType.Left:
                    if (!_vibrate)
                        _vibrate = true;
                    else
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
                case MoveType.Right:
                    if (_vibrate)
                        _vibrate = false;
                    else
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
                case MoveType.Set:
                    Locked = !Locked;
                    Vibration = _vibrate;
                    break;
                case MoveType.Cancel:
                    Locked = !Locked;
                    Vibration = _oldvibrate;
                    break;
            }

            // The getter returns the working value, so uncommitted Left and Right changes also
            // reach the game options.
            GameObjects.GameOptions.Vibration = Vibration;
        }

        public override void Draw(SpriteBatch spriteBatch, Color color, Color fade, float scale, double elapsedTime, float offset)
        {
            TextHelper.DrawText(spriteBatch, Fonts.TextFont, MenuEntry, fade, color, scale, 0, Position + new Vector2(offset, 0), Origin);

            UpdateTransition(elapsedTime);
            // As Transition grows, the widgets slide left by 250/255 of a pixel per unit. At a
            // Transition of 255 the shift is 250 pixels.
            if (Transition > 0)
            {
                // The arrow and the coloured label mark the current state: the arrow sits 135
                // pixels back for On and 45 for Off.
                if (Vibration)
                {
                    spriteBatch.Draw(pointer, Position - new Vector2(((Transition * 250) / 255) + 135, 26), new Color(Color.White, Transition));
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _onText, fade, new Color(color, Transition), 1, 0, Position - new Vector2(((Transition * 250) / 255) + 85, 18), Vector2.Zero);
                    // Called on every frame the On state is shown, so the pad keeps rumbling as
                    // live feedback. The Off branch and the hidden case set the motors back to
                    // zero.
                    GamePad.SetVibration((PlayerIndex)Controls.GamerInput, 0.3f, 0.3f);
                }
                else
                {
                    spriteBatch.Draw(pointer, Position - new Vector2(((Transition * 250) / 255) + 45, 26), new Color(Color.White, Transition));
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _offText, fade, new Color(color, Transition), 1, 0, Position - new Vector2(((Transition * 250) / 255) - 5, 18), Vector2.Zero);
                    GamePad.SetVibration((PlayerIndex)Controls.GamerInput, 0, 0);
                }

                // The label that is not selected is drawn at the same spot its selected
                // counterpart would use, in fixed colours, so both On and Off are always visible.
                if (!Vibration)
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _onText, new Color(0.25f, 0.396f, 0.75f, Transition), new Color(0.792f, 0.952f, 1f, Transition), 1, 0, Position - new Vector2(((Transition * 250) / 255) + 85, 18), Vector2.Zero);
                else
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _offText, new Color(0.25f, 0.396f, 0.75f, Transition), new Color(0.792f, 0.952f, 1f, Transition), 1, 0, Position - new Vector2(((Transition * 250) / 255) - 5, 18), Vector2.Zero);
            }
            else
            {
                GamePad.SetVibration((PlayerIndex)Controls.GamerInput, 0, 0);
            }
        }
    }

    public class VolumeAdjustMenuEntry : AdvancedMenuEntry
    {
        /// <summary>
        /// These are static, so every slider instance shares them. LoadContent loads them only
        /// while they are null. UnloadContent on any single instance disposes them for all
        /// instances.
        /// </summary>
        public static Texture2D _sliderBG;
        public static Texture2D _slider;

        private const string _minText = "Min";
        private const string _maxText = "Max";

        /// <summary>
        /// MoveResponse keeps this in the range 0 to 9. The field is public, though, so a direct
        /// assignment skips that check.
        /// </summary>
        public int Volume;
        public bool SFXVolume;

        public VolumeAdjustMenuEntry(string entryName, bool isSFX, string description)
        {
            Description = description;
            MenuEntry = entryName;
            Locked = false;
            Type = MenuType.Slider;
            SFXVolume = isSFX;
        }

        public override void LoadContent(ContentManager content)
        {
            if (_sliderBG == null)
                _sliderBG = content.Load<Texture2D>("textures/menu/sliderBG");
            if (_slider == null)
                _slider = content.Load<Texture2D>("textures/menu/slider");
        }

        /// <summary>
        /// Set only flips Locked, and Cancel is not handled. Steps are applied immediately, with no
        /// snapshot to restore.
        /// </summary>
        public override void MoveResponse(MoveType move)
        {
            switch (move)
            {
                case MoveType.Left:
                    if (Volume > 0)
                        Volume--;
                    else
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
                case MoveType.Right:
                    if (Volume < 9)
                        Volume++;
                    else
                        SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
                case MoveType.Set:
                    Locked = !Locked;
                    break;
            }

            // After every move the level is stored and also applied as Volume times 0.2. For
            // example, 5 gives 1.0 and 9 gives 1.8.
            if (SFXVolume)
            {
                GameObjects.GameOptions.SoundVolume = Volume;
                GameObjects.SFX.SetVolume(Volume * 0.2f);
            }
            else
            {
                GameObjects.GameOptions.MusicVolume = Volume;
                GameObjects.Music.SetVolume(Volume * 0.2f);
            }
        }

        public override void UnloadContent()
        {
            if (_sliderBG != null)
            {
                _sliderBG.Dispose();
                _sliderBG = null;
            }

            if (_slider != null)
            {
                _slider.Dispose();
                _slider = null;
            }
        }

        public override void Draw(SpriteBatch spriteBatch, Color color, Color fade, float scale, double elapsedTime, float offset)
        {
            TextHelper.DrawText(spriteBatch, Fonts.TextFont, MenuEntry, fade, color, scale, 0, Position + new Vector2(offset, 0), Origin);

            UpdateTransition(elapsedTime);
            if (Transition > 0)
            {
                spriteBatch.Draw(_sliderBG, Position - new Vector2(((Transition * 250) / 255) + 164, 18), null, new Color(color, Transition), 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                // The knob moves 19.5 pixels per step, so at 9 it sits 175.5 pixels right of the
                // background's left edge.
                spriteBatch.Draw(_slider, Position - new Vector2(((Transition * 250) / 255) + 164, 18) + new Vector2(Volume * 19.5f, 0), null, new Color(color, Transition), 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
                TextHelper.DrawText(spriteBatch, Fonts.TextFont, _minText, fade, new Color(color, Transition), 1, 0, Position - new Vector2(((Transition * 250) / 255) + 205, 18), Vector2.Zero);
                TextHelper.DrawText(spriteBatch, Fonts.TextFont, _maxText, fade, new Color(color, Transition), 1, 0, Position - new Vector2(((Transition * 250) / 255) - 45, 18), Vector2.Zero);
            }
        }
    }

    public class ScreenAdjustMenuEntry : AdvancedMenuEntry
    {
        /// <summary>
        /// Working view rectangle. _oldAdjust holds the committed copy that Cancel restores.
        /// </summary>
        private Rectangle _adjust;
        private bool _isScaling;
        private Texture2D _scale;
        private Texture2D _move;
        private Rectangle _oldAdjust;

        public Rectangle Adjust
        {
            get { return _adjust; }
            set 
            {                
                _oldAdjust = value; 
                _adjust = value; 
            }
        }

        public ScreenAdjustMenuEntry(string entryName, string description)
        {
            Description = description;
            MenuEntry = entryName;
            Locked = false;
            Type = MenuType.ScreenAdjust;
            // Taken from the shared table when the entry is constructed, with index 1 for scaling
            // and index 0 for moving, so the table must be filled first.
            _scale = Gameplay.Classes.Tables.adjustTextures[1];
            _move = Gameplay.Classes.Tables.adjustTextures[0];
            CanCancel = true;
        }

        /// <summary>
        /// Switch toggles between moving and scaling. In scaling mode each step changes a size by 2
        /// and the matching position by 1, which keeps the rectangle centred. In moving mode the
        /// position shifts by 1 with no bounds.
        /// </summary>
        public override void MoveResponse(MoveType move)
        {
            switch (move)
            {
                case MoveType.Switch:
                    _isScaling = !_isScaling;
                    break;
                case MoveType.Down:
                    if (_isScaling)
                    {
                        // Shrinking stops once the height is no longer above 70% of the screen
                        // height. With a 720-pixel screen the limit is 504, so a height of 506
                        // shrinks to 504 and then stops.
                        if (_adjust.Height > (int)(Helper.ScreenHeight * 0.7f))
                            _adjust = new Rectangle(Adjust.X, Adjust.Y + 1, Adjust.Width, Adjust.Height - 2);
                    }
                    else
                        _adjust = new Rectangle(Adjust.X, Adjust.Y + 1, Adjust.Width, Adjust.Height);
                    break;
                case MoveType.Up:
                    if (_isScaling)
                    {
                        // Growing stops once the height reaches the screen height: 718 grows to
                        // 720, then further Up presses do nothing.
                        if (_adjust.Height < Helper.ScreenHeight)
                            _adjust = new Rectangle(Adjust.X, Adjust.Y - 1, Adjust.Width, Adjust.Height + 2);
                    }
                    else
                        _adjust = new Rectangle(Adjust.X, Adjust.Y - 1, Adjust.Width, Adjust.Height);
                    break;
                case MoveType.Left:
                    if (_isScaling)
                    {
                        // Width follows the same 70% floor as height. Left shrinks the width while
                        // scaling and moves the rectangle left while moving.
                        if (_adjust.Width > (int)(Helper.ScreenWidth * 0.7f))
                            _adjust = new Rectangle(Adjust.X + 1, Adjust.Y, Adjust.Width - 2, Adjust.Height);
                    }
                    else
                        _adjust = new Rectangle(Adjust.X - 1, Adjust.Y, Adjust.Width, Adjust.Height);
                    break;
                case MoveType.Right:
                    if (_isScaling)
                    {
                        if (_adjust.Width < Helper.ScreenWidth)
                            _adjust = new Rectangle(Adjust.X - 1, Adjust.Y, Adjust.Width + 2, Adjust.Height);
                    }
                    else
                        _adjust = new Rectangle(Adjust.X + 1, Adjust.Y, Adjust.Width, Adjust.Height);
                    break;
                // When Set locks the entry, the rectangle is first re-centred on the screen. For
                // example, a 1200-wide rectangle on a 1280-wide screen gets X equal to 40. The
                // setter then commits it as the new snapshot.
                case MoveType.Set:
                    Locked = !Locked;
                    if (Locked) _adjust = new Rectangle((Helper.ScreenWidth - Adjust.Width) / 2, (Helper.ScreenHeight - Adjust.Height) / 2, Adjust.Width, Adjust.Height);
                    Adjust = _adjust;
                    break;
                case MoveType.Cancel:
                    Locked = !Locked;
                    Adjust = _oldAdjust;
                    break;
            }

            // Written after every move, including unconfirmed ones, so the view shifts live while
            // the player adjusts it.
            GameObjects.GameOptions.ViewShift = Adjust;
        }

        public override void Draw(SpriteBatch spriteBatch, Color color, Color fade, float scale, double elapsedTime, float offset)
        {
            UpdateTransition(elapsedTime);
            if (Transition > 0)
            {
                // The overlay for the current mode is drawn at the screen origin and faded by
                // Transition.
                if (_isScaling)
                    spriteBatch.Draw(_scale, Vector2.Zero, new Color(Color.White, Transition));
                else
                    spriteBatch.Draw(_move, Vector2.Zero, new Color(Color.White, Transition));
            }
            TextHelper.DrawText(spriteBatch, Fonts.TextFont, MenuEntry, fade, color, scale, 0, Position + new Vector2(offset, 0), Origin);
        }
        public override void LoadContent(ContentManager content) { }
        public override void UnloadContent() { }
    }

    /// <summary>
    /// Label-only entry that ignores input. Draw still calls UpdateTransition so its transition
    /// state advances like the other entries.
    /// </summary>
    public class RegularMenuEntry : AdvancedMenuEntry
    {
        public RegularMenuEntry(string entryName, string description)
        {
            Locked = false;
            Type = MenuType.Text;
            MenuEntry = entryName;
            Description = description;
        }

        public override void Draw(SpriteBatch spriteBatch, Color color, Color fade, float scale, double elapsedTime, float offset)
        {
            UpdateTransition(elapsedTime);

            TextHelper.DrawText(spriteBatch, Fonts.TextFont, MenuEntry, fade, color, scale, 0, Position + new Vector2(offset, 0), Origin);
        }

        public override void MoveResponse(MoveType move)
        {
        }

        public override void LoadContent(ContentManager content)
        {
        }

        public override void UnloadContent()
        {
        }
    }
}
