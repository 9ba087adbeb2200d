using UnityEngine;
using System.Collections;

/// <summary>
/// Base for every item that streams can push. It keeps the item on a fixed Z plane and caps its
/// speed.
/// </summary>
public class MovableItem : MonoBehaviour
{
	public enum ItemType
	{
		None,
		Ring,
		CanonBall,
		Mine,
		Bomb,
		Barrel,
		Garbage,
		Pearl
	}
	
	protected ItemType type;
	protected bool canMove = true;
	/// <summary>
	/// -1 until assigned. Watercourse indexes its per-item slots by this id.
	/// </summary>
	protected int itemId = -1;
	protected bool ignoreLimitSpeed;
	protected bool isActive = true;
	
	protected ObjectTextureLabel circleLabel;
	protected float zCoord = 0;
	
	protected bool teleported;
	protected float teleRefreshTime = 2f;
	protected Task teleportedRefreshTask;
	
	protected Collider[] objectColliders;
	protected MonoBehaviour[] objectScripts;
	
	/**
	 * Awake is used to initialize any variables or game state before
	 * the game starts. Awake is called only once during the lifetime
	 * of the script instance. Awake is always called before any Start
	 * functions. This allows you to order initialization of scripts
	 */
	public virtual void Awake ()
	{
		if (this.rigidbody)
		{
			// Keep the same z coordinate for all game items
			this.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		}
	}

	// Use this for initialization
	public virtual void Start ()
	{
		// A zero sleep threshold keeps slow items awake, so small stream pushes still move them.
		this.rigidbody.sleepAngularVelocity = 0;
		this.rigidbody.sleepVelocity = 0;
		this.zCoord = this.transform.position.z;
		
		circleLabel = this.GetComponentInChildren<ObjectTextureLabel> ();
		HideGUILabel ();
		
		objectColliders = GetComponentsInChildren<Collider> ();
		objectScripts = GetComponentsInChildren<MonoBehaviour> ();
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		// Snaps back to the Z captured in Start, in case physics moved the item off that plane.
		if (this.transform.position.z != zCoord)
		{
			Vector3 position = new Vector3 (this.transform.position.x, this.transform.position.y, this.zCoord);
			this.transform.position = position;
		}
		
		// The cap is 25, unless ignoreLimitSpeed is set.
		LimitSpeed (25f);
	}
	
	#region Checks for fixed updates
	/**
	 * FixedUpdate should be used instead of Update when
	 * dealing with Rigidbody. For example when adding a
	 * force to a rigidbody, you have to apply forces
	 * in the fixed framerate thus you have to use FixedUpdate
	 * instead of Update
	 */
	public virtual void FixedUpdate ()
	{
	}
	#endregion
	
	public ItemType Type
	{
		get
		{
			return this.type;	
		}
	}
	
	public int ItemId
	{
		get
		{
			return this.itemId;
		}
		
		set
		{
			this.itemId = value;
		}
	}
	
	public bool CanMove
	{
		get
		{
			return this.canMove;
		}
		
		set
		{
			this.canMove = value;
		}
	}
	
	public bool IsActive ()
	{
		return this.isActive;
	}
	
	/**
	 * Prevents all game items to be very fast, Unity 3D
	 * has some troubles regarding objects being too fast
	 * Examples: CanonBall object and MagneticRing crash next to each other,
	 * taking away all the speed and just stopping
	 */
	public void LimitSpeed (float maxSpeed)
	{
		if (ignoreLimitSpeed == false)
		{
			if (this.rigidbody.velocity.magnitude > maxSpeed)
			{
				this.rigidbody.velocity = this.rigidbody.velocity.normalized;
				this.rigidbody.velocity *= maxSpeed;
			}
		}
	}
	
	public bool Teleported
	{
		get
		{
			return teleported;
		}
	}
	
	public void SetAsTeleported (bool tele)
	{
		teleported = tele;
		
		// Teleported clears itself teleRefreshTime (2 s) later. A new teleport restarts that
		// timer.
		if (teleported)
		{
			if (teleportedRefreshTask != null && teleportedRefreshTask.Running)
			{
				teleportedRefreshTask.Stop ();
			}
			teleportedRefreshTask = new Task (TeleportedPullCooldown (), true);
		}
	}
	
	//Related to GUI
	public void ShowGUILabel ()
	{
		// Labels are left alone while the item is inactive.
		if (isActive && circleLabel)
		{
			circleLabel.gameObject.SetActive (true);
		}
	}

	public void HideGUILabel ()
	{
		if (isActive && circleLabel)
		{
			circleLabel.gameObject.SetActive (false);
		}
	}
	
	public virtual void DisableSecondaryBehaviors ()
	{
		HideGUILabel ();
	}
	#region Tasks
	protected System.Collections.IEnumerator TeleportedPullCooldown ()
	{
		yield return new WaitForSeconds (teleRefreshTime);
		SetAsTeleported (false);
	}
	#endregion
	
	/// <summary>
	/// Deactivates the whole GameObject, unlike DisableCollidersAndScripts, which keeps it visible
	/// but inert.
	/// </summary>
	public void DisableBehavior ()
	{
		this.gameObject.SetActive (false);
		this.isActive = false;		
	}
	
	public void EnableBehavior ()
	{
		this.gameObject.SetActive (true);
		this.isActive = true;
		DisableSecondaryBehaviors ();
	}
	
	/// <summary>
	/// Relies on the arrays filled in Start, so it needs Start to have run first.
	/// </summary>
	public void DisableCollidersAndScripts ()
	{
		for (int i = 0; i < objectColliders.Length; ++i)
		{
			objectColliders [i].enabled = false;
		}
		for (int i = 0; i < objectScripts.Length; ++i)
		{
			objectScripts [i].enabled = false;
		}
		rigidbody.isKinematic = true;
		rigidbody.Sleep ();
		
		this.isActive = false;
	}
	
	public void EnableCollidersAndScripts ()
	{
		for (int i = 0; i < objectColliders.Length; ++i)
		{
			objectColliders [i].enabled = true;
		}
		for (int i = 0; i < objectScripts.Length; ++i)
		{
			objectScripts [i].enabled = true;
		}
		rigidbody.isKinematic = false;
		rigidbody.WakeUp ();

		this.isActive = true;
	}
}
