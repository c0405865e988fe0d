// Stands in for Torque X 2D (GarageGames.Torque.XNA, .Materials and .Util): the engine component with its game
// time scale and sound device, render materials, and interpolation modes.
using Microsoft.Xna.Framework.Audio;

namespace GarageGames.Torque.XNA
{
	public class TorqueEngineComponent
	{
		public TorqueEngineComponent()
		{
			GameTimeScale = 1f;
			SFXDevice = new AudioEngine(null);
		}

		public float GameTimeScale { get; set; }
		public AudioEngine SFXDevice { get; private set; }
	}
}

namespace GarageGames.Torque.Materials
{
	public class RenderMaterial
	{
		public string EffectFilename { get; set; }
	}
}

namespace GarageGames.Torque.Util
{
	public enum InterpolationMode
	{
		Linear,
	}
}
