/*
 * Animated text that fades on, holds and fades off over three timed phases, with motion that
 * depends on its effect type. Update adds elapsed time and calls a per-type routine that sets
 * opacity, offset, rotation and scale, and Draw passes these to TextHelper.DrawText. Once the
 * total time passes the sum of the three phases, IsDisposed is set so the caller can remove the
 * effect. Pop jumps ahead to the fade-off.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace BreakLimit.Interface.Text.Effects
{
    public class TextEffect : IDisposable
    {
        private TextEffectType _type;
        private SpriteFont _font;
        private Vector2 _position;
        private Vector2 _origin;
        private Vector2 _offset;
        private Vector2 _drawPos;
        private Color _color;
        private Color _backColor;
        private float _opacity;
        private float _fadeOn;
        private float _dur;
        private float _fadeOff;
        private float _totalTime;
        private string _text;
        private float _scale;
        private float _maxOpacity;
        private float _rotation;
        /// <summary>
        /// The distance used by the fade-left motion. The constructor always overwrites this
        /// initial value.
        /// </summary>
        private float _holdDist = -20f;

        public bool IsDisposed
        {
            get;
            set;
        }

        public float Duration
        {
            get
            {
                return _dur;
            }
        }

        public TextEffect(TextEffectType type, SpriteFont font, Color backColor, Color color, Vector2 position, float fadeOn, float duration, float fadeOff, string text, float scale, float maxOpacity, float holdDist, float centerAdjust)
        {
            _type = type;
            _font = font;
            _color = color;
            _backColor = backColor;
            _position = position;
            _drawPos = position;
            _fadeOn = fadeOn;
            _dur = duration;
            _fadeOff = fadeOff;
            _text = text;
            _scale = scale;
            _maxOpacity = maxOpacity;
            // Half the measured text size, which is the text's center. FadeLeft offsets are built
            // from it.
            _origin = _font.MeasureString(text) / 2f;
            _holdDist = holdDist;

            // RotatedDropFlash gets a starting rotation and an offset that is centered
            // horizontally and shifted vertically by centerAdjust. Other types keep a zero offset
            // until their first Update.
            if (type == TextEffectType.RotatedDropFlash)
            {
                _rotation = .5f;
                _offset = new Vector2(_origin.X,centerAdjust);
            }

            IsDisposed = false;
        }

        /// <summary>
        /// During the fade-on, setting the hold duration to 0 makes the fade-off start right after
        /// the fade-on, and Duration then reports 0. During the hold, time jumps to the start of
        /// the fade-off. During the fade-off, nothing changes.
        /// </summary>
        public void Pop()
        {
            if (_totalTime < _fadeOn)
                _dur = 0;
            if (_totalTime >= _fadeOn && _totalTime < _fadeOn + _dur)
                _totalTime = _fadeOn + _dur;
        }

        public void Update(float elapsedTime)
        {
            _totalTime += elapsedTime;
            switch (_type)
            {
                case TextEffectType.FadeLeft:
                    UpdateFadeLeft();
                    break;
                case TextEffectType.RotatedDropFlash:
                    UpdateRotatedDropFlash();
                    break;
            }
        }

        public void UpdateRotatedDropFlash()
        {
            // The bound is inclusive, so a frame that lands exactly on the end still draws at
            // opacity 0 before the effect is marked disposed.
            if (_totalTime <= _fadeOn + _dur + _fadeOff)
            {

                if (_totalTime < _fadeOn)
                {
                    // Opacity rises from 0 to the maximum, rotation falls from 1 to 0 and scale
                    // shrinks from 3 to 1. With fadeOn = 0.5 at t = 0.25, the text has half the
                    // maximum opacity, rotation 0.5 and scale 2.
                    _opacity = _totalTime / _fadeOn * _maxOpacity;
                    _rotation = 1f - (_totalTime / _fadeOn) * 1f;
                    _scale = 3f - (_totalTime / _fadeOn) * 2f;
                }

                if (_totalTime >= _fadeOn && _totalTime < _fadeOn + _dur)
                {
                    _opacity = _maxOpacity;
                    _rotation = 0f;
                    _scale = 1f;
                }
                if (_totalTime >= _fadeOn + _dur)
                {
                    // During the fade-off, opacity falls from the maximum to 0 while rotation
                    // grows from 0 to 1 and scale shrinks from 1 to 0.
                    _opacity = (_fadeOff - (_totalTime - _fadeOn - _dur)) / _fadeOff * _maxOpacity;
                    _rotation =  ((_totalTime - _fadeOn - _dur) / _fadeOff);
                    _scale = 1f - ((_totalTime - _fadeOn - _dur) / _fadeOff) * 1f;
                }
            }
            else
            {
                IsDisposed = true;
            }

        }

        public void UpdateFadeLeft()
        {
            if (_totalTime <= _fadeOn + _dur + _fadeOff)
            {

                if (_totalTime < _fadeOn)
                {
                    _opacity = _totalTime / _fadeOn * _maxOpacity;
                    // The X offset moves from origin + holdDist toward origin + holdDist × (1 -
                    // maxOpacity). With holdDist = -20 and maxOpacity = 1 it starts at origin.X -
                    // 20 and ends at origin.X.
                    _offset = _origin + new Vector2(_holdDist - _holdDist * _opacity, 0);
                }

                if (_totalTime >= _fadeOn && _totalTime < _fadeOn + _dur)
                {
                    _opacity = _maxOpacity;
                    _offset = _origin + new Vector2(_holdDist - _holdDist * _maxOpacity, 0);
                }
                if (_totalTime >= _fadeOn + _dur)
                {
                    _opacity = (_fadeOff - (_totalTime - _fadeOn - _dur)) / _fadeOff * _maxOpacity;
                    // The offset drifts three times holdDist per unit of opacity lost. With
                    // holdDist = -20 and maxOpacity = 1 it goes from origin.X to origin.X + 60 as
                    // opacity reaches 0.
                    _offset = _origin + new Vector2(_holdDist - _holdDist * _maxOpacity - (_maxOpacity - _opacity) * _holdDist * 3, 0);
                }
            }
            else
            {
                IsDisposed = true;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            BreakLimit.Interface.Text.TextHelper.DrawText(spriteBatch, _font, _text, new Color(_backColor, _opacity), new Color(_color, _opacity), _scale, _rotation, _drawPos, _offset);
        }

        /// <summary>
        /// The finalizer calls Dispose, which only clears the font and text references.
        /// </summary>
        ~TextEffect()
        {
            Dispose();
        }

        public void Dispose()
        {
            _font = null;
            _text = null;
        }
    }
}
