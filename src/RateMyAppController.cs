/*
 * Decides on enable whether to show the rating prompt, using counters and thresholds kept in
 * PlayerPrefs by RateMyAppLoader and the buttons. When it shows the prompt, it marks the session
 * so the prompt appears once per launch. It always clears both force flags, so each flag lasts one
 * enable.
 */
using UnityEngine;

public class RateMyAppController : MonoBehaviour {

	public GameObject controllerContainer;

    private int numLaunchesToDeploy;
    private int numDaysToDeploy;
    private int numMaxTries;

    private int launches;
    private int days;
	private int tries;

	private bool voted;

    private string url;

	public bool isCreditScene;

	void OnEnable () {

		launches = PlayerPrefs.GetInt("_RateMyApp_launches");
		days = PlayerPrefs.GetInt("_RateMyApp_days");

		voted = PlayerPrefs.GetInt("_RateMyApp_voted") == 1;
		tries = PlayerPrefs.GetInt("_RateMyApp_tries");

		bool shownThisSession = PlayerPrefs.GetInt("_RateMyApp_shownThisSession") == 1;
		bool forceShow = PlayerPrefs.GetInt("_RateMyApp_forceShow") == 1;
		bool sudoforceShow = PlayerPrefs.GetInt("_RateMyApp_sudoforceShow") == 1;

		numLaunchesToDeploy = PlayerPrefs.GetInt("_RateMyApp_numLaunchesToDeploy");
		numDaysToDeploy = PlayerPrefs.GetInt("_RateMyApp_numDaysToDeploy");
		numMaxTries = PlayerPrefs.GetInt("_RateMyApp_numMaxTries");

        url = PlayerPrefs.GetString("_RateMyApp_url");

		Debug.Log("days: " + days + " launches: " + launches + " voted: " + voted + " tries: " + tries + " shown: " + shownThisSession);

		// On the credits scene, only sudoforceShow shows the prompt. Elsewhere a vote blocks it.
		// Otherwise forceShow shows it, or so does reaching either threshold while tries ≤
		// numMaxTries and the prompt is unshown this session. For example, launches 7 against
		// threshold 7 with tries 0 shows it.
		if( (sudoforceShow && isCreditScene) || (
			isCreditScene == false &&
			!voted &&
			( ( ( (launches >= numLaunchesToDeploy) || (days >= numDaysToDeploy) ) &&
			(tries <= numMaxTries) &&
			!shownThisSession ) ||
			forceShow ) ) )
		{
			controllerContainer.SetActive(true);
			PlayerPrefs.SetInt("_RateMyApp_shownThisSession", 1);
			Debug.Log("showing");
		}
		else
		{
			controllerContainer.SetActive(false);
		}

		PlayerPrefs.SetInt("_RateMyApp_forceShow", 0);
		PlayerPrefs.SetInt("_RateMyApp_sudoforceShow", 0);
	}

}
