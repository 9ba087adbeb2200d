/*
 * Static gravity magnitude and scale values shared across the game.
 */
using UnityEngine;

public class Global{

	public static float GRAVITY_MAGNITUDE = 18.81f;
	public static float SCALE = 1f;
}
