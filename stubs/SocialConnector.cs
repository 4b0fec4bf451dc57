// Stand-in for the SocialConnector plug-in (the phone's share sheet): a share prints and records its
// text, URL and image path.
using System.Collections.Generic;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public static readonly List<string[]> shared = new List<string[]>();
		public static void Share(string text, string url) { Share(text, url, null); }
		public static void Share(string text, string url, string imagePath)
		{
			shared.Add(new[] { text, url, imagePath });
			UnityEngine.Debug.Log("Share: " + text + " | " + url + (imagePath == null ? string.Empty : " | " + imagePath));
		}
	}
}
