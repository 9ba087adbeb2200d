using UnityEngine;

/// <summary>
/// Editor gizmo for an invisible object: a wire sphere of the given radius. ClassicPropeller reads
/// the radii of its gizmos as the rings its force reaches.
/// </summary>
public class InvisibleObjectGizmo : MonoBehaviour
{
	public float radius = 5f;

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
