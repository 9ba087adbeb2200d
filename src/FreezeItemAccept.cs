/*
 * An empty MonoBehaviour: its Start and Update do nothing.
 */
using UnityEngine;

public class FreezeItemAccept : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
