/*
 * Spawns a BubbleTrap at this object's position at regular intervals, as a sibling of the
 * dispenser. Each new item starts at scale 0.1 and grows to its prefab scale over about one
 * second. The loop runs in a Task that Start launches through StartDispense, which stops any
 * running loop first, so only one loop is ever active.
 */
using UnityEngine;
using System.Collections;

public class BubbleDispenser : MonoBehaviour {
    public BubbleTrap dispensedItem;
    public float dispenseTime = 10f;
    public Transform targetPos;
	Task	dispenseTask;

    void Start() {
        StartDispense();
    }

    void Update() {

    }

    public void StartDispense()
    {
        if (dispenseTask != null && dispenseTask.Running)
        {
            dispenseTask.Stop();
        }

        dispenseTask = new Task(DispenseTask());
    }

	IEnumerator DispenseTask(){
        while (true)
        {
            if (dispensedItem)
            {
                BubbleTrap item = Instantiate(dispensedItem
                                            , transform.position, Quaternion.identity) as BubbleTrap;
                // Parenting to the dispenser's parent makes the item a sibling rather than a
                // child, so the item does not follow the dispenser's transform.
                item.transform.parent = transform.parent;
                
                float scale = 0.1f;
                Vector3 initialItemScale = new Vector3(scale, scale, scale);
                // The prefab scale is read before the item is shrunk, and it is the size the item
                // grows toward.
                Vector3 finalItemScale = item.transform.localScale;
                item.transform.localScale = initialItemScale;

                yield return null;

                float growTime = 0f;
                // growTime is clamped to 1, so the last Lerp lands exactly on the final scale. At
                // 60 fps this takes about 60 steps.
                while (growTime < 1f)
                {
                    growTime += Time.deltaTime;
                    if (growTime > 1f)
                    {
                        growTime = 1f;
                    }
                    item.transform.localScale = Vector3.Lerp(initialItemScale, finalItemScale, growTime);
                    yield return null;
                }
            }
            // The wait starts only after growth ends, so with an item assigned each cycle lasts
            // about dispenseTime plus one second.
            yield return new WaitForSeconds(dispenseTime);
        }
    }

}
