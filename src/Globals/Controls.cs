using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Core;
using BreakLimit.Gameplay;
using GarageGames.Torque.GUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Interface.Templates;

namespace BreakLimit.Globals
{
    /// <summary>
    /// This is a static class of controls and a buttload of small but necessary methods.
    /// </summary>
    public static class Controls
    {
        public static class Players
        {
            public const int ScreenManager = 0;
        }

        #region PrimaryControls

        /// <summary>
        /// This stores the number associated for the Gamer input. No "player" needed.
        /// </summary>
        public static int GamerInput { get; set; }

        /// <summary>
        /// This stores the XML details for the game pad number. in string format.
        /// </summary>
        public static string GamePadNum { get; set; }
        /// <summary>
        /// This stores the keyboard XML details. in string format.
        /// </summary>
        public static string Keyboard { get; set; }

        #endregion
        #region InputMaps

        /// <summary>
        /// This is the inputmap all of the game's controls are bound to.
        /// </summary>
        public static InputMap MenuInput { get; set; }
        #endregion

        #region Initialized
        /// <summary>
        /// This lets us know when the game has been initially setup via its primary input.
        /// </summary>
        public static bool Initialized { get; set; }
        #endregion

        #region SetPrimary
        /// <summary>
        /// This sets the primary GamerInput based off any value given. This is used in the
        /// Game class, when a player presses Start.
        /// </summary>
        /// <param name="value"></param>
        public static void SetPrimaryInput(int value)
        {
            GamerInput = value;
            GamePadNum = "gamepad" + value;
            Keyboard = @"keyboard";
            Initialized = true;
            PlayerManager.Instance.GetPlayer(GamerInput).InputMap = MenuInput;
            ControlOwner = Helper.GetNewInt();

        }
        #endregion

        #region Unbindings
        #region Combos
        private static void ComboBack(float val)
        {
            if (val == 1.0f)
            {
                Game.EventManager.AddToCombos(Buttons.Back);
               
                if (Game.IsDebug == true)
                {
                    GameObjects.DebugScreen.ToggleDisplay();
                }
            }
        }

        public static void ComboStart(float val)
        {
            if (val == 1.0f)
            {
                Game.EventManager.AddToCombos(Buttons.Start);
            }
        }

        private static void ComboLBumper(float val)
        {
            if (val == 1.0f)
            {
                Game.EventManager.AddToCombos(Buttons.LeftShoulder);
            }
        }

        private static void ComboRBumper(float val)
        {
            if (val == 1.0f)
            {
                Game.EventManager.AddToCombos(Buttons.RightShoulder);
            }
        }

        private static void ComboLTrigger(float val)
        {
            if (val == 1.0f)
            {
                Game.EventManager.AddToCombos(Buttons.LeftTrigger);
            }
        }

        private static void ComboRTrigger(float val)
        {
            if (val == 1.0f)
            {
                Game.EventManager.AddToCombos(Buttons.RightTrigger);
            }
        }

        private static void FullCombo(float val)
        {
            if (val == 1.0f)
            {
                Game.EventManager.AddToCombos(Buttons.Back);
                Game.EventManager.AddToCombos(Buttons.Start);
                Game.EventManager.AddToCombos(Buttons.LeftShoulder);
                Game.EventManager.AddToCombos(Buttons.RightShoulder);
            }
        }
        #endregion

        /// <summary>
        /// This removes ALL necessary bindings associated with the current primary player.
        /// </summary>
        public static void UnbindAllInput()
        {
            MenuInput.UnbindAllInput(GamerInput);
            ControlOwner = Players.ScreenManager;
            MenuInput.BindAction(GamerInput, (int)Buttons.Back, new InputMap.ActionDelegate(ComboBack));
            MenuInput.BindAction(GamerInput, (int)Buttons.Start, new InputMap.ActionDelegate(ComboStart));
            MenuInput.BindAction(GamerInput, (int)Buttons.LeftShoulder, new InputMap.ActionDelegate(ComboLBumper));
            MenuInput.BindAction(GamerInput, (int)Buttons.RightShoulder, new InputMap.ActionDelegate(ComboRBumper));
            MenuInput.BindAction(GamerInput, 268435456, new InputMap.ActionDelegate(ComboLTrigger));
            MenuInput.BindAction(GamerInput, 536870912, new InputMap.ActionDelegate(ComboRTrigger));
            int key = InputManager.Instance.FindDevice(Keyboard);
            if (key >= 0)
            {
                if (Game.IsDebug == true)
                {
                    MenuInput.BindAction(key, (int)Keys.U, new InputMap.ActionDelegate(ComboBack));
                }
                MenuInput.BindAction(key, (int)Keys.Back, new InputMap.ActionDelegate(FullCombo));
            }

        }

        /// <summary>
        /// This completely removes all information associated with this input device.
        /// It also sets it GamePadNum, Keyboard, and player values all to null.
        /// </summary>
        public static void KillAllInput()
        {
            MenuInput.UnbindAllInput(GamerInput);
            ControlOwner = Players.ScreenManager;
            PlayerManager.Instance.GetPlayer(GamerInput).InputMap = null;
            GamerInput = -1;
            GamePadNum = null;
            Keyboard = null;
            Initialized = false;
        }

        #region Delay Moves
        public static int ControlOwner = Players.ScreenManager;
        /// <summary>
        /// This is a one-time checker. It is used to ensure that a move is done
        /// as immediate as possible.
        /// </summary>
        private static bool firstUpdateX = true;

        /// <summary>
        /// This is a one-time checker. It is used to ensure that a move is done
        /// as immediate as possible.
        /// </summary>
        private static bool firstUpdateY = true;

        
        private static float delay = delayMax; 
        private const float delayMin = 0.4f;
        private const float delayMax = 0.6f;
        private static float wait = 0;

        /// <summary>
        /// This is a internal method to do the actual work of the method.
        /// </summary>
        /// <param name="val">The X valuie.</param>
        /// <param name="elapsed">The elapsed game time.</param>
        /// <returns>The float value.</returns>
        public static float DelayMoveX(float val, float elapsed)
        {
            if (val < -0.1f)
                val = -val;

            wait += elapsed;
            if (firstUpdateX || wait >= delay)
            {
                if (val > 0.1f)
                {
                    wait = 0;
                    delay = delayMax - (delayMin * val);
                    firstUpdateX = false;

                    firstUpdateY = true;

                    return val;
                }
            }

                if (val <= 0.1f)
                {
                    firstUpdateX = true;
                    return 0.0f;
                }
                else
                {
                    return 0.0f;
                }
        }

        /// <summary>
        /// This is a internal method to do the actual work of the method.
        /// </summary>
        /// <param name="val">The Y value.</param>
        /// <param name="elapsed">The elapsed game time.</param>
        /// <returns>The float value.</returns>
        public static float DelayMoveY(float val, float elapsed)
        {
            if (val < -0.1f)
                val = -val;

            wait += elapsed;
            if (firstUpdateY || wait >= delay)
            {
                if (val > 0.1f)
                {
                    wait = 0;
                    delay = delayMax - (delayMin * val);
                    firstUpdateX = true;
                    firstUpdateY = false;
                    return val;
                }
            }

            if (val <= 0.1f)
            {
                firstUpdateY = true;
                return 0.0f;
            }
            else
            {
                return 0.0f;
            }
        }
        #endregion

        #endregion
    }
}
