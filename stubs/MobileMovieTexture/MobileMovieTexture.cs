// Stand-in for the Mobile Movie Texture plugin's MMT.MobileMovieTexture (plays for `length` seconds of frame time from Start, then raises onFinished; draws nothing).
using UnityEngine;

namespace MMT
{
	public delegate void OnFinished(MobileMovieTexture sender);

	public class MobileMovieTexture : MonoBehaviour
	{
		/// <summary>Host setting: how long the movie plays, in seconds.</summary>
		public float length = 3f;

		public event OnFinished onFinished;

		private bool playing;
		private float playTime;

		private void Start()
		{
			playing = true;
			playTime = 0f;
			Debug.Log("MobileMovieTexture stand-in: playing " + name + " for " + length + " s");
		}

		private void Update()
		{
			if (!playing)
				return;
			playTime += Time.deltaTime;
			if (playTime < length)
				return;
			playing = false;
			Debug.Log("MobileMovieTexture stand-in: " + name + " finished");
			if (onFinished != null)
				onFinished(this);
		}

		public void Stop()
		{
			if (playing)
				Debug.Log("MobileMovieTexture stand-in: " + name + " stopped");
			playing = false;
		}
	}
}
