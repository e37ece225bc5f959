/*
 * Rounds values to two decimal places: 1.236 becomes 123.6, then 124, then 1.24. The vector forms
 * round x and y, and the Vector3 form keeps z unchanged.
 */
using UnityEngine;


public class DisplayHelper
{
	public static float PixelPerfectRound(float value)
	{
		return Mathf.Round(value * 100) / 100.0f;
	}

	public static Vector2 PixelPerfectRound(Vector2 vector)
	{
		return new Vector2()
			{
				x = PixelPerfectRound(vector.x),
				y = PixelPerfectRound(vector.y)
			};
	}

	public static Vector3 PixelPerfectRound(Vector3 vector)
	{
		Vector3 result = new Vector2();

		result.x = PixelPerfectRound(vector.x);
		result.y = PixelPerfectRound(vector.y);
		result.z = vector.z;

		return result;
	}
}
