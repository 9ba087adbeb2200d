using UnityEngine;

/// <summary>
/// Base for GUI groups whose textures are packed together; it adds no behaviour of its own.
/// </summary>
public class TexturePacker : MonoBehaviour
{
}
