/*
 * Holds a single process-wide screen state in a public static property that any code can read or
 * set; the nested enum lists the screens and menus that state can name.
 */
namespace BreakLimit.Gameplay.Classes
{
    public static class GameState
    {
        public static State CurrentState { get; set; }
        public enum State
        {
            Logo,
            StartScreen,
            MainMenu,
            // Primary Menu
            NewGame,
            ContinueGame,
            OptionsMenu,
            // Options Menu
            ScreenSetup,
            Overworld,
            // Game Screens
            GameMenu,
            // Game Screens
            Battle,
            EventScene,
            ExitGameScreen,
            BuyGameScreen,
        }
    }
}
