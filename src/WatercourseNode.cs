/*
 * One point of a watercourse. Its trigger collects movable items that touch it, and the owning
 * Watercourse calls ApplyImpulseToItem each physics step to push them toward the next node. A node
 * pushes nothing until it is both activated and linked by SetNextNode, so the last node only
 * collects. Its particle colors show whether it is active, it emits flow particles while linked,
 * and it reports its destruction to the parent course.
 */
using System.Collections.Generic;
using UnityEngine;

public class WatercourseNode : MonoBehaviour
{
	#region Properties
	public float lifeTime = 5f;
	public float force = 1f;
	public bool fixVelocity;
	
	public Color inactiveColor = Color.gray, activeColor = Color.blue;
	private Vector3 nextDirection = Vector3.zero;
	private List<MovableItem> itemsOnContact = new List<MovableItem> ();
	
	private Watercourse parentCourse;
	private WatercourseNode nextNode;
	private float creationTime;
	
	private bool activated;
	
	#region Two-way waterfall
	private ParticleAnimator particleAnimator;
	private Color[] colorArray;
	#endregion
	
	#region Emitters
	private ParticleEmitter emitter;
	private float emitterTimeCount, emitterTimeCycle;
	#endregion
	#endregion
	
	#region MonoBehaviour cycle
	void Awake ()
	{
		// The gap between this and the next node's creation time scales down the push in
		// ApplyImpulseToItem.
		this.creationTime = Time.time;
		
		particleAnimator = GetComponentInChildren<ParticleAnimator> ();
		if (particleAnimator)
		{
			this.colorArray = particleAnimator.colorAnimation;
		}
		Deactivate ();
	}

