/*
 * Handles the accept button of a rating prompt: clicking opens the stored store URL and sets the
 * voted flag in PlayerPrefs. One second later it hides the prompt and reloads the scene, or loads
 * MainMenu from CreditsScreen.
 */
using UnityEngine;

public class AcceptButtonScript : MonoBehaviour
{

    public GameObject parentObject;

    private GUI3DItem buttonItem;

    private string url;

    void OnEnable()
    {
        url = PlayerPrefs.GetString("_RateMyApp_url");
        buttonItem = GetComponent<GUI3DItem>();
        buttonItem.SetInputClickListener(OnClickListener);
    }

    void OnClickListener(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        // This is read again on click, so a URL stored after OnEnable still gets used.
        url = PlayerPrefs.GetString("_RateMyApp_url");
        Debug.Log(url);
        Application.OpenURL(url);
        PlayerPrefs.SetInt("_RateMyApp_voted", 1);
        Invoke("ReloadLevel", 1f);
    }

    void ReloadLevel()
    {
        parentObject.SetActive(false);

        if (Application.loadedLevelName == "CreditsScreen")
            Application.LoadLevel("MainMenu");
        else
            Application.LoadLevel(Application.loadedLevel);
    }
}
