/*
 * Boots the game, wires its shared managers, and drives startup from logo screens to the title
 * scene and main menu. The constructor sets the back buffer and registers the gamer services,
 * screen, storage, delayed event, scene and online sync managers as components. Initialize then
 * picks SD or HD from the display's aspect ratio, loads fonts and tables, and registers the button
 * combos. The flow runs splash logo, HD logo, a one-second delay, then the main menu, where the
 * first pad to press select becomes the primary input. Scenes load through ChangeLevel, and
 * OnLoadedCallback attaches the camera and finds the player.
 */
#region Using Statements
using System;
using System.Threading;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Platform;
using GarageGames.Torque.Sim;
using GarageGames.Torque;
using GarageGames.Torque.Materials;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GUI;

using GarageGames.Torque.XNA;
using BreakLimit.Globals;
using BreakLimit.Gameplay.Components;
using BreakLimit.Gameplay.Storage;
using EasyStorage;
using DalriNo;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Screens;
#endregion

namespace BreakLimit
{
    public class Game : TorqueGame
	{
        /// <summary>
        /// Each read of IsTrial asks Guide.IsTrialMode and stores the answer here, so the
        /// constructor's check below only sees a value cached by an earlier read.
        /// </summary>
        static bool _isTrial = false;
        public static bool IsTrial
        {
            get
            {
                _isTrial = Guide.IsTrialMode;
                return _isTrial;
            }
        }

        static bool _hdOverride = false;

		static OnlineDataSyncManager _onlineSyncManager;
		//managers
		static Game _myGame;
		static ScreenManager _screenManager;
		static T2DSceneObject _player;
		static DelayedEventManager _eventManager;
		static string _currentScene;
		static T2DSceneGraph _sceneGraph;

		public bool UseAsyncLoader = true;
        public static bool IsDebug = false;

		public enum ViewMode
		{
			SD,
			HD
		}
		/// <summary>
		/// Starts as SD and changes only in ReSyncGraphics; fonts and the SD or HD title scene are
		/// chosen from it afterwards.
		/// </summary>
		public static ViewMode DisplayMode = ViewMode.SD;

		/// <summary>
		/// Depends on DisplayMode already being final, so Initialize calls ReSyncGraphics first;
		/// only the body font differs between SD and HD.
		/// </summary>
		void InitializeExternal()
		{
			if (DisplayMode == ViewMode.SD)
			{
				Fonts.TextFont = _screenManager.Content.Load<SpriteFont>("fonts/TextFont");
			}
			else
			{
				Fonts.TextFont = _screenManager.Content.Load<SpriteFont>("fonts/TextFontHD");
			}
			Fonts.HeaderFont = _screenManager.Content.Load<SpriteFont>("fonts/HeaderFont");

			Images.InitializeTextures(_screenManager.Content);
			GameObjects.Setup();
			Tables.Initialize(_screenManager.Content);
		}

		public static T2DSceneCamera SceneCamera
		{
			get
			{
				return _camera;
			}
		}
		static T2DSceneCamera _camera;
		//create properties for our static managers
		public static Game Instance
		{
			get
			{
				return _myGame;
			}
		}

		public static ScreenManager ScreenManager
		{
			get
			{
				return _screenManager;
			}
		}

		public static T2DSceneObject Player
		{
			get
			{
				return _player;
			}
			set
			{
				_player = value;
			}
		}

		public static DelayedEventManager EventManager
		{
			get
			{
				return _eventManager;
			}
		}

		static SceneManager _sceneManager;
		public static SceneManager SceneManager
		{
			get
			{
				return _sceneManager;
			}
		}

		public static OnlineDataSyncManager OnlineSyncManager
		{
			get
			{
				return _onlineSyncManager;
			}
		}

		public static TopScoreListContainer Scores { get; set; }
		public static TopScoreListContainer LocalScores { get; set; }

