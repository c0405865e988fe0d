/*
 * Tracks a set of buttons that must each be pressed once, in any order, within a rolling time
 * window. Combo records a matching press and restarts the one-second window, and Update counts the
 * window down and drops partial progress when it runs out. When every button has been collected,
 * Combo raises OnCombo and returns true. TestCombo asks whether a press would count, without
 * changing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Components
{
    public class ButtonCombo
    {
        public string Name { get; set; }
        public List<Buttons> ForCombo = new List<Buttons>();
        private List<Buttons> Comboed = new List<Buttons>();
        /// <summary>
        /// Seconds left before partial progress is discarded. Combo resets it to 1 on each new
        /// button and sets it to 0 on completion, which the manager reads to return the combo to
        /// its idle list.
        /// </summary>
        public float ComboTime = 1.0f;
        public EventHandler<EventArgs> OnCombo;

        public ButtonCombo(Buttons[] comboButtons, string name)
        {
            for (int i = 0; i < comboButtons.Length; i++)
            {
                ForCombo.Add(comboButtons[i]);
            }
            Name = name;

        }

        public void Update(GameTime gameTime)
        {
            ComboTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The window has lapsed, so buttons collected so far are dropped and the sequence must
            // start over.
            if (ComboTime <= 0.0f)
                Comboed.Clear();
        }

        public bool Combo(Buttons comboButton)
        {
            foreach (Buttons button in ForCombo)
            {
                // Only a button not yet collected counts. Pressing an already collected button
                // again does not restart the timer.
                if (button == comboButton && !Comboed.Contains(button))
                {
                    Comboed.Add(button);
                    ComboTime = 1.0f;
                    break;
                }
            }

            // Comboed holds only distinct buttons drawn from ForCombo, so equal counts mean every
            // required button has been pressed.
            if (ForCombo.Count == Comboed.Count)
            {
                Comboed.Clear();
                ComboTime = 0.0f;
                if (OnCombo != null)
                {
                    OnCombo(this, EventArgs.Empty);
                }
                return true;
            }

            return false;

        }

        /// <summary>
        /// Uses the same match rule as Combo but has no side effects, which lets the manager choose
        /// which idle combos a press should activate.
        /// </summary>
        public bool TestCombo(Buttons comboButton)
        {
            foreach (Buttons button in ForCombo)
            {
                if (button == comboButton && !Comboed.Contains(button))
                    return true;
            }

            return false;

        }
    }
}
