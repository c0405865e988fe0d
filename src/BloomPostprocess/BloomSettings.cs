/*
 * Holds one fixed, read-only set of bloom values and a shared table of presets with a single entry
 * named BreakLimit. That preset uses threshold 0, so every pixel blooms, and a blur of 4. It adds
 * bloom intensity 0.25 on top of full base intensity 1, and sets both saturations to 1, leaving
 * colour unchanged.
 */
using System;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BreakLimit.BloomPostprocess
{
    /// <summary>
    /// Helper class holds all the settings used to tweak the bloom effect.
    /// </summary>
    public class BloomSettings
    {
        #region Fields

        // Name of a preset, for display purposes.
        public readonly string Name;

        // Controls how bright a pixel needs to be before it will bloom.
        // Zero makes everything bloom equally, while higher values select
        // only brighter colors. Somewhere between 0.25 and 0.5 is good.
        public readonly float BloomThreshold;

        // Controls how much blurring is applied to the bloom image.
        // The typical range is from 1 up to 10 or so.
        public readonly float BlurAmount;

        // Controls the amount of the bloom and base images that
        // will be mixed into the final scene. Range 0 to 1.
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        // Independently control the color saturation of the bloom and
        // base images. Zero is totally desaturated, 1.0 leaves saturation
        // unchanged, while higher values increase the saturation level.
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        #endregion

        #region Constructor

        // Constructs a new BloomSettings descriptor.
        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                                 float bloomIntensity, float baseIntensity,
                                 float bloomSaturation, float baseSaturation)
        {
            // Every field is readonly, so a settings object never changes after this constructor,
            // and a different tweak needs a new instance.
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }


        // Table of preset bloom settings.
        public static BloomSettings[] PresetSettings =
        {
                //                  Name   Thresh  Blur Bloom  Base   BloomSat BaseSat
            new BloomSettings("BreakLimit",   0.0f,  4,   0.25f, 1,        1,     1)                   
        };


        #endregion
    }
}