		/// <summary>
		/// Runs before Main stores the instance, so Game.Instance is still null inside this
		/// constructor.
		/// </summary>
		public Game()
		{
			//Set Game Resolution
			GraphicsDeviceManager.PreferredBackBufferWidth = 1280;
			GraphicsDeviceManager.PreferredBackBufferHeight = 960;
			GraphicsDeviceManager.SynchronizeWithVerticalRetrace = true;
			IsFixedTimeStep = true;
			GraphicsDeviceManager.MinimumVertexShaderProfile = ShaderProfile.VS_1_1;
			GraphicsDeviceManager.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;

			Content.RootDirectory = "data";

			//add gamer services component
			Components.Add(new GamerServicesComponent(this));

			//create and add the screen manager
			_screenManager = new ScreenManager(this);
			Components.Add(_screenManager);

			//register available languages for the storage device
			EasyStorage.EasyStorageSettings.SetSupportedLanguages(Language.English);

			//create and add the shared save device
			SharedSaveDevice saveDevice = new SharedSaveDevice("Break Limit");
			// The screen manager's FileManager wraps the same save device that is registered as a
			// component just after.
			_screenManager.Storage = new FileManager(saveDevice);
			Components.Add(saveDevice);

			//Simulates trial mode if game is trial
			if (_isTrial)
			{
				Guide.SimulateTrialMode = true;
			}

			//add a delay event manager
			_eventManager = new DelayedEventManager(this);
			Components.Add(_eventManager);

			// The scene manager's OnLoaded event is what BeginRun later hooks to bring up the
			// title scene.
			_sceneManager = new SceneManager(this);
			Components.Add(_sceneManager);

			_onlineSyncManager = new OnlineDataSyncManager(OptionsMenuScreen.version, this);
			Components.Add(_onlineSyncManager);

		}
		/// <summary>
		/// The 1.34 threshold sits just above 4:3 (1.333). A 16:9 display (about 1.78) gives a
		/// 1280x720 back buffer and HD mode, while a 4:3 display keeps the 1280x960 size set in the
		/// constructor and stays in SD, as does any display when _hdOverride is set.
		/// </summary>
		void ReSyncGraphics()
		{
			if (GraphicsDeviceManager.GraphicsDevice.DisplayMode.AspectRatio > 1.34 && !_hdOverride)
			{
				GraphicsDeviceManager.PreferredBackBufferHeight = 720;
				GraphicsDeviceManager.ApplyChanges();
				DisplayMode = ViewMode.HD;
			}
		}
		/// <summary>
		/// base.Initialize runs first so the graphics device exists before ReSyncGraphics reads its
		/// display mode.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			ReSyncGraphics();
			InitializeExternal();
			Controls.MenuInput = new InputMap();

			// Holding Back, Start and both shoulders at once restarts the game through SoftReset.
			ButtonCombo resetCombo = new ButtonCombo(new Buttons[] { Buttons.Back, Buttons.Start, Buttons.LeftShoulder, Buttons.RightShoulder }, "SoftReset");
			resetCombo.OnCombo += SoftReset;
			EventManager.Add(resetCombo);
			if (IsDebug)
			{
				ButtonCombo vsyncCombo = new ButtonCombo(new Buttons[] { Buttons.LeftTrigger, Buttons.RightTrigger }, "SwapVSync");
				vsyncCombo.OnCombo += SwapVSync;
				EventManager.Add(vsyncCombo);
			}

			InitialSetup();
		}

		public void SwapVSync(object sender, EventArgs e)
		{
			if (IsDebug && !GameObjects.DebugScreen.IsActive)
			{
				GraphicsDeviceManager.SynchronizeWithVerticalRetrace = !GraphicsDeviceManager.SynchronizeWithVerticalRetrace;
				GraphicsDeviceManager.ApplyChanges();
				GameObjects.Monitor.ResetTotalFPS();
			}
		}

		/// <summary>
		/// Clears input, screens, pending delayed events and sounds, reloads the title scene,
		/// resets game state and time scale, then starts the logo sequence again through
		/// InitialSetup.
		/// </summary>
		public void SoftReset(object sender, EventArgs e)
		{
			Controls.KillAllInput();
			// The i++ and i-- cancel each other, so i stays 0 and the first screen is removed each
			// pass; the loop stops only when RemoveScreen has emptied the list.
			for (int i = 0; i < ScreenManager.screens.Count; i++, i--)
			{
				ScreenManager.RemoveScreen(ScreenManager.screens[i]);
			}
			EventManager.ClearAllEvents();
			// Drops every OnLoaded handler, including PrepTitle from BeginRun, because the title
			// is reloaded directly below.
			SceneManager.OnLoaded = null;
			GarageGames.Torque.GameUtil.SoundManager.Instance.StopAllCues();

			if (DisplayMode == ViewMode.SD)
			{
				ChangeLevel("data\\levels\\title.txscene", 2);
			}
			else
			{
				ChangeLevel("data\\levels\\titleHD.txscene", 2);
			}

			GameObjects.CurrentGame = null;
			Game.Instance.Engine.GameTimeScale = 1.0f;
			GC.Collect();
			InitialSetup();
		}

