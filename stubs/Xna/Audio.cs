// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Audio). Nothing is heard; a Cue knows whether it is playing.
using System;

namespace Microsoft.Xna.Framework.Audio
{
	public enum AudioStopOptions
	{
		AsAuthored,
		Immediate,
	}

	public struct AudioCategory
	{
		public void SetVolume(float volume)
		{
		}
	}

	public class AudioEngine : IDisposable
	{
		public AudioEngine(string settingsFile)
		{
		}

		public AudioCategory GetCategory(string name)
		{
			return new AudioCategory();
		}

		public void Dispose()
		{
		}
	}

	public class Cue : IDisposable
	{
		public Cue(string name)
		{
		}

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
