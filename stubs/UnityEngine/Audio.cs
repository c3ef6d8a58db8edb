// Stand-in of the Unity engine (UnityEngine): audio. Nothing is heard; a source keeps its clip,
// volume and play state, and a clip that does not loop stops after its length (read from the
// WAV or Ogg header) of real time.
using System;

namespace UnityEngine
{
	public enum AudioVelocityUpdateMode { Fixed }

	public class AudioClip : Object
	{
		public bool isReadyToPlay { get { return true; } }
		public float length { get; private set; }

		internal static AudioClip fromBytes (byte[] d, string name)
		{
			float len = 0;
			if (d.Length >= 44 && d[0] == 'R' && d[1] == 'I' && d[2] == 'F' && d[3] == 'F') {
				// Length of the "data" chunk over the byte rate.
				int rate = BitConverter.ToInt32 (d, 28);
				for (int at = 12; at + 8 <= d.Length; at += 8 + BitConverter.ToInt32 (d, at + 4)) {
					if (d[at] == 'd' && d[at + 1] == 'a' && d[at + 2] == 't' && d[at + 3] == 'a') {
						len = rate > 0 ? BitConverter.ToInt32 (d, at + 4) / (float) rate : 0;
						break;
					}
				}
			}
			else if (d.Length >= 58 && d[0] == 'O' && d[1] == 'g' && d[2] == 'g' && d[3] == 'S') {
				// The last page's granule position (samples) over the Vorbis sample rate.
				int rate = BitConverter.ToInt32 (d, 40);
				for (int at = d.Length - 27; at >= 0; at--) {
					if (d[at] == 'O' && d[at + 1] == 'g' && d[at + 2] == 'g' && d[at + 3] == 'S') {
						len = rate > 0 ? BitConverter.ToInt64 (d, at + 6) / (float) rate : 0;
						break;
					}
				}
			}
			return new AudioClip () { name = name, length = len };
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private bool playing;
		private float started, pausedAt = -1;

		public AudioClip clip { get { return _clip; } set { _clip = value; playing = false; } }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
		public float dopplerLevel { get; set; } = 1;
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		public bool ignoreListenerVolume { get; set; }

		public bool isPlaying {
			get { return playing && pausedAt < 0 && _clip != null && (loop || Time.realtimeSinceStartup - started < _clip.length); }
		}

		public void Play ()
		{
			if (pausedAt >= 0 && playing) started += Time.realtimeSinceStartup - pausedAt;
			else started = Time.realtimeSinceStartup;
			pausedAt = -1;
			playing = true;
		}

		public void Stop ()
		{
			playing = false;
			pausedAt = -1;
		}

		public void Pause ()
		{
			if (isPlaying) pausedAt = Time.realtimeSinceStartup;
		}
	}
}
