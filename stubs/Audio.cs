// Stand-in for the handheld's audio: nothing is heard; a line `sound play NAME` is printed when a
// sound starts and `sound stop NAME` when a playing one stops.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Audio
{
	public class Sound
	{
		internal readonly string Name;

		public Sound(string filename)
		{
			Name = Path.GetFileName(filename);
		}

		public SoundPlayer CreatePlayer()
		{
			return new SoundPlayer(this);
		}
	}

	public class SoundPlayer
	{
		private readonly Sound m_sound;
		private bool m_playing;

		public float Volume { get; set; }
		public bool Loop { get; set; }

		internal SoundPlayer(Sound sound)
		{
			m_sound = sound;
			Volume = 1.0f;
		}

		public void Play()
		{
			m_playing = true;
			Console.WriteLine("sound play " + m_sound.Name);
		}

		public void Stop()
		{
			if (!m_playing)
				return;
			m_playing = false;
			Console.WriteLine("sound stop " + m_sound.Name);
		}
	}
}
