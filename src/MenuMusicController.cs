using UnityEngine;

/* Controls the background music during the title screen.  The music box is created by the MainMenu script.  This is a persistent object, so we need to
 * check whether there currently is another music box and use that one if so, otherwise instantiate our own This class works similar to the GlobalSoundsController.
 */

public class MenuMusicController : MonoBehaviour {
    public MenuMusic menuMusic;
    private MenuMusic menuMusicInstance;
			
	void Awake() {
	  	// Reuses any MenuMusic still alive from an earlier scene, so only one plays. The prefab is
	  	// instantiated only when none exists.
	  	menuMusicInstance = FindObjectOfType(typeof(MenuMusic)) as MenuMusic;
		if (!menuMusicInstance) {
			menuMusicInstance = Instantiate(menuMusic) as MenuMusic;
		}
		// Play is also called on a reused instance, and Play on a playing AudioSource restarts it.
		menuMusicInstance.Play();
	}
}
