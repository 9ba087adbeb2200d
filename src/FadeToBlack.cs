/*
 * Holds the scene for five seconds, then fades a black GUI texture in. After ten seconds it loads
 * the next scene.
 */
using UnityEngine;

public class FadeToBlack : MonoBehaviour
{

    private float alphaFadeValue = 0;

    public float fadetime = 3;

    private float starttime;

    void Start()
    {
        starttime = Time.time;
    }

    void Update()
    {
        if ((Time.time - starttime) > 5f)
        {
            // With fadetime 3, alpha reaches 1 about eight seconds in, before the ten-second load.
            alphaFadeValue += Mathf.Clamp01(Time.deltaTime / fadetime);

           guiTexture.color = new Color(0, 0, 0, alphaFadeValue);
        }

        if ((Time.time - starttime) > 10f)
        {
            // CreditsScreen is loaded only when the current scene equals this presentationScreens
            // entry.
            if (Application.loadedLevelName == ScenesController.presentationScreens[119])
            {
                Application.LoadLevel("CreditsScreen");
            }
            else
            {
                Application.LoadLevel("LevelGroupSelection");
            }

        }
    }

}
