using UnityEngine;

/// <summary>
/// Marks the child object that holds an item's help label (shown by the help button).
/// </summary>
public class ObjectTextureLabel : MonoBehaviour
{
}
