// Stand-in for the Unity engine, written for this project: legacy clip playback; a clip plays for its length (or forever when it loops) in game time.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
		string m_playing;
		float m_start;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public bool isPlaying { get { return m_playing != null && IsPlaying(m_playing); } }

		public void AddClip(AnimationClip c, string newName)
		{
			m_clips[newName] = c;
			if (clip == null)
				clip = c;
		}

		public void RemoveClip(string clipName) { m_clips.Remove(clipName); }
		public int GetClipCount() { return m_clips.Count; }

		public AnimationClip GetClip(string clipName)
		{
			if (clipName == null)
				return null;
			if (m_clips.TryGetValue(clipName, out AnimationClip c))
				return c;
			return clip != null && clip.name == clipName ? clip : null;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			if (GetClip(animation) == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			// Only the clip name and start time are kept, and nothing is sampled onto the object,
			// unlike Unity, which animates the object's properties from the clip.
			m_playing = animation;
			m_start = Time.time;
			return true;
		}

		public void Stop() { m_playing = null; }

		public void Stop(string animation)
		{
			if (m_playing == animation)
				m_playing = null;
		}

		public bool IsPlaying(string animation)
		{
			AnimationClip c = m_playing == animation ? GetClip(animation) : null;
			if (c == null)
				return false;
			WrapMode mode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
			return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || Time.time - m_start < c.length;
		}
	}
}
