/*
 * A persistent menu-music player that survives scene loads and can be stopped or removed.
 */
using UnityEngine;

public class MenuMusic : MonoBehaviour {
	
	// Use this for initialization
	void Start () {	
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void Play() {
		this.audio.Play();
	}
	
	public void Stop() {
		this.audio.Stop();
	}
	
	/// <summary>
	/// Stops playback before the object is destroyed.
	/// </summary>
	public void StopAndDestroy() {
		this.audio.Stop();
		GameObject.Destroy(this.gameObject);
	}
}
