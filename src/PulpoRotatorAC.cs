using UnityEngine;

public class PulpoRotatorAC : PulpoAC {

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
}
