// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Audio). Nothing is heard; an AudioCategory keeps the volume it
// is set to (shared per category name, so copies of the struct agree), and a Cue knows whether it is playing.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
	public enum AudioStopOptions
	{
		AsAuthored,
		Immediate,
	}

	public struct AudioCategory
	{
		static Dictionary<string, float> volumes = new Dictionary<string, float>();
		string name;

		public AudioCategory(string name)
		{
			this.name = name;
		}

		public string Name { get { return name; } }

		// Stand-in hook: the volume last set (1 until then).
		public float Volume
		{
			get
			{
				float volume;
				lock (volumes)
				{
					return volumes.TryGetValue(name, out volume) ? volume : 1f;
				}
			}
		}

		public void SetVolume(float volume)
		{
			lock (volumes)
			{
				volumes[name] = volume;
			}
		}
	}

	public class AudioEngine : IDisposable
	{
		public AudioEngine(string settingsFile)
		{
		}

		public AudioCategory GetCategory(string name)
		{
			return new AudioCategory(name);
		}

		public void Update()
		{
		}

		public void Dispose()
		{
		}
	}

	public class Cue : IDisposable
	{
		public Cue(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public bool IsPlaying { get; private set; }

		public void Play()
		{
			IsPlaying = true;
		}

		public void Stop(AudioStopOptions options)
		{
			IsPlaying = false;
		}

		public void Dispose()
		{
		}
	}
}
