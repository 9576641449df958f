// Stand-in for Unity's animation and audio types: holders that keep what is set; nothing is played out loud.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float weight, speed = 1f, normalizedSpeed = 1f, normalizedTime;
		public int layer;
		public WrapMode wrapMode;
	}

	// States by clip name; Play, CrossFade and Blend set their weights at once.
	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public string clip;
		internal Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!mStates.TryGetValue(name, out s)) mStates[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
				return s;
			}
		}
		public bool IsPlaying(string name) { AnimationState s; return mStates.TryGetValue(name, out s) && s.enabled; }
		public bool Play() { return clip != null && Play(clip); }
		// Plays the clip at full weight and stops the others of its layer.
		public bool Play(string name)
		{
			AnimationState played = this[name];
			foreach (AnimationState s in mStates.Values)
				if (s != played && s.layer == played.layer) { s.enabled = false; s.weight = 0f; }
			played.enabled = true; played.weight = 1f; played.normalizedTime = 0f;
			return true;
		}
		public void CrossFade(string name) { CrossFade(name, 0.3f); }
		public void CrossFade(string name, float fadeLength)
		{
			AnimationState faded = this[name];
			foreach (AnimationState s in mStates.Values)
				if (s != faded && s.layer == faded.layer) s.weight = 0f;
			faded.enabled = true; faded.weight = 1f;
		}
		public void Blend(string name, float targetWeight) { Blend(name, targetWeight, 0.3f); }
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			s.enabled = true; s.weight = targetWeight;
		}
		public void Stop() { foreach (AnimationState s in mStates.Values) { s.enabled = false; s.weight = 0f; } }
		public void SyncLayer(int layer) { }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	// Plays for the clip's length (in unscaled time), or until stopped; a looping source plays on.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time, panLevel = 1f, dopplerLevel = 1f, spread, minDistance = 1f, maxDistance = 500f, pan;
		public int timeSamples, priority = 128;
		public bool loop, ignoreListenerVolume, playOnAwake = true, bypassEffects, mute;
		public AudioVelocityUpdateMode velocityUpdateMode;
		public AudioRolloffMode rolloffMode;
		bool mPlaying;
		float mStartTime;
		public void Play() { mPlaying = true; mStartTime = Time.unscaledTime; }
		public void Stop() { mPlaying = false; }
		public bool isPlaying
		{
			get { return mPlaying && clip != null && (loop || Time.unscaledTime - mStartTime < clip.length); }
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
