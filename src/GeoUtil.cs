/*
 * Computes the axis-aligned bounding rectangle of a set of 2D points and returns its four corners.
 */
using UnityEngine;

public static class GeoUtil {
	public static Vector2[] CalculateBounds(Vector2[] points)
	{
		float xMin = float.MaxValue;
		float xMax = float.MinValue;
		float yMin = float.MaxValue;
		float yMax = float.MinValue;
		foreach (var point in points)
		{
			if (xMin > point.x)
			{
				xMin = point.x;
			}
			if (xMax < point.x)
			{
				xMax = point.x;
			}
			if (yMin > point.y)
			{
				yMin = point.y;
			}
			if (yMax < point.y)
			{
				yMax = point.y;
			}
		}

		// Corner order is (xMin,yMin), (xMax,yMin), (xMax,yMax), (xMin,yMax); for an empty array
		// the loop never runs, so the corners hold float.MaxValue and float.MinValue.
		return new Vector2[] {
			new Vector2 (xMin, yMin), new Vector2 (xMax, yMin),
			new Vector2 (xMax, yMax), new Vector2 (xMin, yMax)
		};
	}
}
