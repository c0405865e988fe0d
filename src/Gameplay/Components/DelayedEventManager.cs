/*
 * Updates and draws a list of timed events and routes button presses to combos. Score events come
 * from a fixed pool of 100 objects that are reused in rotation. Combos move between an idle list
 * and an active list: AddToCombos activates idle combos that accept a press and then feeds the
 * press to the active ones. Completed or timed-out combos go back to idle.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BreakLimit;

namespace BreakLimit.Gameplay.Components
{
    using BreakLimit.Interface.Templates;

    public class DelayedEventManager : GameComponent
    {
        private List<DelayedEvent> Events = new List<DelayedEvent>(300);
        private List<ScoreEvent> ScoreEvents = new List<ScoreEvent>(100);
        private List<ButtonCombo> Combos = new List<ButtonCombo>(50);
        private List<ButtonCombo> ActiveCombos = new List<ButtonCombo>(50);
        /// <summary>
        /// The pool slot that the next AddScore call reuses. It wraps from 99 back to 0.
        /// </summary>
        int cScore = 0;
        public DelayedEventManager(Game game) : base(game)
        {
            // Fills the pool up front so that AddScore only resets existing objects and allocates
            // nothing.
            for (int i = 0; i < 100; i++)
                ScoreEvents.Add(new ScoreEvent(0f, Vector2.Zero, Vector2.Zero, 0));
        }

        public void AddScore(float iDelay, Vector2 start, Vector2 end, int score)
        {
            // On the 101st call slot 0 is reset again. If that event is still running, Add skips
            // it as a duplicate and the same instance carries on with the new values.
            ScoreEvents[cScore].Reset(iDelay, start, end, score);
            Add(ScoreEvents[cScore]);
            cScore++;
            if (cScore > 99)
                cScore = 0;
        }

        public void Add(DelayedEvent addEvent)
        {
            // The check keeps an event from appearing twice, which would update and draw it twice
            // per frame.
            if (!Events.Contains(addEvent))
                Events.Add(addEvent);
        }

        public void Add(ButtonCombo combo)
        {
            Combos.Add(combo);
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < Events.Count; i++)
            {
                if (Events[i].Expired)
                {
                    Events.Remove(Events[i]);
                    // Stepping back after a removal keeps the index on the element that shifted
                    // into this slot.
                    i--;
                }
                else
                    Events[i].Update(gameTime);
            }


            for (int i = 0; i < ActiveCombos.Count; i++)
            {
                ActiveCombos[i].Update(gameTime);
                // A combo whose window has run out without completing returns to the idle list.
                if (ActiveCombos[i].ComboTime <= 0.0f)
                {
                    Combos.Add(ActiveCombos[i]);
                    ActiveCombos.Remove(ActiveCombos[i]);
                    i--;
                }
            }

            

            base.Update(gameTime);
        }

        public void ClearAllEvents()
        {
            Events.Clear();
        }

        public void AddToCombos(Buttons button)
        {
            // Presses are ignored unless TransitionScreen.IsTransitioned is true.
            if (TransitionScreen.IsTransitioned)
            {
                for (int i = 0; i < Combos.Count; i++)
                {
                    if (Combos[i].TestCombo(button))
                    {
                        ActiveCombos.Add(Combos[i]);
                        Combos.Remove(Combos[i]);
                        i--;
                    }
                }

                // Combos activated in the loop above are now in ActiveCombos, so they receive this
                // same press here and the press counts as their first button.
                for (int i = 0; i < ActiveCombos.Count; i++)
                {
                    if (ActiveCombos[i].Combo(button))
                    {
                        Combos.Add(ActiveCombos[i]);
                        ActiveCombos.Remove(ActiveCombos[i]);
                        i--;
                    }
                }
            }
        }

        public void Draw()
        {
            foreach (DelayedEvent e in Events)
            {
                e.Draw();
            }
        }
    }
}
