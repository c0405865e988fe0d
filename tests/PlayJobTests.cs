/*
 * Plays real levels and the title scene, with the game's objects captured from Scenes so tests can
 * act on them mid-run. Steps go into the steps dictionary before Play, since StepReader looks each
 * line up as the program reads it. ToLevel registers the level step. Other steps fire collisions,
 * damage or snapshots at a chosen line. Assertions then read the printed text, those captured
 * objects and the statics left by the run.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Gameplay.Components;
using BreakLimit.Globals;
using BreakLimit.Interface.Screens;
using BreakLimit.Interface.Templates;
using DalriNo;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using Xunit;

namespace BreakLimit.Tests
{
	// The jobs in play and on the title scene, with the scenes' objects in place (Scenes).
	[Collection("Game")]
	public class PlayJobTests : GameFixture
	{
		/// <summary>
		/// Set only by the level step, so it stays null until a run reads that line.
		/// </summary>
		Scenes level;

		// Blast Off!, Alpha Centauri, then the difficulty's lines; the level's objects come with its load.
		string[] ToLevel(params string[] difficulty)
		{
			// The step runs after the A that starts the load and before the wait in which the
			// level loads. This puts OnNextLoad between the two.
			steps["# level"] = () => level = Scenes.OnNextLoad();
			return FirstMenu.Concat(new[] { "A", "wait 1", "A", "wait 1" }).Concat(difficulty).Concat(new[] { "A", "# level", "wait 4" }).ToArray();
		}

		// A first run's "HOLD IT!" leads to the tutorial's first choice; "No, I don't need your help!" starts play.
		static readonly string[] SkipTutorial = { "A", "wait 5", "DPadDown", "DPadDown", "A", "wait 1" };

		static float TimeScale
		{
			// 0 while the pause pop-up is up and 1 in normal play, as the tests below assert.
			get { return BreakLimit.Game.Instance.Engine.GameTimeScale; }
		}

		[Fact]
		public void Play_ShowsTheHud_AFires_AFullMeterBreaksTheLimit_ARotationSpawnsTheNextSet()
		{
			// Feeds BGResponses.Limit a collision between a fresh scene object and the ship. The
			// test expects this to fill the meter, so that LeftTrigger breaks the limit.
			steps["# orb"] = () => Scenes.Collide(BGResponses.Limit, new T2DSceneObject(), level.Ship.ship);
			steps["# rotate"] = () => Scenes.Collide(level.Rotator.Collision.OnCollision, level.Rotator, level.Ship.ship);

			// A fires. The orb fills the meter, LeftTrigger breaks the limit, and the rotator
			// collision spawns the next set.
			string output = Play(ToLevel(), SkipTutorial, new[] { "A", "wait 0.5", "# orb", "wait 0.5", "LeftTrigger", "wait 0.5", "# rotate", "wait 0.5" });

			// The HUD line holds a speed, a score of 0, a time under ten seconds, the completion
			// label and the x 1 multiplier.
			Assert.Matches(new Regex(@"Speed \d+ \| 0 \| 00:0\d:\d{3} \| % Complete \| x 1 \|"), output);
			Assert.Contains("sound: default_fire", output);
			Assert.Contains("Break | Limit!", output);
			// Searching only after Break Limit! makes bl_start count only if it plays after that
			// text.
			Assert.Contains("sound: bl_start", output.Substring(output.IndexOf("Break | Limit!")));
			// A camera turned to 90 and a registered next-set clone in the camera's scene graph
			// show that the rotate step spawned the next set.
			Assert.Equal(90, BreakLimit.Game.SceneCamera.Rotation);
			Assert.True(level.NextSetClone.IsRegistered);
			Assert.Same(BreakLimit.Game.SceneCamera.SceneGraph, level.NextSetClone.SceneGraph);
		}

		[Fact]
		public void Tutorial_ShownOnAFirstRun_SteppedThrough_StartsPlay()
		{
			// The extra difficulty lines leave the tutorial on. The next block answers HOLD IT!
			// and takes the tutorial, and the last steps through its pages to the start.
			string output = Play(ToLevel("X", "wait 0.5"), new[] { "A", "wait 5", "DPadDown", "A", "wait 8" },
				new[] { "A", "wait 6", "A", "wait 6", "A", "wait 6", "A", "wait 3", "A", "wait 1" });

			Assert.Contains("HOLD IT!", output);
			foreach (string image in new[] { "tut_01", "tut_02", "tut_03", "tut_04" })
				Assert.Contains("textures/tutorial/" + image, output);
			Assert.Contains("YEAH! LET'S DO THIS!", output);
			Assert.DoesNotContain(Screens, s => s is TutorialScreen);
			Assert.True(level.Ship.Active);
			// A time scale back at 1 and DoTutorial cleared show that the tutorial handed play
			// back.
			Assert.Equal(1, TimeScale);
			Assert.False(GameObjects.DoTutorial);
		}

		[Fact]
		public void Pause_StartFreezesThePopUp_ResumeGivesTheShipItsInputBack()
		{
			float paused = -1;
			// Captured mid-run, since the scale is back at 1 once Resume has closed the pop-up.
			steps["# paused"] = () => paused = TimeScale;

			string output = Play(ToLevel(), SkipTutorial, new[] { "Start", "wait 0.5", "# paused", "A", "wait 0.5", "A", "wait 0.5" });

			Assert.Contains("Paused | textures/menu/menuArrow | Resume | Options | Quit", output);
			Assert.Equal(0, paused);
			Assert.Equal(1, TimeScale);
			// default_fire after the last Resume means A reached the ship again.
			Assert.Contains("sound: default_fire", output.Substring(output.LastIndexOf("Resume")));
		}

		[Fact]
		public void GameOver_ShowsTheRunsScore_KeepsItInTheLocalBoard_MainMenuReturns()
		{
			// 1000 damage in one call is expected to end the run. The Game Over screen follows
			// during the wait.
			steps["# hit"] = () => level.Ship.DoDamage(1000, Vector2.Zero);

			string output = Play(ToLevel(), SkipTutorial, new[] { "# hit", "wait 6", "DPadDown", "A", "wait 5" });
			int list = 0;

			Assert.Contains("Game Over", output);
			Assert.Contains("0 - 0% Complete", output);
			Assert.True(BreakLimit.Game.LocalScores.containsEntryForGamertag(list, GameObjects.CurrentGame.ProfileName));
			// Reading the file back with a fresh container shows the entry reached disk, not only
			// memory.
			using (BinaryReader saved = new BinaryReader(File.OpenRead(SaveFile("localhighscores.xml"))))
				Assert.True(new TopScoreListContainer(saved).containsEntryForGamertag(list, GameObjects.CurrentGame.ProfileName));
			Assert.IsType<MainMenuScreen>(Screens.Single());
		}

		[Fact]
		public void Victory_PastTheLevelsEndAtAdept_RecordsAdeptBeaten_AndOnlyThenDeletesItsTemplates()
		{
			// kept records whether the first set survived a victory-tile collision with an object
			// that is not the ship.
			bool kept = false;
			steps["# bump"] = () =>
			{
				Scenes.Collide(level.VictoryTile.Collision.OnCollision, level.VictoryTile, new T2DSceneObject());
				kept = !level.FirstSet.MarkForDelete;
			};
			steps["# end"] = () =>
			{
				// Sets the ship's Y to EndPoint minus 10, which the test treats as past the
				// level's end.
				level.Ship.ship.Position = new Vector2(0, level.Ship.EndPoint - 10);
				Scenes.Collide(level.VictoryTile.Collision.OnCollision, level.VictoryTile, level.Ship.ship);
			};

			// DPadDown on the difficulty screen picks Adept, which games.xml then records as
			// MaxBeaten.
			string output = Play(ToLevel("DPadDown"), SkipTutorial, new[] { "wait 0.5", "# bump", "wait 0.5", "# end", "wait 6" });

			Assert.True(kept);
			Assert.True(level.FirstSet.MarkForDelete);
			Assert.Contains("Victory!", output);
			Assert.Contains("0 - 100% Complete", output);
			Assert.Contains("<MaxBeaten>Adept</MaxBeaten>", File.ReadAllText(SaveFile("games.xml")));
		}

		[Fact]
		public void Scoreboard_ShowsTheLocalBoards_DPadChangesBoard_BGoesBack()
		{
			steps["# title"] = () => Scenes.Title();

			// The title step runs on the second line read, before the boot lines.
			string output = Play(new[] { "wait 0.1", "# title" }, FirstMenu, new[] { "DPadDown", "A", "wait 1.5", "DPadLeft", "wait 0.5", "DPadRight", "wait 0.5", "B", "wait 1" });

			// The first board shown ends with an open place 20. DPadLeft must then show the last
			// board, scoreboards[11], and DPadRight board 0 again. The text before the left move
			// must be board 0 with Breaker Rank 1.
			int local = output.IndexOf("20 | -Open-");
			int left = output.IndexOf(Tables.scoreboards[11] + " | ", local);
			Assert.True(local > 0 && left > 0 && output.IndexOf(Tables.scoreboards[0] + " | ", left) > 0, output);
			Assert.Contains(Tables.scoreboards[0] + " | ", output.Substring(local, left - local));
			Assert.Contains("Breaker Rank 1", output.Substring(local, left - local));
			Assert.IsType<MainMenuScreen>(Screens.Single());
			Assert.Equal(1, TimeScale);
		}

		[Fact]
		public void SoftReset_InPlay_BringsBackTheLogos_ThenTheSaveLoadsWithoutItsOptions()
		{
			object[] reset = null;
			steps["# reset"] = () =>
			{
				// Snapshot at the reset: the only screen, the state, the current game, and whether
				// the player is still registered. options.xml is deleted so the following boot
				// runs without it.
				reset = new object[] { Screens.Single().GetType(), GameState.CurrentState, GameObjects.CurrentGame, level.Player.IsRegistered };
				File.Delete(SaveFile("options.xml"));
			};

			// Back, Start and both shoulders on one line form the soft-reset combo.
			Play(ToLevel(), SkipTutorial, new[] { "Back Start LeftShoulder RightShoulder", "wait 1", "# reset" }, Boot, new[] { "Start", "wait 1" });

			Assert.Equal(new object[] { typeof(LogoScreen), GameState.State.Logo, null, false }, reset);
			Assert.NotNull(GameObjects.CurrentGame);
			Assert.IsType<MainMenuScreen>(Screens.Single());
		}
	}
}
