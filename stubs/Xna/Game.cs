// Stands in for XNA 3.1 (Microsoft.Xna.Framework): the game loop, game components, services, game time and the
// graphics device manager. Run() steps Update and Draw at a fixed 60 steps a second, fed by standard input.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
	public enum PlayerIndex
	{
		One = 0,
		Two = 1,
		Three = 2,
		Four = 3,
	}

	public class GameTime
	{
		/// <summary>
		/// The two real-time arguments are dropped and only game time is kept, unlike XNA 3.1's
		/// GameTime, which also exposes TotalRealTime and ElapsedRealTime.
		/// </summary>
		public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
		{
			TotalGameTime = totalGameTime;
			ElapsedGameTime = elapsedGameTime;
		}

		public TimeSpan TotalGameTime { get; private set; }
		public TimeSpan ElapsedGameTime { get; private set; }
	}

	public class GameServiceContainer : IServiceProvider
	{
		Dictionary<Type, object> services = new Dictionary<Type, object>();

		public void AddService(Type type, object provider) { services.Add(type, provider); }

		public object GetService(Type serviceType)
		{
			object service;
			services.TryGetValue(serviceType, out service);
			return service;
		}
	}

	public interface IGameComponent
	{
		void Initialize();
	}

	public class GameComponent : IGameComponent, IDisposable
	{
		public GameComponent(Game game)
		{
			Game = game;
			Enabled = true;
		}

		public Game Game { get; private set; }
		public bool Enabled { get; set; }

		public virtual void Initialize()
		{
		}

		public virtual void Update(GameTime gameTime)
		{
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	public class DrawableGameComponent : GameComponent
	{
		bool contentLoaded;

		public DrawableGameComponent(Game game)
			: base(game)
		{
			Visible = true;
		}

		public bool Visible { get; set; }

		public GraphicsDevice GraphicsDevice
		{
			get
			{
				IGraphicsDeviceService service = (IGraphicsDeviceService)Game.Services.GetService(typeof(IGraphicsDeviceService));
				return service == null ? null : service.GraphicsDevice;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			if (!contentLoaded)
			{
				contentLoaded = true;
				LoadContent();
			}
		}

		public virtual void Draw(GameTime gameTime)
		{
		}

		protected virtual void LoadContent()
		{
		}

		protected virtual void UnloadContent()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (contentLoaded)
			{
				contentLoaded = false;
				UnloadContent();
			}
			base.Dispose(disposing);
		}
	}

	public sealed class GameComponentCollection : Collection<IGameComponent>
	{
		Game game;

		internal GameComponentCollection(Game game)
		{
			this.game = game;
		}

		protected override void InsertItem(int index, IGameComponent item)
		{
			base.InsertItem(index, item);
			game.ComponentAdded(item);
		}
	}

	public class GraphicsDeviceManager : IGraphicsDeviceService, IDisposable
	{
		public GraphicsDeviceManager(Game game)
		{
			PreferredBackBufferWidth = 800;
			PreferredBackBufferHeight = 600;
			MinimumVertexShaderProfile = ShaderProfile.VS_1_1;
			MinimumPixelShaderProfile = ShaderProfile.PS_1_1;
			SynchronizeWithVerticalRetrace = true;
			game.Services.AddService(typeof(IGraphicsDeviceService), this);
		}

		public GraphicsDevice GraphicsDevice { get; private set; }
		public int PreferredBackBufferWidth { get; set; }
		public int PreferredBackBufferHeight { get; set; }
		public bool SynchronizeWithVerticalRetrace { get; set; }
		public ShaderProfile MinimumVertexShaderProfile { get; set; }
		public ShaderProfile MinimumPixelShaderProfile { get; set; }

		// Creates the device on first use; the back buffer and the viewport follow the preferred size.
		public void ApplyChanges()
		{
			if (GraphicsDevice == null)
			{
				GraphicsDevice = new GraphicsDevice();
			}
			GraphicsDevice.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
			GraphicsDevice.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
			Viewport viewport = new Viewport();
			viewport.Width = PreferredBackBufferWidth;
			viewport.Height = PreferredBackBufferHeight;
			GraphicsDevice.Viewport = viewport;
		}

		/// <summary>
		/// Does nothing here, whereas XNA's GraphicsDeviceManager disposes the device it created.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class Game : IDisposable
	{
		static readonly TimeSpan StepTime = TimeSpan.FromTicks(166667);

		List<IGameComponent> notYetInitialized = new List<IGameComponent>();
		bool started;
		bool initialized;
		bool exitRequested;
		long step;

		public Game()
		{
			Services = new GameServiceContainer();
			Components = new GameComponentCollection(this);
			Content = new ContentManager(Services);
			IsFixedTimeStep = true;
		}

		public GameComponentCollection Components { get; private set; }
		public GameServiceContainer Services { get; private set; }
		public ContentManager Content { get; set; }
		/// <summary>
		/// Never read: every step advances exactly 1/60 s of game time whatever this is set to,
		/// whereas XNA switches to variable-length steps when it is false.
		/// </summary>
		public bool IsFixedTimeStep { get; set; }
		/// <summary>
		/// Always true here; in XNA it is false while the game window lacks focus.
		/// </summary>
		public bool IsActive { get { return true; } }

		internal void ComponentAdded(IGameComponent component)
		{
			if (initialized)
			{
				component.Initialize();
			}
			else
			{
				notYetInitialized.Add(component);
			}
		}

		protected virtual void Initialize()
		{
			while (notYetInitialized.Count > 0)
			{
				IGameComponent component = notYetInitialized[0];
				notYetInitialized.RemoveAt(0);
				component.Initialize();
			}
			initialized = true;
		}

		protected virtual void BeginRun()
		{
		}

		protected virtual void Update(GameTime gameTime)
		{
			// Components update in the order they were added; XNA sorts them by UpdateOrder, which
			// this stub does not have.
			foreach (IGameComponent component in new List<IGameComponent>(Components))
			{
				GameComponent updateable = component as GameComponent;
				if (updateable != null && updateable.Enabled)
				{
					updateable.Update(gameTime);
				}
			}
		}

		protected virtual void Draw(GameTime gameTime)
		{
			// Drawing follows the order of addition; XNA sorts drawable components by DrawOrder.
			foreach (IGameComponent component in new List<IGameComponent>(Components))
			{
				DrawableGameComponent drawable = component as DrawableGameComponent;
				if (drawable != null && drawable.Visible)
				{
					drawable.Draw(gameTime);
				}
			}
		}

		public void Exit()
		{
			exitRequested = true;
		}

		// The device is made, the game initialised and BeginRun called once, by Run or by the first Tick.
		void StartUp()
		{
			if (started)
			{
				return;
			}
			started = true;
			SpriteBatch.ResetRecord();
			IGraphicsDeviceService service = Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
			GraphicsDeviceManager manager = service as GraphicsDeviceManager;
			if (manager != null && manager.GraphicsDevice == null)
			{
				manager.ApplyChanges();
			}
			Initialize();
			BeginRun();
		}

		// One step: the input feed moves on a frame, then Update and Draw run with 1/60 s of game time, and the
		// frame's drawing is printed when it differs from the previous frame's.
		public void Tick()
		{
			StartUp();
			InputFeed.Step();
			step++;
			TimeSpan total = TimeSpan.FromTicks(StepTime.Ticks * step);
			GameTime gameTime = new GameTime(total, StepTime, total, StepTime);
			Update(gameTime);
			if (exitRequested)
			{
				return;
			}
			Draw(gameTime);
			SpriteBatch.EndFrame(step);
		}

		// Steps until Exit(), or until standard input has ended and its last line has run. Paced in real time
		// only when standard input is a terminal; otherwise the steps run without waiting.
		public void Run()
		{
			bool terminal = InputIsTerminal();
			InputFeed.Attach(Console.In, terminal);
			exitRequested = false;
			StartUp();
			Stopwatch clock = Stopwatch.StartNew();
			long paced = 0;
			while (!exitRequested)
			{
				Tick();
				if (InputFeed.Finished)
				{
					break;
				}
				if (terminal)
				{
					paced++;
					TimeSpan ahead = TimeSpan.FromTicks(StepTime.Ticks * paced) - clock.Elapsed;
					if (ahead > TimeSpan.Zero)
					{
						Thread.Sleep(ahead);
					}
					else if (ahead < TimeSpan.FromSeconds(-0.5))
					{
						clock.Restart();
						paced = 0;
					}
				}
			}
		}

		// A terminal is standard input that is not redirected and that Console.SetIn has not replaced (the
		// console's own terminal reader lives in System.Console).
		static bool InputIsTerminal()
		{
			if (Console.IsInputRedirected)
			{
				return false;
			}
			TextReader reader = Console.In;
			FieldInfo inner = reader.GetType().GetField("_in", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (inner != null)
			{
				reader = (TextReader)inner.GetValue(reader);
			}
			return reader.GetType().Assembly == typeof(Console).Assembly;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (IGameComponent component in new List<IGameComponent>(Components))
				{
					IDisposable disposable = component as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
	}
}
