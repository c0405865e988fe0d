// Stands in for Torque X 2D (GarageGames.Torque.Sim): the process list, players, input devices and input maps.
// Each frame TorqueGame polls the devices (XNA pads 0-3, then the keyboard as device 4) and fires, for every object
// whose value changed, the binding of each distinct InputMap that a player holds. A (device, object) pair has one
// binding in a map; binding it again replaces the old one. Moves are read from the devices' current state.
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.Platform;

namespace GarageGames.Torque.Sim
{
	public interface ITickObject
	{
		void ProcessTick(Move move, float dt);
		void InterpolateTick(float k);
	}

	// Objects added get ProcessTick once a frame with the frame's scaled time (none while the scale is 0), then
	// InterpolateTick(0). A full callback ticks every ITickObject component of the object. Nothing is animated.
	public class ProcessList
	{
		sealed class Entry
		{
			public TorqueObject Object;
			public ITickObject Tick;
		}

		List<Entry> entries = new List<Entry>();

		public static ProcessList Instance { get; internal set; } = new ProcessList();

		public void AddTickCallback(TorqueObject obj, ITickObject tick)
		{
			Add(obj, tick);
		}

		public void AddTickCallbackFull(TorqueObject obj)
		{
			Add(obj, null);
		}

		public void AddAnimationCallback(TorqueObject obj)
		{
		}

		public void RemoveObject(TorqueObject obj)
		{
			entries.RemoveAll(e => e.Object == obj);
		}

		void Add(TorqueObject obj, ITickObject tick)
		{
			if (!entries.Exists(e => e.Object == obj && e.Tick == tick))
			{
				entries.Add(new Entry { Object = obj, Tick = tick });
			}
		}

		List<ITickObject> Ticks(Entry entry)
		{
			List<ITickObject> ticks = new List<ITickObject>();
			if (entry.Tick != null)
			{
				ticks.Add(entry.Tick);
			}
			else
			{
				foreach (TorqueComponent component in entry.Object.Components.List)
				{
					if (component is ITickObject)
					{
						ticks.Add((ITickObject)component);
					}
				}
			}
			return ticks;
		}

		internal void Tick(float dt)
		{
			if (dt <= 0f)
			{
				return;
			}
			Entry[] snapshot = entries.ToArray();
			foreach (Entry entry in snapshot)
			{
				Move move = PlayerManager.Instance.MoveFor(entry.Object, dt);
				foreach (ITickObject tick in Ticks(entry))
				{
					if (entries.Contains(entry))
					{
						tick.ProcessTick(move, dt);
					}
				}
			}
			foreach (Entry entry in snapshot)
			{
				foreach (ITickObject tick in Ticks(entry))
				{
					if (entries.Contains(entry))
					{
						tick.InterpolateTick(0f);
					}
				}
			}
		}
	}

	public class Player
	{
		public InputMap InputMap { get; set; }
		public TorqueObject ControlObject { get; set; }
	}

	public class PlayerManager
	{
		Player[] players = { new Player(), new Player(), new Player(), new Player() };

		public static PlayerManager Instance { get; internal set; } = new PlayerManager();

		public Player GetPlayer(int playerIndex)
		{
			return players[playerIndex];
		}

		// The distinct input maps the players hold, each once.
		internal List<InputMap> HeldMaps()
		{
			List<InputMap> maps = new List<InputMap>();
			foreach (Player player in players)
			{
				if (player.InputMap != null && !maps.Contains(player.InputMap))
				{
					maps.Add(player.InputMap);
				}
			}
			return maps;
		}

		// The move of the player that controls the object, or null.
		internal Move MoveFor(TorqueObject obj, float dt)
		{
			foreach (Player player in players)
			{
				if (player.ControlObject == obj && player.InputMap != null)
				{
					return player.InputMap.MoveManager.Update(dt);
				}
			}
			return null;
		}
	}

	public class TorqueInputDevice
	{
		internal string Name;
		internal Dictionary<int, float> Values = new Dictionary<int, float>();

		// Fills in the current value of each object of the device (1 or 0 for buttons and keys).
		internal virtual void Read(Dictionary<int, float> values)
		{
		}

		internal float Value(int objectId)
		{
			float value;
			return Values.TryGetValue(objectId, out value) ? value : 0f;
		}
	}

