/*
 * Tracks, from the stack side, the parent rings of overlapping RingChecker triggers, keeping one
 * entry per RingId. A ring is added only if ring.IsStacked() is true. Stay retries on every
 * physics step, so a ring that becomes stacked while still overlapping is added at that point.
 * Exit removes every entry with that RingId.
 */
using UnityEngine;
using System.Collections.Generic;

public class StackChecker : MonoBehaviour {

	/// <summary>
	/// Stays -1 until it is assigned through ID; RingChecker records this value.
	/// </summary>
	private int id = -1;

	List<Ring> stackedRings = new List<Ring>(); 

	private void OnTriggerEnter(Collider other) {
		//Get different Rings
		RingChecker ringChecker = other.GetComponent<RingChecker>();
		if(ringChecker) {
			AddRing( ringChecker.ParentRing);
		} 
	}
	
	private void OnTriggerStay(Collider other) {
		//Get different Checkers
		RingChecker ringChecker = other.GetComponent<RingChecker>();
		if(ringChecker) {
			AddRing( ringChecker.ParentRing);
		} 
	}
	
	private void OnTriggerExit(Collider other) {
		//Get different Checkers
		RingChecker ringChecker = other.GetComponent<RingChecker>();
		if(ringChecker) {
			RemoveRing( ringChecker.ParentRing);
		} 
	}

	public int ID {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	public List<Ring> GetStackedRings() {
		return stackedRings;
	}

	public void ClearStackedRings() {
		stackedRings.Clear();
	}

	private void AddRing(Ring ring) {
		if(!stackedRings.Exists(movable => movable.RingId == ring.RingId) && ring.IsStacked()) {
			stackedRings.Add(ring);
		}
	}
	
	private void RemoveRing(Ring ring) {	
		stackedRings.RemoveAll(movable => movable.RingId == ring.RingId);
	}
}
