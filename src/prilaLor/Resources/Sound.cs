using System.IO;
using System.Media;

namespace prilaLor.Resources
{
	/// <summary>
	/// A wav sound held in memory; the stream it is made from may be closed afterwards.
	/// </summary>
	public class Sound
	{
		private readonly SoundPlayer m_Player;

		public Sound(Stream stream)
		{
			MemoryStream wav = new MemoryStream();
			stream.CopyTo(wav);
			wav.Position = 0;
			m_Player = new SoundPlayer(wav);
			m_Player.Load();
		}

		public void Play() { m_Player.Play(); }

		public void PlayEndless() { m_Player.PlayLooping(); }

		public void Stop() { m_Player.Stop(); }
	}
}
