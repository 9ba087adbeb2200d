/*
 * A patrolling ship that holds rings at its storage points. Start disables each ring that has a
 * storage point, and FixedUpdate keeps those rings pinned to their points at z = 0. When the
 * BreakableObject reports itself broken, Update re-enables the rings, pushes and spins them with
 * random impulses scaled by breakForce and breakTorque, then deactivates and destroys the ship.
 */
using UnityEngine;

public class Ship : PatrolObject {

    public Ring[] trappedRings;
    public Transform[] storagePoints;

    private BreakableObject breakController;
    private bool broken = false;

    public override void Start() {
        base.Start();

        // Rings beyond the number of storage points only trigger this warning; they are never
        // disabled or pinned.
        if (trappedRings.Length > storagePoints.Length)
        {
            Debug.Log("Warning: Ship with more rings assigned than available storage");
        }

        for (int i = 0; i < storagePoints.Length; i++)
        {
            if (i < trappedRings.Length)
            {
                trappedRings[i].DisableBehavior();
            }
        }

        breakController = GetComponent<BreakableObject>();
    }

    public override void Update() {
        base.Update();

        if (!broken && breakController && breakController.IsBroken())
        {
            // The flag is set first so the release runs once.
            broken = true;
            gameObject.SetActive(false);
            for (int i = 0; i < storagePoints.Length && i < trappedRings.Length; i++)
            {
                trappedRings[i].EnableBehavior();
                // Each ring gets its own random direction, scaled by the break settings.
                trappedRings[i].rigidbody.AddForce(SupportMethods.RandomNormalizedVector3()*breakController.breakForce, ForceMode.Impulse );
                trappedRings[i].rigidbody.AddTorque(SupportMethods.RandomNormalizedVector3()*breakController.breakTorque, ForceMode.Impulse );
            }
            Destroy(gameObject);
        }
    }

    public override void FixedUpdate() {
        base.FixedUpdate();
        for (int i = 0; i < storagePoints.Length && i < trappedRings.Length; i++)
        {
            // z is forced to 0 so the held rings stay on the play plane.
            trappedRings[i].transform.position 
                = new Vector3(storagePoints[i].transform.position.x, storagePoints[i].transform.position.y, 0f);
        }
    }
}
