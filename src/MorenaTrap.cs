using UnityEngine;

/// <summary>
/// Only plays the bite animation on ring contact. The ring itself is left untouched.
/// </summary>
public class MorenaTrap : MonoBehaviour {

	private MorenaAC animController;

	// Use this for initialization
	void Start () {
		animController = GetComponentInChildren<MorenaAC>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other) {
        Ring newRing = other.GetComponent<Ring>();
        if (newRing)
        {
            if (animController)
            {
                animController.DoBiteAnim();
            }            
        }
    }
}