	// Use this for initialization
	void Start ()
	{
		if (ParticleController.currentParticleController)
		{
			SetEmitter (ParticleController.currentParticleController.GetEmitterInstance (ParticleController.EmitterType.Watercourse));
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (nextNode && emitter)
		{
			if (emitterTimeCount >= emitterTimeCycle)
			{
				emitter.transform.position = this.transform.position;
				emitter.transform.rotation = this.transform.rotation;
				// With maxEmission 20 the cycle is 0.05 s, so if 0.1 s has built up, two particles
				// are emitted at once.
				int amountToEmit = Mathf.RoundToInt (emitterTimeCount / emitterTimeCycle);
				emitter.Emit (amountToEmit);
				emitterTimeCount = Time.deltaTime; // this frame's time starts the next count
			}
			else
			{
				emitterTimeCount += Time.deltaTime;
			}
		}
	}
	
	void OnDestroy ()
	{
		if (parentCourse)
		{
			parentCourse.OnNodeDestroy ();
		}
	}
	#endregion
	
	#region Properties
	public void Activate ()
	{
		this.activated = true;
		if (particleAnimator)
		{
			for (int i = 0; i < colorArray.Length; ++i)
			{
				// Every color key is overwritten with the single active color, then the array is
				// assigned back to the animator.
				colorArray [i] = activeColor;
			}
			particleAnimator.colorAnimation = colorArray;
		}
	}

	public void Deactivate ()
	{	
		this.activated = false;
		if (particleAnimator)
		{
			for (int i = 0; i < colorArray.Length; ++i)
			{
				colorArray [i] = inactiveColor;
			}
			particleAnimator.colorAnimation = colorArray;
		}
	}
	
	public float CreationTime
	{
		set
		{
			this.creationTime = value;
		}
		
		get
		{
			return this.creationTime;
		}
	}
	#endregion
	
	#region Methods
	public void DestroyNow ()
	{
		Destroy (this.gameObject);
	}
	
	public void DestroyAfterLifetime ()
	{
		DestroyAfterLifetime (this.lifeTime);
	}
	
	public void DestroyAfterLifetime (float newLifeTime)
	{
		this.lifeTime = newLifeTime;
		Destroy (this.gameObject, this.lifeTime);
	}
	
	public List<MovableItem> ItemsOnContact
	{
		get
		{
			return itemsOnContact;
		}
	}
	
	public void SetParentCourse (Watercourse course)
	{
		this.parentCourse = course;
		// Reparenting under the course means destroying the course's object takes the nodes with
		// it.
		this.transform.parent = parentCourse.transform;
	}
	
	/**
	 * Sets the next node, so we can calculate the direction
	 * that objects must try to reach
	 * */
	public void SetNextNode (WatercourseNode node)
	{
		this.nextNode = node;
		this.nextDirection = nextNode.transform.position - this.transform.position;
		this.nextDirection.Normalize ();
		
		Vector3 difPos = node.transform.position - this.transform.position;
		
		this.transform.LookAt (node.transform);
		// The new node is turned to face along the same segment, past itself, so the end of the
		// course faces the flow until it gets its own next node.
		node.transform.LookAt (node.transform.position + difPos);
	}
	
	public void SetEmitter (ParticleEmitter pe)
	{
		emitter = pe;
		emitterTimeCycle = 1f / emitter.maxEmission;
		// Starting the count at a full cycle makes the first linked Update emit right away.
		emitterTimeCount = emitterTimeCycle;
	}
	#endregion
	
	#region Physics methods
	/**
	 * Handles the physics of objects moved by this node.
	 * It is controlled by the watercourse, because the watercourse
	 * may change its velocity
	 */
	public void ApplyImpulseToItem (MovableItem item)
	{
		if (!activated)
		{
			return;
		}
		if (!item || !item.CanMove)
		{
			return;
		}
		if (nextNode)
		{
			float deltaTime;
			// Nodes created further apart in time push less: force 1 with 0.5 s between creations
			// gives a velocity change of 1/1.5, about 0.67, per step.
			deltaTime = nextNode.CreationTime - this.CreationTime;
			
			// Aiming from the item, not along the segment, pulls items that drift sideways back
			// onto the next node.
			Vector3 direction = nextNode.transform.position - item.transform.position;
			direction.Normalize ();
			
			Vector3 forceDirection = direction;
			if (fixVelocity)
			{
				float angleTranslation = Vector3.Angle (item.rigidbody.velocity, forceDirection);
				// Keeps the part of the speed that fits the flow. Speed 4 at 90 degrees keeps 2,
				// and force 1 on mass 2 adds 0.5, giving 2.5 along the direction.
				float velScalar = item.rigidbody.velocity.magnitude * ((180f - angleTranslation) / 180f);
				item.rigidbody.velocity = forceDirection * (velScalar + (this.force / item.rigidbody.mass));
			}
			else {
				item.rigidbody.AddForce (direction * (this.force / (deltaTime + 1)), ForceMode.VelocityChange);
			}
			
			// Whichever end of the item's up axis lies closer to the flow is turned toward it,
			// with an angular velocity scaled by the remaining angle.
			float angleUp = Vector3.Angle (item.transform.up, this.transform.forward);
			float angleDown = Vector3.Angle (-item.transform.up, this.transform.forward);
			
			//Here we move the center of gravity of the items towards the flow
			if (angleUp < angleDown)
			{
				item.rigidbody.angularVelocity = Vector3.Cross (item.transform.up, this.transform.forward) * angleUp;
			}
			else {
				item.rigidbody.angularVelocity = Vector3.Cross (-item.transform.up, this.transform.forward) * angleDown;
			}
		}
	}
	
	void OnTriggerEnter (Collider other)
	{	
		MovableItem currentItem = other.GetComponent<MovableItem> ();
		// Items that cannot move, such as a fired cannon ball, are never collected.
		if (currentItem && currentItem.CanMove)
		{
			AddItem (currentItem);
		}
	}
	
	/**
	 * We need this method, because a certain amount of objects
	 * can't be added using OnTriggerEnter only. Unity 3D limits
	 * the amount of triggers a game can handle by ignoring
	 * objects that enter the trigger area
	 * The objects are not ignored in OnTriggerStay
	 */
	void OnTriggerStay (Collider other)
	{
		MovableItem currentItem = other.GetComponent<MovableItem> ();
		if (currentItem && currentItem.CanMove)
		{
			AddItem (currentItem);
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		MovableItem currentItem = other.GetComponent<MovableItem> ();
		if (currentItem)
		{
			RemoveItem (currentItem);
		}
	}
	
	private void AddItem (MovableItem item)
	{
		// Items are matched by ItemId, so repeated enters and stays add an item only once, and a
		// Ring whose IsStacked returns true is left out.
		if (!itemsOnContact.Exists (delegate(MovableItem movable) { return movable.ItemId == item.ItemId; }))
		{
			if (item.Type == MovableItem.ItemType.Ring && ((Ring) item).IsStacked ())
			{
				return;
			}
			itemsOnContact.Add (item);
		}
	}
	
	private void RemoveItem (MovableItem item)
	{
		itemsOnContact.RemoveAll (delegate (MovableItem movable) { return movable.ItemId == item.ItemId; });
	}
	#endregion
}