	public class InputManager
	{
		List<TorqueInputDevice> devices = new List<TorqueInputDevice>();

		public static InputManager Instance { get; internal set; } = new InputManager();

		public InputManager()
		{
			for (int i = 0; i < 4; i++)
			{
				devices.Add(new XGamePadDevice(i));
			}
			devices.Add(new KeyboardInputDevice());
		}

		public TorqueInputDevice GetDevice(int deviceNumber)
		{
			return deviceNumber >= 0 && deviceNumber < devices.Count ? devices[deviceNumber] : null;
		}

		public int FindDevice(string name)
		{
			return devices.FindIndex(d => d.Name == name);
		}

		// Reads every device and fires the bindings of the held maps for each object whose value changed.
		internal void Process()
		{
			for (int device = 0; device < devices.Count; device++)
			{
				TorqueInputDevice input = devices[device];
				Dictionary<int, float> now = new Dictionary<int, float>();
				input.Read(now);
				Dictionary<int, float> before = input.Values;
				input.Values = now;
				foreach (KeyValuePair<int, float> pair in now)
				{
					float old;
					before.TryGetValue(pair.Key, out old);
					if (old != pair.Value)
					{
						Fire(device, pair.Key, old, pair.Value);
					}
				}
				foreach (KeyValuePair<int, float> pair in before)
				{
					if (pair.Value != 0f && !now.ContainsKey(pair.Key))
					{
						Fire(device, pair.Key, pair.Value, 0f);
					}
				}
			}
		}

		static void Fire(int device, int objectId, float old, float value)
		{
			foreach (InputMap map in PlayerManager.Instance.HeldMaps())
			{
				map.Fire(device, objectId, old, value);
			}
		}
	}

	public enum MoveMapTypes
	{
		Button = 0,
		TriggerAnalog = 1,
		TriggerDigital = 2,
		// MenuScreen binds (MoveMapTypes)9, 10 and 11 for the pad's vertical axis and the Down and Up keys.
		StickAnalogHorizontal = 8,
		StickAnalogVertical = 9,
		StickDigitalDown = 10,
		StickDigitalUp = 11,
		StickDigitalLeft = 12,
		StickDigitalRight = 13,
		// The whole stick of the pad (X and Y), and keys as stick directions; up is +Y as for the stock types,
		// which is how the menus that bind these read them.
		gamepadLeftStickYInverted = 14,
		gamepadRightStickYInverted = 15,
		keyboardYawPitchUp = 16,
		keyboardYawPitchDown = 17,
		keyboardYawPitchLeftInverted = 18,
		keyboardYawPitchRightInverted = 19,
	}

	public struct MoveStick
	{
		public float X;
		public float Y;
	}

	public struct MoveTrigger
	{
		public float Value;
	}

	public struct MoveButton
	{
		public bool Pushed;
	}

	public class Move
	{
		public MoveStick[] Sticks = new MoveStick[2];
		public MoveTrigger[] Triggers = new MoveTrigger[2];
		public MoveButton[] Buttons = new MoveButton[2];
	}

	// Builds the map's Move from its move bindings and the devices' current state.
	public class MoveManager
	{
		InputMap map;

		internal MoveManager(InputMap map)
		{
			this.map = map;
		}

