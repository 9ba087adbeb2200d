/*
 * Keeps one persistent button-sound player that any code can trigger through the static
 * PlayButtonSound.
 */
using UnityEngine;

/* Controls global sound effects such as button clicks */

public class GlobalSoundsController : MonoBehaviour {
	public AudioSource buttonSound;
	
	public static GlobalSoundsController currentInstance = null;
	protected bool currentSingleton;
	
	void Awake() {
		if (currentInstance == null) {
			currentInstance = this;
			currentSingleton = true;
		}
		else {
			Debug.Log("Warning: Trying to instantiate more than one GlobalSoundsController");
			Destroy(gameObject);
		}
		
		// A duplicate stops here, so only the first instance claims the sound and survives scene
		// loads.
		if (!currentSingleton) return;
		
		// Initialize and destroy on load
		if (buttonSound) {
			// Parenting the sound to this object makes it persist along with it.
			buttonSound.transform.parent = transform;
		}
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy() {
		// Only the owning instance clears the slot, so a destroyed duplicate leaves the live one
		// in place.
		if (currentSingleton) {
			currentInstance = null;
		}
	}
	
	public static void PlayButtonSound() {
		if (currentInstance != null && currentInstance.buttonSound) {
			currentInstance.buttonSound.Play();
		}
	}
}
