/*
 * Catches the first Ring or Pearl that enters its trigger, pins it at trapPoint and disables its
 * behaviour. It then switches from the open mesh to the closed mesh.
 */
using UnityEngine;

public class Oister : MonoBehaviour {
    public GameObject openMesh;
    public GameObject closedMesh;

    public Transform trapPoint;

    private bool closed = false;
    private MovableItem trappedItem = null;

    void OnEnable() {
        // Re-applies the mesh state each time the object is enabled, so the visible mesh matches
        // closed.
        CheckClosed();
    }

    void OnTriggerEnter(Collider other) {
        // Once closed, the oyster ignores every later entry, and nothing in this class sets closed
        // back to false.
        if (closed)
            return;

        MovableItem newItem = other.gameObject.GetComponent<MovableItem>();
        if (newItem)
        {
            if (newItem.Type == MovableItem.ItemType.Ring || newItem.Type == MovableItem.ItemType.Pearl)
            {
                trappedItem = newItem;
                trappedItem.transform.position = trapPoint.position;
                trappedItem.DisableBehavior();

                closed = true;
                CheckClosed();
            }
        }
    }

    private void CheckClosed() {
        if (closed)
        {
            closedMesh.SetActive(true);
            openMesh.SetActive(false);
        }
        else
        {
            closedMesh.SetActive(false);
            openMesh.SetActive(true);
        }
    }

}
