/*
 * Adds nothing to LevelSelectUnlockList; it only gives the unlock message its own component type.
 */
using UnityEngine;

public class LevelSelectUnlockMsg : LevelSelectUnlockList
{
}
