/*
 * Knocks any MovableItem that enters the trigger along the fish's right direction, flattened to
 * the XY plane, at a fixed speed of 25. Each hit also plays a punch animation, an inflate cycle
 * when the fish is inflated, and the attached audio.
 */
using UnityEngine;

public class HitterFish : MonoBehaviour {

    private Vector3 punchDirection;

    private HitterFishAC animController;
    private BalloonFishMC morpherController;

    void Start() {
        animController = GetComponentInChildren<HitterFishAC>();
        morpherController = GetComponentInChildren<BalloonFishMC>();
    }

    // Update is called once per frame
    void Update() {

    }

    void OnTriggerEnter(Collider other) {
        MovableItem item = other.GetComponent<MovableItem>();
        if (item)
        {
            Punch(item);
        }
    }

    void Punch(MovableItem item) {
        // Everything, including the push, depends on the HitterFishAC child; without it, items
        // pass through untouched.
        if (animController)
        {
            // Dropping z keeps the push in the XY play plane, and normalising restores unit length
            // before the speed is applied.
            punchDirection = new Vector3(transform.right.x, transform.right.y, 0f);
            punchDirection.Normalize();

            // The item's velocity is replaced rather than added to, so its incoming motion is
            // discarded.
            item.rigidbody.velocity = punchDirection * 25f;
            animController.DoPunchAnim();
            
            if (morpherController && morpherController.IsInflated() )
            {
                morpherController.DoInflateCycle();
            }

            if (audio)
            {
                audio.Play();
            }
        }
    }



}
