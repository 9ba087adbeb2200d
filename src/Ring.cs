/*
 * A movable ring that counts as stacked when its two RingChecker colliders report a shared
 * non-negative stack ID. Each frame, Update compares the stacked state with the previous one,
 * swapping the material and playing a sound on the change into stacked. While stacked, it sets
 * heavier drag and mass. A separate coroutine can watch whether the ring stays near the position
 * where the check began for a given time, and records the result for callers to poll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ring : MovableItem
{
	public int RingId{
		set{ringId = value;}
		get{return ringId;}
	}

	public int CurrentMapTile{
		set{currentMapTile = value;}
		get{return currentMapTile;}
	}
	public Transform centerOfMass;
	public RingChecker checkCollider1; // drag in pairs
	/// <summary>
	/// Both checkers must be assigned, because Start sets their ParentRing without checking for
	/// null.
	/// </summary>
	public RingChecker checkCollider2;
	public Material normalMaterial;
	public Material stackedMaterial;
	public RingArrow arrow;

	private int ringId = -1;
	private int currentMapTile = -1;
	private Renderer meshRenderer;
	private bool wasStacked = false;
	public override void Awake()
	{
		base.Awake();
		type = MovableItem.ItemType.Ring;
		// Drag and mass are captured here so Update can restore them whenever the ring is not
		// stacked.
		originalDrag = rigidbody.drag;
		originalMass = rigidbody.mass;
	}
	public override void Start ()
	{
		base.Start();
		if(centerOfMass){
			rigidbody.centerOfMass = centerOfMass.localPosition;
		}
		meshRenderer = GetComponentInChildren<Renderer>();

		checkCollider1.ParentRing = this;
		checkCollider2.ParentRing = this;
	}
	public override void Update ()
	{
		base.Update();

		bool stacked = IsStacked();
		if(meshRenderer && normalMaterial && stackedMaterial){
			if(wasStacked && !stacked){
				meshRenderer.material = normalMaterial;
				wasStacked = false;
			}
			else if(!wasStacked && stacked){
				meshRenderer.material = stackedMaterial;
				wasStacked = true;
				// The sound plays only on the transition into stacked, not on every stacked frame.
				audio.Play();
			}
		}

		if(stacked){
			rigidbody.drag = stackedDrag;
			rigidbody.mass = stackedMass;
		}
		else{
			rigidbody.drag = originalDrag;
			rigidbody.mass = originalMass;
		}
	}
	public override void FixedUpdate ()
	{
		base.FixedUpdate();
		if(IsStacked() && rigidbody.IsSleeping()){
		}
	}
	public override void DisableSecondaryBehaviors ()
	{
		base.DisableSecondaryBehaviors ();
		if(arrow){
			arrow.PauseBlink();
			arrow.gameObject.SetActive(false);
		}
	}

	public void DoChangeTileActions(){
		checkCollider1.ClearStackIDs();
		checkCollider2.ClearStackIDs();
	}

	public bool IsStacked(){
		if(checkCollider1 && checkCollider2 && checkCollider1.IsStacked() && checkCollider1.IsStacked()){
			List<int> checker1IDs = checkCollider1.GetStackIDs();
			List<int> checker2IDs = checkCollider2.GetStackIDs();
			int size1 = checker1IDs.Count;
			int size2 = checker2IDs.Count;
			// Any shared ID counts. Lists {2, 5} and {7, 5} match on 5, while {-1} and {-1} don't,
			// because negative IDs are excluded.
			for(int i = 0; i < size1; i++){
				for(int j = 0; j < size2; j++){
					if(checker1IDs[i] == checker2IDs[j] && checker1IDs[i] >= 0){
						return true;
					}
				}
			}
		}
		return false;
	}

	private Vector3 lastStackedPosition = Vector3.zero;
	private float endPosDiffCheck = 2;
	private Task staticStackChecker;
	private float originalDrag;
	private float originalMass;
	/// <summary>
	/// Applied by Update while stacked: drag 7 and mass 20 replace the rigidbody's own values.
	/// </summary>
	private float stackedDrag = 7;
	private float stackedMass = 20;
	private bool wasStaticStackedLastCheck = false;

	public void StartStaticStackedCheck(float seconds){
		if(staticStackChecker != null && staticStackChecker.Running){
			staticStackChecker.Stop();
		}
		staticStackChecker = new Task(CheckIfStaticStacked(seconds), true);
	}
	public void StopStaticStackedCheck(){
		if(staticStackChecker != null && staticStackChecker.Running){
			staticStackChecker.Stop();
		}
	}
	public bool IsCheckingIfStaticStacked(){
		if(staticStackChecker != null){
			return staticStackChecker.Running;
		}
		return false;
	}
	public bool WasStaticStackedLastCheck(){
		return wasStaticStackedLastCheck;
	}
	IEnumerator CheckIfStaticStacked(float staticStackSeconds)
	{
		// The flag is cleared first, so a check that is stopped or fails reads false afterwards.
		wasStaticStackedLastCheck = false;
		lastStackedPosition = transform.position;
		float secondsCount = 0;
		while(secondsCount < staticStackSeconds){
			yield return new WaitForEndOfFrame();
			secondsCount += Time.deltaTime;
			float posChange = Vector3.Distance(lastStackedPosition, transform.position);
			// Moving more than endPosDiffCheck (2 units) from the starting position ends the check
			// early and leaves the flag false. Staying within it for staticStackSeconds sets the
			// flag true.
			if(posChange > endPosDiffCheck){
				yield break;
			}
		}
		wasStaticStackedLastCheck = true;
	}
}
