/*
 * Round-trips the game's saved data through its file manager. Options, the current game with its
 * rank and difficulty, and the online and local score lists are set, saved to four files, cleared,
 * then loaded back and compared field by field.
 */
using System;
using System.IO;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Gameplay.Storage;
using BreakLimit.Globals;
using DalriNo;
using Microsoft.Xna.Framework;
using Xunit;

namespace BreakLimit.Tests
{
	/// <summary>
	/// Tests in the "Game" collection are run one after another by xUnit. That matters here,
	/// because the test reads and replaces static game state such as GameObjects and
	/// BreakLimit.Game.Scores.
	/// </summary>
	[Collection("Game")]
	public class SaveTests : GameFixture
	{
		readonly FileManager storage;

		// The game makes its save device and file manager as it starts; the device then lives in ~/SavedGames.
		public SaveTests()
		{
			new BreakLimit.Game().GraphicsDeviceManager.ApplyChanges();
			storage = BreakLimit.Game.ScreenManager.Storage;
		}

		/// <summary>
		/// Saving needs a device, so the prompt is followed by one device update with all-zero
		/// times; the test drives the device by hand rather than through a game loop.
		/// </summary>
		void SelectDevice()
		{
			storage.DevicePrompt();
			storage.device.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero));
		}

		[Fact]
		public void SaveThenLoad_BringsBackOptionsGameAndScores()
		{
			SelectDevice();
			GameObjects.GameOptions = new OptionValues { MusicVolume = 3, SoundVolume = 7, Version = 2, ViewShift = new Rectangle(64, 36, 1152, 888) };
			GameObjects.CurrentGame = new CompleteGameState { ProfileName = "Saver", Played = TimeSpan.FromMinutes(3), Options = GameObjects.GameOptions, Difficulty = new DifficultyState { DifficultySetting = DifficultyState.Difficulty.Adept, MaxBeaten = DifficultyState.Difficulty.Expert } };
			GameObjects.CurrentGame.Rank = RankState.New();
			GameObjects.CurrentGame.Rank.GetRank("Saver").ShownBL = true;
			GameObjects.CurrentGame.Rank.UpdateRank("Saver", 123456);
			BreakLimit.Game.Scores = new TopScoreListContainer(12, 100);
			BreakLimit.Game.Scores.addEntry(5, new TopScoreEntry("Saver", 1234, "01:02:003"), null);
			BreakLimit.Game.LocalScores = new TopScoreListContainer(12, 10);
			BreakLimit.Game.LocalScores.addEntry(2, new TopScoreEntry("Local", 99, "00:10:000"), null);

			// Save reports success, and each of the four files must then exist.
			Assert.True(storage.Save());
			foreach (string file in new[] { "options.xml", "games.xml", "highscores.xml", "localhighscores.xml" })
				Assert.True(File.Exists(SaveFile(file)), file);
			// Clearing the globals makes the later asserts prove the values came from disk, not
			// from objects left in memory.
			GameObjects.GameOptions = null;
			GameObjects.CurrentGame = null;
			BreakLimit.Game.Scores = null;
			BreakLimit.Game.LocalScores = null;

			// Load restores the options alone; LoadGame is a separate step that rebuilds the
			// current game.
			Assert.True(storage.Load());
			Assert.Equal(3, GameObjects.GameOptions.MusicVolume);
			Assert.True(storage.LoadGame());
			Assert.Equal("Saver", GameObjects.CurrentGame.ProfileName);
			Assert.Equal(DifficultyState.Difficulty.Expert, GameObjects.CurrentGame.Difficulty.MaxBeaten);
			// Played was three minutes when saved, yet the test expects zero after loading, so
			// play time does not survive this round trip.
			Assert.Equal(TimeSpan.Zero, GameObjects.CurrentGame.Played);
			Assert.Equal(123456, GameObjects.CurrentGame.Rank.GetRank("Saver").TotalScore);
			Assert.True(GameObjects.CurrentGame.Rank.GetRank("Saver").ShownBL);
			// After loading, the game's options and the global options are one object, so a change
			// made through either is seen by both.
			Assert.Same(GameObjects.CurrentGame.Options, GameObjects.GameOptions);
			Assert.Equal(7, GameObjects.GameOptions.SoundVolume);
			Assert.True(BreakLimit.Game.Scores.containsEntryForGamertag(5, "Saver"));
			Assert.True(BreakLimit.Game.LocalScores.containsEntryForGamertag(2, "Local"));
		}
	}
}
