// Stand-in for the Unity engine's AudioSource: keeps its settings and play state; a sound plays (after its
// delay) for the clip's length over the pitch in unscaled time, or on while it loops. Nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		const float delaySampleRate = 44100f;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float spatialBlend;
		public bool bypassReverbZones;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float panStereo;
		public float spread;
		public float reverbZoneMix = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;

		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_StartedAt;
		[NonSerialized] float m_Delay;

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null || !isActiveAndEnabled) return false;
				return loop || Time.realtimeSinceStartup < m_StartedAt + m_Delay + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
			}
		}

		public void Play() { Play(0UL); }

		// delay in samples at 44.1 kHz
		public void Play(ulong delay)
		{
			m_Playing = true;
			m_StartedAt = Time.realtimeSinceStartup;
			m_Delay = delay / delaySampleRate;
		}

		public void Stop() { m_Playing = false; }
	}
}
