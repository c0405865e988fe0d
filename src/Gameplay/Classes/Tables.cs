using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BreakLimit.Gameplay.Classes
{
    /// <summary>
    /// The game's fixed data: the textures, sprite sheets and effect shared by many screens, the
    /// loading tips, scoreboard names, ranks, star ratings and tile sound cues.
    /// </summary>
    public static class Tables
    {
        /// <summary>
        /// [1] the loading spinner, [2] the controls picture, [3] the pickups picture; [0] is unused.
        /// </summary>
        public static Texture2D[] loadingTextures = new Texture2D[4];

        /// <summary>
        /// [0] the screen-move overlay, [1] the screen-scale overlay, [2] the hit flash.
        /// </summary>
        public static Texture2D[] adjustTextures = new Texture2D[3];

        /// <summary>
        /// Frame 1 the shield, frame 2 the star.
        /// </summary>
        public static SpriteSheet icons;

        /// <summary>
        /// Frames 0, 1 and 2: the left end, the middle and the right end of a bar.
        /// </summary>
        public static SpriteSheet bars;

        /// <summary>
        /// One frame per weapon icon.
        /// </summary>
        public static SpriteSheet weapons;

        public static Effect radialBlur;

        public static string[] tips = new string[]
        {
            "Hold the Left Trigger to perform a Break Limit while your Break Meter is not empty.",
            "A Break Limit shields your hull, so you can smash through anything and everything!",
            "Pick up Power Orbs to keep your Break Meter filled.",
            "Fire straight with the Right Trigger or the A Button.",
            "Aim your weapon in an arc and fire with the Right Thumbstick.",
            "Your ship never runs out of ammo.",
            "Snag the tokens spread around the system for more points.",
            "The faster you go, the more points you get.",
            "Press Start to pause and see how to play and all the pickups.",
            "Keyboard: move with W, A, S and D and aim with the arrow keys.",
            "Keyboard: fire with X or Z, Break Limit with Space, pause with C.",
            "Your Break Meter is in the upper left corner of your HUD.",
            "Adjust Screen in Options fits the screen to your TV or Monitor."
        };

        /// <summary>
        /// Indexed by difficulty + 4 * star system.
        /// </summary>
        public static string[] scoreboards = new string[]
        {
            "Alpha Centauri Novice", "Alpha Centauri Adept", "Alpha Centauri Expert", "Alpha Centauri Master",
            "Delta Orionis Novice", "Delta Orionis Adept", "Delta Orionis Expert", "Delta Orionis Master",
            "Triton Omega Novice", "Triton Omega Adept", "Triton Omega Expert", "Triton Omega Master"
        };

        /// <summary>
        /// A total score above rankScores[i] reaches rank i. The last entry is the cap on a total,
        /// so it is never passed.
        /// </summary>
        public static long[] rankScores = new long[]
        {
            0, 10000, 50000, 100000, 500000, 1000000, 5000000, 10000000, 50000000, 100000000,
            1000000000, 1000000000000, 1000000000000000
        };

        public static string[] rankText;
        public static string[] rankDescription;

        /// <summary>
        /// Cue names, indexed by TileProfile.SoundString.
        /// </summary>
        public static string[] soundEffects = new string[] { "big_break", "explosion_big", "pickup", "wasp_death" };

        static Color gold = new Color(0.874f, 0.741f, 0.121f);
        static Color dark = new Color(0.400f, 0.349f, 0.121f);

        /// <summary>
        /// The ratings a final score can reach, from no stars up to five.
        /// </summary>
        static StarScore[] starScores = new StarScore[]
        {
            new StarScore(0, "No Stars", gold, dark, 0),
            new StarScore(10000, "1 Star", gold, dark, 1),
            new StarScore(50000, "2 Stars", gold, dark, 2),
            new StarScore(100000, "3 Stars", gold, dark, 3),
            new StarScore(500000, "4 Stars", gold, dark, 4),
            new StarScore(1000000, "5 Stars", gold, dark, 5)
        };

        public static void Initialize(ContentManager content)
        {
            loadingTextures[1] = content.Load<Texture2D>("textures/loading/spinner");
            loadingTextures[2] = content.Load<Texture2D>("textures/loading/controls");
            loadingTextures[3] = content.Load<Texture2D>("textures/loading/pickups");

            adjustTextures[0] = content.Load<Texture2D>("textures/hud/screenMove");
            adjustTextures[1] = content.Load<Texture2D>("textures/hud/screenScale");
            adjustTextures[2] = content.Load<Texture2D>("textures/hud/hitFlash");

            Texture2D texture = content.Load<Texture2D>("textures/hud/icons");
            icons = new SpriteSheet(texture, new Rectangle(0, 0, texture.Width, texture.Height), new Vector2(24, 24), 0, 0);
            texture = content.Load<Texture2D>("textures/hud/bars");
            bars = new SpriteSheet(texture, new Rectangle(0, 0, texture.Width, texture.Height), new Vector2(8, 8), 0, 0);
            texture = content.Load<Texture2D>("textures/hud/weapons");
            weapons = new SpriteSheet(texture, new Rectangle(0, 0, texture.Width, texture.Height), new Vector2(32, 32), 0, 0);

            radialBlur = content.Load<Effect>("effects/radialBlur");

            // Rank i covers the totals up to the next threshold.
            NTStringBuilder text = new NTStringBuilder(64);
            rankText = new string[rankScores.Length - 1];
            rankDescription = new string[rankScores.Length - 1];
            for (int i = 0; i < rankText.Length; i++)
            {
                rankText[i] = "Breaker Rank " + (i + 1);
                text.Clear();
                text.Append("Total Ranked Score up to ");
                text.AppendNumber(rankScores[i + 1], true);
                text.Append(".");
                rankDescription[i] = text.String;
            }
        }

        /// <summary>
        /// The best rating whose required score the final score reaches.
        /// </summary>
        public static StarScore RateScore(long score)
        {
            int i = starScores.Length - 1;
            while (i > 0 && starScores[i].ReqScore > score)
            {
                i--;
            }
            return starScores[i];
        }
    }
}
