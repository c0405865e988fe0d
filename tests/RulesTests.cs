/*
 * Checks game rules one piece at a time. WeaponRulesTests builds a Game and a gun with three
 * bullet pools directly, without Main, and reads how Weapon.Inherit scales them.
 * PlayedGameRulesTests plays to the difficulty screen, then checks that the difficulty multipliers
 * scale damage, life and cloned objects, and that the soft-reset combo is ignored before a level
 * has loaded. ScoringRulesTests and ScoreListRulesTests test score text, time text and paging
 * through a 100-place board, each on its own objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Gameplay.Components;
using BreakLimit.Globals;
using BreakLimit.Interface.Screens;
using BreakLimit.Interface.Templates;
using TorqueObjectDatabase = GarageGames.Torque.Core.TorqueObjectDatabase;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BreakLimit.Tests
{
	[Collection("Game")]
	public class WeaponRulesTests : GameFixture
	{
		readonly List<ProjectileArray> bullets;

		// The player's ship with its BulletComponent registered as a scene would: pools 0 (standard), 1 (beam), 2 (plasma).
		public WeaponRulesTests()
		{
			// Creates the Game and applies its graphics settings without running Main or any
			// screen.
			new BreakLimit.Game().GraphicsDeviceManager.ApplyChanges();
			T2DSceneObject gunObject = new T2DSceneObject();
			BulletComponent gun = new BulletComponent { TBulletTypes = new List<ProjectileArray>() };
			for (int i = 0; i < 3; i++)
				gun.TBulletTypes.Add(new ProjectileArray(new T2DSceneObject(), 0, 10, 100));
			gunObject.Components.AddComponent(gun);
			TorqueObjectDatabase.Instance.Register(gunObject);
			T2DSceneObject player = new T2DSceneObject();
			// Inherit is given no pool, so the pools it changes are reached through this player's
			// ship and its Bullets.
			player.Components.AddComponent(new ShipMovementComponent { Bullets = gun });
			BreakLimit.Game.Player = player;
			bullets = gun.BulletTypes;
		}

		[Fact]
		public void PowerUp_AddsRanks_AndRanksRaiseDamageThenSpeedFromTheBaseValues()
		{
			Weapon weapon = new Weapon("Blaster", 0.2f, 0) { Type = WeaponType.Standard };

			// Starting at rank 1 (1 + 2 = 3), rank 2 raises damage to 10.5 and rank 3 raises speed
			// to 105, both on the Standard pool.
			weapon.Inherit(new Weapon("PowerUp", 0, 5) { Rank = 2, Type = WeaponType.Beam });
			Assert.Equal(3, weapon.Rank);
			Assert.Equal("Blaster", weapon.WeaponName);
			Assert.Equal(WeaponType.Standard, weapon.Type);
			Assert.Equal(10 * 1.05f, bullets[0].Damage, 3);
			Assert.Equal(100 * 1.05f, bullets[0].Speed, 3);

			// Rank 4 raises damage again, to about 11.03, while speed stays at 105.
			weapon.Inherit(new Weapon("PowerUp", 0, 5) { Rank = 1 });
			Assert.Equal(10 * 1.05f * 1.05f, bullets[0].Damage, 3);
			Assert.Equal(100 * 1.05f, bullets[0].Speed, 3);
			// Only the pool of the weapon's own type changes: the beam pool keeps 10 although the
			// power-up was a beam.
			Assert.Equal(10, bullets[1].Damage);
		}

		[Fact]
		public void AnotherWeapon_TakesOverTypeRateAndIcon_KeepingTheRanks()
		{
			Weapon weapon = new Weapon("Blaster", 0.2f, 0) { Type = WeaponType.Standard, Rank = 2 };

			// Name, rate, icon, type and Active come from the incoming weapon, and the ranks add
			// up to 3. Pool 2, for Spread5, gets the rank-3 values from its base (10.5 and 105),
			// and pool 0 keeps 10.
			weapon.Inherit(new Weapon("Plasma", 0.5f, 3) { Type = WeaponType.Spread5, Active = false });

			Assert.Equal(new object[] { "Plasma", 0.5f, 3, WeaponType.Spread5, false, 3 },
				new object[] { weapon.WeaponName, weapon.RateOfFire, weapon.IconIndex, weapon.Type, weapon.Active, weapon.Rank });
			Assert.Equal(10 * 1.05f, bullets[2].Damage, 3);
			Assert.Equal(100 * 1.05f, bullets[2].Speed, 3);
			Assert.Equal(10, bullets[0].Damage);
		}
	}

	[Collection("Game")]
	public class PlayedGameRulesTests : GameFixture
	{
		// The main menu takes Start as select; the star-system pop-up leaves Back, Start, LB and RB to the combo.
		static readonly string[] OnLevelSelect = { "A", "wait 1", "Back", "Start", "LeftShoulder", "RightShoulder" };

		[Fact]
		public void DifficultyChosenOnItsScreen_SetsTheMultipliersThatDamageAndLifeRead()
		{
			// Blast Off! and the first system lead to the difficulty screen, where DPadDown and A
			// pick Adept.
			Play(FirstMenu, new[] { "A", "wait 1", "A", "wait 1", "DPadDown", "A" });

			Assert.Equal(DifficultyState.Difficulty.Adept, GameObjects.CurrentGame.Difficulty.DifficultySetting);
			Assert.Equal(new[] { 0.667f, 0.75f, 1f }, new[] { BGResponses.LifeMult, BGResponses.DamageMult, BGResponses.ShipMult });

			ShipMovementComponent ship = new ShipMovementComponent { Shields = 100, Thrust = 30 };
			// 40 damage at DamageMult 0.75 takes 30 from 100 shields, leaving 70.
			ship.DoDamage(40, Vector2.Zero);
			Assert.Equal(70, ship.Shields, 3);

			T2DSceneObject rock = new T2DSceneObject();
			HazardComponent hazard = new HazardComponent { Life = 300 };
			rock.Components.AddComponent(hazard);
			TorqueObjectDatabase.Instance.Register(rock);
			// Registering the rock scales its 300 life by LifeMult 0.667 to 200.1.
			Assert.Equal(200.1f, hazard.Life, 2);

			// Registered objects cloned, as a pool clones its object, keep the scaled life.
			T2DSceneObject wasp = new T2DSceneObject();
			wasp.Components.AddComponent(new WaspComponent { Life = 300 });
			TorqueObjectDatabase.Instance.Register(wasp);
			T2DSceneObject rockClone = (T2DSceneObject)rock.Clone(), waspClone = (T2DSceneObject)wasp.Clone();
			TorqueObjectDatabase.Instance.Register(rockClone);
			TorqueObjectDatabase.Instance.Register(waspClone);
			// A clone registered with 200.1 must keep it; scaling again would give about 133.47.
			Assert.Equal(200.1f, rockClone.Components.FindComponent<HazardComponent>().Life, 2);
			Assert.Equal(200.1f, waspClone.Components.FindComponent<WaspComponent>().Life, 2);
		}

		[Fact]
		public void SoftResetCombo_BeforeAnyLevelHasLoaded_DoesNothing()
		{
			// The combo on the star-system pop-up must leave that screen in place, add no
			// LogoScreen and keep the main-menu state.
			Play(FirstMenu, OnLevelSelect);

			Assert.Contains(BreakLimit.Game.ScreenManager.screens, s => s is LevelSelectScreen);
			Assert.DoesNotContain(BreakLimit.Game.ScreenManager.screens, s => s is LogoScreen);
			Assert.Equal(GameState.State.MainMenu, GameState.CurrentState);
		}
	}

	[Collection("Game")]
	public class ScoringRulesTests : GameFixture
	{
		[Fact]
		public void FormatScore_CountsUpADigitStepEachRead_AndTheScoreIsCapped()
		{
			ScoreEntry entry = new ScoreEntry(0, "Me", 0, "00:00:000");
			Assert.Equal("0", entry.FormatScore);

			entry.Score = 1234;
			// Each read fixes one more leading digit and fills the lower places with it: 1,111,
			// 1,222, 1,233, then 1,234 from the fourth read on.
			string[] shown = Enumerable.Range(0, 5).Select(i => entry.FormatScore).ToArray();
			Assert.Equal(new[] { "1,111", "1,222", "1,233", "1,234", "1,234" }, shown);

			entry.Score = 5000000000000000L;
			// Scores above 1e15 are capped to it, the same limit RankEntry uses.
			Assert.Equal(1000000000000000L, entry.Score);
		}

		[Fact]
		public void TimeText_PadsMinutesSecondsAndMilliseconds_AndStopsAtAnHour()
		{
			CompleteGameState game = new CompleteGameState { Played = new TimeSpan(0, 0, 3, 7, 45) };
			Assert.Equal("03:07:045", game.TimeText(false));
			// Adding 57 minutes of elapsed game time to 03:07 would pass an hour, so
			// TimeText(true) stops at 59:59:999.
			game.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromMinutes(57)));
			Assert.Equal("59:59:999", game.TimeText(true));
		}
	}

	[Collection("Game")]
	public class ScoreListRulesTests : GameFixture
	{
		readonly ScoreList list = new ScoreList(new Vector2(50, 50), 10);
		readonly SpriteBatch batch;

		// The online board as the scoreboard fills it: 100 places, 21 of them drawn around the selection.
		public ScoreListRulesTests()
		{
			BreakLimit.Game game = new BreakLimit.Game();
			game.GraphicsDeviceManager.ApplyChanges();
			Fonts.HeaderFont = game.Content.Load<SpriteFont>("fonts/HeaderFont");
			batch = new SpriteBatch(BreakLimit.Game.ScreenManager.GraphicsDevice);
			// Places 1 to 100 named p1 to p100 with scores 1000 down to 901, so index i holds
			// p(i+1).
			for (int i = 0; i < 100; i++)
				list.Add(i + 1, "p" + (i + 1), 1000 - i, "00:00:000");
		}

		// The first and last places drawn.
		int[] Shown()
		{
			// Drawing gives Position only to the entries it draws. Zeroing all of them first lets
			// a nonzero position mark the drawn window.
			list.Scores.ForEach(e => e.Position = Vector2.Zero);
			batch.Begin();
			list.Draw(batch, 1f, new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero));
			batch.End();
			List<int> drawn = Enumerable.Range(0, 100).Where(i => list.Scores[i].Position != Vector2.Zero).ToList();
			// Gives the first index drawn, the last index drawn and the count.
			return new[] { drawn.First(), drawn.Last(), drawn.Count };
		}

		void Page(bool down)
		{
			// Ten single steps make one page.
			for (int i = 0; i < 10; i++)
				if (down)
					list.SelectDown();
				else
					list.SelectUp();
		}

		[Fact]
		public void Pages_MoveTheSelectionTenPlaces_AndTheDrawnWindowFollows()
		{
			Assert.True(list.SelectGamer("p51"));
			Assert.Equal(50, list.SelectedIndex);
			// At index 50 the window runs from 41 to 61: nine places above the selection and
			// eleven below.
			Assert.Equal(new[] { 41, 61, 21 }, Shown());

			Page(true);
			Assert.Equal(60, list.SelectedIndex);
			Assert.Equal(new[] { 51, 71, 21 }, Shown());

			Page(false);
			Page(false);
			Assert.Equal(40, list.SelectedIndex);
			Assert.Equal(new[] { 31, 51, 21 }, Shown());

			for (int i = 0; i < 8; i++)
				Page(true);
			// Eight pages from 40 would reach 120, but the selection stops at 99 and the window
			// ends there, 79 to 99.
			Assert.Equal(99, list.SelectedIndex);
			Assert.Equal(new[] { 79, 99, 21 }, Shown());

			// A name not in the list returns false and puts the selection back to 0, so 0 to 20
			// are drawn.
			Assert.False(list.SelectGamer("nobody"));
			Assert.Equal(0, list.SelectedIndex);
			Assert.Equal(new[] { 0, 20, 21 }, Shown());
		}
	}
}
