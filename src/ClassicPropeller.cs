/*
 * Blasts every MovableItem the game controller lists away from the propeller, one explosion
 * impulse per radius, then tells each PropellerActivatedObject which position fired. Start
 * collects the radii from InvisibleObjectGizmo components, falling back to 5 when there are none,
 * and sorts them ascending. SetGameController must be called before Fire or OnStop, because both
 * read their lists from that controller.
 */
using UnityEngine;

public class ClassicPropeller : MonoBehaviour
{
    public float baseForce = 1000f;
    protected ClassicGameController gameController;
    protected PropellerPosition positionID;

    /// <summary>
    /// This mask is static, so it is shared by all propellers, and every instance's Start
    /// recomputes it from the same three layer names.
    /// </summary>
    public static int classicImpulseMask = 1;

    public enum PropellerPosition
    {
        Any, Right, Left
    }

    private float[] allRadius;

    // Use this for initialization
    void Start()
    {
        classicImpulseMask = 1 << LayerMask.NameToLayer("FullRings") | 1 << LayerMask.NameToLayer("Items") | 1 << LayerMask.NameToLayer("ItemsAntiDefault");

        //Get all gizmos 
        InvisibleObjectGizmo[] gizmos = GetComponents<InvisibleObjectGizmo>();
        if (gizmos.Length > 0)
        {
            allRadius = new float[gizmos.Length];
            for (int i = 0; i < gizmos.Length; i++)
            {
                allRadius[i] = gizmos[i].radius;
            }
        }
        else
        {
            Debug.Log("Warning: Classic Propeler object without reference gizmos for radius. Setting a default value");
            allRadius = new float[1];
            allRadius[0] = 5f;
        }

        // The ascending sort puts the smallest radius first, so that radius gets the full force.
        System.Array.Sort(allRadius);

    }

    public void SetGameController(ClassicGameController controller)
    {
        gameController = controller;
    }

    public void SetPropellerPosition(PropellerPosition position)
    {
        positionID = position;
    }

    public void Fire()
    {
        Fire(1f);

    }

    public void Fire(float multiplier)
    {
        for (int i = 0; i < allRadius.Length; i++)
        {
            // mult = 1 - i/n, so three radii get 1, 0.667 and 0.333 of the force. An item inside
            // the smallest radius is hit by all three passes.
            float mult = (1 - ((float)i / allRadius.Length));
            // Each pass also notifies the propeller objects, so DoAction runs once per radius on
            // every Fire.
            ApplyForceOnRadius(baseForce * multiplier * mult, allRadius[i]);
        }
    }

    private void ApplyForceOnRadius(float force, float radius)
    {
        System.Collections.Generic.List<MovableItem> allItems = gameController.GetItemsList();
        int itemCount = allItems.Count;
        for (int i = 0; i < itemCount; i++)
        {
            MovableItem item = allItems[i];
            if (item && item.rigidbody)
            {
                bool applyForce = true;
                if (item.Type == MovableItem.ItemType.Ring)
                {
                    Ring ring = allItems[i].GetComponent<Ring>();
                    // Stacked rings receive no push.
                    if (ring.IsStacked())
                        applyForce = false;
                }

                if (applyForce)
                {
                    // The force is tripled and given an upward modifier of 35. Impulse mode
                    // applies it instantly, and the push fades with distance to nothing at the
                    // radius.
                    item.rigidbody.AddExplosionForce(force * 3, transform.position, radius, 35, ForceMode.Impulse);
                }
            }
        }

        System.Collections.Generic.List<PropellerActivatedObject> propellerObjects = gameController.GetPropelerObjects();
        for (int i = 0; i < propellerObjects.Count; ++i)
        {
            propellerObjects[i].DoAction(positionID);
        }
    }

    public void OnStop()
    {
        // Tells every propeller object that this position has stopped.
        System.Collections.Generic.List<PropellerActivatedObject> propellerObjects = gameController.GetPropelerObjects();
        for (int i = 0; i < propellerObjects.Count; ++i)
        {
            propellerObjects[i].StopAction(positionID);
        }
    }

}
