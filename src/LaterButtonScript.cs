/*
 * Handles the later button of a rating prompt: it counts the refusal, doubles both thresholds and
 * hides the prompt.
 */
using UnityEngine;

public class LaterButtonScript : MonoBehaviour {

    public GameObject parentObject;

    private GUI3DItem buttonItem;

    void Start()
    {
        buttonItem = GetComponent<GUI3DItem>();
        buttonItem.SetInputClickListener(OnClickListener);
    }

    void OnClickListener(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        PlayerPrefs.SetInt ("_RateMyApp_tries", PlayerPrefs.GetInt ("_RateMyApp_tries", 0 ) + 1);
        // Doubling delays the next prompt. For example, a launch threshold of 7 becomes 14, then
        // 28 after another refusal.
        PlayerPrefs.SetInt("_RateMyApp_numLaunchesToDeploy", PlayerPrefs.GetInt("_RateMyApp_numLaunchesToDeploy") * 2);
        PlayerPrefs.SetInt("_RateMyApp_numDaysToDeploy", PlayerPrefs.GetInt("_RateMyApp_numDaysToDeploy") * 2);

        parentObject.SetActive(false);
    }
	
}
