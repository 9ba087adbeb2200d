/*
 * A GUI3DItem that adds nothing beyond the base class behaviour.
 */
using UnityEngine;

public class ControlButton : GUI3DItem 
{	
	void Update () {
	
	}
}
