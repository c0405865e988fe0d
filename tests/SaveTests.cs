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

		void SelectDevice()
		{
			storage.DevicePrompt();
			Assert.False(storage.device.HasValidStorageDevice);
			storage.device.Update(new GameTime());
			Assert.True(storage.device.HasValidStorageDevice);
		}

		[Fact]
		public void MissingOptionsFile_TakesTheLoadFailedPath()
		{
			bool failed = false, succeeded = false;
			storage.OnLoadFailed += (s, e) => { failed = true; };
			storage.OnLoadSucceeded += (s, e) => { succeeded = true; };

			SelectDevice();

			Assert.True(failed);
			Assert.False(succeeded);
		}

		[Fact]
		public void SaveThenLoad_BringsBackOptionsGameAndScores()
		{
			SelectDevice();
			GameObjects.GameOptions = new OptionValues { MusicVolume = 3, SoundVolume = 7, Version = 2, ViewShift = new Rectangle(64, 36, 1152, 888) };
			GameObjects.CurrentGame = new CompleteGameState { ProfileName = "Saver", Options = GameObjects.GameOptions, Difficulty = new DifficultyState { DifficultySetting = DifficultyState.Difficulty.Adept, MaxBeaten = DifficultyState.Difficulty.Expert } };
			BreakLimit.Game.Scores = new TopScoreListContainer(12, 100);
			BreakLimit.Game.Scores.addEntry(5, new TopScoreEntry("Saver", 1234, "01:02:003"), null);
			BreakLimit.Game.LocalScores = new TopScoreListContainer(12, 10);
			BreakLimit.Game.LocalScores.addEntry(2, new TopScoreEntry("Local", 99, "00:10:000"), null);

			Assert.True(storage.Save());
			foreach (string file in new[] { "options.xml", "games.xml", "highscores.xml", "localhighscores.xml" })
				Assert.True(File.Exists(Path.Combine(home, "SavedGames", "Break Limit", file)), file);
			GameObjects.GameOptions = null;
			GameObjects.CurrentGame = null;
			BreakLimit.Game.Scores = null;
			BreakLimit.Game.LocalScores = null;

			Assert.True(storage.Load());
			Assert.Equal(3, GameObjects.GameOptions.MusicVolume);
			Assert.True(storage.LoadGame());
			Assert.Equal("Saver", GameObjects.CurrentGame.ProfileName);
			Assert.Equal(DifficultyState.Difficulty.Expert, GameObjects.CurrentGame.Difficulty.MaxBeaten);
			Assert.Equal(7, GameObjects.GameOptions.SoundVolume);
			Assert.True(BreakLimit.Game.Scores.containsEntryForGamertag(5, "Saver"));
			Assert.True(BreakLimit.Game.LocalScores.containsEntryForGamertag(2, "Local"));
		}
	}
}
