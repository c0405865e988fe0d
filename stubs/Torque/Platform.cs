// Stands in for Torque X 2D (GarageGames.Torque.Platform): the XNA pads and the keyboard as Torque input devices.
// Pad objects carry Torque's ids (GamePadObjects); keyboard objects are (int)Keys.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Sim;

namespace GarageGames.Torque.Platform
{
	/// <summary>
	/// Turns XNA pad and keyboard state into values keyed by Torque object id: Read gives each
	/// pad's sixteen buttons as 1 or 0, plus its stick axes and triggers as read, and the keyboard
	/// only its held keys, each as 1.
	/// </summary>
	public class XGamePadDevice : TorqueInputDevice
	{
		public enum GamePadObjects
		{
			Up = 1,
			Down = 2,
			Left = 4,
			Right = 8,
			Start = 16,
			Back = 32,
			LeftThumbStick = 64,
			RightThumbStick = 128,
			LeftShoulder = 256,
			RightShoulder = 512,
			A = 1024,
			B = 2048,
			X = 4096,
			Y = 8192,
			LeftThumbX = 16384,
			LeftThumbY = 32768,
			RightThumbX = 65536,
			RightThumbY = 131072,
			LeftTrigger = 262144,
			RightTrigger = 524288,
			LeftTriggerButton = 268435456,
			RightTriggerButton = 536870912,
		}

		static readonly Buttons[] buttons = { Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.Start, Buttons.Back, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.LeftTrigger, Buttons.RightTrigger };
		static readonly GamePadObjects[] objects = { GamePadObjects.Up, GamePadObjects.Down, GamePadObjects.Left, GamePadObjects.Right, GamePadObjects.Start, GamePadObjects.Back, GamePadObjects.LeftThumbStick, GamePadObjects.RightThumbStick, GamePadObjects.LeftShoulder, GamePadObjects.RightShoulder, GamePadObjects.A, GamePadObjects.B, GamePadObjects.X, GamePadObjects.Y, GamePadObjects.LeftTriggerButton, GamePadObjects.RightTriggerButton };

		PlayerIndex index;

		internal XGamePadDevice(int index)
		{
			this.index = (PlayerIndex)index;
			Name = "gamepad" + index;
		}

		public bool HasBeenDisconnected { get; private set; }

		internal override void Read(Dictionary<int, float> values)
		{
			GamePadState state = GamePad.GetState(index);
			HasBeenDisconnected = !state.IsConnected;
			for (int i = 0; i < buttons.Length; i++)
			{
				values[(int)objects[i]] = state.IsButtonDown(buttons[i]) ? 1f : 0f;
			}
			values[(int)GamePadObjects.LeftThumbX] = state.ThumbSticks.Left.X;
			values[(int)GamePadObjects.LeftThumbY] = state.ThumbSticks.Left.Y;
			values[(int)GamePadObjects.RightThumbX] = state.ThumbSticks.Right.X;
			values[(int)GamePadObjects.RightThumbY] = state.ThumbSticks.Right.Y;
			values[(int)GamePadObjects.LeftTrigger] = state.Triggers.Left;
			values[(int)GamePadObjects.RightTrigger] = state.Triggers.Right;
		}
	}

	internal class KeyboardInputDevice : TorqueInputDevice
	{
		internal KeyboardInputDevice()
		{
			Name = "keyboard";
		}

		internal override void Read(Dictionary<int, float> values)
		{
			foreach (Keys key in Keyboard.GetState().GetPressedKeys())
			{
				values[(int)key] = 1f;
			}
		}
	}
}
