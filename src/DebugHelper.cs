/*
 * Deactivates its own GameObject at start unless the static DEBUGGING flag is set.
 */
using UnityEngine;

public class DebugHelper : MonoBehaviour
{
    public static bool DEBUGGING = false;
    
    void Start()
    {
        if (!DEBUGGING)
        {
            gameObject.SetActive(false);
        }

    }
}
