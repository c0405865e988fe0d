// Stands in for Torque X 2D (GarageGames.Torque.GameUtil): TorqueGame, the XNA game the engine runs in, and the
// SoundManager, which prints "sound: CUE" for each cue played (nothing is heard).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.XNA;

namespace GarageGames.Torque.GameUtil
{
	// A new game starts the engine afresh: an empty object database, process list and canvas.
	public class TorqueGame : Microsoft.Xna.Framework.Game
	{
		public TorqueGame()
		{
			GraphicsDeviceManager = new GraphicsDeviceManager(this);
			Engine = new TorqueEngineComponent();
			SceneLoader = new SceneLoader();
			TorqueObjectDatabase.Instance = new TorqueObjectDatabase();
			ProcessList.Instance = new ProcessList();
			SoundManager.Instance = new SoundManager();
			GUICanvas.Instance = new GUICanvas();
		}

		public GraphicsDeviceManager GraphicsDeviceManager { get; private set; }
		public TorqueEngineComponent Engine { get; private set; }
		public SceneLoader SceneLoader { get; private set; }

		// The pads (devices 0-3), the keyboard (device 4) and the four players.
		protected override void Initialize()
		{
			base.Initialize();
			InputManager.Instance = new InputManager();
			PlayerManager.Instance = new PlayerManager();
		}

		// Input fires the held maps' bindings, the process list ticks with the scaled time, then the components run.
		protected override void Update(GameTime gameTime)
		{
			InputManager.Instance.Process();
			ProcessList.Instance.Tick((float)gameTime.ElapsedGameTime.TotalSeconds * Engine.GameTimeScale);
			base.Update(gameTime);
		}
	}

	public class SoundManager
	{
		List<Cue> cues = new List<Cue>();

		public static SoundManager Instance { get; internal set; } = new SoundManager();

		// No bank is read: a cue is known by its name alone.
		public void RegisterSoundGroup(string name, string waveBankFile, string soundBankFile)
		{
		}

		public Cue PlaySound(string soundGroup, string cueName)
		{
			Console.Out.WriteLine("sound: " + cueName);
			Cue cue = new Cue(cueName);
			cue.Play();
			cues.Add(cue);
			return cue;
		}

		public void StopAllCues()
		{
			foreach (Cue cue in cues)
			{
				cue.Stop(AudioStopOptions.Immediate);
			}
			cues.Clear();
		}
	}
}
