/*
 * A marker component with no members of its own.
 */
using UnityEngine;

public class LevelSelectSoonMsg : MonoBehaviour
{
}