		public Move Update(float dt)
		{
			Move move = new Move();
			foreach (InputMap.Binding binding in map.Bindings)
			{
				if (binding.Kind != InputMap.BindingKind.Move)
				{
					continue;
				}
				TorqueInputDevice device = InputManager.Instance.GetDevice(binding.Device);
				if (device == null)
				{
					continue;
				}
				float value = device.Value(binding.ObjectId);
				float down = value != 0f ? 1f : 0f;
				int i = binding.Index;
				switch (binding.MapType)
				{
					case MoveMapTypes.Button:
						move.Buttons[i].Pushed |= value != 0f;
						break;
					case MoveMapTypes.TriggerAnalog:
						move.Triggers[i].Value = System.Math.Max(move.Triggers[i].Value, value);
						break;
					case MoveMapTypes.TriggerDigital:
						move.Triggers[i].Value = System.Math.Max(move.Triggers[i].Value, down);
						break;
					case MoveMapTypes.StickAnalogHorizontal:
						move.Sticks[i].X += value;
						break;
					case MoveMapTypes.StickAnalogVertical:
						move.Sticks[i].Y += value;
						break;
					case MoveMapTypes.StickDigitalUp:
					case MoveMapTypes.keyboardYawPitchUp:
						move.Sticks[i].Y += down;
						break;
					case MoveMapTypes.StickDigitalDown:
					case MoveMapTypes.keyboardYawPitchDown:
						move.Sticks[i].Y -= down;
						break;
					case MoveMapTypes.StickDigitalLeft:
					case MoveMapTypes.keyboardYawPitchLeftInverted:
						move.Sticks[i].X -= down;
						break;
					case MoveMapTypes.StickDigitalRight:
					case MoveMapTypes.keyboardYawPitchRightInverted:
						move.Sticks[i].X += down;
						break;
					case MoveMapTypes.gamepadLeftStickYInverted:
						move.Sticks[i].X += device.Value((int)XGamePadDevice.GamePadObjects.LeftThumbX);
						move.Sticks[i].Y += device.Value((int)XGamePadDevice.GamePadObjects.LeftThumbY);
						break;
					case MoveMapTypes.gamepadRightStickYInverted:
						move.Sticks[i].X += device.Value((int)XGamePadDevice.GamePadObjects.RightThumbX);
						move.Sticks[i].Y += device.Value((int)XGamePadDevice.GamePadObjects.RightThumbY);
						break;
				}
			}
			for (int i = 0; i < move.Sticks.Length; i++)
			{
				move.Sticks[i].X = System.Math.Max(-1f, System.Math.Min(1f, move.Sticks[i].X));
				move.Sticks[i].Y = System.Math.Max(-1f, System.Math.Min(1f, move.Sticks[i].Y));
			}
			return move;
		}
	}

	public class InputMap
	{
		public delegate void MakeDelegate();
		public delegate void BreakDelegate();
		public delegate void ActionDelegate(float val);

		internal enum BindingKind
		{
			Command,
			Action,
			Move,
		}

		internal sealed class Binding
		{
			public BindingKind Kind;
			public int Device;
			public int ObjectId;
			public MakeDelegate Make;
			public BreakDelegate Break;
			public ActionDelegate Action;
			public MoveMapTypes MapType;
			public int Index;
		}

		internal List<Binding> Bindings = new List<Binding>();

		public InputMap()
		{
			MoveManager = new MoveManager(this);
		}

		public MoveManager MoveManager { get; set; }

		public bool BindCommand(int deviceNumber, int objectId, MakeDelegate makeDelegate, BreakDelegate breakDelegate)
		{
			return Bind(new Binding { Kind = BindingKind.Command, Device = deviceNumber, ObjectId = objectId, Make = makeDelegate, Break = breakDelegate });
		}

		public bool BindAction(int deviceNumber, int objectId, ActionDelegate actionDelegate)
		{
			return Bind(new Binding { Kind = BindingKind.Action, Device = deviceNumber, ObjectId = objectId, Action = actionDelegate });
		}

		public bool BindMove(int deviceNumber, int objectId, MoveMapTypes mapType, int moveIdx)
		{
			return Bind(new Binding { Kind = BindingKind.Move, Device = deviceNumber, ObjectId = objectId, MapType = mapType, Index = moveIdx });
		}

		public void UnbindAllInput(int deviceNumber)
		{
			Bindings.RemoveAll(b => b.Device == deviceNumber);
		}

		bool Bind(Binding binding)
		{
			Bindings.RemoveAll(b => b.Device == binding.Device && b.ObjectId == binding.ObjectId);
			Bindings.Add(binding);
			return true;
		}

		// Make and break run on press and release; an action gets the new value (1 pressed, 0 released, an
		// axis its value). Handlers may rebind the map: only bindings still in it when their turn comes fire.
		internal void Fire(int device, int objectId, float old, float value)
		{
			foreach (Binding binding in Bindings.ToArray())
			{
				if (binding.Device != device || binding.ObjectId != objectId || !Bindings.Contains(binding))
				{
					continue;
				}
				if (binding.Kind == BindingKind.Action)
				{
					if (binding.Action != null)
					{
						binding.Action(value);
					}
				}
				else if (binding.Kind == BindingKind.Command)
				{
					if (old == 0f && binding.Make != null)
					{
						binding.Make();
					}
					else if (value == 0f && binding.Break != null)
					{
						binding.Break();
					}
				}
			}
		}
	}
}
