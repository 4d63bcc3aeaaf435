// Stand-in for the Unity engine: Animation. There are no clips here: any named state exists, and
// each lasts 1 s of game time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		private AnimationClip m_Clip;

		public WrapMode wrapMode { get; set; }

		// The default clip, named after the object that plays it.
		public AnimationClip clip
		{
			get
			{
				if (m_Clip == null)
				{
					m_Clip = new AnimationClip();
					m_Clip.name = gameObject.name;
				}
				return m_Clip;
			}
			set { m_Clip = value; }
		}

		public AnimationState this[string name]
		{
			get
			{
				if (!m_States.TryGetValue(name, out AnimationState state))
				{
					state = new AnimationState();
					state.name = name;
					state.wrapMode = wrapMode;
					m_States[name] = state;
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in m_States.Values)
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool Play()
		{
			return Play(clip.name);
		}

		// Stops the other states; a state already playing goes on from where it is.
		public bool Play(string animation)
		{
			AnimationState played = this[animation];
			foreach (AnimationState state in m_States.Values)
			{
				if (state != played)
				{
					state.Stop();
				}
			}
			played.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in m_States.Values)
			{
				state.Stop();
			}
		}

		internal void Advance(float deltaTime)
		{
			if (!enabled)
			{
				return;
			}
			foreach (AnimationState state in m_States.Values)
			{
				if (state.enabled)
				{
					state.Advance(deltaTime);
				}
			}
		}

		internal override void AfterClone()
		{
			m_States = new Dictionary<string, AnimationState>();
			m_Clip = null;
		}
	}

	public class AnimationState
	{
		public string name { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }

		internal void Stop()
		{
			enabled = false;
			time = 0f;
		}

		internal void Advance(float deltaTime)
		{
			time += deltaTime * speed;
			if (wrapMode == WrapMode.Loop)
			{
				time = time % length;
				if (time < 0f)
				{
					time += length;
				}
			}
			else if (wrapMode == WrapMode.ClampForever)
			{
				time = Mathf.Clamp(time, 0f, length);
			}
			else if (time >= length || time < 0f)
			{
				// A PingPong state also ends here after one pass, unlike Unity, where it plays
				// forward and back again without stopping.
				Stop();
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length
		{
			get { return 1f; }
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
