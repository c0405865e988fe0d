using System;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Classes
{
    public class OptionValues
    {
        public Rectangle ViewShift { get; set; }

        //options that should saved
        public Int32 MusicVolume { get; set; }
        public Int32 SoundVolume { get; set; }
        public Boolean Vibration { get; set; }
        public Boolean HidePoints { get; set; }
        public Int32 Version { get; set; }

        /// <summary>
        /// Sets the values for dafault, this is only called when the save file doesn't exist.
        /// </summary>
        public void SetDefaults()
        {
            this.ViewShift = new Rectangle(0, 0, Helper.ScreenWidth, Helper.ScreenHeight);
            MusicVolume = 5;
            SoundVolume = 6;
            Vibration = true;
            HidePoints = false;
        }
        /// <summary>
        /// This puts the view hsift either to the insiide or out aside depending on the display mode
        /// </summary>
        public void SetStarting()
        {
            if (Game.DisplayMode == Game.ViewMode.HD)
            {
                ViewShift = new Rectangle(96, 72, Helper.ScreenWidth - (96 * 2), Helper.ScreenHeight - (72 * 2));
            }
            else
            {
                ViewShift = new Rectangle(64, 36, Helper.ScreenWidth - (64 * 2), Helper.ScreenHeight - (36 * 2));
            }
        }
        /// <summary>
        /// This makes sure that the current aspect ratio is correct, this should only be needed when loading the save file.
        /// </summary>
        public void CheckAspect()
        {
            if (ViewShift.Height > Helper.ScreenHeight || ViewShift.Height < Helper.ScreenHeight - (72 * 2))
            {
                if (Game.DisplayMode == Game.ViewMode.HD)
                {
                    ViewShift = new Rectangle(96, 72, Helper.ScreenWidth - (96 * 2), Helper.ScreenHeight - (72 * 2));
                }
                else
                {
                    ViewShift = new Rectangle(64, 36, Helper.ScreenWidth - (64 * 2), Helper.ScreenHeight - (36 * 2));
                }
            }
        }
    }
}
