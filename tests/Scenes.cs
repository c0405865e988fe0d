using System.Collections.Generic;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Gameplay.Components;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;

namespace BreakLimit.Tests
{
	// The objects of the title and level scenes that the game looks up or is handed, with plain values,
	// registered as loading the scene would; templates stay unregistered, as a scene's do.
	public class Scenes
	{
		public T2DSceneObject Player, Rotator, VictoryTile, NextSetClone, FirstSet;

		public ShipMovementComponent Ship
		{
			get { return Player.Components.FindComponent<ShipMovementComponent>(); }
		}

		// The level's objects, registered as the program next loads a scene, then joined as the program joins a
		// loaded scene (SceneManager.SetScene looks the player up again).
		public static Scenes OnNextLoad()
		{
			Scenes scene = new Scenes();
			BreakLimit.Game.SceneManager.OnLoaded += (sender, e) =>
			{
				scene.Level();
				BreakLimit.Game.SceneManager.SetScene(2);
			};
			return scene;
		}

		// The title's attract-mode ship and the effects it drives.
		public static void Title()
		{
			Effects();
			Register(ShipObject(true));
		}

		void Level()
		{
			Effects();
			foreach (string name in new[] { "blaser", "laserGraphic", "laserhit" })
				Register(new T2DSceneObject { Name = name });

			// The template set in play, and the next one, parked until a world rotation enables it.
			T2DSceneObject firstSet = FirstSet = new T2DSceneObject();
			firstSet.Components.AddComponent(new TemplateManagerComponent { Register = true });
			T2DSceneObject nextSet = new T2DSceneObject();
			TemplateManagerComponent next = new TemplateManagerComponent();
			nextSet.Components.AddComponent(next);
			Register(firstSet);
			Register(nextSet);
			T2DSceneObject placeholder = new T2DSceneObject { Position = new Vector2(0, -20) };
			placeholder.Components.AddComponent(new TemplateReplaceComponent { TemplateManager = nextSet, Template = new T2DSceneObject() });
			Register(placeholder);
			NextSetClone = next.Templates[0];

			Rotator = Body();
			Rotator.Components.AddComponent(new WorldRotatorComponent { Rotate = 90, UnregisterManager = firstSet, RegisterManager = nextSet });
			Register(Rotator);
			VictoryTile = Body();
			VictoryTile.Components.AddComponent(new VictoryComponent { UnregisterTemplate = firstSet });
			Register(VictoryTile);

			Player = ShipObject(false);
			BulletComponent bullets = new BulletComponent { TBulletTypes = new List<ProjectileArray>() };
			for (int i = 0; i < 3; i++)
				bullets.TBulletTypes.Add(new ProjectileArray(Body(), 5, 10, 100));
			Player.Components.AddComponent(bullets);
			Player.Components.AddComponent(new ObjectListComponent { TObjectPools = new List<T2DSceneObjectArray> { new T2DSceneObjectArray { Object = Body(), Size = 2 } } });
			Register(Player);
		}

		static void Effects()
		{
			for (int i = 1; i <= 4; i++)
				Register(Effect("stars" + i));
			for (int i = 5; i <= 7; i++)
				Register(new T2DScroller { Name = "stars" + i });
			foreach (string name in new[] { "bigboom", "kaboom", "collect" })
				Register(Effect(name));
		}

		static T2DSceneObject ShipObject(bool demo)
		{
			T2DSceneObject player = new T2DSceneObject { Name = "player" };
			player.Components.AddComponent(new ShipMovementComponent
			{
				Demo = demo,
				Tship = Body(),
				TshipEngine = new T2DSceneObject(),
				Tthrust = Effect(null),
				Tlight = Effect(null),
				Tburstwave = Effect(null),
				cameraHold = Register(Body()),
				Weapon = new Weapon { WeaponName = "Blaster", RateOfFire = 0.2f, Active = true, Type = WeaponType.Standard },
				DefaultWeapon = new Weapon { WeaponName = "Blaster", RateOfFire = 0.2f, Active = true, Type = WeaponType.Standard },
				ShieldMAX = 100,
				ShieldRecharge = 1,
				StartingThrust = 10,
				BreakLimitMAX = 2,
				EndPoint = -17133,
			});
			return player;
		}

		// A scene object that collides and moves.
		static T2DSceneObject Body()
		{
			T2DSceneObject body = new T2DSceneObject();
			body.Components.AddComponent(new T2DCollisionComponent());
			body.Components.AddComponent(new T2DPhysicsComponent());
			return body;
		}

		static T2DParticleEffect Effect(string name)
		{
			T2DParticleEffect effect = new T2DParticleEffect { Name = name };
			effect.CurrentEffectData.EmitterDataList.Add(new T2DParticleEmitterData());
			return effect;
		}

		static T Register<T>(T obj) where T : TorqueObject
		{
			TorqueObjectDatabase.Instance.Register(obj);
			return obj;
		}

		// Reports to the handler the collision the engine would report between the two objects.
		public static void Collide(T2DOnCollisionDelegate handler, T2DSceneObject ours, T2DSceneObject theirs)
		{
			T2DResolveCollisionDelegate resolve = null;
			T2DCollisionMaterial material = null;
			handler(ours, theirs, new T2DCollisionInfo(), ref resolve, ref material);
		}
	}
}
