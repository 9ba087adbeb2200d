/*
 * Runs a fish through an Idle, Chase and Return state machine. A MovableItem in the trigger with a
 * clear line of sight starts a chase, and the fish's position at that moment becomes the anchor.
 * The chase ends when the target disappears or the fish strays chaseRadius from the anchor. The
 * fish then heads back, and the base class's arrival callback returns it to Idle.
 */
using UnityEngine;

public class SeekerFish : MovingObject {
    public float chaseSpeed = 2f;
    /// <summary>
    /// Defaults to 1 unless a SphereCollider supplies its radius, and serves as both sight range
    /// and leash length.
    /// </summary>
    private float chaseRadius = 1f;

    /// <summary>
    /// Starts as Idle, the enum's first value.
    /// </summary>
    private SeekState state;

    private Vector3 lastIdlePos;
    private Vector3 lastIdleFace;

    private MovableItem targetItem;

    private SphereCollider chaseSphere;

    private enum SeekState {
        Idle, Chase, Return
    }

    public static int checkTargetMask = 1;

    public override void Start() {
        base.Start();

        // This mask is static and rebuilt in every instance's Start. It holds five layers, so
        // Default and BreakableObject geometry can block line of sight.
        checkTargetMask = 1 << LayerMask.NameToLayer("Items") 
                                | 1 << LayerMask.NameToLayer("ItemsAntiDefault")
                                | 1 << LayerMask.NameToLayer("FullRings")        
                                | 1 << LayerMask.NameToLayer("Default")
                                | 1 << LayerMask.NameToLayer("BreakableObject");

        chaseSphere = GetComponent<SphereCollider>();
        if (chaseSphere)
        {
            chaseRadius = chaseSphere.radius;
        }

        // The starting position and facing serve as the first anchor and idle heading.
        lastIdlePos = transform.position;
        lastIdleFace = transform.forward;
    }

    public override void FixedUpdate() {
        base.FixedUpdate();

        switch (state)
        {
            case SeekState.Idle:
                // Idle only turns the fish, toward a point one unit along the stored facing, so it
                // keeps its last idle heading.
                RotateTowards(transform.position + lastIdleFace);
                break;
            case SeekState.Chase:
                if (targetItem)
                {
                    // Chasing uses chaseSpeed, and Return switches back to the normal speed.
                    currentSpeed = chaseSpeed;
                    RotateTowards(targetItem.transform.position);
                    MoveForward(targetItem.transform.position);

                    // The leash is measured from the anchor, not from the target. With chaseRadius
                    // 3, the chase breaks once the fish is 3 units from where it started.
                    double distFromAnchor = Mathf.Abs(Vector3.Distance(transform.position, lastIdlePos));
                    if (distFromAnchor >= chaseRadius)
                    {
                        state = SeekState.Return;
                        targetItem = null;
                    }
                }
                else
                {
                    state = SeekState.Return;
                    targetItem = null;
                }
                break;
            case SeekState.Return:
                currentSpeed = speed;
                RotateTowards(lastIdlePos);
                MoveForward(lastIdlePos);
                break;
        }
    }

    void OnTriggerEnter(Collider other) {
        HandleTriggerOnArea(other);
    }

    /// <summary>
    /// Stay repeats the check, so an item already inside the trigger can be chased after the fish
    /// stops chasing.
    /// </summary>
    void OnTriggerStay(Collider other) {
        HandleTriggerOnArea(other);
    }

    void HandleTriggerOnArea(Collider other) {
		if (state == SeekState.Chase)
			return;

        MovableItem newItem = other.GetComponent<MovableItem>();
        if (newItem)
        {
            // The ray toward the item is limited to chaseRadius, and the chase goes ahead only if
            // the first masked hit is that same item.
            Ray ray = new Ray(transform.position, newItem.transform.position - transform.position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, chaseRadius, checkTargetMask))
            {
                MovableItem item = hit.collider.gameObject.GetComponent<MovableItem>();
                if (item && newItem.ItemId == item.ItemId)
                {
                    bool canChase = true;
                    if (state == SeekState.Idle)
                    {
                        // From Idle, the anchor moves to the fish's current position.
                        lastIdlePos = transform.position;
                    }
                    else if (state == SeekState.Return)
                    {
                        // While returning, the anchor is kept and only items within chaseRadius of
                        // it are chased. This stops the fish from re-chasing something past its
                        // leash.
                        double distFromAnchor = Mathf.Abs(Vector3.Distance(newItem.transform.position, lastIdlePos));
                        if (distFromAnchor >= chaseRadius)
                        {
                            canChase = false;
                        }
                    }

                    if (canChase)
                    {
                        targetItem = newItem;
                        state = SeekState.Chase;
                    }
                }                
            }
        }
    }

    protected override void HandleMovementArrive() {
        base.HandleMovementArrive();

        // Only an arrival during Return leads to Idle; arrivals in other states leave the state
        // alone.
        if (state == SeekState.Return)
        {
            state = SeekState.Idle;
            targetItem = null;
        }
    }
}
