/*
 * Builds and draws the save-slot headers for a saved-game list. A header is made either from a
 * game state, taking its file name, profile and formatted play time, or as a blank placeholder for
 * an empty slot. SavedGameList holds ten headers and draws a window of up to five of them into
 * shared slot rectangles, with the selected one drawn at full strength. Every text build goes
 * through the one static FileHandler buffer, so each use clears it first and reads it back before
 * the next use.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using GarageGames.Torque.Sim;
using BreakLimit.Gameplay.Components;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Classes
{
    #region SaveGameHeader
    public class SaveGameHeader
    {
        public string FileName { get; set; }
        public string ProfileName { get; set; }
        public string Time { get; set; }

        public SaveGameHeader()
        {
        }

        /// <summary>
        /// Shared scratch buffer for the constructor, Blank and every Draw call. Each of them
        /// clears it before appending, so a string must be read out before any other of these
        /// methods runs.
        /// </summary>
        public static NTStringBuilder FileHandler = new NTStringBuilder(50);
        public SaveGameHeader(CompleteGameState gameState, int Entry)
        {
            // The file name is the profile name, then the entry number, then ".xml", so profile
            // Ace with entry 2 gives Ace2.xml.
            TimeState ts = new TimeState(gameState.Played);
            FileHandler.Clear();
            FileHandler.Append(gameState.ProfileName);
            FileHandler.AppendNumber(Entry);
            FileHandler.Append(".xml");
            FileName = FileHandler.StringBuilder.ToString();
            FileHandler.Clear();
            FileHandler.Append(gameState.ProfileName);
            ProfileName = FileHandler.ToString();
            FileHandler.Clear();
            // Each field is zero-padded to two digits, so 5 hours, 3 minutes and 7 seconds become
            // 05:03:07.
            if (ts.Hours < 10)
                FileHandler.Append("0");
            FileHandler.AppendNumber(ts.Hours);
            FileHandler.Append(":");
            if (ts.Mins < 10)
                FileHandler.Append("0");
            FileHandler.AppendNumber(ts.Mins);
            FileHandler.Append(":");
            if (ts.Seconds < 10)
                FileHandler.Append("0");
            FileHandler.AppendNumber(ts.Seconds);
            Time = FileHandler.StringBuilder.ToString();

        }

        /// <summary>
        /// Returns a save game header that indicates an empty save point. Used to assist the
        /// SavedGameList .
        /// </summary>
        /// <param name="Entry"></param>
        /// <returns></returns>
        public static SaveGameHeader Blank(int Entry)
        {
            SaveGameHeader blank = new SaveGameHeader();
            FileHandler.Clear();
            FileHandler.Append("Empty");
            FileHandler.AppendNumber(Entry);
            FileHandler.Append(".xml");
            blank.FileName = FileHandler.StringBuilder.ToString();
            blank.ProfileName = "Empty";
            // The extra Scrap line makes an empty slot draw an additional text line under the
            // time.
            blank.Time = "00:00:00\n    Scrap: 0";
            return blank;
        }

        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sb,
            int entry,
            Microsoft.Xna.Framework.Rectangle rect,
            BreakLimit.Interface.Templates.GameScreen screen, float max_alpha)
        {
            
            // The backing rectangle's alpha scales with the screen fade. At full TransitionAlpha
            // (255) with max_alpha 0.5 it is 0.25.
            Game.ScreenManager.DrawRectangle(rect, new Microsoft.Xna.Framework.Graphics.Color(Microsoft.Xna.Framework.Graphics.Color.Black, (screen.TransitionAlpha / 255f) * 0.5f * max_alpha));
            FileHandler.Clear();
            // Slots are shown one-based, so entry 0 is labelled 1. The origin of half the measured
            // height centres the text vertically in rect.
            FileHandler.AppendNumber(entry + 1);
            Interface.Text.TextHelper.DrawText(sb, Fonts.HeaderFont, FileHandler.String,
                new Microsoft.Xna.Framework.Graphics.Color(Microsoft.Xna.Framework.Graphics.Color.Black, (screen.TransitionAlpha / 255f) * 0.25f*max_alpha),
                new Microsoft.Xna.Framework.Graphics.Color(Microsoft.Xna.Framework.Graphics.Color.White, (screen.TransitionAlpha / 255f) * 0.5f*max_alpha), 1f, 0f,
                new Microsoft.Xna.Framework.Vector2(rect.X +40, rect.Y + rect.Height / 2f), new Microsoft.Xna.Framework.Vector2(0, Fonts.HeaderFont.MeasureString(FileHandler.String).Y / 2f));
            FileHandler.Clear();
            FileHandler.Append(ProfileName);
            FileHandler.Append("\n  Time: ");
            FileHandler.Append(Time);
            Interface.Text.TextHelper.DrawText(sb, Fonts.TextFont, FileHandler.String,
                new Microsoft.Xna.Framework.Graphics.Color(Microsoft.Xna.Framework.Graphics.Color.Black, (screen.TransitionAlpha / 255f) * 0.5f*max_alpha),
                new Microsoft.Xna.Framework.Graphics.Color(Microsoft.Xna.Framework.Graphics.Color.White, (screen.TransitionAlpha / 255f) *  max_alpha), 1f, 0f,
                new Microsoft.Xna.Framework.Vector2(rect.X + 100, rect.Y + rect.Height / 2f), new Microsoft.Xna.Framework.Vector2(0, Fonts.TextFont.MeasureString(FileHandler.String).Y / 2f));
           
        }
    }
    #endregion

    #region SavedGameList
    public class SavedGameList
    {
        /// <summary>
        /// Static, so all lists share these five rectangles. SetDraw must have filled them before
        /// Draw uses them.
        /// </summary>
        [XmlIgnore]
        static Microsoft.Xna.Framework.Rectangle[] slots = new Microsoft.Xna.Framework.Rectangle[5];

        public int DrawMin;
        /// <summary>
        /// Draw shows Saves[DrawMin] to Saves[DrawMax - 1] in slots 0 upward. The gap between them
        /// must stay at most 5 and DrawMax at most 10.
        /// </summary>
        public int DrawMax = 5;

        public int SelectedSave;

        /// <summary>
        /// New fills all ten entries with Blank headers.
        /// </summary>
        public SaveGameHeader[] Saves = new SaveGameHeader[10];

        public SavedGameList() { }

        public static SavedGameList New()
        {
            SavedGameList list = new SavedGameList();
            for (int i = 0; i < 10; i++)
            {
                list.Saves[i] = SaveGameHeader.Blank(i);
            }

            list.SelectedSave = 0;
            list.DrawMin = 0;
            list.DrawMax = 5;

            list.SetDraw();
            return list;
        }
        public void SetDraw()
        {
            // SD mode uses 110-pixel rows, so the fifth slot starts at y 540. Other modes use
            // 100-pixel rows, so it starts at 500.
            if (Game.DisplayMode == Game.ViewMode.SD)
            {
                for (int k = 0; k < 5; k++)
                {
                    slots[k] = new Microsoft.Xna.Framework.Rectangle(150, 100 + (k * 110), 400, 110);
                }
            }
            else
            {
                for (int k = 0; k < 5; k++)
                {
                    slots[k] = new Microsoft.Xna.Framework.Rectangle(150, 100 + (k * 100), 400, 100);
                }
            }
        }


        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sb, BreakLimit.Interface.Templates.GameScreen screen)
        {
            int j = 0;
            float alpha = 0.5f;
            for (int i = DrawMin; i < DrawMax; i++)
            {
                if (i == this.SelectedSave)
                    alpha = 1f;
                else
                    alpha = 0.5f;

                // j counts from zero separately from i, so the first visible save always lands in
                // the top slot.
                Saves[i].Draw(sb, i, slots[j], screen, alpha);
                j++;
            }
        }
    }
    #endregion

}
