/*
 * Drives the whole program through GameFixture.Play and checks what it printed, the save files
 * under the temporary HOME, the screen stack and static game state. Many tests call Play twice.
 * The first run goes through FirstMenu and so writes the saves; the second starts from Boot alone,
 * so it loads those saves instead of asking again. Play resets the statics before each run, so
 * GameObjects, Game.LocalScores and Screens read after a run come from the last run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Globals;
using BreakLimit.Interface.Screens;
using BreakLimit.Interface.Templates;
using DalriNo;
using Xunit;

namespace BreakLimit.Tests
{
	// The program's jobs, each run from Game.Main on the lines a player types, as README shows.
	[Collection("Game")]
	public class JobTests : GameFixture
	{
		[Fact]
		public void Boot_ShowsBothLogosThenPressStartWithTheMainTheme()
		{
			// The ordering check needs both logos and then Press Start in that order. A text that
			// is missing gives -1 and fails one of the comparisons. Passing the output as the
			// message shows the whole console text on failure.
			string output = Play(Boot);

			int first = output.IndexOf("textures/DRARIROLogo");
			int second = output.IndexOf("textures/HDLogoFull");
			int start = output.IndexOf("Press Start");
			Assert.True(first >= 0 && first < second && second < start, output);
			Assert.Contains("sound: main_theme", output);
			Assert.Equal("Camera2", BreakLimit.Game.SceneCamera.Name);
			Assert.IsType<MainMenuScreen>(Screens.Single());
			Assert.Equal(GameState.State.StartScreen, GameState.CurrentState);
		}

		[Fact]
		public void FirstRun_OffersDefaultsAndSaves_NextRunLoads()
		{
			// A in the first-run pop-up picks Use Defaults, after which all four saves must exist.
			string first = Play(FirstMenu);

			Assert.Contains("Before you begin", first);
			Assert.Contains("Use Defaults | Setup Options", first);
			foreach (string file in new[] { "options.xml", "games.xml", "highscores.xml", "localhighscores.xml" })
				Assert.True(File.Exists(SaveFile(file)), file);
			Assert.Equal(GameState.State.MainMenu, GameState.CurrentState);

			// Only the local scores are removed. The second run must still skip the first-run
			// pop-up and end with LocalScores set.
			File.Delete(SaveFile("localhighscores.xml"));
			string next = Play(Boot, new[] { "Start", "wait 1" });

			Assert.DoesNotContain("Before you begin", next);
			Assert.NotNull(GameObjects.CurrentGame);
			Assert.NotNull(BreakLimit.Game.LocalScores);
			Assert.IsType<MainMenuScreen>(Screens.Single());
		}

		[Fact]
		public void FirstRun_SetupOptions_OpensTheOptions_BDropsTheChangesAndSaves()
		{
			// Start, then DPadDown and A, picks Setup Options. Inside it, DPadDown, A, two
			// DPadLeft and A edit a value, and B leaves. The saved MusicVolume of 5 is what the
			// test expects once B has dropped that edit.
			string output = Play(Boot, new[] { "Start", "wait 1", "DPadDown", "A", "wait 1", "DPadDown", "A", "DPadLeft", "DPadLeft", "A", "B", "wait 1" });

			Assert.Contains("Set Options", output);
			Assert.IsType<MainMenuScreen>(Screens.Single());
			Assert.Contains("<Version>2</Version>", File.ReadAllText(SaveFile("options.xml")));
			Assert.Contains("<MusicVolume>5</MusicVolume>", File.ReadAllText(SaveFile("options.xml")));
			Assert.Equal(5, GameObjects.GameOptions.MusicVolume);
			Assert.True(File.Exists(SaveFile("games.xml")));
		}

		[Fact]
		public void SavedOptionsOfAnOlderVersion_AskAgain_KeepingTheScores()
		{
			Play(FirstMenu);
			// One entry, Kept, goes into board 0 and is written over localhighscores.xml with
			// save. This lets the later containsEntryForGamertag check show that out-of-date
			// options did not wipe the scores.
			TopScoreListContainer scores = new TopScoreListContainer(12, 10);
			scores.addEntry(0, new TopScoreEntry("Kept", 5, "00:01:000"), null);
			using (BinaryWriter saved = new BinaryWriter(File.Create(SaveFile("localhighscores.xml"))))
				scores.save(saved);
			// Lowering Version from 2 to 1 in both XML saves makes them out of date. After the
			// rerun, games.xml must be back at 2.
			foreach (string file in new[] { "options.xml", "games.xml" })
				File.WriteAllText(SaveFile(file), File.ReadAllText(SaveFile(file)).Replace("<Version>2</Version>", "<Version>1</Version>"));

			string output = Play(Boot, new[] { "Start", "wait 1", "A", "wait 1" });

			Assert.Contains("options definition is out of date", output);
			Assert.Contains("<Version>2</Version>", File.ReadAllText(SaveFile("games.xml")));
			Assert.True(BreakLimit.Game.LocalScores.containsEntryForGamertag(0, "Kept"));
			Assert.IsType<MainMenuScreen>(Screens.Single());
		}

		[Fact]
		public void MainMenu_IsTheTrialOne_PurchaseIsRefused_LeaveSavesAndEnds()
		{
			Play(FirstMenu);
			// The write time taken before the second run lets the test show that Leave writes
			// options.xml again.
			DateTime saved = File.GetLastWriteTimeUtc(SaveFile("options.xml"));

			// Three DPadDown from Blast Off! reach Purchase, and A dismisses the refusal. B then
			// opens Leaving Already?, where DPadDown moves from Stay to Leave.
			string output = Play(Boot, new[] { "Start", "wait 1", "DPadDown", "DPadDown", "DPadDown", "A", "wait 1", "A", "wait 1" },
				new[] { "B", "wait 1", "DPadDown", "A", "wait 30" });

			Assert.Contains("textures/menu/menuArrow | Blast Off! | Scoreboard | Options | Purchase | Credits | Exit", output);
			Assert.Contains("Options | textures/menu/menuArrow | Purchase", output);
			Assert.Contains("This account can't make purchases. | textures/menu/menuArrow | Whoops!", output);
			Assert.Contains("sound: menu_error", output);
			Assert.Contains("Leaving Already? | textures/menu/menuArrow | Stay | Leave | Purchase", output);
			Assert.True(File.GetLastWriteTimeUtc(SaveFile("options.xml")) > saved);
			// Leave ends the program, so the final wait 30 is never read and is still left in the
			// input.
			Assert.Contains("wait 30", input.ReadToEnd());
		}

		[Fact]
		public void Options_ChangedValuesAreSavedOnExit_AndLoadedNextRun()
		{
			// Options is two DPadDown below Blast Off!. Each later block is one edit, and the last
			// one leaves the options screen.
			Play(FirstMenu, new[] { "DPadDown", "DPadDown", "A", "wait 1" },
				new[] { "A", "DPadRight", "DPadRight", "X", "DPadRight", "A" },
				new[] { "DPadDown", "A", "DPadLeft", "DPadLeft", "A" },
				new[] { "DPadDown", "DPadDown", "A", "DPadRight", "A" },
				new[] { "DPadDown", "A", "DPadLeft", "A", "DPadDown", "A", "wait 1" });

			string saved = File.ReadAllText(SaveFile("options.xml"));
			Assert.Contains("<MusicVolume>3</MusicVolume>", saved);
			Assert.Contains("<Vibration>false</Vibration>", saved);
			Assert.Contains("<HidePoints>true</HidePoints>", saved);
			// The X and Width elements are the fields of the ViewShift Rectangle. The second run
			// reads Width back as 1090.
			Assert.Contains("<X>97</X>", saved);
			Assert.Contains("<Width>1090</Width>", saved);
			Assert.IsType<MainMenuScreen>(Screens.Single());

			Play(Boot, new[] { "Start", "wait 1" });

			Assert.Equal(3, GameObjects.GameOptions.MusicVolume);
			Assert.False(GameObjects.GameOptions.Vibration);
			Assert.True(GameObjects.GameOptions.HidePoints);
			Assert.Equal(1090, GameObjects.GameOptions.ViewShift.Width);
		}

		[Fact]
		public void Credits_ScrollFasterAndSlower_BGoesBack()
		{
			// scrollRate is private, so it is read by reflection from the CreditsScreen left on
			// the stack after each run.
			FieldInfo rate = typeof(CreditsScreen).GetField("scrollRate", BindingFlags.Instance | BindingFlags.NonPublic);
			Play(FirstMenu, new[] { "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A", "wait 1", "DPadDown", "DPadDown", "wait 1" });
			CreditsScreen credits = Screens.OfType<CreditsScreen>().Single();
			float faster = (float)rate.GetValue(credits);

			Play(Boot, new[] { "Start", "wait 1", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A", "wait 1", "DPadUp", "wait 1" });
			float slower = (float)rate.GetValue(Screens.OfType<CreditsScreen>().Single());
			Play(Boot, new[] { "Start", "wait 1", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A", "wait 1", "B", "wait 1" });

			// 0.5 separates the two runs: two DPadDown must raise scrollRate above it, and DPadUp
			// must drop it below.
			Assert.True(faster > 0.5f);
			Assert.True(slower < 0.5f);
			Assert.IsType<MainMenuScreen>(Screens.Single());
		}

		[Fact]
		public void BlastOff_TrialSystemsAskForPurchase_AlphaCentauriLoadsItsLevel()
		{
			// Goes from Blast Off! to a star system that gives the free-lunch pop-up, dismisses
			// it, moves up to Alpha Centauri and opens the difficulty screen.
			string[] toDifficulty = { "A", "wait 1", "DPadDown", "A", "wait 1", "A", "wait 1", "DPadUp", "A", "wait 1", "X", "wait 0.5" };

			string shown = Play(FirstMenu, toDifficulty, new[] { "A", "wait 1" });

			Assert.Contains("Alas, there is no such thing as a free lunch!", shown);
			Assert.Contains("Hide Tutorial | textures/menu/menuArrow | Easy Sauce!", shown);
			// The test does not fix which tip is shown. It finds whichever entry of Tables.tips
			// appears and expects it directly before the loading text.
			Assert.Contains(Tables.tips.First(tip => shown.Contains(tip)) + " | Loading Alpha Centauri", shown);
			Assert.True(GameObjects.DoTutorial);
			// A on the difficulty screen with no move keeps the default selection: system 0 at
			// Novice.
			Assert.Equal(0, GameObjects.CurrentGame.System);
			Assert.Equal(DifficultyState.Difficulty.Novice, GameObjects.CurrentGame.Difficulty.DifficultySetting);
			Assert.Contains(Screens, s => s is LoadingScreen);
		}
	}
}
