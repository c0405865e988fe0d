/*
 * Wraps a shader effect and resolves the named parameters once, into an array in the same order as
 * the names. It registers itself in the screen manager's effects list as soon as it is built.
 * EndEffect drops the effect and takes it off that list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Classes
{
    public class PostProcessEffect
    {
        public string EffectPath { get; set; }
        public Effect RenderEffect { get; set; }

        public EffectParameter[] Parameters { get; set; }

        public bool PostProcess { get; set; }

        public PostProcessEffect(Effect effect, string[] parameters, bool isPostProcess)
        {
            RenderEffect = effect;
            Parameters = new EffectParameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Parameters[i] = RenderEffect.Parameters[parameters[i]];
            }
            PostProcess = isPostProcess;
            Game.ScreenManager.effects.Add(this);
        }

        public void EndEffect()
        {
            RenderEffect = null;
            Game.ScreenManager.effects.Remove(this);
        }
    }
}
