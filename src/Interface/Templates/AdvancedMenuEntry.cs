/*
 * Defines menu entries that can be locked for editing, which slides and fades an extra display in
 * or out. The abstract base keeps position, text and state flags and runs a half-second
 * transition. Each subclass reacts to moves in MoveResponse and calls UpdateTransition from its
 * own Draw, so the animation advances only while the entry is drawn. One subclass picks a number
 * between 1 and its starting value; the other toggles whether points are hidden and writes that
 * choice into the game options.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.GameUtil;
using BreakLimit.Globals;
using BreakLimit.Interface.Text;

#endregion
/// <summary>
/// AdvancedMenuEntry
/// A more advanced main menu, with options underneath options and such.
/// </summary>
namespace BreakLimit.Interface.Templates
{
    public abstract class AdvancedMenuEntry
    {
        #region Interface
        /// <summary>
        /// Each subclass maps a menu move onto its own value, and Set flips Locked, which drives
        /// the transition.
        /// </summary>
        public abstract void MoveResponse(MoveType move);
        #endregion
        public Vector2 Position { get; set; }
        public Vector2 Origin { get; set; }
        public string MenuEntry { get; set; }
        public string Description { get; set; }
        public MenuType Type { get; set; }


        public bool Locked { get; set; }
        public bool Enabled { get; set; }
        public bool SubMenu { get; set; }
        public bool CanCancel { get; set; }

        public bool InnerTopText { get; set; }

        private float transitionPosition;
        /// <summary>
        /// Runs from 0 (unlocked, nothing extra shown) to 1 (locked, fully shown); only this class
        /// and its subclasses can set it.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }
        public byte Transition
        {
            // Scales the 0-1 transition to a byte, so 0.5 gives 127 after truncation.
            get { return (byte)(TransitionPosition * 255); }
        }

        public void UpdateTransition(double elapsed)
        {
            // Dividing by 0.5 makes a full transition take half a second, so a 0.1 s frame moves
            // it by 0.2. Locked entries rise toward 1 and unlocked ones fall toward 0, each
            // clamped at its end.
            float time = (float)elapsed / 0.5f;
            if (Locked)
            {
                if (TransitionPosition < 1)
                {
                    TransitionPosition += time;
                    if (TransitionPosition > 1)
                        transitionPosition = 1;
                }
            }
            else if (TransitionPosition > 0)
            {
                transitionPosition -= time;
                if (transitionPosition < 0)
                    transitionPosition = 0;
            }
        }

        #region Draw and Content
        public abstract void Draw(SpriteBatch spriteBatch, Color color, Color fade, float scale, double elapsedTime, float offset);
        public abstract void LoadContent(ContentManager content);
        public abstract void UnloadContent();
        #endregion
    }

    /// <summary>
    /// A QuantitySelectMenuEntry is an option where you can select a number quantity
    /// between 1 and a predefined cap. Left and right move down/up by one,
    /// down and up move down/up by ten.
    /// </summary>
    public class QuantitySelectMenuEntry : AdvancedMenuEntry
    {
        /// <summary>
        /// Upper limit for Quantity, fixed to the starting value given to the constructor, so the
        /// quantity can never go above where it began.
        /// </summary>
        private int cap;
        public int Quantity { get; set; }

        public QuantitySelectMenuEntry(string entryName, string description, int start)
        {
            Description = description;
            MenuEntry = entryName;
            Locked = false;
            Quantity = start;
            cap = start;
        }

        /// <summary>
        /// Text of Quantity for Draw, refreshed after every move and not on every frame.
        /// </summary>
        string qtyStr;
        public override void MoveResponse(MoveType move)
        {
            switch (move)
            {
                // Down subtracts ten and floors at 1, so 25 becomes 15, 12 becomes 2, and 11 or
                // below becomes 1.
                case MoveType.Down:
                    Quantity -= 10;
                    if (Quantity < 2)
                        Quantity = 1;
                    break;
                case MoveType.Left:
                    Quantity -= 1;
                    if (Quantity < 1)
                        Quantity = 1;
                    break;
                // Right and Up add one or ten and clamp at cap, so with a cap of 30 an Up from 25
                // lands on 30.
                case MoveType.Right:
                    Quantity += 1;
                    if (Quantity > cap)
                        Quantity = cap;
                    break;
                case MoveType.Up:
                    Quantity += 10;
                    if (Quantity > cap)
                        Quantity = cap;
                    break;
                // Set only toggles Locked; the quantity already takes effect as soon as it
                // changes.
                case MoveType.Set:
                    Locked = !Locked;
                    break;
            }
            qtyStr = Quantity.ToString();
        }

        public override void LoadContent(ContentManager content) { }
        public override void UnloadContent() { }

        /// <summary>
        /// Update Draw
        /// 
        /// Draws itself on the screen... If locked, it translates itself farther over,
        /// till max transition of itself, then draws a substring to the right of itself.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, Color color, Color fade, float scale, double elapsedTime, float offset)
        {
            // Fade controls the color of the text cover based on transition
            TextHelper.DrawText(spriteBatch, Fonts.TextFont, MenuEntry, fade, color, scale, 0f, Position + new Vector2(offset, 0), Origin);

            // Advancing the transition here ties its speed to the elapsedTime passed to Draw.
            UpdateTransition(elapsedTime);
            if (Transition > 0)
            {
                // As the entry locks, the quantity slides up to 25 units further right and fades
                // in; it starts 100 units right of Position in SD mode and 75 otherwise.
                if (Game.DisplayMode == Game.ViewMode.SD)
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, qtyStr, fade, new Color(color, TransitionPosition),
                    scale, 0f, Position + new Vector2((TransitionPosition * 25) + 100, 0), Origin);
                else TextHelper.DrawText(spriteBatch, Fonts.TextFont, qtyStr, fade, new Color(color, TransitionPosition),
                   scale, 0f, Position + new Vector2((TransitionPosition * 25) + 75, 0), Origin);
            }
        }
    }

    public class ShowPointsMenuEntry : AdvancedMenuEntry
    {
        /// <summary>
        /// Arrow image that marks the current choice, read from Images when the entry is
        /// constructed.
        /// </summary>
        Texture2D pointer = Images.menuArrow;
        public ShowPointsMenuEntry(string entryName, string description)
        {
            Description = description;
            MenuEntry = entryName;
            Locked = false;
            Type = MenuType.Toggle;
            CanCancel = true;
        }

        public override void LoadContent(ContentManager content) { }
        public override void UnloadContent() { }

        // Current hidepoint options, and _old_ options in case they revert to an old setting
        private bool _hidePoints;
        /// <summary>
        /// Value that Cancel restores; the HidePoints setter writes both fields, so each Set makes
        /// the current choice the new restore point.
        /// </summary>
        private bool _oldHidePoints;
        public bool HidePoints
        {
            // Returns the pending value, which Left and Right change before any Set.
            get { return _hidePoints; }
            set { _oldHidePoints = value; _hidePoints = value; }
        }

        // Needed text
        private const string _onText = "On";
        private const string _offText = "Off";

        public override void MoveResponse(MoveType move)
        {
            switch (move)
            {
                // Left chooses On (hide points) and Right chooses Off; pressing toward the side
                // already chosen plays the error sound instead.
                case MoveType.Left:
                    if (!_hidePoints)
                        _hidePoints = true;
                    else SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
                case MoveType.Right:
                    if (_hidePoints)
                        _hidePoints = false;
                    else SoundManager.Instance.PlaySound("BreakLimit", "menu_error");
                    break;
                case MoveType.Set:
                    Locked = !Locked;
                    HidePoints = _hidePoints;
                    break;

                // Cancel toggles Locked as Set does, but drops the pending choice by restoring the
                // last committed value.
                case MoveType.Cancel:
                    Locked = !Locked;
                    HidePoints = _oldHidePoints;
                    break;
            }
            // Runs after every move, so a pending choice reaches the game options at once and
            // Cancel writes the restored value back.
            GameObjects.GameOptions.HidePoints = HidePoints;
        }
        public override void Draw(SpriteBatch spriteBatch, Color color, Color fade, float scale, double elapsedTime, float offset)
        {
            // Fade controls the color of the text cover based on transition
            TextHelper.DrawText(spriteBatch, Fonts.TextFont, MenuEntry, fade, color, scale, 0f, Position + new Vector2(offset, 0), Origin);

            UpdateTransition(elapsedTime);
            // The whole choice block slides up to 250 units left of Position as Transition goes
            // from 0 to 255, and its alpha follows Transition.
            if (Transition > 0)
            {
                // Current options will always be full color
                if (HidePoints)
                {
                    // The offsets keep On 90 units left of Off; at full transition the On text is
                    // 335 units left of Position and the Off text 245.
                    spriteBatch.Draw(pointer, Position - new Vector2(Transition * 250f / 255f + 135, 26), new Color(Color.White, Transition));
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _onText, fade, new Color(color, Transition), 1, 0f,
                        Position - new Vector2(Transition * 250f / 255f + 85, 18), Vector2.Zero);
                }
                else
                {
                    spriteBatch.Draw(pointer, Position - new Vector2(Transition * 250f / 255f + 45, 26), new Color(Color.White, Transition));
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _offText, fade, new Color(color, Transition), 1, 0f,
                        Position - new Vector2(Transition * 250f / 255f - 5, 18), Vector2.Zero);
                }
                // The other option is always blue.
                if (!HidePoints)
                {
                    // The unchosen option uses fixed blue and pale colours with Transition as
                    // alpha, at the same spot it takes when chosen, so the two never overlap.
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _onText, new Color(64, 101, 191, Transition),
                        new Color(202, 243, 255, Transition), 1, 0f,
                        Position - new Vector2(Transition * 250f / 255f + 85, 18), Vector2.Zero);
                }
                else
                {
                    TextHelper.DrawText(spriteBatch, Fonts.TextFont, _offText, new Color(64, 101, 191, Transition),
                        new Color(202, 243, 255, Transition), 1, 0f,
                        Position - new Vector2(Transition * 250f / 255f - 5, 18), Vector2.Zero);
                }
            }
        }
    }
}
