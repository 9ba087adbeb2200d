/*
 * Declares no members of its own, so it behaves exactly as the TexturePacker it derives from.
 */
using UnityEngine;

public class GUI3DGroup : TexturePacker
{

}
