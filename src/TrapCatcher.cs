using UnityEngine;

/// <summary>
/// Pulls any ring that enters to its centre and disables it.
/// </summary>
public class TrapCatcher : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other) {
        Ring newRing = other.GetComponent<Ring>();
        if (newRing)
        {
            newRing.transform.position = transform.position;
            newRing.DisableBehavior();
        }
    }
}
