/*
 * Points a set of eye transforms at the first Ring or Pearl that enters the trigger. Once that
 * item leaves or becomes inactive, the eyes ease back to the rotations captured in Awake.
 */
using UnityEngine;

public class EyeController : MonoBehaviour {
	public Transform[] eyes;

    private Quaternion[] originalRot;

    private MovableItem followItem = null;

    void Awake() {
        // The rest rotations are stored in world space, with indices matching eyes.
        originalRot = new Quaternion[eyes.Length];
        for (int i = 0; i < eyes.Length; i++)
        {
            originalRot [i] = eyes [i].rotation;
        }
    }

    // Update is called once per frame
    void Update() {
        // An inactive target is dropped, so the eyes return to rest instead of tracking it.
        if (followItem != null && !followItem.IsActive())
        {
            followItem = null;
        }

        if (followItem != null)
        {
            foreach (Transform eye in eyes)
            {
                eye.LookAt(followItem.transform.position);
            }
        }
        else
        {
            for (int i = 0; i < eyes.Length; i++)
            {
                // Slerp by deltaTime * 2 each frame is an exponential ease: at 60 fps the eyes
                // close about 3% of the remaining angle per frame and approach, but never exactly
                // reach, the rest pose.
                eyes[i].rotation = Quaternion.Slerp(eyes[i].rotation, originalRot[i], Time.deltaTime * 2f);
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        MovableItem newItem = other.gameObject.GetComponent<MovableItem>();
        if (newItem)
        {
            // A new item is taken only when no target is held, so later Rings or Pearls are
            // ignored until the current one is released.
            if (followItem == null && (newItem.Type == MovableItem.ItemType.Ring ||  newItem.Type == MovableItem.ItemType.Pearl))
            {
                followItem = newItem;
            }
        }
    }

    void OnTriggerExit(Collider other) {
        MovableItem newItem = other.gameObject.GetComponent<MovableItem>();
        if (newItem)
        {
            // Matching by ItemId means another item leaving the trigger does not clear the current
            // target.
            if (followItem != null && newItem.ItemId == followItem.ItemId )
            {
                followItem = null;
            }
        }
    }

}