		/// <summary>
		/// Called at startup and again after each soft reset, so it creates the debug screen and
		/// splash screen anew and rebinds menu input each time.
		/// </summary>
		public void InitialSetup()
		{
			//Load Debug Screen
			if (IsDebug)
			{
				GameObjects.DebugScreen = new DebugScreen();
			}

			//Add the splash screen
			LogoScreen splashScreen = new LogoScreen("textures/DRARIROLogo", Color.Black);
			splashScreen.Cancelled += HDLogo;

			GameState.CurrentState = GameState.State.Logo;
			_screenManager.AddScreen(splashScreen);

			// Each pad index 0 to 3 gets its own Select handler, so the handler that runs
			// identifies which player pressed.
			Controls.MenuInput.BindCommand(0, 16, null, Select0);
			Controls.MenuInput.BindCommand(1, 16, null, Select1);
			Controls.MenuInput.BindCommand(2, 16, null, Select2);
			Controls.MenuInput.BindCommand(3, 16, null, Select3);
			int j = InputManager.Instance.FindDevice("keyboard");
			// The keyboard's Space key acts as player one's select.
			Controls.MenuInput.BindCommand(j, (int)Keys.Space, null, Select0);
			// All four players share one menu InputMap until a player is picked.
			SetAllInputs(Controls.MenuInput);

		}

		/// <summary>
		/// Second step of the logo chain: when the splash is cancelled this HD logo follows, and
		/// cancelling it leads to DelayedStart.
		/// </summary>
		public void HDLogo(object sender, EventArgs e)
		{
			LogoScreen logoScreen = new LogoScreen("textures/HDLogoFull", Color.White);
			logoScreen.Cancelled += DelayedStart;

			_screenManager.AddScreen(logoScreen);
		}

		void SetAllInputs(InputMap setTo)
		{
			PlayerManager.Instance.GetPlayer(0).InputMap = setTo;
			PlayerManager.Instance.GetPlayer(1).InputMap = setTo;
			PlayerManager.Instance.GetPlayer(2).InputMap = setTo;
			PlayerManager.Instance.GetPlayer(3).InputMap = setTo;
		}
		/// <summary>
		/// On the start screen the pressing pad becomes primary and menu input is unbound; in any
		/// other state the press advances the current logo. Select1 to Select3 differ only in the
		/// index they pass.
		/// </summary>
		void Select0()
		{
			if (GameState.CurrentState == GameState.State.StartScreen)
			{
				GameState.CurrentState = GameState.State.MainMenu;
				Controls.SetPrimaryInput(0);
				Controls.UnbindAllInput();
			}
			else
			{
				LogoScreen.PushLogo();
			}
		}

		void Select1()
		{
			if (GameState.CurrentState == GameState.State.StartScreen)
			{
				GameState.CurrentState = GameState.State.MainMenu;
				Controls.SetPrimaryInput(1);
				Controls.UnbindAllInput();
			}
			else
			{
				LogoScreen.PushLogo();
			}
		}

		void Select2()
		{
			if (GameState.CurrentState == GameState.State.StartScreen)
			{
				GameState.CurrentState = GameState.State.MainMenu;
				Controls.SetPrimaryInput(2);
				Controls.UnbindAllInput();
			}
			else
			{
				LogoScreen.PushLogo();
			}
		}

		void Select3()
		{
			if (GameState.CurrentState == GameState.State.StartScreen)
			{
				GameState.CurrentState = GameState.State.MainMenu;
				Controls.SetPrimaryInput(3);
				Controls.UnbindAllInput();
			}
			else
			{
				LogoScreen.PushLogo();
			}
		}

		/// <summary>
		/// Waits one delay unit before showing the main menu instead of doing so the moment the HD
		/// logo closes.
		/// </summary>
		void DelayedStart(object sender, EventArgs e)
		{
			DelayedEvent evnt = new DelayedEvent(1);
			evnt.Event += StartGame;
			_eventManager.Add(evnt);
		}

