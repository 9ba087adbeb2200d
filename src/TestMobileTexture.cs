/*
 * Plays a movie texture and loads IntroScreen when the movie finishes or when the left mouse
 * button is pressed.
 */
using UnityEngine;

[RequireComponent(typeof(MMT.MobileMovieTexture))]
public class TestMobileTexture : MonoBehaviour {
	
	MMT.MobileMovieTexture m_movieTexture;
	
	// Use this for initialization
	void Awake () {
		m_movieTexture = GetComponent<MMT.MobileMovieTexture>();
		// Subscribing in Awake registers the handler before any Update or playback end.
		m_movieTexture.onFinished += OnFinished;
	}
	
	void OnFinished(MMT.MobileMovieTexture sender)
	{
		Application.LoadLevel("IntroScreen");
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            m_movieTexture.Stop();
            // The click path stops the movie itself before loading.
            Application.LoadLevel("IntroScreen");
        }
	}
}
