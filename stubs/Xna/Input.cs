// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Input). Player one's pad and the keyboard are fed from standard
// input (captured when Game.Run starts), one line at a time:
//   a Buttons name (e.g. "Start", "A", "DPadDown", "LeftTrigger"), or several on one line, held together;
//   "key NAME" with a Keys name (e.g. "key Space"), which may be mixed with buttons on one line;
//     both are held for 6 frames, then released for 6 idle frames before the next line;
//   "wait SECONDS": that much game time with nothing held.
// Blank lines and lines starting with '#' are skipped; an unknown line prints an error line and is skipped.
// Thumbstick-direction buttons also push that stick fully (+-1); trigger buttons pull the trigger fully (1).
// The other pads are connected and idle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
	[Flags]
	public enum Buttons
	{
		DPadUp = 1,
		DPadDown = 2,
		DPadLeft = 4,
		DPadRight = 8,
		Start = 16,
		Back = 32,
		LeftStick = 64,
		RightStick = 128,
		LeftShoulder = 256,
		RightShoulder = 512,
		A = 4096,
		B = 8192,
		X = 16384,
		Y = 32768,
		LeftThumbstickLeft = 2097152,
		RightTrigger = 4194304,
		LeftTrigger = 8388608,
		RightThumbstickUp = 16777216,
		RightThumbstickDown = 33554432,
		RightThumbstickRight = 67108864,
		RightThumbstickLeft = 134217728,
		LeftThumbstickUp = 268435456,
		LeftThumbstickDown = 536870912,
		LeftThumbstickRight = 1073741824,
	}

	// Windows virtual-key codes of the keys the game reads.
	public enum Keys
	{
		Back = 8, Space = 32, Left = 37, Up = 38, Right = 39, Down = 40,
		A = 65, C = 67, D = 68, F = 70, S = 83, U = 85, W = 87, X = 88, Z = 90,
	}

	public struct GamePadThumbSticks
	{
		internal GamePadThumbSticks(Vector2 left, Vector2 right)
			: this()
		{
			Left = left;
			Right = right;
		}

		public Vector2 Left { get; private set; }
		public Vector2 Right { get; private set; }
	}

	public struct GamePadTriggers
	{
		internal GamePadTriggers(float left, float right)
			: this()
		{
			Left = left;
			Right = right;
		}

		public float Left { get; private set; }
		public float Right { get; private set; }
	}

	public struct GamePadState
	{
		Buttons pressed;

		internal GamePadState(Buttons pressed)
			: this()
		{
			this.pressed = pressed;
			IsConnected = true;
			ThumbSticks = new GamePadThumbSticks(Stick(pressed, Input.Buttons.LeftThumbstickLeft, Input.Buttons.LeftThumbstickRight, Input.Buttons.LeftThumbstickDown, Input.Buttons.LeftThumbstickUp),
				Stick(pressed, Input.Buttons.RightThumbstickLeft, Input.Buttons.RightThumbstickRight, Input.Buttons.RightThumbstickDown, Input.Buttons.RightThumbstickUp));
			Triggers = new GamePadTriggers((pressed & Input.Buttons.LeftTrigger) != 0 ? 1f : 0f, (pressed & Input.Buttons.RightTrigger) != 0 ? 1f : 0f);
		}

		public bool IsConnected { get; private set; }
		public GamePadThumbSticks ThumbSticks { get; private set; }
		public GamePadTriggers Triggers { get; private set; }

		public bool IsButtonDown(Buttons button) { return (pressed & button) == button; }

		static Vector2 Stick(Buttons pressed, Buttons left, Buttons right, Buttons down, Buttons up)
		{
			return new Vector2(((pressed & right) != 0 ? 1f : 0f) - ((pressed & left) != 0 ? 1f : 0f), ((pressed & up) != 0 ? 1f : 0f) - ((pressed & down) != 0 ? 1f : 0f));
		}
	}

	public static class GamePad
	{
		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			return new GamePadState(playerIndex == PlayerIndex.One ? InputFeed.Pressed : 0);
		}

		public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			return true;
		}
	}

	public struct KeyboardState
	{
		Keys[] keys;

		public KeyboardState(params Keys[] keys)
		{
			this.keys = (Keys[])keys.Clone();
		}

		public Keys[] GetPressedKeys() { return keys == null ? new Keys[0] : (Keys[])keys.Clone(); }
	}

	public static class Keyboard
	{
		public static KeyboardState GetState()
		{
			return new KeyboardState(InputFeed.KeysDown);
		}
	}

	// The feed behind pad one and the keyboard; Game.Run attaches standard input and Game.Tick steps it a frame.
	internal static class InputFeed
	{
		const int HoldFrames = 6;
		const int IdleFrames = 6;

		sealed class LineSource
		{
			TextReader reader;
			ConcurrentQueue<string> queue;
			volatile bool ended;

			// From a terminal a background thread reads the lines, so the game keeps stepping meanwhile.
			public LineSource(TextReader reader, bool background)
			{
				this.reader = reader;
				if (background)
				{
					queue = new ConcurrentQueue<string>();
					Thread thread = new Thread(ReadAll);
					thread.IsBackground = true;
					thread.Start();
				}
			}

			void ReadAll()
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					queue.Enqueue(line);
				}
				ended = true;
			}

			public bool Ended { get { return ended && (queue == null || queue.IsEmpty); } }

			public string Next()
			{
				string line = null;
				if (queue != null)
				{
					queue.TryDequeue(out line);
				}
				else if (!ended)
				{
					line = reader.ReadLine();
					ended = line == null;
				}
				return line;
			}
		}

		static LineSource source;
		static int remaining;
		internal static Buttons Pressed;
		internal static Keys[] KeysDown = new Keys[0];

		internal static void Attach(TextReader reader, bool terminal)
		{
			source = new LineSource(reader, terminal);
			remaining = 0;
			Press(0, new Keys[0]);
		}

		internal static bool Finished { get { return source != null && source.Ended && remaining == 0; } }

		internal static void Step()
		{
			string line;
			while (remaining == 0 && source != null && (line = source.Next()) != null)
			{
				Start(line);
			}
			if (remaining > 0)
			{
				if (remaining == IdleFrames)
				{
					Press(0, new Keys[0]);
				}
				remaining--;
			}
		}

		static void Press(Buttons buttons, Keys[] keys)
		{
			Pressed = buttons;
			KeysDown = keys;
		}

		static void Start(string line)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return;
			}
			if (words[0] == "wait")
			{
				float seconds;
				if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f)
				{
					remaining = (int)Math.Round(seconds * 60f);
				}
				else
				{
					Unknown(line);
				}
				return;
			}
			Buttons buttons = 0;
			List<Keys> keys = new List<Keys>();
			for (int i = 0; i < words.Length; i++)
			{
				Buttons button;
				Keys key;
				if (words[i] == "key" && i + 1 < words.Length && TryName(words[i + 1], out key))
				{
					keys.Add(key);
					i++;
				}
				else if (TryName(words[i], out button))
				{
					buttons |= button;
				}
				else
				{
					Unknown(line);
					return;
				}
			}
			Press(buttons, keys.ToArray());
			remaining = HoldFrames + IdleFrames;
		}

		static bool TryName<T>(string name, out T value) where T : struct
		{
			return Enum.TryParse(name, true, out value) && !char.IsDigit(name[0]) && name[0] != '-' && Enum.IsDefined(typeof(T), value);
		}

		static void Unknown(string line)
		{
			Console.Error.WriteLine("input: unknown line \"" + line + "\" (expected a Buttons name, key NAME or wait SECONDS)");
		}
	}
}