		/// <summary>
		/// Sets StartScreen only after adding the menu, which is the state in which Select0 to
		/// Select3 choose the primary player.
		/// </summary>
		void StartGame(object sender, EventArgs e)
		{
			GameObjects.BattleType = "None";
			_screenManager.AddScreen(new MainMenuScreen());
			GameState.CurrentState = GameState.State.StartScreen;

			SoundManager.Instance.PlaySound("BreakLimit", "main_theme");//start playing background music (don't stop it until end game)
		}

		//allows us to change between levels
		public void ChangeLevel(string sceneFileName, int slot)
		{
			// Only slot 2 replaces the previous scene; clearing _player makes OnLoadedCallback
			// look up the player again in the new scene.
			if (_currentScene != null && slot == 2/*foreground, throw away level*/)
			{
				SceneManager.UnloadScene(_currentScene, slot);
				_player = null;
			}
			_currentScene = sceneFileName;
			SceneManager.LoadScene(sceneFileName, slot);
		}

		//when we need to load, we want to put items in the new map in place of the current map, so we need to set the camera
		//because the SceneGraph constructor requires the current camera object.
		public void OnLoadedCallback(T2DSceneCamera camera, int slot)
		{
			// Each loaded scene gets a fresh GUISceneview bound to its camera, which becomes the
			// canvas content and the camera returned by SceneCamera.
			_sceneGraph = camera.SceneGraph as T2DSceneGraph;

			GUIStyle style = new GUIStyle();
			GUISceneview sceneView = new GUISceneview();
			sceneView.Name = "PlayScreen";
			sceneView.Style = style;
			sceneView.Camera = camera;
			_camera = camera;
			_sceneGraph.Camera = camera;

			GUICanvas.Instance.SetContentControl(sceneView);

			//NOTE: for now we are the only foreground level we will be loading. In a more robust system, we'd have to check which slot. Here
			//we are also using strings instead of ints for convenience, we could use ints, or better ids if we wanted to avoid the runtime
			//object lookups
			if (slot == 2 && _player == null)
			{
				//set our player
				T2DSceneObject player = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("player");
				// The player is looked up by the name "player"; if the scene has none, _player
				// stays null and no camera is handed to ShipMovementComponent.
				if (player != null)
				{
					player.Components.FindComponent<ShipMovementComponent>().SetCamera(camera);
				}
				_player = player;

				// The extent change waits 0.1 seconds through the event manager rather than
				// running in this callback.
				DelayedEvent evnt = new DelayedEvent(.1f);
				evnt.Event += ChangeExtent;
				EventManager.Add(evnt);
			}

		}

		/// <summary>
		/// Sets the camera to show one tenth of the screen size in world units; with a 1280x720
		/// screen the extent would be 128x72.
		/// </summary>
		public void ChangeExtent(object sender, EventArgs e)
		{
			_camera.Extent = new Vector2(Helper.ScreenWidth / 10f, Helper.ScreenHeight / 10f);
			GC.Collect();
		}

		//the entry point for the application
		public static void Main()
		{
			using (Game game = new Game())
			{
				// The instance is stored before Run so Initialize, BeginRun and every later
				// handler can reach it through Game.Instance.
				_myGame = game;
				game.Run();
			}
		}

		protected override void BeginRun()
		{
			base.BeginRun();

			//add audio
			SoundManager.Instance.RegisterSoundGroup("BreakLimit", "data\\audio\\BreakLimit.xwb", "data\\audio\\BreakLimit.xsb");
			// The SFX and Music categories come from the sound group registered just above, so
			// registration must come first.
			GameObjects.SFX = Instance.Engine.SFXDevice.GetCategory("SFX");
			GameObjects.Music = Instance.Engine.SFXDevice.GetCategory("Music");

			// Slot 0 holds a blank scene; its load fires OnLoaded, which PrepTitle uses to queue
			// the title scene.
			ChangeLevel("data\\levels\\blank.txscene", 0);
			SceneManager.OnLoaded += PrepTitle;
		}

		/// <summary>
		/// Defers LoadTitle by 0.25 seconds through the event manager.
		/// </summary>
		void PrepTitle(object sender, EventArgs e)
		{
			DelayedEvent evnt = new DelayedEvent(.25f);
			evnt.Event += LoadTitle;
			EventManager.Add(evnt);
		}

		void LoadTitle(object sender, EventArgs e)
		{
			if (DisplayMode == ViewMode.SD)
			{
				ChangeLevel("data\\levels\\title.txscene", 2);
			}
			else
			{
				ChangeLevel("data\\levels\\titleHD.txscene", 2);
			}
		}

	}
}
