using UnityEngine;

/// <summary>
/// Destroys its GameObject once its sound has started and then stopped, or at once if there is no
/// AudioSource.
/// </summary>
public class OneTimeAudioObject : MonoBehaviour {
	private bool wasPlayed;
	
	// Use this for initialization
	void Start () {
		if (!audio) {
			Done();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (audio) {
			// wasPlayed keeps the object alive through any frames before playback begins.
			if (audio.isPlaying && !wasPlayed)
				wasPlayed = true;
			else if (!audio.isPlaying && wasPlayed)
				Done();
		}
	}
	
	void Done() {
		DestroyObject(gameObject);
	}
}
