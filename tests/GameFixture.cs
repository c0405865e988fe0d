using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BreakLimit.Gameplay.Components;
using BreakLimit.Globals;
using BreakLimit.Interface.Templates;

namespace BreakLimit.Tests
{
	// Points HOME at a fresh folder for the save device, starts the program from Game.Main on the lines a player
	// types (README), and puts back the statics that a run or a test leaves behind (a level load's
	// TransitionScreen.IsTransitioned stays for the test's later runs, as it does in one process). A line that
	// names one of the test's steps ("# ...", which the game skips) runs that step as the program reads it.
	public abstract class GameFixture : IDisposable
	{
		protected readonly string home = Directory.CreateTempSubdirectory("breaklimit").FullName;
		readonly string oldHome = Environment.GetEnvironmentVariable("HOME");
		protected StringReader input;
		protected StringWriter output;
		protected readonly Dictionary<string, Action> steps = new Dictionary<string, Action>();

		sealed class StepReader : StringReader
		{
			readonly Dictionary<string, Action> steps;

			public StepReader(string text, Dictionary<string, Action> steps)
				: base(text)
			{
				this.steps = steps;
			}

			public override string ReadLine()
			{
				string line = base.ReadLine();
				Action step;
				if (line != null && steps.TryGetValue(line, out step))
					step();
				return line;
			}
		}

		// Logos skipped with Start, then "Press Start".
		protected static readonly string[] Boot = { "Start", "wait 0.5", "Start", "wait 2" };
		// Start claims the pad and, on a first run, "Use Defaults" in the pop-up: the main menu.
		protected static readonly string[] FirstMenu = Boot.Concat(new[] { "Start", "wait 1", "A", "wait 1" }).ToArray();

		protected GameFixture()
		{
			Environment.SetEnvironmentVariable("HOME", home);
		}

		protected string SaveFile(string name)
		{
			return Path.Combine(home, "SavedGames", "Break Limit", name);
		}

		protected static GameScreen[] Screens
		{
			get { return BreakLimit.Game.ScreenManager.GetScreens(); }
		}

		protected string Play(params string[][] parts)
		{
			ResetStatics();
			TextReader oldIn = Console.In;
			TextWriter oldOut = Console.Out;
			output = new StringWriter();
			input = new StepReader(string.Join("\n", parts.SelectMany(p => p)), steps);
			Console.SetIn(input);
			Console.SetOut(output);
			try
			{
				BreakLimit.Game.Main();
			}
			finally
			{
				Console.SetIn(oldIn);
				Console.SetOut(oldOut);
			}
			return output.ToString();
		}

		static void ResetStatics()
		{
			GameObjects.CurrentGame = null;
			GameObjects.GameOptions = null;
			BreakLimit.Game.Scores = null;
			BreakLimit.Game.LocalScores = null;
			BreakLimit.Game.Player = null;
			Controls.Initialized = false;
			Controls.ControlOwner = 0;
			GameObjects.DoTutorial = false;
			GameObjects.Paused = false;
			BGResponses.LifeMult = BGResponses.DamageMult = BGResponses.ShipMult = 0;
		}

		public void Dispose()
		{
			ResetStatics();
			TransitionScreen.IsTransitioned = false;
			Fonts.HeaderFont = null;
			Environment.SetEnvironmentVariable("HOME", oldHome);
			Directory.Delete(home, true);
		}
	}
}
