using UnityEngine;

/* Controls the background music during the main game.  The music is played immediately by the billboard animation, so this mostly
 * keeps track of the game pitch value.  The pitch of the music is modified by the GlowBalloonController.
 */

public class MainGameMusic : MonoBehaviour {
		
	// Use this for initialization
	void Start() {
		if (!audio) {
			Debug.Log("Warning: MainGameMusic script attached to an object without AudioSource");
		}
	}
	
	public void StopMusic() {
		if (audio) {
			audio.Stop();
		}
	}
	
	/// <summary>
	/// Has effect only when an AudioSource is attached.
	/// </summary>
	public void ChangePitch(float pitch) {
		if (audio) {
			audio.pitch = pitch;
		}
	}
	
	/// <summary>
	/// Returns 0 without an AudioSource, which callers cannot tell apart from a real zero pitch.
	/// </summary>
	public float GetPitch() {
		if (audio) {
			return audio.pitch;
		}
		return 0.0f;
	}
}
