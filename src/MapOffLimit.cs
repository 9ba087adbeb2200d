using UnityEngine;

/// <summary>
/// Any MovableItem entering this trigger has its behaviour disabled.
/// </summary>
public class MapOffLimit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The other collider needs a MovableItem on the same object; components on parents are
	/// ignored.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		MovableItem movable = other.GetComponent<MovableItem>();
		if(movable) {
			movable.DisableBehavior();
		}


	}

}
