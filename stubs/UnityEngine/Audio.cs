// Stand-in for the Unity engine: AudioSource and AudioClip.
// Nothing is heard: a source keeps its state, and each clip that starts prints its name. A playing
// source stops by itself once its clip's length, divided by the pitch, has passed in unscaled time
// since Play, unless it loops.

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// There is no sound data: every clip is a placeholder of the same length.
		public float length
		{
			get { return 1f; }
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private bool m_Playing;
		// When Play was called, in Time.realtimeSinceStartup
		private float m_PlayTime;

		// A new clip stops the one playing.
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				m_Playing = false;
			}
		}

		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && Time.realtimeSinceStartup - m_PlayTime >= PassLength())
				{
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		// Starts the clip from its beginning, and prints its name in place of the sound; without a
		// clip nothing plays.
		public void Play()
		{
			m_Playing = m_Clip != null;
			m_PlayTime = Time.realtimeSinceStartup;
			if (m_Playing)
			{
				System.Console.WriteLine("[Audio] " + m_Clip.name);
			}
		}

		public void Stop()
		{
			m_Playing = false;
		}

		// A pitch of 0 holds the clip still: it never ends.
		private float PassLength()
		{
			return m_Clip.length / Mathf.Abs(pitch);
		}
	}
}
