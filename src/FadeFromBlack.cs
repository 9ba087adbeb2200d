/*
 * Fades a black GUI texture from opaque to clear over fadetime seconds after Start.
 */
using UnityEngine;

public class FadeFromBlack : MonoBehaviour
{

    private float alphaFadeValue = 1;
    private float starttime;
    public float fadetime = 3;

    void Start()
    {

        starttime = Time.time;
    }

    void Update()
    {

        if (Time.time - starttime < fadetime)
        {
            // Each frame removes deltaTime/fadetime of alpha, so the total drop over fadetime is
            // about 1.
            alphaFadeValue -= Mathf.Clamp01(Time.deltaTime / fadetime);
            guiTexture.color = new Color(0, 0, 0, alphaFadeValue);
        }
    }

}
