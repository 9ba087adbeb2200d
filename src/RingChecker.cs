/*
 * Keeps the IDs of the StackChecker triggers that currently overlap this trigger, so IsStacked
 * reports whether its ring touches any stack. Enter and Stay both add an ID, skipping IDs already
 * held, and Exit removes it. ParentRing is assigned from outside and is read by StackChecker.
 */
using UnityEngine;
using System.Collections.Generic;

public class RingChecker : MonoBehaviour {

	private Ring ring;

	List<int> stackIDs = new List<int>(); 
	


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnTriggerEnter(Collider other) {
		//Get different stacks
		StackChecker stack = other.GetComponent<StackChecker>();
		if(stack) {
			AddStack( stack );
		} 
	}
	
	void OnTriggerStay(Collider other) {
		//Get different stacks
		StackChecker stack = other.GetComponent<StackChecker>();
		if(stack) {
			AddStack( stack );
		} 
	}
	
	void OnTriggerExit(Collider other) {
		//Get different stacks
		StackChecker stack = other.GetComponent<StackChecker>();
		if(stack) {
			RemoveStack( stack );
		} 
	}

	public Ring ParentRing {
		get {
			return ring;
		}
		set {
			ring = value;
		}
	}

	public bool IsStacked() {
		if(stackIDs.Count > 0) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Returns the list itself, not a copy, so callers see later changes, and ClearStackIDs empties
	/// it for them too.
	/// </summary>
	public List<int> GetStackIDs() {
		return stackIDs;
	}

	public void ClearStackIDs() {
		stackIDs.Clear();
	}

	private void AddStack(StackChecker stack) {
		if(!stackIDs.Exists(id => id == stack.ID)) {
			stackIDs.Add(stack.ID);
		}
	}

	private void RemoveStack(StackChecker stack) {	
		stackIDs.RemoveAll(id => id == stack.ID);
	}
}
