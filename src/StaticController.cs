/*
 * Static run speed and points, shared by the player, camera and enemy scripts.
 */
using UnityEngine;

public class StaticController {

	public static float speed = 3f;
	public static int points;
	public const string point = "point";
	public const string score = "score";
	public const string rate = "rate";
}
