/*
 * Maintains the PlayerPrefs keys that drive the rating prompt. When clear is set, Start deletes
 * them and returns. On a first run it stores the start date, thresholds and store URL. Then each
 * run resets the session and force flags, counts the launch and stores the whole days since the
 * first launch.
 */
using UnityEngine;
using System;

public class RateMyAppLoader : MonoBehaviour {

    public bool clear = false;
    
    public enum platformType {iOs, Android, Blackberry, WP8, Custom};
    public platformType platform;
    public string id;       // el nombre que usan las tiendas para identificar la aplicacion.
    
    [HideInInspector]
    public string url;

    /// <summary>
    /// These are copied to PlayerPrefs only on a first run, so later edits take effect only after
    /// the keys are cleared.
    /// </summary>
    public int numLaunchesToDeploy = 7;
    public int numDaysToDeploy = 3;
    public int maxTries = 3;

    void Start ()
    {
        if(clear)
        {
            // Returning skips counting, so the next run without clear starts over as a first run.
            Clear();
            return;
        }

        int launches =  PlayerPrefs.GetInt("_RateMyApp_launches", 0);
        // A zero count marks a first run or cleared keys, so the defaults and start date are
        // written once.
        if(launches == 0)
        {
            InitVariables();
        }

        PlayerPrefs.SetInt("_RateMyApp_shownThisSession", 0);
        int voted = PlayerPrefs.GetInt("_RateMyApp_voted");
        PlayerPrefs.SetInt("_RateMyApp_forceShow", 0);
       
        // Because this is incremented after the check, InitVariables runs only on the launch that
        // sees zero.
        PlayerPrefs.SetInt("_RateMyApp_launches", launches + 1);

        int year =  PlayerPrefs.GetInt("_RateMyApp_dateLaunchYear");
        int month =  PlayerPrefs.GetInt("_RateMyApp_dateLaunchMonth");
        int day =  PlayerPrefs.GetInt("_RateMyApp_dateLaunchDay");

        // The date keys exist here, because either this run or an earlier one wrote them in
        // InitVariables.
        System.DateTime startDate = new System.DateTime(year, month, day);

        // The cast truncates, so 2 days 23 hours counts as 2.
        int days =  (int)(System.DateTime.Now - startDate).TotalDays;
        PlayerPrefs.SetInt("_RateMyApp_days", days);
    }

    void InitVariables()
    {
        int day = System.DateTime.Now.Day;
        int month = System.DateTime.Now.Month;
        int year = System.DateTime.Now.Year;

        PlayerPrefs.SetInt("_RateMyApp_dateLaunchDay", day);
        PlayerPrefs.SetInt("_RateMyApp_dateLaunchMonth", month);
        PlayerPrefs.SetInt("_RateMyApp_dateLaunchYear", year);

		PlayerPrefs.SetInt("_RateMyApp_voted", 0);

        PlayerPrefs.SetInt("_RateMyApp_numMaxTries", maxTries);
        PlayerPrefs.SetInt("_RateMyApp_numLaunchesToDeploy", numLaunchesToDeploy);
        PlayerPrefs.SetInt("_RateMyApp_numDaysToDeploy", numDaysToDeploy);

        // Turns the store id into a platform link. Custom uses the id itself as the URL.
        switch(platform)
        {
            case platformType.iOs:
            url = "itms-apps://itunes.apple.com/app/id" + id;
            break;

            case platformType.Android:
            url = "market://details?id=" + id;
            break;

            case platformType.Blackberry:
            url = "appworld://content/" + id;
            break;

            case platformType.WP8:
            url = "ms-windows-store:REVIEW?PFN=" + id;
            break;

            case platformType.Custom:
            url = id;
            break;
        }

        // The accept button reads this key. It is written only on a first run.
        PlayerPrefs.SetString("_RateMyApp_url", url);
    }

    void Clear()
    {
		PlayerPrefs.DeleteKey("_RateMyApp_shownThisSession");
        PlayerPrefs.DeleteKey("_RateMyApp_voted");
		PlayerPrefs.DeleteKey("_RateMyApp_forceShow");
        PlayerPrefs.DeleteKey("_RateMyApp_launches");
        PlayerPrefs.DeleteKey("_RateMyApp_dateLaunchDay");
        PlayerPrefs.DeleteKey("_RateMyApp_dateLaunchMonth");
        PlayerPrefs.DeleteKey("_RateMyApp_dateLaunchYear");
        PlayerPrefs.DeleteKey("_RateMyApp_days");
		PlayerPrefs.DeleteKey("_RateMyApp_tries");
        PlayerPrefs.DeleteKey("_RateMyApp_numLaunchesToDeploy");
        PlayerPrefs.DeleteKey("_RateMyApp_numDaysToDeploy");
        PlayerPrefs.DeleteKey("_RateMyApp_numMaxTries");
    }
}
