// Stand-in for the Unity engine's video module (UnityEngine.Video.VideoPlayer, VideoClip): a clip read
// from an uncompressed YUV4MPEG2 (.y4m) file knows its frames and frame rate; a playing player advances
// through the frames with the game's time. Nothing is drawn.
using System;
using System.Text;

namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		public ulong frameCount;
		public double frameRate = 30.0;

		internal static VideoClip FromY4M(byte[] data)
		{
			VideoClip clip = new VideoClip();
			string text = Encoding.ASCII.GetString(data);
			string header = text.Substring(0, Math.Max(0, text.IndexOf('\n')));
			foreach (string part in header.Split(' '))
			{
				if (part.StartsWith("F") && part.Contains(":"))
				{
					string[] r = part.Substring(1).Split(':');
					clip.frameRate = double.Parse(r[0]) / double.Parse(r[1]);
				}
			}
			for (int p = text.IndexOf("FRAME"); p >= 0; p = text.IndexOf("FRAME", p + 5)) clip.frameCount++;
			return clip;
		}
	}

	public class VideoPlayer : Behaviour
	{
		public VideoClip clip;
		bool playing;
		float startTime;
		AudioSource[] targets = new AudioSource[1];

		public bool isPlaying { get { return playing && clip != null && (ulong)frame < clip.frameCount; } }
		public ulong frameCount { get { return clip == null ? 0UL : clip.frameCount; } }
		public long frame
		{
			get
			{
				if (!playing || clip == null) return -1;
				return Math.Min((long)clip.frameCount, (long)((Time.time - startTime) * clip.frameRate));
			}
		}
		public void SetTargetAudioSource(ushort track, AudioSource source) { targets[track] = source; }
		public void EnableAudioTrack(ushort track, bool enabled) { }
		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}
		public void Stop() { playing = false; }
	}
}
