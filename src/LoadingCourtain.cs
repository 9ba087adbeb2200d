/*
 * Shows a loading overlay. Show deactivates every TextMesh object in the scene except those under
 * this object, which it matches by game object instance ID, and then activates the children
 * object. Hide only deactivates children, so text hidden by Show stays off.
 */
using UnityEngine;

public class LoadingCourtain : MonoBehaviour
{
    public GameObject children;

    public void Show()
    {
        TextMesh[] loadingStuff = GetComponentsInChildren<TextMesh>();
        TextMesh[] all = FindObjectsOfType(typeof(TextMesh)) as TextMesh[];
        for (int i = 0; i < all.Length; i++)
        {
            bool outsideOverlay = true;
            for (int j = 0; j < loadingStuff.Length; j++)
            {
                if (all[i].gameObject.GetInstanceID() == loadingStuff[j].gameObject.GetInstanceID())
                {
                    outsideOverlay = false;
                    break;
                }
            }
            if (outsideOverlay)
            {
                all[i].gameObject.SetActive(false);
            }
        }
        children.SetActive(true);
    }

    public void Hide()
    {
        children.SetActive(false);
    }
}
