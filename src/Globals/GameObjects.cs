/*
 * Holds global game state in static members: pause and battle-type settings, the option values,
 * the current GUI screen and game state, warp and tutorial flags, audio categories and a debug
 * screen. Setup resets some of these fields, and the garbage monitor is created when the type
 * initializes.
 */
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.XNA;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using GarageGames.Torque.Materials;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using GarageGames.Torque.GUI;
using BreakLimit.Gameplay.Classes;
using Microsoft.Xna.Framework.Audio;
using BreakLimit.Interface.Screens;
using System.Xml.Serialization;
using BreakLimit.Interface.Templates;
using EasyStorage;
using BreakLimit.Gameplay.Components;

namespace BreakLimit.Globals
{
    public static class GameObjects
    {
        public static bool Paused
        {
            get;
            set;
        }
        public static string BattleType
        {
            get;
            set;
        }
        public static OptionValues GameOptions;
        public static GameGUIScreen GUIScreen;
        public static CompleteGameState CurrentGame;
        public static bool DoWarp
        {
            get;
            set;
        }
        public static bool DoTutorial
        {
            get;
            set;
        }
        public static bool ColorOverride;
        public static bool SaveEnabled;
        public static AudioCategory SFX;
        public static AudioCategory Music;
        public static DebugScreen DebugScreen;

        /// <summary>
        /// Sets only the color override, warp, pause and battle-type fields and creates fresh
        /// default options. SaveEnabled, DoTutorial, the audio categories and the screen references
        /// keep whatever values they held. GameOptions is null until this runs.
        /// </summary>
        public static void Setup()
        {
            ColorOverride = false;
            DoWarp = true;
            Paused = false;
            // The string "None" marks that no battle type has been chosen.
            BattleType = "None";
            GameOptions = new OptionValues();
            GameOptions.SetDefaults();
        }

        public static GarbageMonitor Monitor = new GarbageMonitor();
    }
}
